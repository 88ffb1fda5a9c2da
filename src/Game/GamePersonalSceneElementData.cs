/*
 * Holds one personal-scene element's animation clips in three groups: idle clips, pose clips, and
 * special clips looked up by id. GetNextAnimData is the sequencer. It hands out random idle clips
 * while a countdown lasts, then one random pose clip, and draws a new countdown each time the old
 * one runs out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenmeNia;

namespace Game
{
	public class GamePersonalSceneElementData : ISceneAnimationData
	{
		public GamePersonalSceneElementData(GamePersonalSceneElementID id, string name)
		{
			ElementID = id;
			ElementName = name;

			ResetIdleAnimRepeatCount();
		}

		public string ElementName { get; private set; }
		public GamePersonalSceneElementID ElementID { get; private set; }
		public string AnimatorAssetPath { get; set; }

		private List<CCAnimationData> m_IdleAnimDatas = new List<CCAnimationData>();
		public void AddIdleAnimData(CCAnimationData animData)
		{
			m_IdleAnimDatas.Add(animData);
		}

		/// <summary>
		/// Number of idle clips left before the next pose; first drawn in the constructor.
		/// </summary>
		private int m_IdleAnimRepeatCount;
		private const int IDLE_ANIM_DEFAULT_REPEAT_COUNT_MIN = 2;
		private const int IDLE_ANIM_DEFAULT_REPEAT_COUNT_MAX = 5;
		private int m_IdleAnimRepeatCountMin = IDLE_ANIM_DEFAULT_REPEAT_COUNT_MIN;
		private int m_IdleAnimRepeatCountMax = IDLE_ANIM_DEFAULT_REPEAT_COUNT_MAX;

		public void SetIdleAnimRepeatCountRange(int min, int max)
		{
			m_IdleAnimRepeatCountMin = min;
			m_IdleAnimRepeatCountMax = max;
		}

		private void ResetIdleAnimRepeatCount()
		{
			// Unity's integer Random.Range excludes max, so the defaults give 2, 3 or 4. The
			// constructor draws before any SetIdleAnimRepeatCountRange call can happen, so a new
			// range only takes effect from the next draw.
			m_IdleAnimRepeatCount = UnityEngine.Random.Range(m_IdleAnimRepeatCountMin, m_IdleAnimRepeatCountMax);
		}

		private List<CCAnimationData> m_PoseAnimDatas = new List<CCAnimationData>();
		public void AddPoseAnimData(CCAnimationData animData)
		{
			m_PoseAnimDatas.Add(animData);
		}

		private Dictionary<GamePersonalElementAnimID, CCAnimationData> m_SpecialAnimDatas = new Dictionary<GamePersonalElementAnimID, CCAnimationData>();
		public void AddSpecialAnimData(GamePersonalElementAnimID animId, CCAnimationData animData)
		{
			// The first clip added for an id is kept; later ones for the same id are ignored.
			if (m_SpecialAnimDatas.ContainsKey(animId))
				return;

			m_SpecialAnimDatas.Add(animId, animData);
		}

		public CCAnimationData GetSpecialAnimData(GamePersonalElementAnimID animId)
		{
			return m_SpecialAnimDatas.GetValue(animId);
		}
			
		public CCAnimationData GetNextAnimData()
		{
			// Pose
			if (m_IdleAnimRepeatCount <= 0)
			{
				// Example: a count of 3 yields three idle clips (3 to 2 to 1 to 0), and the fourth
				// call draws a new count and returns a pose. With no pose clips, the call falls
				// through and returns an idle clip, already counting against the new draw.
				ResetIdleAnimRepeatCount();

				if (m_PoseAnimDatas.Count > 0)
				{
					int pIndex = UnityEngine.Random.Range(0, m_PoseAnimDatas.Count);
					return m_PoseAnimDatas[pIndex];
				}
			}

			// Idle
			if (m_IdleAnimDatas.Count > 0) 
			{
				m_IdleAnimRepeatCount--;
				int iIndex = UnityEngine.Random.Range(0, m_IdleAnimDatas.Count);
				return m_IdleAnimDatas[iIndex];
			}

			// Reached only when there are no idle clips and no pose was returned above.
			return null;
		}
	}
}
