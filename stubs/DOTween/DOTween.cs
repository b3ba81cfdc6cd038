// Stands in for DOTween (DG.Tweening): the tweens the game starts (DOMove, DOMoveY, DOLocalMoveY, DORotate, DOTween.To), moved linearly each frame until done or killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float elapsed;
        internal bool isIndependentUpdate;
        internal bool isKilled;
        internal bool isStarted;
        internal TweenCallback onComplete;
        internal Action startup;        // reads the start value when the tween first steps
        internal Action<float> apply;   // sets the value at a fraction of the way to the end
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            Tweener t = new Tweener();
            t.startup = () => start = getter();
            t.apply = k => setter(start + (endValue - start) * k);
            return Add(t, null, duration);
        }

        internal static Tweener Add(Tweener t, UnityEngine.Object target, float duration)
        {
            t.target = target;
            t.duration = duration;
            tweens.Add(t);
            return t;
        }

        /// <summary>Called by the engine once a frame, after coroutines and Invoke timers, before LateUpdate.</summary>
        internal static void Step(float scaledDelta, float unscaledDelta)
        {
            foreach (Tween t in tweens.ToArray())
            {
                // A tween whose target was destroyed ends without its callback.
                if ((object)t.target != null && t.target == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                if (t.isKilled) continue;
                if (!t.isStarted)
                {
                    t.isStarted = true;
                    t.startup();
                }
                t.elapsed += t.isIndependentUpdate ? unscaledDelta : scaledDelta;
                bool done = t.elapsed >= t.duration;
                t.apply(done ? 1f : t.elapsed / t.duration);
                if (!done) continue;
                tweens.Remove(t);
                if (t.onComplete == null) continue;
                try { t.onComplete(); }
                catch (Exception e) { Debug.LogError(e); }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            Tweener t = new Tweener();
            t.startup = () => start = target.position;
            t.apply = k => target.position = start + (endValue - start) * k;
            return DOTween.Add(t, target, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float start = 0;
            Tweener t = new Tweener();
            t.startup = () => start = target.position.y;
            t.apply = k => { Vector3 p = target.position; p.y = start + (endValue - start) * k; target.position = p; };
            return DOTween.Add(t, target, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float start = 0;
            Tweener t = new Tweener();
            t.startup = () => start = target.localPosition.y;
            t.apply = k => { Vector3 p = target.localPosition; p.y = start + (endValue - start) * k; target.localPosition = p; };
            return DOTween.Add(t, target, duration);
        }

        /// <summary>Turns to the Euler angles the short way round on each axis.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero, change = Vector3.zero;
            Tweener t = new Tweener();
            t.startup = () =>
            {
                start = target.eulerAngles;
                change = new Vector3(Shortest(endValue.x - start.x), Shortest(endValue.y - start.y), Shortest(endValue.z - start.z));
            };
            t.apply = k => target.rotation = Quaternion.Euler(start + change * k);
            return DOTween.Add(t, target, duration);
        }

        private static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            else if (delta < -180f) delta += 360f;
            return delta;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>true: the tween runs on unscaled time, so it keeps moving while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Ends the tween at once, without its OnComplete; a killed tween is never stepped again.</summary>
        public static void Kill(this Tween t)
        {
            t.isKilled = true;
            DOTween.tweens.Remove(t);
        }
    }
}
