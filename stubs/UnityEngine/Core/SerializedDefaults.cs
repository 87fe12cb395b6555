// Stand-in for what Unity's serializer does to a new game component: its serialized fields (public or
// [SerializeField], not [NonSerialized]) are never null unless they hold object references. A string is
// "", an array or List<T> empty, and an instance of a [Serializable] class (a UnityEvent, an
// AnimationCurve, the game's own serializable classes) is made, to Unity's depth limit.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class SerializedDefaults
    {
        const int MaxDepth = 7;

        public static void Fill(object target, int depth = 0)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.GetValue(target) != null)
                    {
                        continue;
                    }
                    object value = Make(f.FieldType, depth);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static object Make(Type type, int depth)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (typeof(Object).IsAssignableFrom(type) || depth >= MaxDepth)
            {
                return null;
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters || type.GetConstructor(Type.EmptyTypes) == null
                || !(type.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEventBase).IsAssignableFrom(type)))
            {
                return null;
            }
            object instance = Activator.CreateInstance(type);
            Fill(instance, depth + 1);
            return instance;
        }
    }
}
