/*
 * Finds the anchoredPosition that puts one RectTransform's pivot over another's: the source
 * position is taken to screen space, then into the target's local rect, then offset by the
 * target's current anchoredPosition.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    ///  일반 RectTransform 사이의 앵커 기반 x/y 좌표를, 다른 RectTransform에서도 가져다 쓸 수 있게 만들어둔 Extension Method
    /// </summary>
    public static class RectTransformExtension
    {
        public static Vector2 switchToRectTransform(this RectTransform from, RectTransform to)
        {
            Vector2 localPoint;
            // For width 200, pivot.x 0.5 and xMin -100, this gives 200*0.5-100 = 0.
            Vector2 fromPivotDerivedOffset = new Vector2(from.rect.width * from.pivot.x + from.rect.xMin, from.rect.height * from.pivot.y + from.rect.yMin);
            Vector2 screenP = RectTransformUtility.WorldToScreenPoint(null, from.position);
            screenP += fromPivotDerivedOffset;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(to, screenP, null, out localPoint);

            Vector2 pivotDerivedOffset = new Vector2(to.rect.width * to.pivot.x + to.rect.xMin, to.rect.height * to.pivot.y + to.rect.yMin);
            return to.anchoredPosition + localPoint - pivotDerivedOffset;
        }
    }

}
