using UnityEngine;

public enum NailCategory
{
    Shape,
    Polish,
    Sticker,
    Pattern,
    Rhinestone,
    Ring,
    Bracelets
}

// A nail decoration on the role (its category, its finger 1..5 or the wrist 1, its texture), or a touch target of one on
// a collider beside it; the dress-up scenes keep the ones shown (GameDressupSceneManage.Nails).
public class NailItemTag : MonoBehaviour
{
    public NailCategory category;
    public int index;
    public int texture_index;

    // Whether a touch at the screen point lands on this target's collider.
    public bool GetTouchEnable(Vector3 screenPos)
    {
        return CCCollider.GetColliderHit(GetComponent<Collider>(), screenPos).collider != null;
    }
}
