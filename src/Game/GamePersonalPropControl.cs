/*
 * Manages the props attached to the current role in a personal scene. When prop mode starts, it
 * collects a dress holder for each id in propIds and sends the list to the prop panel. AddProp
 * then creates or re-parents a prop entity and dresses it. It removes other props and role dress
 * items whose cover layers clash with it, and plays an attach animation before binding it to the
 * role. Init must run before AddProp or Clean, since it creates the prop cache and the set of
 * removed dress ids that Clean uses to destroy props and restore the role's outfit.
 */
using System.Collections.Generic;

using UnityEngine;

using ZenmeNia;

using TabTale;



namespace Game

{
	public class GamePersonalPropControl

		: GamePersonalControlBase

	{

		/// <summary>
		/// The panel lists these in array order, skipping any id that has no role config id or no
		/// dress holder.
		/// </summary>
		public GameRoleID[] propIds = new GameRoleID[] {
			GameRoleID.Prop_01,
			GameRoleID.Prop_02,
			GameRoleID.Prop_03,
			GameRoleID.Prop_04,
			GameRoleID.Prop_05,
		};

		/// <summary>
		/// Captured in Init from the owner's CurRole. Props are bound to this role, and clashing
		/// dress items are taken off it.
		/// </summary>
		private TallenorRoleEntity m_Role;

		/// <summary>
		/// Created props cached by prop id, so a repeated AddProp reuses the entity instead of
		/// creating another.
		/// </summary>
		private Dictionary<string, TallenorRoleEntity> m_Props;

		/// <summary>
		/// Prop whose attach animation is still running, or null when none is pending; it is paired
		/// with m_BindingPropCoroutine.
		/// </summary>
		private TallenorRoleEntity m_BindingProp;

		private Coroutine m_BindingPropCoroutine;

		/// <summary>
		/// Role dress item ids removed because a prop covered their layer. The set grows across
		/// AddProp calls and is put back in Clean.
		/// </summary>
		private HashSet<string> m_ConflictedRoleDressIds;



		#region Injects

		[Inject]
		public TallenorAssetControl assetControl {
			get;
			set;
		}

		[Inject]
		public GamePersonalConfigData configData {
			get;
			set;
		}

		[Inject]
		public GamePersonalSwitchToPropModeSignal switchToPropModeSignal {
			get;
			set;
		}

		[Inject]
		public GamePersonalInitPropPanelSignal initPropPanelSignal {
			get;
			set;
		}

		[Inject]
		public GameGlobalData gameGlobalData {
			get;
			set;
		}

		[Inject]
		public GameGLDControl gldControl {
			get;
			set;
		}

		#endregion



		protected override void AddListeners()
		{
			base.AddListeners();

			this.switchToPropModeSignal.AddListener(this.OnSwitchToPropMode);
		}

		protected override void RemoveListeners()
		{
			this.switchToPropModeSignal.RemoveListener(this.OnSwitchToPropMode);

			base.RemoveListeners();
		}



		public override void Init(GamePersonalSceneManager owner)
		{
			base.Init(owner);

			this.m_Role = this.Owner.CurRole;
			this.InitPropConfigs();
		}

		public override void Clean()
		{
			this.CleanPropConfigs();

			base.Clean();
		}

		#region SwitchToPropMode

		private void OnSwitchToPropMode()
		{
			var propHolders = new List<TallenorRoleDressHolder>(this.propIds.Length);
			var configHolder = assetControl.ConfigHolder;
			this.propIds.ForEach((propId) =>
				{
					string roleConfigId = gameGlobalData.GetRoleConfigID(propId);
					if (!string.IsNullOrEmpty(roleConfigId))
					{
						var propHolder = configHolder.GetRoleDressHolder(roleConfigId);
						if (null != propHolder) {
							propHolders.Add(propHolder);
						}
					}
				});

			this.initPropPanelSignal.Dispatch(propHolders);
		}

		#endregion



		#region GamePropConfigs

		private void InitPropConfigs()
		{
			this.m_Props = new Dictionary<string, TallenorRoleEntity>();
			this.m_ConflictedRoleDressIds = new HashSet<string>();
			// Starts with empty prop data, so no prop is recorded until AddProp runs.
			gldControl.RoleProfileUnit.CurrPropData = new GameGLDRolePropData();
		}

		private void CleanPropConfigs()
		{
			this.m_Props.ForEach((prop) =>
				{
					Destroy(prop.gameObject);
				});
			if (this.m_ConflictedRoleDressIds.Count > 0) {
				// Puts every removed role dress item back in one call, after the props that
				// displaced them are destroyed.
				this.m_Role.Dress.AddDressItem(new List<string>(this.m_ConflictedRoleDressIds), null);
			}	
		}

		#endregion



		public void AddProp(string propId, string propItemId)
		{
			var propItemHolder = assetControl.ConfigHolder.GetItemHolder(propItemId);
			if (null == propItemHolder) {
				return;
			}

			var propData = this.configData.PropData.GetPropData(propId);
			if (null == propData) {
				return;
			}

			// Finishes any pending attach at once, so starting a new one never leaves the previous
			// prop unbound.
			this.BreakBindingProp();

			TallenorRoleEntity prop = null;
			// The first use creates the prop on the role; a cached prop is re-parented under the
			// role before being dressed again.
			if (!this.m_Props.ContainsKey(propId))
			{
				prop = this.configData.PropData.AddPropToRole(propId, this.m_Role);
				this.m_Props.Add(propId, prop);
			}
			else
			{
				prop = this.m_Props[propId];
				TallenorLoad.SetParent(prop, this.m_Role.transform, TallenorLoad.TransStayOption.Non);
			}	
			prop.Dress.AddDressItem(propItemId, null);

			// Must be set before CheckPropConfict, which compares this ItemHolder with the other
			// props' holders.
			propData.ItemHolder = propItemHolder;
			gldControl.RoleProfileUnit.CurrPropData = new GameGLDRolePropData(propId, propItemId);

			this.Owner.ShowButtonCompleteEffect(TallenorUIButtonID.Common_Complete);

			this.CheckPropConfict(prop, propData);

			this.CheckRoleDressConfict(propItemHolder);

			this.BindProp(prop, propData);
		}

		private void BreakBindingProp()
		{
			if (null == this.m_BindingProp) {
				return;
			}

			// Stops the animation, then binds the prop directly, doing the same binding the
			// completion callback would have done.
			this.StopCoroutine(this.m_BindingPropCoroutine);
			var propData = this.configData.PropData.GetPropData(this.m_BindingProp.RoleHolder.id);
			this.configData.PropData.BindPropInRole(this.m_BindingProp, propData, this.m_Role, true);
			this.m_BindingPropCoroutine = null;
			this.m_BindingProp = null;
		}

		private void CheckPropConfict(TallenorRoleEntity prop, GamePersonalPropData propData)
		{
			var conflictedProps = new List<TallenorRoleEntity>();
			// Clashing props are collected first and removed afterwards, because the dictionary
			// cannot change while it is being enumerated.
			this.m_Props.ForEach((otherPropId, otherProp) =>
				{
					if (otherProp == prop) {
						return;
					}
					var otherPropData = this.configData.PropData.GetPropData(otherPropId);
					if (propData.ItemHolder.IsCoverLayerConflicted(otherPropData.ItemHolder))
					{
						conflictedProps.Add(otherProp);
						otherPropData.ItemHolder = null;
					}
				});
			conflictedProps.ForEach((conflictedProp) =>
				{
					this.m_Props.Remove(conflictedProp.Dress.DressHolder.id);
					this.Owner.ElementControl.RemoveConfictedProp(conflictedProp);
					Destroy(conflictedProp.gameObject);
				});
		}

		private void CheckRoleDressConfict(TallenorDressItemHolder propItemHolder)
		{
			var propItemCoverLayer = propItemHolder.CoverLayer;

			var roleModels = this.m_Role.Dress.GetAllDressItems();
			
			var conflictedRoleDressIds = new List<string>();
			roleModels.ForEach((modelSet) =>
				{
					// Skips items already taken off by an earlier prop, so an id is never removed
					// twice.
					if (m_ConflictedRoleDressIds.Contains(modelSet.ItemHolder.id)) {
						return;
					}

					if (modelSet.ItemHolder.IsCoverLayerConflicted(propItemCoverLayer)) {
						conflictedRoleDressIds.Add(modelSet.ItemHolder.id);
					}
				});

			conflictedRoleDressIds.ForEach((conflictedItemId) =>
				{
					this.m_Role.Dress.RemoveDressItem(conflictedItemId, null);
					this.m_ConflictedRoleDressIds.Add(conflictedItemId);
				});
		}

		private void BindProp(TallenorRoleEntity prop, GamePersonalPropData propData)
		{
			this.Owner.ElementControl.ClientPlayPropMatchAnim(propData.RoleAnimData);

			this.m_BindingProp = prop;

			var specialAnimData = propData.GetSpecialAnimData(GamePersonalElementAnimID.Prop_Attach);
			// Waits for the attach animation to finish. The callback then binds the prop, clears
			// the pending state and turns the role's animation cross-fading and auto-switching
			// back on.
			this.m_BindingPropCoroutine = base.StartCoroutine(TallenorWait.WaitForYield(
			prop.Animation.StartPlay(specialAnimData),
			() =>
			{
				this.configData.PropData.BindPropInRole(prop, propData, this.m_Role, true);
				this.m_BindingPropCoroutine = null;
				this.m_BindingProp = null;
				this.m_Role.Animation.SetCrossEnable(true);
				this.m_Role.Animation.SetAutoSwithEnable(true);
				this.m_Role.Animation.SwitchAnimation();
			}));		
		}
	}
}
