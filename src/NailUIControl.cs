/*
 * Runs the nail editing UI. It builds the category tabs, fills the item scroll for the selected
 * category and moves the main camera between far, near, work and per-finger anchors with
 * LeanTween. m_State cycles between Hand, Guide and Finger. OnStateClick goes from Hand to Guide
 * and enables taps; a tap on a nail goes to Finger, zooms onto that finger and opens the hand;
 * pressing again returns the camera and closes the hand. While a camera tween runs, m_CameraInMove
 * is set and a UI collider is enabled. Init must run before items or taps are used, since it
 * stores the role and nail control and creates the history list.
 */
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using UnityEngine;
using TabTale;

public class NailUIControl : GameView
{
    [SerializeField]
    private GameObject m_RightRoot;
    [SerializeField]
    private GameObject m_UICollider;
    [SerializeField]
    private TallenorScrollControl m_CategoryScroll;
    [SerializeField]
    private TallenorScrollControl m_ItemScroll;
    [SerializeField]
    private Transform m_CameraFar;
    [SerializeField]
    private Transform m_CameraNear;
    [SerializeField]
    private Transform m_CameraWork;
    [SerializeField]
    private Transform[] m_FingerNearTrans;
    private NailCategoryButton m_SelectedCategoryButton;
    private NailGuideControl m_GuideControl;
    /// <summary>
    /// Keys of items finished at least once, with no duplicates, cleared each Init.
    /// </summary>
    private List<string> m_UsedHistory;

    public List<NailCategoryButton> CategoryButtons = new List<NailCategoryButton>();
    public List<NailItemButton> ItemButtonList = new List<NailItemButton>();

    public NailCategoryButton SelectedCategoryButton { get { return m_SelectedCategoryButton; } }
    public List<string> UsedHistory { get { return m_UsedHistory; } }

    private TallenorRoleEntity m_Role;
    private CCNailControl m_NailControl;

    [SerializeField]
    private NailStateButton m_StateButton;
    private NailButtonState m_State;
    private bool m_TapEnable;
    private bool m_CameraInMove;
    /// <summary>
    /// Near or far anchor the camera was last sent to, used by MoveCamera to skip a move to where
    /// it already is. Finger zooms, work moves and CameraMoveBack leave it unchanged.
    /// </summary>
    private Transform m_CameraState;
    private NailHandState m_HandState;
    private int m_MoveInCount;
    private NailItemButton m_GuideStartButton;

    [Inject]
    public TapGestureSignal tapGestureSignal { get; set; }
    [Inject]
    public NailHideStateGuideSingal hideStateGuideSingal { get; set; }
    [Inject]
    public ProcessBarAddSignal m_ProcessAddSignal { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        tapGestureSignal.AddListener(OnTapGesture);
        hideStateGuideSingal.AddListener(HideHandGuide);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        tapGestureSignal.RemoveListener(OnTapGesture);
        hideStateGuideSingal.RemoveListener(HideHandGuide);
    }

    protected override void Start()
    {
        base.Start();
        m_StateButton.onStateClick = OnStateClick;
        // MoveCamera treats the near anchor as the starting camera position.
        m_CameraState = m_CameraNear;
    }

    /// <summary>
    /// The state button shows Finger while m_State is Hand or Guide, and shows Hand only while
    /// m_State is Finger, as set here and in OnTapGesture and OnStateClick.
    /// </summary>
    public void Init(TallenorRoleEntity role, CCNailControl nailControl)
    {
        m_GuideControl = GetComponentInChildren<NailGuideControl>();
        m_UsedHistory = new List<string>();
        m_Role = role;
        m_NailControl = nailControl;
        InitUICategory();
        m_State = NailButtonState.Hand;
        m_HandState = NailHandState.Close;
        m_NailControl.SetHandState(NailHandState.Close);
        m_StateButton.SetState(NailButtonState.Finger);
    }

