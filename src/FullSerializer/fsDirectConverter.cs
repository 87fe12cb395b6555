// Stand-in for FullSerializer's converter base classes (part of the library core the first commit lacks):
// fsBaseConverter, fsDirectConverter and fsDirectConverter<TModel>, which the DirectConverters derive from.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    /// <summary>
    /// fsSerializer creates concrete converters with their public parameterless constructor and
    /// assigns Serializer before any call. That lets the member helpers below recurse into the
    /// serializer.
    /// </summary>
    public abstract class fsBaseConverter
    {
        public fsSerializer Serializer;

        /// <summary>
        /// fsSerializer.Deserialize calls this only when no existing instance of the target type
        /// can be reused. The default builds the object through fsSerializer.CreateDefault.
        /// </summary>
        public virtual object CreateInstance(fsData data, Type storageType)
        {
            return fsSerializer.CreateDefault(storageType);
        }

        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);

        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);

        /// <summary>
        /// The value is serialized against its declared type T, so a runtime subtype gains a
        /// "$type" entry. The entry is stored only on success, and the returned result can be
        /// combined with others through fsResult's + operator.
        /// </summary>
        protected fsResult SerializeMember<T>(Dictionary<string, fsData> data, Type overrideConverterType, string name, T value)
        {
            fsData memberData;
            var result = Serializer.TrySerialize(typeof(T), value, out memberData);
            if (result.Succeeded)
            {
                data[name] = memberData;
            }
            return result;
        }

        /// <summary>
        /// A missing key yields default(T) with a failure result. When the nested deserialization
        /// fails, storage stays null, so value also becomes default(T), e.g. 0 for an int member.
        /// </summary>
        protected fsResult DeserializeMember<T>(Dictionary<string, fsData> data, Type overrideConverterType, string name, out T value)
        {
            fsData memberData;
            if (!data.TryGetValue(name, out memberData))
            {
                value = default(T);
                return fsResult.Fail("Unable to find member \"" + name + "\"");
            }
            object storage = null;
            var result = Serializer.TryDeserialize(memberData, typeof(T), ref storage);
            value = storage == null ? default(T) : (T)storage;
            return result;
        }
    }

    public abstract class fsDirectConverter : fsBaseConverter
    {
        /// <summary>
        /// fsSerializer keys its converter table by this type and looks it up by exact runtime
        /// type, so subclasses of the model do not match.
        /// </summary>
        public abstract Type ModelType { get; }
    }

    // Converts one model type to and from a JSON object of named members.
    public abstract class fsDirectConverter<TModel> : fsDirectConverter
    {
        public override Type ModelType
        {
            get { return typeof(TModel); }
        }

        /// <summary>
        /// The dictionary is wrapped even when DoSerialize fails; fsSerializer then throws with the
        /// result's messages.
        /// </summary>
        public sealed override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            var serializedDictionary = new Dictionary<string, fsData>();
            var result = DoSerialize((TModel)instance, serializedDictionary);
            serialized = new fsData(serializedDictionary);
            return result;
        }

        public sealed override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            // Non-object data, such as a bare number or an array, fails here before any cast.
            if (data.Type != fsDataType.Object)
            {
                return fsResult.Fail(GetType().Name + " expected JSON of type Object but got " + data.Type);
            }
            // For a struct TModel, model is an unboxed copy. Writing it back into instance after
            // DoDeserialize is what makes the changes reach the caller.
            var model = (TModel)instance;
            var result = DoDeserialize(data.AsDictionary, ref model);
            instance = model;
            return result;
        }

        protected abstract fsResult DoSerialize(TModel model, Dictionary<string, fsData> serialized);

        protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref TModel model);
    }
}
