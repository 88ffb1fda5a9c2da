/*
 * Runs the daily bonus popup. On start it fills the shared reward-type list and reads whether the
 * first-time guide for this popup is still pending. It then enables the gift boxes, or waits until
 * today's gift becomes available. Picking a box records the claim time and day progress, then
 * offers a rewarded video to pick another box, or a button that reveals the remaining boxes and
 * closes. Shared flags such as haveSelectGift, AfterSelectGift and canOpenAll decide what the
 * buttons do, and the closing paths here end in CloseAnim, which tweens the panel back to its
 * anchor before ClosePopup.
 */
using Game;
using ZenmeNia;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusPopupView : TallenorGenericPopupBase
{
    private GameObject mainPanel;

    [Inject]
    public GameGlobalData GlobalData { get; set; }

    public DailyBonusData gameData
    {
        get { return DailyBonusData.Instance; }
    }

    [SerializeField]
    private GameObject mHelpTextPanel;

    [SerializeField]
    private UnityEngine.UI.Text mHelpText;

    [SerializeField]
    private TallenorUITweenScaleButton mShowRvButton;

    [SerializeField]
    private TallenorUITweenScaleButton mHaveDoneButton;

    [SerializeField]
    private GameObject mOpenAllBoxButton;

    [SerializeField]
    private List<DailyRewardItemView> giftItems;

    [SerializeField]
    private Transform CoinMoveTarget;

    [SerializeField]
    private GameObject closeBtn;

    [Inject]
    public UpdateRvStatusSignal refreshRvSignal { get; set; }

    [Inject]
    public RequestRewardedAdsSignal requestRvSignal { get; set; }

    [Inject]
    public RewardedAdResultSignal rewardAdResultSignal { get; set; }

    [Inject]
    public GoldUpdateSignal mGoldUpdateSignal { get; set; }

    [Inject]
    public DailyProgressSignal mDailyProgressSignal { get; set; }

    [Inject]
    public DailyProgressStateUpdateSignal mDailyProgressStateUpdateSignal { get; set; }

    [Inject]
    public ControlRewardItem mControlRewardItem { get; set; }

    [Inject]
    public GenerCoinGroundSignal generCoinGroundSignal { get; set; }

    [Inject]
    public TallenorGlobalRecordModel GlobalRecordModel { get; set; }

    [SerializeField]
    private Transform AnchorObj;

    [SerializeField]
    public GameObject guideHandObj;

    [Inject]
    public GameGLDControl gldControl { get; set; }

    /// <summary>
    /// Key sent with the rewarded video request; RewardResultEvent ignores any result whose key
    /// differs from it.
    /// </summary>
    private string m_RVKey = "Open another For Free";

    /// <summary>
    /// Set by the first box click; it keeps the claim time, progress and achievement from being
    /// recorded twice, and makes the close button reveal or open the rest instead of just closing.
    /// </summary>
    private bool haveSelectGift = false;

    private Coroutine GiftAnimCoroutine;
    private Coroutine GuideAnimCoroutine;

    private bool IsRvReady;

    /// <summary>
    /// True between picking a box and either a successful video or revealing the rest; InitRv only
    /// refreshes the help text and video button while it holds.
    /// </summary>
    private bool AfterSelectGift;

    /// <summary>
    /// Set when progress is day 5 or later with today's gift available; the close button then opens
    /// every box instead of only revealing them.
    /// </summary>
    private bool canOpenAll;

    private int curDailyBonusProgress = 0;

    private bool m_InGuide = false;

    private bool m_GuideOver = false;

    protected override void Start()
    {
        InitItemRate();
        base.Start();
        // The guide is in progress while the DailyBonus first-flow step is not completed;
        // OnGiftButtonClick marks it completed on the first pick.
        m_InGuide = !gldControl.SceneUnit.IsFirstFlowStateCompleted(GameGLDFirstFlowState.DailyBonus);
        // While the whole first flow is not over, the close button is hidden, the video offer is
        // not made and the impression events are skipped.
        m_GuideOver = gldControl.SceneUnit.IsFirstFlowOver;
        if (m_InGuide) {
            TallenorFlurry.LogEvent ("FirstTimeFlow_3_DailyBonus_Impressions");
        }
        InitGiftItems ();
        guideHandObj.SetActive(false);
    }

    /// <summary>
    /// Runs when ShowPopup's scale tween completes, so the idle box animation and the guide hand
    /// start only once the panel is at full size.
    /// </summary>
    protected void Onshow()
    {
        ShowGiftAnim();
        if (m_InGuide) {
            ShowGuideClickAnim();
        }
    }

    private void InitItemRate()
    {
        // Builds eight entries, six Gold then two Dress, so Gold makes up 6 of the 8; OnUnRegister
        // sets the list back to null.
        gameData.dailyRewardRate = new List<DailyRewardType>();
        for (int i = 0; i < 6; i++)
        {
            gameData.dailyRewardRate.Add(DailyRewardType.Gold);
        }

        for (int i = 0; i < 2; i++)
        {
            gameData.dailyRewardRate.Add(DailyRewardType.Dress);
        }

        // A new list over the same items, so adding or removing entries in the temporary list
        // leaves AllRewardItemDatas_Coin as it was.
        gameData.CoinDatasTemp = new List<DailyRewardItemData>(gameData.AllRewardItemDatas_Coin);
    }

    #region 新手引导
    private void ShowGuideClickAnim()
    {
        guideHandObj.SetActive (false);
        // The handle is kept so a box click can stop the coroutine before the hand appears.
        GuideAnimCoroutine = StartCoroutine (GuideClickAnim());
    }

    private IEnumerator GuideClickAnim()
    {
        // The hand shows only after three seconds without a pick.
        yield return new WaitForSeconds (3);
        guideHandObj.SetActive (true);
    }
    #endregion 新手引导


    protected override void OnRegister()
    {
        base.OnRegister();
        // Looks up the direct child named BackGround, which ShowPopup and CloseAnim move and
        // scale.
        mainPanel = transform.FindChild("BackGround").gameObject;
  
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        refreshRvSignal.AddListener(InitRv);
        generCoinGroundSignal.AddListener(GenerCoinReward);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        refreshRvSignal.RemoveListener(InitRv);
        generCoinGroundSignal.RemoveListener(GenerCoinReward);
        // The ad result listener is only added by ShowRV, and is removed here as well so a result
        // still pending at teardown reaches no listener from this popup.
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }

    protected override void OnUnRegister()
    {
        // On teardown a gold update of 0 with the flag set to true is sent, and the rate list
        // built by InitItemRate is cleared.
        mGoldUpdateSignal.Dispatch(0,true);
        gameData.dailyRewardRate = null;
        base.OnUnRegister();
    }

    protected override void OnButtonClickWithButtonName(string buttonName)
    {
        switch (buttonName)
        {
            case "OpenAllItem":
                OpenAllItems();
                break;
            case "HaveDone":
                ShowOtherGift();
                break;
            case "MoreAward":
                ShowRV();
                break;
            default:
                base.OnButtonClickWithButtonName(buttonName);
                break;
        }
    }

    private void UpdateHelpText(string content, float length)
    {
        string str = GameLocalization.Get(content);
        mHelpText.text = str;
        mHelpTextPanel.GetComponent<RectTransform>().SetWidth(str.Length * 22);
    }

    #region 全部开启
    private void OpenAllItems()
    {
        // Boxes are locked first so no click can start another open while the staggered sequence
        // runs.
        foreach (DailyRewardItemView item in giftItems)
        {
            item.ButtonEnable = false;
        }
        StartCoroutine(OpenItemAnim());
    }

    private IEnumerator OpenItemAnim()
    {
        UpdateHelpText("txt_dailybonus_cometomorrow", 350f);
        // Touch is blocked for the whole opening sequence and restored before the final 1.5 second
        // pause and close.
        m_MainController.TouchEnable = false;
        foreach (DailyRewardItemView item in giftItems)
        {
            // Each box's OpenAuto returns the wait before the next box opens, which spaces the
            // openings one after another.
            yield return new WaitForSeconds(item.OpenAuto());
        }

        m_MainController.TouchEnable = true;
        yield return new WaitForSeconds(1.5f);
        CloseAnim();
    }
    #endregion

    #region init礼物
    private void InitGiftItems()
    {
        // CheckProgress refreshes the day and availability before both are sent to the progress
        // slots through mDailyProgressSignal.
        gameData.CheckProgress();
        mDailyProgressSignal.Dispatch(gameData.CurDailyProgress, gameData.DailyGiftAvailable);
        // For example, progress 5 with the gift available shows the open-all button, while
        // progress 5 after today's gift was taken does not.
        if (gameData.CurDailyProgress >= 5 && gameData.DailyGiftAvailable)
        {
            mOpenAllBoxButton.SetActive(true);
            canOpenAll = true;
        }

        // The day is captured here and used by the later progress signal and the analytics events.
        curDailyBonusProgress = gameData.CurDailyProgress;

        if (giftItems == null)
        {
            return;
        }

        foreach (DailyRewardItemView item in giftItems)
        {
            // Assigning rather than adding the callback means a repeat run of this method, as from
            // waitforUnlock, does not stack handlers.
            item.OnButtonClick = OnGiftButtonClick;
            item.ButtonEnable = true;
        }
            
        // With today's gift already taken, boxes are signalled off and waitforUnlock reruns this
        // setup once the gift becomes available.
        if (!gameData.DailyGiftAvailable)
        {
            mControlRewardItem.Dispatch(false);
            UpdateHelpText ("txt_dailybonus_cometomorrow", 350f);
            StartCoroutine (waitforUnlock ());
            //记录不显示弹窗界面
            TallenorFlurry.LogEvent("Daily_Bonus_Unavailable_Impression");
        } 
        else 
        {
            UpdateHelpText("txt_dailybonus_pickgift", 200f);
            mControlRewardItem.Dispatch(true);
            if (m_GuideOver) {
                Dictionary<string,object> dic = new Dictionary<string,object> ();
                dic.Add ("Day", curDailyBonusProgress);
                dic.Add ("Game_Duration", GlobalRecordModel.GameDuration);
                dic.Add ("Session_Number", GlobalRecordModel.SessionNumber);
                TallenorFlurry.LogEvent ("Daily_Bonus_Impression", dic);
                TallenorFlurry.LogEvent (string.Format ("Day_{0}_Bonus_Impression", curDailyBonusProgress));
            }
        }
        // Until the first flow is over the player cannot close the popup without picking.
        if (!m_GuideOver) {
            closeBtn.SetActive (false);
        }
        // Clears the achievement guard so recorAchievements runs once for this setup round.
        haveRecord = false;
    }

    private IEnumerator waitforUnlock()
    {
        // Checks once per frame; when the gift turns available, InitGiftItems runs again and this
        // time takes the available branch.
        while (!gameData.DailyGiftAvailable)
        {
            yield return new WaitForEndOfFrame();
        }
        InitGiftItems();
    }

    // 礼物按钮回调
    private void OnGiftButtonClick()
    {
        if (!haveSelectGift)
        {
            haveSelectGift = true;
            //记录领取时间
            gameData.RecordTime();
            //记录进度进度
            mDailyProgressStateUpdateSignal.Dispatch(curDailyBonusProgress);
            if (m_InGuide) {
                // During the guide the first pick closes the popup after 2.5 seconds and marks the
                // DailyBonus first-flow step completed.
                StartCoroutine (OnFirshSlectItem ());
                gldControl.SceneUnit.SetFirstFlowStateCompleted (GameGLDFirstFlowState.DailyBonus, true);
                TallenorFlurry.LogEvent ("FirstTimeFlow_4_DailyBonus_Collected");
            }

            //记录成就
            recorAchievements();
        }
        // The collected event is logged on every click, including picks made after a video.
        Dictionary<string,object> dic = new Dictionary<string,object> ();
        dic.Add ("Game_Duration", GlobalRecordModel.GameDuration);
        dic.Add ("Session_Number", GlobalRecordModel.SessionNumber);
        TallenorFlurry.LogEvent (string.Format ("Day_{0}_Bonus_Collected", curDailyBonusProgress),dic);
        // Below day 6 a pick leaves the other boxes closed, signals the boxes off, stops the idle
        // animation and offers the done button and maybe the video; from day 6 on the popup closes
        // after 2.5 seconds once AllBoxIsOpen holds.
        if (gameData.CurDailyProgress < 6)
        {
            UpdateButton();
            mControlRewardItem.Dispatch(false);
            if (GiftAnimCoroutine != null)
            {
                StopCoroutine(GiftAnimCoroutine);
                GiftAnimCoroutine = null;
            }
            AfterSelectGift = true;

        }else if (AllBoxIsOpen()) {
            StartCoroutine (OnFirshSlectItem ());
        }

        // Any pick cancels the guide hand, whether or not its three second delay has passed.
        if (GuideAnimCoroutine != null)
        {
            StopCoroutine(GuideAnimCoroutine);
            LeanTween.cancel(guideHandObj);
            guideHandObj.SetActive(false);
            GuideAnimCoroutine = null;
        }  
    }

    private IEnumerator OnFirshSlectItem()
    {
        m_MainController.TouchEnable = false;
        // Touch stays blocked through the 2.5 second wait so no other button acts before
        // CloseAnim.
        yield return new WaitForSeconds (2.5f);
        m_MainController.TouchEnable = true;
        CloseAnim ();
    }
    #endregion init礼物

    #region 多个礼物开启动画
    private void ShowGiftAnim()
    {
        // The handle lets OnGiftButtonClick stop the loop; RewardResultEvent starts a fresh one
        // after a successful video.
        GiftAnimCoroutine = StartCoroutine (GiftAnim());
    }

    private IEnumerator GiftAnim()
    {
        // Runs until stopped: each box's ShowGiftAnim gives the wait before the next box, then a 3
        // second pause before the round repeats.
        while (true)
        {
            foreach (DailyRewardItemView item in giftItems)
            {
                yield return new WaitForSeconds(item.ShowGiftAnim());
            }
            yield return new WaitForSeconds(3f);
        }
    }
    #endregion 多个礼物开启动画

    #region
    private void UpdateButton()
    {
        // Shows the done button, then the parameterless UpdateHelpText decides between the video
        // offer and the come-tomorrow text.
        ShowButton(mHaveDoneButton);
        UpdateHelpText ("txt_dailybonus_pickanothergift", 310f);
        IsRvReady = TallenorMainController.AdsControl.RVReady;
        UpdateHelpText ();
    }

    void UpdateHelpText()
    {
        bool isPurchasedBag = false;
        bool isPurchasedNormalRemoveAd = false;
        // Which bag product counts depends on the B version flag.
        TallenorStoreID productId = GameGlobalData.IsBVersion ? TallenorStoreID.GoldSealedRedBag : TallenorStoreID.RedBag;
        isPurchasedBag = GlobalData.IsPurchased (productId);
        isPurchasedNormalRemoveAd = GlobalData.IsPurchased (TallenorStoreID.NoAds);
        Debug.LogErrorFormat ("UpdateHelpText isAllOpen : {0}", AllBoxIsOpen ());
        // No video is offered once the bag or no-ads product is bought, every box is open or
        // auto-opens, or the first flow is still running; for example with no-ads bought the text
        // reads come tomorrow and the video button is left as it was.
        if (isPurchasedBag || isPurchasedNormalRemoveAd || AllBoxIsOpen () || !m_GuideOver) {
            UpdateHelpText ("txt_dailybonus_cometomorrow", 350f);
            return;
        }

        if (IsRvReady)
        {
            UpdateHelpText("txt_dailybonus_pickanothergift", 310f);
            // handleClick is set true in both branches so the button takes clicks again; ShowRV
            // sets it false while a video is pending.
            mShowRvButton.handleClick = true;
            ShowButton(mShowRvButton);

            Dictionary<string,object> dic = new Dictionary<string,object> { { "Day", curDailyBonusProgress }, { "Game_Duration", GlobalRecordModel.GameDuration }, { "Session_Number", GlobalRecordModel.SessionNumber } };
            TallenorFlurry.LogEvent ("Open_Another_For_Free_Impression", dic);
        } else {
            UpdateHelpText("txt_dailybonus_cometomorrow", 350f);
            mShowRvButton.handleClick = true;
            HideButton(mShowRvButton);
        }
    }

    List<GameObject> recordCoin;
    /// <summary>
    /// Handles generCoinGroundSignal by spawning a coin group under the given parent, which credits
    /// coinNum and flies to CoinMoveTarget; each group is recorded in recordCoin.
    /// </summary>
    void GenerCoinReward(Transform parent,int coinNum)
    {
        if (recordCoin == null) {
            recordCoin = new List<GameObject> ();
        }
        // Created under this popup, then reparented and reset to local zero so it sits at the
        // parent's origin.
        DailyRewardCoinView coin = ZenmeNia.TallenorLoad.InstantiateOrCreateInChildren<DailyRewardCoinView>("CoinGround",transform,TallenorLoad.TransStayOption.Non,false);
        coin.transform.SetParent (parent);
        coin.transform.localPosition = Vector3.zero;
        coin.InitUi (CoinMoveTarget,coinNum);
        recordCoin.Add (coin.gameObject);
    }

    private void RewardFly()
    {
        if (recordCoin != null) {
            for (int i = 0; i < recordCoin.Count; i++) {
                Destroy (recordCoin[i]);
            }
            recordCoin = null;
        }
        foreach (DailyRewardItemView item in giftItems)
        {
            if (item.HaveOpenGift && item.awardItemIcon != null && item.mItemData.type == DailyRewardType.Dress)
            {
                item.AwardEffect.transform.SetParent(transform);
            }
        }
    }

    private void InitRv()
    {
         // Before the first flow is over, ad readiness changes are ignored and no video button is
         // shown.
         if (!m_GuideOver) {
            return;
        }

        IsRvReady = TallenorMainController.AdsControl.RVReady;
        if (!IsRvReady)
        {
            HideButton(mShowRvButton);
            // After a pick, a video that is no longer ready hides the button and resets the help
            // text.
            if (AfterSelectGift)
            {
                UpdateHelpText();
            }
        }
        else if(AfterSelectGift)
        {
            Debug.LogErrorFormat ("rv isAllOpen : {0}",AllBoxIsOpen());
            // While the button is hidden and some box is still closed, UpdateHelpText shows it again, unless no-ads
            // or the bag is bought.
            if (!mShowRvButton.gameObject.activeSelf && !AllBoxIsOpen())
            {
                UpdateHelpText();
            }
        }
    }
    #endregion

    #region UI操作


    protected override bool OnBackButtonPress()
    {
        return base.OnBackButtonPress();
    }


    protected override void Init()
    {
        base.Init();
        // All three action buttons start hidden; a pick or enough progress reveals them later.
        mShowRvButton.gameObject.SetActive(false);
        mHaveDoneButton.gameObject.SetActive(false);
        mOpenAllBoxButton.SetActive(false);
    }

    protected override void ShowPopup()
    {
        transform.localScale = Vector3.one;
        // The panel starts at the anchor at zero scale and grows over 0.4 seconds while moving to
        // its local origin; Onshow runs when the scale ends.
        mainPanel.transform.position = AnchorObj.position;
        mainPanel.transform.localScale = Vector3.zero;
        mainPanel.SetActive(true);
        LeanTween.moveLocal(mainPanel, Vector3.zero, .4f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.scale(mainPanel, Vector3.one, 0.4f).setEase(LeanTweenType.easeInOutSine).setOnComplete(Onshow);
    }

    protected override void CloseBtnClick()
    {
        // Before any pick, close just closes; after a pick it opens all boxes when canOpenAll is
        // set, or else reveals the unopened ones, and both paths then close.
        if (!haveSelectGift)
        {
            CloseAnim();
        }
        else
        {
            if (canOpenAll)
            {
                StartCoroutine(AutoOpenallItemAndclose());
            }
            else
            {
                ShowOtherGift();
            }
        }
    }

    private void CloseAnim()
    {
        transform.localScale = Vector3.one;
        // Mirrors ShowPopup: the panel shrinks back into the anchor over 0.4 seconds, and the
        // popup closes only when the scale ends.
        LeanTween.move(mainPanel, AnchorObj.position, 0.4f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.scale(mainPanel, Vector3.zero, 0.4f).setEase(LeanTweenType.easeInOutSine).setOnComplete(
            () => {
                OnDelayClose();
                ClosePopup();
            }
        );
    }

    protected override void ClosePopup()
    {
        base.ClosePopup();
        // Touch is restored on close, so the controller is not left blocked by a sequence of this
        // popup.
        m_MainController.TouchEnable = true;
    }

    public void OnDelayClose()
    {
        Vector3 fly = new Vector3();
        Camera cam = transform.parent.GetComponent<Canvas>().worldCamera;
        foreach (DailyRewardItemView item in giftItems)
        {
            if (item.HaveOpenGift && item.awardItemIcon != null && item.mItemData.type == DailyRewardType.Dress && cam != null)
            {
                fly =  cam.WorldToScreenPoint(item.AwardEffect.transform.position);
            }
        }
    }

    /// <summary>
    /// 视频回调
    /// </summary>
    public void ShowRV()
    {
        // The click is ignored unless IsRvReady, as last set by UpdateButton or InitRv.
        if (IsRvReady)
        {
            // Blocks repeat clicks until the result arrives; a failed result allows clicks again.
            mShowRvButton.handleClick = false;
            // Counts video requests over this popup's life for the analytics event.
            ClickRvCount++;
            // A one-shot listener; RewardResultEvent removes it on the first result for m_RVKey.
            rewardAdResultSignal.AddListener(RewardResultEvent);
            GameElementData data = new GameElementData(GameElementType.State, m_RVKey, 0);
            requestRvSignal.Dispatch(data);

            Dictionary<string,object> dic = new Dictionary<string,object> ();
            dic.Add ("Day", curDailyBonusProgress);
            dic.Add ("Count_Gift", ClickRvCount);
            dic.Add ("Game_Duration", GlobalRecordModel.GameDuration);
            dic.Add ("Session_Number", GlobalRecordModel.SessionNumber);
            TallenorFlurry.LogEvent ("Open_Another_For_Free_Clicked", dic);
        }
    }
        
    int ClickRvCount;
    bool haveRecord = false;
    protected virtual void RewardResultEvent(bool pResult, GameElementData pData)
    {
        // Results for other video keys are dropped, and the listener waits on for this one's.
        if (pData.key != m_RVKey)
            return;
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
        // A skipped or failed video lets the button take a retry.
        if (!pResult)
        {
            mShowRvButton.handleClick = true;
            return;
        }

        // On success the ad state is refreshed, both buttons hide and boxes are re-enabled with
        // the idle animation, so one more pick goes back through OnGiftButtonClick.
        refreshRvSignal.Dispatch();
        HideButton(mShowRvButton);
        HideButton(mHaveDoneButton);
        AfterSelectGift = false;
        mControlRewardItem.Dispatch(true);
        ShowGiftAnim();
        UpdateHelpText("txt_dailybonus_chooseanothergift", 310f);
    }

    private bool AllBoxIsOpen()
    {
        foreach (DailyRewardItemView item in giftItems)
        {
            // A box counts as open if it is opened or set to open automatically at finish; an
            // empty list gives true.
            if (!item.HaveOpenGift && !item.AutoOpenOnFinish)
            {
                return false;
            }
        }
        return true;
    }

    private void recorAchievements()
    {
        // Runs at most once per InitGiftItems round; when DailyGiftCompleteTimes returns true, its
        // count is sent as a gold update.
        if (haveRecord) {
            return;
        }
        haveRecord = true;
        int sum = 0;
        if (GameCenterData.Instance.DailyGiftCompleteTimes(out sum))
        {
            mGoldUpdateSignal.Dispatch(sum, false);
        }
    }

    private void ShowOtherGift()
    {
        // The video offer ends and the boxes are locked before the unopened ones are shown.
        AfterSelectGift = false;
        HideButton(mShowRvButton);
        UpdateHelpText("txt_dailybonus_cometomorrow", 350f);
        foreach (DailyRewardItemView item in giftItems)
        {
            item.ButtonEnable = false;
        }
          
        StartCoroutine(ShowGift());
    }

    private IEnumerator ShowGift()
    {
        m_MainController.TouchEnable = false;
        foreach (DailyRewardItemView item in giftItems)
        {
            // Opened and auto-open boxes are skipped and the others shown 0.2 seconds apart, so
            // three closed boxes take 0.6 seconds, then 1.5 more before closing.
            if (item.HaveOpenGift || item.AutoOpenOnFinish)
            {
                continue;
            }
            item.ShowGift();
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(1.5f);
        m_MainController.TouchEnable = true;
        CloseAnim();
    }

    private IEnumerator AutoOpenallItemAndclose()
    {
        foreach (DailyRewardItemView item in giftItems)
        {
            item.ButtonEnable = false;
        }

        // Waits on OpenItemAnim, so this coroutine lasts until that sequence ends in CloseAnim.
        yield return StartCoroutine(OpenItemAnim());
    }

    private void ShowButton(TallenorUITweenScaleButton button)
    {
        button.transform.localScale = Vector3.zero;
        button.gameObject.SetActive(true);
        // Pops the button from zero to full size with an elastic ease, then starts its own scale
        // tween, which HideButton stops before deactivating.
        LeanTween.scale(button.gameObject,Vector3.one, 0.7f).setEase(LeanTweenType.easeOutElastic).onComplete = () =>
        {
            button.PlayTweenScale();
        };
    }

    private void HideButton(TallenorUITweenScaleButton button)
    {
        button.StopTweenScale();
        button.gameObject.SetActive(false);
    }
    #endregion UI操作
}
