/*
 * Picks one makeup item to suggest for the eyes or face scene and hands it, wrapped in a scaled
 * parent object, to the advice system. Start seeds the category pool from curSceneID, and
 * InitRandom points the advice control's item request at RandomGetItemButtons and its category
 * update at RemoveCategoryList. Each request first tries a random category for an unpurchased
 * item, moving categories with none left into a free pool. When that pool is used, items whose
 * keys are in the makeup history are skipped. Tapping the bubble switches to the item's category
 * if needed, scrolls to the matching list button and clicks it.
 */
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using UnityEngine;

namespace Game
{
	public class MakeupRandomButton : TabTale.GameView
	{
		[SerializeField]
		GameMakeupUIControl UIControl;

		[SerializeField]
		TallenorScrollControl m_ItemScroll;

		public TallenorSceneID curSceneID;
		[Inject]
		public MakeupCategoryClickSignal 	categoryClickSignal { set; get;}
		[Inject]
		public ITallenorMakeupData 		MakeupData {get;set;}
		[Inject]
		public TallenorDressStateModel dressStateModel{ set; get; }
		[Inject]
		public TallenorRoleControl roleControl { set; get; }
		private TallenorMakeupItemData ShowItemData; 
		/// <summary>
		/// Set by RandomChargeItem once CurCategoryList is empty so RandomGetItemButtons falls back
		/// to RandomFreeItem, which clears it again.
		/// </summary>
		private bool UseFree = false;
		/// <summary>
		/// Categories still searched for unpurchased items; entries leave when they run out or
		/// through RemoveCategoryList.
		/// </summary>
		private List<TallenorMakeupCategory> CurCategoryList = new List<TallenorMakeupCategory>();
		/// <summary>
		/// Categories whose items were all purchased or excluded in the paid pass; RandomFreeItem
		/// draws from these.
		/// </summary>
		private List<TallenorMakeupCategory> FreeCategoryIDs = new List<TallenorMakeupCategory>();


		[SerializeField]
		MakeupNewControl control;

		protected override void Start ()
		{
			base.Start ();
			GetCategoryList ();
		}

		void GetCategoryList()
		{
			// Scene IDs other than eyes and face leave the list empty, and so the free pool too:
			// no item is suggested.
			switch (curSceneID) {
			case TallenorSceneID.MakeupEyes:
				CurCategoryList.Add (TallenorMakeupCategory.Eyebrow);
				CurCategoryList.Add (TallenorMakeupCategory.Eyelash);
				CurCategoryList.Add (TallenorMakeupCategory.ForeheadPainting);
				CurCategoryList.Add (TallenorMakeupCategory.Eyecolor);
				CurCategoryList.Add (TallenorMakeupCategory.Eyeshadow);
				break;
			case TallenorSceneID.MakeupFace:
				CurCategoryList.Add (TallenorMakeupCategory.Cheek);
				CurCategoryList.Add (TallenorMakeupCategory.Eyeline);
				CurCategoryList.Add (TallenorMakeupCategory.Lipgloss);			
				CurCategoryList.Add (TallenorMakeupCategory.Lipstick);
				CurCategoryList.Add (TallenorMakeupCategory.Painting);
				break;
			default:
				break;
			}
		}

		public void InitRandom(){
			AdviceContorl.BeginAdvice (null);
		
			// The callbacks are assigned after the first BeginAdvice call, so later requests and
			// category updates come back to this class.
			AdviceContorl.m_AdviceControl.RequestItem = RandomGetItemButtons;
			AdviceContorl.m_AdviceControl.UpdateCategoryList = RemoveCategoryList;
		}



		/// <summary>
		/// Drops the category of the item button found under ItemGO from both pools, so later picks
		/// skip it.
		/// </summary>
		void RemoveCategoryList(GameObject ItemGO )
		{
		
			CurCategoryList.Remove (ItemGO.transform.GetComponentInChildren<MakeupItemButton> ().MakeupItemData.Category);
			FreeCategoryIDs.Remove(ItemGO.transform.GetComponentInChildren<MakeupItemButton> ().MakeupItemData.Category);
		}

