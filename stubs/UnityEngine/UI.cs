// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): graphics that hold
// their values without drawing, buttons with onClick, and the pointer handlers that EngineHost.Click delivers to.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    // The UI input switch: while it is off (disabled), clicks reach nothing.
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        private void OnEnable()
        {
            current = this;
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public GameObject pointerPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour, IRectComponent
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour, IRectComponent
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [NonSerialized] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                m_OnClick.Invoke();
            }
        }
    }
}
