/*
 * Builds a fixed table of five prop configurations and uses it to create props and attach them to
 * a role. The constructor fills two dictionaries: prop data keyed by the role config ID that
 * GameGlobalData gives for each GameRoleID, and a map from scene element ID to that same config
 * ID, so either key reaches the same data. AddPropToRole creates a temporary role entity under the
 * role's transform and sets up its animation and optional shadow. BindPropInRole then reparents
 * the prop to the role's bind bone, optionally snapping both animators to the end of their clips
 * first.
 */
using UnityEngine;
using ZenmeNia;

namespace Game
{
	public class GamePersonalPropConfigData
	{
		public GamePersonalPropConfigData()
		{
			InitPropConfigs();
		}


		private void InitPropConfigs()
		{
            m_PropDataDic = new System.Collections.Generic.Dictionary<string, GamePersonalPropData>();
			m_PropIdDic = new System.Collections.Generic.Dictionary<GamePersonalSceneElementID, string>();

			// Config IDs from GameGlobalData become the dictionary keys. If two props returned the
			// same ID, Dictionary.Add would throw and construction would stop.
			var globalData = ZenmeNia.TallenorRoot.GetInstance<GameGlobalData>();

			GamePersonalPropData data;
            string id;

            // 1 翅膀
            data = new GamePersonalPropData(GamePersonalSceneElementID.Prop_01, "wing");
            data.AnimatorAssetPath = "personal_prop_01_animator";
            data.RoleAnimData = new CCAnimationData("personal_prop_01", GameAudioData.player_personal_prop_01);
            // This bone is looked up on the role in BindPropInRole, and the prop is parented to
            // it.
            data.BindBoneName = "Bip001 Spine2";
            data.AddIdleAnimData(new CCAnimationData("wing_standby"));
            // The Prop_Attach clip registered here is the one BindPropInRole jumps to the end of
            // when binding is interrupted.
            data.AddSpecialAnimData(GamePersonalElementAnimID.Prop_Attach, new CCAnimationData("wing"));
            id = globalData.GetRoleConfigID(GameRoleID.Prop_01);
            m_PropDataDic.Add(id, data);
            m_PropIdDic.Add(GamePersonalSceneElementID.Prop_01, id);

            // 2 太阳镜
            data = new GamePersonalPropData(GamePersonalSceneElementID.Prop_02, "glass");
            data.AnimatorAssetPath = "personal_prop_02_animator";
            data.RoleAnimData = new CCAnimationData("personal_prop_02", GameAudioData.player_personal_prop_02);
            data.BindBoneName = "Bip001 Head";
            data.AddSpecialAnimData(GamePersonalElementAnimID.Prop_Attach, new CCAnimationData("sunglasses"));
            id = globalData.GetRoleConfigID(GameRoleID.Prop_02);
            m_PropDataDic.Add(id, data);
            m_PropIdDic.Add(GamePersonalSceneElementID.Prop_02, id);

            // 3 书包
			data = new GamePersonalPropData(GamePersonalSceneElementID.Prop_03, "bag");
			data.AnimatorAssetPath = "personal_prop_03_animator";
			data.RoleAnimData = new CCAnimationData("personal_prop_03", GameAudioData.player_personal_prop_03);
			data.BindBoneName = "Bip001 Spine2";
            data.AddSpecialAnimData(GamePersonalElementAnimID.Prop_Attach, new CCAnimationData("knapsack"));
            id = globalData.GetRoleConfigID(GameRoleID.Prop_03);
			m_PropDataDic.Add(id, data);
			m_PropIdDic.Add(GamePersonalSceneElementID.Prop_03, id);

			// 4 狗
			data = new GamePersonalPropData(GamePersonalSceneElementID.Prop_04, "dog");
			data.AnimatorAssetPath = "personal_prop_04_animator";
			data.RoleAnimData = new CCAnimationData("personal_prop_04", GameAudioData.player_personal_prop_04);
			// The dog gets an empty bind bone name. It is the only prop here with a shadow target,
			// which AddPropToRole resolves on the prop's own Dress bones and sizes to 5 × 1 × 8.
			data.BindBoneName = string.Empty;
            data.ShadowFollowTarget = "Bip001 Spine2";
            data.ShadowSize = new Vector3(5f, 1f, 8f);
            data.HideInContest = true;
			data.AddIdleAnimData(new CCAnimationData("dog_standby"));
            data.AddPoseAnimData(new CCAnimationData("dog_pose"));
			data.AddSpecialAnimData(GamePersonalElementAnimID.Prop_Attach, new CCAnimationData("dog"));
            // The same dog_walk clip is registered twice: with default settings under
            // Prop_Pet_Walk, and with an empty second argument and WrapMode.Loop under
            // Prop_Pet_Walk_Loop.
            data.AddSpecialAnimData(GamePersonalElementAnimID.Prop_Pet_Walk, new CCAnimationData("dog_walk"));
            data.AddSpecialAnimData(GamePersonalElementAnimID.Prop_Pet_Walk_Loop, new CCAnimationData("dog_walk", string.Empty, WrapMode.Loop));
			id = globalData.GetRoleConfigID(GameRoleID.Prop_04);
			m_PropDataDic.Add(id, data);
			m_PropIdDic.Add(GamePersonalSceneElementID.Prop_04, id);

            // 5 耳机
            data = new GamePersonalPropData(GamePersonalSceneElementID.Prop_05, "headset");
            data.AnimatorAssetPath = "personal_prop_05_animator";
            data.RoleAnimData = new CCAnimationData("personal_prop_05", GameAudioData.player_personal_prop_05);
            data.BindBoneName = "Bip001 Head";
            data.AddSpecialAnimData(GamePersonalElementAnimID.Prop_Attach, new CCAnimationData("headset"));
            id = globalData.GetRoleConfigID(GameRoleID.Prop_05);
            m_PropDataDic.Add(id, data);
            m_PropIdDic.Add(GamePersonalSceneElementID.Prop_05, id);
		}