    public void Show()
    {
        m_StateButton.gameObject.SetActive(true);
        m_StateButton.SetState(NailButtonState.Finger);
        m_UICollider.SetActive(false);

        m_CategoryScroll.UpdateGridNoAnction();
    }

    /// <summary>
    /// Earlier tweens on the panel are cancelled so they don't fight the slide to local x 450 over
    /// 0.5 s. onFinished runs when that slide ends. Stopping coroutines halts any pending category
    /// or item loading, and the UI collider stays active.
    /// </summary>
    public void Hide(System.Action onFinished)
    {
        m_CameraInMove = false;
        LeanTween.cancel(m_RightRoot);
        LeanTween.moveLocalX(m_RightRoot, 450f, 0.5f).onComplete = onFinished;
        m_StateButton.gameObject.SetActive(false);
        m_GuideControl.Stop();
        m_UICollider.SetActive(true);
        StopAllCoroutines();
    }

    private void InitUICategory()
    {
        StopAllCoroutines();
        StartCoroutine(LoadCategory());
    }

    /// <summary>
    /// The wait after clearing lets one frame pass before new buttons are made. The seven
    /// categories are created in this fixed order. Shape is selected while it is created, which
    /// starts loading its items. NailRandomButtons is initialised only after every button exists.
    /// </summary>
    IEnumerator LoadCategory()
    {
        m_CategoryScroll.Clear();
        CategoryButtons.Clear();
        yield return new WaitForEndOfFrame();
        List<NailCategory> categoryList = new List<NailCategory>
        {
            NailCategory.Shape,
            NailCategory.Polish,
            NailCategory.Sticker,
            NailCategory.Pattern,
            NailCategory.Rhinestone,
            NailCategory.Ring,
            NailCategory.Bracelets,
        };

        foreach (var category in categoryList)
        {
            var button = NailCategoryButton.Create(category, m_CategoryScroll.GridGroup.transform);
            button.onCategoryClick = OnCategoryClick;

            if (category == NailCategory.Shape)
            {
                OnDefaultCategoyClick(button);
            }
            CategoryButtons.Add(button);
        }
        m_CategoryScroll.InitSize();
        GetComponent<Game.NailRandomButtons>().Init();
    }

    /// <summary>
    /// Touch and scrolling are off while the grid is swapped. Both callers set
    /// m_SelectedCategoryButton to the new button before starting this, so the slide-out branch
    /// also runs on the first load. The grid slides down 768 over 0.3 s, is cleared, and the new
    /// items load one frame later. Input is re-enabled a frame after that. One second later the
    /// guide is shown at the first item button set by LoadItems.
    /// </summary>
    IEnumerator UpdateItemList(NailCategory category)
    {
        m_GuideControl.Stop();
        TallenorMainController.Instance.TouchEnable = false;
        m_ItemScroll.ScrollRect.enabled = false;
        if (m_SelectedCategoryButton != null)
        {
            CCAction.MoveLocalY(m_ItemScroll.GridGroup.gameObject, -768f, 0.3f, LeanTweenType.linear);
            yield return new WaitForSeconds(0.3f);
            m_ItemScroll.Clear();
            yield return new WaitForEndOfFrame();
        }
        LoadItems(category);
        yield return new WaitForEndOfFrame();
        m_ItemScroll.ScrollRect.enabled = true;
        TallenorMainController.Instance.TouchEnable = true;
        yield return new WaitForSeconds(1f);
        m_GuideControl.ShowCategoryGuide(m_SelectedCategoryButton.category, m_GuideStartButton.transform.position);
    }

