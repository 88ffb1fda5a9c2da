/*
 * Builds the touch targets for the nail scene and answers lookups on them. Each target is a small
 * sphere collider tagged with a NailItemTag and hung on a bone of the role's skeleton, and
 * m_ColliderDict groups the tags by category. SetNailControl must run before InitColliderDict,
 * because the bone lookups and the copy of each item's texture index go through what it stores.
 * InitColliderDict fills m_RingDict and the wrist transform, then adds nail and ring tags for the
 * five left-hand fingers and one bracelet tag. The lookups search these lists in insertion order.
 */
using UnityEngine;
using System.Collections.Generic;

public class NailColliderControl : TabTale.GameView
{

    /// <summary>
    /// Tag lists per category, in the order the tags were added: finger 1 to 5 for the nail and
    /// ring categories.
    /// </summary>
    private Dictionary<NailCategory, List<NailItemTag>> m_ColliderDict;
    /// <summary>
    /// Ring bones keyed 1 to 10; a key is absent when its bone path was not found.
    /// </summary>
    private Dictionary<int, Transform> m_RingDict;
    private Transform m_AccessoryTransform;
    public Transform AccessoryTransform
    {
        get { return m_AccessoryTransform; }
    }

    protected override void Awake()
    {
        base.Awake();
    }
    
    private Transform m_BoneRoot;
    private CCNailControl m_NailControl;
    /// <summary>
    /// Must be called before InitColliderDict; bone is the root that all the bone paths are
    /// resolved from.
    /// </summary>
    public void SetNailControl(CCNailControl nail, Transform bone)
    {
        m_NailControl = nail;
        m_BoneRoot = bone;
    }
    /// <summary>
    /// Entry i - 1 is the nail bone of finger i on the left hand, for i from 1 to 5.
    /// </summary>
    private List<string> nail_pathlist = new List<string>
    {
        "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger0/Bip001 L Finger01/Bip001 L Finger02/nail_01"
        , "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger1/Bip001 L Finger11/Bip001 L Finger12/nail_02"
        , "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger2/Bip001 L Finger21/Bip001 L Finger22/nail_03"
        , "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger3/Bip001 L Finger31/Bip001 L Finger32/nail_04"
        , "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger4/Bip001 L Finger41/Bip001 L Finger42/nail_05"
    };
    /// <summary>
    /// Entries 0 to 4 are left-hand ring bones and entries 5 to 9 are right-hand ones; the ring key
    /// is the position + 1.
    /// </summary>
    private List<string> ring_pathlist = new List<string>
    {
        "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger0/Bip001 L Finger01/ring_01"
        , "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger1/ring_02"
        , "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger2/ring_03"
        , "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger3/ring_04"
        , "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger4/ring_05"
        , "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger0/Bip001 R Finger01/ring_06"
        , "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger1/ring_07"
        , "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger2/ring_08"
        , "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger3/ring_09"
        , "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger4/ring_10"
    };
    /// <summary>
    /// The wrist bone the bracelet is put on, below the same root as the other paths.
    /// </summary>
    private string accessory_path = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/accessories_001";
    
    public void InitColliderDict(Transform braceletsColliderRoot)
    {
        InitRingDict();
        m_ColliderDict = new Dictionary<NailCategory, List<NailItemTag>>();
        // A missing nail bone is logged and that finger gets no tags at all, not even its ring
        // tag.
        for (int i = 1; i <= 5; i++)
        {
            string path = nail_pathlist[i - 1];
            Transform nailBone = m_BoneRoot.Find(path);
            if (nailBone == null)
            {
                Debug.LogError("lost : " + path);
                continue;
            }
            AddColliderTag(nailBone, NailCategory.Shape, i, 0.01f);
            AddColliderTag(nailBone, NailCategory.Pattern, i, 0.01f);
            AddColliderTag(nailBone, NailCategory.Rhinestone, i, 0.01f);
            // Only rings 1 to 5, the left-hand ones, get colliders, because the loop stops at 5.
            Transform ringBone = GetRingRoot(i);
            if (ringBone != null)
            {
                AddColliderTag(ringBone, NailCategory.Ring, i);
            }
        }

        // The bracelet target is a single tag with index 1 and a larger radius, placed on the root
        // passed in rather than on a bone.
        AddColliderTag(braceletsColliderRoot, NailCategory.Bracelets, 1, 0.02f);
    }
    private void InitRingDict()
    {
        m_RingDict = new Dictionary<int, Transform>();
        for (int i = 1; i <= 10; i++)
        {
            string path = ring_pathlist[i - 1];
            Transform ringBone = m_BoneRoot.FindChild(path);
            if (ringBone == null)
            {
                Debug.LogError("lost : " + path);
                continue;
            }
            m_RingDict.Add(i, ringBone);
        }

        m_AccessoryTransform = m_BoneRoot.FindChild(accessory_path);
    }

