using UnityEngine;
using ZenmeNia;

// Small helpers shared by the scenes.
public static class CCTool
{
    // Shows an effect and plays every particle system in it.
    public static void PlayParticle(GameObject effect)
    {
        effect.SetActive(true);
        foreach (ParticleSystem particle in effect.GetComponentsInChildren<ParticleSystem>(true))
        {
            particle.Play();
        }
    }

    // Where the UI camera shows a point of the UI, on the screen in pixels.
    public static Vector3 GetUIToScreenPos(Vector3 uiWorldPos)
    {
        return TallenorMainController.UICamera.WorldToScreenPoint(uiWorldPos);
    }

    // The point of the UI over the point of the scene that the main camera shows.
    public static Vector3 GetSceneToUIWorldPos(Vector3 scenePos)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(scenePos);
        return TallenorMainController.UICamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
    }
}
