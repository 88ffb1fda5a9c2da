/*
 * Runs the hair salon panel: the category tabs, the scroll list of shape and colour buttons, and
 * the suggestion bubbles. Show slides the panel in and resolves the worn shape. After the slide it
 * opens the first tab and requests a suggestion through AddButton. A tab click rebuilds the list
 * in UpdateList: slide out, clear, then load. Picks arrive in OnItemButtonClick or
 * OnColorButtonClick, which change the role's hair or the paint data and record item ids for the
 * complete button. AddButton prefers an unpurchased paid item from CurCategoryList and falls back
 * to a free pick. It then hands AdviceContorl callbacks so the next suggestion can be requested
 * and the candidate categories pruned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using Game;
using TabTale;
using UnityEngine;

public class HairSalonUIControl : GameView
{
	/// <summary>
	/// Stays null until the first colour pick; the rotate control will not paint while it is null.
	/// </summary>
	public HairPaintingData PaintData
	{
		get
		{
			return this.m_PaintData;
		}
	}

	[Inject]
	public HairSalonPlayCompletePSSignal completePsSignal { get; set; }

	[Inject]
	public TallenorDressStateModel dressStateModel { get; set; }

	[Inject]
	public TallenorRoleControl roleControl { get; set; }

	protected override void Start()
	{
		base.Start();
		this.InitCategory();
	}

	public void InitCategory()
	{
		// Runs from Start, so every tab button already present routes its click to
		// OnCategoryClick.
		HairSalonCategoryButton[] categoryButtons = base.GetComponentsInChildren<HairSalonCategoryButton>();
		for (int i = 0; i < categoryButtons.Length; i++)
		{
			categoryButtons[i].onCategoryClick = new Action<HairSalonCategoryButton>(this.OnCategoryClick);
		}
	}

	private void OnCategoryClick(HairSalonCategoryButton button)
	{
		// Only one tab shows as selected at a time.
		if (this.m_SelectedCategoryButton != null)
		{
			this.m_SelectedCategoryButton.SetUnSeclected();
		}
		button.SetSelected();
		this.m_SelectedCategoryButton = button;
		// The rebuild is asynchronous, so the list is replaced about 0.3 s after the click.
		base.StartCoroutine(this.UpdateList());
		// Painting is allowed only while the colour tab is open.
		this.m_RotateControl.SetPaintEnable(button.category == HairsalonCategory.HairColor);
	}

	private IEnumerator UpdateList()
	{
		// Scrolling stays off while the list is slid out and rebuilt, and is turned back on at the
		// end.
		this.m_ItemScroll.ScrollRect.enabled = false;
		// Slides the grid down by 1675 over 0.3 s; the wait that follows matches the tween, so the
		// clear happens off-screen.
		CCAction.MoveLocalY(this.m_ItemScroll.GridGroup.gameObject, -1675f, 0.3f, LeanTweenType.linear);
		yield return new WaitForSeconds(0.3f);
		// One frame passes after clearing and again after loading before scrolling is re-enabled.
		this.m_ItemScroll.Clear();
		yield return new WaitForEndOfFrame();
		this.LoadtemList();
		yield return new WaitForEndOfFrame();
		this.m_ItemScroll.ScrollRect.enabled = true;
		yield break;
	}

	/// <summary>
	/// Repeats the hand hint every 5 s, shown for 3 s each time, until stopAutoGuide is set by a colour
	/// pick or by opening the shapes tab. stopAutoGuide is checked both before and after the wait.
	/// </summary>
	private IEnumerator AutoPlayGuide()
	{
		yield return new WaitForSeconds(1f);
		this.m_GuideManager.ShowHandClick(this.pos.position);
		yield return new WaitForSeconds(3f);
		this.m_GuideManager.HideHandClick();
		for (;;)
		{
			if (this.stopAutoGuide)
			{
				break;
			}
			yield return new WaitForSeconds(5f);
			if (this.stopAutoGuide)
			{
				break;
			}
			this.m_GuideManager.ShowHandClick(this.pos.position);
			yield return new WaitForSeconds(3f);
			this.m_GuideManager.HideHandClick();
		}
		yield break;
	}

	private void LoadtemList()
	{
		// Both button lists are reset, so DoBubble only finds buttons of the tab just loaded.
		HairsalonCategory category = this.m_SelectedCategoryButton.category;
		this.m_ItemButtonList.Clear();
		this.m_ColorButtonList.Clear();
		// Each category supplies its own grid layout.
		this.m_ItemScroll.GridGroup.SetInfo(category.GetGridInfo());
		if (category == HairsalonCategory.HairDress)
		{
			// Opening shapes stops the colour hint loop, and nothing clears stopAutoGuide again
			// afterwards.
			this.stopAutoGuide = true;
			int itemCount = category.GetItemCount();
			// Shapes are numbered from 1 to the item count. Passing setSelect true lets the worn
			// shape become m_SelectedItemButton.
			for (int i = 1; i <= itemCount; i++)
			{
				HairSalonItemButton item = this.CreateItemButton(category, i, true);
				this.m_ItemButtonList.Add(item);
			}
		}
		else if (category == HairsalonCategory.HairColor)
		{
			// Button j shows colour sortArray[j] and gets sort index j+1, so ids follow sort
			// position, not colour index.
			int[] sortArray = HairsalonCategory.HairColor.GetSortArray();
			int colorCount = sortArray.Length;
			for (int j = 0; j < colorCount; j++)
			{
				int color_index = sortArray[j];
				HairSalonColorButton colorButton = this.CreateColorButton(color_index, j + 1, false);
				this.m_ColorButtonList.Add(colorButton);
			}
			// noColorPicked is cleared by the first colour pick, so the hint only starts before the player
			// has chosen any colour.
			if (this.noColorPicked)
			{
				base.StartCoroutine(this.AutoPlayGuide());
			}
		}
		// Sized after all buttons exist so the scroll range covers the whole list.
		this.m_ItemScroll.InitSize();
		this.m_ItemScroll.SetGridEnable(true);
	}

	/// <summary>
	/// Called through AdviceContorl's UpdateCategoryList once a suggestion is handled.
	/// </summary>
	private void RemoveCategoryList(GameObject ItemGO)
	{
		if (this.showCategory == HairsalonCategory.HairDress)
		{
			// After a shape suggestion, only colours remain candidates. Colour is listed twice,
			// and the free list is emptied.
			this.CurCategoryList = new List<HairsalonCategory>
			{
				HairsalonCategory.HairColor,
				HairsalonCategory.HairColor
			};
			this.FreeCategoryList.Clear();
		}
		else
		{
			// List.Remove drops one occurrence. For example, [Color, Color] becomes [Color] after
			// one colour suggestion and empty after the next.
			this.CurCategoryList.Remove(this.showCategory);
			this.FreeCategoryList.Remove(this.showCategory);
		}
	}

	private void RandomChargeItem()
	{
		// With no paid candidates left, AddButton switches to RandomFreeItem.
		if (this.CurCategoryList.Count == 0)
		{
			this.UseFree = true;
			return;
		}
		// The integer Random.Range excludes its upper bound, so every entry can be picked.
		HairsalonCategory category = this.CurCategoryList[UnityEngine.Random.Range(0, this.CurCategoryList.Count)];
		List<GameObject> list = new List<GameObject>();
		// Builds a hidden (zero-scale) bubble copy for each unpurchased shape, then keeps one of
		// them.
		if (category == HairsalonCategory.HairDress)
		{
			int itemCount = HairsalonCategory.HairDress.GetItemCount();
			for (int i = 1; i <= itemCount; i++)
			{
				string itemId = string.Format("hairsalon_shape_{0:D3}", i);
				bool purchased = this.dressStateModel.IsItemPurchased(itemId);
				if (!purchased)
				{
					HairSalonItemButton hairSalonItemButton = this.CreateItemButton(HairsalonCategory.HairDress, i, false);
					hairSalonItemButton.transform.localScale = Vector3.zero;
					hairSalonItemButton.Bubble = true;
					hairSalonItemButton.bubbleAction = new Action<HairSalonItemButton>(this.OnBubbleAction);
					// Items already the player's (no label: the free shape) are dropped from the
					// suggestions, their objects with them.
					if (hairSalonItemButton.m_ButtonStateControl.m_LabelState == TallenorLockableStateControl.LabelState.None)
					{
						UnityEngine.Object.Destroy(hairSalonItemButton.gameObject);
					}
					else
					{
						list.Add(hairSalonItemButton.gameObject);
					}
				}
			}
		}
		if (category == HairsalonCategory.HairColor)
		{
			int[] sortArray = HairsalonCategory.HairColor.GetSortArray();
			int colorCount = sortArray.Length;
			for (int j = 0; j < colorCount; j++)
			{
				// The purchase id uses sort position j+1, matching the sort index given to the
				// button.
				string colorItemId = string.Format("hairsalon_color_{0:D3}", j + 1);
				bool colorPurchased = this.dressStateModel.IsItemPurchased(colorItemId);
				if (!colorPurchased)
				{
					int color_index = sortArray[j];
					HairSalonColorButton hairSalonColorButton = this.CreateColorButton(color_index, j + 1, true);
					hairSalonColorButton.transform.localScale = Vector3.zero;
					hairSalonColorButton.bubbleAction = new Action<HairSalonColorButton>(this.OnBubbleAction);
					list.Add(hairSalonColorButton.gameObject);
				}
			}
		}
		// Keeps one random candidate as the suggestion and destroys the rest. For example, 5
		// candidates leave 1 and destroy 4.
		if (list.Count > 0)
		{
			this.ShowItemData = list[UnityEngine.Random.Range(0, list.Count)];
			list.Remove(this.ShowItemData);
			list.ForEach(new Action<GameObject>(UnityEngine.Object.Destroy));
		}
		else
		{
			// A category with nothing left to buy moves to the free list. The retry continues
			// until a candidate is found or CurCategoryList is empty; each call removes one entry.
			this.CurCategoryList.Remove(category);
			this.FreeCategoryList.Add(category);
			this.RandomChargeItem();
		}
	}

	/// <summary>
	/// Free picks offer shapes the role is not wearing and colours not yet used in this visit.
	/// </summary>
	private void RandomFreeItem()
	{
		this.UseFree = false;
		HairsalonCategory category = this.FreeCategoryList[UnityEngine.Random.Range(0, this.FreeCategoryList.Count)];
		List<GameObject> list = new List<GameObject>();
		if (category == HairsalonCategory.HairDress)
		{
			int itemCount = HairsalonCategory.HairDress.GetItemCount();
			for (int i = 1; i <= itemCount; i++)
			{
				// Worn state is checked by the role's "girl_hair" id, not by purchase.
				string dressItemId = string.Format("girl_hair_{0:D3}", i);
				if (!this.roleControl.CurRole.Dress.ItemIsDressed(dressItemId))
				{
					HairSalonItemButton hairSalonItemButton = this.CreateItemButton(HairsalonCategory.HairDress, i, false);
					hairSalonItemButton.transform.localScale = Vector3.zero;
					hairSalonItemButton.Bubble = true;
					hairSalonItemButton.bubbleAction = new Action<HairSalonItemButton>(this.OnBubbleAction);
					// CreateItemButton marks the button selected when its index equals
					// m_HairIndex, so the current shape is dropped here too.
					if (hairSalonItemButton.m_Selected.activeSelf)
					{
						UnityEngine.Object.Destroy(hairSalonItemButton.gameObject);
					}
					else
					{
						list.Add(hairSalonItemButton.gameObject);
					}
				}
			}
		}
		if (category == HairsalonCategory.HairColor)
		{
			int[] sortArray = HairsalonCategory.HairColor.GetSortArray();
			int colorCount = sortArray.Length;
			for (int j = 0; j < colorCount; j++)
			{
				string itemId = string.Format("hairsalon_color_{0:D3}", j + 1);
				bool used = false;
				// Scans every used id; a colour counts as used if any entry matches.
				foreach (string usedItemId in this.UseItemIDs)
				{
					if (usedItemId == itemId)
					{
						used = true;
					}
				}
				if (!used)
				{
					int color_index = sortArray[j];
					HairSalonColorButton hairSalonColorButton = this.CreateColorButton(color_index, j + 1, true);
					hairSalonColorButton.transform.localScale = Vector3.zero;
					hairSalonColorButton.bubbleAction = new Action<HairSalonColorButton>(this.OnBubbleAction);
					list.Add(hairSalonColorButton.gameObject);
				}
			}
			// When every colour has been used, the used list is emptied so the retry can offer all
			// colours again.
			if (list.Count == 0)
			{
				this.UseItemIDs.Clear();
			}
		}
		if (list.Count > 0)
		{
			this.ShowItemData = list[UnityEngine.Random.Range(0, list.Count)];
			list.Remove(this.ShowItemData);
			list.ForEach(new Action<GameObject>(UnityEngine.Object.Destroy));
		}
		else
		{
			// Retries with another random free category when nothing qualified.
			this.RandomFreeItem();
		}
	}

	private void AddButton()
	{
		// RandomChargeItem sets UseFree when no paid candidate exists.
		this.RandomChargeItem();
		if (this.UseFree)
		{
			this.RandomFreeItem();
		}
		// The category is read from the kept button's type: an item button means shapes, anything
		// else colours.
		this.showCategory = ((!(this.ShowItemData.GetComponent<TallenorScrollDragButton>() is HairSalonItemButton)) ? HairsalonCategory.HairColor : HairsalonCategory.HairDress);
		this.ShowItemData.transform.localScale = Vector3.one;
		AdviceContorl.BeginAdvice(new List<GameObject>
		{
			this.ShowItemData
		});
		// AdviceContorl keeps these callbacks, so it can ask for the next suggestion and prune
		// categories.
		AdviceContorl.m_AdviceControl.RequestItem = new Action(this.AddButton);
		AdviceContorl.m_AdviceControl.UpdateCategoryList = new Action<GameObject>(this.RemoveCategoryList);
	}

	/// <summary>
	/// A shape bubble may need a tab switch first. The 1.5 s delay gives the switched tab time to
	/// rebuild its list, as in the colour version.
	/// </summary>
	private void OnBubbleAction(HairSalonItemButton button)
	{
		HairSalonCategoryButton[] categoryButtons = base.GetComponentsInChildren<HairSalonCategoryButton>();
		if (button.Category != this.m_SelectedCategoryButton.category)
		{
			foreach (HairSalonCategoryButton hairSalonCategoryButton in categoryButtons)
			{
				if (button.Category == hairSalonCategoryButton.category)
				{
					hairSalonCategoryButton.Click();
					base.StartCoroutine(this.DoBubble(button, true));
				}
			}
		}
		else
		{
			base.StartCoroutine(this.DoBubble(button, false));
		}
	}

	/// <summary>
	/// Colour counterpart of the shape overload: it switches tabs when needed and delays 1.5 s only
	/// in that case.
	/// </summary>
	private void OnBubbleAction(HairSalonColorButton button)
	{
		HairSalonCategoryButton[] categoryButtons = base.GetComponentsInChildren<HairSalonCategoryButton>();
		if (button.Category != this.m_SelectedCategoryButton.category)
		{
			foreach (HairSalonCategoryButton hairSalonCategoryButton in categoryButtons)
			{
				if (button.Category == hairSalonCategoryButton.category)
				{
					hairSalonCategoryButton.Click();
					base.StartCoroutine(this.DoBubble(button, true));
				}
			}
		}
		else
		{
			base.StartCoroutine(this.DoBubble(button, false));
		}
	}

	private IEnumerator DoBubble(HairSalonItemButton pButton, bool delay = false)
	{
		if (delay)
		{
			yield return new WaitForSeconds(1.5f);
		}
		// Swaps the bubble copy for the list button with the same texture_index. If none matches,
		// the copy itself is clicked.
		foreach (HairSalonItemButton hairSalonItemButton in this.m_ItemButtonList)
		{
			if (pButton.texture_index == hairSalonItemButton.texture_index)
			{
				pButton = hairSalonItemButton;
			}
		}
		// Scrolls only when the button is at least 4 units off the scroll's y. For example, a
		// button at y 10 with the scroll at 2 moves the grid down by 8 over 0.2 s.
		if (Mathf.Abs(pButton.transform.position.y - this.m_ItemScroll.transform.position.y) >= 4f)
		{
			LeanTween.moveY(this.m_ItemScroll.GridGroup.gameObject, this.m_ItemScroll.GridGroup.transform.position.y - (pButton.transform.position.y - this.m_ItemScroll.transform.position.y), 0.2f);
		}
		// The 0.3 s wait outlasts the 0.2 s scroll tween, so the click lands after the move;
		// Click() keeps it silent.
		yield return new WaitForSeconds(0.3f);
		pButton.Click();
		yield break;
	}

	private IEnumerator DoBubble(HairSalonColorButton pButton, bool delay = false)
	{
		if (delay)
		{
			yield return new WaitForSeconds(1.5f);
		}
		foreach (HairSalonColorButton hairSalonColorButton in this.m_ColorButtonList)
		{
			// Colours are matched by color_index instead of texture_index.
			if (pButton.color_index == hairSalonColorButton.color_index)
			{
				pButton = hairSalonColorButton;
			}
		}
		if (Mathf.Abs(pButton.transform.position.y - this.m_ItemScroll.transform.position.y) >= 4f)
		{
			LeanTween.moveY(this.m_ItemScroll.GridGroup.gameObject, this.m_ItemScroll.GridGroup.transform.position.y - (pButton.transform.position.y - this.m_ItemScroll.transform.position.y), 0.2f);
		}
		yield return new WaitForSeconds(0.3f);
		pButton.Click();
		yield break;
	}

	/// <summary>
	/// setSelect false is used for bubble copies. They still show the selected marker, but never
	/// become m_SelectedItemButton.
	/// </summary>
	private HairSalonItemButton CreateItemButton(HairsalonCategory category, int pIconIndex, bool setSelect = true)
	{
		HairSalonItemButton hairSalonItemButton = HairSalonItemButton.Create(this.m_ItemScroll.GridGroup.transform);
		hairSalonItemButton.InitInfo(category, pIconIndex);
		hairSalonItemButton.SetUnSelected();
		// Names are the category plus the index, for example "HairDress7". OnClick passes this
		// name to ChooseItem.
		hairSalonItemButton.name = category.ToString() + pIconIndex;
		hairSalonItemButton.onHairItemClick = new Action<HairSalonItemButton>(this.OnItemButtonClick);
		// m_HairIndex decides which shape appears selected when the list is built.
		if (this.m_HairIndex == pIconIndex)
		{
			hairSalonItemButton.SetSelected();
			if (setSelect)
			{
				this.m_SelectedItemButton = hairSalonItemButton;
			}
		}
		return hairSalonItemButton;
	}

	private HairSalonColorButton CreateColorButton(int color_index, int sort_index, bool pBubble)
	{
		HairSalonColorButton hairSalonColorButton = HairSalonColorButton.Create(this.m_ItemScroll.GridGroup.transform);
		// The paint control is handed to every colour button together with its colour and sort
		// index.
		hairSalonColorButton.InitInfo(this.m_PaintColorControl, color_index, sort_index, HairsalonCategory.HairColor, pBubble);
		hairSalonColorButton.SetUnSelected();
		hairSalonColorButton.onHairColorClick = new Action<HairSalonColorButton>(this.OnColorButtonClick);
		Game.HairPaintingData paintData = this.m_PaintData;
		// Building the button for the current colour shows it selected; it is no pick, so nothing
		// counts as a use. A bubble copy never becomes m_SelectedColorButton.
		if (paintData != null && paintData.index == color_index)
		{
			hairSalonColorButton.SetSelected();
			if (!pBubble)
			{
				this.m_SelectedColorButton = hairSalonColorButton;
			}
		}
		return hairSalonColorButton;
	}

	private void OnItemButtonClick(HairSalonItemButton button)
	{
		// Re-clicking the current shape does nothing, so no second use is recorded.
		if (button == this.m_SelectedItemButton)
		{
			return;
		}
		if (this.m_SelectedItemButton != null)
		{
			this.m_SelectedItemButton.SetUnSelected();
		}
		button.SetSelected();
		this.m_SelectedItemButton = button;
		this.m_HairIndex = button.texture_index;
		// Applies the shape, then re-initialises painting on the hair renderer for that shape.
		this.m_RoleControl.SetHair(button.texture_index, true);
		this.m_PaintColorControl.Init(this.m_RoleControl.HairRenderer, button.texture_index);
		if (!this.sendShapeGold)
		{
			this.sendShapeGold = true;
		}
		// Plays the animation roughly 30% of the time.
		if (UnityEngine.Random.Range(0f, 1f) > 0.7f)
		{
			this.m_RoleControl.Role.Animation.Play("salon_zhaojingzi");
		}
		this.m_HairParticle.Play();
		TallenorAudio.PlaySound(TallenorAudioID.Open_Coins, false);
		this.m_CompleteButton.gameObject.SetActive(true);
		// The same id is added again if the player leaves a shape and later picks it again.
		this.UseItemIDs.Add(button.ItemID);
		// The complete button pulses only when the count reaches exactly 3, not on later picks.
		if (this.UseItemIDs.Count == 3)
		{
			this.m_CompleteButton.PlayTweenScale();
		}
	}

	private void OnColorButtonClick(HairSalonColorButton button)
	{
		// Both guide flags change even when the already-selected colour is clicked.
		this.stopAutoGuide = true;
		this.noColorPicked = false;
		if (button == this.m_SelectedColorButton)
		{
			return;
		}
		if (this.m_SelectedColorButton != null)
		{
			this.m_SelectedColorButton.SetUnSelected();
		}
		button.SetSelected();
		this.m_SelectedColorButton = button;
		this.m_PaintData = button.PaintData;
		this.m_PaintColorControl.SetPaintData(button.PaintData);
		// The paint guide plays for the first four colour picks (counts 0 to 3).
		if (this.m_PaintGuideCount >= 0 && this.m_PaintGuideCount < 4)
		{
			this.m_PaintGuide.PlayGuide();
		}
		this.m_PaintGuideCount++;
		this.m_CompleteButton.gameObject.SetActive(true);
		this.UseItemIDs.Add(button.ItemID);
		if (this.UseItemIDs.Count == 3)
		{
			this.m_CompleteButton.PlayTweenScale();
		}
	}

	/// <summary>
	/// Slides the panel in. After the slide it opens the first tab, shows the colour plate, and
	/// spawns the first suggestion. Paint is reset to the worn shape straight away.
	/// </summary>
	public void Show()
	{
		// Clears the old list and tab selection before the slide, so the completion handler starts
		// from a clean state.
		this.m_ItemScroll.Clear();
		this.m_SelectedCategoryButton = null;
		HairSalonCategoryButton[] buttons = base.GetComponentsInChildren<HairSalonCategoryButton>();
		foreach (HairSalonCategoryButton hairSalonCategoryButton in buttons)
		{
			hairSalonCategoryButton.SetUnSeclected();
		}
		// Cancels any running tween on the panel so the new slide is not fought by an old one.
		LeanTween.cancel(base.gameObject);
		LeanTween.moveLocalX(base.gameObject, 0f, 0.5f).setOnComplete(delegate
		{
			// Runs after the 0.5 s slide: dragging is enabled, the first tab opens, the colour
			// plate appears, and the first suggestion is made.
			HairSalonData.Instance.canDrag = true;
			this.OnCategoryClick(buttons[0]);
			this.m_RotateControl.Show();
			this.AddButton();
		});
		LeanTween.moveLocalY(this.m_GoldProcessBar, -56f, 0.3f);
		// The shape the role wears (its kept hair) is the selected one.
		for (int i = 1; i <= HairsalonCategory.HairDress.GetItemCount(); i++)
		{
			if (this.m_RoleControl.Role.Dress.ItemIsDressed(string.Format("girl_hair_{0:D3}", i)))
			{
				this.m_HairIndex = i;
			}
		}
		// Painting is bound to the worn shape before any tab is open.
		this.m_PaintColorControl.Init(this.m_RoleControl.HairRenderer, this.m_HairIndex);
		this.m_RoleControl.SetPoseEnable(false);
		this.m_RotateControl.SetRotateEnable(true);
	}

	[SerializeField]
	private TallenorScrollControl m_ItemScroll;

	[SerializeField]
	private HairSalonRoleControl m_RoleControl;

	[SerializeField]
	private HairPaintColorControl m_PaintColorControl;

	[SerializeField]
	private HairSalonRotateControl m_RotateControl;

	[SerializeField]
	private HairPaintGuide m_PaintGuide;

	[SerializeField]
	private GameObject m_GoldProcessBar;

	[SerializeField]
	private ParticleSystem m_HairParticle;

	[SerializeField]
	private TallenorUITweenScaleButton m_CompleteButton;

	private HairSalonCategoryButton m_SelectedCategoryButton;

	private HairSalonItemButton m_SelectedItemButton;

	private HairSalonColorButton m_SelectedColorButton;

	private HairPaintingData m_PaintData;

	/// <summary>
	/// Shape numbers start at 1, matching the item loops.
	/// </summary>
	private int m_HairIndex = 1;

	private List<HairSalonItemButton> m_ItemButtonList = new List<HairSalonItemButton>();

	private List<HairSalonColorButton> m_ColorButtonList = new List<HairSalonColorButton>();

	private int m_PaintGuideCount;

	public CCGuideManager m_GuideManager;

	public Transform pos;

	private bool stopAutoGuide;

	/// <summary>
	/// Starts with shapes only, so the first paid suggestion is always a shape.
	/// </summary>
	private List<HairsalonCategory> CurCategoryList = new List<HairsalonCategory>
	{
		HairsalonCategory.HairDress
	};

	/// <summary>
	/// Filled by RandomChargeItem with categories that have nothing left to buy.
	/// </summary>
	private List<HairsalonCategory> FreeCategoryList = new List<HairsalonCategory>();

	private GameObject ShowItemData;

	private bool UseFree;

	private bool noColorPicked = true;

	private HairsalonCategory showCategory;

	private List<GameObject> GOs = new List<GameObject>();

	/// <summary>
	/// Holds both shape and colour ids; RandomFreeItem reads it to skip used colours.
	/// </summary>
	private List<string> UseItemIDs = new List<string>();

	private bool sendShapeGold;
}
