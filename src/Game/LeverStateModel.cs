using System.Collections.Generic;
using ZenmeNia;

namespace GamePersonalUIDressLever
{
    // Unlocks that last for the session only (a video watched for a contest stage or effect pack), not saved; one set
    // shared by every model, which ClearTempUnlockFlags empties.
    public class LeverStateModel : ITallenorLockStateModel
    {
        private static readonly HashSet<string> s_TempUnlocked = new HashSet<string>();

        public void ClearTempUnlockFlags()
        {
            s_TempUnlocked.Clear();
        }

        public bool IsItemPurchased(string key)
        {
            return s_TempUnlocked.Contains(key);
        }

        public void SetItemPurchased(string key)
        {
            s_TempUnlocked.Add(key);
        }
    }
}
