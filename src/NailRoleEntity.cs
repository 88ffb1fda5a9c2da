using UnityEngine;
using ZenmeNia;

// The role in the nail salon: its nails, and its dress hidden while only the hand shows.
public class NailRoleEntity
{
    public TallenorRoleEntity role { get; private set; }

    public CCNailControl NailControl { get; private set; }

    public bool Modified
    {
        get { return NailControl.Modified; }
    }

    public void Init(TallenorRoleEntity pRole, Transform braceletsColliderRoot)
    {
        role = pRole;
        NailControl = new CCNailControl(pRole, braceletsColliderRoot);
    }

    public void SetDressActive(bool active)
    {
        role.Dress.SetDressActive(active);
    }

    // The role as it was: no nails, its dress shown.
    public void Clear()
    {
        NailControl.Clear();
        SetDressActive(true);
    }
}
