// Stand-in for DOTween's Tween and Tweener (DG.Tweening): a tween moves its value over frames from the
// per-frame tick of TweenManager, with easing, loops (restart or yoyo), relative end values and callbacks.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool isRelative;
        internal bool autoKill = true;
        internal bool isSequenced;
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool startedUp;
        internal bool isComplete;
        internal float elapsed;
        internal int completedLoops;
        internal object target;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onStepComplete;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        internal Tween()
        {
            TweenManager.Add(this);
        }

        // One play through all loops; an endless tween counts one loop when placed in a sequence.
        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal float DurationInSequence
        {
            get { return duration * Math.Max(1, loops); }
        }

        // Captures the start values the first time the tween is rendered.
        internal abstract void Startup();

        // Renders the tween at a position inside one loop (0..duration).
        internal abstract void Render(float position);

        // Puts the tween back to its state before the first render of a loop (sequences rewind their children).
        internal virtual void RewindLoop()
        {
        }

        internal bool TargetIsGone
        {
            get
            {
                return target != null && target as UnityEngine.Object == null;
            }
        }

        internal void ResetPlayState()
        {
            elapsed = 0f;
            completedLoops = 0;
            isComplete = false;
        }

        // Moves the tween to a position on its whole timeline (all loops), firing its callbacks on the way.
        internal void Goto(float fullPosition)
        {
            if (!active)
            {
                return;
            }
            if (!startedUp)
            {
                startedUp = true;
                Startup();
                Fire(onStart);
                if (!active)
                {
                    return;
                }
            }
            if (duration <= 0f)
            {
                Render(0f);
                elapsed = 0f;
                if (!isComplete)
                {
                    isComplete = true;
                    completedLoops = Math.Max(1, loops);
                    Fire(onUpdate);
                    Fire(onStepComplete);
                    Fire(onComplete);
                }
                return;
            }
            float full = Math.Max(0f, fullPosition);
            bool reachedEnd = false;
            int loopIndex;
            float position;
            if (loops >= 0 && full >= FullDuration)
            {
                full = FullDuration;
                reachedEnd = true;
                loopIndex = Math.Max(1, loops) - 1;
                position = duration;
            }
            else
            {
                loopIndex = (int)(full / duration);
                position = full - loopIndex * duration;
            }
            elapsed = full;
            int guard = 0;
            while (completedLoops < loopIndex && guard++ < 10000)
            {
                RenderInLoop(completedLoops, duration);
                completedLoops++;
                Fire(onStepComplete);
                if (!active)
                {
                    return;
                }
                if (loopType == LoopType.Restart)
                {
                    RewindLoop();
                }
            }
            RenderInLoop(loopIndex, position);
            Fire(onUpdate);
            if (reachedEnd && !isComplete && active)
            {
                isComplete = true;
                completedLoops = Math.Max(1, loops);
                Fire(onStepComplete);
                Fire(onComplete);
            }
        }

        void RenderInLoop(int loopIndex, float position)
        {
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                Render(duration - position);
            }
            else
            {
                Render(position);
            }
        }

        internal void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // DOTween's safe mode: an error in a callback is logged and the tweens go on.
                Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e);
            }
        }

        internal void DoComplete(bool withCallbacks)
        {
            if (!active || isSequenced || loops < 0)
            {
                return;
            }
            var sequence = this as Sequence;
            if (sequence != null)
            {
                sequence.suppressCallbacks = !withCallbacks;
            }
            Goto(FullDuration);
            if (sequence != null)
            {
                sequence.suppressCallbacks = false;
            }
            if (autoKill)
            {
                DoKill();
            }
        }

        internal void DoKill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            var sequence = this as Sequence;
            if (sequence != null)
            {
                sequence.KillNested();
            }
            Fire(onKill);
        }

        internal void DoRestart()
        {
            if (!active)
            {
                return;
            }
            ResetPlayState();
            if (startedUp)
            {
                RewindLoop();
                Render(0f);
            }
            isPlaying = true;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    // A tweener of one value through a getter and a setter.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly T endValue;
        T startValue;
        T absoluteEnd;

        public ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Startup()
        {
            startValue = getter();
            absoluteEnd = isRelative && add != null ? add(startValue, endValue) : endValue;
        }

        internal override void Render(float position)
        {
            float fraction = duration > 0f ? position / duration : 1f;
            setter(lerp(startValue, absoluteEnd, EaseCurves.Evaluate(easeType, fraction)));
        }
    }
}
