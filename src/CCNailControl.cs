using System;
using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;

// The nails of the role's hand in the nail salon. Each finger (1..5) keeps its shape (1 is the bare nail), its polish,
// painted into the nail's texture, its pattern, rhinestone and ring, and the wrist (1) its bracelet: each one a model
// under the role's bone, marked with a NailItemTag. The nails' mesh colliders, which painting hits, fit the hand only
// once its animation has ended (InitMeshCollider).
public class CCNailControl
{
    private const int FingerCount = 5;
    private const int BrushSize = 24;

    private readonly NailColliderControl m_ColliderControl;
    private readonly Dictionary<string, NailItemTag> m_Items = new Dictionary<string, NailItemTag>();
    private readonly Material[] m_NailMaterials = new Material[FingerCount + 1];
    private readonly TallenorMakeupPaintKit[] m_PaintKits = new TallenorMakeupPaintKit[FingerCount + 1];
    private readonly bool[] m_Polished = new bool[FingerCount + 1];
    private NailHandState m_HandState = NailHandState.Close;
    private bool m_MeshColliderReady;

    public CCNailControl(TallenorRoleEntity role, Transform braceletsColliderRoot)
    {
        m_ColliderControl = role.gameObject.AddComponent<NailColliderControl>();
        m_ColliderControl.SetNailControl(this, role.transform);
        m_ColliderControl.InitColliderDict(braceletsColliderRoot);
        for (int finger = 1; finger <= FingerCount; finger++)
        {
            SetShape(finger, 1, false);
        }
        Modified = false;
    }

    public NailColliderControl ColliderControl
    {
        get { return m_ColliderControl; }
    }

    // Whether anything was put on, painted or taken off since the hand was shown.
    public bool Modified { get; private set; }

    public NailItemTag GetItem(NailCategory category, int index)
    {
        NailItemTag item;
        return m_Items.TryGetValue(category.GetRVKey(index), out item) ? item : null;
    }

    // The nail's model; its texture (the polish) goes over to the new shape.
    public void SetShape(int finger, int textureIndex, bool updateCollider)
    {
        NailItemTag shape = PutOn(NailCategory.Shape, finger, textureIndex, NailBone(finger));
        SkinnedMeshRenderer renderer = shape.GetComponentInChildren<SkinnedMeshRenderer>() ?? shape.gameObject.AddComponent<SkinnedMeshRenderer>();
        if (m_NailMaterials[finger] == null)
        {
            m_NailMaterials[finger] = renderer.material;
            m_PaintKits[finger] = new TallenorMakeupPaintKit(renderer.material);
            m_PaintKits[finger].CurrentBrush = new TallenorMakeupBrush(Texture2D.whiteTexture) { Size = Vector3.one * BrushSize };
            m_PaintKits[finger].CurrentPaintMask = new TallenorMakeupMask(Texture2D.whiteTexture);
            m_PaintKits[finger].SetCurrentCanvasLayer(0);
        }
        renderer.material = m_NailMaterials[finger];
        if (updateCollider && m_MeshColliderReady)
        {
            AddMeshCollider(shape);
        }
    }

    // What the polish brush paints from now on: the category's texture over the whole nail, a sticker where it is
    // stamped.
    public void SetPaintPattern(NailCategory category, int textureIndex)
    {
        TallenorMakeupPattern.FillMode fillMode = category == NailCategory.Sticker ? TallenorMakeupPattern.FillMode.BrushArea : TallenorMakeupPattern.FillMode.CanvasArea;
        TallenorMakeupPattern pattern = new TallenorMakeupPattern(Resources.Load<Texture2D>(category.GetTexturePath(textureIndex)), fillMode);
        for (int finger = 1; finger <= FingerCount; finger++)
        {
            m_PaintKits[finger].CurrentPattern = pattern;
            m_PaintKits[finger].PaintEnd();
        }
    }

    // Paints every nail at the screen point, onPainted once for each; a nail it misses ends its stroke.
    public void Paint(Vector3 screenPos, Action onPainted)
    {
        for (int finger = 1; finger <= FingerCount; finger++)
        {
            RaycastHit hit = NailHit(finger, screenPos);
            if (hit.collider == null)
            {
                m_PaintKits[finger].PaintEnd();
                continue;
            }
            if (!m_Polished[finger])
            {
                Debug.Log("Nail " + finger + " painted");
            }
            m_PaintKits[finger].Paint(hit.textureCoord);
            m_Polished[finger] = true;
            Modified = true;
            onPainted();
        }
    }

    // Wipes the polish off each painted nail at the screen point, telling which.
    public void RemovePolish(Vector3 screenPos, Action<int> onRemoved)
    {
        for (int finger = 1; finger <= FingerCount; finger++)
        {
            if (m_Polished[finger] && NailHit(finger, screenPos).collider != null)
            {
                WipePolish(finger);
                onRemoved(finger);
            }
        }
    }

    public void SetPattern(int finger, int textureIndex)
    {
        PutOn(NailCategory.Pattern, finger, textureIndex, NailBone(finger));
    }

