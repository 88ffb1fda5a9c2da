using System.Collections.Generic;
using UnityEngine;

// Hit tests of colliders under a screen point.
public static class CCCollider
{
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
}
