using Game;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZenmeNia
{
    // A UI button was clicked; the listeners read its ButtonID and name.
    public class TallenorUIButtonClickSignal : Signal<TallenorUINormalButton>
    {
    }

    // The key of a button that the game clicks by itself.
    public class TallenorUIButtonIDProperty
    {
        public TallenorUIButtonIDProperty(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    // Clicks the button whose ButtonKey it names, as if the player had.
    public class TallenorUIButtonTriggerClickSignal : Signal<TallenorUIButtonIDProperty>
    {
    }

    // A UI button of the game: a click, while handleClick, runs OnClick, which tells the game. A trigger with its
    // ButtonKey clicks it too.
    public class TallenorUINormalButton : GameView, IPointerClickHandler
    {
        public TallenorUIButtonID ButtonID;
        public string ButtonKey;
        public bool handleClick = true;

        [Inject]
        public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }
        [Inject]
        public TallenorUIButtonTriggerClickSignal uiButtonTriggerClickSignal { get; set; }

        protected override void AddListeners()
        {
            base.AddListeners();
            uiButtonTriggerClickSignal.AddListener(OnTriggerClick);
        }

        protected override void RemoveListeners()
        {
            uiButtonTriggerClickSignal.RemoveListener(OnTriggerClick);
            base.RemoveListeners();
        }

        private void OnTriggerClick(TallenorUIButtonIDProperty property)
        {
            if (!string.IsNullOrEmpty(ButtonKey) && property.id == ButtonKey)
            {
                OnPointerClick(null);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsTouchEnabled)
            {
                OnClick();
            }
        }

        // Whether a click is taken now.
        protected virtual bool IsTouchEnabled
        {
            get { return handleClick; }
        }

        protected virtual void OnClick()
        {
            uiButtonClickSignal.Dispatch(this);
        }
    }

    // A UI button of a group of which one is selected: its main image and a mark shown while it is the selected one.
    public class TallenorUISelectableButton : TallenorUINormalButton
    {
        [SerializeField]
        private Image m_MainImage;
        [SerializeField]
        private GameObject m_SelectedMark;

        private bool m_IsSelected;

        public Image MainImage
        {
            get { return m_MainImage; }
        }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                m_SelectedMark.SetActive(value);
            }
        }
    }
}
