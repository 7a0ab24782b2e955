/*
 * Resets a transform to its parent's origin, with zero local position, no local rotation and unit
 * scale.
 */
using UnityEngine;

namespace Common
{
    public static class Utils
    {
        public static void InitTransform( Transform _trans)
        {
            _trans.transform.localPosition = Vector3.zero;
            _trans.transform.localRotation = Quaternion.Euler(Vector3.zero);
            _trans.transform.localScale		= Vector3.one;
        }
    }
}
