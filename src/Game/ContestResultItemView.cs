/*
 * Animates one contestant's result card. Start hides the rising content and the rank badge, zeroes
 * the score text and parks the card at local Y 500. SetData stores the rank and score, picks the
 * rank sprite and starts StartAnimation. That coroutine drops the card to Y 100, counts the score
 * up while raising the content to its rank height, and then swaps the pillar sprite and pops in
 * the badge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TabTale;
using ZenmeNia;

using UnityEngine.UI;
using strange.extensions.signal.impl;


namespace Game
{
    public class ContestResultItemView : GameView
    {
        #region - Inject -
        [Inject]
        public ContestData contestData { get; set; }
        [Inject]
        public GameGLDControl gldControl { get; set; }
        #endregion

        #region - Setting -
        [SerializeField]
        Image m_PillarImage;
        [SerializeField]
        Image m_RankImage;
        [SerializeField]
        Text m_TxtName;
        [SerializeField]
        Text m_TxtCount;
        [SerializeField]
        Sprite[] m_PillarSprites;
        [SerializeField]
        Sprite[] m_RankSprites;
        [SerializeField]
        GameObject m_MoveContent;
        [SerializeField]
        int m_Index;

        int m_Score;
        /// <summary>
        /// Target local Y of the rising content for each rank. Rank indexes this table, so it must
        /// be 0, 1 or 2.
        /// </summary>
        static readonly int[] RANK_POS = { 135, 113, 96 };
        int m_Rank;
        #endregion



        #region - Unity Func -

        protected override void Start()
        {
            base.Start();
            m_TxtCount.text = "0";
            m_MoveContent.SetActive(false);
            m_MoveContent.transform.SetLocal_Y(0.0f);
            m_RankImage.gameObject.SetActive(false);
            transform.SetLocal_Y(500.0f);
        }

        #endregion

        #region - Func -

        public void SetPlayerName(string playerName)
        {
            m_TxtName.text = playerName;
        }


        /// <summary>
        /// The rank also indexes m_RankSprites, m_PillarSprites and RANK_POS, so it must be in
        /// range for all three.
        /// </summary>
        public void SetData(int rank, int score)
        {
            m_Rank = rank;
            m_Score = score;
            m_RankImage.sprite = m_RankSprites[m_Rank];
            m_RankImage.SetNativeSize();
            StartCoroutine(StartAnimation());
        }


        IEnumerator StartAnimation()
        {
            yield return new WaitForEndOfFrame();
            // The card whose m_Index is 1 drops at once, and every other card waits 0.5s. The
            // landing sound plays 0.5s after the drop begins.
            float delaytime = m_Index == 1  ? 0.0f : 0.5f;
            LeanTween.moveLocalY(gameObject, 100, 1.0f).setEase(LeanTweenType.easeInQuad).setDelay(delaytime);
            LeanTween.delayedCall(gameObject, delaytime + 0.5f, () =>{
                TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Contest_Cards_In, false);
            });
            yield return new WaitForSeconds(2);
            // Count-up time shrinks as the rank index grows: rank 0 takes 3.5s, rank 1 takes 2.5s
            // and rank 2 takes 1.5s.
            float time = 3 - m_Rank + 0.5f;
            LeanTween.value(gameObject, pValue =>
            {
                m_TxtCount.text = Mathf.CeilToInt(pValue).ToString();
            }, 0, m_Score, time);
            float targetY = RANK_POS[m_Rank];
            m_MoveContent.SetActive(true);
            LeanTween.moveLocalY(m_MoveContent, targetY, time);
            TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Contest_Score_Raising, true); 
            yield return new WaitForSeconds(time);
            TallenorAudio.StopOnTarget(gameObject);
            // Pads the wait so the pillar swap always lands 3.5s after counting starts. For
            // example, rank 2 counts for 1.5s and then waits 2.0s.
            yield return new WaitForSeconds(3.5f - time);
            m_PillarImage.sprite = m_PillarSprites[m_Rank];
            m_PillarImage.SetNativeSize();
            m_RankImage.gameObject.SetActive(true);
            // The badge starts at three times its size and shrinks to 1 with an easeOutBack
            // overshoot.
            m_RankImage.transform.localScale = Vector3.one * 3;
            LeanTween.scale(m_RankImage.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
        }
        #endregion
    }
}
