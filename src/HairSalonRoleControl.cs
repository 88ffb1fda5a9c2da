using System.Collections.Generic;
using Game;
using TabTale;
using UnityEngine;
using ZenmeNia;

// The hair salon's role, on the scene's root: the player's character before the mirror, wearing its saved hair, the
// renderer of its hair (which the colours are painted on) and the head and body colliders where painting stops. Once the
// role stands it shows the hair panel. Whether the hair was changed (a shape picked, a stroke painted) decides on leaving
// whether the salon counts as done; the hair is then kept as the role's own (SaveHair), which LoadHair puts back.
public class HairSalonRoleControl : GameView, ISceneAnimationData
{
    // A role's kept hair: its item and a copy of its painted layer, for the session.
    private static readonly Dictionary<TallenorRoleEntity, KeyValuePair<string, Texture2D>> s_SavedHairs = new Dictionary<TallenorRoleEntity, KeyValuePair<string, Texture2D>>();

    private static readonly CCAnimationData s_Standby = new CCAnimationData("salon_standby", string.Empty);

    [Inject]
    public TallenorRoleControl roleControl { get; set; }

    [SerializeField]
    private Collider m_HeadCollider;

    [SerializeField]
    private Collider m_BodyCollider;

    [SerializeField]
    private HairSalonUIControl m_UIControl;

    public TallenorRoleEntity Role { get; private set; }

    public SkinnedMeshRenderer HairRenderer { get; private set; }

    public bool hair_updated { get; private set; }

    public Collider HeadCollider
    {
        get { return m_HeadCollider; }
    }

    public Collider BodyCollider
    {
        get { return m_BodyCollider; }
    }

    public void InitCharacter()
    {
        Role = roleControl.CurRole;
        Role.gameObject.SetActive(true);
        Role.transform.localRotation = Quaternion.identity;
        Role.Animation.SetAnimatorController("hairsalon_animator");
        Role.Animation.SetAnimationData(this);
        SetPoseEnable(true);
        Role.Animation.SwitchAnimation();
        LoadHair(Role);
        HairRenderer = Role.Dress.GetDressItemsByCategory("hair")[0].ItemRenderers[0];
        hair_updated = false;
        m_UIControl.Show();
    }

    // Dresses the shape's hair item; updated counts it as a change.
    public void SetHair(int index, bool updated)
    {
        Role.Dress.AddDressItem(string.Format("girl_hair_{0:D3}", index), modelSet => HairRenderer = modelSet.ItemRenderers[0]);
        if (updated)
        {
            SetHairUpdatred();
        }
    }

    public void SetHairUpdatred()
    {
        hair_updated = true;
    }

    // Whether the role plays its standing poses one after another.
    public void SetPoseEnable(bool enable)
    {
        Role.Animation.SetAutoSwithEnable(enable);
    }

    public CCAnimationData GetNextAnimData()
    {
        return s_Standby;
    }

    // On leaving: the hair is kept as the role's own, and the role is turned back and put away.
    public void ResetHair()
    {
        SaveHair(Role);
        hair_updated = false;
        SetPoseEnable(false);
        Role.Animation.SetAnimationData(null);
        Role.transform.localRotation = Quaternion.identity;
        Role.gameObject.SetActive(false);
    }

    // Keeps the role's hair as it is now: the hair item worn and its painted layer.
    public static void SaveHair(TallenorRoleEntity role)
    {
        List<TallenorDressModelSet> hairs = role.Dress.GetDressItemsByCategory("hair");
        if (hairs.Count == 0)
        {
            return;
        }
        Texture2D layer = hairs[0].ItemRenderers[0].material.GetTexture(TallenorMakeupPaintKit.GetLayerProperty(0)) as Texture2D;
        s_SavedHairs[role] = new KeyValuePair<string, Texture2D>(hairs[0].ItemHolder.id, layer != null ? Copy(layer) : null);
    }

    // Puts the role's kept hair back on it: the item, and a copy of the painted layer; a role whose hair was never kept
    // wears its own default hair.
    public static void LoadHair(TallenorRoleEntity role)
    {
        KeyValuePair<string, Texture2D> saved;
        if (!s_SavedHairs.TryGetValue(role, out saved))
        {
            TallenorDressConfigHolder config = TallenorRoot.GetInstance<TallenorAssetControl>().ConfigHolder;
            saved = new KeyValuePair<string, Texture2D>(role.Dress.DressHolder.defaultItems.Find(id => config.GetItemHolder(id).ParentHolder.id == "hair"), null);
        }
        role.Dress.AddDressItem(saved.Key, modelSet =>
        {
            if (saved.Value != null)
            {
                modelSet.ItemRenderers[0].material.SetTexture(TallenorMakeupPaintKit.GetLayerProperty(0), Copy(saved.Value));
            }
        });
    }

    private static Texture2D Copy(Texture2D texture)
    {
        Texture2D copy = new Texture2D(texture.width, texture.height);
        copy.SetPixels32(texture.GetPixels32());
        copy.Apply();
        return copy;
    }
}
