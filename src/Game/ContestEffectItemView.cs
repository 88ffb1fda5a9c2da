/*
 * Drives one special effect pack button on the contest screen and decides whether a tap picks the
 * pack or is handed to a store button. Non-Super packs start out available. Glam and Spotlights
 * then follow a cooldown timer that Update polls each frame, greying the button and showing the
 * timer and store while it runs. The Super pack has no timer and is available only once its store
 * product is bought, and a bought product also finishes any timer. Picking a pack, either directly
 * or through the release callback of the child GameButtonStateControl, stores it in the contest
 * data and dispatches signalSelectEffectPack with this button's index. Impressions and clicks are
 * logged to analytics.
 */
using UnityEngine;
using TabTale;
using ZenmeNia;
using UnityEngine.UI;
using GamePersonalUIDressLever;

namespace Game
{
    public class ContestEffectItemView : TallenorUINormalButton
    {
        /// <summary>
        /// Sent with signalSelectEffectPack to say which button was picked.
        /// </summary>
        [SerializeField] int index;
        [SerializeField] Text txtBouns;
        [SerializeField] GameObject m_ImgGreyMask;
        [SerializeField] GameObject m_Store;
        [SerializeField] GameObject m_TimeUnitCd;

        [Inject] public ContestData contestData { get; set; }
        [Inject] public GameGLDControl GldControl { get; set; }
        [Inject] public TallenorDressStateModel dressStateModel { get; set; }
        [Inject] public TallenorStoreUpdateStateSignal UpdateStoreStateSingal { get; set; }
        [Inject] public TallenorStoreControl StoreControl { get; set; }
        /// <summary>
        /// Chooses the bonus text, the timer and the store setup in Start.
        /// </summary>
        public ContestEffectPackType type;
        private GameButtonStateControl m_StateControl;
        private CCGuideManager m_GuideManager;
        private ContestStageStatus m_Status = ContestStageStatus.None;
        /// <summary>
        /// Mirrors the store's purchase state; a bought product overrides the status in OnClick,
        /// Update and the analytics label.
        /// </summary>
        private bool m_IsPurchased;
        /// <summary>
        /// Taps are ignored until OnShowFinish and again after OnHideGuide.
        /// </summary>
        private bool m_IsTouch;

        // None unless the pack has a timer: a bought product finishes this timer.
        private GameGLDTimerID m_TimerId = GameGLDTimerID.None;
        private TallenorStoreID m_StoreId;

        [Inject]
        public TallenorGlobalRecordModel globalRecordModel { get; set; }

        protected override void Awake()
        {
            base.Awake();
            // The store product that unlocks the pack depends on the build variant flag.
            m_StoreId = GameGlobalData.IsBVersion? TallenorStoreID.Vip : TallenorStoreID.Contest_Laser;
        }

        protected override void Start()
        {
            base.Start();
            if(type != ContestEffectPackType.None)
            {
                // Example: a bonus ratio of 0.25 shows as 25; the cast truncates, so 0.125 shows
                // as 12.
                var bouns = (int)(GldControl.ContestUnit.GetSpecialFXBonusRatio(type) * 100);
                txtBouns.text = string.Format(GameLocalization.Get("txt_AddbonusPrize"), bouns);
            }

            if(type != ContestEffectPackType.Super)
            {
                m_Status = ContestStageStatus.Available;
            }
            else
            {
                // Super keeps status None and needs the store control to be unlocked.
                InitStore();
            }

            // Only Glam and Spotlights have a cooldown timer; for other packs m_TimerId stays
            // None.
            if(type == ContestEffectPackType.Glam || type == ContestEffectPackType.Spotlights)
            {
                m_TimerId = m_TimeUnitCd.GetComponent<ContestGLDTimerView>().m_TimeId;
                SetTimeVisible(false);
            }

            if(type != ContestEffectPackType.None)
            {
                // Checks the purchase state once at start; later changes arrive through the store
                // update signal.
                OnUpdateStoreHandler();
            }
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            UpdateStoreStateSingal.AddListener(OnUpdateStoreHandler);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            UpdateStoreStateSingal.RemoveListener(OnUpdateStoreHandler);
        }

        public void OnShowFinish()
        {
            m_IsTouch = true;
            if(contestData.InFirstGuide)
            {
                // In the first guide the pointing hand appears 3 s after the button is shown;
                // OnHideGuide cancels the call if it has not fired yet.
                LeanTween.delayedCall(gameObject, 3f, ()=>
                {
                    m_GuideManager = CCGuideManager.Create(transform.parent);
                    m_GuideManager.ShowHandClick(transform.position);
                });
            }
            AddFlurry(false);
        }

        public void OnHideGuide()
        {
            m_IsTouch = false;
            if(m_GuideManager != null)
            {
                m_GuideManager.HideHandClick();
            }
            else
            {
                LeanTween.cancel(gameObject);
            }
        }

