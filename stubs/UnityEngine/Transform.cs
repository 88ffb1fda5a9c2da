// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform, with the parent/child tree and local and
// world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        // Hands this transform's place in the tree and its values to a replacement (Transform -> RectTransform).
        internal void MoveTo(Transform other)
        {
            other.m_LocalPosition = m_LocalPosition;
            other.m_LocalRotation = m_LocalRotation;
            other.m_LocalScale = m_LocalScale;
            other.m_Parent = m_Parent;
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = other;
            }
            foreach (Transform child in m_Children)
            {
                child.m_Parent = other;
                other.m_Children.Add(child);
            }
            m_Children.Clear();
            m_Parent = null;
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void SetAsLastSibling()
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent.m_Children.Add(this);
            }
        }

        public void SetAsFirstSibling()
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent.m_Children.Insert(0, this);
            }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == m_Parent)
            {
                return;
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = newParent;
            if (newParent != null)
            {
                newParent.m_Children.Add(this);
                gameObject.m_DontDestroyOnLoad = false;
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive)
            {
                EngineHost.HierarchyActiveChanged(gameObject, nowActive);
            }
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        // Finds a descendant by a path of child names, such as "Panel/Button".
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in t.m_Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_Children).GetEnumerator();
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                for (Transform p = m_Parent; p != null; p = p.m_Parent)
                {
                    s = Vector3.Scale(s, p.m_LocalScale);
                }
                return s;
            }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        // Local space of this transform to world space.
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_LocalRotation * Vector3.Scale(p, m_LocalScale) + m_LocalPosition;
            return m_Parent == null ? v : m_Parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        // A world vector into local space, scale included (used by the ray tests).
        public Vector3 InverseTransformVector(Vector3 v)
        {
            return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);
        }

        // Turns the forward axis toward the world point, upright.
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-10f)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        // Turns by the Euler angles, in local space.
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self)
            {
                m_LocalRotation = m_LocalRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
    }
}
