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

        // The world point under the screen point whose z is the given one.
        public static Vector3 GetWorldPosByZ(Vector2 screenPos, float z)
        {
            Ray ray = Camera.main.ScreenPointToRay(screenPos);
            return ray.GetPoint((z - ray.origin.z) / ray.direction.z);
        }
    }
}
