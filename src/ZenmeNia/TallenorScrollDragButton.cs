using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZenmeNia
{
    // A button in a scroll list. A tap runs OnClick. A drag scrolls the list, unless dragging is on and its first move
    // goes the button's own way (m_DefaultDragType): then the button is dragged, in this order: OnCCDragStart,
    // OnStartDarg, OnCCDragMove at each move (the button follows while m_EnableMove), OnCCDragEnd, and once it has
    // moved back, OnMoveBackFinish.
    public class TallenorScrollDragButton : GameView, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MoveType
        {
            None,
            Horizontal,
            Vertical
        }

        private const float MoveBackTime = 0.2f;

        [SerializeField]
        protected bool m_EnableDrag;
        [SerializeField]
        protected bool m_EnableMove = true;
        [SerializeField]
        protected MoveType m_DefaultDragType = MoveType.Horizontal;

        private bool m_Dragging;
        private Vector3 m_StartPosition;
        private ScrollRect m_ScrollRect;

        // The way the running drag first went.
        protected MoveType CurMoveType { get; private set; }

        private bool IsItemDrag
        {
            get { return m_EnableDrag && CurMoveType == m_DefaultDragType; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            OnCCDragStart(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_Dragging)
            {
                OnCCDragMove(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            OnCCDragEnd(eventData);
        }

        protected virtual void OnClick()
        {
        }

        protected virtual void OnCCDragStart(PointerEventData eventData)
        {
            m_Dragging = true;
            CurMoveType = MoveType.None;
            m_StartPosition = transform.localPosition;
            m_ScrollRect = GetComponentInParent<ScrollRect>();
        }

        protected virtual void OnCCDragMove(PointerEventData eventData)
        {
            if (CurMoveType == MoveType.None)
            {
                CurMoveType = Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y) ? MoveType.Horizontal : MoveType.Vertical;
                if (IsItemDrag)
                {
                    OnStartDarg();
                }
                else if (m_ScrollRect != null)
                {
                    m_ScrollRect.OnBeginDrag(eventData);
                }
                // OnStartDarg may have ended the drag.
                if (!m_Dragging)
                {
                    return;
                }
            }
            if (!IsItemDrag)
            {
                if (m_ScrollRect != null)
                {
                    m_ScrollRect.OnDrag(eventData);
                }
            }
            else if (m_EnableMove)
            {
                transform.position += (Vector3)eventData.delta;
            }
        }

        // Also called with no event data to end a drag early.
        protected virtual void OnCCDragEnd(PointerEventData eventData)
        {
            if (!m_Dragging)
            {
                return;
            }
            m_Dragging = false;
            if (IsItemDrag)
            {
                LeanTween.moveLocal(gameObject, m_StartPosition, MoveBackTime).setOnComplete(OnMoveBackFinish);
            }
            else if (m_ScrollRect != null && eventData != null)
            {
                m_ScrollRect.OnEndDrag(eventData);
            }
        }

        protected virtual void OnStartDarg()
        {
        }

        protected virtual void OnMoveBackFinish()
        {
        }
    }
}
