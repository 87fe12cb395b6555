// Stand-in for FullSerializer's fsSerializer (part of the library core the first commit lacks): turns
// objects into fsData and back by reflection. Public fields and auto-properties are members, and non-public
// fields marked [SerializeField]; [NonSerialized] fields are left out. Enums are written by name,
// string-keyed dictionaries as objects, lists and arrays as arrays; a value whose type differs from the
// declared one carries "$type". Types with a direct converter (fsDirectConverter<T>) use it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace FullSerializer
{
    /// <summary>
    /// Each instance keeps its own lazily built converter table. TrySerialize and TryDeserialize
    /// are the entry points and turn any exception from the recursive Serialize and Deserialize
    /// into a failed fsResult carrying the exception's message.
    /// </summary>
    public class fsSerializer
    {
        private const string TypeKey = "$type";
        private Dictionary<Type, fsDirectConverter> _directConverters;

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            try
            {
                data = Serialize(storageType, instance);
                return fsResult.Success;
            }
            catch (Exception e)
            {
                // On failure the out value is JSON null, not a partly built tree.
                data = new fsData();
                return fsResult.Fail(e.Message);
            }
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            try
            {
                // The caller's result is passed in as existing, so objects, lists and dictionaries
                // it already holds are filled in place rather than replaced.
                result = Deserialize(data, storageType, result);
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail(e.Message);
            }
        }

        /// <summary>
        /// Value types get their zeroed default, and classes with any parameterless constructor,
        /// public or not, run it. Classes without one come from GetUninitializedObject, which runs
        /// no constructor or field initializer.
        /// </summary>
        internal static object CreateDefault(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return FormatterServices.GetUninitializedObject(type);
        }

        private fsDirectConverter DirectConverterFor(Type type)
        {
            // The table is built on the first lookup by scanning every loaded assembly once.
            // Converters in assemblies loaded afterwards are never added for this instance.
            if (_directConverters == null)
            {
                _directConverters = new Dictionary<Type, fsDirectConverter>();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        // An assembly with unloadable types still contributes the types that did
                        // load.
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (var t in types)
                    {
                        // Only concrete, closed converter types with a public parameterless
                        // constructor are instantiated. fsDirectConverter<TModel> itself is
                        // skipped as abstract and open generic.
                        if (!t.IsAbstract && !t.ContainsGenericParameters && typeof(fsDirectConverter).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                        {
                            var converter = (fsDirectConverter)Activator.CreateInstance(t);
                            converter.Serializer = this;
                            // If two converters share a ModelType, the one found last stays in the
                            // table.
                            _directConverters[converter.ModelType] = converter;
                        }
                    }
                }
            }
            fsDirectConverter found;
            // The lookup is by exact type, so a subclass of a converted model falls through to the
            // reflective path.
            _directConverters.TryGetValue(type, out found);
            return found;
        }

        private fsData Serialize(Type storageType, object instance)
        {
            // A null instance becomes JSON null whatever the declared type.
            if (instance == null)
            {
                return new fsData();
            }
            Type type = instance.GetType();
            // The runtime type, not storageType, selects the converter, and converter output
            // carries no "$type" entry.
            var converter = DirectConverterFor(type);
            if (converter != null)
            {
                fsData converted;
                var result = converter.TrySerialize(instance, out converted, type);
                if (result.Failed)
                {
                    throw new Exception(result.FormattedMessages);
                }
                return converted;
            }
            // An fsData value is embedded as is, so a model can carry raw JSON.
            if (instance is fsData) return (fsData)instance;
            if (instance is string) return new fsData((string)instance);
            // A char is written as a one-character string and read back from its first character.
            if (instance is char) return new fsData(instance.ToString());
            if (instance is bool) return new fsData((bool)instance);
            if (type.IsEnum) return new fsData(instance.ToString());
            // Going through the "R" text keeps the float's short form: 0.1f widened directly is
            // 0.100000001490116..., but parsing "0.1" gives the double 0.1.
            if (instance is float) return new fsData(double.Parse(((float)instance).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
            if (instance is double || instance is decimal) return new fsData(Convert.ToDouble(instance, CultureInfo.InvariantCulture));
            // Remaining primitives such as int, long, byte and ulong become Int64. A ulong above
            // Int64.MaxValue throws OverflowException, which TrySerialize reports as a failure.
            if (type.IsPrimitive) return new fsData(Convert.ToInt64(instance, CultureInfo.InvariantCulture));

            // Dictionaries are tested before IEnumerable because they are enumerable too; strings
            // were handled earlier for the same reason.
            var dictionary = instance as IDictionary;
            if (dictionary != null)
            {
                Type valueType = GenericArgument(type, typeof(IDictionary<,>), 1);
                var dict = new Dictionary<string, fsData>();
                foreach (DictionaryEntry entry in dictionary)
                {
                    // Keys become text with the invariant culture, e.g. an int key 7 becomes "7".
                    // Each value is serialized against the value type taken from IDictionary<,>.
                    dict[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = Serialize(valueType, entry.Value);
                }
                return new fsData(dict);
            }
            var enumerable = instance as IEnumerable;
            if (enumerable != null)
            {
                // Element types come from the array or from IEnumerable<>, falling back to object
                // for non-generic collections. In that case member-serialized elements gain a
                // "$type" entry.
                Type elementType = type.IsArray ? type.GetElementType() : GenericArgument(type, typeof(IEnumerable<>), 0);
                var list = new List<fsData>();
                foreach (object item in enumerable)
                {
                    list.Add(Serialize(elementType, item));
                }
                return new fsData(list);
            }

            var members = new Dictionary<string, fsData>();
            // "$type" is written only when the runtime type differs from the declared one, e.g. a
            // Dog stored in an Animal field. A Nullable<T> declaration holding a T counts as the
            // same type, and a null storageType writes none.
            if (storageType != null && type != storageType && Nullable.GetUnderlyingType(storageType) != type)
            {
                members[TypeKey] = new fsData(type.FullName);
            }
            foreach (var member in Members(type))
            {
                // Each member is serialized recursively against its declared field or property
                // type.
                members[member.Name] = Serialize(member.Type, member.Get(instance));
            }
            return new fsData(members);
        }

        private object Deserialize(fsData data, Type storageType, object existing)
        {
            // A Nullable<T> target returns null for JSON null and otherwise is read as T.
            Type underlying = Nullable.GetUnderlyingType(storageType);
            if (underlying != null)
            {
                if (data.IsNull) return null;
                storageType = underlying;
            }
            // A target declared as fsData receives the raw subtree untouched, even when it is
            // null.
            if (storageType == typeof(fsData)) return data;
            if (data.IsNull)
            {
                // JSON null gives zero or false for value types and null for reference types.
                return storageType.IsValueType ? Activator.CreateInstance(storageType) : null;
            }

            Type type = storageType;
            if (data.Type == fsDataType.Object && data.AsDictionary.ContainsKey(TypeKey) && data.AsDictionary[TypeKey].Type == fsDataType.String)
            {
                // An unknown "$type" name falls back to the declared type rather than failing.
                type = FindType(data.AsDictionary[TypeKey].AsString) ?? storageType;
            }

            var converter = DirectConverterFor(type);
            if (converter != null)
            {
                // An existing value of the right type is handed to the converter for reuse;
                // otherwise the converter's CreateInstance makes one.
                object instance = existing != null && type.IsInstanceOfType(existing) ? existing : converter.CreateInstance(data, type);
                var result = converter.TryDeserialize(data, ref instance, type);
                if (result.Failed)
                {
                    throw new Exception(result.FormattedMessages);
                }
                return instance;
            }
            // An object-typed target receives a plain CLR value through PlainValue.
            if (type == typeof(object)) return PlainValue(data);
            if (type == typeof(string)) return data.AsString;
            // An empty string throws IndexOutOfRangeException here, which TryDeserialize reports
            // as a failure.
            if (type == typeof(char)) return data.AsString[0];
            if (type == typeof(bool)) return data.AsBool;
            if (type.IsEnum)
            {
                // Enums accept either their name or their number, e.g. "Red" or 1.
                return data.Type == fsDataType.String ? Enum.Parse(type, data.AsString) : Enum.ToObject(type, data.AsInt64);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                // Int64 data converts exactly and throws OverflowException when out of the
                // target's range. Double data going to an integer type is rounded to nearest even,
                // e.g. 2.5 becomes 2.
                object number = data.Type == fsDataType.Int64 ? (object)data.AsInt64 : data.AsDouble;
                return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                var items = data.AsList;
                // Arrays are always allocated anew with the JSON length; an existing array is not
                // reused.
                Array array = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(Deserialize(items[i], elementType, null), i);
                }
                return array;
            }
            if (typeof(IDictionary).IsAssignableFrom(type))
            {
                // An existing dictionary of the right type is cleared and refilled, so stale
                // entries never survive.
                var dictionary = (IDictionary)(existing != null && type.IsInstanceOfType(existing) ? existing : CreateDefault(type));
                dictionary.Clear();
                Type keyType = GenericArgument(type, typeof(IDictionary<,>), 0);
                Type valueType = GenericArgument(type, typeof(IDictionary<,>), 1);
                foreach (var entry in data.AsDictionary)
                {
                    // Keys come back from text: unchanged for string or object keys, by name for
                    // enums, and otherwise through ChangeType, e.g. "7" becomes the int key 7.
                    object key = keyType == typeof(string) || keyType == typeof(object) ? entry.Key
                        : keyType.IsEnum ? Enum.Parse(keyType, entry.Key)
                        : Convert.ChangeType(entry.Key, keyType, CultureInfo.InvariantCulture);
                    dictionary[key] = Deserialize(entry.Value, valueType, null);
                }
                return dictionary;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                // Lists behave like dictionaries: reused when compatible, cleared, then filled
                // with elements read against the generic element type.
                var list = (IList)(existing != null && type.IsInstanceOfType(existing) ? existing : CreateDefault(type));
                list.Clear();
                Type elementType = GenericArgument(type, typeof(IEnumerable<>), 0);
                foreach (var item in data.AsList)
                {
                    list.Add(Deserialize(item, elementType, null));
                }
                return list;
            }

            // Any other type is read member by member into the existing or a new instance.
            object target = existing != null && type.IsInstanceOfType(existing) ? existing : CreateDefault(type);
            var dict = data.AsDictionary;
            foreach (var member in Members(type))
            {
                fsData memberData;
                // Members absent from the JSON keep their current value, and "$type" is ignored
                // because no member can have that name.
                if (dict.TryGetValue(member.Name, out memberData))
                {
                    // Passing the member's current value as existing lets nested objects and
                    // collections be updated in place.
                    member.Set(target, Deserialize(memberData, member.Type, member.Get(target)));
                }
            }
            return target;
        }

        /// <summary>
        /// Arrays and objects under an object-typed target stay as fsData rather than becoming CLR
        /// collections.
        /// </summary>
        private static object PlainValue(fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.Boolean: return data.AsBool;
                case fsDataType.Int64: return data.AsInt64;
                case fsDataType.Double: return data.AsDouble;
                case fsDataType.String: return data.AsString;
                case fsDataType.Null: return null;
                default: return data;
            }
        }

        /// <summary>
        /// The type itself is checked before its interfaces, so a declared IDictionary&lt;string,
        /// int&gt; matches directly. Dictionary&lt;string, int&gt; matches through its interfaces,
        /// giving int at index 1.
        /// </summary>
        private static Type GenericArgument(Type type, Type genericInterface, int index)
        {
            foreach (var candidate in new[] { type }.Concat(type.GetInterfaces()))
            {
                if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == genericInterface)
                {
                    return candidate.GetGenericArguments()[index];
                }
            }
            return typeof(object);
        }

        /// <summary>
        /// Each loaded assembly is asked for the full name in turn and the first match wins; null
        /// means none defines it.
        /// </summary>
        private static Type FindType(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var found = assembly.GetType(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Name, type and accessors for one field or property, so both paths treat fields and
        /// properties alike.
        /// </summary>
        private sealed class Member
        {
            public string Name;
            public Type Type;
            public Func<object, object> Get;
            public Action<object, object> Set;
        }

        private static IEnumerable<Member> Members(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var field in type.GetFields(flags))
            {
                // Compiler-generated fields such as auto-property backing fields are skipped,
                // since the property loop exposes them under the property name. [NonSerialized]
                // fields are dropped here too.
                if (field.IsDefined(typeof(CompilerGeneratedAttribute), false) || field.IsNotSerialized)
                {
                    continue;
                }
                // The attribute is matched by its simple name only, so any attribute class called
                // SerializeField counts, without referencing its assembly.
                bool marked = field.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField");
                if (!field.IsPublic && !marked)
                {
                    continue;
                }
                yield return new Member { Name = field.Name, Type = field.FieldType, Get = field.GetValue, Set = field.SetValue };
            }
            foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var getter = property.GetGetMethod();
                var setter = property.GetSetMethod();
                // Only public auto-properties with a public get and set qualify. A getter not
                // marked CompilerGenerated has a hand-written body and is left out, as are
                // indexers and properties lacking either accessor.
                if (getter == null || setter == null || property.GetIndexParameters().Length > 0 || !getter.IsDefined(typeof(CompilerGeneratedAttribute), false))
                {
                    continue;
                }
                yield return new Member { Name = property.Name, Type = property.PropertyType, Get = o => property.GetValue(o, null), Set = (o, v) => property.SetValue(o, v, null) };
            }
        }
    }
}
