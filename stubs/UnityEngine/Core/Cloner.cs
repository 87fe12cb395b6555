// Part of the engine stand-in: Instantiate's copy of a GameObject tree. Engine components copy all their
// fields, game components their public and [SerializeField] ones (as Unity serializes them); references to
// objects inside the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 7;
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Action<Transform> place)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                Component from = pair.Key as Component;
                if (from != null && !(from is Transform))
                {
                    CopyComponent(from, (Component)pair.Value, map);
                }
            }
            root.transform.AttachQuiet(parent);
            if (worldStays && parent != null)
            {
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            if (place != null)
            {
                place(root.transform);
            }
            if (root.activeInHierarchy)
            {
                root.Activate();
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform.GetType(), source.activeSelf);
            go.tag = source.tag;
            go.layer = source.layer;
            go.hideFlags = source.hideFlags;
            go.transform.CopyLocal(source.transform);
            go.transform.AttachQuiet(parent);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.ComponentList)
            {
                if (!(c is Transform) && !c.isDestroyed)
                {
                    map[c] = go.AttachQuiet(c.GetType());
                }
            }
            foreach (Transform child in source.transform.Children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        static bool IsEngine(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
        {
            Behaviour b = from as Behaviour;
            if (b != null)
            {
                ((Behaviour)to).enabled = b.enabled;
            }
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                CopyFields(t, from, to, map, IsEngine(t), 0);
            }
        }

        static void CopyFields(Type t, object from, object to, Dictionary<Object, Object> map, bool engine, int depth)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (f.IsLiteral || (!engine && !Serialized(f)))
                {
                    continue;
                }
                object v = Remap(f.GetValue(from), map, engine, depth);
                if (v != Skip)
                {
                    f.SetValue(to, v);
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized)
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static object Remap(object value, Dictionary<Object, Object> map, bool engine, int depth)
        {
            // A null value stays null in the copy. Unity's serializer does not keep null for
            // fields of a game component's own serializable classes; it gives the copy a new
            // default instance there.
            if (value == null)
            {
                return null;
            }
            Object o = value as Object;
            if (o != null)
            {
                Object clone;
                return map.TryGetValue(o, out clone) ? clone : o;
            }
            Type type = value.GetType();
            // Any struct is copied as it is. For a game component, Unity serializes a struct of
            // its own only when it is marked [Serializable], so otherwise the copy keeps the
            // default.
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType)
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return engine ? value : Skip;
            }
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1)
                {
                    return engine ? value : Skip;
                }
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object e = Remap(array.GetValue(i), map, engine, depth + 1);
                    copy.SetValue(e == Skip ? null : e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object e = Remap(item, map, engine, depth + 1);
                    copy.Add(e == Skip ? null : e);
                }
                return copy;
            }
            if (value is UnityEventBase)
            {
                // listeners added from code are not copied by Unity; the wired (persistent) calls are, remapped
                object events = Activator.CreateInstance(type, true);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    CopyFields(t, value, events, map, false, depth + 1);
                }
                return events;
            }
            if (type.IsSerializable && !(value is Delegate) && !(value is IDictionary))
            {
                // The copy takes the value's run-time type. Unity's serializer goes by the field's
                // declared type, so a subclass instance in a plain serialized field comes back as
                // the base class.
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : FormatterServices.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    CopyFields(t, value, copy, map, engine, depth + 1);
                }
                return copy;
            }
            return engine ? value : Skip;
        }
    }
}
