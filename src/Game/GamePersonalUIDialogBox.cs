/*
 * Displays a dialog box that shows itself on Start and destroys its GameObject once hidden.
 * Showing runs through the show/hide tween component. When the show finishes, OnShowed registers
 * an idle tap prompt at m_PromptTrans through an injected signal and, if m_ShowMaxTime is
 * positive, schedules Close after that many seconds. A click on the box closes it, but only when
 * it has no child button. Close removes the idle prompt and hides the box, then OnClosed invokes
 * onClosed and destroys the object.
 */
using ZenmeNia;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    public class GamePersonalUIDialogBox : TabTale.GameView, IPointerClickHandler
    {
        private bool m_Inited = false;

        [SerializeField]
        private TallenorTweenShowOrHide m_ShowOrHide;
        public TallenorTweenShowOrHide ShowOrHide
        {
            get
            {
                if (m_ShowOrHide == null)
                {
                    m_ShowOrHide = GetComponent<TallenorTweenShowOrHide>();
                }
                return m_ShowOrHide;
            }
        }

        public System.Action onClosed;

        [SerializeField]
        private Transform m_PromptTrans;

        /// <summary>
        /// Seconds before the box closes by itself. Zero or a negative value turns auto-close off
        /// through CanAutoClose.
        /// </summary>
        [SerializeField]
        private float m_ShowMaxTime = 4f;

        #region Actions
        public void OnPointerClick(PointerEventData eventData)
        {
            // A box with a child button ignores clicks on its own area.
            if (HasButton)
            {
                return;
            }

            TallenorAudio.PlaySound(TallenorAudioID.Button_Click_01, false);
            Close(false);
        }
        #endregion

        protected override void Start()
        {
            base.Start();

            Init();
            Show();
        }


        private void Init()
        {
            if (m_Inited)
            {
                return;
            }

            // The presence of a child button decides whether OnPointerClick closes the box.
            var button = GetComponentInChildren<TallenorUINormalButton>();
            m_HasButton = button != null;
        }


        public bool HasButton
        {
            get
            {
                Init();
                return m_HasButton;
            }
        }


        private void Show()
        {
            TallenorAudio.PlaySound(TallenorAudioID.Button_Click_01, false);
            ShowOrHide.Show(OnShowed);
        }


        public void Close(bool force = false)
        {
            // Unless forced, Close does nothing while ShowOrHide does not report the box as shown.
            if (!force && !ShowOrHide.IsShowed)
            {
                return;
            }

            CancelIdlePosData();
            ShowOrHide.Hide(OnClosed);
        }


        private void OnClosed()
        {
            if (onClosed != null)
            {
                onClosed();
            }
            // The callback runs before Destroy, while the object still exists.
            GameObject.Destroy(gameObject);
        }


        private void OnShowed()
        {
            SendIdlePosData();
            if (CanAutoClose)
            {
                StartCoroutine(TallenorWait.WaitForTime(m_ShowMaxTime, () => {
                    Close();
                }));
            }
        }


        public bool CanAutoClose
        {
            get { return m_ShowMaxTime > 0; }  
        }


        [Inject]
        public GameSceneIdleSetPosDataSignal sceneIdleSetPosDataSignal { get; set; }
        [Inject]
        public GameSceneIdleRemovePosDataSignal sceneIdleRemovePosDataSignal { get; set; }

        // prompt
        private void SendIdlePosData()
        {
            if (m_PromptTrans == null)
            {
                return;
            }

            // The camera comes from a parent, and the prompt position is taken relative to it.
            var cam = GetComponentInParent<Camera>();
            var inCamPos = new TallenorInCameraPos(m_PromptTrans.position, cam);

            var tapPos = new GameSceneIdleTapPos(inCamPos);
            var idlePos = new IGameSceneIdlePos[] { tapPos };

            // The entry is stored under IDLE_KEY_DIALOG_BOX, the same key CancelIdlePosData later
            // removes.
            var idleData = new GameSceneIdlePosData(GamePersonalConfigData.IDLE_KEY_DIALOG_BOX, 5f, idlePos);
            sceneIdleSetPosDataSignal.Dispatch(idleData, 0, false);
        }
        

        private void CancelIdlePosData()
        {
            sceneIdleRemovePosDataSignal.Dispatch(GamePersonalConfigData.IDLE_KEY_DIALOG_BOX);
        }
        

        /// <summary>
        /// Stays true until Init has looked for a button.
        /// </summary>
        private bool m_HasButton = true;

    }
}
