/*
 * Shows a pop-in advice panel in which a temporary stylist role, filmed by its own camera into a
 * render texture, reacts with a yes or no animation. BeginAdvice creates the prefab instance on
 * first use and keeps it in the static m_AdviceControl. Show then starts a coroutine that builds
 * the role and texture lazily, slides m_Avatar in and plays the chosen clip. HideAdvice slides the
 * avatar back and destroys the object. OnDestroy then frees the role, the texture and the static
 * reference, so the next BeginAdvice builds a fresh instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using ZenmeNia;
using TabTale;

namespace Game
{
    public class ContestAdviceContorl:GameView
    {
        [SerializeField]
        Transform m_RoleParent;
        [SerializeField]
        Transform m_Avatar;
        [SerializeField]
        Camera m_CameraPlayer;
        [SerializeField]
        Camera m_CameraUi;
        [SerializeField]
        RawImage m_RawImage;
        RenderTexture m_RenderTexture;

        TallenorRoleEntity m_CurRole;

        /// <summary>
        /// The single live instance behind the static entry points; it is null until BeginAdvice
        /// runs and again after OnDestroy.
        /// </summary>
        public static ContestAdviceContorl m_AdviceControl;

        Coroutine m_ShowCoroutine;
        bool m_IsPositive;

        [Inject]
        public GameGlobalData GlobalData
        {
            get;
            set;
        }

        [Inject]
        public TallenorRoleControl RoleControl
        {
            get;
            set;
        }

        [Inject]
        public GameGLDControl GldControl
        {
            get;
            set;
        }
        public static void BeginAdvice(bool pIsPositive)
        {

            if (m_AdviceControl == null)
            {
                m_AdviceControl = TallenorLoad.InstantiateOrCreate<ContestAdviceContorl>("Advice/ContestAdvice_Prefab", null, TallenorLoad.TransStayOption.Local);
            }
            m_AdviceControl.Show(pIsPositive);
        
        }
        public static void HideAdvice()
        {
            if (m_AdviceControl != null)
            {
                m_AdviceControl.Hide();
            }
        }
        protected override void Awake()
        {
            base.Awake();
            // Starts the avatar off to the left at local x -100, the same spot OnHide tweens it
            // back to, so OnShowAdvice can slide it in to 112.
            m_Avatar.transform.SetLocal_X(-100);

        }
        public void Show(bool pIsPositive)
        {
            // m_ShowCoroutine is only cleared in OnDestroy, so once a show has started, later Show
            // calls on this instance return here and the advice plays at most once per instance.
            if (m_ShowCoroutine != null)
            {
                return;
            }
            m_IsPositive = pIsPositive;
            m_ShowCoroutine = StartCoroutine(OnShowAdvice());


        }
        IEnumerator OnShowAdvice()
        {
            yield return new WaitForEndOfFrame();
            // The role and its render texture are built only on the first pass. m_CameraPlayer
            // renders the role into the 256x256 texture (24-bit depth, 2x antialiasing) that
            // m_RawImage displays.
            if (m_CurRole == null)
            {
                m_CurRole=RoleControl.CreateTempRole(GlobalData.GetRoleConfigID(GameRoleID.Stylist), "tallenor_advice", m_RoleParent, false);
                m_CurRole.Animation.SetAnimatorController("AdviceAnimator");
                m_CurRole.Animation.SetAnimationData(new AdviceAnimationData());
                m_CurRole.Animation.SetAutoSwithEnable(true);
                m_RenderTexture = new RenderTexture(256,256,24);
                m_RenderTexture.antiAliasing = 2;
                m_RenderTexture.Create();
                m_CameraPlayer.targetTexture = m_RenderTexture;
                m_RawImage.texture = m_RenderTexture;
            
            }
            m_CurRole.gameObject.SetActive(true);
            m_CurRole.Animation.SwitchAnimation();
            m_CameraPlayer.gameObject.SetActive(true);
            m_CameraUi.gameObject.SetActive(true);
            TallenorLoad.SetParent(
            m_CurRole.gameObject, m_RoleParent, TallenorLoad.TransStayOption.Non);
            yield return new WaitForSeconds(0.1f);
            LeanTween.moveLocalX(m_Avatar.gameObject, 112, 0.3f);
            TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Contest_Cards_In);
            yield return new WaitForSeconds(0.8f);
            // Picks the clip from the flag stored by Show. The final wait lasts exactly that
            // clip's length.
            CCAnimationData animData=m_IsPositive?AdviceAnimationData.CA_YES:AdviceAnimationData.CA_NO;
            m_CurRole.Animation.Play(animData);
            yield return new WaitForSeconds(m_CurRole.Animation.GetAnimatinClipLength(animData));
            
        }
        void Hide()
        {
            StartCoroutine(OnHide());
        }
        IEnumerator OnHide()
        {
            LeanTween.moveLocalX(m_Avatar.gameObject, -100, 0.3f);
            TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Contest_Cards_In);
            yield return new WaitForSeconds(0.4f);
            // Destroying the object runs OnDestroy, which releases the role and texture and clears
            // m_AdviceControl.
            Destroy(gameObject);
        }
        protected override void OnDestroy()
        {
            if (m_CurRole != null)
            {
                Destroy(m_CurRole.gameObject);
                m_CurRole = null;
            }
            if (m_ShowCoroutine != null)
            {
                StopCoroutine(m_ShowCoroutine);
                m_ShowCoroutine = null;
            }
            if (m_RenderTexture != null)
            {
                m_RenderTexture.Release();
                Destroy(m_RenderTexture);
                m_RenderTexture = null;
            }
            // Clearing the static reference lets the next BeginAdvice instantiate a new prefab
            // instead of calling into a destroyed one.
            m_AdviceControl = null;
            base.OnDestroy();
        }
    }
}
