// Stand-in for the Unity engine's Transform and RectTransform (UnityEngine): hierarchy in child order and positions through the parent chain (rotation does not move children).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();

        internal Vector3 _localPosition;
        internal Vector3 _localScale = Vector3.one;
        internal Quaternion _localRotation = Quaternion.identity;

        public Transform parent => _parent;

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, _parent))
                return;
            var world = position;
            bool was = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
            if (worldPositionStays)
                position = world;
            Lifecycle.ActiveChanged(gameObject, was);
        }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            // This sets the local rotation directly, so under a rotated parent the rotation read
            // back differs from the one set, unlike Unity, where this setter sets the world
            // rotation.
            set => _localRotation = value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }

        public Vector3 TransformPoint(Vector3 local) => position + Vector3.Scale(lossyScale, local);

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            var scale = lossyScale;
            var d = world - position;
            return new Vector3(Divide(d.x, scale.x), Divide(d.y, scale.y), Divide(d.z, scale.z));
        }

        private static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        public void Translate(Vector3 translation) => position += translation;

        /// <summary>
        /// Only direct children are matched, by whole name, unlike Unity, whose Find also accepts a
        /// path such as a/b to reach deeper children.
        /// </summary>
        public Transform Find(string childName)
        {
            foreach (var child in _children)
            {
                if (child.name == childName)
                    return child;
            }
            return null;
        }

        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
    }

    /// <summary>UI transform: anchoredPosition is the local x/y, rect comes from sizeDelta around the centre.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
    }
}
