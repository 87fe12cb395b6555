// Part of the engine stand-in: the player loop that the start and the tests drive (one frame, run for a
// time, run until a condition), with the behaviours, coroutines, Invoke timers and pending destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class EngineLoop
    {
        public const float Step = 1f / 30f;

        sealed class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        sealed class PendingDestroy
        {
            public Object target;
            public double due;
        }

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();

        internal static bool InFrame;
        internal static bool InEndOfFrame;

        // Other engine parts poll here once a frame, before Update (web requests, input...).
        internal static event Action BeforeUpdate;

        // One frame: time advances, then Start, FixedUpdate, Update, coroutines, Invoke timers, LateUpdate,
        // end-of-frame waits, and the pending destroys.
        public static void Frame()
        {
            // Every frame advances by exactly Step, 1/30 s scaled by timeScale. Unity's player
            // loop advances by the measured real time instead.
            Time.unscaledFrameDelta = Step;
            Time.frameDelta = Step * Time.timeScale;
            Time.unscaledExact += Step;
            Time.timeExact += Time.frameDelta;
            Time.frameCount++;
            InFrame = true;
            Application.MainThread = System.Threading.Thread.CurrentThread;
            try
            {
                // What was destroyed between frames (by Awake during a build, say) goes before any Start.
                RunDestroys();
                Action before = BeforeUpdate;
                if (before != null)
                {
                    try
                    {
                        before();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                RunStarts();
                RunFixedSteps();
                RunMessage("Update");
                RunCoroutines(Coroutine.Phase.Update);
                RunTimers();
                RunMessage("LateUpdate");
                InEndOfFrame = true;
                RunCoroutines(Coroutine.Phase.EndOfFrame);
                InEndOfFrame = false;
                RunDestroys();
            }
            finally
            {
                InFrame = false;
                InEndOfFrame = false;
            }
        }

        public static void RunFor(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Step - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            double end = Time.unscaledExact + maxSeconds - 1e-6;
            while (!cond())
            {
                if (Time.unscaledExact >= end)
                {
                    return false;
                }
                Frame();
            }
            return true;
        }

        // Destroys every object and clears all loop state and time (for tests); prefs are read again from disk.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.All.ToArray())
            {
                if (go.transform.parent == null)
                {
                    Object.DestroyNow(go);
                }
            }
            GameObject.All.Clear();
            behaviours.Clear();
            coroutines.Clear();
            timers.Clear();
            destroys.Clear();
            Time.Reset();
            Application.OpenedUrls.Clear();
            Application.QuitRequested = false;
            Debug.logger.logEnabled = true;
            PlayerPrefs.Reload();
        }

        // A single-mode scene load: destroys every root object not marked DontDestroyOnLoad.
        internal static void DestroyNonPersistent()
        {
            foreach (GameObject go in GameObject.All.ToArray())
            {
                if (!go.isDestroyed && go.transform.parent == null && !go.dontDestroyOnLoad)
                {
                    Object.DestroyNow(go);
                }
            }
            Time.levelLoadTime = Time.timeExact;
        }

        // Runs the [RuntimeInitializeOnLoadMethod] static methods of the assembly, BeforeSceneLoad ones first.
        public static void RunInitializeOnLoadMethods(Assembly assembly)
        {
            List<MethodInfo> before = new List<MethodInfo>();
            List<MethodInfo> after = new List<MethodInfo>();
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            foreach (Type t in types)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    foreach (RuntimeInitializeOnLoadMethodAttribute a in m.GetCustomAttributes(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                    {
                        // Every load type other than BeforeSceneLoad lands in the later group. In
                        // Unity, SubsystemRegistration, AfterAssembliesLoaded and
                        // BeforeSplashScreen methods run before the BeforeSceneLoad ones.
                        if (a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad)
                        {
                            before.Add(m);
                        }
                        else
                        {
                            after.Add(m);
                        }
                    }
                }
            }
            foreach (MethodInfo m in before.Concat(after))
            {
                Messages.Invoke(m, null, new object[0]);
            }
        }

        // Runs a prefab builder: the GameObjects it makes are assets, outside the scene and sent no messages,
        // as a loaded prefab is; Instantiate makes live copies of them.
        internal static T BuildAsset<T>(Func<T> build)
        {
            bool was = GameObject.BuildingAssets;
            GameObject.BuildingAssets = true;
            try
            {
                return build();
            }
            finally
            {
                GameObject.BuildingAssets = was;
            }
        }

        // ---- behaviours ----

        internal static void Register(MonoBehaviour b)
        {
            behaviours.Add(b);
        }

        internal static void Unregister(MonoBehaviour b)
        {
            behaviours.Remove(b);
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.isDestroyed && b.enabled && b.owner != null && b.owner.activeInHierarchy;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Messages.Call(b, "Start");
                }
            }
        }

        static void RunMessage(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Runs(b) && Messages.Has(b.GetType(), message))
                {
                    Messages.Call(b, message);
                }
            }
        }

        static void RunFixedSteps()
        {
            int steps = 0;
            // Catch-up stops at ten fixed steps a frame, and then fixed time jumps to frame time.
            // Unity instead limits a frame's time by Time.maximumDeltaTime.
            while (Time.fixedExact + Time.fixedDeltaTime <= Time.timeExact + 1e-6 && steps < 10)
            {
                steps++;
                Time.fixedExact += Time.fixedDeltaTime;
                Time.fixedStepCount++;
                Time.inFixedUpdate = true;
                try
                {
                    RunMessage("FixedUpdate");
                    RunCoroutines(Coroutine.Phase.Fixed);
                }
                finally
                {
                    Time.inFixedUpdate = false;
                }
            }
            if (steps == 10)
            {
                Time.fixedExact = Time.timeExact;
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            c.Step();
            if (c.done)
            {
                coroutines.Remove(c);
            }
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == owner && which(c))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        static void RunCoroutines(Coroutine.Phase phase)
        {
            // A routine waiting on another one goes on in the same frame that the other one ends.
            bool again = true;
            for (int pass = 0; again && pass < 100; pass++)
            {
                again = false;
                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (c.done || (pass > 0 && !c.WaitsOnCoroutine))
                    {
                        continue;
                    }
                    if (c.owner.isDestroyed)
                    {
                        c.done = true;
                    }
                    else if (c.IsReady(phase))
                    {
                        c.Step();
                    }
                    if (c.done)
                    {
                        coroutines.Remove(c);
                        again = true;
                    }
                }
            }
        }

        // ---- Invoke timers ----

        internal static void AddTimer(MonoBehaviour owner, string method, float delay, float repeat)
        {
            timers.Add(new Timer { owner = owner, method = method, due = Time.timeExact + delay, repeat = repeat });
        }

        internal static void CancelTimers(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => t.owner == owner && (method == null || t.method == method));
        }

        internal static bool HasTimer(MonoBehaviour owner, string method)
        {
            return timers.Any(t => t.owner == owner && (method == null || t.method == method));
        }

        static void RunTimers()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (!timers.Contains(t))
                {
                    continue;
                }
                if (t.owner.isDestroyed)
                {
                    timers.Remove(t);
                    continue;
                }
                if (Time.timeExact + 1e-6 < t.due)
                {
                    continue;
                }
                if (t.repeat > 0f)
                {
                    t.due += t.repeat;
                }
                else
                {
                    timers.Remove(t);
                }
                Messages.Call(t.owner, t.method);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroys.Add(new PendingDestroy { target = target, due = Time.timeExact + delay });
        }

        static void RunDestroys()
        {
            foreach (PendingDestroy d in destroys.ToArray())
            {
                if (Time.timeExact + 1e-6 >= d.due)
                {
                    destroys.Remove(d);
                    Object.DestroyNow(d.target);
                }
            }
        }
    }
}
