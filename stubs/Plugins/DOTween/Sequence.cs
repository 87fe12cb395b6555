// Stand-in for DOTween's Sequence (DG.Tweening): a timeline of nested tweens, intervals and callbacks that
// plays as one tween; nested tweens are driven by the sequence, not on their own.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastInsertTime;
        float lastRendered = -1f;
        internal bool suppressCallbacks;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void InsertTween(float time, Tween tween)
        {
            if (tween == null || tween.isSequenced || !tween.active)
            {
                return;
            }
            tween.isSequenced = true;
            TweenManager.Remove(tween);
            items.Add(new Item { time = time, tween = tween });
            lastInsertTime = time;
            duration = Math.Max(duration, time + tween.DurationInSequence);
        }

        internal void InsertCallback(float time, TweenCallback callback)
        {
            items.Add(new Item { time = time, callback = callback });
            lastInsertTime = time;
            duration = Math.Max(duration, time);
        }

        internal void AddInterval(float interval)
        {
            lastInsertTime = duration;
            duration += interval;
        }

        internal float Duration
        {
            get { return duration; }
        }

        internal float LastInsertTime
        {
            get { return lastInsertTime; }
        }

        internal override void Startup()
        {
        }

        /// <summary>
        /// This receives the raw position, and the sequence's own easeType is read nowhere in this
        /// stub (only ValueTweener.Render eases), so easing a Sequence changes nothing here, unlike
        /// DOTween, which eases the whole sequence timeline.
        /// </summary>
        internal override void Render(float position)
        {
            float previous = lastRendered;
            lastRendered = position;
            foreach (var item in items)
            {
                if (!active)
                {
                    return;
                }
                if (item.callback != null)
                {
                    bool crossed = previous < item.time && item.time <= position;
                    if (crossed && !suppressCallbacks)
                    {
                        Fire(item.callback);
                    }
                    continue;
                }
                var tween = item.tween;
                if (position >= item.time)
                {
                    tween.Goto(Math.Min(position - item.time, tween.DurationInSequence));
                }
                else if (tween.startedUp && tween.elapsed > 0f)
                {
                    tween.Goto(0f);
                }
            }
        }

        internal override void RewindLoop()
        {
            lastRendered = -1f;
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var tween = items[i].tween;
                if (tween != null && tween.startedUp)
                {
                    tween.ResetPlayState();
                    tween.Render(0f);
                }
            }
        }

        internal void KillNested()
        {
            foreach (var item in items)
            {
                if (item.tween != null)
                {
                    item.tween.active = false;
                }
            }
        }
    }
}
