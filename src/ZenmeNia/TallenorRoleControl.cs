using System;
using System.Collections.Generic;
using Game;
using UnityEngine;

namespace ZenmeNia
{
    // The game's roles. CurRole is the player's character, kept over scene loads and hidden until a scene shows it; the
    // stylist, rivals and props are temporary roles. A role's model is the view Role/<config id>.
    public class TallenorRoleControl
    {
        private TallenorRoleEntity m_CurRole;

        [Inject]
        public TallenorAssetControl assetControl { get; set; }

        [Inject]
        public GameGlobalData globalData { get; set; }

        public TallenorRoleEntity CurRole
        {
            get
            {
                if (m_CurRole == null)
                {
                    m_CurRole = CreateTempRole(globalData.GetRoleConfigID(GameRoleID.Tallenor), "MainRole", null);
                    m_CurRole.gameObject.SetActive(false);
                    // Kept under a root of its own, which the scenes place.
                    m_CurRole.transform.SetParent(new GameObject("MainRoleRoot").transform, false);
                    UnityEngine.Object.DontDestroyOnLoad(m_CurRole.gameObject);
                }
                return m_CurRole;
            }
        }

        // A role of the given config, named and placed under the parent, dressed from the config's role dress: wearing its
        // default items (its hair) unless dressDefault is false.
        public TallenorRoleEntity CreateTempRole(string roleConfigId, string name, Transform parent, bool dressDefault = true)
        {
            TallenorRoleEntity role = TallenorLoad.InstantiateOrCreate<TallenorRoleEntity>("Role/" + roleConfigId, parent);
            role.name = name;
            role.roleControl = this;
            role.Dress = new TallenorRoleDress(role, assetControl.ConfigHolder, assetControl.ConfigHolder.GetRoleDressHolder(roleConfigId));
            if (dressDefault && role.Dress.DressHolder != null)
            {
                role.Dress.AddDressItem(role.Dress.DressHolder.defaultItems);
            }
            return role;
        }
    }

    public class TallenorRoleEntity : MonoBehaviour
    {
        private TallenorRoleAnimation m_Animation;
        private TallenorRoleShadow m_Shadow;
        private TallenorRoleBody m_Body;

        public TallenorRoleDress Dress { get; set; }

        // The control that made the role.
        public TallenorRoleControl roleControl { get; set; }

        // The role's config: its dress holder, whose id is the role's config id.
        public TallenorRoleDressHolder RoleHolder
        {
            get { return Dress.DressHolder; }
        }

        // Places the role under the parent, keeping its local place.
        public void SetParent(Transform parent)
        {
            transform.SetParent(parent, false);
        }

        public TallenorRoleBody Body
        {
            get
            {
                if (m_Body == null)
                {
                    m_Body = new TallenorRoleBody(transform);
                }
                return m_Body;
            }
        }

        public TallenorRoleShadow Shadow
        {
            get
            {
                if (m_Shadow == null)
                {
                    m_Shadow = new TallenorRoleShadow(transform);
                }
                return m_Shadow;
            }
        }

        public TallenorRoleAnimation Animation
        {
            get
            {
                if (m_Animation == null)
                {
                    m_Animation = gameObject.GetOrAddComponent<TallenorRoleAnimation>();
                }
                return m_Animation;
            }
        }
    }

    // The bones of a role's model that the game looks up.
    public enum TallenorRoleBoneID
    {
        Body,
        Root
    }

    // A role's skeleton: its bones by id, found by their path in the model.
    public class TallenorRoleBody
    {
        private static readonly Dictionary<TallenorRoleBoneID, string> s_BonePaths = new Dictionary<TallenorRoleBoneID, string>
        {
            { TallenorRoleBoneID.Body, "Bip001/Bip001 Pelvis/Bip001 Spine" },
            { TallenorRoleBoneID.Root, "Bip001" }
        };

        private readonly Transform m_Role;

        public TallenorRoleBody(Transform role)
        {
            m_Role = role;
        }

        public Transform GetBone(TallenorRoleBoneID boneId)
        {
            return m_Role.Find(s_BonePaths[boneId]);
        }
    }

    // A role's shadow on the floor: a flat object under it, as large as ShadowSize.
    public class TallenorRoleShadow
    {
        private readonly Transform m_Shadow;

        public TallenorRoleShadow(Transform role)
        {
            m_Shadow = new GameObject("Shadow").transform;
            m_Shadow.SetParent(role, false);
        }

        public Vector3 ShadowSize
        {
            get { return m_Shadow.localScale; }
            set { m_Shadow.localScale = value; }
        }

        // What the shadow lies under: the role, or a bone of it.
        public Transform FollowTarget
        {
            get { return m_Shadow.parent; }
            set { m_Shadow.SetParent(value, false); }
        }

        // The height the shadow is kept at on the floor.
        public float FollowFreezeY { get; private set; }

        public void EnableFollowFreezeY(float y)
        {
            FollowFreezeY = y;
            Vector3 position = m_Shadow.position;
            m_Shadow.position = new Vector3(position.x, y, position.z);
        }
    }