		void RandomChargeItem()
		{
			if (CurCategoryList.Count == 0) {
				UseFree = true;
				return;
			} 
			var ID = CurCategoryList [UnityEngine.Random.Range (0, CurCategoryList.Count)];
			var List = MakeupData.GetItemList (ID);
			var Path = MakeupData.GetCategoryData (ID).m_ItemPrefabsPath;

			List<TallenorMakeupItemData> RandomList = new List<TallenorMakeupItemData> ();
			foreach (TallenorMakeupItemData i in List) {
				// The key is the category name plus the 1-based index padded to three digits:
				// Lipstick with m_Index 4 gives "Lipstick_005".
				string Name = string.Format (i.Category.ToString()+"_{0:D3}", i.m_Index + 1);

				bool IsPurchased = dressStateModel.IsItemPurchased (Name);

				if (!IsPurchased) {
					// These three keys are never offered by the paid pass, even when unpurchased.
					if (Name!="Eyebrow_001" && Name!="Eyecolor_001" && Name!="Eyelash_001") {
						RandomList.Add (i);
					}
				}
			}

			if(RandomList.Count>0)
			{
				ShowItemData = RandomList [UnityEngine.Random.Range (0, RandomList.Count)];
			}else{
				// Each empty category moves to the free pool and is not drawn again, so the
				// recursion ends within the list's size and then sets UseFree.
				CurCategoryList.Remove (ID);
				FreeCategoryIDs.Add (ID);
				RandomChargeItem ();
			}
		}

		void RandomFreeItem()
		{
			UseFree = false;
			Debug.LogError ("免费列表 " + FreeCategoryIDs.Count);
			// With no free category left there is nothing to suggest.
			if (FreeCategoryIDs.Count == 0) {
				ShowItemData = null;
				return;
			}
			var category = FreeCategoryIDs [UnityEngine.Random.Range (0, FreeCategoryIDs.Count)];
		
			var items = MakeupData.GetItemList (category);
			List<TallenorMakeupItemData> candidates = new List<TallenorMakeupItemData> ();
			foreach (TallenorMakeupItemData itemData in items) {
				string itemKey = string.Format (itemData.Category.ToString()+"_{0:D3}", itemData.m_Index + 1);
				// With a history, any item whose key appears in it is skipped; with an empty
				// history only Eyelash_001 is left out.
				if (control.m_MakeupHistory.Count != 0) {
					bool repeat = false;
					foreach (string usedKey in control.m_MakeupHistory) {
						
						if (itemKey == usedKey) {
							repeat = true;
						}
					}

					if (repeat == false) {
						candidates.Add (itemData);
					}
				} else {
					if (itemKey !="Eyelash_001") {
						candidates.Add (itemData);
					}
				}  
			
			}

			if(candidates==null || candidates.Count == 0){
				// Discarding an empty category and retrying ends either with a pick or with the
				// pool empty and ShowItemData null.
				FreeCategoryIDs.Remove (category);
				RandomFreeItem ();
				return;
			}
			if(candidates.Count>0)
			{
				ShowItemData = candidates [UnityEngine.Random.Range (0, candidates.Count)];

			}
			else
			{
				Debug.LogError ("SB,you 问题");
			}
		}

