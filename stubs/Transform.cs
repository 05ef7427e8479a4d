// Stand-in for the Unity engine: transforms, where children follow their parent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform root => parent == null ? this : parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        Vector3 lossyScale
        {
            get
            {
                var s = parent == null ? new Vector3(1, 1, 1) : parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (parent == null)
                    return localPosition;
                var s = parent.lossyScale;
                return parent.position + parent.rotation * new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z * s.z);
            }
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                var s = parent.lossyScale;
                var p = Quaternion.Inverse(parent.rotation) * (value - parent.position);
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        /// <summary>Turns about the object's own axes.</summary>
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) => position += TransformDirection(translation);

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        /// <summary>Points forward (+z) at the target, keeping world up.</summary>
        public void LookAt(Transform target)
        {
            var d = target.position - position;
            double toDegrees = 180 / Math.PI;
            rotation = Quaternion.Euler((float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * toDegrees),
                (float)(Math.Atan2(d.x, d.z) * toDegrees), 0);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>
        /// Unity also keeps the world scale when worldPositionStays is true, changing localScale;
        /// here localScale is left as it was.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// A plain field not tied to localPosition, whereas in Unity moving one moves the other.
        /// </summary>
        public Vector2 anchoredPosition;
    }
}
