/*
 * Runs the catwalk round of the contest with the same capture items as the photo shoot. Closing
 * the how-to-play popup starts a loop that keeps spawning items, and each item's rating comes back
 * through the contest data's effect signal to be counted. The round has no timer of its own:
 * spawning stops when the step leaves Catwalk or the stop flag is set, and the result is settled
 * only when the catwalk finish signal arrives. On that signal it stops the loop, grants the mini
 * game win for a hit ratio above 60%, restores the music, puts the camera in its vote pose and
 * presses the next button.
 */
using UnityEngine;
using TabTale;
using System.Collections;
using ZenmeNia;

namespace Game
{
    public class ContestCatwalkMiniGameView : GameView 
    {
        [SerializeField] GameObject m_GoldTarget;
        [SerializeField] GameObject m_ItemsParent;
        [SerializeField] TallenorUINormalButton m_BtnNext;

        /// <summary>
        /// Counts spawned items; only the first two count as first items.
        /// </summary>
        private int m_CatwalkItemCount;
        private int m_MissCount;
        private int m_TotalCount;
        private Coroutine m_LoopCoroutine;

        [Inject] public ContestData contestData { get; set; }
        [Inject] public GameGLDControl gldControl { get; set; }
        [Inject] public TallenorRoleControl roleControl { get; set; }
        [Inject] public TallenorPopupClosedSignal popupClosedSignal { get; set; }
        [Inject] public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }

        protected override void Start ()
        {
            base.Start();
            // Clears the stop flag so this round can spawn; setting it again ends spawning at the
            // next loop check.
            contestData.isStopCreateMiniBtn = false;
        }

        protected override void AddListeners ()
        {
            base.AddListeners ();
            popupClosedSignal.AddListener(OnPopupCloseHandler);
            contestData.signalMiniGameEffect.AddListener(OnCatwalkEffectHander);
            contestData.signalCatwalkMiniGameFinish.AddListener(OnFinishHander);
        }
        
        protected override void RemoveListeners ()
        {
            base.RemoveListeners ();
            popupClosedSignal.RemoveListener(OnPopupCloseHandler);
            contestData.signalMiniGameEffect.RemoveListener(OnCatwalkEffectHander);
            contestData.signalCatwalkMiniGameFinish.RemoveListener(OnFinishHander);
        }
        
        protected void OnPopupCloseHandler(string key)
        {
            if(key == "ContestHowToPlay")
            {
                // The handle is kept so OnFinishHander can stop this loop.
                m_LoopCoroutine = StartCoroutine(OnLoop());
            }
        }

        private IEnumerator OnLoop()
        {
            var shootData = gldControl.MiniGameUnit.GetMinGameShootData();
            Debug.LogErrorFormat("{0}->OnLoop: {1}", this.GetType().Name, shootData);
            m_ItemsParent.transform.RemoveAllChildren();
            bool in_first_guide = contestData.InFirstGuide;

            while(contestData.currentStep == ContestStep.Catwalk)
            {
                // The flag is checked once per item, so an item already waiting finishes its wait
                // first.
                if(contestData.isStopCreateMiniBtn)
                {
                    break;
                }

                GameObject go = TallenorLoad.InstantiateOrCreate("UIPrefabs/ContestCaptureItem", m_ItemsParent.transform, TallenorLoad.TransStayOption.Non);
                // Same rules as the photo shoot: the first two items are forced to be good in the
                // first guide, first items are never photos, and about a quarter of the other good
                // items are photos.
                bool isPositive = RandomRatio > shootData.BadRatio? true:false;
                bool isFirst = (m_CatwalkItemCount < 2)? true:false;
                isPositive = (in_first_guide && isFirst)? true:isPositive;
                bool is_photo = (isPositive && RandomRatio < 0.25f && isFirst == false)? true:false;

                go.GetComponent<ContestCaptureItemView>().SetData(
                    contestData.getCaptureRandomPostion(false),
                    isPositive,
                    m_GoldTarget,
                    is_photo,
                    isFirst);

                // Each item gets its ride plus IntervalTime; guided first items get 0.5 s more.
                yield return new WaitForSeconds(shootData.IntervalTime + 1.2f);
                if(in_first_guide && isFirst)
                {
                    yield return new WaitForSeconds(0.5f);
                }
                m_CatwalkItemCount++;
            }
        }

        private float RandomRatio
        {
            get 
            {
                return Random.Range(0, 1001) / 1000f;
            }
        }
        
        private void OnCatwalkEffectHander(ContestMiniGameEffectType effectType)
        {
            if(effectType == ContestMiniGameEffectType.Miss)
            {
                m_MissCount++;
                // Every third Miss (3, 6, 9, ...) plays the miss sound and the loser reaction;
                // other ratings are only counted.
                if(m_MissCount > 0 && m_MissCount % 3 == 0)
                {
                    TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Contest_Miss, false);
                    contestData.signalRolePlayLoser.Dispatch();
                }
            }

            m_TotalCount++;
        }

        private void OnFinishHander()
        {
            // Stops the spawning loop, which the step check or the stop flag may not have ended.
            StopCoroutine(m_LoopCoroutine);

            if(contestData.InFirstGuide)
            {
                TallenorFlurry.LogEvent("FirstTimeFlow_16_Minigame_Completed");
            }

            // Example: 8 ratings with 2 misses give 0.75, above the 0.6 bar; a ratio of exactly
            // 0.6 does not win.
            float hitRatio = (float)(m_TotalCount - m_MissCount) / m_TotalCount;
            if(hitRatio > 0.6f)
            {
                gldControl.StateUnit.UpdateContestPlaceChanceState(GameGLDContestPlaceChanceType.WinMiniGame, true);
            }

            TallenorAudio.PlayBgMusic(TallenorAudioID.bgm_activites_music);
            // Hides any items still on screen before the camera leaves.
            m_ItemsParent.SetActive(false);
            MoveCameraToVote();
            uiButtonClickSignal.Dispatch(m_BtnNext);
        }

        private void MoveCameraToVote()
        {
            // Stops the follow on the camera's parent and cancels older camera tweens, then tweens
            // the camera to a fixed local vote pose over 0.5 s.
            Camera.main.transform.parent.GetComponent<ContestCameraFollow>().Stop();
            LeanTween.cancel(Camera.main.gameObject);
            LeanTween.moveLocal(Camera.main.gameObject, new Vector3 (-0.01f, 1.44f, 3.36f), 0.5f);
            LeanTween.rotateLocal(Camera.main.gameObject, new Vector3 (7.0314f, 180f, 0), 0.5f);
        }
    }
}
