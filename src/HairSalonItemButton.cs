/*
 * A scroll-list button for one hair shape. InitInfo gives it an icon, an item id and a price, and
 * routes its state control's release back into OnClick. OnClick takes one of two paths. As a
 * bubble (a suggestion copy), it runs Work() for free, locked or unaffordable items and otherwise
 * passes itself to bubbleAction. As a list button, it runs Work() until the item is purchased and
 * then reports itself through onHairItemClick. Bubble copies also ignore drags, and Click() is the
 * silent programmatic entry.
 */
using System;
using ZenmeNia;
using Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HairSalonItemButton : TallenorScrollDragButton
{
	/// <summary>
	/// Only instantiates the prefab under parent; InitInfo must follow, because OnClick reads
	/// m_ButtonStateControl, which InitInfo sets.
	/// </summary>
	public static HairSalonItemButton Create(Transform parent)
	{
		return TallenorLoad.Instantiate<HairSalonItemButton>(HairsalonCategory.HairDress.GetPrefabsName(), parent, TallenorLoad.TransStayOption.Non);
	}

	protected override void OnClick()
	{
		// Bubble path: the copy stands for the list item it suggests.
		if (this.Bubble)
		{
			AdviceContorl.m_AdviceControl.Flurry_StylistSuggestionClicked();
			if (this.m_ButtonStateControl != null && !this.m_ButtonStateControl.IsPurchased)
			{
				if (this.m_ButtonStateControl.m_LabelState == TallenorLockableStateControl.LabelState.Price && this.gldControl.RoleProfileUnit.IsMainRoleCurrencySufficient(this.GetPrice(this.texture_index)))
				{
					AdviceContorl.m_AdviceControl.Baffle(true, Sections.HairCategory);
				}
				// Free, locked or unaffordable items stop here after Work(). For example, a price
				// of 50 with too little currency never reaches bubbleAction.
				if (this.m_ButtonStateControl.m_LabelState == TallenorLockableStateControl.LabelState.GetFree || this.m_ButtonStateControl.m_LabelState == TallenorLockableStateControl.LabelState.Lock || !this.gldControl.RoleProfileUnit.IsMainRoleCurrencySufficient(this.GetPrice(this.texture_index)))
				{
					this.m_ButtonStateControl.Work();
					if (this.m_ButtonStateControl.m_LabelState == TallenorLockableStateControl.LabelState.GetFree)
					{
						// Set only when the label is still GetFree after Work().
						this.PlayFreeEffect = true;
					}
					return;
				}
			}
			AdviceContorl.OperatorItem();
			this.bubbleAction(this);
			TallenorAudio.PlaySound(TallenorAudioID.Button_Click_03, false);
		}
		else
		{
			// List path: the button in the scroll list.
			AdviceContorl.m_AdviceControl.Baffle(false, Sections.HairCategory);
			// justOne starts true and is set again after each applied hair. Only the first click
			// after that copies the label state into the advice control.
			if (this.justOne)
			{
				AdviceContorl.m_AdviceControl.State = this.m_ButtonStateControl.m_LabelState;
			}
			// An unpurchased item only runs its unlock flow here; once it is bought, OnReleased
			// clicks again, which falls through and applies the hair.
			if (!this.m_ButtonStateControl.IsPurchased)
			{
				this.m_ButtonStateControl.Work();
				this.justOne = false;
				if (this.m_ButtonStateControl.m_LabelState == TallenorLockableStateControl.LabelState.GetFree)
				{
					AdviceContorl.m_AdviceControl.Baffle(true, Sections.EyeCategory);
				}
				if (this.m_ButtonStateControl.m_LabelState == TallenorLockableStateControl.LabelState.Price && this.gldControl.RoleProfileUnit.IsMainRoleCurrencySufficient(this.GetPrice(this.texture_index)))
				{
					AdviceContorl.m_AdviceControl.Baffle(true, Sections.EyeCategory);
				}
				return;
			}
			// playAudio is false only for a click started by Click(). That programmatic click stays
			// silent once, and the flag is then reset to true.
			if (this.playAudio)
			{
				TallenorAudio.PlaySound(TallenorAudioID.Button_Click_03, false);
			}
			this.playAudio = true;
			AdviceContorl.m_AdviceControl.Baffle(false, Sections.EyeCategory);
			AdviceContorl.m_AdviceControl.ChooseItem(base.name, this.m_ButtonStateControl.m_LabelState, true);
			this.onHairItemClick(this);
			this.justOne = true;
		}
	}

	/// <summary>
	/// Always leaves playAudio true afterwards, so only this single call is silent.
	/// </summary>
	public void Click()
	{
		this.playAudio = false;
		this.OnClick();
		this.playAudio = true;
	}

	public void SetSelected()
	{
		this.m_Selected.SetActive(true);
	}

	public void SetUnSelected()
	{
		this.m_Selected.SetActive(false);
	}

	[Inject]
	public TallenorGlobalRecordModel globalRecordModel { get; set; }

	[Inject]
	public Game.GameGlobalData GlobalData { get; set; }

	[Inject]
	public TallenorDressStateModel dressStateModel { get; set; }

	[Inject]
	public GameGLDControl gldControl { get; set; }

	/// <summary>
	/// Builds the icon id, item id and price from the index. Index 7 gives "item/hair_007",
	/// "hairsalon_shape_007" and price 60.
	/// </summary>
	public void InitInfo(HairsalonCategory category, int pIconIndex)
	{
		this.Category = category;
		this.texture_index = pIconIndex;
		string spriteId = string.Format("item/hair_{0:D3}", this.texture_index);
		TallenorSprite.SetSprite(this.iconImage, spriteId, false);
		this.iconImage.SetNativeSize();
		TallenorLockableItemData tallenorLockableItemData = new TallenorLockableItemData();
		this.ItemID = string.Format("hairsalon_shape_{0:D3}", pIconIndex);
		tallenorLockableItemData.itemId = this.ItemID;
		// The B version sells through ProductB2; otherwise ProductB1.
		TallenorStoreID storeProductId = (!GameGlobalData.IsBVersion) ? TallenorStoreID.ProductB1 : TallenorStoreID.ProductB2;
		tallenorLockableItemData.storeProductId = storeProductId;
		tallenorLockableItemData.price = this.GetPrice(pIconIndex);
		tallenorLockableItemData.lockType = TallenorLockType.Non;
		this.m_ButtonStateControl = base.GetComponentInChildren<GameButtonStateControl>();
		this.m_ButtonStateControl.InitState(tallenorLockableItemData, this.dressStateModel);
		this.m_ButtonStateControl.OnReleased = new Action(this.OnClick);
	}

	/// <summary>
	/// Index 1 is free. Other indices cycle by (index-1)%3: a remainder of 1 gives 40, 2 gives 50,
	/// anything else 60. So 2→40, 3→50, 4→60, 5→40. An index of 0 or below yields a negative
	/// remainder and therefore 60.
	/// </summary>
	private int GetPrice(int index)
	{
		if (index == 1)
		{
			return 0;
		}
		int remainder = (index - 1) % 3;
		if (remainder == 1)
		{
			return 40;
		}
		if (remainder != 2)
		{
			return 60;
		}
		return 50;
	}

	/// <summary>
	/// Bubble copies swallow the start, move and end of a drag, so dragging one never reaches the
	/// base scroll handling.
	/// </summary>
	protected override void OnCCDragStart(PointerEventData eventData)
	{
		if (this.Bubble)
		{
			return;
		}
		base.OnCCDragStart(eventData);
	}

	protected override void OnCCDragMove(PointerEventData eventData)
	{
		if (this.Bubble)
		{
			return;
		}
		base.OnCCDragMove(eventData);
	}

	protected override void OnCCDragEnd(PointerEventData eventData)
	{
		if (this.Bubble)
		{
			return;
		}
		base.OnCCDragEnd(eventData);
	}

	/// <summary>
	/// Defaults are empty delegates, so invoking before wiring does nothing instead of failing.
	/// </summary>
	public System.Action<HairSalonItemButton> onHairItemClick = delegate(HairSalonItemButton t)
	{
	};

	public int texture_index;

	public System.Action<HairSalonItemButton> bubbleAction = delegate(HairSalonItemButton button)
	{
	};

	public bool Bubble;

	public GameObject m_Selected;

	[SerializeField]
	private Image iconImage;

	public GameButtonStateControl m_ButtonStateControl;

	public HairsalonCategory Category;

	/// <summary>
	/// Cleared after Work() on an unpurchased item and set after a hair is applied.
	/// </summary>
	private bool justOne = true;

	public string ItemID;

	/// <summary>
	/// Raised only in the bubble path when the item stays GetFree after Work().
	/// </summary>
	public bool PlayFreeEffect;

	private bool playAudio = true;
}
