using System;
using UnityEngine;
using UnityEngine.EventSystems;

// How the nail salon shows the hand: the whole hand, the guide circles to pick a finger, or one finger close up.
public enum NailButtonState
{
    Hand,
    Guide,
    Finger
}

public enum NailHandState
{
    Open,
    Close
}

// The view button: shows the view that its next press switches to, and hands a press on.
public class NailStateButton : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private GameObject m_HandIcon;
    [SerializeField]
    private GameObject m_FingerIcon;

    public Action onStateClick;

    public void SetState(NailButtonState state)
    {
        m_HandIcon.SetActive(state == NailButtonState.Hand);
        m_FingerIcon.SetActive(state == NailButtonState.Finger);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onStateClick != null)
        {
            onStateClick();
        }
    }
}