		public GamePersonalPropData GetPropData(string propId)
		{
			// AddPropToRole treats a null result from this lookup as an unknown prop.
			return m_PropDataDic.GetValue(propId);
		}


		public GamePersonalPropData GetPropData(GamePersonalSceneElementID elemId)
		{
			// Two-step lookup: element ID to config ID, then config ID to data. The direct indexer
			// below cannot miss, because every config ID in m_PropIdDic was added to m_PropDataDic
			// in the same step.
			string id = m_PropIdDic.GetValue(elemId);
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}
			return m_PropDataDic[id];
		}


		public ZenmeNia.TallenorRoleEntity AddPropToRole(string propId, ZenmeNia.TallenorRoleEntity role)
		{
			var data = GetPropData(propId);
			if (data == null)
			{
				return null;
			}
			// The prop is a temporary role created under the role's transform and named by
			// data.ElementName. Unknown ids return null before this point.
			var prop = role.roleControl.CreateTempRole(propId, data.ElementName, role.transform);
			prop.Animation.SetAnimationData(data);
			prop.Animation.SetAnimatorController(data.AnimatorAssetPath);
			prop.Animation.SetCrossEnable(false);
			prop.Animation.SetAutoSwithEnable(true);

            // Shadow setup happens only when a follow target is configured and that bone exists on
            // the prop. Otherwise the shadow keeps the settings it was created with.
            if (!string.IsNullOrEmpty(data.ShadowFollowTarget))
            {
                var bone = prop.Dress.GetBone(data.ShadowFollowTarget);
				UnityEngine.Debug.LogError(data.ShadowFollowTarget + ": " + (bone != null));
                if (bone != null)
                {
                    prop.Shadow.FollowTarget = bone;
                    prop.Shadow.ShadowSize = data.ShadowSize;
                }
            }

			return prop;
		}


		public void BindPropInRole(ZenmeNia.TallenorRoleEntity prop, GamePersonalPropData propData, 
            ZenmeNia.TallenorRoleEntity role, bool interrupted = false)
		{
			// On interrupt, both animators jump on layer 0 to normalized time 1: the prop's attach
			// clip and the role's prop clip. Update(0) applies that end pose at once, so binding
			// uses the finished pose rather than one mid-animation.
			if (interrupted)
			{
				var propAnim = propData.GetSpecialAnimData(GamePersonalElementAnimID.Prop_Attach);
				prop.Animation.animator.Play(propAnim.AnimName, 0, 1f);
				prop.Animation.animator.Update(0);

				role.Animation.animator.Play(propData.RoleAnimData.AnimName, 0, 1f);
                role.Animation.animator.Update(0);
			}

			// If the bone is not found, the prop stays parented where it already is, such as under
			// the role transform set in AddPropToRole.
			var bone = role.Dress.GetBone(propData.BindBoneName);
			if (bone != null)
			{
				prop.transform.SetParent(bone);
			}
		}


		/// <summary>
		/// Prop data keyed by role config ID.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, GamePersonalPropData> m_PropDataDic;
		/// <summary>
		/// Scene element ID to role config ID; every value here is also a key of m_PropDataDic.
		/// </summary>
		private System.Collections.Generic.Dictionary<GamePersonalSceneElementID, string> m_PropIdDic;
	}
}
