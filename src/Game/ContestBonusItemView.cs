/*
 * Shows one styling category's contest bonus: whether that styling state has been changed, its
 * bonus percentage, and a button to go and change it. Start reads both values once from
 * gldControl.StateUnit and picks the full or empty sprites and colours to match. The owning panel
 * later calls showCheckMark to animate a tick on items that are full.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using ZenmeNia;
using TabTale;

namespace Game
{
    public class ContestBonusItemView:GameView
    {
        [SerializeField]
        GameGLDStylingStateType m_StateType=GameGLDStylingStateType.Dressup;
        [SerializeField]
        Image m_ImgIcon;
        [SerializeField]
        Image m_ImgStatus;
        [SerializeField]
        Image m_ImgOk;
        [SerializeField]
        Image m_ImgBg;
        [SerializeField]
        Text m_TxtValue;
        [SerializeField]
        Text m_TxtTitle;
        [SerializeField]
        GameObject m_BtnEnter;
        [SerializeField]
        Sprite m_SprDuFull;
        [SerializeField]
        Sprite m_SprDuEmpty;
        [SerializeField]
        Sprite m_SprHairFull;
        [SerializeField]
        Sprite m_SprHairEmpty;
        [SerializeField]
        Sprite m_SprMuFull;
        [SerializeField]
        Sprite m_SprMuEmpty;
        [SerializeField]
        Sprite m_SprBgFull;
        [SerializeField]
        Sprite m_SprBgEmpty;
        [SerializeField]
        Sprite m_SprRectFull;
        [SerializeField]
        Sprite m_SprRectEmpty;
        /// <summary>
        /// True when the StateUnit reports this category's styling state as changed; it is set
        /// once, in Start.
        /// </summary>
        bool m_IsFull = false;
        [Inject]
        public ContestData contestData
        {
            get;
            set;
        }

        [Inject]
        public GameGLDControl gldControl
        {
            get;
            set;
        }

        protected override void Start()
        {
            base.Start();
            m_IsFull = gldControl.StateUnit.IsStylingStateChanged(m_StateType);
            // The Du sprites go with Dressup, Hair with HairStyle and Mu with Makeup. Any other
            // type leaves the icon's sprite untouched, though it is still resized.
            if (m_StateType == GameGLDStylingStateType.Dressup)
            {
                m_ImgIcon.sprite = m_IsFull ? m_SprDuFull : m_SprDuEmpty;
            }
            else if (m_StateType == GameGLDStylingStateType.HairStyle)
            {
                m_ImgIcon.sprite = m_IsFull ? m_SprHairFull : m_SprHairEmpty;
            }
            else if (m_StateType == GameGLDStylingStateType.Makeup)
            {
                m_ImgIcon.sprite = m_IsFull ? m_SprMuFull : m_SprMuEmpty;
            }
            m_ImgIcon.SetNativeSize();
            var bonusRatio=gldControl.StateUnit.GetStylingStateBonusRatio(m_StateType);
           
            // The ratio is a fraction: 0.15 becomes "+15%". N0 rounds to whole percent and adds
            // group separators.
            m_TxtValue.text = string.Format("+{0:N0}%",bonusRatio*100);
            // The colour is orange (242,108,18) while the state is unchanged and purple
            // (132,23,184) once it has changed. The title copies the value's colour.
            m_TxtValue.color = !m_IsFull ? CCTool.Color255To1(242, 108, 18) : CCTool.Color255To1(132, 23, 184);
            m_TxtTitle.color = m_TxtValue.color;
            m_BtnEnter.SetActive(!m_IsFull);
            m_ImgStatus.sprite = m_IsFull ? m_SprRectFull : m_SprRectEmpty;
            m_ImgStatus.SetNativeSize();
            m_ImgBg.sprite = m_IsFull ? m_SprBgFull : m_SprBgEmpty;
            m_ImgOk.gameObject.SetActive(false);
            // During the first guide the enter button is hidden even for an unchanged state, so no
            // item offers it while the guide runs.
            if (contestData.InFirstGuide)
            {
                m_BtnEnter.SetActive(false);
            }
        }

        /// <summary>
        /// Returns whether a tick was shown, so the caller can pause only after items that
        /// animated. Unchanged items do nothing and return false. A full item's tick scales up from
        /// zero over 0.2 seconds, with an effect and a sound.
        /// </summary>
        public bool showCheckMark()
        {
            if (!m_IsFull)
            {
                return false;
            }
            m_ImgOk.gameObject.SetActive(true);
            m_ImgOk.transform.localScale = Vector3.zero;
            LeanTween.scale(m_ImgOk.gameObject, Vector3.one, 0.2f);
            TallenorLoad.InstantiateOrCreate("Effect/checkMarkEffect", m_ImgOk.transform, TallenorLoad.TransStayOption.Non);
            TallenorAudio.PlaySound(TallenorAudioID.Box_Open);
            return true;
        }
    }
}
