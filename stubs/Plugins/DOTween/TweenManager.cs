// Stand-in for DOTween's tween engine: keeps the playing tweens and advances them once a frame from a
// MonoBehaviour on a hidden DontDestroyOnLoad GameObject ("[DOTween]"), made again if it was destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }

        void OnDestroy()
        {
            TweenManager.DriverDestroyed(this);
        }
    }
}

namespace DG.Tweening
{
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static Core.DOTweenComponent driver;

        internal static void Add(Tween tween)
        {
            EnsureDriver();
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static List<Tween> Snapshot()
        {
            return new List<Tween>(tweens);
        }

        static void EnsureDriver()
        {
            if (driver != null)
            {
                return;
            }
            var go = new GameObject("[DOTween]");
            go.hideFlags = HideFlags.HideInHierarchy;
            UnityEngine.Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<Core.DOTweenComponent>();
        }

        // The driver is gone (a test reset destroyed every object): the tweens it drove are dropped.
        internal static void DriverDestroyed(Core.DOTweenComponent component)
        {
            if (!ReferenceEquals(component, driver))
            {
                return;
            }
            driver = null;
            foreach (var tween in tweens)
            {
                tween.active = false;
            }
            tweens.Clear();
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in Snapshot())
            {
                if (!tween.active || !tween.isPlaying || tween.isSequenced)
                {
                    continue;
                }
                if (tween.TargetIsGone)
                {
                    tween.DoKill();
                    continue;
                }
                try
                {
                    tween.Goto(tween.elapsed + deltaTime);
                }
                catch (Exception e)
                {
                    // DOTween's safe mode: a tween whose target fails is killed and the others go on.
                    Debug.LogWarning("DOTween: a tween failed and was killed: " + e.Message);
                    tween.DoKill();
                    continue;
                }
                if (tween.isComplete && tween.autoKill)
                {
                    tween.DoKill();
                }
            }
        }
    }
}
