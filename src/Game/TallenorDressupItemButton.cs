/*
 * Shows one dressup item in a scrollable list and turns clicks into wearing, removing or unlocking
 * that item on the current role. Create instantiates the prefab and stores the analytics prefix
 * and bubble flag, then InitInfo and Init load the icon, set the selection mark, build the lock
 * state and show the new flag. Init reads injected properties, so those must be set before Create
 * calls InitInfo. OnClick sends bubble (stylist suggestion) buttons either to the state control's
 * unlock or to bubbleAction, and sends normal buttons to OnRealClick. When a wear or remove
 * finishes, dressupItemBtnClickSignal tells every listening button to refresh its own selection
 * mark from the role's dressed state.
 */
using System.Collections.Generic;
using ZenmeNia;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Game
{
    public class TallenorDressupItemButton : TallenorScrollDragButton
    {
        /// <summary>
        /// m_Select's active state mirrors whether the current role wears this item, and
        /// OnRealClick reads it to choose between adding and removing.
        /// </summary>
        [SerializeField]
        private Image m_Icon;
        [SerializeField]
        private Image m_Select;
        /// <summary>
        /// A bubble button ignores drag events and goes through the bubble branch of OnClick.
        /// </summary>
        [HideInInspector]
        public bool isBubble = false;
        [HideInInspector]
        public int price = 0;
        /// <summary>
        /// OnClick invokes this for a bubble button that needs no unlock step: it has no state
        /// control, is already purchased, or has a Price label and enough currency.
        /// </summary>
        public Action<TallenorDressupItemButton> bubbleAction;
        protected TallenorRoleDressItemHolder m_DressItemData;
        protected GameButtonStateControl m_ButtonState;
        /// <summary>
        /// Set true only in OnClick, when a bubble's GetFree unlock starts; nothing here resets it.
        /// </summary>
        public bool PlayFreeEffect = false;
        /// <summary>
        /// Set by Create and combined with the item's order into the analytics key built in
        /// InitStateControl.
        /// </summary>
        private string m_FlurryKeyPrefix = string.Empty;

        //Inject 
        [Inject]
        public GoldUpdateSignal mGoldUpdateSignal { get; set; }
        [Inject]
        public GameGLDControl gldControl { get; set; }
        [Inject]
        public TallenorRoleControl roleControl { get; set; }
        [Inject]
        public TallenorDressupItemBtnClickSignal dressupItemBtnClickSignal { get; set; }
        [Inject]
        public GameGlobalData GlobalData { get; set; }

        public TallenorRoleDressItemHolder DressupItemData
        {
            get { return m_DressItemData; }
        }

        /// <summary>
        /// The prefix and isBubble must be assigned before InitInfo, because InitStateControl reads
        /// both when it builds the lock data.
        /// </summary>
        public static TallenorDressupItemButton Create(string prefabsPath, TallenorRoleDressItemHolder item, UnityEngine.Transform parent, string flurryKeyPrefix, bool isBubble = false)
        {
            var button = TallenorLoad.Instantiate<TallenorDressupItemButton>(prefabsPath, parent);
            button.m_FlurryKeyPrefix = flurryKeyPrefix;
            button.isBubble = isBubble;
            button.InitInfo(item);
            return button;
        }

        /// <summary>
        /// The GameObject name becomes the item id, which OnRealClick later passes to ChooseItem.
        /// </summary>
        protected void InitInfo(TallenorRoleDressItemHolder item)
        {
            m_DressItemData = item;
            this.name = item.id;
            this.price = item.price;
            Init();
        }

        protected void Init()
        {
            m_DressItemData.LinkedDressItemHolder.LoadIconImage(m_Icon, false);
            ChangeStatus();
            InitStateControl();
            InitNewFlag();
        }
         [Inject]
        public TallenorDressStateModel dressStateModel { get; set; }
        public GameButtonStateControl ButtonState
        {
            get { return m_ButtonState; }
        }
        /// <summary>
        /// With no GameButtonStateControl child, m_ButtonState stays null and the click code treats
        /// the item as freely wearable.
        /// </summary>
        private void InitStateControl()
        {
            m_ButtonState = this.GetComponentInChildren<GameButtonStateControl>();
            if (m_ButtonState == null)
            {
                return;
            }
            TallenorLockableItemData itemData;
            // In the B version, a bubble item whose category is locked for the current scene
            // unlocks with coins, and every other item uses rewarded video. UnlockKey is set to
            // the category id.
            if (GameGlobalData.IsBVersion)
            {
                var categoryId = m_DressItemData.LinkedDressItemHolder.ParentHolder.id;
                bool isAddNewCateToShop = GlobalData.IsLockCategory(GlobalData.CurSceneID, categoryId);
                // The D3 format pads to three digits, and order + 1 makes the number one-based.
                // For example, prefix "dress" with order 4 gives "dress_005".
                itemData = new TallenorLockableItemData()
                {
                    itemId = m_DressItemData.id,
                    storeProductId = TallenorStoreID.NoAds,
                    price = m_DressItemData.price,
                    lockType = isBubble && isAddNewCateToShop ? TallenorLockType.Coins : TallenorLockType.RV,//气泡解锁只花钱
                    flurryKey = string.Format("{0}_{1:D3}", m_FlurryKeyPrefix, m_DressItemData.order + 1),
                };

                m_ButtonState.UnlockKey = categoryId;
            }
            else
            {
                // Outside the B version, the item keeps its own lockType and uses the AllItems
                // store product.
                itemData = new TallenorLockableItemData()
                {
                    itemId = m_DressItemData.id,
                    storeProductId = TallenorStoreID.AllItems,
                    price = m_DressItemData.price,
                    lockType = m_DressItemData.lockType,
                    flurryKey = string.Format("{0}_{1:D3}", m_FlurryKeyPrefix, m_DressItemData.order + 1),
                };
            }

            // Releasing the state control runs OnClick, so the whole click path starts from the
            // state control.
            m_ButtonState.InitState(itemData, dressStateModel);
            m_ButtonState.OnReleased = OnClick; 
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            // Every item button subscribes to the same signal, so a click on one button refreshes
            // all of them.
            dressupItemBtnClickSignal.AddListener(OnDressupItemBtnClick);
        }

        protected override void RemoveListeners()
        {
            dressupItemBtnClickSignal.RemoveListener(OnDressupItemBtnClick);
            base.RemoveListeners();
        }

        /// <summary>
        /// The dispatched button is ignored; each listener checks only its own item. Every listener
        /// whose item is worn marks the Dressup styling scene completed, so this call can run
        /// several times per click.
        /// </summary>
        private void OnDressupItemBtnClick(TallenorDressupItemButton button)
        {
            

            if (roleControl.CurRole.Dress.ItemIsDressed(m_DressItemData.id))
            {
                gldControl.SceneUnit.SetStylingSceneCompleted(GameGLDStylingSceneType.Dressup, true, true);

            }
            ChangeStatus();
        }

        private void ChangeStatus()
        {
            if (roleControl.CurRole.Dress.ItemIsDressed(m_DressItemData.id))
            {
                m_Select.gameObject.SetActive(true);
            }
            else
            {
                m_Select.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Skips OnClick's bubble branch and goes straight to OnRealClick, then logs a guide event
        /// if the first-time flow is active.
        /// </summary>
        public void OnBubbleClick()
        {
            OnRealClick();
            if(TallenorDressupData.isInGuide){
                TallenorFlurry.LogEvent("FirstTimeFlow_9a_Stylist_Suggestion_Clicked");
            }
        }
        protected override void OnClick()
        {
            if (isBubble)
            {
                AdviceContorl.m_AdviceControl.Flurry_StylistSuggestionClicked();
                if (m_ButtonState != null && !m_ButtonState.IsPurchased)
                {
                    // A bubble with a Price label and enough currency gets Baffle(true, 3). None
                    // of the conditions below holds for that case, so it falls through to
                    // bubbleAction without calling Work.
                    if (m_ButtonState.m_LabelState == TallenorLockableStateControl.LabelState.Price &&
                        gldControl.RoleProfileUnit.IsMainRoleCurrencySufficient(m_DressItemData.price))
                    {
                        AdviceContorl.m_AdviceControl.Baffle(true, 3);
                    }                                                
                    // A free, locked or unaffordable item is left to the state control's Work, and
                    // the method returns before bubbleAction.
                    if (
                        m_ButtonState.m_LabelState == TallenorLockableStateControl.LabelState.GetFree ||
                        m_ButtonState.m_LabelState == TallenorLockableStateControl.LabelState.Lock ||
                        !gldControl.RoleProfileUnit.IsMainRoleCurrencySufficient(m_DressItemData.price))
                    {
                        m_ButtonState.Work();
                        if (m_ButtonState.m_LabelState == TallenorLockableStateControl.LabelState.GetFree)
                        {
                            PlayFreeEffect = true;
                        }
                        return;
                    }
                }
            }

            if (isBubble)
            {
                AdviceContorl.OperatorItem();
                if (bubbleAction != null)
                {
                    bubbleAction(this);
                }
                return;
            }
            // Only non-bubble clicks reach this point.
            if(TallenorDressupData.isInGuide){
                TallenorFlurry.LogEvent("FirstTimeFlow_8_DU_Item_Clicked");
            }
            OnRealClick();
        }

        /// <summary>
        /// True at start and after each wear or remove, and set false after Work on an unpurchased
        /// item. As a result, AdviceControl.State is updated only on the first click after a
        /// toggle. Example: the first click on a locked item sets State to Lock, and further clicks
        /// leave it unchanged.
        /// </summary>
        private bool justOne = true;
        private void OnRealClick()
        {
            AdviceContorl.m_AdviceControl?.Baffle(false, 3);
            // A button without a state control has no lock, so it reports no label.
            TallenorLockableStateControl.LabelState labelState = m_ButtonState != null ? m_ButtonState.m_LabelState : TallenorLockableStateControl.LabelState.None;
            if (justOne)
            {
                AdviceContorl.m_AdviceControl?.State = labelState;
            }
            if (AdviceContorl.m_AdviceControl != null)
            {
                AdviceContorl.m_AdviceControl.ChooseItem(this.name, labelState);
            }
            // The label is read again after Work, so the Baffle calls below depend on the state
            // that Work leaves behind.
            if (m_ButtonState != null && !m_ButtonState.IsPurchased)
            {
                m_ButtonState.Work();
                justOne = false;
                if (m_ButtonState.m_LabelState == TallenorLockableStateControl.LabelState.GetFree)
                {
                    AdviceContorl.m_AdviceControl?.Baffle(true, 1);
                }
                if (m_ButtonState.m_LabelState == TallenorLockableStateControl.LabelState.Price &&
                        gldControl.RoleProfileUnit.IsMainRoleCurrencySufficient(m_DressItemData.price))
                {
                    AdviceContorl.m_AdviceControl?.Baffle(true, 1);
                }
            }
            else
            {
                AdviceContorl.m_AdviceControl?.Baffle(false, 1);
                TallenorAudio.PlaySound(TallenorAudioID.Button_Click_03);
                // ChangeStatus keeps m_Select active exactly when the item is worn, so an inactive
                // mark means add. activeInHierarchy is also false while any parent is inactive.
                if (!m_Select.gameObject.activeInHierarchy)
                {
                    // The signal is dispatched from the completion callback, so listeners see the
                    // updated dressed state.
                    roleControl.CurRole.Dress.AddDressItem(m_DressItemData.id, modelSet =>
                    {
                        dressupItemBtnClickSignal.Dispatch(this);
                    });
                    PlayEffect(m_DressItemData.id);
                    // "racelet" matches ids containing either "Bracelet" or "bracelet". A
                    // GameDressupSceneManage ancestor is required. FindAll returns a new list, so
                    // removing entries from Nails inside ForEach does not change the list being
                    // iterated.
                    if (m_DressItemData.id.Contains("racelet"))
                    {
                        GetComponentInParent<GameDressupSceneManage>().Nails.FindAll(nail => nail.category == NailCategory.Bracelets).ForEach(item =>
                        {
                            if (item.category == NailCategory.Bracelets)
                            {
                                Destroy(item.gameObject);
                                GetComponentInParent<GameDressupSceneManage>().Nails.Remove(item);
                            }
                        });
                    }

                    //Check conflict with personal stickers
                    ProcessConfilctWithPersonalProp();
                    //Check if this item is a reward from dressup contest
                    UpdateStylingItemContestPlaceChanceState(m_DressItemData.lockType);
                    //Check if the items is a reward, then make the "new" flag disappears
                    CancelNewFlag();
                }
                else
                {
                    roleControl.CurRole.Dress.RemoveDressItem(m_DressItemData.id, () =>
                    {
                        dressupItemBtnClickSignal.Dispatch(this);
                    });
                }
                justOne = true;
            }
        }


        //Dressup item effects by category 
        private void PlayEffect(string id)
        {
            // Later matches overwrite earlier ones, so the last match wins. For example, an id
            // containing both "top" and "necklace" gets Particle_accessories. Socks reuse the
            // bottom particle, and a plain dress id gets no category particle.
            string particleName = string.Empty;
            if (id.Contains("top"))
            {
                particleName = "Particle_top";
            }
            if (id.Contains("bottom"))
            {
                particleName = "particle_bottom";
            }
            if (id.Contains("sock"))
            {
                particleName = "particle_bottom";
            }
            if (id.Contains("shoe"))
            {
                particleName = "Particle_shoes";
            }
            if (id.Contains("necklace") || id.Contains("earring") || id.Contains("glasses"))
            {
                particleName = "Particle_accessories";
            }
            var dressModelSet = roleControl.CurRole.Dress.GetDressItem(id);
            // The body runs once per renderer. A worn item with three renderers gets three suit
            // particles (for top, bottom or dress ids), three unparented category particles and
            // three click sounds.
            dressModelSet.ItemRenderers.ForEach(smr =>
            {
                if (id.Contains("bottom") || id.Contains("top") || id.Contains("dress"))
                {
                    TallenorLoad.Instantiate("Particle_suit", smr.transform);
                }
                if (particleName != string.Empty)
                {
                    GameObject.Instantiate(Resources.Load(particleName));
                }
                TallenorAudio.PlaySound(TallenorAudioID.Button_Click_07);
            });
            // When SetFashionDesignerAchievements reports an unlock, its score is sent through the
            // gold update signal.
            int unlockScore;
            if (GameCenterData.Instance.SetFashionDesignerAchievements(id, out unlockScore))
            {
                mGoldUpdateSignal.Dispatch(unlockScore, false);
            }
        }

        //Sticker/Prop conflict check when a dressup item is worn
        [Inject]
        public TallenorAssetControl assetControl { get; set; }
        /// <summary>
        /// Clears the role's current prop when the newly worn item conflicts with it on a cover
        /// layer. The method returns early when there is no prop, either prop id is empty, or the
        /// prop's item is not in the config.
        /// </summary>
        private void ProcessConfilctWithPersonalProp()
        {
            GameGLDRolePropData propData = gldControl.RoleProfileUnit.CurrPropData;
            if (propData == null || string.IsNullOrEmpty(propData.PropId) || string.IsNullOrEmpty(propData.PropItemId))
            {
                return;
            }
            var propDressItemHolder = assetControl.ConfigHolder.GetItemHolder(propData.PropItemId);
            if (propDressItemHolder == null)
            {
                return;
            }
            if (m_DressItemData.LinkedDressItemHolder.IsCoverLayerConflicted(propDressItemHolder))
            {
                gldControl.RoleProfileUnit.CurrPropData = null;
            }
        }

        /// <summary>
        /// RV and IAP items also mark their own contest chance type; every worn item marks
        /// ChangeStylingItem.
        /// </summary>
        private void UpdateStylingItemContestPlaceChanceState(TallenorLockType lockType)
        {
            switch(lockType)
            {
                case TallenorLockType.RV:
                    gldControl.StateUnit.UpdateContestPlaceChanceState(GameGLDContestPlaceChanceType.UsingRV, true);
                    break;
                
                case TallenorLockType.IAP:
                    gldControl.StateUnit.UpdateContestPlaceChanceState(GameGLDContestPlaceChanceType.UsingIAP, true);
                    break;
            }
            gldControl.StateUnit.UpdateContestPlaceChanceState(GameGLDContestPlaceChanceType.ChangeStylingItem, true);
        }

        //NEW flag
        [SerializeField]
        private GameObject m_NewFlagGo;
        /// <summary>
        /// The state unit decides whether the flag shows. CancelNewFlag removes the entry there as
        /// well, so the flag stays hidden the next time Init runs.
        /// </summary>
        private void InitNewFlag()
        {
            m_NewFlagGo.SetActive(gldControl.StateUnit.IsNewRewardDressItem(m_DressItemData.id));
        }

        private void CancelNewFlag()
        {
            gldControl.StateUnit.RemoveNewRewardDressItem(m_DressItemData.id);
            m_NewFlagGo.SetActive(false);
        }

        /// <summary>
        /// Bubble buttons never reach the base drag handlers, so they cannot be dragged.
        /// </summary>
        protected override void OnCCDragStart(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (isBubble) return;
            base.OnCCDragStart(eventData);
        }
        protected override void OnCCDragMove(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (isBubble) return;
            base.OnCCDragMove(eventData);
        }
        protected override void OnCCDragEnd(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (isBubble) return;
            base.OnCCDragEnd(eventData);
        }
    }
}