    /// <summary>
    /// Items come from the category's sort array when it has one, where entry i gets sort index
    /// i+1. Otherwise they come from consecutive texture indexes from the start index up to
    /// GetCount inclusive. For example, start 1 and count 3 give textures 1, 2, 3 with sort indexes
    /// 1, 2, 3. If no item is created, m_GuideStartButton keeps its previous button.
    /// </summary>
    private void LoadItems(NailCategory category)
    {
        ItemButtonList.Clear();
        var info = category.GetGridInfo();
        m_ItemScroll.GridGroup.SetInfo(info);

        var sortlist = category.GetSortArray();
        if (sortlist != null)
        {
            int count = sortlist.Length;
            for (int i = 0; i < count; i++)
            {
                var item = AddItemButton(category, sortlist[i], i + 1);
                if (i == 0)
                    m_GuideStartButton = item;
            }
        }
        else
        {
            var total = category.GetCount();
            int index = category.GetStartIndex();

            int sortIndex = 0;
            while (index <= total)
            {
                var button = AddItemButton(category, index, sortIndex + 1);
                if (sortIndex == 0)
                    m_GuideStartButton = button;

                ++index;
                ++sortIndex;
            }
        }

        // The clear button restores texture 1 for Shape and 0 for other categories. It is added
        // after the items, with sort index 1, outside ItemButtonList and without an onItemFinished
        // handler.
        int initTextureIndex = category == NailCategory.Shape ? 1 : 0;
        var clearButton = NailItemButton.CreateClearButton(new NailItemData(category, initTextureIndex, 1), m_ItemScroll.GridGroup.transform);
        clearButton.onItemWork = OnItemWork;
        clearButton.SetControl(m_GuideControl, m_Role, m_NailControl);

        m_ItemScroll.InitSize();
        m_ItemScroll.SetGridEnable(true);
    }

    private NailItemButton AddItemButton(NailCategory category, int textureIndex, int sortIndex)
    {
        var data = new NailItemData(category, textureIndex, sortIndex);
        var button = NailItemButton.Create(data, m_ItemScroll.GridGroup.transform, false);
        button.onItemFinished = OnItemFinished;
        button.onItemWork = OnItemWork;
        button.SetControl(m_GuideControl, m_Role, m_NailControl);
        button.name = data.key;
        ItemButtonList.Add(button);
        return button;
    }

    /// <summary>
    /// Same as OnCategoryClick, except it does not hide the previously selected category's guide.
    /// It is used for the default Shape selection during loading.
    /// </summary>
    private void OnDefaultCategoyClick(NailCategoryButton button)
    {
        if (button == m_SelectedCategoryButton)
        {
            return;
        }
        if (m_SelectedCategoryButton != null)
        {
            m_SelectedCategoryButton.Selected = false;
        }
        m_SelectedCategoryButton = button;
        m_SelectedCategoryButton.Selected = true;

        StartCoroutine(UpdateItemList(m_SelectedCategoryButton.category));
        MoveCamera(button.category, null);
    }

    private void OnCategoryClick(NailCategoryButton button)
    {
        if (button == m_SelectedCategoryButton)
        {
            return;
        }
        if (m_SelectedCategoryButton != null)
        {
            m_GuideControl.HideGuide(m_SelectedCategoryButton.category);
            m_SelectedCategoryButton.Selected = false;
        }
        m_SelectedCategoryButton = button;
        m_SelectedCategoryButton.Selected = true;

        StartCoroutine(UpdateItemList(m_SelectedCategoryButton.category));
        MoveCamera(button.category, null);
    }

    /// <summary>
    /// The scale tween fires only when the third distinct key is added. If that third key is Polish
    /// texture 1, the early return skips the check, and the count then moves past 3, so the tween
    /// never fires in that Init.
    /// </summary>
    private void OnItemFinished(NailItemButton button)
    {
        if (!m_UsedHistory.Contains(button.Data.key))
        {
            m_UsedHistory.Add(button.Data.key);

            if (button.Data.category == NailCategory.Polish && button.Data.texture_index == 1)
                return;

            if (m_UsedHistory.Count == 3)
            {
                GetComponentInChildren<TallenorUITweenScaleButton>().PlayTweenScale();
            }
        }
    }

