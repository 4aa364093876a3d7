// Stand-in for DOTween (DG.Tweening): tweens and sequences that run on the engine stand-in's frames (Host.Frame).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    internal static class Placeholder
    {
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    internal static class Placeholder
    {
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        InExpo,
        OutExpo,
        OutBack,
        InOutFlash
    }

    public enum PathType
    {
        Linear
    }

    public enum PathMode
    {
        Full3D
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Active = new List<Tween>();

        /// <summary>Advances every playing tween; SetUpdate(true) tweens use unscaled time.</summary>
        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in Active.ToArray())
            {
                if (t.killed)
                {
                    continue;
                }
                try
                {
                    t.Advance(t.unscaled ? unscaledDeltaTime : deltaTime);
                }
                catch (TargetDestroyedException)
                {
                    t.DoKill();
                }
            }
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = Active.ToArray();
            foreach (Tween t in all)
            {
                t.Kill(complete);
            }
            return all.Length;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    /// <summary>Safe mode: a tween whose target was destroyed is killed without an error.</summary>
    internal sealed class TargetDestroyedException : Exception
    {
    }

    public abstract class Tween
    {
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, completedLoops;
        internal bool unscaled, started, complete, killed, sequenced;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onKill;

        internal Tween()
        {
            DOTween.Active.Add(this);
        }

        /// <summary>Shows the tween at position p (0..duration) of one loop.</summary>
        internal abstract void Goto(float p);

        /// <summary>Back to the start values, for a new loop.</summary>
        internal abstract void Rewind();

        internal void Advance(float dt)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }
                dt = elapsedDelay - delay;
            }
            position += dt;
            while (position >= duration)
            {
                Goto(duration);
                if (killed)
                {
                    return;
                }
                completedLoops++;
                if (duration <= 0 || loops >= 0 && completedLoops >= loops)
                {
                    complete = true;
                    onComplete?.Invoke();
                    DoKill();
                    return;
                }
                position -= duration;
                Rewind();
            }
            Goto(position);
        }

        internal void DoKill()
        {
            if (killed)
            {
                return;
            }
            killed = true;
            DOTween.Active.Remove(this);
            onKill?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Goto(float p)
        {
            if (target == null)
            {
                throw new TargetDestroyedException();
            }
            if (!started)
            {
                started = true;
                startup();
            }
            apply(duration > 0 && p < duration ? Evaluate(ease, p / duration) : 1f);
        }

        internal override void Rewind()
        {
            if (started)
            {
                Goto(0);
            }
        }

        static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return 1 - (float)Math.Pow(2, -10 * t);
                case Ease.OutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
                // InOutFlash is computed here as a plain in-out quadratic, while DOTween's Flash
                // eases oscillate and are shaped by overshoot and period values, so an InOutFlash
                // tween runs smoothly here instead of flashing.
                case Ease.InOutFlash: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                default: return t * (2 - t);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        float lastInsert, prev = -1;

        internal Sequence()
        {
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastInsert, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Active.Remove(t);
            t.sequenced = true;
            lastInsert = atPosition + t.delay;
            t.delay = 0;
            items.Add((lastInsert, t, null));
            duration = Math.Max(duration, lastInsert + t.duration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            lastInsert = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            lastInsert = duration;
            items.Add((duration, null, callback));
            return this;
        }

        /// <summary>Runs each nested tween (in insertion order) and callback reached between the last position and p.</summary>
        internal override void Goto(float p)
        {
            // A Sequence's own ease is not read here, because p maps straight onto the nested
            // tweens' timeline. DOTween applies a Sequence's SetEase to its whole timeline, so an
            // eased sequence runs linearly here.
            started = true;
            foreach (var i in items)
            {
                if (i.tween == null)
                {
                    if (prev < i.at && i.at <= p)
                    {
                        i.callback();
                    }
                    continue;
                }
                float local = p - i.at;
                if (local < 0 || i.tween.complete)
                {
                    continue;
                }
                i.tween.Goto(Math.Min(local, i.tween.duration));
                if (local >= i.tween.duration)
                {
                    i.tween.complete = true;
                    i.tween.onComplete?.Invoke();
                }
            }
            prev = p;
        }

        internal override void Rewind()
        {
            for (int n = items.Count - 1; n >= 0; n--)
            {
                Tween t = items[n].tween;
                if (t != null && t.started)
                {
                    t.Rewind();
                    t.complete = false;
                }
            }
            prev = -1;
        }
    }

    /// <summary>Settings and controls; as in DOTween they are extensions, so Kill on a null tween does nothing.</summary>
    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>-1 loops forever; every loop restarts from the start values.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        /// <summary>true: the tween runs on unscaled time, ignoring Time.timeScale.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        /// <summary>Tweens play from creation, so this only hands the tween back.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>complete: first jumps to the end and calls OnComplete. OnKill is called in both cases. Nested tweens are left to their sequence.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed || t.sequenced)
            {
                return;
            }
            if (complete && !t.complete)
            {
                try
                {
                    t.Goto(t.duration);
                    t.complete = true;
                    t.onComplete?.Invoke();
                }
                catch (TargetDestroyedException)
                {
                }
            }
            t.DoKill();
        }
    }

    /// <summary>The DO... shortcuts the game calls; each tweens from the value found when it starts.</summary>
    public static class ShortcutExtensions
    {
        static Tweener To(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float end, bool snapping = false)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = get(), e =>
            {
                float v = from + (end - from) * e;
                set(snapping ? (float)Math.Round(v) : v);
            });
        }

        static Tweener To(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = get(), e => set(from + (end - from) * e));
        }

        /// <summary>Euler angles by the shortest way on each axis (RotateMode.Fast).</summary>
        static Tweener Rotate(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            Vector3 from = Vector3.zero, delta = Vector3.zero;
            return new Tweener(target, duration, () =>
            {
                from = get();
                delta = new Vector3(Shortest(end.x - from.x), Shortest(end.y - from.y), Shortest(end.z - from.z));
            }, e => set(from + delta * e));
        }

        static float Shortest(float d)
        {
            d %= 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => t.position.x, v => t.position = new Vector3(v, t.position.y, t.position.z), endValue, snapping);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => t.position.y, v => t.position = new Vector3(t.position.x, v, t.position.z), endValue, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => t.localPosition.x, v => t.localPosition = new Vector3(v, t.localPosition.y, t.localPosition.z), endValue, snapping);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => t.localScale, v => t.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return To(t, duration, () => t.localScale.y, v => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z), endValue);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return Rotate(t, duration, () => t.eulerAngles, v => t.eulerAngles = v, endValue);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            return Rotate(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue);
        }

        /// <summary>Moves at constant speed along straight lines from the current position through the points.</summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            var points = new List<Vector3>();
            float total = 0;
            return new Tweener(t, duration, () =>
            {
                points.Add(t.position);
                points.AddRange(path);
                for (int i = 1; i < points.Count; i++)
                {
                    total += (points[i] - points[i - 1]).magnitude;
                }
            }, e =>
            {
                float d = total * e;
                for (int i = 1; i < points.Count; i++)
                {
                    float len = (points[i] - points[i - 1]).magnitude;
                    if (d <= len || i == points.Count - 1)
                    {
                        t.position = points[i - 1] + (points[i] - points[i - 1]) * (len > 0 ? Math.Min(d / len, 1f) : 1f);
                        return;
                    }
                    d -= len;
                }
            });
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => t.anchoredPosition, v => t.anchoredPosition = snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : (Vector2)v, endValue);
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), endValue, snapping);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), endValue, snapping);
        }

        /// <summary>Alpha of an Image, Text or RawImage.</summary>
        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return To(g, duration, () => g.color.a, v =>
            {
                Color c = g.color;
                c.a = v;
                g.color = c;
            }, endValue);
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return To(g, duration, () => g.alpha, v => g.alpha = v, endValue);
        }
    }
}
