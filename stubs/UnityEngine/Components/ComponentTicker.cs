// Stand-in helper (no Unity counterpart): advances the engine components whose timing the game's logic
// reads (animator states, audio playing until its clip ends, particle durations) once a frame, from
// EngineLoop.BeforeUpdate. Components add themselves when used; destroyed ones drop out.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal interface IFrameTicked
    {
        // Called once a frame while the component's object is active in the hierarchy.
        void Tick(float deltaTime, float unscaledDeltaTime);
    }

    internal static class ComponentTicker
    {
        private sealed class ByReference : IEqualityComparer<IFrameTicked>
        {
            public bool Equals(IFrameTicked a, IFrameTicked b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(IFrameTicked o)
            {
                return RuntimeHelpers.GetHashCode(o);
            }
        }

        private static readonly List<IFrameTicked> items = new List<IFrameTicked>();
        private static readonly HashSet<IFrameTicked> known = new HashSet<IFrameTicked>(new ByReference());

        internal static void Add(IFrameTicked item)
        {
            // Hooking again each time keeps the hook alive if the loop's subscribers were cleared.
            EngineLoop.BeforeUpdate -= Tick;
            EngineLoop.BeforeUpdate += Tick;
            if (known.Add(item))
            {
                items.Add(item);
            }
        }

        private static void Tick()
        {
            float dt = Time.deltaTime;
            float udt = Time.unscaledDeltaTime;
            foreach (IFrameTicked item in items.ToArray())
            {
                Component c = item as Component;
                if (c == null)
                {
                    items.Remove(item);
                    known.Remove(item);
                    continue;
                }
                if (c.gameObject == null || !c.gameObject.activeInHierarchy)
                {
                    continue;
                }
                try
                {
                    item.Tick(dt, udt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