    /// <summary>
    /// Nothing happens in Finger state, when the camera is zoomed onto one finger. Ring moves to
    /// the near anchor only when work starts, and records near as the camera state. Other
    /// categories go to the work anchor when work starts and back to near when it ends. The guide
    /// is shown once the 0.3 s rotation completes.
    /// </summary>
    private void OnItemWork(NailCategory category, bool inWork)
    {
        if (m_State == NailButtonState.Finger)
        {
            return;
        }
        var camGo = Camera.main.gameObject;
        LeanTween.cancel(camGo);
        switch (category)
        {
            case NailCategory.Ring:
                if (inWork)
                {
                    LeanTween.moveLocal(camGo, m_CameraNear.position, 0.3f);
                    LeanTween.rotate(camGo, m_CameraNear.eulerAngles, 0.3f).setOnComplete(() =>
                    {
                        m_GuideControl.ShowGuide(category);
                    });
                    m_CameraState = m_CameraNear;
                }
                break;
            default:
                if (inWork)
                {
                    LeanTween.moveLocal(camGo, m_CameraWork.position, 0.3f);
                    LeanTween.rotate(camGo, m_CameraWork.eulerAngles, 0.3f).setOnComplete(() =>
                    {
                        m_GuideControl.ShowGuide(category);
                    });
                }
                else
                {
                    LeanTween.moveLocal(camGo, m_CameraNear.position, 0.3f);
                    LeanTween.rotate(camGo, m_CameraNear.eulerAngles, 0.3f);
                }
                break;
        }

    }