		public void RandomGetItemButtons()
		{
			
			// When the paid pass sets UseFree, the free pass replaces ShowItemData, including any
			// value left from an earlier request.
			RandomChargeItem ();
			if (UseFree) {
				RandomFreeItem ();
			}

			List<GameObject> suggestions = new List<GameObject> ();
			// Nothing to suggest: the advice gets an empty list and shows no bubble.
			if (ShowItemData == null) {
				AdviceContorl.BeginAdvice (suggestions);
				return;
			}

			string prefabsPath = MakeupData.GetCategoryData (ShowItemData.Category).m_ItemPrefabsPath;

			MakeupItemButton item = MakeupItemButton.Create (prefabsPath, null,true);  
			item.InitInfo (ShowItemData);
			item.transform.localPosition = new Vector3 (0, 0, 0);
			item.bubbleAction = OnBubbleAction;
			// An item whose selected mark is active is destroyed and a fresh pick is made.
			if (item.m_Selected != null && item.m_Selected.activeSelf) {

				Destroy (item.gameObject);
				RandomGetItemButtons ();
				return;
			}

			// A Normal-labelled item is also rejected while paid categories remain; once they are
			// gone it is accepted.
			if (item.LabelState == MakeupItemButton.LabelStateType.Normal && CurCategoryList.Count > 0) {
				Destroy (item.gameObject);
				RandomGetItemButtons ();
				return;
			}
				
			// The button is wrapped in a parent scaled to 0.9 and named after the item before it
			// is passed to the advice system.
			var bubbleParent =new GameObject("bParent");
			item.transform.SetParent (bubbleParent.transform);
			bubbleParent.transform.localScale = new Vector3 (0.9f, 0.9f, 0.9f);
			bubbleParent.name = item.name;
			suggestions.Add(bubbleParent);
			AdviceContorl.BeginAdvice (suggestions);
		}



		void OnBubbleAction( MakeupItemButton pButton )
		{
			// Only a different category needs the category button clicked first; the matching
			// button gets a delayed DoBubble.
			if( pButton.MakeupItemData.Category != this.UIControl.CurCategoryButton.CategoryData.Category )
			{
				// 如果不是点在当前类别图标上，则选择正确的类别图标
				foreach( MakeupCategoryButton button in this.UIControl.CategoryButtonList )
				{
					if( pButton.MakeupItemData.Category == button.CategoryData.Category )
					{
						this.categoryClickSignal.Dispatch( button );
						StartCoroutine (DoBubble (pButton,true));
						break;					
					}
				}
			}else{
				
				StartCoroutine (DoBubble (pButton,false));
			}

		}

		bool PlayFree;
		IEnumerator DoBubble (MakeupItemButton pButton,bool delay = false)
		{
			// Stored before the waits; the field is cleared once the effect plays.
			PlayFree = pButton.PlayFreeEffect;
			if (delay) {
				yield return new WaitForSeconds (1.5f);
			}

			foreach (MakeupItemButton button in this.UIControl.ButtonList) {
				// The bubble's button is swapped for the list button with the same m_Index; if
				// none matches, the bubble button itself is scrolled to and clicked.
				if (button.MakeupItemData.m_Index == pButton.MakeupItemData.m_Index) {
					pButton = button;
					break;
				}
			}
			// Scrolls only when the button is 4 or more units from the scroll vertically: with the
			// button at y 7 and the scroll's grandparent at y 1, the grid moves down 6 over 0.2 s.
			if (Mathf.Abs (pButton.transform.position.y - m_ItemScroll.transform.position.y) >= 4) {	
				LeanTween.moveY (m_ItemScroll.GridGroup.gameObject, m_ItemScroll.GridGroup.transform.position.y - (pButton.transform.position.y - m_ItemScroll.transform.parent.parent.position.y), 0.2f);
			}

			yield return new WaitForSeconds (0.3f);
			// Runs 0.3 s after the optional scroll; the free effect and sound follow only when the
			// bubble's PlayFreeEffect was set.
			pButton.Click ();

			if (PlayFree) {
				TallenorLoad.Instantiate ("particle_getfree", pButton.transform, TallenorLoad.TransStayOption.Local);
				ZenmeNia.TallenorAudio.PlaySound (TallenorAudioID.Button_Click_07,false);
				PlayFree = false;
			}
		}
	}
}
