// Stand-in for DOTween's Transform shortcuts (DG.Tweening.ShortcutExtensions).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform tr, Vector3 endValue, float duration)
        {
            return new Tweener(() => tr.position, v => tr.position = v, endValue, duration, tr);
        }

        public static Tweener DOMoveX(this Transform tr, float endValue, float duration)
        {
            return new Tweener(() => new Vector3(tr.position.x, 0f, 0f), v =>
            {
                Vector3 p = tr.position;
                p.x = v.x;
                tr.position = p;
            }, new Vector3(endValue, 0f, 0f), duration, tr);
        }

        public static Tweener DOMoveY(this Transform tr, float endValue, float duration)
        {
            return new Tweener(() => new Vector3(tr.position.y, 0f, 0f), v =>
            {
                Vector3 p = tr.position;
                p.y = v.x;
                tr.position = p;
            }, new Vector3(endValue, 0f, 0f), duration, tr);
        }

        public static Tweener DOLocalMoveX(this Transform tr, float endValue, float duration)
        {
            return new Tweener(() => new Vector3(tr.localPosition.x, 0f, 0f), v =>
            {
                Vector3 p = tr.localPosition;
                p.x = v.x;
                tr.localPosition = p;
            }, new Vector3(endValue, 0f, 0f), duration, tr);
        }

        // Euler angles, interpolated as plain numbers.
        public static Tweener DORotate(this Transform tr, Vector3 endValue, float duration)
        {
            return new Tweener(() => tr.eulerAngles, v => tr.eulerAngles = v, endValue, duration, tr);
        }

        public static Tweener DOScaleY(this Transform tr, float endValue, float duration)
        {
            return new Tweener(() => new Vector3(tr.localScale.y, 0f, 0f), v =>
            {
                Vector3 s = tr.localScale;
                s.y = v.x;
                tr.localScale = s;
            }, new Vector3(endValue, 0f, 0f), duration, tr);
        }
    }
}
