// Stand-in for DOTween (DG.Tweening): a tween moves its value a frame at a time over its duration,
// then sets the end value and runs its callbacks; sequences place tweens and callbacks in time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// This stub has only these eases, and Unset falls through Eased to the OutQuad curve; DOTween
    /// also has others, such as InOutQuad and the sine, elastic and bounce families.
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, InCubic, OutCubic, InCirc, OutCirc }
    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal static readonly List<Tween> running = new List<Tween>();
        internal object target;
        internal float delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, started, autoKill = true, completed, nested;
        internal TweenCallback onComplete, onUpdate, onKill, onStart;
        public abstract float Duration();

        protected Tween() => running.Add(this);

        internal void Tick(float dt)
        {
            if (!active || !playing) return;
            if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; delay = 0; }
            Goto(elapsed + dt);
        }

        /// <summary>Moves to a time from the tween's start, looping, and completes at the end.</summary>
        internal void Goto(float time)
        {
            if (!active || completed) return;
            if (!started) { started = true; Begin(); onStart?.Invoke(); }
            elapsed = time;
            float d = Duration();
            bool end = loops >= 0 && elapsed >= d * loops;
            float local = d <= 0 ? 1 : end ? d : elapsed % d;
            int loop = d <= 0 ? 0 : (int)(Math.Min(elapsed, d * Math.Max(loops, 1) - 1e-6f) / d);
            if (end && loops > 0) loop = loops - 1;
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            Apply(backwards ? d - local : local, d);
            onUpdate?.Invoke();
            if (end) Finish();
        }

        void Finish()
        {
            completed = true;
            playing = false;
            onComplete?.Invoke();
            if (autoKill && !nested) Kill();
        }

        internal abstract void Begin();
        internal abstract void Apply(float time, float duration);

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - MathF.Pow(1 - t, 3);
                case Ease.InCirc: return 1 - MathF.Sqrt(1 - t * t);
                case Ease.OutCirc: return MathF.Sqrt(1 - (t - 1) * (t - 1));
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !completed) { Goto(loops < 0 ? Duration() : Duration() * loops); if (!active) return; }
            active = false;
            running.Remove(this);
            onKill?.Invoke();
        }
        public void Complete() => Complete(false);
        /// <summary>
        /// withCallbacks is ignored in this stub: Goto runs a sequence's inserted callbacks either
        /// way. In DOTween the argument applies to sequences only and decides whether their
        /// internal callbacks fire.
        /// </summary>
        public void Complete(bool withCallbacks)
        {
            if (!active || loops < 0) return;
            Goto(Duration() * loops);
        }
        public void Play() => playing = active && !completed;
        public void Pause() => playing = false;
        /// <summary>
        /// Takes no includeDelay argument and does not restore a delay that Tick has already used
        /// up. DOTween's Restart includes the delay by default.
        /// </summary>
        public void Restart()
        {
            if (!active) return;
            completed = false;
            elapsed = 0;
            if (started) Apply(0, Duration());
            playing = true;
        }
        public bool IsActive() => active;
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Action<float>> setup;
        Action<float> apply;
        internal Tweener(object target, float duration, Func<Action<float>> setup) { this.target = target; this.duration = duration; this.setup = setup; }
        public override float Duration() => duration;
        internal override void Begin() => apply = setup();
        internal override void Apply(float time, float d) => apply(Eased(d <= 0 ? 1 : Mathf.Clamp01(time / d)));
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        float appliedTime = -1;
        internal Sequence() { ease = Ease.Linear; }
        public override float Duration() => items.Count == 0 ? 0 : items.Max(i => i.at + (i.tween?.Length() ?? 0));
        internal override void Begin() { }

        internal Sequence Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null) { tween.nested = true; Tween.running.Remove(tween); }
            items.Add((at, tween, callback));
            return this;
        }
        public Sequence Append(Tween t) => Add(Duration(), t, null);
        public Sequence Insert(float at, Tween t) => Add(at, t, null);
        public Sequence AppendInterval(float interval) { items.Add((Duration() + interval, null, null)); return this; }

        internal override void Apply(float time, float d)
        {
            if (time < appliedTime) { foreach (var i in items) if (i.tween != null) { i.tween.completed = false; } appliedTime = -1; }
            foreach (var (at, tween, callback) in items.OrderBy(i => i.at).ToList())
            {
                if (time < at || !active) continue;
                if (callback != null) { if (appliedTime < at) callback(); continue; }
                if (tween != null) tween.Goto(Math.Min(time - at, tween.Length()));
            }
            appliedTime = time;
        }
    }

    static class TweenLength
    {
        internal static float Length(this Tween t) => t.Duration() * Math.Max(t.loops, 1) + t.delay;
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
        public static int Kill(object target, bool complete = false)
        {
            var list = Tween.running.Where(t => Equals(t.target, target)).ToList();
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }

        /// <summary>Called by the player each frame.</summary>
        internal static void Tick()
        {
            foreach (var t in Tween.running.ToList())
            {
                if (t.target is UnityEngine.Object o && !o) { t.Kill(); continue; }
                try { t.Tick(Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); t.Kill(); }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { t.autoKill = autoKill; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T Play<T>(this T t) where T : Tween { t.Play(); return t; }
        public static T Pause<T>(this T t) where T : Tween { t.Pause(); return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Make(object target, float duration, Func<Action<float>> setup) => new Tweener(target, duration, setup);
        static Tweener Move(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end) =>
            Make(t, duration, () => { var from = get(); var to = end(from); return p => set(Vector3.LerpUnclamped(from, to, p)); });
        static Tweener Fade(object target, float duration, Func<Color> get, Action<Color> set, float alpha) =>
            Make(target, duration, () => { var from = get(); return p => set(new Color(from.r, from.g, from.b, from.a + (alpha - from.a) * p)); });
        static Tweener Tint(object target, float duration, Func<Color> get, Action<Color> set, Color to) =>
            Make(target, duration, () => { var from = get(); return p => set(new Color(from.r + (to.r - from.r) * p, from.g + (to.g - from.g) * p, from.b + (to.b - from.b) * p, from.a + (to.a - from.a) * p)); });

        /// <summary>
        /// snapping is ignored by every shortcut in this class that takes it. In DOTween, true
        /// rounds the tweened values to integers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false) =>
            Move(t, duration, () => t.position, v => t.position = v, _ => end);
        public static Tweener DOMoveY(this Transform t, float end, float duration, bool snapping = false) =>
            Move(t, duration, () => t.position, v => t.position = v, f => new Vector3(f.x, end, f.z));
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration, bool snapping = false) =>
            Move(t, duration, () => t.localPosition, v => t.localPosition = v, f => new Vector3(end, f.y, f.z));
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false) =>
            Move(t, duration, () => t.localPosition, v => t.localPosition = v, f => new Vector3(f.x, end, f.z));
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            Move(t, duration, () => t.localScale, v => t.localScale = v, _ => end);
        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);
        public static Tweener DOScaleY(this Transform t, float end, float duration) =>
            Move(t, duration, () => t.localScale, v => t.localScale = v, f => new Vector3(f.x, end, f.z));
        public static Sequence DOJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var s = DOTween.Sequence().SetTarget(t);
            s.Append(Make(t, duration, () =>
            {
                var from = t.position;
                return p => t.position = Vector3.LerpUnclamped(from, end, p) + Vector3.up * jumpPower * MathF.Abs(MathF.Sin(p * numJumps * MathF.PI));
            }).SetEase(Ease.Linear));
            return s;
        }
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 end, float duration, bool snapping = false) =>
            Make(t, duration, () => { var from = t.sizeDelta; return p => t.sizeDelta = from + (end - from) * p; });
        public static Tweener DOScale(this TMP_Text t, float end, float duration) => t.transform.DOScale(end, duration);
        public static int DOKill(this Component c, bool complete = false) => DOTween.Kill(c, complete);

        public static Tweener DOFade(this Graphic g, float alpha, float duration) => Fade(g, duration, () => g.color, c => g.color = c, alpha);
        public static Tweener DOColor(this Graphic g, Color to, float duration) => Tint(g, duration, () => g.color, c => g.color = c, to);
        public static Tweener DOFillAmount(this Image i, float end, float duration) =>
            Make(i, duration, () => { var from = i.fillAmount; return p => i.fillAmount = from + (end - from) * p; });
        public static Tweener DOFade(this AudioSource a, float end, float duration) =>
            Make(a, duration, () => { var from = a.volume; return p => a.volume = from + (end - from) * p; });

        /// <summary>Types the text in; with rich text, tags appear whole.</summary>
        public static Tweener DOText(this TMP_Text text, string end, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null) =>
            Make(text, duration, () =>
            {
                end ??= "";
                int visible = richTextEnabled ? System.Text.RegularExpressions.Regex.Replace(end, "<[^>]*>", "").Length : end.Length;
                return p => text.text = Typed(end, (int)Math.Round(visible * p), richTextEnabled);
            }).SetEase(Ease.Linear);

        static string Typed(string s, int count, bool rich)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (rich && s[i] == '<' && s.IndexOf('>', i) > 0) { int j = s.IndexOf('>', i); sb.Append(s, i, j - i + 1); i = j; continue; }
                if (count-- <= 0) break;
                sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Only None exists here, and DOText ignores scrambleMode and scrambleChars. DOTween also has
    /// modes such as All, Uppercase, Lowercase, Numerals and Custom.
    /// </summary>
    public enum ScrambleMode { None }
}
