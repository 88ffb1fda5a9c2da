// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): graphics that hold
// their values without drawing, buttons with onClick, the pointer and drag handlers that EngineHost.Click and
// EngineHost.DragObject deliver to, a scroll rect that moves its content with a drag, and a grid layout.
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

        // Whether the pointer is over an active UI graphic that takes raycasts: its rect (its size around its place)
        // as its canvas's camera shows it. Graphics outside a canvas with a camera are not hit.
        public bool IsPointerOverGameObject()
        {
            Vector2 pointer = EngineHost.s_PointerPosition;
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                UnityEngine.UI.Graphic graphic = go.GetComponent<UnityEngine.UI.Graphic>();
                Canvas canvas = graphic != null && graphic.raycastTarget && graphic.isActiveAndEnabled ? graphic.canvas : null;
                if (canvas == null || canvas.worldCamera == null)
                {
                    continue;
                }
                Vector2 centre = canvas.worldCamera.WorldToScreenPoint(go.transform.position);
                Vector2 half = Vector3.Scale(((RectTransform)go.transform).sizeDelta, go.transform.lossyScale) * 0.5f;
                if (Mathf.Abs(pointer.x - centre.x) <= half.x && Mathf.Abs(pointer.y - centre.y) <= half.y)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return IsPointerOverGameObject();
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

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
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

        // The canvas the graphic is drawn on.
        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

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
        public float fillAmount = 1f;

        // No art here: a sprite has no size to take.
        public void SetNativeSize()
        {
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour, IRectComponent
    {
        public bool interactable = true;
    }

    // A slider: nothing reads its value yet.
    public class Slider : Selectable
    {
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [NonSerialized] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        // The calls set in the view, as Unity's inspector sets them, run before the ones added in code: the public
        // method of that name on the target object's behaviours.
        public GameObject[] m_CallTargets = new GameObject[0];
        public string[] m_CallMethods = new string[0];

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                for (int i = 0; i < m_CallTargets.Length; i++)
                {
                    foreach (MonoBehaviour b in m_CallTargets[i].GetComponents<MonoBehaviour>())
                    {
                        System.Reflection.MethodInfo method = b.GetType().GetMethod(m_CallMethods[i], Type.EmptyTypes);
                        if (method != null)
                        {
                            method.Invoke(b, null);
                            break;
                        }
                    }
                }
                m_OnClick.Invoke();
            }
        }
    }

    // Moves its content with a drag, along the axes it scrolls on.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;

        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (isActiveAndEnabled && content != null)
            {
                content.localPosition += new Vector3(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f, 0f);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }
    }

    // Places its active children in cells, row by row from the top left, as many columns as its width holds; as in Unity,
    // again only once its children or its cells have changed, so that a child moved by hand stays where it was put.
    public class GridLayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;

        [NonSerialized] private string m_LaidOut;

        private void LateUpdate()
        {
            if (Layout() != m_LaidOut)
            {
                SetLayoutVertical();
            }
        }

        private string Layout()
        {
            System.Text.StringBuilder layout = new System.Text.StringBuilder();
            layout.Append(((RectTransform)transform).sizeDelta).Append(cellSize).Append(spacing).Append(padding.left).Append(padding.right).Append(padding.top);
            foreach (Transform child in transform)
            {
                layout.Append(';').Append(child.GetHashCode()).Append(child.gameObject.activeSelf);
            }
            return layout.ToString();
        }

        // Lays the children out now.
        public void SetLayoutVertical()
        {
            m_LaidOut = Layout();
            float width = ((RectTransform)transform).sizeDelta.x;
            int columns = Math.Max(1, (int)((width - padding.left - padding.right + spacing.x) / (cellSize.x + spacing.x)));
            int i = 0;
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    child.localPosition = new Vector3(padding.left - width / 2f + (i % columns) * (cellSize.x + spacing.x) + cellSize.x / 2f, -(padding.top + (i / columns) * (cellSize.y + spacing.y) + cellSize.y / 2f), 0f);
                    i++;
                }
            }
        }
    }
}
