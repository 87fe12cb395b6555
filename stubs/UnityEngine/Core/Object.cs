// Stand-in for Unity's UnityEngine.Object: names, instance ids, Unity's null rules (a destroyed object
// equals null and is false), Instantiate (tree clone with references remapped), Destroy and finding.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Object
    {
        static int nextInstanceId;

        int instanceId;
        string objectName = "";
        internal bool isDestroyed;

        public Object()
        {
            instanceId = --nextInstanceId;
        }

        public string name
        {
            get { return NameValue; }
            set { NameValue = value; }
        }

        internal virtual string NameValue
        {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null)
            {
                return false;
            }
            return this == o;
        }

        static bool IsNullOrDead(Object o)
        {
            return ReferenceEquals(o, null) || o.isDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null))
            {
                return IsNullOrDead(b);
            }
            if (ReferenceEquals(b, null))
            {
                return a.isDestroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNullOrDead(o);
        }

        // ---- destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNullOrDead(obj))
            {
                return;
            }
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyNow(obj);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // The flag is ignored here; Unity refuses to destroy an asset with DestroyImmediate
            // unless it is true, and logs an error instead.
            DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (IsNullOrDead(obj))
            {
                return;
            }
            obj.OnDestroyObject();
        }

        // Called once when the object is really destroyed; subclasses tear down, then call base.
        internal virtual void OnDestroyObject()
        {
            isDestroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (c != null)
            {
                go = c.gameObject;
            }
            if (go != null)
            {
                // A child object marks its root as kept here; Unity acts only on root GameObjects
                // and components on them, and gives a warning for any other.
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }

        // ---- find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindAll(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindAll(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return FindAll(type).ToArray();
        }

        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in GameObject.All.ToArray())
            {
                if (go.isDestroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.ComponentList.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.isDestroyed)
                    {
                        Behaviour b = c as Behaviour;
                        if (b == null || b.enabled)
                        {
                            yield return c;
                        }
                    }
                }
            }
        }

        // ---- instantiate ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, false, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Clone(original, parent, false, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Clone(original, parent, instantiateInWorldSpace, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        // Copy of a plain (non-scene) object such as a ScriptableObject or an asset.
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = --nextInstanceId;
            return copy;
        }
    }
}
