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

// A nail decoration on the role, by its category; the dress-up scenes keep the ones shown (GameDressupSceneManage.Nails).
public class NailItemTag : MonoBehaviour
{
    public NailCategory category;
}
