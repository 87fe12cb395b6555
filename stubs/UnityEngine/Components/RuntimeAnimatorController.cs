// Stand-in for Unity's RuntimeAnimatorController. The controller is art and none ships, so a loaded one
// is blank; whoever builds a scene or prefab may declare the states the game waits on (their length and
// StateMachineBehaviours), the transitions between them and the events of their clips, which the stand-in
// Animator then follows.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            internal readonly string fullPath;
            internal readonly int fullPathHash;
            internal readonly int shortNameHash;
            internal readonly float length;
            internal readonly StateMachineBehaviour[] behaviours;

            internal State(string name, float length, StateMachineBehaviour[] behaviours)
            {
                fullPath = FullPath(name);
                fullPathHash = Animator.StringToHash(fullPath);
                shortNameHash = Animator.StringToHash(fullPath.Substring(fullPath.LastIndexOf('.') + 1));
                this.length = length;
                this.behaviours = behaviours ?? new StateMachineBehaviour[0];
            }
        }

        internal sealed class Transition
        {
            internal string from;
            internal string condition;
            internal string to;
        }

        internal sealed class Event
        {
            internal string state;
            internal float time;
            internal string function;
            internal object parameter;
        }

        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();
        internal readonly List<Event> events = new List<Event>();

        // "Name" and "Base Layer.Name" both name a state of the base layer.
        internal static string FullPath(string name)
        {
            name = name ?? "";
            return name.StartsWith("Base Layer.") ? name : "Base Layer." + name;
        }

        // Stand-in only: declares a state ("Name" or "Base Layer.Sub.Name"); the first one declared is the
        // default state.
        public RuntimeAnimatorController AddState(string name, float length, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State(name, length, behaviours));
            return this;
        }

        // Stand-in only: a transition from state `from` (null: from any state) to state `to`, taken when the
        // trigger or bool parameter `condition` is set, or, with a null condition, when `from` has played
        // to its end.
        public RuntimeAnimatorController AddTransition(string from, string condition, string to)
        {
            transitions.Add(new Transition
            {
                from = from == null ? null : FullPath(from),
                condition = condition,
                to = FullPath(to),
            });
            return this;
        }

        // Stand-in only: an event of a state's clip: when the state's normalized time passes `time`, the animator's
        // object gets SendMessage(function, parameter), as Unity calls a clip's animation events.
        public RuntimeAnimatorController AddEvent(string state, float time, string function, object parameter = null)
        {
            events.Add(new Event { state = FullPath(state), time = time, function = function, parameter = parameter });
            return this;
        }
    }
}
