using System.Collections.Generic;

namespace ZenmeNia
{
    // The saved state of a group of lockable items: the keys of the items the player owns.
    public abstract class TallenorLockableStateData
    {
        public List<string> purchasedItems = new List<string>();

        // The key the state is saved under.
        public abstract string GetStateName();

        // A new, empty state of the same kind.
        public abstract TallenorLockableStateData Create();
    }

    // Which lockable items the player owns, by key.
    public interface ITallenorLockStateModel
    {
        bool IsItemPurchased(string key);

        void SetItemPurchased(string key);
    }

    // Which lockable items of a group the player owns; saved under the state's name.
    public class TallenorLockableStateModel<T> : ITallenorLockStateModel where T : TallenorLockableStateData, new()
    {
        private T m_Data;

        protected T Data
        {
            get
            {
                if (m_Data == null)
                {
                    T empty = new T();
                    m_Data = TallenorStorage.Load<T>(empty.GetStateName()) ?? (T)empty.Create();
                }
                return m_Data;
            }
        }

        public bool IsItemPurchased(string key)
        {
            return Data.purchasedItems.Contains(key);
        }

        public void SetItemPurchased(string key)
        {
            if (!IsItemPurchased(key))
            {
                Data.purchasedItems.Add(key);
                Save();
            }
        }

        protected void Save()
        {
            TallenorStorage.Save(Data.GetStateName(), Data);
        }
    }
}
