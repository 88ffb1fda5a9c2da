using System.Collections.Generic;

namespace ZenmeNia
{
    // The role's dress items the player owns, and the outfits kept for roles by key.
    public class TallenorDressStateData : TallenorLockableStateData
    {
        public Dictionary<string, List<string>> roleDressItems = new Dictionary<string, List<string>>();

        public override string GetStateName()
        {
            return "dressStateData";
        }

        public override TallenorLockableStateData Create()
        {
            return new TallenorDressStateData();
        }
    }

    public class TallenorDressStateModel : TallenorLockableStateModel<TallenorDressStateData>
    {
        // Keeps the role's outfit under its key, saved.
        public void UpdateRoleDressItems(string roleKey, List<string> itemIds)
        {
            Data.roleDressItems[roleKey] = new List<string>(itemIds);
            Save();
        }

        // The outfit kept under the key; empty when there is none.
        public List<string> GetRoleDressItems(string roleKey)
        {
            List<string> itemIds;
            return Data.roleDressItems.TryGetValue(roleKey, out itemIds) ? new List<string>(itemIds) : new List<string>();
        }
    }
}