    /// <summary>
    /// Returns null both before InitRingDict has run and for an index whose bone was not found.
    /// </summary>
    public Transform GetRingRoot(int index)
    {
        if (m_RingDict == null)
        {
            return null;
        }
        if (!m_RingDict.ContainsKey(index))
        {
            return null;
        }
        return m_RingDict[index];
    }
    private void AddColliderTag(Transform root, NailCategory category, int index, float radius = 0.01f)
    {
        // Each call makes a new GameObject, parented to root with zero local offset and rotation,
        // so the sphere follows the bone as it animates.
        SphereCollider sphere = new GameObject().AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.transform.parent = root;
        sphere.transform.localPosition = Vector3.zero;
        sphere.transform.localEulerAngles = Vector3.zero;
        NailItemTag tag = sphere.gameObject.AddComponent<NailItemTag>();
        tag.category = category;
        tag.index = index;
        // Setting name on a component renames its GameObject, so each collider object is named by
        // its RV key, such as nailsalon_<segment>_003.
        tag.name = category.GetRVKey(index);
        // Copies the item's current texture index when m_NailControl has an item for this category
        // and index; otherwise the tag keeps its default.
        NailItemTag item = m_NailControl.GetItem(category, index);
        if (item != null)
        {
            tag.texture_index = item.texture_index;
        }
        // A category's list is created on first use, so its key exists only after at least one tag
        // was added.
        if (!m_ColliderDict.ContainsKey(category))
        {
            m_ColliderDict.Add(category, new List<NailItemTag>());
        }
        m_ColliderDict[category].Add(tag);
    }
    /// <summary>
    /// Returns the first tag whose GetTouchEnable accepts the position, so where targets overlap
    /// the lower finger index wins; null if the category has no list.
    /// </summary>
    public NailItemTag GetTouchCollider(NailCategory category, Vector3 position)
    {
        if (!m_ColliderDict.ContainsKey(category))
        {
            return null;
        }
        List<NailItemTag> list = m_ColliderDict[category];
        foreach (NailItemTag tag in list)
        {
            if (tag.GetTouchEnable(position))
            {
                return tag;
            }
        }
        return null;
    }
    /// <summary>
    /// Linear search by index, returning null when the category or the index is absent.
    /// </summary>
    public NailItemTag GetColliderTag(NailCategory category, int index)
    {
        if (!m_ColliderDict.ContainsKey(category))
        {
            return null;
        }
        List<NailItemTag> list = m_ColliderDict[category];
        foreach (NailItemTag tag in list)
        {
            if (tag.index == index)
            {
                return tag;
            }
        }
        return null;
    }
    /// <summary>
    /// An unknown category gets a new empty list, so callers can iterate without a null check;
    /// otherwise the stored list itself comes back, and changes to it change the stored list.
    /// </summary>
    public List<NailItemTag> GetColliderList(NailCategory category)
    {
        if (!m_ColliderDict.ContainsKey(category))
        {
            return new List<NailItemTag>();
        }
        return m_ColliderDict[category];
    }
    /// <summary>
    /// Destroys every tag object; m_ColliderDict itself stays until InitColliderDict replaces it.
    /// </summary>
    public void Clear()
    {
        if (m_ColliderDict == null)
        {
            return;
        }
        foreach (KeyValuePair<NailCategory, List<NailItemTag>> item in m_ColliderDict)
        {
            foreach (NailItemTag tag in item.Value)
            {
                Destroy(tag.gameObject);
            }
        }
    }
    /// <summary>
    /// The tag must exist, because GetColliderTag returns null for an unknown category or index.
    /// </summary>
    public void ClearNailTextureIndex(NailCategory category, int index)
    {
        NailItemTag tag = GetColliderTag(category, index);
        tag.texture_index = 0;
    }
}
