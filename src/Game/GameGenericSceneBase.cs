using TabTale;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    // The base of the styling scenes (dress-up, nail, hair): the scene's styling area, the role shown once the scene
    // starts (initCharacter), the UI buttons (Back to the map, Next or Complete to the next styling area suggested) and
    // the scene's end (PlayEnd, when the scene is left).
    public class GameGenericSceneBase : GameView
    {
        [Inject]
        public GameGLDControl gldControl { get; set; }
        [Inject]
        public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }
        [Inject]
        public GameGlobalData globalData { get; set; }
        [Inject]
        public TallenorStoreUpdateStateSignal storeUpdateStateSignal { get; set; }

        protected TallenorMainController m_MainController;

        private GameGLDStylingSceneType m_StylingSceneType;
        private TallenorRoleEntity m_ShownRole;
        private CanvasGroup m_SceneLock;

        // Whether marking the area completed also takes the new flag off the client waiting in the stylist's office.
        public bool CancelClientNewFlagAutomatically { get; set; }

        // The scene that sent the player here to come back to (the contest getting ready), else the map.
        protected TallenorSceneID BackSceneID
        {
            get
            {
                TallenorSceneID backToSceneId = globalData.BackToSceneID;
                return backToSceneId != TallenorSceneID.None ? backToSceneId : TallenorSceneID.Map;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            m_MainController = TallenorMainController.Instance;
        }

        protected override void Start()
        {
            base.Start();
            initCharacter();
            if (globalData.IsSceneLock(globalData.CurSceneID))
            {
                AddSceneLock();
            }
        }

        protected override void OnDestroy()
        {
            PlayEnd();
            base.OnDestroy();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            uiButtonClickSignal.AddListener(OnUIButtonClick);
        }

        protected override void RemoveListeners()
        {
            uiButtonClickSignal.RemoveListener(OnUIButtonClick);
            base.RemoveListeners();
        }

        protected void SetStyingSceneType(GameGLDStylingSceneType stylingSceneType)
        {
            m_StylingSceneType = stylingSceneType;
        }

        protected virtual void initCharacter()
        {
        }

        // Shows the role playing the scene's animations one after another; the scene's end hides it again.
        protected void ShowRole(TallenorRoleEntity role, string animatorName, ISceneAnimationData animationData)
        {
            m_ShownRole = role;
            role.gameObject.SetActive(true);
            role.Animation.SetAnimatorController(animatorName);
            role.Animation.SetAnimationData(animationData);
            role.Animation.SetAutoSwithEnable(true);
            role.Animation.SwitchAnimation();
        }

        protected virtual void PlayEnd()
        {
            if (m_SceneLock != null)
            {
                TallenorMainController.FingerControl.enabled = true;
                storeUpdateStateSignal.RemoveListener(OnStoreUpdateState);
            }
            // Nothing to put back when the scene ends before it showed its role.
            if (m_ShownRole == null)
            {
                return;
            }
            m_ShownRole.Animation.SetAutoSwithEnable(false);
            m_ShownRole.Animation.SetAnimationData(null);
            m_ShownRole.gameObject.SetActive(false);
        }

        // A scene played with the full version only, while it isn't bought: the lock popup SceneLock (the offer, and Back)
        // covers it, and the scene's own UI and touch gestures take nothing until it is bought.
        protected virtual void AddSceneLock()
        {
            Debug.Log(globalData.CurSceneID + " is locked: the full version plays it");
            TallenorMainController.ShowPopup("SceneLock");
            m_SceneLock = gameObject.GetOrAddComponent<CanvasGroup>();
            m_SceneLock.blocksRaycasts = false;
            TallenorMainController.FingerControl.enabled = false;
            storeUpdateStateSignal.AddListener(OnStoreUpdateState);
        }

        protected virtual void OnUnLock()
        {
            TallenorMainController.Instance.popManager.CloseAllModals();
            m_SceneLock.blocksRaycasts = true;
            TallenorMainController.FingerControl.enabled = true;
            storeUpdateStateSignal.RemoveListener(OnStoreUpdateState);
            m_SceneLock = null;
        }

        private void OnStoreUpdateState()
        {
            if (!globalData.IsSceneLock(globalData.CurSceneID))
            {
                OnUnLock();
            }
        }

        protected void MarkStylingSceneCompleted()
        {
            gldControl.SceneUnit.SetStylingSceneCompleted(m_StylingSceneType, true, CancelClientNewFlagAutomatically);
        }

        private void OnUIButtonClick(TallenorUINormalButton button)
        {
            OnButtonClickWithButtonId(button, button.ButtonID);
            OnButtonClickWithButtonName(button, button.name);
        }

        protected virtual void OnButtonClickWithButtonId(TallenorUINormalButton button, TallenorUIButtonID buttonId)
        {
            switch (buttonId)
            {
                case TallenorUIButtonID.Common_Back:
                    OnBackButtonClick();
                    break;
                case TallenorUIButtonID.Common_Next:
                case TallenorUIButtonID.Common_Complete:
                    EnterNextScene();
                    break;
            }
        }

        protected virtual void OnButtonClickWithButtonName(TallenorUINormalButton button, string buttonName)
        {
        }

        protected virtual void OnBackButtonClick()
        {
            TallenorMainController.EnterScene(BackSceneID);
        }

        protected virtual void EnterNextScene()
        {
            TallenorMainController.EnterScene(gldControl.SceneUnit.GetSuggestedNextSceneId(m_StylingSceneType));
        }
    }
}
