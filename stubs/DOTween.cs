// Stand-in for DOTween (Demigiant's tweening library: DG.Tweening): the tweens, sequences, shortcut
// extensions and settings the game calls. Tweens really animate: every live tween ticks on
// Engine.FrameUpdate by Time.deltaTime (or Time.unscaledDeltaTime after SetUpdate(true)), waits its
// delay, captures its start value when it starts, eases, loops and calls its callbacks. A tween whose
// target object has been destroyed is killed silently (safe mode). Engine.Resetting clears all tweens.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core.Easing
{
    // The game only imports this namespace; a namespace without a type does not reach the game's assembly.
    static class EasingNamespace { }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// In this stub, VectorOptions, ColorOptions and QuaternionOptions carry no settings and only
    /// fill the type argument of TweenerCore. In DOTween they hold plugin options, such as the axis
    /// constraint and snapping for vectors, and alpha-only for colours.
    /// </summary>
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tween of one value; the start capture and the per-frame write are closures made by the DO* shortcuts.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TweenerCore(UnityEngine.Object target, float duration, Action<bool> startup, Action<float> apply)
            : base(target, duration, startup, apply) { }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only six eases exist in this stub. Their numeric values do not match DOTween's Ease, which
    /// starts with Unset and Linear.
    /// </summary>
    public enum Ease { OutQuad, InBack, OutBack, OutElastic, OutCubic, OutBounce }
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only Fast exists in this stub. DOTween also has FastBeyond360, WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public interface IDOTweenInit { }

    public abstract class Tween
    {
        internal UnityEngine.Object target;   // null for tweens without a target (DOTween.To, Sequence)
        internal bool hasTarget;
        internal float duration;              // one loop, without the delay
        internal float delay;
        internal int loops = 1;               // -1: infinite
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool relative;
        internal bool unscaled;
        internal TweenCallback onStart, onComplete;
        internal bool alive = true, paused, started, inSequence, atEndInSequence;
        double elapsed;                       // time since the first tick, delay included
        /// <summary>Frame times are sums of float steps; this much short of the end counts as the end.</summary>
        internal const float Epsilon = 1e-5f;

        /// <summary>Captures the start values from the target.</summary>
        internal abstract void Startup();
        /// <summary>Puts the target at this position (0..duration) of one loop.</summary>
        internal abstract void Goto(float position);

        internal bool TargetDestroyed => hasTarget && target == null;

        internal float FullDuration(bool includeLoops)
        {
            if (!includeLoops) return duration;
            return loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        internal void Tick(float dt)
        {
            if (!alive || paused) return;
            if (TargetDestroyed) { TweenManager.Remove(this); return; }
            elapsed += dt;
            if (elapsed < delay - Epsilon) return;
            if (!EnsureStarted()) return;
            float p = (float)(elapsed - delay);
            GotoElapsed(p);
            if (loops >= 0 && p >= duration * loops - Epsilon) Finish();
        }

        /// <summary>Starts the tween once (start values, OnStart); false if it got killed meanwhile.</summary>
        internal bool EnsureStarted()
        {
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
            }
            return alive;
        }

        /// <summary>Applies the state at time p after the delay, with loops and Yoyo.</summary>
        internal void GotoElapsed(float p)
        {
            int loopCount = loops < 0 ? int.MaxValue : Math.Max(loops, 1);
            int loop; float u;
            if (duration <= 0f || (loops >= 0 && p >= duration * loopCount - Epsilon))
            {
                loop = loopCount - 1; u = duration;
            }
            else
            {
                if (p < 0f) p = 0f;
                loop = (int)Math.Floor(p / duration);
                u = p - loop * duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) u = duration - u;
            Goto(u);
        }

        internal void Finish()
        {
            alive = false;
            TweenManager.Remove(this);
            onComplete?.Invoke();
        }

        internal float Eased(float u) => duration <= 0f ? 1f : EaseFunctions.Evaluate(ease, u / duration);
    }

    public abstract class Tweener : Tween
    {
        readonly Action<bool> startup;
        readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action<bool> startup, Action<float> apply)
        {
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            TweenManager.Add(this);
        }

        internal override void Startup() => startup(relative);
        internal override void Goto(float position) => apply(Eased(position));
    }

    public sealed class Sequence : Tween
    {
        sealed class Slot { public Tween tween; public float at; }
        readonly List<Slot> slots = new List<Slot>();
        internal float lastInsertTime;

        internal Sequence() { TweenManager.Add(this); }

        /// <summary>Span of a nested tween inside the sequence: its delay plus its loops (infinite counts once).</summary>
        static float Span(Tween t) => t.delay + t.duration * Math.Max(t.loops, 1);

        internal void Add(float at, Tween t)
        {
            if (started || t == null || t.inSequence || !t.alive) return;
            TweenManager.Remove(t);
            t.alive = true;
            t.inSequence = true;
            if (t.loops < 0) t.loops = 1;     // as DOTween: a nested tween cannot loop forever
            slots.Add(new Slot { tween = t, at = at });
            lastInsertTime = at;
            duration = Math.Max(duration, at + Span(t));
        }

        float lastPos;

        internal override void Startup() { }

        /// <summary>Moves the nested tweens to this sequence time: in order when going forward, in reverse
        /// order when going back (Yoyo), so that the latest tween on a property wins.</summary>
        internal override void Goto(float position)
        {
            float pos = duration <= 0f ? 0f : position;   // a sequence runs on linear time
            bool backward = pos < lastPos;
            lastPos = pos;
            for (int i = 0; i < slots.Count; i++)
            {
                Slot s = slots[backward ? slots.Count - 1 - i : i];
                Tween t = s.tween;
                if (!t.alive) continue;
                if (t.TargetDestroyed) { t.alive = false; continue; }
                float local = pos - s.at;
                if (!t.started && local < 0f) continue;
                if (!t.EnsureStarted()) continue;
                float span = Span(t);
                if (local > span - Epsilon) local = span;
                t.GotoElapsed(local - t.delay);
                bool atEnd = local >= span;
                if (atEnd && !t.atEndInSequence) t.onComplete?.Invoke();   // once per forward pass
                t.atEndInSequence = atEnd;
            }
        }
    }

    /// <summary>The list of live tweens; ticks them once a frame.</summary>
    static class TweenManager
    {
        static readonly List<Tween> live = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.FrameUpdate += Update;
                Engine.Resetting += Reset;
            }
            live.Add(t);
        }

        internal static void Remove(Tween t)
        {
            t.alive = false;
            live.Remove(t);
        }

        static void Update()
        {
            if (live.Count == 0) return;
            Tween[] now = live.ToArray();
            float scaled = Time.deltaTime, unscaled = Time.unscaledDeltaTime;
            foreach (Tween t in now)
            {
                if (!t.alive || t.inSequence) continue;
                try
                {
                    t.Tick(t.unscaled ? unscaled : scaled);
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a failing tween or callback is reported and killed; the others go on.
                    Engine.Log("[error] DOTween: " + e.GetType().Name + ": " + e.Message);
                    Remove(t);
                }
            }
        }

        static void Reset()
        {
            foreach (Tween t in live) t.alive = false;
            live.Clear();
            Engine.FrameUpdate -= Update;
            Engine.Resetting -= Reset;
            hooked = false;
        }
    }

    static class EaseFunctions
    {
        const float Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InBack:
                    return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                case Ease.OutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case Ease.OutElastic:
                {
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    const float period = 0.3f;
                    float s = period / (2f * MathF.PI) * MathF.Asin(1f / Overshoot);
                    return Overshoot * MathF.Pow(2f, -10f * t) * MathF.Sin((t - s) * (2f * MathF.PI) / period) + 1f;
                }
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default:
                    return t * (2f - t);
            }
        }
    }

    public class DOTween
    {
        sealed class InitSettings : IDOTweenInit { }

        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            // Recycling and logging do not change anything here; safe mode is always on.
            return new InitSettings();
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Tweening.Vector3Tween(null, duration, () => getter(), v => setter(v), endValue, false);

        public static Sequence Sequence() => new Sequence();
    }

    /// <summary>Interpolation helpers shared by the shortcuts (unclamped, for the overshooting eases).</summary>
    static class Tweening
    {
        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) =>
            new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        internal static Color Lerp(Color a, Color b, float t) =>
            new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        internal static float Snap(float v, bool snapping) => snapping ? MathF.Round(v) : v;
        internal static Vector3 Snap(Vector3 v, bool snapping) =>
            snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;

        /// <summary>Spherical interpolation along the shortest arc, unclamped.</summary>
        internal static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0f) { dot = -dot; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
            float wa, wb;
            if (dot > 0.9995f) { wa = 1f - t; wb = t; }
            else
            {
                float theta = MathF.Acos(Math.Min(dot, 1f));
                float sin = MathF.Sin(theta);
                wa = MathF.Sin((1f - t) * theta) / sin;
                wb = MathF.Sin(t * theta) / sin;
            }
            float x = wa * a.x + wb * b.x, y = wa * a.y + wb * b.y, z = wa * a.z + wb * b.z, w = wa * a.w + wb * b.w;
            float len = MathF.Sqrt(x * x + y * y + z * z + w * w);
            return len > 0f ? new Quaternion(x / len, y / len, z / len, w / len) : b;
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector3Tween(UnityEngine.Object target, float duration,
            Func<Vector3> get, Action<Vector3> set, Vector3 endValue, bool snapping)
        {
            Vector3 from = default, to = default;
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration,
                rel => { from = get(); to = rel ? from + endValue : endValue; },
                e => set(Snap(Lerp(from, to, e), snapping)));
        }

        /// <summary>A tween of one component (axis 0 x, 1 y, 2 z) of a Vector3 (or Vector2, T) property; the other components stay as they are.</summary>
        internal static TweenerCore<T, T, VectorOptions> AxisTween<T>(UnityEngine.Object target, float duration,
            Func<Vector3> get, Action<Vector3> set, int axis, float endValue, bool snapping)
        {
            float from = 0f, to = 0f;
            return new TweenerCore<T, T, VectorOptions>(target, duration,
                rel => { from = Axis(get(), axis); to = rel ? from + endValue : endValue; },
                e => set(WithAxis(get(), axis, Snap(Lerp(from, to, e), snapping))));
        }

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        static Vector3 WithAxis(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value;
            return v;
        }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Tweening.Vector3Tween(target, duration, () => target.position, v => target.position = v, endValue, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Tweening.AxisTween<Vector3>(target, duration, () => target.position, v => target.position = v, 0, endValue, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Tweening.AxisTween<Vector3>(target, duration, () => target.position, v => target.position = v, 1, endValue, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Tweening.Vector3Tween(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Tweening.AxisTween<Vector3>(target, duration, () => target.localPosition, v => target.localPosition = v, 1, endValue, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Tweening.Vector3Tween(target, duration, () => target.localScale, v => target.localScale = v, endValue, false);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            Tweening.Vector3Tween(target, duration, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), false);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration) =>
            Tweening.AxisTween<Vector3>(target, duration, () => target.localScale, v => target.localScale = v, 1, endValue, false);

        /// <summary>Rotates transform.rotation to the given euler angles (Fast: the shortest way).</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = default, to = default;
            return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, duration,
                rel => { from = target.rotation; to = rel ? from * Quaternion.Euler(endValue) : Quaternion.Euler(endValue); },
                e => target.rotation = Tweening.Slerp(from, to, e));
        }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
        {
            Color from = default, to = default;
            return new TweenerCore<Color, Color, ColorOptions>(target, duration,
                rel => { from = target.color; to = rel ? new Color(from.r + endValue.r, from.g + endValue.g, from.b + endValue.b, from.a + endValue.a) : endValue; },
                e => target.color = Tweening.Lerp(from, to, e));
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) =>
            Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration) =>
            Fade(target, () => target.color, c => target.color = c, endValue, duration);

        /// <summary>Tweens the alpha only; the colour channels stay as they are at each step.</summary>
        static TweenerCore<Color, Color, ColorOptions> Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            float from = 0f, to = 0f;
            return new TweenerCore<Color, Color, ColorOptions>(target, duration,
                rel => { from = get().a; to = rel ? from + endValue : endValue; },
                e => { Color c = get(); c.a = Tweening.Lerp(from, to, e); set(c); });
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            AnchorAxis(target, 0, endValue, duration, snapping);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            AnchorAxis(target, 1, endValue, duration, snapping);

        static TweenerCore<Vector2, Vector2, VectorOptions> AnchorAxis(RectTransform target, int axis, float endValue, float duration, bool snapping) =>
            Tweening.AxisTween<Vector2>(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v, axis, endValue, snapping);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.started) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (!t.started) t.relative = true;
            return t;
        }

        /// <summary>
        /// On a Sequence the ease is stored but never used, because Sequence.Goto moves its nested
        /// tweens on linear time. DOTween instead eases the whole sequence timeline with it.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.started) t.delay = delay;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>Places the tween after the current end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t); return s; }

        /// <summary>Places the tween at the start time of the last tween added.</summary>
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.lastInsertTime, t); return s; }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t); return s; }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete it first jumps to its end and calls OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.alive) return;
            if (complete && !(t.loops < 0))
            {
                if (!t.EnsureStarted()) return;
                t.GotoElapsed(t.FullDuration(true));
                t.Finish();
            }
            else TweenManager.Remove(t);
        }

        public static T Pause<T>(this T t) where T : Tween { if (t.alive) t.paused = true; return t; }

        public static T Play<T>(this T t) where T : Tween { if (t.alive) t.paused = false; return t; }

        public static float Duration(this Tween t, bool includeLoops = true) => t.FullDuration(includeLoops);
    }
}
