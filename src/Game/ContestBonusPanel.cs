/*
 * Runs the contest get-ready popup. It shows the current role in a live 3D preview that the player
 * can spin by dragging, lists a bonus item per styling category, and offers buttons that jump to a
 * category's scene. Start builds the preview camera and render texture, then either pulses the OK
 * button or shows an aside hint. OnShowFinished places the first-guide hand and triggers the item
 * check marks. A category button sets the static ContestData.InReady before leaving, so on the
 * next showing the check marks wait for signalSceneLoadFinish instead of playing at once. Clean
 * removes the preview objects and restores the role's pose and shadow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using ZenmeNia;
using TabTale;

namespace Game
{
	public class ContestBonusPanel : TallenorGenericPopupBase
	{
        [SerializeField]
        Text txtTitle;
        
        [SerializeField]
        RawImage m_RawIamge;
        Camera m_RawCamera;
        RenderTexture m_RenderTexture;
        [SerializeField]
        TallenorUITweenScaleButton btnOK;
        [SerializeField]
        Image m_DragRect;
        [SerializeField]
        ContestBonusItemView[] ItemViews;
        bool m_IsBuyed = false;
        static Dictionary<string, int> bnc;
        [Inject]
        public ContestData contestData
        {
            get;
            set;
        }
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
        public DragGestureSignal dragSignal
        {
            get;
            set;
        }
        [Inject]
        public AsideShowSignal asideShowSignal
        {
            get;
            set;
        }
        [Inject]
        public AsideHideSignal asideHideSignal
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
        /// <summary>
        /// Lets a tap on the empty area close the aside only after it has been up for 1.5 seconds.
        /// </summary>
        bool m_BtnEmptyCanHideAside = false;
        /// <summary>
        /// Makes sure asideHideSignal is dispatched at most once per panel.
        /// </summary>
        bool m_IsHidedAside = false;
        CCGuideManager m_GuideManager;

        protected override  void Start()
        {
            base.Start();
            txtTitle.text = contestData.CurThemeInfo.titleName;
			InitRawImage();
            // If any styling category already has a changed state, the OK button pulses.
            // Otherwise, outside the first guide, the aside hint appears instead.
            var count = gldControl.StateUnit.GetChangedStylingStateTypes().Count;
            if (count > 0)
            {
                btnOK.PlayTweenScale();
            }
            else if(!contestData.InFirstGuide)
            {
                StartCoroutine(ShowAside());
            }
        }

        /// <summary>
        /// Shows the hint, allows tap-to-hide after 1.5 seconds and hides it automatically after 4
        /// seconds in total.
        /// </summary>
        IEnumerator ShowAside()
        {
            asideShowSignal.Dispatch(AsideType.ContestReady);
            yield return new WaitForSeconds(1.5f);
            m_BtnEmptyCanHideAside = true;
            yield return new WaitForSeconds(2.5f);
            OnHideAside();
        }
		protected override void ShowPopup()
		{
			base.ShowPopup();
			TallenorFlurry.LogEvent("Contest_GetReady_PopUp_Open");
		}
		bool m_IsContestReady = false;
        protected override void OnShowFinished()
        {
            base.OnShowFinished();
            // Reads the static flag once and clears it, so it applies only to this showing. When
            // it was set, the check marks are left to sceneLoadFinishHandler.
            m_IsContestReady = ContestData.InReady;
            ContestData.InReady = false;
            if (contestData.InFirstGuide)
            {
                // The guide hand is created under the OK button's parent and pointed at the
                // button. OnBtnOKClick hides it again.
                m_GuideManager = CCGuideManager.Create(btnOK.transform.parent);
                m_GuideManager.ShowHandClick(btnOK.transform.position);
                m_GuideManager.transform.localPosition =new Vector3(62f, -16);
                
            }
            if(!m_IsContestReady)
            {
                StartCoroutine(OnShowCheckMark());
            }
        }
        /// <summary>
        /// m_IsCheckedMark makes this run at most once per panel, whether it is started from
        /// OnShowFinished or from sceneLoadFinishHandler. Items reveal their ticks in array order,
        /// with a 0.2 second pause after each one that showed a tick.
        /// </summary>
        IEnumerator OnShowCheckMark()
        {
            if (m_IsCheckedMark)
            {
                yield break;
            }
            m_IsCheckedMark = true;
            foreach (var itemView in ItemViews)
            {
                if (itemView.showCheckMark())
                {
                    yield return new WaitForSeconds(0.2f);
                }
            }
        }
        public void OnBtnOKClick()
        {
            CloseBtnClick();
            if(m_GuideManager!=null)
            {
                m_GuideManager.HideHandClick();
                m_GuideManager = null;
            }
        }

        public void btnEmptyClickHide()
        {
            if (!m_BtnEmptyCanHideAside)
            {
                return;
            }
            OnHideAside();
        }
        /// <summary>
        /// In the first guide the aside is never hidden from here. Elsewhere the hide signal goes
        /// out only on the first call.
        /// </summary>
        void OnHideAside()
        {
            if (contestData.InFirstGuide)
            {
                return;
            }
            if (m_IsHidedAside == false)
            {
                m_IsHidedAside = true;
                asideHideSignal.Dispatch(false);
            }
        }
		/// <summary>
		/// Builds a camera at x -20, where the role is also moved, so it renders only that area
		/// (far clip 5) into a 600x1024 texture shown by m_RawIamge. The role's current shadow size
		/// is saved in m_ShadowSize for Clean to restore.
		/// </summary>
		void InitRawImage()
		{

			GameObject rawCamObject = new GameObject("Raw_Camera");
			rawCamObject.transform.position = new Vector3(-20f, 1.44f, 3.07f);
			rawCamObject.transform.localEulerAngles = new Vector3(10.94f, -180, 0);
			m_RawCamera = rawCamObject.AddComponent<Camera>();
            m_RawCamera.farClipPlane = 5f;
             m_RawCamera.fieldOfView = 35f;
            m_RawCamera.backgroundColor = CCTool.Color255To1(254f, 245f, 235f, 133f); ;

            //set raw image role transfrom
            RoleControl.CurRole.gameObject.SetActive(true);
            RoleControl.CurRole.transform.position = new Vector3(-20f, 0f, 0f);
            RoleControl.CurRole.Animation.SwitchAnimation();

			m_ShadowSize = RoleControl.CurRole.Shadow.ShadowSize;
			RoleControl.CurRole.Shadow.ShadowSize = new Vector3(7f, 1f, 6.5f);
            m_DressGuide= TallenorLoad.InstantiateOrCreate("Effect/character_rotate_arrow_pink", RoleControl.CurRole.transform.parent,TallenorLoad.TransStayOption.Local);
            m_DressGuide.transform.localPosition = new Vector3(-20f, 0f, 0f);
            m_DressGuide.transform.localScale = Vector3.one*0.8f;

			m_RenderTexture = new RenderTexture(600, 1024, 24);
			m_RenderTexture.antiAliasing = 2;
			m_RenderTexture.Create();
			m_RawCamera.targetTexture = m_RenderTexture;
			m_RawIamge.texture = m_RenderTexture;
			m_RawIamge.gameObject.SetActive(true);

		}
		Vector3 m_ShadowSize;
		/// <summary>
		/// Stops the OK pulse before closing, and hides the aside if it is still up.
		/// </summary>
		protected override void CloseBtnClick()
		{
			btnOK.StopTweenScale();
			base.CloseBtnClick();
            OnHideAside();
		}
        GameObject m_DressGuide = null;
		protected override void OnButtonClickWithButtonName(string pButtonName)
		{
            // Unknown button names leave targetSceneID at None, so only the base handler runs.
            TallenorSceneID targetSceneID = TallenorSceneID.None;
            switch (pButtonName)
            {
                case "btnBonusDU":
                    targetSceneID = gldControl.StateUnit.GetStylingSuggestedSceneID(GameGLDStylingStateType.Dressup);
                    break;
                case "btnBonusMU":
                    targetSceneID = gldControl.StateUnit.GetStylingSuggestedSceneID(GameGLDStylingStateType.Makeup);
                    break;
                case "btnBonusHair":
                    targetSceneID = gldControl.StateUnit.GetStylingSuggestedSceneID(GameGLDStylingStateType.HairStyle);
                    break;
            }
            if (targetSceneID !=TallenorSceneID.None)
            {
                CloseBtnClick();
                // Marks that the player left to restyle, so the next showing of this popup defers
                // its check marks until the scene has loaded. Contest is also set as the scene to
                // come back to.
                ContestData.InReady = true;
                GlobalData.BackToSceneID = TallenorSceneID.Contest;
                TallenorMainController.EnterScene(targetSceneID);
                TallenorFlurry.LogEvent("Contest_GetReady_Scene_Selected", "Scene", GameGlobalData.GetSceneStateName(targetSceneID, GlobalData.IsSceneLock(targetSceneID)));
            }
            base.OnButtonClickWithButtonName(pButtonName);
			
		}

        protected override void AddListeners()
        {
            base.AddListeners();
            // ForceEnable stays on while these listeners are attached and is switched off again in
            // RemoveListeners.
            TallenorMainController.FingerControl.ForceEnable = true;
            dragSignal.AddListener(OnDragHandler);
            contestData.signalSceneLoadFinish.AddListener(sceneLoadFinishHandler);

        }

        /// <summary>
        /// Acts only when OnShowFinished saw InReady set. The flag is cleared before the check
        /// marks start, so later scene loads don't restart them.
        /// </summary>
        void sceneLoadFinishHandler()
        {
            if(!m_IsContestReady)
            {
                return;
            }
            m_IsContestReady = false;
            StartCoroutine(OnShowCheckMark());
        }
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            TallenorMainController.FingerControl.ForceEnable = false;
            dragSignal.RemoveListener(OnDragHandler);
            contestData.signalSceneLoadFinish.RemoveListener(sceneLoadFinishHandler);
        }
        bool m_IsCanDrag = false;
        bool m_IsCheckedMark = false;

        void OnDragHandler(DragGesture pGesture)
        {
            switch (pGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    // Converts the touch from screen space to world space through the canvas
                    // camera, then into the local space of the drag rect's parent, which is where
                    // its localPosition is measured.
                    Vector3 local = m_DragRect.canvas.worldCamera.ScreenToWorldPoint(pGesture.Position);
                    local = m_DragRect.transform.parent.InverseTransformPoint(local);

                    Vector2 size = m_DragRect.GetComponent<RectTransform>().GetSize();
                    var size_x = size.x;
                    var size_y = size.y;
                    // The area is centred on the rect's localPosition: at (0,0) with size 400x600
                    // it spans x -200..200 and y -300..300.
                    Rect dragArea = new Rect(m_DragRect.transform.localPosition.x - size_x / 2f, m_DragRect.transform.localPosition.y - size_y / 2f, size_x, size_y);

                    // Whether a drag rotates the role is decided once, when it starts. Drags that
                    // begin outside the area are ignored until the next one starts.
                    m_IsCanDrag = dragArea.Contains(local);
                    break;
                case ContinuousGesturePhase.Updated:
                    if (m_IsCanDrag)
                    {
                        // Turns the role about its own up axis by the negated horizontal movement,
                        // in degrees: a 30 unit move to the right gives -30 degrees.
                        RoleControl.CurRole.transform.Rotate(Vector3.up, -pGesture.DeltaMove.x, Space.Self);
                    }
                    break;
            }
        }
		protected override void Clean()
		{
			base.Clean();
			m_RawIamge.texture = null;
			if (m_RenderTexture != null)
			{
				Destroy(m_RenderTexture);
			}
			if (m_RawCamera != null)
			{
				Destroy(m_RawCamera.gameObject);
			}
			if (m_DressGuide != null)
			{
				Destroy(m_DressGuide);
			}
			m_RawCamera = null;
            m_DressGuide = null;
			// Puts the role back at the world origin with no rotation and restores the shadow size
			// saved in InitRawImage.
			RoleControl.CurRole.transform.localEulerAngles = Vector3.zero;
			RoleControl.CurRole.transform.position = Vector3.zero;
			RoleControl.CurRole.Shadow.ShadowSize = m_ShadowSize;
		}
    }
}
