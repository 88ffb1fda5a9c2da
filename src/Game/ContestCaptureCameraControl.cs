/*
 * Drives a contest camera. moveStart flies Camera.main from a fixed start pose into position.
 * Update then loops random dolly moves of this object between contestData's far and near
 * positions, easing its aim toward the role's body bone. MoveToVote and MoveToResult stop that
 * loop and tween to fixed poses.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using ZenmeNia;
using TabTale;

namespace Game
{
	public class ContestCaptureCameraControl : GameView
	{
		GameObject m_BodyBone;

		[Inject]
		public TallenorRoleControl roleControl
		{
			get;
			set;
		}

		[Inject]
		public ContestData contestData
		{
			get;
			set;
		}
		protected override void Start ()
		{
			base.Start ();
			m_BodyBone = roleControl.CurRole.Body.GetBone (TallenorRoleBoneID.Body).gameObject;
		}
		float m_LastVal;
		/// <summary>
		/// Gates Update: it is true while a move is in flight or the loop is stopped. Each tween's
		/// completion sets it false, which starts the next cycle.
		/// </summary>
		bool m_IsStopUpdate = true;
		public void moveStart()
		{
			m_IsStopUpdate = true;
			Camera.main.transform.localPosition = new Vector3 (0, 2.29f, 8.2f);
			Camera.main.transform.localEulerAngles = new Vector3 (10, 180, 0);
			LeanTween.moveLocal (Camera.main.gameObject, new Vector3 (0, 1.44f, 3.05f), 2f).setEase (LeanTweenType.easeOutQuad);
			LeanTween.rotateLocal (Camera.main.gameObject, new  Vector3 (11.56f, 180, 0), 2f).setEase (LeanTweenType.easeOutQuad).setOnComplete (()=>{
				m_IsStopUpdate=false;
			});
		}

		void Update()
		{
			if(m_IsStopUpdate)
			{
				return;
			}
			// Set at once, so a single frame starts only one tween cycle.
			m_IsStopUpdate = true;
			if(Time.timeScale>0)
			{
			Vector3 dir = m_BodyBone.transform.position - this.transform.position;
            dir.y += 0.25f;
			Quaternion newRot = Quaternion.LookRotation (dir);
			// Keeps 98% of the current rotation and turns 2% toward a point 0.25 above the body
			// bone, once per cycle.
			transform.rotation = Quaternion.Lerp (newRot, this.transform.rotation, 0.98f);
			}
			float rate = UnityEngine.Random.Range (0.05f, 0.95f);
			float offset = Mathf.Abs (rate - m_LastVal);
			m_LastVal = rate;
			// The duration follows how far the rate jumps, with a floor of 0.3s: a jump from 0.2
			// to 0.8 takes 1.8s, and one from 0.5 to 0.55 is raised to 0.3s.
			float duration = offset * 3;
			duration = duration < 0.3f ? 0.3f : duration;
			Vector3 targetpos = Vector3.Lerp (contestData.CameraFarPos, contestData.CameraNearPos, rate);
			LeanTween.moveLocal (this.gameObject,targetpos, duration).setOnComplete (()=>{
				m_IsStopUpdate=false;			
			}).setDelay(UnityEngine.Random.Range(0.1f,1f));

		}
        public void MoveToVote()
        {
            m_IsStopUpdate = true;
            // Cancelling pending tweens keeps their completion callback from restarting the loop.
            LeanTween.cancel(this.gameObject);
            LeanTween.moveLocal(this.gameObject,new Vector3(0, 1.55f, 3.45f), 0.5f);
        }
        public void MoveToResult()
        {
            m_IsStopUpdate = true;
            LeanTween.cancel(this.gameObject);
            LeanTween.moveLocal(this.gameObject, new Vector3(0, 1.61f, 4.64f), 0.5f);
            LeanTween.rotateLocal(this.gameObject, new Vector3(2.32f, -180, 0), 0.5f);

        }

		protected override void OnDestroy ()
		{
			LeanTween.cancel (this.gameObject);
			base.OnDestroy ();
		}
	}
}
