/*
 * Base of the nail item buttons in the scroll list: it binds a NailItemData, sets up purchase and
 * lock state, and routes click and drag events to hooks the subclasses override. Create picks the
 * prefab by category; InitInfo stores the data and calls Init, which runs InitButtonState before
 * subclass setup. SetControl must be called before any drag, because the drag handlers use the
 * guide, nail and collider controls it stores. When Bubble is true, drags are ignored and clicks
 * go to BubbleAction. A drag runs OnStartDarg, a purchase gate, OnItemDragStart, OnItemDragMove
 * per move, then OnCCDragEnd and OnItemDragEnd.
 */
using ZenmeNia;
using Game;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class NailItemButton : TallenorScrollDragButton {

    protected NailItemData m_Data;
    public NailItemData Data {
        get {
            return m_Data; 
        }
    }

    /// <summary>
    /// Set only by SetControl; the collider control comes from the nail control passed there.
    /// </summary>
    protected NailColliderControl m_ColliderControl;
    protected NailGuideControl m_GuideContorl;

    protected TallenorRoleEntity m_Character;

    protected CCNailControl m_NailControl;

    [Inject]
    public GameGLDControl gldControl { get; set; }

    [Inject]
    public GameGlobalData GlobalData { get; set; }

    public bool EnableMove {
        get {
            return m_EnableMove;
        }
        set {
            m_EnableMove = value;
        }
    }

    /// <summary>
    /// Reset to false in OnItemDragStart and set to true by subclasses when they change a nail;
    /// OnCCDragEnd reads it to decide whether to call onItemFinished.
    /// </summary>
    protected bool m_IsUsed;

    /// <summary>
    /// These start as empty lambdas, so the handlers below invoke them without null checks.
    /// </summary>
    public System.Action<NailItemButton> onItemFinished = (t) => { };
    public System.Action<NailCategory, bool> onItemWork = (NailCategory a, bool b) => { };
    public System.Action<NailItemButton> BubbleAction = (obj) => { };
    public string m_FlurryKey;

    protected GameButtonStateControl m_ButtonState;
    private TallenorLockType m_LockType;
    private int price;

    /// <summary>
    /// Bubble is assigned before InitInfo because InitButtonState reads it when choosing the
    /// B-version lock type.
    /// </summary>
    public static NailItemButton Create(NailItemData _data, Transform parent, bool pBubble) {
        string prefabsName = _data.category.GetItemButtonPrefabsName();
        NailItemButton result = TallenorLoad.Instantiate<NailItemButton>(prefabsName, parent, TallenorLoad.TransStayOption.Non);
        result.Bubble = pBubble;
        result.InitInfo(_data);

        return result;
    }

    /// <summary>
    /// Loads a fixed clear-button prefab and leaves Bubble at false, so the clear button takes the
    /// normal click and drag path.
    /// </summary>
    public static NailItemButton CreateClearButton(NailItemData _data, Transform parent) {
        NailItemButton result = TallenorLoad.Instantiate<NailItemButton>("UI/button/NailClearButton", parent, TallenorLoad.TransStayOption.Non);
        result.InitInfo(_data);

        return result;
    }

    /// <summary>
    /// m_Data must be set before Init, since InitButtonState reads its key, sort_index and
    /// category.
    /// </summary>
    protected void InitInfo(NailItemData _data) {
        m_Data = _data;
        Init();
    }

    public void SetControl(NailGuideControl guideControl, TallenorRoleEntity role, CCNailControl nailControl) {
        m_ColliderControl = nailControl.ColliderControl;
        m_GuideContorl = guideControl;
        m_Character = role;
        m_NailControl = nailControl;
    }

    protected override void Start() {
        base.Start();

    }

    /// <summary>
    /// The price tier cycles with sort_index through (sort_index - 1) % 3. For example, 1 gives
    /// 100, 2 gives 150, 3 gives 200 and 4 gives 100 again. An index of 0 gives -1 under C#
    /// remainder and so lands in the default case, 200.
    /// </summary>
    private void InitButtonState() {
        m_ButtonState = GetComponentInChildren<GameButtonStateControl>();
        TallenorLockableItemData data = new TallenorLockableItemData();
        data.itemId = m_Data.key;

        // In the B version, only bubble items whose category is locked in the current scene are
        // marked UnlockWithFree; everything else is unlocked. The product is NoAds.
        if (GameGlobalData.IsBVersion) {
            switch ((m_Data.sort_index - 1) % 3) {
                case 0:
                    data.price = 100;
                    break;
                case 1:
                    data.price = 150;
                    break;
                default:
                    data.price = 200;
                    break;
            }

            data.storeProductId = TallenorStoreID.NoAds;
            m_LockType = Bubble && GlobalData.IsLockCategory(GlobalData.CurSceneID, m_Data.category.GetName()) ? TallenorLockType.UnlockWithFree : TallenorLockType.Non;
            data.lockType = m_LockType;
            // GetComponentInChildren returns null when no child has a GameButtonStateControl, so
            // the state setup is skipped in that case.
            if (m_ButtonState != null) {
                m_ButtonState.UnlockKey = Data.category.GetName();
            }

        } else {
            // Otherwise the lock type follows the same three-step cycle as the price: tier 100 is
            // open, 150 unlocks for free, and 200 requires watching an ad.
            data.storeProductId = TallenorStoreID.AllItems;

            switch ((m_Data.sort_index - 1) % 3) {
                case 0:
                    data.price = 100;
                    m_LockType = TallenorLockType.Non;
                    data.lockType = m_LockType;
                    break;
                case 1:
                    data.price = 150;
                    m_LockType = TallenorLockType.UnlockWithFree;
                    data.lockType = m_LockType;
                    break;
                default:
                    data.price = 200;
                    m_LockType = TallenorLockType.WatchAd;
                    data.lockType = m_LockType;
                    break;
            }

        }
        price = data.price;
        if (m_ButtonState != null) {
            m_ButtonState.InitState(data, nailStateModel);
            // Routing OnReleased to OnClick sends the state control's release through this
            // button's click logic.
            m_ButtonState.OnReleased = OnClick;

            // Snapshot of the label at init; OnClick and OnStartDarg copy it into the advice
            // control's State while justOne is true.
            LabelState = m_ButtonState.m_LabelState;
        }
    }
    TallenorLockableStateControl.LabelState LabelState;
    public bool Bubble;

    /// <summary>
    /// 初始化
    /// </summary>
    protected virtual void Init() {
        InitButtonState();
    }

    /// <summary>
    /// 模拟点击
    /// </summary>
    public void Click() {
        OnClick();
    }

    /// <summary>
    /// Cleared when an unpurchased click or drag triggers Work, so the next attempt does not
    /// overwrite the advice control's State. It is set back to true after a click or drag that goes
    /// through.
    /// </summary>
    bool justOne = true;

    /// <summary>
    /// 点击
    /// </summary>
    protected override void OnClick() {
        // For an unpurchased bubble item, a Price label the player can afford turns on
        // Baffle(true, 3) and falls through to BubbleAction. Lock, GetFree or unaffordable items
        // run Work and stop, and GetFree also sets PlayFreeEffect.
        if (Bubble) {
            AdviceContorl.m_AdviceControl.Flurry_StylistSuggestionClicked();
            if (m_ButtonState != null && !m_ButtonState.IsPurchased) {
                if (m_ButtonState.m_LabelState == TallenorLockableStateControl.LabelState.Price && gldControl.RoleProfileUnit.IsMainRoleCurrencySufficient(price)) {
                    AdviceContorl.m_AdviceControl.Baffle(true, 3);
                }

                if (m_ButtonState.m_LabelState == TallenorLockableStateControl.LabelState.Lock ||
                  m_ButtonState.m_LabelState == TallenorLockableStateControl.LabelState.GetFree ||
                  !gldControl.RoleProfileUnit.IsMainRoleCurrencySufficient(price)) {
                    m_ButtonState.Work();
                    if (m_ButtonState.m_LabelState == TallenorLockableStateControl.LabelState.GetFree) {
                        PlayFreeEffect = true;
                    }
                    return;
                }
            }
        }

        if (Bubble) {
            AdviceContorl.OperatorItem();
            TallenorAudio.PlaySound(TallenorAudioID.Button_Click_03, false);
            BubbleAction(this);
            return;
        }

        base.OnClick();
        AdviceContorl.m_AdviceControl.Baffle(false, 3);

        if (justOne) {
            AdviceContorl.m_AdviceControl.State = LabelState;
        }
        // The label is read after Work, so the Baffle(true, 1) checks see the state Work leaves
        // behind.
        if (m_ButtonState != null && !m_ButtonState.IsPurchased) {
            m_ButtonState.Work();
            justOne = false;
            if (m_ButtonState.m_LabelState == TallenorLockableStateControl.LabelState.GetFree) {
                AdviceContorl.m_AdviceControl.Baffle(true, 1);
            }
            if (m_ButtonState.m_LabelState == TallenorLockableStateControl.LabelState.Price && gldControl.RoleProfileUnit.IsMainRoleCurrencySufficient(price)) {
                AdviceContorl.m_AdviceControl.Baffle(true, 1);
            }
            return;
        }
        // Purchased path: clears baffle 1 and reports the choice with the drag flag false.
        AdviceContorl.m_AdviceControl.Baffle(false, 1);
        AdviceContorl.m_AdviceControl.ChooseItem(name, m_ButtonState.m_LabelState, false);
        justOne = true;
    }

    protected override void OnCCDragStart(PointerEventData eventData) {
        if (Bubble) {
            return;
        }

        base.OnCCDragStart(eventData);
    }

    /// <summary>
    /// 拖拽开始
    /// </summary>
    protected override void OnStartDarg() {
        if (Bubble) {
            return;
        }

        if (justOne) {
            AdviceContorl.m_AdviceControl.State = LabelState;
        }
        // An unpurchased drag runs Work and then ends at once through OnCCDragEnd, so
        // OnItemDragStart and the subclass hooks never run.
        if (!m_ButtonState.IsPurchased) {
            justOne = false;
            m_ButtonState.Work();
            OnCCDragEnd(null);
            return;
        }

        base.OnStartDarg();
        OnItemDragStart();
        TallenorAudio.PlaySound(TallenorAudioID.Button_Click_03, false);
        // When ChooseItem returns false, the bubble is hidden for the drag; OnMoveBackFinish shows
        // it again under the same condition.
        if (!AdviceContorl.m_AdviceControl.ChooseItem(name, m_ButtonState.m_LabelState, true)) {
            AdviceContorl.m_AdviceControl.JustShowHideBubble(false);
        }
        justOne = true;
    }

    /// <summary>
    /// 拖拽移动
    /// </summary>
    /// <param name="eventData"></param>
    protected override void OnCCDragMove(PointerEventData eventData) {
        if (Bubble) {
            return;
        }

        base.OnCCDragMove(eventData);
        // Item moves run only while the base's current move type matches the default drag type.
        if (m_DefaultDragType != CurMoveType) {
            return;
        }
        OnItemDragMove();
    }

    /// <summary>
    /// 拖拽结束
    /// </summary>
    /// <param name="eventData"></param>
    protected override void OnCCDragEnd(PointerEventData eventData) {
        if (Bubble) {
            return;
        }

        base.OnCCDragEnd(eventData);
        // onItemWork(false) is sent only for Shape, Polish and Pattern, while drag start sends
        // true for six categories.
        m_GuideContorl.HideGuide(m_Data.category);
        if (m_IsUsed) {
            onItemFinished(this);
        }
        switch (m_Data.category) {
            case NailCategory.Shape:
            case NailCategory.Polish:
            case NailCategory.Pattern:
                onItemWork(m_Data.category, false);
                break;
            default:
                break;
        }
        OnItemDragEnd();
    }

    protected override void OnMoveBackFinish() {

        base.OnMoveBackFinish();
        if (!AdviceContorl.m_AdviceControl.ChooseItem(name, m_ButtonState.m_LabelState, true)) {
            AdviceContorl.m_AdviceControl.JustShowHideBubble(true);
        }
    }

    /// <summary>
    /// 开始滑动
    /// </summary>
    protected virtual void OnItemDragStart() {
        // Each drag start stops the guide, dispatches the hide-state signal and resets m_IsUsed.
        // The listed categories report onItemWork(true); any other category, such as Bracelets,
        // shows its guide instead.
        m_GuideContorl.Stop();
        hideStateGuideSingal.Dispatch();
        m_IsUsed = false;
        switch (m_Data.category) {
            case NailCategory.Shape:
            case NailCategory.Polish:
            case NailCategory.Pattern:
            case NailCategory.Ring:
            case NailCategory.Sticker:
            case NailCategory.Rhinestone:
                onItemWork(m_Data.category, true);
                break;
            default:
                m_GuideContorl.ShowGuide(m_Data.category);
                break;
        }
    }

    /// <summary>
    /// 滑动中
    /// </summary>
    protected virtual void OnItemDragMove() {
    }

    /// <summary>
    /// 滑动结束
    /// </summary>
    protected virtual void OnItemDragEnd() {
    }

    /// <summary>
    /// Set in OnClick when a bubble item's Work is run on a GetFree label.
    /// </summary>
    public bool PlayFreeEffect;
    bool used;

    static Action<NailItemButton> _onUseThemeButton;

    static Action<NailCategory, bool> _onUseItem;

    static Action<NailItemButton> _onClickItemButton;

    [Inject]
    public NailHideStateGuideSingal hideStateGuideSingal { get; set; }

    [Inject]
    public NailStateModel nailStateModel { get; set; }
}
