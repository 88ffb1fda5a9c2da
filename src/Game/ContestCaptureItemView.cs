/*
 * Drives one tappable item of the contest mini games. SetData stores the height it should rise to
 * and what kind of item it is, and Start then runs OnShow, which slides the item up from the
 * bottom line to that height and back down. A tap, or the end of that ride, resolves the item. On
 * a tap, OnPointerDown stops the ride, plays a burst or a bad effect, and rates a good item by how
 * close to its target height it was hit. PlayEffect then shows the rating, reports it on the
 * contest data's mini game signal, flies a coin to the gold icon, pays out coins, and destroys the
 * item. During the first guide, the first items cannot be tapped until they reach the top, where
 * the game is paused and a pointing hand is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using UnityEngine.EventSystems;
using System.Collections;
using ZenmeNia;

/// <summary>
/// 挑戰遊戲瀑布素材
/// </summary>

namespace Game
{

    public class ContestCaptureItemView: GameView, 
        IPointerDownHandler {
        [SerializeField] Image m_MainImage;
        /// <summary>
        /// Sprite pools for good and bad items; OnShow picks one at random, so the pool for the
        /// item's kind must not be empty unless the item is a photo.
        /// </summary>
        [SerializeField] Sprite[] m_PositiveImages;
        [SerializeField] Sprite[] m_PassiveImages;
        /// <summary>
        /// PlayEffect reads these by index: 0 Perfect, 1 Cool, 2 Good, 3 Miss, so at least four
        /// sprites are needed.
        /// </summary>
        [SerializeField] Sprite[] m_EffectImages;
        [SerializeField] Sprite m_PhotoImage;

        /// <summary>
        /// Local y the item starts its ride from and sinks back to.
        /// </summary>
        private const int POS_BTM_Y = -450;
        /// <summary>
        /// Rating bands are measured downward from the target y: a hit less than 100 below the
        /// target rates Perfect, and one less than 200 below rates Cool.
        /// </summary>
        private const int EFFECT_POS_PREFECT = 100;
        private const int EFFECT_POS_COOL = 200;

        private bool m_IsPositive;
        private Vector3 m_TargetPos;
        private Vector3 m_GoldTargetPos;
        private GameObject m_Icon;
        private ContestMiniGameEffectType m_EffectType;
        /// <summary>
        /// SetData clears this for a guided first item, and StartGuide sets it again once the item
        /// is at the top.
        /// </summary>
        private bool m_IsCanClick = true;
        /// <summary>
        /// Set only while the guide hand is showing; the next tap hides the hand and resumes the
        /// game.
        /// </summary>
        private CCGuideManager m_GuideManager;
        private Coroutine m_ShowCoroutine;

        [Inject] public GameGLDControl gldControl { get; set; }
        [Inject] public ContestData contestData { get; set; }
        [Inject] public GoldUpdateSignal goldSignal { get; set; }

        [SerializeField] public ParticleSystem m_Boom;
        [SerializeField] public ParticleSystem m_PhotoFly;
        [SerializeField] public ParticleSystem m_BadEffect;

        private bool m_IsPhoto = false;
        private bool m_IsFirst = false;

        #region IPointerDownHandler implementation
        void IPointerDownHandler.OnPointerDown (PointerEventData eventData)
        {
            // Ignores taps on an item not yet placed (OnShow keeps the image off until then), on
            // one already resolved, and on a guided item still rising.
            if(m_MainImage.enabled == false || m_IsCanClick == false)
            {
                return;
            }

            if(m_GuideManager != null)
            {
                m_GuideManager.HideHandClick();
                m_GuideManager = null;
                TallenorMainController.Instance.ResumeGame();
            }

            // Cancels whichever up or down tween is running on this item.
            LeanTween.cancel(gameObject);
            // Stops the rise and fall started in Start, so the item stays where it was hit.
            StopCoroutine(m_ShowCoroutine);
            // A hidden image marks the item as resolved; it blocks further taps and keeps OnShow's
            // end check from acting.
            m_MainImage.enabled = false;

            if(m_IsPhoto)
            {
                // Photo items swap their trail particles for the burst and spawn the photo effect
                // under the main camera; the particle object is destroyed, not just stopped.
                m_PhotoFly.Stop();
                m_Boom.Play();
                Destroy(m_PhotoFly.gameObject);
                TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Button_Click_04, false);
                TallenorLoad.InstantiateOrCreate(string.Format("Effect/contest_effect_photo"), Camera.main.transform, TallenorLoad.TransStayOption.Local);
            }
            else if(m_IsPositive == true)
            {
                m_Boom.Play();
                TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Contest_Plosive, false);
            }
            else
            {
                // A tapped bad item triggers the loser reaction at once, while untapped good items
                // only do so through the spawning view's count of misses.
                m_BadEffect.Play();
                contestData.signalRolePlayLoser.Dispatch();
                TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Contest_Miss, false);
            }

            // Bad and photo-less negative items end here: they give no rating and no coins, and go
            // once their effect has played.
            if(m_IsPositive == false)
            {
                Destroy(gameObject, 1.2f);
                return;
            }

            // Example with target y 300: a hit at 250 is 50 below, Perfect; at 150 it is 150
            // below, Cool; at 80 it is 220 below, Good.
            if(transform.localPosition.y > m_TargetPos.y - EFFECT_POS_PREFECT)
            {
                m_EffectType = ContestMiniGameEffectType.Perfect;
            }
            else if(transform.localPosition.y > m_TargetPos.y - EFFECT_POS_COOL)
            {
                m_EffectType = ContestMiniGameEffectType.Cool;
            }
            else
            {
                m_EffectType = ContestMiniGameEffectType.Good;
            }

            StartCoroutine(PlayEffect());

        }

        #endregion


        /// <summary>
        /// If the spawner calls SetData right after instantiating, Start runs later, so OnShow sees
        /// the stored target and kind.
        /// </summary>
        protected override void Start ()
        {
            m_ShowCoroutine = StartCoroutine(OnShow());
        }

        /// <summary>
        /// Must run before OnShow starts; pIcon must not be null, because its world position is
        /// read here as the coin's destination.
        /// </summary>
        public void SetData(Vector3 targetPos, bool isPositive, GameObject pIcon, bool isPhoto, bool isFirst)
        {
            m_TargetPos = targetPos;
            m_IsPositive = isPositive;
            m_Icon = pIcon;
            m_GoldTargetPos = m_Icon.transform.position;
            m_IsPhoto = isPhoto;
            m_IsFirst = isFirst;

            if(contestData.InFirstGuide && m_IsFirst)
            {
                m_IsCanClick = false;
            }

            if(isPositive == false)
            {
                // Moving bad items to the first sibling draws them under the others, so an
                // overlapping good item lies on top and receives the tap.
                transform.SetAsFirstSibling();
            }
        }

        private IEnumerator OnShow()
        {

            var sourceSprites = m_IsPositive? m_PositiveImages:m_PassiveImages;
            if(m_IsPhoto)
            {
                m_MainImage.sprite = m_PhotoImage;
                m_PhotoFly.Play();
            }
            else
            {
                m_MainImage.sprite = sourceSprites[Random.Range(0, sourceSprites.Length)];
            }
            
            // Keeps the item hidden and untappable for one frame, until it has been moved to its
            // start point.
            m_MainImage.enabled = false;
            yield return new WaitForEndOfFrame();
            // The x position comes from the target, and the y position starts at the bottom line.
            transform.SetLocal_X(m_TargetPos.x);
            transform.SetLocal_Y(POS_BTM_Y);
            m_MainImage.enabled = true;

            // Photo items ride slower: 1.25 s up and 1.25 s down instead of 1 s each.
            float time = m_IsPhoto ? 1.25f : 1f;
            LeanTween.moveLocalY(gameObject, m_TargetPos.y, time).setEase(LeanTweenType.easeOutQuad);
            yield return new WaitForSeconds(time);


            // The guide starts only after the rise, so the hand points at the item where it stops.
            if(contestData.InFirstGuide && m_IsFirst)
            {
                StartGuide();
            }
            LeanTween.moveLocalY(gameObject, POS_BTM_Y, time).setEase(LeanTweenType.easeInQuad);
            yield return new WaitForSeconds(time);
            
            // A good item that reached the bottom untapped counts as a Miss; an untapped bad item
            // just disappears. (A tap stops this coroutine; the tapped item goes by itself.)
            if(m_EffectType == ContestMiniGameEffectType.None && m_MainImage.enabled && m_IsPositive)
            {
                m_EffectType = ContestMiniGameEffectType.Miss;
                StartCoroutine(PlayEffect());
            }
            else if(m_MainImage.enabled)
            {
                Destroy(gameObject);
            }
        }


        private void StartGuide()
        {
            TallenorMainController.Instance.PauseGame();
            m_GuideManager = CCGuideManager.Create(transform.parent);
            m_GuideManager.ShowHandClick(transform.position);
            m_IsCanClick = true;
        }

        /// <summary>
        /// Runs for a rated tap or for a Miss. Its waits add up to 1.2 s after a one-frame delay,
        /// and then the item is destroyed.
        /// </summary>
        private IEnumerator PlayEffect()
        {
            // Builds the rating label as a child at local y 40, with an Image that cannot block
            // taps.
            GameObject go = new GameObject();
            TallenorLoad.SetParent(go, transform, TallenorLoad.TransStayOption.Non);
            go.transform.SetLocal_Y(40f);

            Image effectImage = go.AddComponent<Image>();
            effectImage.raycastTarget = false;
            switch(m_EffectType)
            {
                case ContestMiniGameEffectType.Perfect:
                    effectImage.sprite = m_EffectImages[0];
                    break;
                case ContestMiniGameEffectType.Cool:
                    effectImage.sprite = m_EffectImages[1];
                    break;
                case ContestMiniGameEffectType.Good:
                    effectImage.sprite = m_EffectImages[2];
                    break;
                case ContestMiniGameEffectType.Miss:
                    effectImage.sprite = m_EffectImages[3];
                    // The Miss label sits higher, at 100 instead of 40.
                    go.transform.SetLocal_Y(100f);
                    break;
            }
            effectImage.SetNativeSize();

            // Moves the label under the item's parent at the same spot, so it neither follows the
            // item nor is destroyed with it.
            var localPos = transform.parent.InverseTransformPoint(go.transform.position);
            go.transform.SetParent(transform.parent);
            go.transform.localPosition = localPos;

            yield return new WaitForEndOfFrame();
            // The label floats 100 units up over 1 s, and then it removes itself.
            LeanTween.moveLocalY(go, go.transform.localPosition.y + 100f, 1f).setOnComplete(()=>
            {
                if(go != null)
                {
                    Destroy(go);
                }
            });
            // Every rating, Miss included, is reported here; the spawning views count these to
            // work out the hit ratio.
            contestData.signalMiniGameEffect.Dispatch(m_EffectType);
            if(m_EffectType != ContestMiniGameEffectType.Miss)
            {
                m_Boom.Play();

                float moveTime = 0.5f;
                GameObject tGold = TallenorLoad.Instantiate("Gold_Prefab", transform.parent, TallenorLoad.TransStayOption.Non);
                localPos = transform.parent.InverseTransformPoint(transform.position);
                tGold.transform.localPosition = localPos;
                
                // The coin flies to the icon's world position as taken in SetData, and it shrinks
                // to 0.6 on the way.
                LeanTween.move(tGold, m_GoldTargetPos, moveTime).setEase(LeanTweenType.easeInOutSine);
                LeanTween.scale(tGold, Vector3.one * 0.6f, moveTime).setEase(LeanTweenType.easeInOutSine).setOnComplete(()=>
                {
                    if(tGold != null)
                    {
                        Destroy(tGold);
                    }
                });

                yield return new WaitForSeconds(moveTime);

                TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Coins_Drop, false);
                // Coins are granted only after the 0.5 s flight, and then announced on the gold
                // signal.
                int coinNum = gldControl.MiniGameUnit.GetRewardCoinNumForTapGoodButton();
                gldControl.RoleProfileUnit.IncreaseMainRoleCurrency(coinNum, true, "Contest_Minigame");
                goldSignal.Dispatch(coinNum, false);
                // Searches upward from the icon's parent for the gold play control; one must exist
                // there.
                m_Icon.transform.parent.GetComponentInParent<GameGoldPlayControl>().PlayGoldArrive();
                // Together with the flight, this wait makes 1.2 s, the same as the Miss branch.
                yield return new WaitForSeconds(1.2f - moveTime);
                
            }
            else
            {
                yield return new WaitForSeconds(1.2f);
            }

            m_Icon = null;
            Destroy(gameObject);

        }
    }
}
