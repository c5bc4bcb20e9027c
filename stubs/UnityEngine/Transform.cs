// Stand-in for the Unity engine: Transform and RectTransform, local and world values through the parent chain.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Read-only here. Unity also lets parent be assigned, which works like SetParent.
        /// </summary>
        public Transform parent => _parent;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        internal Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        /// <summary>
        /// Read-only here. In Unity, eulerAngles and localEulerAngles can also be set.
        /// </summary>
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 localEulerAngles => localRotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        internal Vector3 TransformPoint(Vector3 p)
        {
            var v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return _parent is null ? v : _parent.TransformPoint(v);
        }
        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            if (!(_parent is null)) w = _parent.InverseTransformPoint(w);
            return Divide(Quaternion.Inverse(localRotation) * (w - localPosition), localScale);
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            _parent?.children.Remove(this);
            _parent = p is null || p.destroyed ? null : p;
            _parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                localScale = _parent is null ? ws : Divide(ws, _parent.lossyScale);
            }
            gameObject.Refresh();
        }

        // Local space, as Unity's default Space.Self.
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }

    public class RectTransform : Transform { }
}
