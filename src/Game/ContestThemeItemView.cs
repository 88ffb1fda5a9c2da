/*
 * Drives one selectable contest theme card: it fills the card from the theme picked for its
 * contest type and decides each frame whether the theme is open or still locked behind a
 * countdown. Start resolves the theme and calls OnUpdateStore once, and Update then polls the
 * timer for paid types that are not yet bought. OnUpdateStoreHandler reacts to store changes and
 * reuses the same purchase check. While the card is locked, a grey mask shows the countdown and a
 * lock control. That control either sells a product or calls resultRVHandler, which finishes the
 * timer and selects the theme. OnShowFinish must run before the Vip card can pulse.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;
using System;

namespace Game
{
    public class ContestThemeItemView : TallenorUINormalButton
    {
        public GameGLDContestType GldType;

        [Inject]
        public ContestData contestData { set; get; }

        [Inject]
        public GameGLDControl GldControl { set; get; }

        [Inject]
        public TallenorDressStateModel dressStateModel { set; get; }


        [Inject]
        public TallenorStoreUpdateStateSignal UpdateStoreStateSingal { set; get; }

        [Inject]
        public TallenorStoreControl StoreControl { set; get; }

        [Inject]
        public TallenorPopupClosedSignal popupClosedSignal { set; get; }


        [SerializeField]
        private GameObject m_ImgGreyMask;

        [SerializeField]
        private GameObject m_Store;

        [SerializeField]
        private GameObject m_TimeUnitCd;


        [SerializeField]
        private Image m_Content;

        [SerializeField]
        private Text m_TxtRewardGold;

        [SerializeField]
        private Text m_TxtName;

        [SerializeField]
        private GameObject m_GuideMask;

        [SerializeField]
        private GameObject m_BgCapture;

        [SerializeField]
        private GameObject m_BgCatwalk;


        private GameButtonStateControl m_StateControl;
        private CCGuideManager m_GuideManager;
        /// <summary>
        /// Stays None until Start runs, so OnUpdateStore can tell the initial check apart from a
        /// later store update.
        /// </summary>
        private ContestStageStatus m_Status = ContestStageStatus.None;
        private bool m_IsPurchased;
        private bool m_IsShowFinished;
        private TallenorStoreID m_StoreId;
        private ContestThemeInfo m_Info;
        /// <summary>
        /// Guards the tween so the per-frame calls from Update do not restart the pulse every
        /// frame.
        /// </summary>
        private bool m_IsScaling;

        protected override void Awake()
        {
            base.Awake();
            // The product that unlocks paid themes depends on the global version flag, and the
            // same id is later handed to the lock control in InitStore.
            m_StoreId = GameGlobalData.IsBVersion ? TallenorStoreID.ItemBundle1_1 : TallenorStoreID.Contest_Theme_Vip;
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            UpdateStoreStateSingal.AddListener(OnUpdateStoreHandler);
            popupClosedSignal.AddListener(OnPopupCloseHandler);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            UpdateStoreStateSingal.RemoveListener(OnUpdateStoreHandler);
            popupClosedSignal.RemoveListener(OnPopupCloseHandler);
        }

        public void OnShowFinish()
        {
            m_IsShowFinished = true;
            // The hand pointer appears for the Vip card only when exactly one contest mini game
            // has been finished, and for the Free card during the first guide.
            int count = GldControl.MiniGameUnit.GetMiniGameFinishCount(GameGLDMiniGameType.Contest);
            if ((count == 1 && GldType == GameGLDContestType.Vip) ||
                (contestData.InFirstGuide && GldType == GameGLDContestType.Free))
            {
                m_GuideManager = CCGuideManager.Create(transform.parent);
                m_GuideManager.ShowHandClick(transform.position);
            }
        }

        protected override void Start()
        {
            base.Start();
            m_GuideMask.SetActive(false);
            if (contestData.InFirstGuide && GldType == GameGLDContestType.Free)
            {
                m_GuideMask.SetActive(true);
                // The guide mask is reparented under the card's parent instead of staying a child
                // of the card.
                ZenmeNia.TallenorLoad.SetParent(m_GuideMask, transform.parent, ZenmeNia.TallenorLoad.TransStayOption.Non);
            }
            // The theme shown depends on the saved theme id for this card's contest type, not on
            // anything set in the inspector.
            ContestThemeId id = contestData.contestSaveData.GetThemeIdByGldType(GldType);
            m_Info = contestData.GetThemeInfoById(id);
            bool isCapture = m_Info.ModelType == ContestThemeModelType.Capture;
            m_BgCapture.SetActive(isCapture);
            m_BgCatwalk.SetActive(!isCapture);
            // Every card starts as Available, and for unpurchased paid types Update overrides this
            // on the next frame if the timer is still running.
            m_Status = ContestStageStatus.Available;

            SetTimeVisible(false);
            m_Content.sprite = Resources.Load<Sprite>(m_Info.previewImgPath);
            m_Content.SetNativeSize();
            m_TxtName.text = m_Info.titleName;
            // Points the countdown view at this type's timer, so the text it shows matches the
            // timer that Update polls.
            m_TimeUnitCd.GetComponent<ContestGLDTimerView>().m_TimeId = contestData.GetTimerIdByGldType(GldType);
            int reward = GldControl.ContestUnit.GetContestBasicRewardCoinNum(GldType);
            // N0 adds group separators with no decimals, so a reward of 12345 shows as "+12,345"
            // under a culture that uses commas.
            m_TxtRewardGold.text = "+" + string.Format("{0:N0}", reward);

            // Passing true skips the unlock analytics, so a product bought earlier is not logged
            // again every time the card starts.
            OnUpdateStore(true);
            if (m_IsPurchased)
            {
                UpdateLoopPingpong(true);
            }
        }

        [Inject]
        public TallenorGlobalRecordModel globalRecordModel { get; set; }

        private void OnUpdateStoreHandler()
        {
            // Free cards ignore store updates, because they never have a purchase lock.
            if (GldType == GameGLDContestType.Free)
            {
                return;
            }
            OnUpdateStore(false);
        }

        private void OnUpdateStore(bool pIsStart)
        {
            // A purchase unlocks the card whatever its timer says: the mask is hidden and the
            // timer is forced to finish.
            m_IsPurchased = StoreControl.IsPurchased(m_StoreId);
            if (!m_IsPurchased)
            {
                return;
            }
            // The purchase_unlock event is only sent for a purchase that happens while the card is
            // already running, meaning Start has set the status and this call did not come from
            // Start.
            if (m_Status != ContestStageStatus.None && !pIsStart)
            {
                string nameMode = (m_Info.ModelType == ContestThemeModelType.Capture) ? "PhotoShoot" : "Catwalk";
                string flurryName = nameMode + "_" + m_Info.flurryName;

                if (GldType == GameGLDContestType.Vip)
                {
                    TallenorFlurry.LogEvent("Contest_Event_A_Available", flurryName, "purchase_unlock");
                }
                else
                {
                    TallenorFlurry.LogEvent("Contest_Event_B_Available", flurryName, "purchase_unlock");
                }
            }

            SetTimeVisible(false);
            m_Status = ContestStageStatus.Available;
            GldControl.TimerUnit.FinishTimer(contestData.GetTimerIdByGldType(GldType), true);
            if (GldType == GameGLDContestType.Vip)
            {
                UpdateLoopPingpong(true);
            }
        }

        void Update()
        {
            // Once the card is purchased, and for Free cards always, polling stops and the status
            // set elsewhere stays as it was.
            if (m_IsPurchased || GldType == GameGLDContestType.Free)
            {
                return;
            }
            ITallenorTimerData timerData = GldControl.TimerUnit.GetTimerData(contestData.GetTimerIdByGldType(GldType));
            // Example: a Vip timer with 10 minutes left gives Locked, which stops the pulse and
            // shows the mask; once the target is reached the status becomes Available and the
            // pulse starts.
            m_Status = (!timerData.IsTargetReached) ? ContestStageStatus.Locked : ContestStageStatus.Available;
            if (GldType == GameGLDContestType.Vip)
            {
                UpdateLoopPingpong(m_Status == ContestStageStatus.Available);
            }
            SetTimeVisible(!timerData.IsTargetReached);
        }

        private void SetTimeVisible(bool pIsShow)
        {
            if (pIsShow)
            {
                // Acting only when the mask's active state changes keeps the per-frame calls from
                // Update cheap, and it means InitStore runs when the mask is shown.
                if (m_ImgGreyMask && !m_ImgGreyMask.activeSelf)
                {
                    m_ImgGreyMask.SetActive(true);
                    if (m_Store != null)
                    {
                        m_Store.SetActive(true);
                        InitStore();
                    }
                    if (m_TimeUnitCd != null)
                    {
                        m_TimeUnitCd.SetActive(true);
                    }
                }
            }
            else
            {
                if (m_ImgGreyMask && m_ImgGreyMask.activeSelf)
                {
                    m_ImgGreyMask.SetActive(false);
                    if (m_Store != null)
                    {
                        m_Store.SetActive(false);
                    }
                    if (m_TimeUnitCd != null)
                    {
                        m_TimeUnitCd.SetActive(false);
                    }
                }
            }
        }

        protected override void OnClick()
        {
            AddFlurrySelected();
            // An available theme is selected through contestData and its signal; a locked one
            // passes the click to the lock control, which only exists once the mask has been
            // shown.
            if (m_Status == ContestStageStatus.Available)
            {
                contestData.CurThemeInfo = m_Info;
                contestData.CurGldType = GldType;
                contestData.signalSelectTheme.Dispatch();
                if (m_GuideManager != null)
                {
                    m_GuideManager.HideHandClick();
                }
            }
            else if ((null != m_StateControl) && (m_StateControl.IsPurchased == false))
            {
                m_StateControl.Work();
            }
        }

        void resultRVHandler()
        {
            // Runs when the lock control reports a release. It logs how long was left, forces the
            // timer to finish and selects the theme right away, without waiting for Update to
            // notice.
            GameGLDTimerID timerId = contestData.GetTimerIdByGldType(GldType);
            ITallenorTimerData timerData = GldControl.TimerUnit.GetTimerData(timerId);

            // Time left is measured to local now. For example, 1h 20min left logs "1h 20min", 26h
            // 5min left "26h 5min", and 4 min 30 s left logs "4m 30sec".
            TimeSpan time = timerData.TargetTime - System.DateTime.Now;
            var timeLeft = time.TotalHours >= 1 ? $"{(int)time.TotalHours}h {time.Minutes}min" : $"{time.Minutes}m {time.Seconds}sec";

            TallenorFlurry.LogEvent("Contest_Event_B_Time_to_Open_Shortened", "time_left", timeLeft);
            string nameMode = (m_Info.ModelType == ContestThemeModelType.Capture) ? "PhotoShoot" : "Catwalk";
            string flurryName = nameMode + "_" + m_Info.flurryName;

            TallenorFlurry.LogEvent("Contest_Event_B_Available", flurryName, "rv");

            GldControl.TimerUnit.FinishTimer(timerId, true);
            contestData.CurThemeInfo = m_Info;
            contestData.CurGldType = GldType;
            contestData.signalSelectTheme.Dispatch();
        }

        private void UpdateLoopPingpong(bool pIsPlay)
        {
            // Only the Vip card pulses, and only after OnShowFinish has run. A call made from
            // Start before that does nothing.
            if (GldType != GameGLDContestType.Vip || !m_IsShowFinished)
            {
                return;
            }
            // No pulse is shown during the first guide, while the hand pointer is on screen.
            if (contestData.InFirstGuide)
            {
                return;
            }
            if (pIsPlay)
            {
                if (!m_IsScaling)
                {
                    m_IsScaling = true;
                    LeanTween.cancel(gameObject);
                    // Example: the card grows to 1.05 over 0.5 s, then after a 0.5 s delay it
                    // swings between 1.05 and 0.95 over 1 s each way, with no end.
                    LeanTween.scale(gameObject, Vector3.one * 1.05f, 1.0f / 2);
                    LeanTween.scale(gameObject, Vector3.one * 0.95f, 1.0f / 2 * 2).setLoopPingPong().setDelay(0.5f);
                }
            }
            else
            {
                if (m_IsScaling)
                {
                    m_IsScaling = false;
                    LeanTween.cancel(gameObject);
                }
            }
        }

        protected void OnPopupCloseHandler(string pKey)
        {
            // The hand pointer is shown again after the popup keyed "PanelBonus" closes, but only
            // if a guide was created in OnShowFinish.
            if (pKey == "PanelBonus")
            {
                if (m_GuideManager != null)
                {
                    m_GuideManager.ShowHandClick(transform.position);
                }
            }
        }

        /// <summary>
        /// 初始化工作状态
        /// </summary>
        private void InitStore()
        {
            // The lock control is set up only once, and later showings of the mask reuse it.
            if (null != m_StateControl)
            {
                return;
            }

            TallenorLockableItemData lockData = new TallenorLockableItemData();
            // Example: a NormalOne card gets the item id "Contest_Theme_NormalOne".
            lockData.itemId = string.Format("Contest_Theme_{0}", GldType.ToString());
            lockData.storeProductId = m_StoreId;
            lockData.price = 0;
            // Vip cards are unlocked through the store product, while the other locked types use
            // the RV lock type, whose release calls resultRVHandler.
            if (GldType == GameGLDContestType.Vip)
            {
                lockData.lockType = TallenorLockType.IAP;
            }
            else
            {
                lockData.lockType = TallenorLockType.RV;
            }

            var dressState = new GamePersonalUIDressLever.LeverStateModel();
            // A fresh lever state model with its temporary unlock flags cleared is used as the
            // lock state, so no earlier temporary unlock carries over to this card.
            dressState.ClearTempUnlockFlags();

            m_StateControl = GetComponentInChildren<GameButtonStateControl>();
            m_StateControl.InitState(lockData, (ITallenorLockStateModel)dressState);
            m_StateControl.OnReleased = resultRVHandler;
        }

        public void OnFinish()
        {
            // Clears handleClick and destroys the guide object, so the pointer cannot be shown
            // again after the contest flow ends.
            handleClick = false;
            if (m_GuideManager != null)
            {
                m_GuideManager.HideHandClick();
                Destroy(m_GuideManager.gameObject);
                m_GuideManager = null;
            }
        }

        private void AddFlurrySelected()
        {
            string state = string.Empty;
            // Free is always logged as available. The other types are labelled from their own
            // timer, even if the product has been bought.
            if (GldType == GameGLDContestType.Free)
            {
                state = "available";
            }
            else
            {
                ITallenorTimerData timerData;
                if (GldType == GameGLDContestType.NormalOne)
                {
                    timerData = GldControl.TimerUnit.GetTimerData(GameGLDTimerID.ContestNormalOne);
                    state = timerData.IsTargetReached ? "available" : "time_locked";
                }
                else if (GldType == GameGLDContestType.NormalTwo)
                {
                    timerData = GldControl.TimerUnit.GetTimerData(GameGLDTimerID.ContestNormalTwo);
                    state = timerData.IsTargetReached ? "available" : "time_locked";
                }
                else if (GldType == GameGLDContestType.Vip)
                {
                    timerData = GldControl.TimerUnit.GetTimerData(GameGLDTimerID.ContestVip);
                    state = timerData.IsTargetReached ? "available" : "time_locked";
                }
            }
            string nameMode = (m_Info.ModelType == ContestThemeModelType.Capture) ? "PhotoShoot" : "Catwalk";

            // Example: a catwalk theme whose analytics name is X, on a NormalOne card whose timer
            // is still running, logs "Catwalk_X_time_locked". A type not matched above leaves the
            // state empty, and the name then ends in an underscore.
            TallenorFlurry.LogEvent("Contest_Event_Selected", "Event", nameMode + "_" + m_Info.flurryName + "_" + state);
        }
    }
}
