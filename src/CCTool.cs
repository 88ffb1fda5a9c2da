using System;
using UnityEngine;
using ZenmeNia;

// Small helpers shared by the scenes.
public static class CCTool
{
    // A colour from 0..255 components.
    public static Color Color255To1(float r, float g, float b, float a = 255f)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    // Heads or tails.
    public static bool RandomBool
    {
        get { return UnityEngine.Random.Range(0, 2) == 0; }
    }

    // The length of the clip of that name in the object's animator controller; 0 when it has none.
    public static float GetAnimLength(GameObject go, string clipName)
    {
        Animator animator = go.GetComponent<Animator>();
        RuntimeAnimatorController controller = animator == null ? null : animator.runtimeAnimatorController;
        AnimationClip clip = controller == null ? null : Array.Find(controller.animationClips, c => c.name == clipName);
        return clip == null ? 0f : clip.length;
    }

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
