/*
 * Supplies the cover page's animation sequence: each GetNextAnimData call returns a standby clip,
 * with a pose clip returned once the standby countdown reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{

	public class CoverPageAnimationData : ISceneAnimationData
		{

	#region Public Variable
	
	public CCAnimationData CA_CoverPage_Standby = new CCAnimationData("cover_l_standby" , String.Empty , WrapMode.Once);
	public CCAnimationData CA_CoverPage_Pose = new CCAnimationData("cover_l" , String.Empty , WrapMode.Once);

	#endregion


	#region Private Variable
	

	private List<CCAnimationData> m_basicData;
	private List<CCAnimationData> m_PoseData;

	
	/// <summary>
	/// Standby clips left before the next pose; starting at 1 yields standby, pose, then standby,
	/// standby, pose repeating.
	/// </summary>
	private int random_count = 1;

	private int oldIndex = -1;

	#endregion


	#region MonoBehaviour
	
	public CoverPageAnimationData() {
	
		m_basicData = new List<CCAnimationData>(){
			CA_CoverPage_Standby
		};

		m_PoseData = new List<CCAnimationData>(){

			CA_CoverPage_Pose
		};

	}

	public CCAnimationData GetNextAnimData()
	{
		if (random_count <= 0) {
			// Reset to 2 so two standby clips follow each pose.
			random_count = 2;
			int index  = getRandomIndex();


			return m_PoseData[index];
		}
		random_count--;
		// The int overload of Range excludes its upper bound, keeping the index within the list.
		int standbyIndex = UnityEngine.Random.Range(0 , m_basicData.Count);
		return m_basicData[standbyIndex];
	}

	private int getRandomIndex() {
		return UnityEngine.Random.Range(0 , m_PoseData.Count);
	}


	#endregion


}

}
