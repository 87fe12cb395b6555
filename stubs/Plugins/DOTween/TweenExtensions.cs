// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions (DG.Tweening): the chained settings,
// callbacks and sequence building the game calls, and Kill/Complete/Play/Restart.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, LoopType.Restart);
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.active && !t.startedUp)
            {
                t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            return t.SetRelative(true);
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            if (t != null && t.active && !t.startedUp)
            {
                t.isRelative = isRelative;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onUpdate = action;
            }
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onStepComplete = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onKill = action;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active && !s.startedUp)
            {
                s.InsertTween(s.Duration, t);
            }
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && s.active && !s.startedUp)
            {
                s.InsertTween(atPosition, t);
            }
            return s;
        }

        // Inserts at the time of the last tween, callback or interval added.
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && s.active && !s.startedUp)
            {
                s.InsertTween(s.LastInsertTime, t);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.active && !s.startedUp)
            {
                s.AddInterval(interval);
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && !s.startedUp && callback != null)
            {
                s.InsertCallback(s.Duration, callback);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// A tween nested in a sequence is still killed here (made inactive and taken off the
        /// manager), unlike DOTween, which ignores Kill on a nested tween.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (complete)
            {
                t.DoComplete(true);
            }
            t.DoKill();
        }

        // Sends the tween to its end (no effect on endless loops) and fires its OnComplete.
        public static void Complete(this Tween t)
        {
            t.Complete(false);
        }

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t != null)
            {
                t.DoComplete(withCallbacks);
            }
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        // Sends the tween back to its start and pauses it.
        public static void Rewind(this Tween t)
        {
            // A tween nested in a sequence is rewound here as well, unlike DOTween, which ignores
            // Rewind on a nested tween.
            if (t != null && t.active)
            {
                t.Goto(0f);
                t.isPlaying = false;
            }
        }

        public static void Restart(this Tween t)
        {
            // A nested tween also has its play state reset here, unlike DOTween, which ignores
            // Restart on a tween inside a sequence.
            if (t != null)
            {
                t.DoRestart();
            }
        }
    }
}