    // A role's dress part: the items it wears, each loaded as a model under the role (the view role/dress/<id>, or a
    // blank placeholder). Putting an item on takes off the worn items that cover a part in common with it.
    public class TallenorRoleDress
    {
        private readonly TallenorRoleEntity m_Role;
        private readonly TallenorDressConfigHolder m_ConfigHolder;
        private readonly List<TallenorDressModelSet> m_DressItems = new List<TallenorDressModelSet>();

        public TallenorRoleDress(TallenorRoleEntity role, TallenorDressConfigHolder configHolder, TallenorRoleDressHolder dressHolder)
        {
            m_Role = role;
            m_ConfigHolder = configHolder;
            DressHolder = dressHolder;
        }

        public TallenorRoleDressHolder DressHolder { get; private set; }

        // True while an item's model is being loaded; models load at once here.
        public bool DressIsLoading { get { return false; } }

        public bool ItemIsDressed(string itemId)
        {
            return GetDressItem(itemId) != null;
        }

        public TallenorDressModelSet GetDressItem(string itemId)
        {
            return m_DressItems.Find(item => item.ItemHolder.id == itemId);
        }

        public void AddDressItem(string itemId, Action<TallenorDressModelSet> onLoaded)
        {
            TallenorDressItemHolder holder = m_ConfigHolder.GetItemHolder(itemId);
            m_DressItems.FindAll(item => item.ItemHolder.IsCoverLayerConflicted(holder)).ForEach(TakeOff);
            GameObject model = TallenorLoad.InstantiateOrCreate("role/dress/" + itemId, m_Role.transform, TallenorLoad.TransStayOption.Local);
            TallenorDressModelSet modelSet = new TallenorDressModelSet(holder, model);
            m_DressItems.Add(modelSet);
            Debug.Log(m_Role.name + " wears " + itemId);
            if (onLoaded != null)
            {
                onLoaded(modelSet);
            }
        }

        public void AddDressItem(List<string> itemIds, Action onLoaded = null)
        {
            itemIds.ForEach(itemId => AddDressItem(itemId, null));
            if (onLoaded != null)
            {
                onLoaded();
            }
        }

        public void RemoveDressItem(List<string> itemIds, Action onRemoved = null)
        {
            itemIds.ForEach(itemId => RemoveDressItem(itemId, null));
            if (onRemoved != null)
            {
                onRemoved();
            }
        }

        public List<string> GetAllDressIds()
        {
            return m_DressItems.ConvertAll(item => item.ItemHolder.id);
        }

        public List<TallenorDressModelSet> GetAllDressItems()
        {
            return new List<TallenorDressModelSet>(m_DressItems);
        }

        public List<string> GetDressIdsByCategory(string categoryId)
        {
            return GetDressItemsByCategory(categoryId).ConvertAll(item => item.ItemHolder.id);
        }

        // The role's bone of that name, anywhere in its model; null when it has none.
        public Transform GetBone(string boneName)
        {
            return string.IsNullOrEmpty(boneName) ? null : FindBone(m_Role.transform, boneName);
        }

        private static Transform FindBone(Transform parent, string boneName)
        {
            foreach (Transform child in parent)
            {
                Transform bone = child.name == boneName ? child : FindBone(child, boneName);
                if (bone != null)
                {
                    return bone;
                }
            }
            return null;
        }

        public List<TallenorDressModelSet> GetDressItemsByCategory(string categoryId)
        {
            return m_DressItems.FindAll(item => item.ItemHolder.ParentHolder.id == categoryId);
        }

        public void RemoveDressItem(string itemId, Action onRemoved)
        {
            TallenorDressModelSet modelSet = GetDressItem(itemId);
            if (modelSet != null)
            {
                TakeOff(modelSet);
            }
            if (onRemoved != null)
            {
                onRemoved();
            }
        }

        // Shows or hides the models of the worn items.
        public void SetDressActive(bool active)
        {
            m_DressItems.ForEach(item => item.Model.SetActive(active));
        }

        private void TakeOff(TallenorDressModelSet modelSet)
        {
            m_DressItems.Remove(modelSet);
            UnityEngine.Object.Destroy(modelSet.Model);
            Debug.Log(m_Role.name + " takes off " + modelSet.ItemHolder.id);
        }
    }

    // A worn item's model and its renderers (a blank one where the model has none).
    public class TallenorDressModelSet
    {
        public TallenorDressModelSet(TallenorDressItemHolder itemHolder, GameObject model)
        {
            ItemHolder = itemHolder;
            Model = model;
            ItemRenderers = new List<SkinnedMeshRenderer>(model.GetComponentsInChildren<SkinnedMeshRenderer>(true));
            if (ItemRenderers.Count == 0)
            {
                ItemRenderers.Add(model.AddComponent<SkinnedMeshRenderer>());
            }
        }

        public TallenorDressItemHolder ItemHolder { get; private set; }
        public GameObject Model { get; private set; }
        public List<SkinnedMeshRenderer> ItemRenderers { get; private set; }
    }
}
