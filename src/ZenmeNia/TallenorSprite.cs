using UnityEngine;
using UnityEngine.UI;

namespace ZenmeNia
{
    // Sprites by their path under Resources.
    public static class TallenorSprite
    {
        // Shows the sprite in the image; nativeSize sizes the image to the sprite.
        public static void SetSprite(this Image image, string spriteId, bool nativeSize = false)
        {
            image.sprite = Resources.Load<Sprite>(spriteId);
            if (nativeSize)
            {
                image.SetNativeSize();
            }
        }
    }
}
