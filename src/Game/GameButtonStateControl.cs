/*
 * Shows one label for a lockable item's state and unlocks the item by that state's route. Work
 * branches on m_LabelState, which comes from the base class. Each route that succeeds ends in
 * Unlock, and a failed check (too few coins, no video ready, product not bought) does nothing. The
 * video route is asynchronous: Work subscribes OnRewardedAdResult before it sends the request, and
 * the handler unsubscribes itself on the first result for this item's Key.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
    // An item button's lock label (price, free or lock), which works the unlock: coins when the player has enough (debited
    // and saved), a free item at once, a rewarded video when one is ready and watched to the end, a store item when its
    // product is bought.
    public class GameButtonStateControl : TallenorLockableStateControl
    {
        [SerializeField]
        private GameObject m_PriceLabel;
        [SerializeField]
        private Text m_PriceText;
        [SerializeField]
        private GameObject m_FreeLabel;
        [SerializeField]
        private GameObject m_LockLabel;

        [Inject]
        public GameGLDControl gldControl { get; set; }
        [Inject]
        public TallenorStoreControl storeControl { get; set; }
        [Inject]
        public GoldUpdateSignal goldUpdateSignal { get; set; }
        [Inject]
        public RequestRewardedAdsSignal requestRewardedAdsSignal { get; set; }
        [Inject]
        public RewardedAdResultSignal rewardedAdResultSignal { get; set; }

        public string FlurryKey
        {
            get { return m_ItemData.flurryKey; }
        }

        public void Work()
        {
            switch (m_LabelState)
            {
                case LabelState.Price:
                    if (gldControl.RoleProfileUnit.IsMainRoleCurrencySufficient(m_ItemData.price))
                    {
                        // The debit passes the negated price, and the signal gets the same
                        // negative amount; for example, a price of 50 debits -50 and dispatches
                        // -50.
                        gldControl.RoleProfileUnit.IncreaseMainRoleCurrency(-m_ItemData.price, true, "unlock " + Key);
                        goldUpdateSignal.Dispatch(-m_ItemData.price, false);
                        Unlock();
                    }
                    break;
                case LabelState.GetFree:
                    // GetFree covers both plain free items and RV items, and only RV items go
                    // through a video.
                    if (m_ItemData.lockType != TallenorLockType.RV)
                    {
                        Unlock();
                    }
                    else if (TallenorMainController.AdsControl.RVReady)
                    {
                        // Subscribing before the dispatch catches a result that is raised during
                        // the dispatch itself.
                        rewardedAdResultSignal.AddListener(OnRewardedAdResult);
                        requestRewardedAdsSignal.Dispatch(new GameElementData(GameElementType.State, Key, 0));
                    }
                    break;
                case LabelState.Lock:
                    if (storeControl.IsPurchased(m_ItemData.storeProductId))
                    {
                        Unlock();
                    }
                    break;
            }
        }

        protected override void RemoveListeners()
        {
            // Drops any pending video subscription when the listeners are removed, so a later
            // result no longer reaches this object.
            rewardedAdResultSignal.RemoveListener(OnRewardedAdResult);
            base.RemoveListeners();
        }

        private void OnRewardedAdResult(bool watched, GameElementData data)
        {
            // The result signal is shared by all items, so results for other keys are ignored and
            // the subscription is kept.
            if (data.key != Key)
            {
                return;
            }
            rewardedAdResultSignal.RemoveListener(OnRewardedAdResult);
            // A video that was not watched still unsubscribes, so the next tap must request a new
            // video.
            if (watched)
            {
                Unlock();
            }
        }

        protected override void UpdateState()
        {
            // Runs the base update first, then shows at most one label, the one matching
            // m_LabelState. The price text is written even while its label is hidden.
            base.UpdateState();
            m_PriceLabel.SetActive(m_LabelState == LabelState.Price);
            m_PriceText.text = m_ItemData.price.ToString();
            m_FreeLabel.SetActive(m_LabelState == LabelState.GetFree);
            m_LockLabel.SetActive(m_LabelState == LabelState.Lock);
        }
    }
}
