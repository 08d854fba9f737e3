// Stand-in for DG.Tweening (DOTween): a small working tween engine written from the callers in
// src/. Tweens advance in the Update part of each frame, driven by a hidden DontDestroyOnLoad object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
    public enum Ease { Linear, InOutQuad, OutQuad }

    public abstract class Tween
    {
        internal TweenCallback onStart, onUpdate, onComplete, onKill;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1, loopsDone, birth, updates;
        internal float delay;
        internal bool started, killed, nested;
        internal abstract float Duration { get; }
        internal virtual void Begin() { }
        /// <summary>Sets the state at a time within one loop.</summary>
        internal abstract void Apply(float time);
        internal virtual void Rewind() { }
        internal float FullDuration => delay + (loops < 0 ? float.PositiveInfinity : Duration * loops);

        /// <summary>Brings the tween to time t since its creation; true once it has completed.</summary>
        internal bool Drive(float t)
        {
            t -= delay;
            if (t < -1e-5f || killed) return false;
            if (!started)
            {
                started = true;
                Begin();
                DOTween.Safe(onStart);
            }
            float d = Duration;
            while (!killed)
            {
                float local = t - loopsDone * d;
                if (d > 0 && local < d - 1e-5f)
                {
                    Apply(local);
                    DOTween.Safe(onUpdate);
                    return false;
                }
                Apply(d);
                if (killed) return false;
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops)
                {
                    DOTween.Safe(onUpdate);
                    DOTween.Safe(onComplete);
                    return true;
                }
                Rewind();
                if (d <= 0) return false;
            }
            return false;
        }

        internal void KillTween(bool complete)
        {
            if (killed) return;
            if (complete)
            {
                Apply(Duration);
                DOTween.Safe(onComplete);
            }
            killed = true;
            DOTween.Safe(onKill);
        }
    }

    public class Tweener : Tween
    {
        internal float duration;
        internal Action begin;
        internal Action<float> set;
        internal override float Duration => duration;
        internal override void Begin() => begin?.Invoke();
        internal override void Apply(float time) => set(DOTween.Eased(ease, duration > 0 ? time / duration : 1));
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        readonly List<bool> done = new List<bool>();
        float duration;
        internal Sequence() { ease = Ease.Linear; }
        internal override float Duration => duration;

        /// <summary>The tween then runs only inside the sequence, starting when reached.</summary>
        public Sequence Append(Tween tween)
        {
            tween.nested = true;
            items.Add((duration, tween, null));
            done.Add(false);
            duration += tween.FullDuration;
            return this;
        }
        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }
        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add((duration, null, callback));
            done.Add(false);
            return this;
        }

        internal override void Apply(float time)
        {
            for (int i = 0; i < items.Count && !killed; i++)
            {
                if (done[i]) continue;
                var (at, tween, callback) = items[i];
                if (time < at - 1e-5f) break;
                if (tween == null) { done[i] = true; DOTween.Safe(callback); }
                else if (tween.Drive(time - at)) done[i] = true;
                else break;
            }
        }

        internal override void Rewind()
        {
            for (int i = 0; i < done.Count; i++) done[i] = false;
            foreach (var item in items)
                if (item.tween != null) { item.tween.started = false; item.tween.loopsDone = 0; }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static GameObject driver;

        sealed class Driver : MonoBehaviour
        {
            void Update() => Step();
        }

        static T Add<T>(T tween) where T : Tween
        {
            if (driver == null)
            {
                driver = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(driver);
                driver.AddComponent<Driver>();
            }
            tween.birth = Engine.CurrentStep;
            active.Add(tween);
            return tween;
        }

        static void Step()
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed || t.nested || t.birth >= Engine.frame) continue;
                t.updates++;
                // Elapsed time is the update count times the current frame's deltaTime, so a
                // change in frame time rescales the whole elapsed time; DOTween adds up each
                // frame's delta instead.
                if (t.Drive((float)(t.updates * (double)Time.deltaTime))) t.KillTween(false);
            }
            active.RemoveAll(t => t.killed || t.nested);
        }

        /// <summary>Drops every tween without callbacks (Engine.Reset).</summary>
        internal static void Clear()
        {
            active.Clear();
            driver = null;
        }

        internal static void Safe(TweenCallback callback)
        {
            try { callback?.Invoke(); }
            catch (Exception e) { Debug.LogWarning("DOTween callback error: " + e); }
        }

        internal static float Eased(Ease ease, float t) => ease switch
        {
            Ease.Linear => t,
            Ease.InOutQuad => t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t,
            _ => -t * (t - 2)
        };

        internal static Tweener Make(float duration, Action begin, Action<float> set) =>
            Add(new Tweener { duration = duration, begin = begin, set = set });

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            return Make(duration, () => start = getter(), e => setter(e >= 1 ? endValue : start + (endValue - start) * e));
        }
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return Make(duration, () => start = getter(), e => setter(e >= 1 ? endValue : start + (endValue - start) * e));
        }
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color start = default;
            return Make(duration, () => start = getter(), e => setter(e >= 1 ? endValue : Color.Lerp(start, endValue, e)));
        }

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>Kills every tween, each calling OnKill.</summary>
        public static void KillAll(bool complete = false)
        {
            foreach (var t in active.ToArray()) if (!t.nested) t.KillTween(complete);
            active.Clear();
        }

        /// <summary>Nothing is cached.</summary>
        public static void ClearCachedTweens() { }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Stops it at once and calls OnKill once; nothing on a null tween.</summary>
        public static void Kill(this Tween t, bool complete = false) => t?.KillTween(complete);
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored in this stub, unlike DOTween, which rounds values to whole numbers
        /// when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            DOTween.To(() => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), endValue, duration);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(() => Signed(t.rotation.eulerAngles), v => t.rotation = Quaternion.Euler(v), endValue, duration);
        }
        static Vector3 Signed(Vector3 e) => new Vector3(e.x > 180 ? e.x - 360 : e.x, e.y > 180 ? e.y - 360 : e.y, e.z > 180 ? e.z - 360 : e.z);

        /// <summary>Random offsets around the start, back at the start in the end.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = default;
            var tween = DOTween.Make(duration, () => start = t.position, e =>
            {
                float s = strength * (fadeOut ? 1 - e : 1);
                t.position = e >= 1 ? start : start + new Vector3(UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s));
            });
            tween.ease = Ease.Linear;
            return tween;
        }

        public static Tweener DOColor(this Camera camera, Color endValue, float duration) =>
            DOTween.To(() => camera.backgroundColor, c => camera.backgroundColor = c, endValue, duration);
        public static Tweener DOFloat(this Material material, float endValue, string property, float duration) =>
            DOTween.To(() => material.GetFloat(property), v => material.SetFloat(property, v), endValue, duration);
        public static Tweener DOValue(this Slider slider, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => slider.value, v => slider.value = v, endValue, duration);
    }
}
