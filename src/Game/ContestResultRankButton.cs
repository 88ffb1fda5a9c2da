/*
 * Shows the main role's ranking as "ranking/total" with an up, same or down icon chosen by the
 * sign of RankingChange. The display refreshes on registration and whenever OnUpdateRank is called
 * again. PlayArrive pulses the avatar and starts any particle system found under it.
 */
using ZenmeNia;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ContestResultRankButton : GameView
    {
        #region - Inject -
        [Inject]
        public GameGLDControl gldControl { get; set; }
        #endregion

        #region - Setting -
        /// <summary>
        /// Blocks PlayArrive while a pulse runs. The scale tween's completion callback clears it.
        /// </summary>
        private bool m_IsPlaying = false;

        [SerializeField, Header("Role")]
        private Image m_AvatarImage;

        [SerializeField]
        private Text m_RankText;
        [SerializeField]
        private Image m_RankIndicatorImage;
        #endregion

        #region - Unity Func -

        protected override void OnRegister()
        {
            base.OnRegister();
            OnUpdateRank();
        }

        #endregion

        #region - Func -

        public void OnUpdateRank()
        {
            m_RankText.text = string.Format("{0}/{1}", gldControl.RoleProfileUnit.MainRoleProfile.Ranking, gldControl.RoleProfileUnit.RoleTotalCount);
            int changeValue = gldControl.RoleProfileUnit.MainRoleProfile.RankingChange;
            string iconName = string.Empty;
            // The sign picks the icon: for example, RankingChange -3 gives "RankIcon/down" and 0
            // gives "RankIcon/same".
            if (changeValue > 0)
            {
                iconName = "RankIcon/up";
            }
            else if (changeValue == 0)
            {
                iconName = "RankIcon/same";
            }
            else
            {
                iconName = "RankIcon/down";
            }
            TallenorSprite.SetSprite(m_RankIndicatorImage, iconName, true);
        }

        public void PlayArrive()
        {
            if (m_IsPlaying)
                return;
            m_IsPlaying = true;
            m_AvatarImage.transform.localScale = Vector3.one;
            // Resetting the scale and cancelling earlier tweens first makes the pulse start from
            // normal size with nothing left to fight it.
            LeanTween.cancel(m_AvatarImage.transform.gameObject);
            // Scales to 1.3 and back in 0.15s steps, ping-ponging twice, and then allows the next
            // pulse.
            LeanTween.scale(m_AvatarImage.transform.gameObject, Vector3.one * 1.3f, 0.15f).setRepeat(2).setLoopPingPong().setOnComplete(() =>
            {
                m_IsPlaying = false;
            });
            ParticleSystem ps =  m_AvatarImage.GetComponentInChildren<ParticleSystem>();
            // Starts the particles only if they exist and are idle, so a new arrival does not
            // restart them.
            if(ps != null && !ps.isPlaying)
            {
                ps.Play();
            }
        }

        #endregion
    }
}