    /// <summary>
    /// For the five nail categories the state button stays visible and Guide drops back to Hand. In
    /// Finger state the method returns before any move and without calling onFinish. Ring and
    /// Bracelets force Hand, reset the button to Finger and hide it. Bracelets therefore never
    /// takes that early return, which the photo flow relies on.
    /// </summary>
    public void MoveCamera(NailCategory category, System.Action onFinish)
    {
        if (category == NailCategory.Shape ||
            category == NailCategory.Polish ||
            category == NailCategory.Sticker ||
            category == NailCategory.Rhinestone ||
            category == NailCategory.Pattern)
        {
            m_StateButton.gameObject.SetActive(true);
            if (m_State == NailButtonState.Guide)
            {
                m_State = NailButtonState.Hand;
                m_TapEnable = false;
            }
            if (m_State == NailButtonState.Finger)
            {
                return;
            }
        }
        else
        {
            m_State = NailButtonState.Hand;
            m_TapEnable = false;
            m_StateButton.SetState(NailButtonState.Finger);
            m_StateButton.gameObject.SetActive(false);
        }

        bool needAnim = false;
        // Closing an open hand sets needAnim, which forces the camera move even when the target
        // anchor is unchanged.
        if (m_HandState == NailHandState.Open)
        {
            m_Role.Animation.Play("hand_close");
            m_HandState = NailHandState.Close;
            m_NailControl.SetHandState(NailHandState.Close);
            needAnim = true;
        }
        m_GuideControl.HideGuide(NailCategory.Shape);

        Transform target;
        if (category == NailCategory.Bracelets)
        {
            target = m_CameraFar;
        }
        else
        {
            target = m_CameraNear;
        }

        // For example, going from Shape to Polish with a closed hand targets near while
        // m_CameraState is already near, so onFinish runs right away and no tween starts.
        if (target == m_CameraState && needAnim == false)
        {
            if (onFinish != null)
                onFinish();
            return;
        }
        m_CameraState = target;
        GameObject camGo = Camera.main.gameObject;
        LeanTween.cancel(camGo);
        m_CameraInMove = true;
        m_UICollider.SetActive(true);
        // The 1.2 s move owns the completion, which runs after the 1 s rotation. It clears the
        // move flag and collider, re-enables touch, and sets up accessory positions for Bracelets.
        LeanTween.moveLocal(camGo, target.position, 1.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            if (category == NailCategory.Bracelets)
            {
                m_GuideControl.InitAccessoryPosition();
            }
            m_CameraInMove = false;
            m_UICollider.SetActive(false);
            TallenorMainController.Instance.TouchEnable = true;
            if (onFinish != null)
                onFinish();
        });
        LeanTween.rotate(camGo, target.eulerAngles, 1f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Presses are ignored while the camera moves. Hand goes to Guide and enables taps on nails;
    /// Guide cancels back to Hand; Finger returns the camera to near and closes the hand.
    /// </summary>
    private void OnStateClick()
    {
        if (m_CameraInMove)
        {
            return;
        }
        switch (m_State)
        {
            case NailButtonState.Hand:                
                m_State = NailButtonState.Guide;
                m_TapEnable = true;
                m_GuideControl.ShowStateGuide();
                break;
            case NailButtonState.Guide:
                m_GuideControl.HideGuide(NailCategory.Shape);
                m_State = NailButtonState.Hand;
                m_TapEnable = false;
                break;
            case NailButtonState.Finger:
                m_GuideControl.HideGuide(NailCategory.Shape);
                CameraMoveBack();
                m_State = NailButtonState.Hand;
                m_StateButton.SetState(NailButtonState.Finger);
                m_Role.Animation.Play("hand_close");
                m_NailControl.SetHandState(NailHandState.Close);
                m_HandState = NailHandState.Close;
                break;
        }
    }

    /// <summary>
    /// Handles NailHideStateGuideSingal. It leaves Guide for Hand and shows the state button except
    /// for Ring and Bracelets, matching MoveCamera. It requires a selected category button.
    /// </summary>
    private void HideHandGuide()
    {
        if (m_State == NailButtonState.Guide)
        {
            m_State = NailButtonState.Hand;
            m_TapEnable = false;
        }
        if (m_SelectedCategoryButton.category == NailCategory.Ring ||
            m_SelectedCategoryButton.category == NailCategory.Bracelets)
        {
            m_StateButton.gameObject.SetActive(false);
        }
        else
        {
            m_StateButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Taps act only when m_TapEnable is set, which happens only on entering Guide. col.index is
    /// 1-based, so a nail with index 1 uses m_FingerNearTrans[0]. The state changes at once while
    /// the camera tweens for 1 s.
    /// </summary>
    private void OnTapGesture(TapGesture tap)
    {
        if (!m_TapEnable)
        {
            return;
        }
        NailItemTag col = m_NailControl.ColliderControl.GetTouchCollider(NailCategory.Shape, tap.Position);
        if (col == null)
        {
            return;
        }
        m_CameraInMove = true;
        m_UICollider.SetActive(true);
        GameObject camGo = Camera.main.gameObject;
        Transform target = m_FingerNearTrans[col.index - 1];
        LeanTween.moveLocal(camGo, target.position, 1f).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            m_CameraInMove = false;
            m_UICollider.SetActive(false);
            TallenorMainController.Instance.TouchEnable = true;
        });
        LeanTween.rotate(camGo, target.eulerAngles, 1f).setEase(LeanTweenType.linear);

        m_TapEnable = false;
        m_State = NailButtonState.Finger;
        m_StateButton.SetState(NailButtonState.Hand);
        m_GuideControl.HideGuide(NailCategory.Shape);
        m_Role.Animation.Play("hand_open");
        m_NailControl.SetHandState(NailHandState.Open);
        m_HandState = NailHandState.Open;
        m_MoveInCount++;
    }

    /// <summary>
    /// Returns the camera to the near anchor over 1 s. The rotation tween clears the move flag and
    /// collider, and m_CameraState is left unchanged.
    /// </summary>
    private void CameraMoveBack()
    {
        m_CameraInMove = true;
        m_UICollider.SetActive(true);
        GameObject camGo = Camera.main.gameObject;
        Transform target = m_CameraNear;
        LeanTween.moveLocal(camGo, target.position, 1f).setEase(LeanTweenType.linear);
        LeanTween.rotate(camGo, target.eulerAngles, 1f).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            m_CameraInMove = false;
            m_UICollider.SetActive(false);
        });
    }
}
