// Stand-in for UnityEngine.Transform: parent and children, local and world position, rotation
// and scale. Reparenting under an inactive parent disables the object's behaviours, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// World position, rotation and lossyScale are worked out on each read by walking up the
    /// parents, and the setters convert back into local values. lossyScale multiplies the scales
    /// axis by axis and leaves the parents' rotations out. Unity's value comes from the world
    /// matrix, so it differs when a rotated parent has uneven scale. A parent scale of zero leaves
    /// that coordinate undivided.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] private Transform _parent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (_parent != null)
                Engine.RemoveReference(_parent.children, this);
            _parent = p;
            if (p != null)
                p.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive && !nowActive)
                Engine.Deactivate(gameObject);
            else if (!wasActive && nowActive)
                Engine.Activate(gameObject);
        }

        /// <summary>Hands this transform's place, values and children to t, which replaces it (a RectTransform added).</summary>
        internal void HandOver(Transform t)
        {
            t.localPosition = localPosition;
            t.localRotation = localRotation;
            t.localScale = localScale;
            t._parent = _parent;
            if (_parent != null)
                _parent.children[_parent.children.IndexOf(this)] = t;
            foreach (Transform child in children)
                child._parent = t;
            t.children.AddRange(children);
            children.Clear();
            _parent = null;
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 v = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
                Vector3 s = _parent.lossyScale;
                localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 TransformPoint(Vector3 local)
        {
            return position + rotation * Vector3.Scale(lossyScale, local);
        }
    }
}
