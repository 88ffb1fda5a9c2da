/*
 * Supplies face animation clips in turn: while enabled, calls alternate between the standby clip
 * and the first pose clip; while switched off, every call returns standby and the alternation
 * stays paused.
 */
using System.Collections.Generic;
using UnityEngine;

public class MakeupAnimationData : ISceneAnimationData {
	private CCAnimationData m_StandbyData;
	private List<CCAnimationData> m_PoseData;
	/// <summary>
	/// Standby clips left before the next pose; starting at 1 makes the first call return standby.
	/// </summary>
	private int PlaysNum = 1;
	private bool switchedOff = false;

	public MakeupAnimationData(){

		m_StandbyData = new CCAnimationData("girl_face_standby", string.Empty, WrapMode.Once);

		m_PoseData = new List<CCAnimationData>(){
			new CCAnimationData("girl_face_nod", "voice/face_expression01", WrapMode.Once),
			new CCAnimationData("girl_face_sing", "voice/player@face_sing", WrapMode.Once),
			new CCAnimationData("girl_face_look", "voice/face_happylook", WrapMode.Once),
		};

	}

	public CCAnimationData GetNextAnimData(){
		if(switchedOff)
			return m_StandbyData;

		// Trace from 1: the first call lowers it to 0 and returns standby, the second resets it to
		// 1 and returns the nod pose.
		if(PlaysNum > 0){
			--PlaysNum;
			return m_StandbyData;
		}
		else if(PlaysNum <= 0){
			PlaysNum = 1;
			return m_PoseData[0];

		}

		return m_StandbyData;
	}
		
	public void SetEnableSwitch(bool OnOff){
		switchedOff = !OnOff;
	}

}
