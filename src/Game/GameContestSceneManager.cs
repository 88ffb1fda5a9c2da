using System.Collections;
using System.Linq;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
    // The contest scene's flow, on its root. It rolls the stages' themes and shows their four cards; a chosen theme opens
    // the get-ready popup, whose OK brings the stylist's reaction and the effect packs; a chosen pack opens the
    // how-to-play popup, whose close starts the mini-game of the theme's model type. Back from a styling scene it opens
    // the get-ready popup again, with the rivals as they were.
    public class GameContestSceneManager : GameView
    {
        private const string BonusPopupName = "PanelBonus";
        private const string HowToPlayPopupName = "ContestHowToPlay";

        [SerializeField]
        private GameObject m_ThemePanel;
        [SerializeField]
        private GameObject m_EffectPanel;
        [SerializeField]
        private Transform m_MiniGameParent;
        [SerializeField]
        private ContestRoleControl m_RoleControl;
        [SerializeField]
        private Text m_TxtAside;

        [Inject]
        public ContestData contestData { get; set; }
        [Inject]
        public GameGLDControl GldControl { get; set; }
        [Inject]
        public GameGlobalData GlobalData { get; set; }
        [Inject]
        public TallenorRoleControl RoleControl { get; set; }
        [Inject]
        public TallenorDressStateModel DressModel { get; set; }
        [Inject]
        public TallenorPopupClosedSignal popupClosedSignal { get; set; }
        [Inject]
        public AsideShowSignal asideShowSignal { get; set; }
        [Inject]
        public AsideHideSignal asideHideSignal { get; set; }

        private TallenorRoleEntity m_MainRole;
        private GameObject m_MiniGame;

        protected override void AddListeners()
        {
            base.AddListeners();
            contestData.signalSelectTheme.AddListener(OnSelectTheme);
            contestData.signalSelectEffectPack.AddListener(OnSelectEffectPack);
            popupClosedSignal.AddListener(OnPopupClosed);
            asideShowSignal.AddListener(OnAsideShow);
            asideHideSignal.AddListener(OnAsideHide);
        }

        protected override void RemoveListeners()
        {
            contestData.signalSelectTheme.RemoveListener(OnSelectTheme);
            contestData.signalSelectEffectPack.RemoveListener(OnSelectEffectPack);
            popupClosedSignal.RemoveListener(OnPopupClosed);
            asideShowSignal.RemoveListener(OnAsideShow);
            asideHideSignal.RemoveListener(OnAsideHide);
            base.RemoveListeners();
        }

        protected override void Start()
        {
            base.Start();
            contestData.RoleControl = m_RoleControl;
            GlobalData.BackToSceneID = TallenorSceneID.None;
            m_MainRole = RoleControl.CurRole;
            m_MainRole.Animation.SetAnimatorController("ContestAnimator");
            m_MainRole.Animation.SetAnimationData(new ContestAnimationData(ContestAnimationData.AnimationType.Ready));
            m_MainRole.Animation.SetAutoSwithEnable(true);
            StartCoroutine(ContestData.InReady ? OnBackToReady() : OnShowThemes());
        }

        protected override void OnDestroy()
        {
            if (m_MainRole != null)
            {
                m_MainRole.Animation.SetAutoSwithEnable(false);
                m_MainRole.Animation.SetAnimationData(null);
                m_MainRole.gameObject.SetActive(false);
            }
            base.OnDestroy();
        }

        // The stages' themes, kept while the category stays; the rivals get new outfits, saved.
        private IEnumerator OnShowThemes()
        {
            contestData.contestSaveData.ChangeAllThemes(contestData.CurCategoryType);
            Debug.Log("Contest stages: " + string.Join(", ", contestData.contestSaveData.CurrentThemeDict.Select(stage => stage.Key + " " + stage.Value)));
            contestData.currentStep = ContestStep.Theme;
            m_ThemePanel.SetActive(true);
            yield return null;
            m_RoleControl.ResetDress();
            m_RoleControl.SaveDress();
            foreach (ContestThemeItemView card in m_ThemePanel.GetComponentsInChildren<ContestThemeItemView>())
            {
                card.OnShowFinish();
            }
        }

        // The rivals' saved outfits come back; the player's role keeps what the styling scene gave it. Then the get-ready
        // popup, open again, plays its check marks.
        private IEnumerator OnBackToReady()
        {
            OpenReady();
            yield return null;
            DressModel.UpdateRoleDressItems("contest_main", m_MainRole.Dress.GetAllDressIds());
            m_RoleControl.LoadDress();
            contestData.signalSceneLoadFinish.Dispatch();
        }

        // A stage played stays closed for its timer's time.
        private void OnSelectTheme()
        {
            GameGLDTimerID timerId = contestData.GetTimerIdByGldType(contestData.CurGldType);
            if (timerId != GameGLDTimerID.None)
            {
                GldControl.TimerUnit.StartTimer(timerId);
            }
            Debug.Log("Contest: " + contestData.CurGldType + " stage, theme " + contestData.CurThemeInfo.themeId);
            OpenReady();
        }

        private void OpenReady()
        {
            contestData.currentStep = ContestStep.Ready;
            TallenorMainController.ShowPopup(BonusPopupName);
        }

        private void OnPopupClosed(string popupName)
        {
            if (popupName == BonusPopupName && !ContestData.InReady)
            {
                StartCoroutine(OnShowEffectPacks());
            }
            else if (popupName == HowToPlayPopupName && m_MiniGame == null)
            {
                Debug.Log("Contest: the " + contestData.currentStep + " mini-game is not there yet");
            }
        }

        // The stylist praises a contestant who earned a styling bonus, and says no to one who earned none.
        private IEnumerator OnShowEffectPacks()
        {
            foreach (ContestThemeItemView card in m_ThemePanel.GetComponentsInChildren<ContestThemeItemView>())
            {
                card.OnFinish();
            }
            m_ThemePanel.SetActive(false);
            ContestAdviceContorl.BeginAdvice(GldControl.StateUnit.GetChangedStylingStateTypes().Count > 0);
            contestData.currentStep = ContestStep.EffectPack;
            m_EffectPanel.SetActive(true);
            yield return null;
            foreach (ContestEffectItemView pack in m_EffectPanel.GetComponentsInChildren<ContestEffectItemView>())
            {
                pack.OnShowFinish();
            }
        }

        // The mini-game's view is made before the how-to-play popup opens, since it starts itself when the popup closes.
        private void OnSelectEffectPack(int index)
        {
            foreach (ContestEffectItemView pack in m_EffectPanel.GetComponentsInChildren<ContestEffectItemView>())
            {
                pack.OnHideGuide();
            }
            m_EffectPanel.SetActive(false);
            ContestAdviceContorl.HideAdvice();
            contestData.currentStep = contestData.IsSelectCapture ? ContestStep.Capture : ContestStep.Catwalk;
            Debug.Log("Contest: effect pack " + contestData.CurEffectPack + ", " + contestData.currentStep + " next");
            m_MiniGame = OpenMiniGame(contestData.CurThemeInfo.ModelType);
            TallenorMainController.ShowPopup(HowToPlayPopupName);
        }

        // The seam for the mini-games ([contest-2]): the view UIPrefabs/Contest<model type>MiniGame; null while it isn't
        // there.
        private GameObject OpenMiniGame(ContestThemeModelType modelType)
        {
            string path = "UIPrefabs/Contest" + modelType + "MiniGame";
            return Resources.Load<GameObject>(path) == null ? null : TallenorLoad.Instantiate(path, m_MiniGameParent);
        }

        private void OnAsideShow(AsideType asideType)
        {
            m_TxtAside.text = GameLocalization.Get("txt_aside_" + asideType);
            m_TxtAside.gameObject.SetActive(true);
        }

        private void OnAsideHide(bool immediately)
        {
            m_TxtAside.gameObject.SetActive(false);
        }
    }
}
