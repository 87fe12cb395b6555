// Stand-in for Unity's UnityEngine.Events: listeners added from code, called in the order added. An
// Invoke calls the listeners present when it starts, so adding or removing one during it is safe. The calls that
// a scene or prefab wires (Unity's persistent listeners: a target object, a method and an optional argument
// object) are called first; Instantiate copies them with their targets remapped, and not the code's listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private readonly List<Delegate> listeners = new List<Delegate>();

        [Serializable]
        private sealed class PersistentCall
        {
            public Object target;
            public string method;
            public Object argument;
        }

        [SerializeField]
        private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        // Stand-in only, as a scene or prefab wires a call: the target's method, given the argument object or else
        // the event's own arguments when it takes them.
        public void AddPersistentListener(Object target, string methodName, Object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = methodName, argument = argument });
        }

        protected void InvokePersistent(params object[] args)
        {
            foreach (PersistentCall call in persistentCalls.ToArray().Where(c => c.target != null))
            {
                object[] given = call.argument != null ? new object[] { call.argument } : args;
                MethodInfo method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == call.method).OrderByDescending(m => m.GetParameters().Length)
                    .First(m => m.GetParameters().Length == 0 || (m.GetParameters().Length == given.Length
                        && m.GetParameters().Select((p, i) => given[i] == null || p.ParameterType.IsInstanceOfType(given[i])).All(ok => ok)));
                try
                {
                    method.Invoke(call.target, method.GetParameters().Length == 0 ? null : given);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        // Removes every registration of this delegate, as Unity does.
        protected void RemoveCall(Delegate call)
        {
            listeners.RemoveAll(d => d.Equals(call));
        }

        protected Delegate[] Calls()
        {
            return listeners.ToArray();
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public int GetPersistentEventCount()
        {
            return persistentCalls.Count;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (Delegate call in Calls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
