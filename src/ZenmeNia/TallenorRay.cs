using UnityEngine;

namespace ZenmeNia
{
    // Rays from the main camera through screen points.
    public static class TallenorRay
    {
        // The nearest collider under the screen point, or null.
        public static Collider RaycastByScreenPos(Vector2 screenPos, int layerMask)
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out hit, Mathf.Infinity, layerMask))
            {
                return hit.collider;
            }
            return null;
        }

        // The world point that the second camera shows where the first shows the given one, at the same depth.
        public static Vector3 ConvertCameraPos(Vector3 position, Camera from, Camera to)
        {
            return to.ScreenToWorldPoint(from.WorldToScreenPoint(position));
        }

        // The world point under the screen point whose z is the given one.
        public static Vector3 GetWorldPosByZ(Vector2 screenPos, float z)
        {
            Ray ray = Camera.main.ScreenPointToRay(screenPos);
            return ray.GetPoint((z - ray.origin.z) / ray.direction.z);
        }
    }

    // A point on the screen as a camera shows it: a world point, or an offset in a transform's space; the main camera when
    // none is given.
    public class TallenorInCameraPos
    {
        private readonly Vector3 m_Position;
        private readonly Camera m_Camera;
        private readonly Transform m_RelativeTo;

        public TallenorInCameraPos(Vector3 position, Camera camera = null, Transform relativeTo = null)
        {
            m_Position = position;
            m_Camera = camera;
            m_RelativeTo = relativeTo;
        }

        public Vector3 ScreenPos
        {
            get
            {
                Camera camera = m_Camera != null ? m_Camera : Camera.main;
                return camera.WorldToScreenPoint(m_RelativeTo != null ? m_RelativeTo.TransformPoint(m_Position) : m_Position);
            }
        }
    }
}
