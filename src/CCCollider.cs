using System.Collections.Generic;
using UnityEngine;

// Touch tests against colliders, through the main camera.
public static class CCCollider
{
    // Where the ray from the main camera through the screen point meets the collider; a hit without a collider when it
    // misses (or there is no collider).
    public static RaycastHit GetColliderHit(Collider collider, Vector3 screenPos)
    {
        RaycastHit hit;
        if (collider == null || !collider.Raycast(Camera.main.ScreenPointToRay(screenPos), out hit, Mathf.Infinity))
        {
            return default(RaycastHit);
        }
        return hit;
    }

    // The components T on every collider that the ray from the camera through the screen point meets.
    public static List<T> GetComponents<T>(Camera camera, Vector3 screenPos)
    {
        List<T> found = new List<T>();
        foreach (RaycastHit hit in Physics.RaycastAll(camera.ScreenPointToRay(screenPos)))
        {
            found.AddRange(hit.collider.GetComponents<T>());
        }
        return found;
    }

    // Whether the touch, as the camera sees it, is on the collider.
    public static bool IsTouchCollider(Camera camera, Collider collider)
    {
        RaycastHit hit;
        return collider != null && collider.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity);
    }

    // The nearest collider under the touch, from the main camera; a hit without a collider when there is none.
    public static RaycastHit GetTouchHit()
    {
        RaycastHit hit;
        Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit);
        return hit;
    }
}
