// Stand-in for the DOTween tween library: DOTween.To for a float and with a plugin, SetEase,
// OnComplete and Transform.DOPunchScale. Tweens advance each frame by scaled time, from a runner
// script that this stand-in puts into the scene itself.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    /// <summary>
    /// Only three eases exist here, while DOTween's Ease has many more.
    /// </summary>
    public enum Ease { Linear, OutQuad, OutCubic }

    public class Tween
    {
        public Ease easeType = Ease.OutQuad;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        class DOTweenComponent : MonoBehaviour
        {
            void Update() => Advance(Time.deltaTime);
        }

        internal static T Add<T>(T t, float duration) where T : Tween
        {
            if (runner == null)
            {
                tweens.Clear();
                runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            t.duration = duration;
            tweens.Add(t);
            return t;
        }

        static void Advance(float dt)
        {
            foreach (Tween t in tweens.ToList())
            {
                t.elapsed = Math.Min(t.elapsed + dt, t.duration);
                t.apply(t.elapsed);
                if (t.elapsed < t.duration) continue;
                tweens.Remove(t);
                t.onComplete?.Invoke();
            }
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var t = new Tweener();
            float start = getter();
            t.apply = e => setter(start + (endValue - start) * EaseManager.Evaluate(t, e, duration));
            return Add(t, duration);
        }

        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
            where TPlugOptions : struct
        {
            var t = new TweenerCore<T1, T2, TPlugOptions>();
            t.startValue = plugin.ConvertToStartValue(t, getter());
            t.endValue = endValue;
            plugin.SetChangeValue(t);
            t.apply = e => plugin.EvaluateAndApply(t.plugOptions, t, setter, e, t.startValue, t.changeValue, duration);
            return Add(t, duration);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>The scale swings by punch, vibrato times, dying away, and ends where it was.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = target.localScale;
            var t = new Tweener { easeType = Ease.Linear };
            t.apply = e =>
            {
                float p = e / duration;
                target.localScale = start + punch * (float)(Math.Sin(p * vibrato * Math.PI) * (1 - p));
            };
            return DOTween.Add(t, duration);
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue, changeValue;
        public TPlugOptions plugOptions;
    }
}

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        /// <summary>The tween's eased progress, 0 to 1, at that time.</summary>
        public static float Evaluate(Tween t, float time, float duration)
        {
            float p = duration <= 0 ? 1 : Math.Clamp(time / duration, 0, 1), q = 1 - p;
            switch (t.easeType)
            {
                case Ease.OutQuad: return 1 - q * q;
                case Ease.OutCubic: return 1 - q * q * q;
                default: return p;
            }
        }
    }
}

namespace DG.Tweening.Plugins.Core
{
    /// <summary>Turns a tween's progress into values of a type of its own.</summary>
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        public abstract T2 ConvertToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);
        public abstract void SetChangeValue(TweenerCore<T1, T2, TPlugOptions> t);
        public abstract void EvaluateAndApply(TPlugOptions options, Tween t, DOSetter<T1> setter, float elapsed, T2 startValue, T2 changeValue, float duration);
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
}
