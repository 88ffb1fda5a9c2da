using System;
using System.Collections.Generic;
using Game;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZenmeNia;

/// <summary>
/// A gift box of the daily bonus popup. While ButtonEnable and not opened, a click opens it: it draws its reward from
/// DailyBonusData's tables and grants it (gold: the popup builds the coin pile, which credits it; dress: an item of the
/// role's catalogue not owned yet becomes the player's, marked new), then calls OnButtonClick.
/// </summary>
public class DailyRewardItemView : GameView, IPointerClickHandler
{
    private const float OpenTime = 0.5f;
    private const float PulseTime = 0.3f;

    // Shows the reward once the box is opened or revealed.
    [SerializeField]
    public Image awardItemIcon;

    [SerializeField]
    public GameObject AwardEffect;

    // A box that opens by itself when the popup finishes counts as open; set in a view description (none of ours is).
    public bool AutoOpenOnFinish;

    [Inject]
    public ControlRewardItem mControlRewardItem { get; set; }

    [Inject]
    public GenerCoinGroundSignal generCoinGroundSignal { get; set; }

    [Inject]
    public GameGLDControl gldControl { get; set; }

    [Inject]
    public TallenorRoleControl roleControl { get; set; }

    [Inject]
    public TallenorDressStateModel dressStateModel { get; set; }

    public bool ButtonEnable { get; set; }

    public Action OnButtonClick { get; set; }

    public bool HaveOpenGift { get; private set; }

    // What the box holds, once drawn.
    public DailyRewardItemData mItemData { get; private set; }

    private DailyBonusData gameData
    {
        get { return DailyBonusData.Instance; }
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        mControlRewardItem.AddListener(OnControlRewardItem);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        mControlRewardItem.RemoveListener(OnControlRewardItem);
    }

    private void OnControlRewardItem(bool enable)
    {
        if (!HaveOpenGift)
        {
            ButtonEnable = enable;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (ButtonEnable && !HaveOpenGift)
        {
            Open();
            OnButtonClick();
        }
    }

    // Opens the box if it isn't yet; while today's gift is still to be claimed, that counts as the pick. Returns the
    // length of the opening.
    public float OpenAuto()
    {
        if (HaveOpenGift)
        {
            return 0f;
        }
        Open();
        if (gameData.DailyGiftAvailable)
        {
            OnButtonClick();
        }
        return OpenTime;
    }

    // Reveals what the box held, without granting it.
    public void ShowGift()
    {
        DailyRewardType type = Take(gameData.dailyRewardRate);
        mItemData = type == DailyRewardType.Gold ? TakeCoin() : new DailyRewardItemData { type = type };
        Reveal(" shows: " + Describe(null));
    }

    // A short pulse of a closed box; returns its length.
    public float ShowGiftAnim()
    {
        if (HaveOpenGift)
        {
            return 0f;
        }
        Pulse(PulseTime);
        return PulseTime;
    }

    private void Open()
    {
        HaveOpenGift = true;
        ButtonEnable = false;
        TallenorAudio.PlaySound(TallenorAudioID.Box_Open, false);
        Pulse(OpenTime);

        string dressId = null;
        if (Take(gameData.dailyRewardRate) == DailyRewardType.Dress)
        {
            dressId = NewDressId();
        }
        if (dressId == null)
        {
            mItemData = TakeCoin();
            generCoinGroundSignal.Dispatch(transform, mItemData.coin);
        }
        else
        {
            mItemData = new DailyRewardItemData { type = DailyRewardType.Dress };
            dressStateModel.SetItemPurchased(dressId);
            gldControl.StateUnit.AddNewRewardDressItem(dressId);
        }
        Reveal(" opened: " + Describe(dressId));
    }

    private void Reveal(string what)
    {
        awardItemIcon.gameObject.SetActive(true);
        AwardEffect.SetActive(true);
        Debug.Log(name + what);
    }

    private string Describe(string dressId)
    {
        return mItemData.type == DailyRewardType.Gold ? mItemData.coin + " coins" : ("dress " + dressId).TrimEnd();
    }

    private void Pulse(float time)
    {
        LeanTween.scale(gameObject, Vector3.one * 1.15f, time / 2).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
        {
            LeanTween.scale(gameObject, Vector3.one, time / 2).setEase(LeanTweenType.easeInQuad);
        });
    }

    // A dress item of the role's catalogue that the player doesn't own yet (neither free nor unlocked) and that coins or
    // a video unlock, not the store alone, or null when there is none.
    private string NewDressId()
    {
        List<string> ids = new List<string>();
        foreach (TallenorRoleDressSceneHolder sceneHolder in roleControl.CurRole.Dress.DressHolder.sceneHolders)
        {
            foreach (List<TallenorRoleDressItemHolder> items in sceneHolder.items.Values)
            {
                foreach (TallenorRoleDressItemHolder item in items)
                {
                    bool free = item.lockType == TallenorLockType.Non && item.price <= 0;
                    if (!free && item.lockType != TallenorLockType.IAP && !dressStateModel.IsItemPurchased(item.id) && !ids.Contains(item.id))
                    {
                        ids.Add(item.id);
                    }
                }
            }
        }
        return TallenorData.GetRandomItem(ids);
    }

    // A coin reward still in the table; once the table is used up, any of the coin rewards.
    private DailyRewardItemData TakeCoin()
    {
        return gameData.CoinDatasTemp.Count > 0 ? Take(gameData.CoinDatasTemp) : TallenorData.GetRandomItem(gameData.AllRewardItemDatas_Coin);
    }

    // A random entry of the list, taken out of it.
    private static T Take<T>(List<T> items)
    {
        T item = TallenorData.GetRandomItem(items);
        items.Remove(item);
        return item;
    }
}