    public void SetRhinestone(int finger, int textureIndex)
    {
        PutOn(NailCategory.Rhinestone, finger, textureIndex, NailBone(finger));
    }

    public void SetRing(int finger, int textureIndex)
    {
        PutOn(NailCategory.Ring, finger, textureIndex, m_ColliderControl.GetRingRoot(finger));
    }

    public void SetAccessory(int index, int textureIndex)
    {
        PutOn(NailCategory.Bracelets, index, textureIndex, m_ColliderControl.AccessoryTransform);
    }

    public void RemovePattern(int finger)
    {
        RemoveItem(NailCategory.Pattern, finger);
    }

    public void RemoveRhinestone(int finger)
    {
        RemoveItem(NailCategory.Rhinestone, finger);
    }

    public void RemoveRing(int finger)
    {
        RemoveItem(NailCategory.Ring, finger);
    }

    public void RemoveItem(NailCategory category, int index)
    {
        NailItemTag item = GetItem(category, index);
        if (item == null)
        {
            return;
        }
        m_Items.Remove(category.GetRVKey(index));
        UnityEngine.Object.Destroy(item.gameObject);
        Debug.Log(Place(category, index) + " takes off " + item.name);
        Modified = true;
    }

    // While the hand opens or closes, the nails' mesh colliders don't fit it.
    public void SetHandState(NailHandState handState)
    {
        if (handState == m_HandState)
        {
            return;
        }
        m_HandState = handState;
        m_MeshColliderReady = false;
        for (int finger = 1; finger <= FingerCount; finger++)
        {
            UnityEngine.Object.Destroy(GetItem(NailCategory.Shape, finger).GetComponent<MeshCollider>());
        }
    }

    // Back to bare nails: every decoration off, the shapes back to 1, the polish wiped, the touch targets forget theirs.
    public void ClearAll()
    {
        foreach (NailItemTag item in new List<NailItemTag>(m_Items.Values))
        {
            if (item.category != NailCategory.Shape)
            {
                RemoveItem(item.category, item.index);
            }
        }
        for (int finger = 1; finger <= FingerCount; finger++)
        {
            if (GetItem(NailCategory.Shape, finger).texture_index != 1)
            {
                SetShape(finger, 1, true);
            }
            WipePolish(finger);
        }
        foreach (NailCategory category in Enum.GetValues(typeof(NailCategory)))
        {
            foreach (NailItemTag tag in m_ColliderControl.GetColliderList(category))
            {
                m_ColliderControl.ClearNailTextureIndex(category, tag.index);
            }
        }
    }

    // The nails' mesh colliders, from each shape's collider mesh, once the hand has come to rest.
    public void InitMeshCollider()
    {
        m_MeshColliderReady = true;
        for (int finger = 1; finger <= FingerCount; finger++)
        {
            AddMeshCollider(GetItem(NailCategory.Shape, finger));
        }
    }

    // Takes every decoration and touch target off the role.
    public void Clear()
    {
        foreach (NailItemTag item in m_Items.Values)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
        m_Items.Clear();
        m_ColliderControl.Clear();
        UnityEngine.Object.Destroy(m_ColliderControl);
    }

    // Puts the item on in place of the one of its category there: its model (a holder named by its texture when it is a
    // texture) under the bone.
    private NailItemTag PutOn(NailCategory category, int index, int textureIndex, Transform bone)
    {
        RemoveItem(category, index);
        GameObject model = TallenorLoad.InstantiateOrCreate(category.GetModelPath(index, textureIndex) ?? category.GetTexturePath(textureIndex));
        TallenorLoad.SetParent(model, bone, TallenorLoad.TransStayOption.Non);
        NailItemTag item = model.AddComponent<NailItemTag>();
        item.category = category;
        item.index = index;
        item.texture_index = textureIndex;
        m_Items[category.GetRVKey(index)] = item;
        Modified = true;
        Debug.Log(Place(category, index) + " wears " + model.name);
        return item;
    }

    private static string Place(NailCategory category, int index)
    {
        return (category == NailCategory.Bracelets ? "Wrist " : "Nail ") + index;
    }

    // The nail's bone, where its touch targets sit.
    private Transform NailBone(int finger)
    {
        return m_ColliderControl.GetColliderTag(NailCategory.Shape, finger).transform.parent;
    }

    private void AddMeshCollider(NailItemTag shape)
    {
        shape.gameObject.GetOrAddComponent<MeshCollider>().sharedMesh = Resources.Load<Mesh>(NailCategory.Shape.GetColliderPath(shape.index, shape.texture_index));
    }

    private RaycastHit NailHit(int finger, Vector3 screenPos)
    {
        return CCCollider.GetColliderHit(GetItem(NailCategory.Shape, finger).GetComponent<MeshCollider>(), screenPos);
    }

    private void WipePolish(int finger)
    {
        m_PaintKits[finger].ClearCanvas();
        if (m_Polished[finger])
        {
            Debug.Log("Nail " + finger + " polish wiped");
            m_Polished[finger] = false;
            Modified = true;
        }
    }
}
