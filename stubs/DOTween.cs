// Stand-in for DOTween (DG.Tweening): tweens driven by Engine.Updating, advancing linearly with scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct QuaternionOptions { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> getter; readonly DOSetter<T1> setter; readonly Func<T1, T2, float, T1> lerp;
        public T1 startValue; public T2 endValue;
        internal TweenerCore(object target, DOGetter<T1> get, DOSetter<T1> set, T2 end, float duration, Func<T1, T2, float, T1> lerp)
        { this.target = target; getter = get; setter = set; endValue = end; this.duration = duration; this.lerp = lerp; }
        internal override void Begin() => startValue = getter();
        internal override void Apply(float t) => setter(lerp(startValue, endValue, t));
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only OutFlash is defined, and a tween with no SetEase call also advances linearly here,
    /// whereas DOTween eases such tweens with its default, OutQuad.
    /// </summary>
    public enum Ease { OutFlash }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal object target; internal float duration, elapsed; internal int loops = 1;
        internal LoopType loopType; internal TweenCallback onComplete; internal bool active = true, started;
        internal abstract void Begin();
        internal abstract void Apply(float t); // t in [0,1] along start→end

        // Progress along start→end when the last loop ends (a Yoyo with an even count ends back at the start).
        float EndT => loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0 : 1;

        public void Kill(bool complete = false)
        {
            if (!active) return;
            bool ok = complete && Run(EndT);
            active = false;
            if (ok) onComplete?.Invoke();
        }

        // Captures the start value on first use and applies progress t; a tween whose getter or setter
        // throws stops, as in DOTween's safe mode.
        bool Run(float t)
        {
            try { if (!started) { started = true; Begin(); } Apply(t); return true; }
            catch (Exception e) { active = false; Debug.LogWarning("DOTween: tween stopped: " + e.Message); return false; }
        }

        internal void Step(float dt)
        {
            if (target is UnityEngine.Object o && o == null) { active = false; return; } // target destroyed
            elapsed += dt;
            if (duration <= 0 || (loops > 0 && elapsed >= loops * duration)) { Kill(true); return; }
            if (loops < 0 && elapsed >= 2 * duration) elapsed %= 2 * duration; // keeps the Yoyo parity
            int k = (int)(elapsed / duration);
            float f = elapsed / duration - k;
            Run(loopType == LoopType.Yoyo && k % 2 == 1 ? 1 - f : f);
        }
    }

    public abstract class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTween()
        {
            Engine.Updating += Update;
            Engine.Resetting += () => { foreach (var t in tweens) t.active = false; tweens.Clear(); };
        }
        static void Update()
        {
            foreach (var t in tweens.ToArray()) if (t.active) t.Step(Time.deltaTime);
            tweens.RemoveAll(t => !t.active);
        }

        internal static TweenerCore<T1, T2, TO> Add<T1, T2, TO>(object target, DOGetter<T1> get, DOSetter<T1> set, T2 end, float duration, Func<T1, T2, float, T1> lerp) where TO : struct
        {
            var t = new TweenerCore<T1, T2, TO>(target, get, set, end, duration, lerp);
            tweens.Add(t);
            return t;
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray()) if (t.active && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }

        internal static float L(float s, float e, float t) => t >= 1 ? e : t <= 0 ? s : s + (e - s) * t;
        internal static Vector3 L(Vector3 s, Vector3 e, float t) => new Vector3(L(s.x, e.x, t), L(s.y, e.y, t), L(s.z, e.z, t));

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Add<float, float, FloatOptions>(null, getter, setter, endValue, duration, L);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t; // every ease advances linearly here
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        { t.loops = loops < 0 ? -1 : Math.Max(loops, 1); t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
            => DOTween.Add<Vector3, Vector3, VectorOptions>(target, () => target.position, v => target.position = v, endValue, duration, DOTween.L);

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => DOTween.Add<Quaternion, Vector3, QuaternionOptions>(target, () => target.rotation, v => target.rotation = v, endValue, duration,
                (s, e, t) => t >= 1 ? Quaternion.Euler(e) : Quaternion.Slerp(s, Quaternion.Euler(e), t));

        // Image and TextMeshProUGUI are both Graphics with a colour: the alpha is tweened.
        public static TweenerCore<float, float, FloatOptions> DOFade(this Graphic target, float endValue, float duration)
            => DOTween.Add<float, float, FloatOptions>(target, () => target.color.a,
                a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, DOTween.L);

        public static TweenerCore<float, float, FloatOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration)
            => DOTween.Add<float, float, FloatOptions>(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, DOTween.L);
    }

    // The inspector-configured animation is not rebuilt; the component keeps what it was told to do.
    public class DOTweenAnimation : MonoBehaviour
    {
        public string state = "";    // "", "forward", "backwards" or "paused"
        public bool isPlaying;
        string direction = "forward";
        void Play(string dir) { direction = state = dir; isPlaying = true; }
        public void DOPlay() => Play(direction);
        public void DOPause() { if (isPlaying) { state = "paused"; isPlaying = false; } }
        public void DOPlayForward() => Play("forward");
        public void DOPlayBackwards() => Play("backwards");
        /// <summary>
        /// Only records a forward play here; in DOTween it rewinds the animation to its start and
        /// plays it again.
        /// </summary>
        public void DORestart() => Play("forward");
    }
}
