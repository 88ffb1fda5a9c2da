/*
 * Chooses which animation clip a contest character plays next, based on the scene kind fixed at
 * construction. Each GetNextAnimData call advances a counter. The first call, and any call after
 * isFinish is set, returns a standby clip. Later calls either draw at random from basic and theme
 * poses (Capture) or alternate standby with an occasional basic pose (Catwalk). Callers steer the
 * choice by setting the public flags between calls. isPicPose and isContainPose let callers
 * classify or look up returned clips.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ZenmeNia;

namespace Game
{
	public class ContestAnimationData : ISceneAnimationData
	{
		public enum AnimationType
		{
			Ready,
			Capture,
			Catwalk,
			Npc,
		}

		/// <summary>
		/// Shared clip definitions used by every instance: animation name, an audio id from
		/// GameAudioData or string.Empty, and wrap mode.
		/// </summary>
		public static CCAnimationData CA_Walk = new CCAnimationData("walk", string.Empty, WrapMode.Loop);

		public static CCAnimationData CA_Basic_Standby = new CCAnimationData("photo_standby2", string.Empty, WrapMode.Once);
		public static CCAnimationData CA_Vote_Standby = new CCAnimationData("standby", string.Empty, WrapMode.Once);

		public static CCAnimationData CA_Contest_Walk_Miss_01 = new CCAnimationData("walk_fall", string.Empty, WrapMode.Once);

		public static CCAnimationData CA_Basic_Pose_01 = new CCAnimationData("photo_01", GameAudioData.player_pose_01, WrapMode.Once);
		public static CCAnimationData CA_Basic_Pose_02 = new CCAnimationData("photo_02", GameAudioData.player_pose_02, WrapMode.Once);
		public static CCAnimationData CA_Basic_Pose_03 = new CCAnimationData("photo_03", GameAudioData.player_pose_03, WrapMode.Once);
		public static CCAnimationData CA_Contest_Vote = new CCAnimationData("vote_select", GameAudioData.player_vote_select, WrapMode.Once);
		public static CCAnimationData CA_Contest_Crown = new CCAnimationData("vote_crown", string.Empty, WrapMode.Once);

		public static CCAnimationData CA_Contest_Lose_01 = new CCAnimationData("lose01", GameAudioData.player_lose01, WrapMode.Once);
		public static CCAnimationData CA_Contest_Lose_02 = new CCAnimationData("lose02", GameAudioData.player_lose02, WrapMode.Once);
		public static CCAnimationData CA_Contest_Congratulate_01 = new CCAnimationData("congratulate01", GameAudioData.player_congratulate01, WrapMode.Once);
		public static CCAnimationData CA_Contest_Congratulate_02 = new CCAnimationData("congratulate02", GameAudioData.player_congratulate02, WrapMode.Once);

		public static CCAnimationData CA_Contest_Flower = new CCAnimationData("vote_rose", GameAudioData.player_vote_win, WrapMode.Once);
		public static CCAnimationData CA_Contest_Flower_Standby = new CCAnimationData("vote_rosestan", string.Empty, WrapMode.Loop);

		public static CCAnimationData CA_Contest_To_Standy = new CCAnimationData("photo_interim1", string.Empty, WrapMode.Once);
		public static CCAnimationData CA_Contest_Standy_To = new CCAnimationData("photo_interim2", string.Empty, WrapMode.Once);

		/// <summary>
		/// For Catwalk this holds the three shared photo poses; every other type builds five
		/// basic_pose clips of its own.
		/// </summary>
		readonly List<CCAnimationData> m_BasicPoseData;
		readonly Dictionary<ContestThemeId, List<CCAnimationData>> m_ThemeScenePoseDict;

		/// <summary>
		/// Built per instance; isPicPose compares against these two objects, so only they count as
		/// non-photo clips.
		/// </summary>
		readonly CCAnimationData m_Standby;
		readonly CCAnimationData m_Loser;
		
		public bool isFinish = false;

		public bool isRandomBasicPos = false;
		public bool isTScene = false;

		public bool hasDog = false;

		/// <summary>
		/// Remembers the last clip picked in the Catwalk non-T branch so that a basic pose can only
		/// follow standby. It starts null, so the first pass through that branch returns standby.
		/// </summary>
		CCAnimationData m_LastAnim = null;

		readonly AnimationType m_Type = AnimationType.Ready;
		/// <summary>
		/// Starts at -1 so that the first GetNextAnimData call increments it to 0, the "first call"
		/// case.
		/// </summary>
		int m_Index = -1;

		/// <summary>
		/// The constructor fills the pose tables; only Catwalk uses the shared CA_Basic_Pose clips.
		/// </summary>
		public ContestAnimationData(AnimationType pType)
		{
			m_Type = pType;
			m_Standby = new CCAnimationData("photo_standby2", string.Empty, WrapMode.Once);
			m_Loser = new CCAnimationData("loser", string.Empty, WrapMode.Once);

			//basic pose list
			if(pType == AnimationType.Catwalk)
			{
				m_BasicPoseData = new List<CCAnimationData>
				{
					CA_Basic_Pose_01,
					CA_Basic_Pose_02,
					CA_Basic_Pose_03
				};
			}
			else
			{
				m_BasicPoseData = new List<CCAnimationData>
				{
					new CCAnimationData("basic_pose01", string.Empty, WrapMode.Once),
					new CCAnimationData("basic_pose02", string.Empty, WrapMode.Once),
					new CCAnimationData("basic_pose03", string.Empty, WrapMode.Once),
					new CCAnimationData("basic_pose04", string.Empty, WrapMode.Once),
					new CCAnimationData("basic_pose05", string.Empty, WrapMode.Once)
				};
			}
			
			string[] themeNames = 
			{
				"colorful",
				"fashion",
				"firstdate"
			};
			
			m_ThemeScenePoseDict = new Dictionary<ContestThemeId, List<CCAnimationData>>();
			// Matched to themeNames by position, so both arrays must keep the same order and length.
			// Each theme gets "<name>_pose01" and "_pose02".
			ContestThemeId[] themeIds = 
			{
				ContestThemeId.SummerTime, 
				ContestThemeId.Fashion,
				ContestThemeId.FirstDate
			};
			
			for(int i = 0; i < themeNames.Length; i ++)
			{
				string themeName = themeNames[i];
				List<CCAnimationData> poses = new List<CCAnimationData>();
				for(int j = 1; j <= 2; j ++)
				{
					poses.Add(new CCAnimationData(themeName + "_pose0" + j, string.Empty, WrapMode.Once));
				}
				m_ThemeScenePoseDict.Add(themeIds[i], poses);
			}
		}

		/// <summary>
		/// Advances m_Index before the switch, so every call counts, including Ready and Npc calls
		/// that ignore it.
		/// </summary>
		public CCAnimationData GetNextAnimData()
		{
			m_Index ++;

			switch(m_Type)
			{
			case AnimationType.Ready:
				return CA_Vote_Standby;
			case AnimationType.Capture:
				if(m_Index == 0 || isFinish)
				{
					return m_Standby;
				}
				else
				{
					// A fresh list is built on each call so that removals never touch the stored
					// pose tables. For example, under the Fashion theme this gives 5 basic + 2
					// theme = 7 clips, or 6 once hasDog drops fashion_pose02.
					List<CCAnimationData> animList = new List<CCAnimationData>();
					animList.AddRange(m_BasicPoseData);

					ContestThemeId themeId = ContestData.Instance.CurThemeInfo.themeId;
					if(m_ThemeScenePoseDict.ContainsKey(themeId))
					{
						animList.AddRange(m_ThemeScenePoseDict[themeId]);
					}

					if(hasDog)
					{
						// Iterates over an array copy because removing from a List while
						// enumerating it with foreach throws.
						CCAnimationData[] animListCopy = animList.ToArray();
						foreach(CCAnimationData anim in animListCopy)
						{
							if(anim.AnimName == ("fashion_pose02"))
							{
								animList.Remove(anim);
							}
						}
					}
					// Unity's integer Random.Range excludes the upper bound, so the index runs
					// from 0 to Count-1.
					return animList[Random.Range(0, animList.Count)];
				}
			case AnimationType.Npc:
				return m_Standby;
			case AnimationType.Catwalk:
				if(m_Index == 0 || isFinish)
				{
					return CA_Vote_Standby;
				}
				else
				{
					// With isRandomBasicPos off, control reaches the break and falls through to
					// m_Standby.
					if(isRandomBasicPos)
					{
						if(isTScene)
						{
							return m_BasicPoseData[Random.Range(0, m_BasicPoseData.Count)];
						}
						else
						{
							// Roughly a 30% chance of a pose, and only right after standby, so two
							// poses never come back to back. After a pose, the next call always
							// returns standby.
							if((Random.Range(0, 100) < 30) && m_LastAnim == CA_Vote_Standby)
							{
								m_LastAnim = m_BasicPoseData[Random.Range(0, m_BasicPoseData.Count)];
								return m_LastAnim;
							}
							else
							{
								m_LastAnim = CA_Vote_Standby;
								return m_LastAnim;
							}
						}
					}
				}
				break;
			}

			// Fallback for Catwalk when random poses are disabled.
			return m_Standby;
		}

		public bool isPicPose(CCAnimationData data)
		{
			return data != m_Standby && data != m_Loser;
		}

		/// <summary>
		/// Matches by AnimName, so different instances with the same name count as present; an
		/// empty list yields false.
		/// </summary>
		public static bool isContainPose(List<CCAnimationData> list, CCAnimationData data)
		{
			return list.Any(item => item.AnimName == data.AnimName);
		}

		public CCAnimationData loser
		{
			get
			{
				return m_Loser;
			}
		}
	}
}
