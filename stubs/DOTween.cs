// Stand-in for DOTween (DG.Tweening): a small working replacement, written from its callers.
// Tweens move their targets in the engine's frames, Fixed ones in the fixed step.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InBack,
        OutQuad,
        InQuad
    }

    public enum LoopType
    {
        Yoyo
    }

    public enum UpdateType
    {
        Normal,
        Fixed
    }

    public class Tween
    {
        internal Transform target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool yoyo, backwards, playing = true, autoKill = true, killed, started, fixedStep;
        internal Action onStart, onUpdate, onComplete;
        internal Action<float> apply;

        internal bool Done
        {
            get { return !yoyo && elapsed == (backwards ? 0f : duration); }
        }

        internal void Step(float dt)
        {
            if (target == null)
            {
                killed = true;
                return;
            }
            if (!started)
            {
                started = true;
                onStart();
            }
            elapsed = Math.Clamp(elapsed + (backwards ? -dt : dt), 0f, yoyo ? float.MaxValue : duration);
            float p = duration > 0f ? elapsed / duration : 1f;
            if (yoyo)
            {
                int k = (int)p;
                p = k % 2 == 0 ? p - k : 1f - (p - k);
            }
            apply(ease == Ease.Linear ? p : ease == Ease.InQuad ? p * p : ease == Ease.InBack ? p * p * (2.70158f * p - 1.70158f) : p * (2f - p));
            onUpdate?.Invoke();
            if (Done)
            {
                playing = false;
                killed = autoKill;
                if (!backwards)
                {
                    onComplete?.Invoke();
                }
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static List<Tween> tweens = new List<Tween>();

        internal static void Step(bool fixedStep)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.playing && !t.killed && t.fixedStep == fixedStep)
                {
                    t.Step(Time.deltaTime);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        static Tweener Make(Transform target, float duration, Action onStart, Action<float> apply)
        {
            Tweener t = new Tweener { target = target, duration = duration, onStart = onStart, apply = apply };
            tweens.Add(t);
            if (duration <= 0f)
            {
                t.Step(0f);
            }
            return t;
        }

        static float Shake(float p, int vibrato) => (1f - p) * (float)Math.Sin(p * vibrato * 2f * Math.PI);

        public static Tweener DOMove(this Transform t, Vector3 to, float duration)
        {
            Vector3 from = t.position;
            return Make(t, duration, () => from = t.position, p => t.position = from + (to - from) * p);
        }

        public static Tweener DOScale(this Transform t, Vector3 to, float duration)
        {
            Vector3 from = t.localScale;
            return Make(t, duration, () => from = t.localScale, p => t.localScale = from + (to - from) * p);
        }

        public static Tweener DOLocalMoveY(this Transform t, float to, float duration)
        {
            float from = 0f;
            return Make(t, duration, () => from = t.localPosition.y, p => t.localPosition = new Vector3(t.localPosition.x, from + (to - from) * p, t.localPosition.z));
        }

        /// <summary>
        /// This stub ignores randomness: all three axes get the same damped sine offset, whereas
        /// DOTween shakes in random directions.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato, float randomness)
        {
            Vector3 from = t.localScale;
            return Make(t, duration, () => from = t.localScale, p => t.localScale = from + new Vector3(1f, 1f, 1f) * (strength * Shake(p, vibrato)));
        }

        /// <summary>
        /// This stub fixes vibrato at 10, DOTween's default, and has no randomness. It shakes along
        /// strength with a damped sine rather than in random directions as DOTween does.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength)
        {
            Vector3 from = t.position;
            return Make(t, duration, () => from = t.position, p => t.position = from + strength * Shake(p, 10));
        }

        public static void DOKill(this Transform t) => tweens.ForEach(tween => tween.killed |= ReferenceEquals(tween.target, t));

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// Here only a negative count has an effect, giving an endless yoyo whatever the loop type.
        /// DOTween would also repeat a positive count that many times.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.yoyo = loops < 0;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween
        {
            t.autoKill = autoKill;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween
        {
            t.fixedStep = updateType == UpdateType.Fixed;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, Action action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = !t.Done;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static void PlayForward(this Tween t)
        {
            t.backwards = false;
            t.playing = !t.Done;
        }

        public static void PlayBackwards(this Tween t)
        {
            t.backwards = true;
            t.playing = !t.Done;
        }

        public static bool IsBackwards(this Tween t) => t.backwards;

        public static void Kill(this Tween t)
        {
            if (t != null)
            {
                t.killed = true;
            }
        }
    }
}
