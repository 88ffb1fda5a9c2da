using System.Collections;
using System.Collections.Generic;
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
    // the get-ready popup again, with the rivals as they were. The mini-game's end leads to the vote, the vote's to the
    // result, and the result's button ends the contest, back on the map.
    public class GameContestSceneManager : GameView
    {
        private const string BonusPopupName = "PanelBonus";
        private const string HowToPlayPopupName = "ContestHowToPlay";
        private const string VoteViewPath = "UIPrefabs/ContestVote";
        private const string ResultViewPath = "UIPrefabs/ContestResult";

        // The chance of a first place before the chances won in the contest (ContestPlaceChance) are added.
        public const float FirstPlaceChance = 0.3f;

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
        [SerializeField]
        private ContestCameraFollow m_CameraFollow;
        [SerializeField]
        private Transform m_CatwalkStart;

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
        [Inject]
        public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }
        [Inject]
        public GoldUpdateSignal goldSignal { get; set; }

        private TallenorRoleEntity m_MainRole;
        // The view of the step played: the mini-game, the vote, the result.
        private GameObject m_MiniGame;
        private bool m_IsWalking;

        protected override void AddListeners()
        {
            base.AddListeners();
            contestData.signalSelectTheme.AddListener(OnSelectTheme);
            contestData.signalSelectEffectPack.AddListener(OnSelectEffectPack);
            popupClosedSignal.AddListener(OnPopupClosed);
            asideShowSignal.AddListener(OnAsideShow);
            asideHideSignal.AddListener(OnAsideHide);
            uiButtonClickSignal.AddListener(OnUIButtonClick);
            contestData.signalMiniGameEffect.AddListener(OnMiniGameEffect);
            contestData.signalRolePlayLoser.AddListener(OnRolePlayLoser);
        }

        protected override void RemoveListeners()
        {
            contestData.signalSelectTheme.RemoveListener(OnSelectTheme);
            contestData.signalSelectEffectPack.RemoveListener(OnSelectEffectPack);
            popupClosedSignal.RemoveListener(OnPopupClosed);
            asideShowSignal.RemoveListener(OnAsideShow);
            asideHideSignal.RemoveListener(OnAsideHide);
            uiButtonClickSignal.RemoveListener(OnUIButtonClick);
            contestData.signalMiniGameEffect.RemoveListener(OnMiniGameEffect);
            contestData.signalRolePlayLoser.RemoveListener(OnRolePlayLoser);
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
        // popup, open again (shown by the end of its first frame), plays its check marks.
        private IEnumerator OnBackToReady()
        {
            OpenReady();
            yield return null;
            DressModel.UpdateRoleDressItems("contest_main", m_MainRole.Dress.GetAllDressIds());
            m_RoleControl.LoadDress();
            yield return null;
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
            else if (popupName == HowToPlayPopupName)
            {
                StartMiniGame();
            }
        }

        // The mini-game's view starts itself; the stage does its part: the player's role poses for the photo shoot, or
        // walks the catwalk.
        private void StartMiniGame()
        {
            m_MainRole.gameObject.SetActive(true);
            if (contestData.currentStep == ContestStep.Capture)
            {
                m_MainRole.Animation.SetAnimationData(new ContestAnimationData(ContestAnimationData.AnimationType.Capture));
                m_MainRole.Animation.SwitchAnimation();
            }
            else
            {
                StartCoroutine(OnCatwalk());
            }
        }

        // The role walks the runway in the mini-game's time, the camera following. The items stop coming 2 s before the
        // end, as in the photo shoot; the end tells the mini-game.
        private IEnumerator OnCatwalk()
        {
            float duration = GldControl.MiniGameUnit.GetMinGameDuration();
            m_MainRole.Animation.SetAnimationData(new ContestAnimationData(ContestAnimationData.AnimationType.Catwalk));
            m_MainRole.transform.position = m_CatwalkStart.position;
            m_CameraFollow.Follow(m_MainRole.transform);
            m_IsWalking = true;
            StartCoroutine(TallenorWait.WaitForYield(m_RoleControl.Move(m_MainRole, Vector3.zero, m_CatwalkStart.position.magnitude / duration, false, false), () => m_IsWalking = false));
            yield return new WaitForSeconds(duration - 2f);
            contestData.isStopCreateMiniBtn = true;
            yield return new WaitForSeconds(2f);
            contestData.signalCatwalkMiniGameFinish.Dispatch();
        }

        private void OnMiniGameEffect(ContestMiniGameEffectType effectType)
        {
            Debug.Log("Contest: " + effectType);
        }

        // A miss, or a bad item tapped: the player's role shows it, stumbling on the catwalk.
        private void OnRolePlayLoser()
        {
            if (contestData.currentStep == ContestStep.Catwalk)
            {
                StartCoroutine(OnStumble());
            }
            else
            {
                m_MainRole.Animation.Play(((ContestAnimationData)m_MainRole.Animation.SceneAnimData).loser);
            }
        }

        private IEnumerator OnStumble()
        {
            yield return m_MainRole.Animation.StartPlay(ContestAnimationData.CA_Contest_Walk_Miss_01);
            if (m_IsWalking)
            {
                m_MainRole.Animation.Play(ContestAnimationData.CA_Walk);
            }
        }

        // The mini-game's Next (its end) opens the vote, the vote's Next the result, the result's Next ends the contest.
        private void OnUIButtonClick(TallenorUINormalButton button)
        {
            switch (button.name)
            {
                case "btnNext":
                    Destroy(m_MiniGame);
                    contestData.currentStep = ContestStep.Vote;
                    m_MiniGame = TallenorLoad.Instantiate(VoteViewPath, m_MiniGameParent);
                    m_RoleControl.HideMainCharacter();
                    break;
                case "btnVoteNext":
                    StartCoroutine(OnShowResult());
                    break;
                case "btnResultNext":
                    FinishContest();
                    break;
            }
        }

        // The player places first with the chance won in this contest, else second or third alike; the first place's
        // role gets the flowers. The roles walk onto the podium, the cards drop with the three scores (drawn, the highest
        // first), the player's ranking moves and the stage's prize is paid, its styling and effect bonuses added.
        private IEnumerator OnShowResult()
        {
            Destroy(m_MiniGame);
            contestData.currentStep = ContestStep.Result;
            Camera.main.gameObject.GetOrAddComponent<ContestCaptureCameraControl>().MoveToResult();
            int place = Random.value < FirstPlaceChance + GldControl.StateUnit.GetContestPlaceTotalChance() ? 0 : Random.Range(1, 3);
            bool rightBeforeLeft = CCTool.RandomBool;
            m_RoleControl.SetSelectedCharacter(place == 0 ? 2 : rightBeforeLeft ? 3 : 1);
            yield return StartCoroutine(m_RoleControl.MoveResult());

            List<string> names = rightBeforeLeft ? new List<string> { "Tallenor_Right", "Tallenor_Left" } : new List<string> { "Tallenor_Left", "Tallenor_Right" };
            names.Insert(place, m_MainRole.name);
            List<int> scores = new List<int> { Random.Range(600, 1600), Random.Range(600, 1600), Random.Range(600, 1600) };
            scores.Sort((a, b) => b.CompareTo(a));
            GldControl.RoleProfileUnit.UpdateRanking(place);
            Debug.Log("Contest: place " + (place + 1) + ", " + string.Join(", ", names.Select((name, rank) => name + " " + scores[rank])));

            m_MiniGame = TallenorLoad.Instantiate(ResultViewPath, m_MiniGameParent);
            ContestResultItemView[] cards = m_MiniGame.GetComponentsInChildren<ContestResultItemView>();
            for (int rank = 0; rank < cards.Length; rank++)
            {
                cards[rank].SetPlayerName(GameLocalization.Get("txt_contest_" + names[rank]));
                cards[rank].SetData(rank, scores[rank]);
            }
            float bonus = GldControl.StateUnit.GetStylingStateTotalBonusData(true).Second + GldControl.ContestUnit.GetSpecialFXBonusRatio(contestData.CurEffectPack);
            int prize = Mathf.RoundToInt(GldControl.ContestUnit.GetContestBasicRewardCoinNum(contestData.CurGldType) * (1f + bonus));
            GldControl.RoleProfileUnit.IncreaseMainRoleCurrency(prize, true, "Contest_Reward");
            goldSignal.Dispatch(prize, false);

            yield return StartCoroutine(m_RoleControl.ShowScoreWin());
            m_RoleControl.ShowCongratulation();
            m_MiniGame.GetComponentInChildren<ContestResultRankButton>().PlayArrive();
        }

        // The contest is over: one more finished (the next roll takes the next category, so the stages roll anew), its
        // place chances spent, the office's next client waiting and the styling areas started over for her; the first
        // contest ends the first-time flow's contest step. The map plays its fireworks.
        private void FinishContest()
        {
            m_RoleControl.StopCongratulation();
            GldControl.MiniGameUnit.AddMiniGameFinishCount(GameGLDMiniGameType.Contest);
            GldControl.SceneUnit.ClearStylingSceneCompleteFlags(false);
            GldControl.ClientUnit.InitState();
            GldControl.StateUnit.ClearAllContestPlaceChanceStates();
            if (contestData.InFirstGuide)
            {
                GldControl.SceneUnit.SetFirstFlowStateCompleted(GameGLDFirstFlowState.Contest_SecondTime);
            }
            contestData.contestSaveData.ClearThemeDict();
            ContestData.IsFinish = true;
            TallenorMainController.EnterScene(TallenorSceneID.Map);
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
            // The mini-game's view: UIPrefabs/Contest<model type>MiniGame.
            m_MiniGame = TallenorLoad.Instantiate("UIPrefabs/Contest" + contestData.CurThemeInfo.ModelType + "MiniGame", m_MiniGameParent);
            TallenorMainController.ShowPopup(HowToPlayPopupName);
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
