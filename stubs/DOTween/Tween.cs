// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening) with linear easing, and the
// chainable settings SetLoops/SetRelative (TweenSettingsExtensions).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration, elapsed, insertAt;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative, begun, killed;
        internal UnityEngine.Object target;

        internal Tween(float duration)
        {
            this.duration = duration;
            DOTween.Playing.Add(this);
        }

        public float Duration(bool includeLoops = true)
        {
            if (!includeLoops)
            {
                return duration;
            }
            return loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        // Puts the tween at time t counted from its start, loops included; true once complete.
        // Start values are read on the first call. A tween whose target was destroyed is killed.
        internal bool Goto(float t)
        {
            if (target is not null && target == null)
            {
                killed = true;
                return true;
            }
            if (!begun)
            {
                begun = true;
                Begin();
            }
            bool end = t >= Duration();
            int k = loops - 1;
            float f = 1f;
            if (!end && duration > 0f)
            {
                k = (int)(t / duration);
                f = t / duration - k;
            }
            if (loopType == LoopType.Yoyo && k % 2 == 1)
            {
                f = 1f - f;
            }
            Apply(f);
            return end;
        }

        internal abstract void Begin();

        // f: 0..1 through one loop.
        internal abstract void Apply(float f);
    }

    // Every tween here runs on a Vector3; one-axis tweens use only x and write back one component.
    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        Vector3 from, to;

        internal Tweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 to, float duration, UnityEngine.Object target) : base(duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.to = to;
            this.target = target;
        }

        internal override void Begin()
        {
            from = getter();
            if (relative)
            {
                to = from + to;
            }
        }

        internal override void Apply(float f)
        {
            setter(from + (to - from) * f);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        float lastAt;

        internal Sequence() : base(0f)
        {
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastAt, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            // A nested tween is played by the sequence only.
            DOTween.Playing.Remove(t);
            t.insertAt = lastAt = atPosition;
            items.Add(t);
            duration = Math.Max(duration, atPosition + t.Duration());
            return this;
        }

        internal override void Begin()
        {
        }

        // Nested tweens not reached yet are left alone (their start values are read when reached).
        internal override void Apply(float f)
        {
            float now = f * duration;
            foreach (Tween t in items)
            {
                if (!t.killed && (t.begun || now >= t.insertAt))
                {
                    t.Goto(Math.Max(0f, now - t.insertAt));
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        // loops -1: endless.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        // The end value becomes start + end (read when the tween starts).
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }
    }
}
