// Stand-in for DOTween's Transform shortcuts (DG.Tweening.ShortcutExtensions).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's own shortcuts also take an optional snapping flag, and its DORotate takes a
        /// RotateMode; these take neither.
        /// </summary>
        public static Tweener DOMove(this Transform tr, Vector3 endValue, float duration)
        {
            return new Tweener(() => tr.position, v => tr.position = v, endValue, duration, tr);
        }

        public static Tweener DOMoveX(this Transform tr, float endValue, float duration)
        {
            return Axis(tr, () => tr.position.x, x => tr.position = new Vector3(x, tr.position.y, tr.position.z), endValue, duration);
        }

        public static Tweener DOMoveY(this Transform tr, float endValue, float duration)
        {
            return Axis(tr, () => tr.position.y, y => tr.position = new Vector3(tr.position.x, y, tr.position.z), endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform tr, float endValue, float duration)
        {
            return Axis(tr, () => tr.localPosition.x, x => tr.localPosition = new Vector3(x, tr.localPosition.y, tr.localPosition.z), endValue, duration);
        }

        // Euler angles, interpolated as plain numbers.
        public static Tweener DORotate(this Transform tr, Vector3 endValue, float duration)
        {
            return new Tweener(() => tr.eulerAngles, v => tr.eulerAngles = v, endValue, duration, tr);
        }

        public static Tweener DOScaleY(this Transform tr, float endValue, float duration)
        {
            return Axis(tr, () => tr.localScale.y, y => tr.localScale = new Vector3(tr.localScale.x, y, tr.localScale.z), endValue, duration);
        }

        // One axis, tweened as the x of a vector.
        static Tweener Axis(Transform tr, Func<float> get, Action<float> set, float endValue, float duration)
        {
            return new Tweener(() => new Vector3(get(), 0f, 0f), v => set(v.x), new Vector3(endValue, 0f, 0f), duration, tr);
        }
    }
}
