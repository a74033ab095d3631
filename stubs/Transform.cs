// Stand-in for Unity's Transform and RectTransform: not the real Unity. The hierarchy adds
// positions and angles of parents (no parent rotation or scale is applied to children).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localEuler;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT is null ? value : value - parentT.position;
        }

        public Vector3 localEulerAngles
        {
            get => localEuler;
            set => localEuler = Wrap(value);
        }

        // Each angle is kept within 0..360, as Unity reports them.
        public Vector3 eulerAngles
        {
            get => parentT is null ? localEuler : Wrap(parentT.eulerAngles + localEuler);
            set => localEuler = Wrap(parentT is null ? value : value - parentT.eulerAngles);
        }

        public Transform parent
        {
            get => parentT;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Vector3 worldEuler = eulerAngles;
            if (!(parentT is null)) parentT.children.Remove(this);
            parentT = newParent;
            if (!(newParent is null)) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                eulerAngles = worldEuler;
            }
            foreach (var go in gameObject.Subtree()) Engine.Sync(go);
        }

        /// <summary>
        /// Adds the angles to the local Euler angles and wraps them. Unity instead composes a
        /// rotation in the object's own space, so the reported angles can differ once several axes
        /// have turned.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => localEulerAngles = localEuler + new Vector3(xAngle, yAngle, zAngle);

        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localEuler = old.localEuler;
            localScale = old.localScale;
            parentT = old.parentT;
            if (!(parentT is null)) parentT.children[parentT.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (var child in children) child.parentT = this;
        }

        static Vector3 Wrap(Vector3 v) => new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z));

        static float Wrap(float angle)
        {
            angle %= 360f;
            if (angle < 0) angle += 360f;
            return angle >= 360f ? 0f : angle;
        }
    }

    public class RectTransform : Transform
    {
    }
}
