/*
 * Builds the fixed setup for the personal dressing scene in three stores: animation sets per scene
 * element, a prop config object, and lists of dialog flows keyed by flow type. The constructor
 * fills all three, so GetElementData, GetDialogFlowData and PropData work as soon as the object
 * exists. Nothing in this class changes the stores after construction. The string constants are
 * shared keys and paths; the dress control sets and removes its lever prompt under
 * IDLE_KEY_DRESS_LEVER.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenmeNia;

namespace Game
{
	public class GamePersonalConfigData 
	{
		// Scene Dialog Key
		public const string IDLE_KEY_DELIVERY        = "idle_pos_data_delivery";
		public const string IDLE_KEY_DIALOG_BOX      = "idle_pos_data_dialog_box";
		public const string IDLE_KEY_DRESS_PANEL     = "idle_pos_data_dress_panel";
		/// <summary>
		/// The dress control uses this same constant both to dispatch and to remove the lever's
		/// idle data, so both sides always agree on the key.
		/// </summary>
		public const string IDLE_KEY_DRESS_LEVER     = "idle_pos_data_dress_lever";
		public const string IDLE_KEY_COMPLETE_BUTTON = "idle_pos_data_complete_button";

		// Effect
		public const string Effect_LikeDress = "effect/effect_personal_dress_like";


		#region Scene Element Config ----------------------------

		/// <summary>
		/// Holds one entry per scene element. It is filled only by InitElementDatas and read only
		/// through GetElementData.
		/// </summary>
		private Dictionary<GamePersonalSceneElementID, GamePersonalSceneElementData> m_ElementDataDic;

		/// <summary>
		/// All three initializers run here, and nothing else assigns their fields, so every getter
		/// depends on this constructor having run.
		/// </summary>
		public GamePersonalConfigData()
		{
			InitElementDatas();
			InitPropDatas();
			InitDailogDatas();
		}

		public GamePersonalPropConfigData PropData
		{
			get { return m_PropConfigData; }
		}

		private void InitElementDatas()
		{
			// Registers four elements: Tallenor, Stylist, Bag and Curtain. Dictionary.Add throws
			// on a repeated key, so each element needs a distinct ElementID.
			m_ElementDataDic = new Dictionary<GamePersonalSceneElementID, GamePersonalSceneElementData>();

			GamePersonalSceneElementData elementData;
			// The main character gets one idle clip, three pose clips and ten special clips keyed
			// by animation ID. Only walk passes a WrapMode, Loop, together with an empty audio
			// string.
			elementData = new GamePersonalSceneElementData(GamePersonalSceneElementID.Tallenor, "tallenor");
			elementData.AnimatorAssetPath = "personal_main_animator";
			// idle
			elementData.AddIdleAnimData(new CCAnimationData("standby"));
			// pose
			elementData.AddPoseAnimData(new CCAnimationData("basic_pose01"));
			elementData.AddPoseAnimData(new CCAnimationData("basic_pose02"));
			elementData.AddPoseAnimData(new CCAnimationData("basic_pose03"));
			// special
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Tallenor_Walk,     new CCAnimationData("walk", string.Empty, WrapMode.Loop));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Tallenor_TryingIn, new CCAnimationData("trying_in",   GameAudioData.player_trying01));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Tallenor_Trying,   new CCAnimationData("trying"));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Tallenor_TryingYes,new CCAnimationData("trying_good", GameAudioData.player_trying02));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Tallenor_TryingNo, new CCAnimationData("trying_on"));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Tallenor_TryingDislike, new CCAnimationData("trying_dislike"));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Tallenor_Like,     new CCAnimationData("congratulate01", GameAudioData.player_congratulate01));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Tallenor_Dislike,  new CCAnimationData("dress_nolike", GameAudioData.player_dress_nolike));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Tallenor_Think,    new CCAnimationData("think"));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Tallenor_ShowClothes, new CCAnimationData("dress_clothes", GameAudioData.player_dress_clothes));
			// The element is stored only after all its clips are added, because the same local is
			// reassigned to the next element right after.
			m_ElementDataDic.Add(elementData.ElementID, elementData);

			// The stylist has two idle clips and no pose clips.
			elementData = new GamePersonalSceneElementData(GamePersonalSceneElementID.Stylist, "stylist");
			elementData.AnimatorAssetPath = "personal_stylist_animator";
			// idle
			elementData.AddIdleAnimData(new CCAnimationData("standby"));
			elementData.AddIdleAnimData(new CCAnimationData("standby1"));
			// special
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Stylist_Pose,   new CCAnimationData("pose", GameAudioData.player02_pose));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Stylist_Give,   new CCAnimationData("give"));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Stylist_Praise, new CCAnimationData("praise"));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Stylist_Look,   new CCAnimationData("look"));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Stylist_No,     new CCAnimationData("no"));
			m_ElementDataDic.Add(elementData.ElementID, elementData);

			// Bag and Curtain set no AnimatorAssetPath and add no idle or pose clips, only special
			// ones.
			elementData = new GamePersonalSceneElementData(GamePersonalSceneElementID.Bag, "bag");
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Bag_Give, new CCAnimationData("shoppingbag"));
			m_ElementDataDic.Add(elementData.ElementID, elementData);

			// Both curtain clips take their sound from TallenorAudioID, while the other elements
			// use GameAudioData.
			elementData = new GamePersonalSceneElementData(GamePersonalSceneElementID.Curtain, "cutain");
			// special
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Curtain_Close, new CCAnimationData("close", TallenorAudioID.Stylist_Lever));
			elementData.AddSpecialAnimData(GamePersonalElementAnimID.Curtain_Open,  new CCAnimationData("open", TallenorAudioID.Stylist_Lever));
			m_ElementDataDic.Add(elementData.ElementID, elementData);
		}

		/// <summary>
		/// The lookup goes through the GetValue extension. What it returns for an ID not registered
		/// above is decided by that extension.
		/// </summary>
		public GamePersonalSceneElementData GetElementData(GamePersonalSceneElementID elementID)
		{
			return m_ElementDataDic.GetValue(elementID);
		}

		#endregion Scene Element Config -------------------------

		#region Prop Config -------------------------------------

		/// <summary>
		/// Created in InitPropDatas and exposed read-only through PropData.
		/// </summary>
		private GamePersonalPropConfigData m_PropConfigData;

		private void InitPropDatas()
		{
			m_PropConfigData = new GamePersonalPropConfigData();
		}

		#endregion Prop Config ----------------------------------

		#region Dialog Flow Config ------------------------------

		/// <summary>
		/// Maps each flow type to a list of alternative flows. Each flow is an array of dialog
		/// entries, and each entry lists one or more dialog asset paths.
		/// </summary>
		private Dictionary<GamePersonalDialogFlowType, List<GamePersonalDialogFlowData>> m_DialogFlowDic;

		private void InitDailogDatas()
		{
			m_DialogFlowDic = new Dictionary<GamePersonalDialogFlowType, List<GamePersonalDialogFlowData>>();

			List<GamePersonalDialogFlowData> dataList;
			GamePersonalDialogFlowData dialogData;
			// FTUE
			dataList = new List<GamePersonalDialogFlowData>();
			// Each list goes into the dictionary before it is filled. Entries added afterwards are
			// still reached through the dictionary, because it holds the same list reference.
			m_DialogFlowDic.Add(GamePersonalDialogFlowType.FTUE, dataList);
			dialogData = new GamePersonalDialogFlowData(new IGamePersonalDialogData[]
			{
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_ftue_02_model"
				}),
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_ftue_03_designer"
				})
			});
			dataList.Add(dialogData);

			// FTUE Stylist Intro
			dataList = new List<GamePersonalDialogFlowData>();
			m_DialogFlowDic.Add(GamePersonalDialogFlowType.FTUE_Stylist_Intro, dataList);
			dialogData = new GamePersonalDialogFlowData(new IGamePersonalDialogData[]
			{
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_ftue_01_designer"
				})
			});
			dataList.Add(dialogData);

			// New Photoshoot
			dataList = new List<GamePersonalDialogFlowData>();
			m_DialogFlowDic.Add(GamePersonalDialogFlowType.New_Photoshoot, dataList);
			// One generic entry can hold several paths, for example three model paths and then two
			// designer paths here. This class does not choose among them.
			dialogData = new GamePersonalDialogFlowData(new IGamePersonalDialogData[]
			{
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_new_photoshoot_01_model", 
					"dialog/personal_dialog_new_photoshoot_02_model", 
					"dialog/personal_dialog_new_photoshoot_03_model"
				}),
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_new_01_designer", 
					"dialog/personal_dialog_new_02_designer"
				})
			});
			dataList.Add(dialogData);

			// New Catwalk
			dataList = new List<GamePersonalDialogFlowData>();
			m_DialogFlowDic.Add(GamePersonalDialogFlowType.New_Catwalk, dataList);
			dialogData = new GamePersonalDialogFlowData(new IGamePersonalDialogData[]
			{
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_new_catwalk_01_model", 
					"dialog/personal_dialog_new_catwalk_02_model", 
					"dialog/personal_dialog_new_catwalk_03_model"
				}),
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_new_01_designer", 
					"dialog/personal_dialog_new_02_designer"
				})
			});
			dataList.Add(dialogData);

			// Complete
			// - Part
			dataList = new List<GamePersonalDialogFlowData>();
			m_DialogFlowDic.Add(GamePersonalDialogFlowType.Complete_Part, dataList);
			dialogData = new GamePersonalDialogFlowData(new IGamePersonalDialogData[]
			{
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_prepare_01_model",
				}),
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_prepare_02_designer"
				})
			});
			dataList.Add(dialogData);

			// - All
			dataList = new List<GamePersonalDialogFlowData>();
			// Complete_All is the only type given two flows, so it is the only one where
			// GetDialogFlowData has more than one to choose from.
			m_DialogFlowDic.Add(GamePersonalDialogFlowType.Complete_All, dataList);
			dialogData = new GamePersonalDialogFlowData(new IGamePersonalDialogData[]
			{
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_contest_01_model",
				}),
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_contest_02_designer"
				})
			});
			dataList.Add(dialogData);
			dialogData = new GamePersonalDialogFlowData(new IGamePersonalDialogData[]
			{
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_contest_03_model",
				}),
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_contest_04_designer"
				})
			});
			dataList.Add(dialogData);

			// No Change
			dataList = new List<GamePersonalDialogFlowData>();
			// No_Change has a single flow holding a single designer path.
			m_DialogFlowDic.Add(GamePersonalDialogFlowType.No_Change, dataList);
			dialogData = new GamePersonalDialogFlowData(new IGamePersonalDialogData[]
			{
				new GamePersonalDialogGenericData(new string[]{
					"dialog/personal_dialog_no_change_01_designer"
				})
			});
			dataList.Add(dialogData);
		}

		public GamePersonalDialogFlowData GetDialogFlowData(GamePersonalDialogFlowType flowType)
		{
			// Gets the list for the type, then passes it to TallenorData.GetRandomItem to pick one
			// flow. Every type added above has at least one entry in its list.
			var dataList = m_DialogFlowDic.GetValue(flowType);
			return TallenorData.GetRandomItem(dataList);
		}

		#endregion Dialog Flow Config ---------------------------

	}
}
