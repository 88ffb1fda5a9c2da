/*
 * One category tab in the category scroll. Create loads the prefab and InitInfo sets the icons and
 * lock state. The category is locked for purchase only in the B version, and only when global data
 * reports it locked for the current scene. Releasing the button state control calls OnClick.
 * OnClick runs the purchase flow for a locked category; otherwise it forwards the click to
 * onCategoryClick and plays a sound unless Click suppressed it.
 */
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;
using System;
using Game;

public class NailCategoryButton : TallenorScrollDragButton
{
    private NailCategory m_Category;

    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private Image m_IconSelected;
    [SerializeField]
    private Image m_Bg;
    [SerializeField]
    private Sprite m_BgSprite;
    [SerializeField]
    private Sprite m_BgSpriteSelected;
    public string flurryKey;
    private GameButtonStateControl m_ButtonStateControl;

    /// <summary>
    /// An empty default delegate means invoking it before a listener is assigned does nothing
    /// instead of throwing.
    /// </summary>
    public Action<NailCategoryButton> onCategoryClick = t => { };

    public NailCategory category { get { return m_Category; } }

    public static NailCategoryButton Create(NailCategory category, Transform parent)
    {
        var button = TallenorLoad.Instantiate<NailCategoryButton>("UI/button/NailCategoryButton", parent);
        button.InitInfo(category);
        return button;
    }

    /// <summary>
    /// InitInfo reads this in the B version, so it must already be set when Create calls InitInfo.
    /// </summary>
    [Inject]
    public GameGlobalData gameGlobalData { get; set; }

    [Inject]
    public NailStateModel nailStateModel { get; set; }

    private void InitInfo(NailCategory category)
    {
        m_Category = category;
        name = category.GetName();
        TallenorSprite.SetSprite(m_Icon, category.GetCategorySpritePath(false), false);
        TallenorSprite.SetSprite(m_IconSelected, category.GetCategorySpritePath(true), false);
        m_IconSelected.gameObject.SetActive(false);
        m_Bg.sprite = m_BgSprite;
        // The lock data uses the category name as item id and a price of 0, with NoAds as the
        // store product.
        m_ButtonStateControl = GetComponentInChildren<GameButtonStateControl>();
        TallenorLockableItemData info = new TallenorLockableItemData
        {
            itemId = category.GetName(),
            storeProductId = TallenorStoreID.NoAds,
            price = 0,
        };
        // Outside the B version the category is never locked, and only the B version assigns an
        // UnlockKey.
        if (GameGlobalData.IsBVersion)
        {
            info.lockType = gameGlobalData.IsLockCategory(gameGlobalData.CurSceneID, category.GetName()) ? TallenorLockType.Purchase : TallenorLockType.Non;
            m_ButtonStateControl.UnlockKey = category.GetName();
        }
        else
        {
            info.lockType = TallenorLockType.Non;
        }
        m_ButtonStateControl.InitState(info, nailStateModel);
        m_ButtonStateControl.OnReleased = OnClick;

    }

    /// <summary>
    /// One-shot flag. Click clears it to silence a single OnClick, and every path through OnClick
    /// sets it back to true.
    /// </summary>
    private bool playAudio = true;
    public bool Selected
    {
        set
        {
            if (value)
            {
                m_Icon.gameObject.SetActive(false);
                m_IconSelected.gameObject.SetActive(true);
                m_Bg.sprite = m_BgSpriteSelected;
            }
            else
            {
                m_Icon.gameObject.SetActive(true);
                m_IconSelected.gameObject.SetActive(false);
                m_Bg.sprite = m_BgSprite;
            }
        }
    }

    protected override void OnClick()
    {
        base.OnClick();
        // A locked category in the B version starts the unlock flow through Work and is not
        // forwarded as a category click.
        if (GameGlobalData.IsBVersion && !m_ButtonStateControl.IsPurchased)
        {
            m_ButtonStateControl.Work();
            playAudio = true;
            return;
        }
        onCategoryClick(this);
        if (playAudio)
        {
            TallenorAudio.PlaySound(TallenorAudioID.Button_Click_02);
        }
        playAudio = true;
    }

    /// <summary>
    /// 点击不触发audio播放
    /// </summary>
    public void Click()                     
    {
        playAudio = false;
        OnClick();
    }

}
