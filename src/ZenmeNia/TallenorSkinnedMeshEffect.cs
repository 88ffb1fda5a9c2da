using UnityEngine;

namespace ZenmeNia
{
    // A short glow over a worn item's mesh: an object on the renderer that goes again after its time.
    public class TallenorSkinnedMeshEffect : MonoBehaviour
    {
        private const float LifeTime = 1f;

        public static TallenorSkinnedMeshEffect Create(Renderer renderer)
        {
            GameObject effect = new GameObject("SkinnedMeshEffect");
            effect.transform.SetParent(renderer.transform, false);
            Destroy(effect, LifeTime);
            return effect.AddComponent<TallenorSkinnedMeshEffect>();
        }
    }
}
