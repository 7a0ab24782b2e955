// Stand-in for the Unity engine's Transform, RectTransform and RectTransformUtility. World
// position follows the parents' positions and scales; rotation is kept as Euler angles (world
// angles add up along the parents) and does not move children.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] internal Vector3 pos_, euler_;
        [SerializeField] internal Vector3 scale_ = Vector3.one;
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

        public Vector3 localPosition { get { return pos_; } set { pos_ = value; } }
        public Vector3 localScale { get { return scale_; } set { scale_ = value; } }
        public Quaternion localRotation { get { return Quaternion.Euler(euler_); } set { euler_ = value.eulerAngles; } }
        /// <summary>
        /// lossyScale here is a plain product of scales, so a rotated parent changes nothing;
        /// Unity's takes the parents' rotations into account.
        /// </summary>
        public Vector3 lossyScale { get { return parent_ is null ? scale_ : Vector3.Scale(parent_.lossyScale, scale_); } }

        public Vector3 position
        {
            get { return parent_ is null ? pos_ : parent_.position + Vector3.Scale(parent_.lossyScale, pos_); }
            set { pos_ = parent_ is null ? value : Div(value - parent_.position, parent_.lossyScale); }
        }

        public Vector3 eulerAngles
        {
            get { return parent_ is null ? euler_ : parent_.eulerAngles + euler_; }
            set { euler_ = parent_ is null ? value : value - parent_.eulerAngles; }
        }

        public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }

        // The setter keeps the world position, rotation and scale.
        public Transform parent { get { return parent_; } set { SetParent(value, true); } }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 wp = position, we = eulerAngles, ws = lossyScale;
            bool before = gameObject.activeInHierarchy;
            parent_?.children.Remove(this);
            parent_ = p is null || p.destroyed ? null : p;
            parent_?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                eulerAngles = we;
                scale_ = parent_ is null ? ws : Div(ws, parent_.lossyScale);
            }
            if (before != gameObject.activeInHierarchy) Engine.RefreshTree(gameObject);
        }
    }

    // Anchors sit at the parent's centre: anchoredPosition is localPosition's x and y.
    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 size_;
        [SerializeField] Vector2 pivot_ = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        public Vector2 sizeDelta { get { return size_; } set { size_ = value; } }
        public Vector2 pivot { get { return pivot_; } set { pivot_ = value; } }
        public Vector2 anchoredPosition { get { return pos_; } set { pos_ = new Vector3(value.x, value.y, pos_.z); } }
        public Rect rect { get { return new Rect(-pivot_.x * size_.x, -pivot_.y * size_.y, size_.x, size_.y); } }
    }

    // For a screen-space overlay canvas: world units are screen pixels.
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam is null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
        }

        /// <summary>
        /// The camera is ignored and the result is always true; the point is only shifted by the
        /// world position and divided by the world scale, while Unity projects it onto the
        /// rectangle's rotated plane and can return false.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position, s = rect.lossyScale;
            localPoint = new Vector2(s.x == 0f ? 0f : (screenPoint.x - p.x) / s.x, s.y == 0f ? 0f : (screenPoint.y - p.y) / s.y);
            return true;
        }
    }
}
