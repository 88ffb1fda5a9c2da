/*
 * Drives the nail styling scene. On character init it takes the role from NailRoleControl and
 * passes the role's nail control to the UI control and the guide. Awake turns multi-touch off, and
 * PlayEnd turns it back on and clears the role. The "nail_photo" and "ClearAll" buttons run the
 * photo flow and clear the nails. Leaving by back or next marks the styling scene completed if the
 * role was modified. It then goes to the contest scene when a contest is being readied, and
 * otherwise falls through to the base behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
    public class NailSceneManager : GameGenericSceneBase
    {
        private NailRoleControl m_RoleControl;
        private CCNailControl m_NailControl;
        [SerializeField]
        private Transform m_BraceletsColliderRoot;
        private NailRoleEntity m_Role;
        private NailUIControl m_UIControl;

        [SerializeField]
        private Image m_BackButtonImage;

        protected override void initCharacter()
        {
            base.initCharacter();

            m_RoleControl = GetComponent<NailRoleControl>();
            m_RoleControl.InitRole();
            SetRole(m_RoleControl.Role);
        }

        /// <summary>
        /// The role's nail control must exist before this runs, because the UI control is shown and
        /// initialised with it. GetComponentInChildren(true) also finds the guide control when its
        /// object is inactive.
        /// </summary>
        public void SetRole(NailRoleEntity role)
        {
            m_Role = role;
            m_NailControl = role.NailControl;
            m_UIControl = GetComponent<NailUIControl>();
            m_UIControl.Show();
            m_UIControl.Init(role.role, m_NailControl);

            GetComponentInChildren<NailGuideControl>(true).InitGuide(m_NailControl.ColliderControl);
        }

        protected override void Awake()
        {
            base.Awake();
            Input.multiTouchEnabled = false;

            if (ContestData.InReady)
            {
                TallenorSprite.SetSprite(m_BackButtonImage, "common_btn_back");
            }
            SetStyingSceneType(GameGLDStylingSceneType.Nail);
            this.CancelClientNewFlagAutomatically = true;
        }

        protected override void PlayEnd()
        {
            base.PlayEnd();
            Input.multiTouchEnabled = true;
            m_RoleControl.Clear();
        }

        protected override void OnButtonClickWithButtonId(TallenorUINormalButton button, TallenorUIButtonID pButtonId)
        {
            base.OnButtonClickWithButtonId(button, pButtonId);
        }

        protected override void OnButtonClickWithButtonName(TallenorUINormalButton button, string pButtonName)
        {
            base.OnButtonClickWithButtonName(button, pButtonName);
            if (pButtonName == "nail_photo")
            {
                TallenorMainController.Instance.TouchEnable = false;
                // Touch is turned off before the camera pans to the bracelet view and turned on
                // again in the callback, so the popup opens only once the camera has arrived. If
                // the camera is already there, MoveCamera runs the callback at once.
                GetComponentInChildren<NailUIControl>().MoveCamera(NailCategory.Bracelets, () =>
                {
                    TallenorMainController.Instance.TouchEnable = true;
                    TallenorMainController.ShowPopup("nail_shot");
                    TallenorAudio.PlaySound(TallenorAudioID.Button_Click_04);
                });
            }
            if (pButtonName == "ClearAll")
            {
                m_NailControl.ClearAll();
            }
        }
        protected override void OnBackButtonClick()
        {
            // The completed flag is set before either exit path, so the contest return also
            // records the work.
            if (m_Role.Modified) {
                MarkStylingSceneCompleted ();
            }
            if (ContestData.InReady)
            {
                GameGlobalData.m_SpecialSceneEntryFrom = SceneEntryFrom.From_Other;
                TallenorMainController.EnterScene(TallenorSceneID.Contest);
                return;
            }
            base.OnBackButtonClick();
        }

        /// <summary>
        /// This is static so item buttons can call it without a scene reference. The particle is
        /// parented to the UI canvas, so the scene position is converted into UI world space before
        /// it is placed.
        /// </summary>
        public static void PlayParticle(Vector3 pos, string prefabs)
        {
            GameObject particle = TallenorLoad.Instantiate(prefabs, TallenorMainController.Canvas_UI.transform, TallenorLoad.TransStayOption.Non);
            particle.transform.position = CCTool.GetSceneToUIWorldPos(pos);
            TallenorAudio.PlaySound(TallenorAudioID.Button_Click_07);
        }

        protected override void EnterNextScene()
        {
            if (m_Role.Modified) {
                MarkStylingSceneCompleted ();
            }
            // This follows the same order as the back button: mark completion first, then take the
            // contest path and return early so the base scene transition is skipped.
            if (ContestData.InReady)
            {
                GameGlobalData.m_SpecialSceneEntryFrom = SceneEntryFrom.From_Other;
                TallenorMainController.EnterScene(TallenorSceneID.Contest);
                return;
            }
            base.EnterNextScene();
        }


    }
}
