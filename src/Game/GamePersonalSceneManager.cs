using System;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
    // One dialog box of a flow: its prefab path (of the box's alternatives, drawn at each read).
    public interface IGamePersonalDialogData
    {
        string AssetPath { get; }
    }

    // The personal stylist's office, on the PersonalStylist scene's root. It starts the scene's controls (their Owner)
    // and runs a client's visit: she walks in while she is a new client, the visit's dialog flow plays, then the special
    // delivery box comes when one is due (a tap opens it and its items fill the dress panel), and the dress panel and its
    // lever take over. An outfit liked brings Next, which turns the panel to the accessories and shows Complete; Complete
    // moves her to the front, and once more (or during a dialog that offers it) goes on to the next styling scene. A visit
    // whose dialog asks whether to go on does so on a good answer. It holds the scene's button group and background mask.
    public class GamePersonalSceneManager : GameGenericSceneBase
    {
        [SerializeField]
        private GamePersonalDialogControl m_DialogControl;
        [SerializeField]
        private GamePersonalDressControl m_DressControl;
        [SerializeField]
        private GamePersonalPropControl m_PropControl;
        [SerializeField]
        private GamePersonalSceneElementControl m_ElementControl;
        [SerializeField]
        private GamePersonalUIDressControl m_UIDressControl;
        [SerializeField]
        private GameObject m_ButtonGroup;
        [SerializeField]
        private TallenorUITweenScaleButton m_NextButton;
        [SerializeField]
        private TallenorUITweenScaleButton m_CompleteButton;
        [SerializeField]
        private Image m_BgMask;

        [Inject]
        public TallenorRoleControl roleControl { get; set; }
        [Inject]
        public ContestData contestData { get; set; }
        [Inject]
        public TapGestureSignal tapGestureSignal { get; set; }
        [Inject]
        public DragGestureSignal dragGestureSignal { get; set; }
        [Inject]
        public GamePersonalSwitchToPropModeSignal switchToPropModeSignal { get; set; }
        [Inject]
        public GamePersonalUIShowOrHideDressPanelSignal uiShowOrHideDressPanelSignal { get; set; }
        [Inject]
        public GamePersonalUIShowOrHideDressLeverSignal uiShowDressLeverSignal { get; set; }

        private GamePersonalDialogFlowType m_FlowType;
        private bool m_InDialogFlow;
        private bool m_DeliveryShown;
        private bool m_ClientAtFront;
        private bool m_RotatingClient;

        public TallenorRoleEntity CurRole
        {
            get { return roleControl.CurRole; }
        }

        // A new client walks in; one already served waits in the office.
        public bool ShouldEnterScene
        {
            get { return gldControl.ClientUnit.IsNewClient; }
        }

        public GamePersonalDressControl DressControl
        {
            get { return m_DressControl; }
        }

        public GamePersonalPropControl PropControl
        {
            get { return m_PropControl; }
        }

        public GamePersonalSceneElementControl ElementControl
        {
            get { return m_ElementControl; }
        }

        protected override void Awake()
        {
            base.Awake();
            SetStyingSceneType(GameGLDStylingSceneType.Dressup);
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            tapGestureSignal.AddListener(OnTap);
            dragGestureSignal.AddListener(OnDrag);
        }

        protected override void RemoveListeners()
        {
            tapGestureSignal.RemoveListener(OnTap);
            dragGestureSignal.RemoveListener(OnDrag);
            base.RemoveListeners();
        }

        protected override void initCharacter()
        {
            base.initCharacter();
            m_DialogControl.Init(this);
            m_ElementControl.Init(this);
            m_DressControl.Init(this);
            m_PropControl.Init(this);
            m_DialogControl.onDialogFlowFinished = OnDialogFlowFinished;
            m_DressControl.onDeliveryMovedOut = OnDeliveryMovedOut;
            ShowOrHideButtonGroup(false);
            if (ShouldEnterScene)
            {
                m_ElementControl.ClientEnterScene(ShowDialogFlow);
            }
            else
            {
                ShowDialogFlow();
            }
        }

        // The props go, the client is given back where she was (placed as before the visit) and hidden.
        protected override void PlayEnd()
        {
            m_PropControl.Clean();
            m_ElementControl.Clean();
            CurRole.Animation.SetAutoSwithEnable(false);
            CurRole.Animation.SetAnimationData(null);
            CurRole.transform.localPosition = Vector3.zero;
            CurRole.transform.localRotation = Quaternion.identity;
            CurRole.gameObject.SetActive(false);
            base.PlayEnd();
        }

        // The first visit's flow until its delivery; a new client's by the contest she comes for; else by what the
        // styling areas have done.
        private GamePersonalDialogFlowType DialogFlowType
        {
            get
            {
                GameGLDSceneUnit sceneUnit = gldControl.SceneUnit;
                if (!sceneUnit.IsFirstFlowStateCompleted(GameGLDFirstFlowState.SpecialDelivery))
                {
                    return GamePersonalDialogFlowType.FTUE;
                }
                if (ShouldEnterScene)
                {
                    return contestData.CurCategoryType == GameGLDContestCategoryType.Catwalk ? GamePersonalDialogFlowType.New_Catwalk : GamePersonalDialogFlowType.New_Photoshoot;
                }
                if (sceneUnit.IsAllStylingSceneCompleted)
                {
                    return GamePersonalDialogFlowType.Complete_All;
                }
                return sceneUnit.HasCompletedStylingScene ? GamePersonalDialogFlowType.Complete_Part : GamePersonalDialogFlowType.No_Change;
            }
        }

        private void ShowDialogFlow()
        {
            m_FlowType = DialogFlowType;
            m_InDialogFlow = true;
            m_DialogControl.ShowDialogFlow(m_FlowType);
        }

        private void OnDialogFlowFinished(bool allGood)
        {
            m_InDialogFlow = false;
            Debug.Log("Dialog flow " + m_FlowType + (allGood ? " ended well" : " ended not good"));
            if (allGood && (m_FlowType == GamePersonalDialogFlowType.Complete_Part || m_FlowType == GamePersonalDialogFlowType.Complete_All))
            {
                EnterNextScene();
                return;
            }
            GameGLDSceneUnit sceneUnit = gldControl.SceneUnit;
            if (!sceneUnit.IsFirstFlowStateCompleted(GameGLDFirstFlowState.SpecialDelivery) || sceneUnit.IsSpecialDeliveryAvailable)
            {
                m_DressControl.ShowDelivery();
                m_DressControl.ShowDeliveryIdlePrompt(0f);
                m_DeliveryShown = true;
            }
            else
            {
                StartDressing();
            }
        }

        // The delivery is received: the first-time flow's step is done, and the next delivery is timed.
        private void OnDeliveryMovedOut()
        {
            GameGLDSceneUnit sceneUnit = gldControl.SceneUnit;
            sceneUnit.SetFirstFlowStateCompleted(GameGLDFirstFlowState.SpecialDelivery);
            if (sceneUnit.IsFirstFlowOver)
            {
                gldControl.TimerUnit.StartTimer(GameGLDTimerID.SpecialDelivery);
            }
            StartDressing();
        }

        private void StartDressing()
        {
            m_UIDressControl.EnablePanelTouch(true);
            uiShowOrHideDressPanelSignal.Dispatch(true);
            uiShowDressLeverSignal.Dispatch(true);
            ShowButtonInGroup(TallenorUIButtonID.None);
        }

        private void OnTap(TapGesture gesture)
        {
            if (m_DeliveryShown && m_DressControl.IsTouchDelivery(TallenorRay.RaycastByScreenPos(gesture.Position, Physics.DefaultRaycastLayers)))
            {
                m_DeliveryShown = false;
                m_DressControl.OpenDelivery();
            }
        }

        // A drag that starts on the client turns her, while she stands idle.
        private void OnDrag(DragGesture gesture)
        {
            switch (gesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    m_RotatingClient = m_ElementControl.IsTouchClient(TallenorRay.RaycastByScreenPos(gesture.StartPosition, Physics.DefaultRaycastLayers)) && m_ElementControl.PrepareClientRotation();
                    break;
                case ContinuousGesturePhase.Updated:
                    if (m_RotatingClient)
                    {
                        m_ElementControl.RotateClient(-gesture.DeltaMove.x);
                    }
                    break;
                default:
                    m_RotatingClient = false;
                    break;
            }
        }

        protected override void OnButtonClickWithButtonId(TallenorUINormalButton button, TallenorUIButtonID buttonId)
        {
            switch (buttonId)
            {
                case TallenorUIButtonID.Common_Next:
                    switchToPropModeSignal.Dispatch();
                    ShowButtonInGroup(TallenorUIButtonID.Common_Complete);
                    break;
                case TallenorUIButtonID.Common_Complete:
                    if (m_InDialogFlow || m_ClientAtFront)
                    {
                        EnterNextScene();
                    }
                    else
                    {
                        m_ElementControl.ClientMoveToFront(moved => m_ClientAtFront = moved);
                    }
                    break;
                default:
                    base.OnButtonClickWithButtonId(button, buttonId);
                    break;
            }
        }

        // A dialog box that asks whether to go on offers Complete beside its answers.
        public void ShowCompleteButtonInDialogFlow()
        {
            ShowButtonInGroup(TallenorUIButtonID.Common_Complete);
        }

        // The button group with only that one of Next and Complete (neither for None).
        public void ShowButtonInGroup(TallenorUIButtonID buttonId)
        {
            m_ButtonGroup.SetActive(true);
            m_NextButton.gameObject.SetActive(buttonId == TallenorUIButtonID.Common_Next);
            m_CompleteButton.gameObject.SetActive(buttonId == TallenorUIButtonID.Common_Complete);
        }

        public void ShowOrHideButtonGroup(bool show)
        {
            m_ButtonGroup.SetActive(show);
        }

        // The button pulses to draw the eye.
        public void ShowButtonCompleteEffect(TallenorUIButtonID buttonId)
        {
            (buttonId == TallenorUIButtonID.Common_Next ? m_NextButton : m_CompleteButton).PlayTweenScale();
        }

        // The mask behind the scene fades to the alpha; it stays on after when shown, else goes.
        public void FadeBgMask(float alpha, float time, bool show, Action onFaded)
        {
            m_BgMask.gameObject.SetActive(true);
            LeanTween.alpha(m_BgMask.rectTransform, alpha, time).setOnComplete(() =>
            {
                m_BgMask.gameObject.SetActive(show);
                if (onFaded != null)
                {
                    onFaded();
                }
            });
        }

        public void Flurry_ClientPreparation(string action)
        {
            TallenorFlurry.LogEvent("Client_Preparation", "Action", action);
        }
    }
}
