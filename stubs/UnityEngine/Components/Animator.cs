// Stand-in for Unity's Animator: keeps its parameters and a current state whose normalized time runs with
// Time (a state lasts 1 s unless its controller says otherwise), moves between the states that its
// controller declares (Play, triggers and bools, exit at the end of a state) and calls the states'
// StateMachineBehaviours on enter, update and exit. Nothing is posed or drawn.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Animator : Behaviour, IFrameTicked
    {
        // What the animator holds while it runs. A copy made by Instantiate starts afresh, as in Unity.
        private sealed class Runtime
        {
            internal Animator owner;
            internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
            internal readonly Dictionary<string, int> ints = new Dictionary<string, int>();
            internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
            internal readonly HashSet<string> triggers = new HashSet<string>();
            // Behaviours asked for by GetBehaviour that the controller did not declare: on every state.
            internal readonly List<StateMachineBehaviour> ownBehaviours = new List<StateMachineBehaviour>();
            // States named by Play that the controller did not declare.
            internal readonly List<RuntimeAnimatorController.State> adHocStates = new List<RuntimeAnimatorController.State>();
            internal RuntimeAnimatorController.State current;
            internal float stateTime;
            // The normalized time of the current state up to which its clip's events have been sent.
            internal float eventsSent;
            internal bool stopped;
            internal int lastTickFrame = -10;
            internal RuntimeAnimatorController.State pendingState;
            internal float pendingNormalizedTime;
            internal bool hasPending;
        }

        private Runtime runtime;
        private RuntimeAnimatorController controller;

        public float speed = 1f;

        public Animator()
        {
            ComponentTicker.Add(this);
        }

        private Runtime R
        {
            get
            {
                if (runtime == null || !ReferenceEquals(runtime.owner, this))
                {
                    runtime = new Runtime { owner = this };
                    ComponentTicker.Add(this);
                }
                return runtime;
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                R.current = null;
                R.hasPending = false;
                ComponentTicker.Add(this);
            }
        }

        public void SetTrigger(string name)
        {
            ComponentTicker.Add(this);
            R.triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            R.triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            ComponentTicker.Add(this);
            // Any name is stored here, while Unity logs that a parameter the controller lacks does
            // not exist and ignores the call.
            R.bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool v;
            return R.bools.TryGetValue(name, out v) && v;
        }

        public void SetInteger(string name, int value)
        {
            ComponentTicker.Add(this);
            R.ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int v;
            return R.ints.TryGetValue(name, out v) ? v : 0;
        }

        public void SetFloat(string name, float value)
        {
            ComponentTicker.Add(this);
            R.floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float v;
            return R.floats.TryGetValue(name, out v) ? v : 0f;
        }

        // Takes effect on the animator's next update, as in Unity. A name that the controller does not
        // declare becomes a state of this animator lasting 1 s.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // The layer argument is ignored here and only this animator's states are searched. For
            // a name the controller lacks, Unity warns that the state could not be found and
            // leaves the animator as it was.
            ComponentTicker.Add(this);
            RuntimeAnimatorController.State s = FindState(stateName);
            if (s == null)
            {
                s = new RuntimeAnimatorController.State(stateName, 1f, null);
                R.adHocStates.Add(s);
            }
            SetPending(s, normalizedTime);
        }

        // A hash that names no known state restarts the current state.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // Unity instead warns that the state could not be found and does not change state.
            ComponentTicker.Add(this);
            RuntimeAnimatorController.State s = FindState(stateNameHash);
            if (s == null)
            {
                s = R.current ?? DefaultState();
                normalizedTime = 0f;
            }
            SetPending(s, normalizedTime);
        }

        // Unity's old Animator.Stop: the current state stops advancing until the next Play.
        public void Stop()
        {
            R.stopped = true;
        }

        /// <summary>
        /// Every layerIndex reads the one layer kept here, while Unity reads the layer asked for.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            ComponentTicker.Add(this);
            if (R.current == null)
            {
                // Not updated yet: the default state at its start.
                RuntimeAnimatorController.State s = DefaultState();
                return new AnimatorStateInfo(s.fullPathHash, s.shortNameHash, s.length, 0f);
            }
            return Info(R.current);
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (StateMachineBehaviour b in AllBehaviours())
            {
                T t = b as T;
                if (t != null)
                {
                    return t;
                }
            }
            // The controller is blank art here: the behaviour asked for is made and sits on every state.
            T made = ScriptableObject.CreateInstance<T>();
            R.ownBehaviours.Add(made);
            return made;
        }

        void IFrameTicked.Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (!enabled)
            {
                return;
            }
            int frame = Time.frameCount;
            if (R.current == null || R.lastTickFrame < frame - 1)
            {
                // First update, or enabled again after being off: Unity starts again from the default state,
                // without calling the old state's exit.
                R.current = null;
                EnterState(DefaultState(), 0f);
            }
            R.lastTickFrame = frame;

            if (R.hasPending)
            {
                R.hasPending = false;
                R.stopped = false;
                if (R.pendingState == R.current && float.IsNegativeInfinity(R.pendingNormalizedTime))
                {
                    // Already in that state: it keeps playing from its current time.
                }
                else
                {
                    EnterState(R.pendingState, float.IsNegativeInfinity(R.pendingNormalizedTime) ? 0f : R.pendingNormalizedTime);
                }
            }
            else if (!R.stopped)
            {
                R.stateTime += deltaTime * speed;
            }

            SendEvents();
            RuntimeAnimatorController.State next = NextState();
            if (next != null)
            {
                // The change is instant: the old state's exit and the new state's enter both run
                // in this update. Unity blends over the transition's duration and calls the old
                // state's OnStateExit when the blend ends.
                EnterState(next, 0f);
            }
            else
            {
                AnimatorStateInfo info = Info(R.current);
                foreach (StateMachineBehaviour b in BehavioursOf(R.current))
                {
                    Call(() => b.OnStateUpdate(this, info, 0));
                }
            }
        }

        /// <summary>
        /// Only three things lead on here: a set trigger, a true bool, or the end of the state on a
        /// condition-free transition from a named state. Float and int parameters and Unity's
        /// greater, less and equals conditions never drive a transition, and the first match in the
        /// controller's list wins.
        /// </summary>
        private RuntimeAnimatorController.State NextState()
        {
            if (controller == null)
            {
                return null;
            }
            float normalized = R.current.length > 0f ? R.stateTime / R.current.length : 1f;
            foreach (RuntimeAnimatorController.Transition t in controller.transitions)
            {
                if (t.from != null && t.from != R.current.fullPath)
                {
                    continue;
                }
                if (t.condition == null)
                {
                    if (t.from != null && normalized >= 1f)
                    {
                        return FindState(t.to);
                    }
                    continue;
                }
                if (R.triggers.Contains(t.condition))
                {
                    R.triggers.Remove(t.condition);
                    return FindState(t.to);
                }
                if (GetBool(t.condition))
                {
                    // Here a transition from any state into the current state is never taken on a
                    // bool. Unity takes it each frame when its Can Transition To Self option is
                    // on.
                    if (t.from == null && t.to == R.current.fullPath)
                    {
                        continue;
                    }
                    return FindState(t.to);
                }
            }
            return null;
        }

        // The current state's clip events that its time has passed since the last update.
        private void SendEvents()
        {
            if (controller == null || controller.events.Count == 0)
            {
                return;
            }
            RuntimeAnimatorController.State state = R.current;
            float normalized = state.length > 0f ? R.stateTime / state.length : 1f;
            float sent = R.eventsSent;
            R.eventsSent = normalized;
            foreach (RuntimeAnimatorController.Event e in controller.events.ToArray())
            {
                if (e.state == state.fullPath && e.time > sent && e.time <= normalized && R.current == state)
                {
                    Call(() => { if (e.parameter == null) gameObject.SendMessage(e.function); else gameObject.SendMessage(e.function, e.parameter); });
                }
            }
        }

        private void SetPending(RuntimeAnimatorController.State s, float normalizedTime)
        {
            R.pendingState = s;
            R.pendingNormalizedTime = normalizedTime;
            R.hasPending = true;
        }

        private void EnterState(RuntimeAnimatorController.State s, float normalizedTime)
        {
            if (s == null)
            {
                return;
            }
            RuntimeAnimatorController.State old = R.current;
            if (old != null)
            {
                AnimatorStateInfo oldInfo = Info(old);
                foreach (StateMachineBehaviour b in BehavioursOf(old))
                {
                    Call(() => b.OnStateExit(this, oldInfo, 0));
                }
            }
            R.current = s;
            R.stateTime = normalizedTime * s.length;
            R.eventsSent = normalizedTime - 1e-4f;
            AnimatorStateInfo info = Info(s);
            foreach (StateMachineBehaviour b in BehavioursOf(s))
            {
                Call(() => b.OnStateEnter(this, info, 0));
            }
        }

        private static void Call(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private AnimatorStateInfo Info(RuntimeAnimatorController.State s)
        {
            return new AnimatorStateInfo(s.fullPathHash, s.shortNameHash, s.length,
                s.length > 0f ? R.stateTime / s.length : 1f);
        }

        private RuntimeAnimatorController.State DefaultState()
        {
            if (controller != null && controller.states.Count > 0)
            {
                return controller.states[0];
            }
            if (R.adHocStates.Count == 0)
            {
                R.adHocStates.Add(new RuntimeAnimatorController.State("Entry", 1f, null));
            }
            return R.adHocStates[0];
        }

        // A name is a state's short name, its full path, or its path below the base layer.
        private RuntimeAnimatorController.State FindState(string name)
        {
            return FindState(StringToHash(name)) ?? FindState(StringToHash(RuntimeAnimatorController.FullPath(name)));
        }

        private RuntimeAnimatorController.State FindState(int hash)
        {
            if (controller != null)
            {
                foreach (RuntimeAnimatorController.State s in controller.states)
                {
                    if (s.fullPathHash == hash || s.shortNameHash == hash)
                    {
                        return s;
                    }
                }
            }
            foreach (RuntimeAnimatorController.State s in R.adHocStates)
            {
                if (s.fullPathHash == hash || s.shortNameHash == hash)
                {
                    return s;
                }
            }
            return null;
        }

        private IEnumerable<StateMachineBehaviour> AllBehaviours()
        {
            if (controller != null)
            {
                foreach (RuntimeAnimatorController.State s in controller.states)
                {
                    foreach (StateMachineBehaviour b in s.behaviours)
                    {
                        yield return b;
                    }
                }
            }
            foreach (StateMachineBehaviour b in R.ownBehaviours)
            {
                yield return b;
            }
        }

        private List<StateMachineBehaviour> BehavioursOf(RuntimeAnimatorController.State s)
        {
            List<StateMachineBehaviour> list = new List<StateMachineBehaviour>(s.behaviours);
            list.AddRange(R.ownBehaviours);
            return list;
        }

        // Unity hashes names with CRC-32.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return unchecked((int)~crc);
        }
    }
}
