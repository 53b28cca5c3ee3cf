// Stand-in for DOTween (DG.Tweening): tweens of values, positions, rotation, fades and fills that advance with the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public delegate void TweenCallback();

    public enum UpdateType
    {
        Normal
    }

    public enum RotateMode
    {
        FastBeyond360
    }

    public class Tween
    {
        internal object Target;
        internal Action<float> Apply;
        internal float Duration;
        internal float Distance;
        internal float Elapsed;
        internal bool Independent;
        internal AnimationCurve Ease;
        internal TweenCallback UpdateCallback;
        internal TweenCallback CompleteCallback;
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween()
        {
            EngineHost.Systems += Update;
            EngineHost.Resetting += _tweens.Clear;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = getter();
            return Add(null, duration, Math.Abs(endValue - start), p => setter(Mathf.LerpUnclamped(start, endValue, p)));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            var start = getter();
            return Add(null, duration, (endValue - start).magnitude, p => setter(Vector2.LerpUnclamped(start, endValue, p)));
        }

        /// <summary>Apply sets the value at progress p (0 to 1); a tween without duration applies its end at once.</summary>
        internal static Tweener Add(object target, float duration, float distance, Action<float> apply)
        {
            var tween = new Tweener { Target = target, Duration = duration, Distance = distance, Apply = apply };
            if (duration <= 0)
                apply(1f);
            _tweens.Add(tween);
            return tween;
        }

        internal static void Kill(object target) => _tweens.RemoveAll(t => t.Target == target);

        internal static void Remove(Tween tween) => _tweens.Remove(tween);

        private static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (!_tweens.Contains(tween))
                    continue;
                if (tween.Target is UnityEngine.Object o && o == null)
                {
                    _tweens.Remove(tween);
                    continue;
                }
                tween.Elapsed += tween.Independent ? unscaledDeltaTime : deltaTime;
                float p = tween.Duration <= 0 ? 1f : tween.Elapsed / tween.Duration;
                if (p >= 1f)
                {
                    _tweens.Remove(tween);
                    Finish(tween);
                    continue;
                }
                Call(() => tween.Apply(tween.Ease == null ? p : tween.Ease.Evaluate(p)));
                Call(tween.UpdateCallback);
            }
        }

        private static void Finish(Tween tween)
        {
            Call(() => tween.Apply(tween.Ease == null ? 1f : tween.Ease.Evaluate(1f)));
            Call(tween.UpdateCallback);
            Call(tween.CompleteCallback);
        }

        private static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Kills every tween whose target is this component.</summary>
        public static void DOKill(this Component target) => DOTween.Kill(target);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.position;
            return DOTween.Add(target, duration, (endValue - start).magnitude, p => target.position = Vector3.LerpUnclamped(start, endValue, p));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.localPosition;
            return DOTween.Add(target, duration, (endValue - start).magnitude, p => target.localPosition = Vector3.LerpUnclamped(start, endValue, p));
        }

        /// <summary>Turns the z angle the whole way to endValue (FastBeyond360).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            float start = target.eulerAngles.z;
            // The mode is ignored and only z is tweened, with x and y set to 0, unlike DOTween,
            // which tweens all three axes.
            return Float(target, start, endValue.z, duration, z => target.eulerAngles = new Vector3(0, 0, z));
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Float(target, target.color.a, endValue, duration, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a));

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Float(target, target.color.a, endValue, duration, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a));

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Float(target, target.alpha, endValue, duration, a => target.alpha = a);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Float(target, target.fillAmount, endValue, duration, f => target.fillAmount = f);

        private static Tweener Float(Component target, float start, float end, float duration, Action<float> set) =>
            DOTween.Add(target, duration, Math.Abs(end - start), p => set(Mathf.LerpUnclamped(start, end, p)));
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is, without its end or callbacks.</summary>
        public static void Kill(this Tween t) => DOTween.Remove(t);
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.CompleteCallback = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.UpdateCallback = action;
            return t;
        }

        /// <summary>The eased progress is the curve's value at the linear progress.</summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.Ease = animCurve;
            return t;
        }

        /// <summary>The duration given was a speed (units or degrees per second) over the start-to-end distance.</summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.Duration = t.Distance / t.Duration;
            return t;
        }

        /// <summary>An independent tween advances with unscaled time, so it runs while the game is paused.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.Independent = isIndependentUpdate;
            return t;
        }

        /// <summary>
        /// The update type is ignored here, since only Normal exists, unlike DOTween, which runs
        /// each update type in its own loop.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            t.Independent = isIndependentUpdate;
            return t;
        }
    }
}
