// Stand-in for FingerGestures (the touch-gesture library): the tap and drag recognisers, components that read the
// host's pointer (Input, fed by EngineHost.SetPointer / Tap / Drag) each frame and report their gestures to OnGesture,
// and the finger down and up events with the detectors that report them.
using System;
using UnityEngine;

public enum ContinuousGesturePhase
{
    None,
    Started,
    Updated,
    Ended
}

public class Gesture
{
    // Where the pointer is, and where it was pressed, in screen pixels.
    public Vector2 Position;
    public Vector2 StartPosition;
}

public class TapGesture : Gesture
{
}

// A finger went down or up, where it was, in screen pixels.
public class FingerEvent
{
    public Vector2 Position;
}

public class FingerDownEvent : FingerEvent
{
}

public class FingerUpEvent : FingerEvent
{
}

public class DragGesture : Gesture
{
    // The move since the last report, in pixels; on Ended, the last move made while held.
    public Vector2 DeltaMove;
    public ContinuousGesturePhase Phase;
}

public abstract class GestureRecognizer : MonoBehaviour
{
    // How far, in pixels, the pointer may move from the press for a tap; a drag begins past its own.
    public float MoveTolerance = 5f;

    protected Vector2 m_StartPosition;
    private bool m_Pressed;

    // Whether this recogniser's gesture has begun in the current touch.
    public bool HasTakenTouch { get; protected set; }

    private void Update()
    {
        Vector2 position = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            m_Pressed = true;
            m_StartPosition = position;
            HasTakenTouch = false;
            OnPress();
        }
        else if (m_Pressed && Input.GetMouseButton(0))
        {
            OnHold(position);
        }
        else if (m_Pressed)
        {
            m_Pressed = false;
            OnRelease(position);
        }
    }

    protected bool IsPastTolerance(Vector2 position)
    {
        return (position - m_StartPosition).magnitude > MoveTolerance;
    }

    protected virtual void OnPress()
    {
    }

    protected abstract void OnHold(Vector2 position);

    protected abstract void OnRelease(Vector2 position);
}

public abstract class GestureRecognizerTS<T> : GestureRecognizer where T : Gesture
{
    public event Action<T> OnGesture;

    protected void RaiseEvent(T gesture)
    {
        HasTakenTouch = true;
        if (OnGesture != null)
        {
            OnGesture(gesture);
        }
    }
}

// A press and release that stays within MoveTolerance.
public class TapRecognizer : GestureRecognizerTS<TapGesture>
{
    private bool m_Failed;

    public TapRecognizer()
    {
        MoveTolerance = 10f;
    }

    protected override void OnPress()
    {
        m_Failed = false;
    }

    protected override void OnHold(Vector2 position)
    {
        m_Failed |= IsPastTolerance(position);
    }

    protected override void OnRelease(Vector2 position)
    {
        if (!m_Failed && !IsPastTolerance(position))
        {
            RaiseEvent(new TapGesture { Position = position, StartPosition = m_StartPosition });
        }
    }
}

// A held pointer that moves past MoveTolerance: Started, Updated on each frame it moves, Ended on release; only while
// as many fingers as RequiredFingerCount are down.
public class DragRecognizer : GestureRecognizerTS<DragGesture>
{
    public int RequiredFingerCount = 1;

    private DragGesture m_Gesture;

    protected override void OnPress()
    {
        m_Gesture = null;
    }

    protected override void OnHold(Vector2 position)
    {
        if (Input.touchCount != RequiredFingerCount)
        {
            return;
        }
        if (m_Gesture == null)
        {
            if (IsPastTolerance(position))
            {
                m_Gesture = new DragGesture { StartPosition = m_StartPosition, Position = position, DeltaMove = position - m_StartPosition, Phase = ContinuousGesturePhase.Started };
                RaiseEvent(m_Gesture);
            }
            return;
        }
        Vector2 delta = position - m_Gesture.Position;
        if (delta.magnitude > 0f)
        {
            m_Gesture.DeltaMove = delta;
            m_Gesture.Position = position;
            m_Gesture.Phase = ContinuousGesturePhase.Updated;
            RaiseEvent(m_Gesture);
        }
    }

    protected override void OnRelease(Vector2 position)
    {
        if (m_Gesture != null)
        {
            m_Gesture.Position = position;
            m_Gesture.Phase = ContinuousGesturePhase.Ended;
            RaiseEvent(m_Gesture);
            m_Gesture = null;
        }
    }
}

// Reports each press of a finger.
public class FingerDownDetector : GestureRecognizer
{
    public event Action<FingerDownEvent> OnFingerDown;

    protected override void OnPress()
    {
        if (OnFingerDown != null)
        {
            OnFingerDown(new FingerDownEvent { Position = m_StartPosition });
        }
    }

    protected override void OnHold(Vector2 position)
    {
    }

    protected override void OnRelease(Vector2 position)
    {
    }
}

// Reports each release of a finger.
public class FingerUpDetector : GestureRecognizer
{
    public event Action<FingerUpEvent> OnFingerUp;

    protected override void OnHold(Vector2 position)
    {
    }

    protected override void OnRelease(Vector2 position)
    {
        if (OnFingerUp != null)
        {
            OnFingerUp(new FingerUpEvent { Position = position });
        }
    }
}
