// Part of the engine stand-in: finds and calls Unity's script messages (Awake, Update, SendMessage
// targets...) by name through reflection, private and inherited ones too; an exception is logged.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)
                || t == typeof(ScriptableObject) || t == typeof(Object) || t == typeof(object);
        }

        // Every method of that name, most derived first, one per signature.
        static MethodInfo[] All(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            lock (cache)
            {
                if (!cache.TryGetValue(type, out byName))
                {
                    byName = new Dictionary<string, MethodInfo[]>();
                    cache[type] = byName;
                }
                MethodInfo[] found;
                if (byName.TryGetValue(name, out found))
                {
                    return found;
                }
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMember(name, MemberTypes.Method, Flags))
                    {
                        if (m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                byName[name] = found;
                return found;
            }
        }

        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            MethodInfo[] all = All(type, name);
            foreach (MethodInfo m in all)
            {
                if (m.GetParameters().Length == (withArg ? 1 : 0))
                {
                    return m;
                }
            }
            return all.Length > 0 ? all[0] : null;
        }

        internal static bool Has(Type type, string name)
        {
            foreach (MethodInfo m in All(type, name))
            {
                if (m.GetParameters().Length == 0)
                {
                    return true;
                }
            }
            return false;
        }

        // Calls the parameterless message if the object has one; a returned IEnumerator runs as a coroutine.
        internal static object Call(Object target, string name)
        {
            MethodInfo method = null;
            foreach (MethodInfo m in All(target.GetType(), name))
            {
                if (m.GetParameters().Length == 0)
                {
                    method = m;
                    break;
                }
            }
            if (method == null)
            {
                return null;
            }
            object result = Invoke(method, target, new object[0]);
            System.Collections.IEnumerator e = result as System.Collections.IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            // A message that returns an IEnumerator is started as a coroutine whatever its name,
            // so in this stub an IEnumerator Awake or OnEnable also runs as one, unlike Unity,
            // where Start can be a coroutine but Awake and OnEnable cannot.
            if (e != null && mb != null && !mb.isDestroyed && mb.gameObject.activeInHierarchy)
            {
                mb.StartCoroutine(e);
            }
            return result;
        }

        internal static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // SendMessage: calls the named method on every MonoBehaviour of the GameObject.
        internal static bool Send(GameObject go, string name, object value, bool hasArg, bool requireReceiver)
        {
            bool any = false;
            foreach (Component c in go.ComponentList.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.isDestroyed)
                {
                    continue;
                }
                MethodInfo m = Find(mb.GetType(), name, hasArg);
                if (m == null)
                {
                    continue;
                }
                any = true;
                object[] args = m.GetParameters().Length == 1 ? new[] { value } : new object[0];
                System.Collections.IEnumerator e = Invoke(m, mb, args) as System.Collections.IEnumerator;
                if (e != null && go.activeInHierarchy)
                {
                    mb.StartCoroutine(e);
                }
            }
            if (!any && requireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
            return any;
        }
    }
}