        protected override void OnClick()
        {
            if(m_IsTouch == false)
            {
                return;
            }

            AddFlurry(true);
            if(m_Status == ContestStageStatus.Available || m_IsPurchased == true)
            {
                contestData.CurEffectPack = type;
                contestData.signalSelectEffectPack.Dispatch(index);
            }
            else
            {
                // Otherwise the tap goes to the state control, which exists only once InitStore
                // has run, either for Super or when the cooldown UI was shown.
                if(m_StateControl != null && !m_StateControl.IsPurchased)
                {
                    m_StateControl.Work();
                }
            }
        }

        private void Update()
        {
            // Purchased, None and Super packs skip polling, so their status comes only from Start
            // and OnUpdateStoreHandler.
            if(m_IsPurchased == true || type == ContestEffectPackType.None || type == ContestEffectPackType.Super)
            {
                return;
            }

            var cd = GldControl.TimerUnit.GetTimerData(m_TimerId);
            m_Status = cd.IsTargetReached? ContestStageStatus.Available:ContestStageStatus.Cd;

            SetTimeVisible(!cd.IsTargetReached);
        }

        /// <summary>
        /// Toggles the grey mask, the store and the timer together, acting only when the mask's
        /// active state changes; without a mask nothing changes. Showing them also sets up the
        /// store once.
        /// </summary>
        private void SetTimeVisible(bool pIsShow)
        {
            if(pIsShow)
            {
                if (m_ImgGreyMask && (m_ImgGreyMask.activeSelf == false))
                {
                    m_ImgGreyMask.SetActive(true);
                    if(m_Store != null)
                    {
                        m_Store.SetActive(true);
                        InitStore();
                    }
                    if(m_TimeUnitCd != null)
                    {
                        m_TimeUnitCd.SetActive(true);
                    }
                }
            }
            else
            {
                if (m_ImgGreyMask && m_ImgGreyMask.activeSelf == true)
                {
                    m_ImgGreyMask.SetActive(false);
                    if(m_Store != null)
                    {
                        m_Store.SetActive(false);
                    }
                    if(m_TimeUnitCd != null)
                    {
                        m_TimeUnitCd.SetActive(false);
                    }
                }
            }
        }

        private void OnUpdateStoreHandler()
        {
            m_IsPurchased = StoreControl.IsPurchased(m_StoreId);
            if(m_IsPurchased == false)
            {
                return;
            }
            // A purchase makes the pack available and ends its cooldown at once.
            m_Status = ContestStageStatus.Available;
            GldControl.TimerUnit.FinishTimer(m_TimerId, true);
            SetTimeVisible(false);
        }
        
        /// <summary>
        /// Release callback set in InitStore: it ends the cooldown if the pack has one, then picks
        /// the pack just as a normal tap would.
        /// </summary>
        private void resultRVHandler()
        {
            if(m_TimerId != GameGLDTimerID.None)
            {
                GldControl.TimerUnit.FinishTimer(m_TimerId, true);
            }
            contestData.CurEffectPack = type;
            contestData.signalSelectEffectPack.Dispatch(index);
        }
        
        /// <summary>
        /// Runs at most once, since m_StateControl is kept; it needs a GameButtonStateControl among
        /// the children.
        /// </summary>
        private void InitStore()
        {
            if(m_StateControl != null)
            {
                return;
            }

            // The lock data names the pack by its type, links the store product, and uses the RV
            // lock type at price 0.
            var productItemData = new TallenorLockableItemData()
            {
                itemId = string.Format("Contest_EffectPack_{0}", type.ToString()),
                storeProductId = m_StoreId,
                price = 0,
                lockType = TallenorLockType.RV,
            };
            var stateModel = new LeverStateModel();
            stateModel.ClearTempUnlockFlags();
            m_StateControl = GetComponentInChildren<GameButtonStateControl>();
            m_StateControl.InitState(
                productItemData,
                stateModel
            );
            m_StateControl.OnReleased = resultRVHandler;
        }

        private void AddFlurry(bool pIsClick)
        {
            // The result follows an order: a purchase beats Super's disabled result, which beats
            // the timer status; a None status leaves the result empty. An example label is
            // Catwalk_Glam_time_locked.
            string result = string.Empty;
            if(m_Status == ContestStageStatus.Available)
            {
                result = "avaiable";
            }
            else if(m_Status == ContestStageStatus.Cd)
            {
                result = "time_locked";
            }
            if(type == ContestEffectPackType.Super)
            {
                result = "disabled";
            }
            if(StoreControl.IsPurchased(m_StoreId))
            {
                result = "avaiable";
            }

            string catalog = contestData.IsSelectCapture? "PhotoShoot" : "Catwalk";
            string eventName = pIsClick? "Contest_SpecialEffects_Clicked" : "Contest_SpecialEffects_Impression";
            
            TallenorFlurry.LogEvent(eventName, "Pack", catalog + "_" + type + "_" + result);
        }
    }
}
