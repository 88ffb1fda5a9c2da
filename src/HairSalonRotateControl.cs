/*
 * Turns gesture signals into rotating the role or painting its hair. SetRotateEnable subscribes or
 * unsubscribes both handlers, and RemoveListeners drops them on teardown. A two-finger drag
 * rotates the role unless it began over UI. A one-finger drag decides its mode when it starts:
 * touching m_RotateCollider means rotate; otherwise it paints, but only while painting is enabled
 * and the drag did not begin over UI. Both handlers share isUGUITouched. When a drag that painted
 * ends, the role's hair is flagged as updated.
 */
using System;
using ZenmeNia;
using Game;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;

public class HairSalonRotateControl : GameView
{
	[Inject]
	public GameGlobalData m_GameData { get; set; }

	[Inject]
	public TwoFingerDragGestureSignal twoDragGestureSignal { get; set; }

	[Inject]
	public DragGestureSignal dragGestureSignal { get; set; }

	/// <summary>
	/// Toggled by the UI control, which enables painting only on the colour tab.
	/// </summary>
	public void SetPaintEnable(bool value)
	{
		this.paintEnalbe = value;
	}

	/// <summary>
	/// Unsubscribes both handlers in addition to the base cleanup.
	/// </summary>
	protected override void RemoveListeners()
	{
		base.RemoveListeners();
		this.twoDragGestureSignal.RemoveListener(new Action<DragGesture>(this.OnTwoFingerDrag));
		this.dragGestureSignal.RemoveListener(new Action<DragGesture>(this.OnPaintDrag));
	}

	public void SetRotateEnable(bool enable)
	{
		if (enable)
		{
			this.twoDragGestureSignal.AddListener(new Action<DragGesture>(this.OnTwoFingerDrag));
			this.dragGestureSignal.AddListener(new Action<DragGesture>(this.OnPaintDrag));
		}
		else
		{
			this.twoDragGestureSignal.RemoveListener(new Action<DragGesture>(this.OnTwoFingerDrag));
			this.dragGestureSignal.RemoveListener(new Action<DragGesture>(this.OnPaintDrag));
		}
	}

	private void OnTwoFingerDrag(DragGesture pDragGesture)
	{
		switch (pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
			// Captured once at the start, so a drag that begins over UI never rotates, even after
			// it leaves the UI.
			this.isUGUITouched = this.IsUITouched;
			break;
		case ContinuousGesturePhase.Updated:
			if (!this.isUGUITouched)
			{
				// Yaw only: a DeltaMove.x of 100 turns the role by -50 degrees about Y.
				this.m_RoleControl.Role.transform.Rotate(0f, -pDragGesture.DeltaMove.x * 0.5f, 0f);
			}
			break;
		case ContinuousGesturePhase.Ended:
			this.isUGUITouched = false;
			break;
		}
	}

	/// <summary>
	/// On iPhone and Android it tests the first touch's finger; elsewhere it tests the mouse
	/// pointer.
	/// </summary>
	public bool IsUITouched
	{
		get
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
			}
			return EventSystem.current.IsPointerOverGameObject();
		}
	}

	private void OnPaintDrag(DragGesture pDragGesture)
	{
		switch (pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
			// This check fixes the mode for the whole drag, so a drag started on the collider only
			// rotates and never paints.
			this.InRotateRole = CCCollider.IsTouchCollider(TallenorMainController.UICamera, this.m_RotateCollider);
			this.isUGUITouched = this.IsUITouched;
			// Reset per drag, so the hair-updated flag reflects only this stroke.
			this.m_PaintWorked = false;
			break;
		case ContinuousGesturePhase.Updated:
			if (this.InRotateRole)
			{
				this.RotateRole(pDragGesture);
			}
			else if (!this.isUGUITouched && this.paintEnalbe)
			{
				this.Paint(pDragGesture);
			}
			break;
		case ContinuousGesturePhase.Ended:
			// Called at the end of every one-finger drag, including rotate drags and drags that
			// painted nothing.
			this.m_PaintControl.PaintEnd();
			this.isUGUITouched = false;
			this.InRotateRole = false;
			// Only a drag in which Paint reported success marks the hair as updated.
			if (this.m_PaintWorked)
			{
				this.m_RoleControl.SetHairUpdatred();
			}
			if (this.paintEnalbe && this.m_PaintWorked && !this.sendGold)
			{
				this.sendGold = true;
			}
			break;
		}
	}

	private void RotateRole(DragGesture pDragGesture)
	{
		this.m_RoleControl.Role.transform.Rotate(0f, -pDragGesture.DeltaMove.x * 0.5f, 0f);
	}

	private void Paint(DragGesture pDragGesture)
	{
		// Nothing is painted until a colour has been picked, because the UI control's PaintData
		// stays null until then.
		if (this.m_UIControl.PaintData == null)
		{
			return;
		}
		// The first successful stroke stops the colour guide.
		bool painted = this.m_PaintControl.Paint(pDragGesture.Position);
		if (painted)
		{
			this.m_PaintWorked = true;
			this.GuideColor.Stop();
		}
	}

	public void Show()
	{
		// Slides the colour plate to local y 0 over 0.3 s, then shows the finger guide.
		LeanTween.moveLocalY(this.m_ColorPlate, 0f, 0.3f).onComplete = new Action(this.ShowGuide);
	}

	public void ShowGuide()
	{
		// Created once under the colour plate and reused on later shows.
		if (this.m_Guide == null)
		{
			this.m_Guide = CCGuideManager.Create(this.m_ColorPlate.transform);
		}
		this.m_Guide.ShowFinger(this.m_Guide_Left.transform.position, this.m_Guide_Right.transform.position, false);
	}

	[SerializeField]
	private HairSalonRoleControl m_RoleControl;

	[SerializeField]
	private HairSalonUIControl m_UIControl;

	[SerializeField]
	private HairPaintColorControl m_PaintControl;

	[SerializeField]
	private Collider m_RotateCollider;

	[SerializeField]
	private GameObject m_ColorPlate;

	[SerializeField]
	private GameObject m_Guide_Left;

	[SerializeField]
	private GameObject m_Guide_Right;

	[SerializeField]
	private HairPaintGuide GuideColor;

	/// <summary>
	/// Written by both gesture handlers and cleared at the end of either.
	/// </summary>
	private bool isUGUITouched;

	/// <summary>
	/// Off until SetPaintEnable(true) is called.
	/// </summary>
	private bool paintEnalbe;

	private bool InRotateRole;

	private bool m_PaintWorked;

	private bool sendGold;

	private CCGuideManager m_Guide;
}
