// Stand-in for DOTween's UI module (DOTweenModuleUI), part two: tweens of Image colours and Slider values.
using UnityEngine;

namespace DG.Tweening
{
    public static partial class DOTweenModuleUI
    {
        /// <summary>
        /// DOFade, DOColor and DOValue each build a ValueTweener that reads and writes the
        /// component's current value and set the component as the tween's target.
        /// </summary>
        public static Tweener DOFade(this UnityEngine.UI.Image target, float endValue, float duration)
        {
            var tween = new ValueTweener<float>(
                () => target.color.a,
                a =>
                {
                    Color c = target.color;
                    c.a = a;
                    target.color = c;
                },
                endValue, duration, Values.Lerp, Values.Add);
            tween.target = target;
            return tween;
        }

        public static Tweener DOColor(this UnityEngine.UI.Image target, Color endValue, float duration)
        {
            var tween = new ValueTweener<Color>(
                () => target.color,
                c => target.color = c,
                endValue, duration, Values.Lerp, Values.Add);
            tween.target = target;
            return tween;
        }

        public static Tweener DOValue(this UnityEngine.UI.Slider target, float endValue, float duration, bool snapping = false)
        {
            var tween = new ValueTweener<float>(
                () => target.value,
                v => target.value = Values.Snap(v, snapping),
                endValue, duration, Values.Lerp, Values.Add);
            tween.target = target;
            return tween;
        }
    }
}
