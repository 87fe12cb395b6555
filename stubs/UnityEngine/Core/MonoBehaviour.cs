// Stand-in for Unity's UnityEngine.MonoBehaviour: the game's script base; its messages (Awake, OnEnable,
// Start, Update, ...) are found by reflection and run by the EngineLoop, with coroutines and Invoke timers.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void OnAwake()
        {
            EngineLoop.Register(this);
            Messages.Call(this, "Awake");
        }

        internal override void OnBehaviourEnabled()
        {
            Messages.Call(this, "OnEnable");
        }

        internal override void OnBehaviourDisabled()
        {
            Messages.Call(this, "OnDisable");
        }

        internal override void OnBecameInactive()
        {
            base.OnBecameInactive();
            StopAllCoroutines();
        }

        internal override void DestroyComponent(bool single)
        {
            if (isDestroyed)
            {
                return;
            }
            if (single && awoken && enabled && owner != null && owner.activeInHierarchy)
            {
                Messages.Call(this, "OnDisable");
            }
            if (awoken)
            {
                Messages.Call(this, "OnDestroy");
            }
            StopAllCoroutines();
            CancelInvoke();
            EngineLoop.Unregister(this);
            base.DestroyComponent(single);
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (isDestroyed || owner == null || !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine, methodName);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value != null);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator e = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : new object[0]) as IEnumerator;
            return e == null ? null : StartCoroutine(e, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineLoop.StopCoroutines(this, c => c.root == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineLoop.StopCoroutines(this, c => c == routine);
        }

        public void StopCoroutine(string methodName)
        {
            EngineLoop.StopCoroutines(this, c => c.methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this, c => true);
        }

        // ---- invoke ----

        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddTimer(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddTimer(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineLoop.CancelTimers(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.CancelTimers(this, methodName);
        }

        public bool IsInvoking()
        {
            return EngineLoop.HasTimer(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineLoop.HasTimer(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
