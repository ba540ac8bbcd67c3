// Stand-in for the DOTween tweening library (DG.Tweening): only the members the game calls.
// Tweens really move their values over game time: EngineHost ticks them once a frame. Loops
// restart from the start value; Kill(true) sends a tween to its end and calls OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, delay, position;
        internal int loops = 1, loopsDone;
        internal TweenCallback onComplete;
        internal bool killed;
        internal Func<Action<float>> setup;
        private Action<float> apply;

        /// <summary>Captures the start value when the tween begins, after its delay.</summary>
        internal void Begin()
        {
            if (apply == null) apply = setup();
        }

        /// <summary>
        /// The fraction is applied as it stands, with no easing, so every tween here moves at a
        /// constant speed; DOTween's default ease is OutQuad, which slows toward the end.
        /// </summary>
        internal virtual void Goto(float fraction) { apply(fraction); }

        /// <summary>Moves the tween on by a time step; completes it after its last loop.</summary>
        internal void Advance(float deltaTime)
        {
            position += deltaTime;
            if (position < delay) return;
            Begin();
            while (position - delay >= duration)
            {
                Goto(1);
                if (loops != -1 && ++loopsDone >= loops)
                {
                    Complete();
                    return;
                }
                if (duration <= 0) return;
                position -= duration;
            }
            Goto((position - delay) / duration);
        }

        private void Complete()
        {
            killed = true;
            if (onComplete != null) onComplete();
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (!complete)
            {
                killed = true;
                return;
            }
            Begin();
            Goto(1);
            Complete();
        }
    }

    public class Tweener : Tween { }

    /// <summary>Plays its parts one after another.</summary>
    public class Sequence : Tween
    {
        private readonly List<Tween> parts = new List<Tween>();

        public Sequence Append(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            parts.Add(tween);
            // Only one pass of each part counts toward the sequence's length, and Goto plays each
            // part once, so a part's own loops are ignored here; DOTween plays the finite loops of
            // a nested tween.
            duration += tween.delay + tween.duration;
            return this;
        }

        internal override void Goto(float fraction)
        {
            var time = fraction * duration;
            foreach (var part in parts)
            {
                var local = time - part.delay;
                if (local < 0) return;
                part.Begin();
                part.Goto(part.duration <= 0 ? 1 : Mathf.Clamp(local / part.duration, 0, 1));
                time -= part.delay + part.duration;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween, object target, float duration, Func<Action<float>> setup) where T : Tween
        {
            tween.target = target;
            tween.duration = duration;
            tween.setup = setup;
            tweens.Add(tween);
            return tween;
        }

        public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration)
        {
            return Add(new Tweener(), null, duration, () =>
            {
                var start = getter().a;
                return f =>
                {
                    var c = getter();
                    c.a = start + (endValue - start) * f;
                    setter(c);
                };
            });
        }

        public static Sequence Sequence() { return Add(new Sequence(), null, 0, () => null); }

        internal static void Tick(float deltaTime)
        {
            foreach (var tween in tweens.ToList())
            {
                var target = tween.target as UnityEngine.Object;
                if (!tween.killed && (tween.target == null || target != null)) EngineHost.Guard(() => tween.Advance(deltaTime));
                if (tween.killed || (tween.target != null && target == null)) tweens.Remove(tween);
            }
        }

        internal static int Kill(object target, bool complete)
        {
            var killed = tweens.Where(t => t.target == target && !t.killed).ToList();
            killed.ForEach(t => t.Kill(complete));
            return killed.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener Move(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, float, Vector3> at)
        {
            return DOTween.Add(new Tweener(), t, duration, () =>
            {
                var start = get();
                return f => set(at(start, f));
            });
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return Move(t, duration, () => t.position, v => t.position = v, (s, f) => Vector3.Lerp(s, endValue, f));
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return Move(t, duration, () => t.position, v => t.position = v, (s, f) => new Vector3(s.x + (endValue - s.x) * f, t.position.y, t.position.z));
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return Move(t, duration, () => t.localPosition, v => t.localPosition = v, (s, f) => new Vector3(s.x + (endValue - s.x) * f, t.localPosition.y, t.localPosition.z));
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Move(t, duration, () => t.localPosition, v => t.localPosition = v, (s, f) => new Vector3(t.localPosition.x, s.y + (endValue - s.y) * f, t.localPosition.z));
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
