// A small working replacement for DigitalRuby.Tween (written from its callers here, not its
// code): eases a float or Vector2 from start to end, calls progress each frame and completion
// at the end; a non-null key replaces the running tween of that key. A hidden object that
// survives scene loads updates the tweens.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DigitalRuby.Tween
{
    public enum TweenStopBehavior { DoNotModify, Complete }

    public static class TweenScaleFunctions
    {
        public static readonly Func<float, float> QuadraticEaseOut = t => -t * (t - 2);

        public static readonly Func<float, float> ElasticOut = t =>
            t <= 0 ? 0 : t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
    }

    public abstract class Tween
    {
        internal object key_;
        internal float elapsed_, duration_;
        internal Func<float, float> scale_;

        internal abstract void Apply(float t, bool completed);

        internal bool Step(float dt)
        {
            elapsed_ += dt;
            bool done = elapsed_ >= duration_;
            Apply(scale_(done ? 1 : elapsed_ / duration_), done);
            return done;
        }
    }

    public class Tween<T> : Tween
    {
        public T StartValue, EndValue, CurrentValue;
        internal Func<T, T, float, T> lerp_;
        internal Action<Tween<T>> progress_, completion_;

        internal override void Apply(float t, bool completed)
        {
            CurrentValue = lerp_(StartValue, EndValue, t);
            if (progress_ != null) progress_(this);
            if (completed && completion_ != null) completion_(this);
        }
    }

    public static class TweenFactory
    {
        static List<Tween> tweens_ = new List<Tween>();
        static TweenRunner runner_;

        class TweenRunner : MonoBehaviour
        {
            void Update()
            {
                foreach (var t in tweens_.ToList())
                    if (tweens_.Contains(t) && t.Step(Time.deltaTime)) tweens_.Remove(t);
            }

            void OnDestroy() { tweens_.Clear(); }
        }

        static Tween<T> Start<T>(object key, T start, T end, float duration, Func<float, float> scale, Func<T, T, float, T> lerp,
            Action<Tween<T>> progress, Action<Tween<T>> completion)
        {
            if (runner_ == null)
            {
                var go = new GameObject("TweenRunner");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner_ = go.AddComponent<TweenRunner>();
            }
            if (key != null) tweens_.RemoveAll(t => key.Equals(t.key_));
            var tween = new Tween<T> { key_ = key, StartValue = start, EndValue = end, CurrentValue = start, duration_ = duration,
                scale_ = scale, lerp_ = lerp, progress_ = progress, completion_ = completion };
            tweens_.Add(tween);
            return tween;
        }

        public static Tween<float> Tween(object key, float start, float end, float duration, Func<float, float> scaleFunc,
            Action<Tween<float>> progress, Action<Tween<float>> completion)
        {
            return Start(key, start, end, duration, scaleFunc, (a, b, t) => a + (b - a) * t, progress, completion);
        }

        public static Tween<Vector2> Tween(object key, Vector2 start, Vector2 end, float duration, Func<float, float> scaleFunc,
            Action<Tween<Vector2>> progress, Action<Tween<Vector2>> completion)
        {
            return Start(key, start, end, duration, scaleFunc, (a, b, t) => a + (b - a) * t, progress, completion);
        }

        /// <summary>Stops the tween of that key where it is, or at its end with Complete.</summary>
        public static void RemoveTweenKey(object key, TweenStopBehavior stopBehavior)
        {
            foreach (var t in tweens_.Where(t => key.Equals(t.key_)).ToList())
            {
                tweens_.Remove(t);
                if (stopBehavior == TweenStopBehavior.Complete) t.Apply(1, true);
            }
        }
    }
}
