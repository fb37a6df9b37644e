// Stand-in for the DOTween tweening library (DG.Tweening), which no registry here serves: a small
// tween engine with real timing and easing. Tweens advance once a frame on unscaled time; the last
// step sets the exact end value, then OnComplete runs. Kill finds tweens by the target they were made on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, OutBounce, OutQuint }
    public enum ScrambleMode { None, Custom }
    public delegate void TweenCallback();
    public delegate void DOSetter<T>(T value);

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action<float> apply;
        internal TweenCallback onUpdate, onComplete;

        internal void Apply(float t)
        {
            apply(DOTween.Evaluate(ease, t));
            onUpdate?.Invoke();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static Tween Add(object target, float duration, Action<float> apply)
        {
            var t = new Tween { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static Tween Add(object target, float duration, float from, float to, Action<float> set) =>
            Add(target, duration, p => set(from + (to - from) * p));

        /// <summary>
        /// The setter's owning object becomes the target in this stub, so Kill on that object stops
        /// this tween; real DOTween gives To no target.
        /// </summary>
        public static Tween To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Add(setter.Target, duration, startValue, endValue, v => setter(v));

        public static int Kill(object target, bool complete = false)
        {
            var killed = tweens.Where(t => Equals(t.target, target)).ToList();
            foreach (var t in killed)
            {
                tweens.Remove(t);
                if (complete) { t.Apply(1); t.onComplete?.Invoke(); }
            }
            return killed.Count;
        }

        /// <summary>
        /// Tweens ignore Time.timeScale in this stub; real DOTween tweens follow it unless made
        /// independent.
        /// </summary>
        internal static void Update(float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToList())
            {
                if (!tweens.Contains(t)) continue;
                t.elapsed += unscaledDeltaTime;
                bool done = t.elapsed >= t.duration;
                t.Apply(done ? 1 : t.elapsed / t.duration);
                if (done && tweens.Remove(t)) t.onComplete?.Invoke();
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuint: return 1 - (float)Math.Pow(1 - t, 5);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t * (2 - t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.Add(target, duration, target.alpha, endValue, v => target.alpha = v);

        public static Tween DOFade(this Image target, float endValue, float duration)
        {
            var c = target.color;
            return DOTween.Add(target, duration, c.a, endValue, v => target.color = new Color(c.r, c.g, c.b, v));
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.localScale;
            return DOTween.Add(target, duration, p => target.localScale = start + (endValue - start) * p);
        }

        /// <summary>
        /// snapping is ignored in this stub; real DOTween rounds to whole values when it is true.
        /// </summary>
        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            var start = target.anchoredPosition;
            return DOTween.Add(target, duration, p => target.anchoredPosition =
                new Vector2(start.x + (endValue.x - start.x) * p, start.y + (endValue.y - start.y) * p));
        }

        /// <summary>With ScrambleMode.Custom the characters not yet revealed show random ones from scrambleChars.</summary>
        public static Tween DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            return DOTween.Add(target, duration, p =>
            {
                int shown = p >= 1 ? endValue.Length : (int)(endValue.Length * Math.Clamp(p, 0, 1));
                var rest = scrambleMode == ScrambleMode.Custom && p < 1
                    ? new string(Enumerable.Range(0, endValue.Length - shown).Select(_ => scrambleChars[UnityEngine.Random.Range(0, scrambleChars.Length)]).ToArray())
                    : "";
                target.text = endValue.Substring(0, shown) + rest;
            });
        }
    }
}
