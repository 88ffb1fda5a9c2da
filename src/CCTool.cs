using UnityEngine;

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
}
