/*
 * Runs the photo shoot round of the contest. Once the how-to-play popup closes, it moves the
 * camera, slides in a progress bar, and starts both a spawn loop and a tween that fills the bar
 * over the round's length. The loop creates capture items at random spots until two seconds before
 * the end. Each item reports its rating back through the contest data's effect signal, which this
 * view counts. When the bar fills, OnFinish stops the timer, grants the mini game win if more than
 * 60% of the reported ratings were hits, moves the camera to the vote and presses the next button.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using ZenmeNia;
using System.Collections;


namespace Game
{

    public class ContestCaptureView : GameView
    {
        [SerializeField] GameObject m_ItemsParent;
        [SerializeField] GameObject m_GoldTarget;
        [SerializeField] TallenorUINormalButton m_BtnNext;
        [SerializeField] Image m_ProgressImage;
        [SerializeField] TimerFrameRotate m_Timer;

        private int m_NeedCount;
        private int m_CreatePhotoCount;
        private int m_ItemCount;
        private int m_MissCount;
        private int m_TotalCount;
        /// <summary>
        /// Round length in seconds; Start replaces the 35.
        /// </summary>
        private float m_MiniGameDuration = 35f;
        private readonly int MAX_PHOTO_COUNT = 3;

        [Inject] public ContestData contestData { get; set; }
        [Inject] public GameGLDControl gldControl { get; set; }
        [Inject] public TallenorRoleControl roleControl { get; set; }
        [Inject] public TallenorPopupClosedSignal popupClosedSignal { get; set; }
        [Inject] public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }


        protected override void Start ()
        {
            base.Start();
            m_MiniGameDuration = gldControl.MiniGameUnit.GetMinGameDuration();
            // Example: a configured 30 s becomes 15 s during the first guide; in the editor the
            // round is always 5 s.
            m_MiniGameDuration = contestData.InFirstGuide ? m_MiniGameDuration * 0.5f : m_MiniGameDuration;
            m_MiniGameDuration = Application.isEditor? 5f : m_MiniGameDuration;
            // The progress bar stays hidden until OnChangeToCapture slides it in.
            m_ProgressImage.transform.parent.gameObject.SetActive(false);
        }

        protected override void AddListeners ()
        {
            base.AddListeners ();
            popupClosedSignal.AddListener(OnPopupCloseHandler);
            contestData.signalMiniGameEffect.AddListener(OnCatwalkEffectHander);
        }
        
        protected override void RemoveListeners ()
        {
            base.RemoveListeners ();
            popupClosedSignal.RemoveListener(OnPopupCloseHandler);
            contestData.signalMiniGameEffect.RemoveListener(OnCatwalkEffectHander);
        }
        
        protected void OnPopupCloseHandler(string key)
        {
            // Only the closing of the how-to-play popup starts the round.
            if(key == "ContestHowToPlay")
            {
                StartCoroutine(OnChangeToCapture());
            }
        }

        private IEnumerator OnChangeToCapture()
        {
            // OnFinish later looks up this camera component, so this step must come first.
            Camera.main.gameObject.AddComponent<ContestCaptureCameraControl>().moveStart();
            yield return new WaitForSeconds(1.5f);
            GameObject progress_parent = m_ProgressImage.transform.parent.gameObject;
            progress_parent.SetActive(true);

            // The bar slides up from -450 to -340 over 0.5 s before the round begins.
            progress_parent.transform.SetLocal_Y(-450f);
            LeanTween.moveLocalY(progress_parent, -340f , 0.5f).setEase(LeanTweenType.easeOutQuad);
            yield return new WaitForSeconds(0.5f);
            
            m_Timer.StartRotate();
            StartCoroutine(OnLoop());

            // The bar fills from 0 to 1 over the round length, and the end of this tween, not the
            // spawn loop, ends the round.
            LeanTween.value(gameObject, OnUpdateProgress, 0f, 1f, m_MiniGameDuration).setOnComplete(OnFinish);
        }

        private void OnUpdateProgress(float value)
        {
            m_ProgressImage.fillAmount = value;
        }

        private IEnumerator OnLoop()
        {
            var shootData = gldControl.MiniGameUnit.GetMinGameShootData();
            Debug.LogErrorFormat("{0}->OnLoop: {1}", this.GetType().Name, shootData);
            float loopBeginTime = Time.time;

            m_ItemsParent.transform.RemoveAllChildren();
            bool in_first_guide = contestData.InFirstGuide;
            while(contestData.currentStep == ContestStep.Capture)
            {
                // Stops spawning 2 s before the round ends; for example, with 35 s no new item is
                // made after 33 s.
                if(Time.time - loopBeginTime > m_MiniGameDuration - 2f)
                {
                    break;
                }

                GameObject go = TallenorLoad.InstantiateOrCreate("UIPrefabs/ContestCaptureItem", m_ItemsParent.transform, TallenorLoad.TransStayOption.Non);
                // An item is good unless its roll is at or below BadRatio; for example, a BadRatio
                // of 0.3 makes about 30% of items bad.
                bool isPositive = RandomRatio > shootData.BadRatio? true:false;
                // The first two items are marked first: in the first guide they are forced to be
                // good, and first items are never photos.
                bool isFirst = (m_ItemCount < 2)? true:false;
                isPositive = (in_first_guide && isFirst)? true:isPositive;
                // About a quarter of the other good items become photos, using a fresh roll.
                bool is_photo = (isPositive && RandomRatio < 0.25f && isFirst == false)? true:false;

                go.GetComponent<ContestCaptureItemView>().SetData(
                    contestData.getCaptureRandomPostion(false),
                    isPositive,
                    m_GoldTarget,
                    is_photo,
                    isFirst);
                // Each item gets its ride plus IntervalTime before the next one; guided first
                // items get 0.5 s more.
                yield return new WaitForSeconds(shootData.IntervalTime + 1.2f);
                if(in_first_guide && isFirst)
                {
                    yield return new WaitForSeconds(0.5f);
                }

                m_ItemCount++;
            }
            // Reached when spawning ends, either by the time cut-off or by a change of step.
            contestData.RoleControl.MainRoleIsFinish(true);
        }

        private float RandomRatio
        {
            get 
            {
                // The int overload excludes 1001, so this gives 0.000 to 1.000 in steps of 0.001,
                // with both ends included.
                return Random.Range(0, 1001) / 1000f;
            }
        }
        
        /// <summary>
        /// Counts every reported rating; each third Miss (3, 6, 9, ...) plays the miss sound and
        /// the loser reaction. Tapped bad items never report here, so they count neither way.
        /// </summary>
        private void OnCatwalkEffectHander(ContestMiniGameEffectType effectType)
        {
            if(effectType == ContestMiniGameEffectType.Miss)
            {
                m_MissCount++;
                if(m_MissCount > 0 && m_MissCount % 3 == 0)
                {
                    TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Contest_Miss, false);
                    contestData.signalRolePlayLoser.Dispatch();
                }
            }
            m_TotalCount++;
        }

        private void OnFinish()
        {
            m_Timer.StopRotate();
            StopCoroutine(OnLoop());

            if(contestData.InFirstGuide)
            {
                TallenorFlurry.LogEvent("FirstTimeFlow_16_Minigame_Completed");
            }

            // Example: 10 ratings with 3 misses give 0.7, a win; 6 hits out of 10 give exactly
            // 0.6, which does not win. With no ratings, 0 / 0 gives NaN and the check fails.
            float hitRatio = (float)(m_TotalCount - m_MissCount) / m_TotalCount;
            if(hitRatio > 0.6f)
            {
                gldControl.StateUnit.UpdateContestPlaceChanceState(GameGLDContestPlaceChanceType.WinMiniGame, true);
            }
            
            // Hides any items still on screen.
            m_ItemsParent.SetActive(false);
            Camera.main.gameObject.GetComponent<ContestCaptureCameraControl>().MoveToVote();
            StartCoroutine(MainRoleOut());
        }

        private IEnumerator MainRoleOut()
        {
            // Waits for the main role's exit, then presses the next button through the click
            // signal, as if the player had pressed it.
            yield return contestData.RoleControl.CaptureMainRoleOut();
            uiButtonClickSignal.Dispatch(m_BtnNext);
            TallenorAudio.PlayBgMusic(TallenorAudioID.bgm_activites_music);
        }
    }
}
