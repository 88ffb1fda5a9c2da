using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ZenmeNia
{
    // The base of the game's popups. Registered with the context in Awake (its [Inject] members set); Start then runs
    // OnRegister, AddListeners, Init and ShowPopup, and OnShowFinished follows once it has opened. Clicks on its child
    // buttons reach OnButtonClickWithButtonName by the button's name; the close button's reach CloseBtnClick.
    // ClosePopup destroys the popup, which runs Clean.
    public class TallenorGenericPopupBase : strange.extensions.mediation.impl.View
    {
        public const string CloseButtonName = "CloseButton";

        protected TallenorMainController m_MainController;

        private readonly List<KeyValuePair<Button, UnityAction>> m_ButtonCalls = new List<KeyValuePair<Button, UnityAction>>();

        protected override void Awake()
        {
            base.Awake();
            m_MainController = TallenorMainController.Instance;
        }

        protected override void Start()
        {
            base.Start();
            OnRegister();
            AddListeners();
            Init();
            ShowPopup();
        }

        protected override void OnDestroy()
        {
            Clean();
            RemoveListeners();
            OnUnRegister();
            base.OnDestroy();
        }

        protected virtual void OnRegister()
        {
        }

        protected virtual void OnUnRegister()
        {
        }

        protected virtual void AddListeners()
        {
            foreach (Button button in GetComponentsInChildren<Button>(true))
            {
                string buttonName = button.name;
                UnityAction call = () => OnButtonClickWithButtonName(buttonName);
                button.onClick.AddListener(call);
                m_ButtonCalls.Add(new KeyValuePair<Button, UnityAction>(button, call));
            }
        }

        protected virtual void RemoveListeners()
        {
            foreach (KeyValuePair<Button, UnityAction> buttonCall in m_ButtonCalls)
            {
                buttonCall.Key.onClick.RemoveListener(buttonCall.Value);
            }
            m_ButtonCalls.Clear();
        }

        protected virtual void Init()
        {
        }

        // Frees what the popup made for itself, as it closes.
        protected virtual void Clean()
        {
        }

        // The popup has opened once its children have started too, at the end of its first frame.
        protected virtual void ShowPopup()
        {
            StartCoroutine(ShowFinished());
        }

        private IEnumerator ShowFinished()
        {
            yield return new WaitForEndOfFrame();
            OnShowFinished();
        }

        protected virtual void OnShowFinished()
        {
        }

        protected virtual void OnButtonClickWithButtonName(string buttonName)
        {
            if (buttonName == CloseButtonName)
            {
                CloseBtnClick();
            }
        }

        protected virtual void CloseBtnClick()
        {
            ClosePopup();
        }

        protected virtual void ClosePopup()
        {
            Destroy(gameObject);
        }

        // The device's back button: closes the popup, as its close button would.
        protected virtual bool OnBackButtonPress()
        {
            CloseBtnClick();
            return true;
        }
    }

    // A popup has closed: its name.
    public class TallenorPopupClosedSignal : strange.extensions.signal.impl.Signal<string>
    {
    }
}
