using System;
using Game;
using TabTale;

namespace ZenmeNia
{
    // How a locked item unlocks: with coins (Non too, when it has a price), a rewarded video (WatchAd), a store product
    // (Purchase), or for nothing, whatever its price (UnlockWithFree).
    public enum TallenorLockType
    {
        Non,
        Coins,
        RV,
        IAP,
        UnlockWithFree,
        WatchAd = RV,
        Purchase = IAP
    }

    // What a lockable item is and how it unlocks.
    public class TallenorLockableItemData
    {
        public string itemId;
        public TallenorStoreID storeProductId;
        public int price;
        public TallenorLockType lockType;
        public string flurryKey;
    }

    // An item's lock: whether the player owns it (free, or unlocked and saved in its state model under its key: the
    // unlock key when one is set, else the item id) and the label it shows while locked.
    public class TallenorLockableStateControl : GameView
    {
        public enum LabelState
        {
            None,
            // Bought with coins.
            Price,
            // Got for nothing: for free, or for watching a video.
            GetFree,
            // Bought in the store.
            Lock
        }

        public LabelState m_LabelState;

        protected TallenorLockableItemData m_ItemData;
        private ITallenorLockStateModel m_StateModel;

        public string UnlockKey { get; set; }

        // Called once the lock is released: the item has just been unlocked.
        public Action OnReleased { get; set; }

        protected string Key
        {
            get { return string.IsNullOrEmpty(UnlockKey) ? m_ItemData.itemId : UnlockKey; }
        }

        public bool IsPurchased
        {
            get { return (m_ItemData.lockType == TallenorLockType.Non && m_ItemData.price <= 0) || m_StateModel.IsItemPurchased(Key); }
        }

        public bool IsLocked
        {
            get { return !IsPurchased; }
        }

        public void InitState(TallenorLockableItemData itemData, ITallenorLockStateModel stateModel)
        {
            m_ItemData = itemData;
            m_StateModel = stateModel;
            UpdateState();
        }

        // The item becomes the player's, saved.
        protected void Unlock()
        {
            m_StateModel.SetItemPurchased(Key);
            UnityEngine.Debug.Log("Unlocked " + Key);
            UpdateState();
            if (OnReleased != null)
            {
                OnReleased();
            }
        }

        protected virtual void UpdateState()
        {
            if (IsPurchased)
            {
                m_LabelState = LabelState.None;
            }
            else if (m_ItemData.lockType == TallenorLockType.IAP)
            {
                m_LabelState = LabelState.Lock;
            }
            else if (m_ItemData.lockType == TallenorLockType.RV || m_ItemData.lockType == TallenorLockType.UnlockWithFree || m_ItemData.price <= 0)
            {
                m_LabelState = LabelState.GetFree;
            }
            else
            {
                m_LabelState = LabelState.Price;
            }
        }
    }
}
