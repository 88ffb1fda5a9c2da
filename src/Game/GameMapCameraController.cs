/*
 * Drives the main map camera and the map's guided lock mode. On start the camera either flies in
 * from far away or zooms back out from the building of the scene the player left, and only then
 * sets m_IsTouch so drags and free taps work. Horizontal drags pan the camera with a rubber-band
 * slowdown past its edges, then decaying inertia and a snap back inside them. Taps raycast into
 * the scene and dispatch MapBtnClickSignal for a named map collider. After LockBtn, taps count
 * only on the locked button, framed by four dark strips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using UnityEngine.UI;
using strange.extensions.context.impl;
using TabTale;

namespace Game
{
    public class GameMapCameraController : GameView
    {
        /// <summary>
        /// Parent of the map button colliders; BackToMap finds a child here by the button name that
        /// MapData gives.
        /// </summary>
        [SerializeField]
        private GameObject m_ColliderParent;
        /// <summary>
        /// Its own Image covers everything while the lock animates; its children are the dark
        /// strips laid out by LockBtn.
        /// </summary>
        [SerializeField]
        private GameObject m_GuideMask;
        [SerializeField]
        private GameObject m_PersonalParticle;
        [SerializeField]
        private GameObject m_NewModel;
        [SerializeField]
        private GameObject m_ContestParticle;
        [SerializeField]
        private GameObject m_ContestLight1;
        [SerializeField]
        private GameObject m_ContestLight2;
        /// <summary>
        /// Replayed forever, with two-second pauses, by OnNewModel.
        /// </summary>
        [SerializeField]
        private Animation m_Exclamation;

        [Inject]
        public GameGlobalData GlobalData { get; set; }
        [Inject]
        public TallenorRoleControl RoleControl { get; set; }
        [Inject]
        public GameGLDControl GldControl { get; set; }
        [Inject]
        public GameMapData MapData { get; set; }

        /// <summary>
        /// Cleared while the camera is tweened by code and by LockBtn; while false, drags are
        /// ignored and taps work only in lock mode.
        /// </summary>
        private bool m_IsTouch = false;//相机是否有触碰到
        private Transform m_CameraTransform;
        /// <summary>
        /// Once set, every later tap in lock mode is ignored, so the locked button dispatches at
        /// most one click.
        /// </summary>
        private bool m_IsConfirmTraget = false;//是否选择了目标
        private CCGuideManager m_ContestGuide;
        /// <summary>
        /// NULL means free tapping; any other value, set by LockBtn, makes OnSceneTap accept only
        /// that button.
        /// </summary>
        private TallenorUIButtonID m_LockBtnId = TallenorUIButtonID.NULL;
        /// <summary>
        /// Centre of the locked rectangle in mask-local units; turned into world space for the
        /// guide hand once the mask has settled.
        /// </summary>
        private Vector3 m_GuidePos = Vector3.zero;
        private CCGuideManager m_GuideManager;
        /// <summary>
        /// Fly-in path of OnEnterMap. m_ToNearPos.x equals Camera_Right and m_LeftPos.x equals
        /// Camera_Left, so the closing slide crosses the whole pan range.
        /// </summary>
        private readonly Vector3 m_FromFarPos = new Vector3(-8.66f, 7.45f, 64.18f);
        private readonly Vector3 m_FromFarRotation = new Vector3(6.0334f, 180f, 0f);
        private readonly Vector3 m_ToNearPos = new Vector3(-15.2f, 4.4f, 36.4f);
        private readonly Vector3 m_ToNearRotation = new Vector3(6.0334f, 180f, 0.0f);
        private readonly Vector3 m_LeftPos = new Vector3(-1.75f, 4.4f, 36.4f);
        /// <summary>
        /// 镜头横向移动的范围偏移
        /// </summary>
        private readonly float Camera_X_Off = 12.0f;
        /// <summary>
        /// 镜头左边的X轴
        /// </summary>
        private readonly float Camera_Left = -1.75f;
        /// <summary>
        /// 镜头右边的X轴
        /// </summary>
        private readonly float Camera_Right = -15.20f;
        /// <summary>
        /// Mask-local rectangles, origin at the centre, inside a ±683 by ±384 area. LockBtn also
        /// compares against them to pick the lock target.
        /// </summary>
        public static readonly Rect PERSONAL_RECT = new Rect(-470, 28, 535, 270);
        public static readonly Rect CONTEST_RECT = new Rect(-464, -270, 530, 265);
        public static readonly Rect DRESSUP_RECT = new Rect(225, -263, 237, 242);
        /// <summary>
        /// Mask-local start positions for the tenfold-scaled mask; OnShowLock tweens it from here
        /// to the origin, giving a zoom onto the locked rectangle.
        /// </summary>
        private readonly Vector3 m_PersonalTarget = new Vector3(1831, -1276, 0);
        private readonly Vector3 m_ContestTarget = new Vector3(1774, 1349, 0);
        private readonly Vector3 m_DressupTarget = new Vector3(-3529, 1307, 0);

        /// <summary>
        /// True while OnShowLock animates; OnSceneTap ignores lock-mode taps meanwhile.
        /// </summary>
        private bool m_IsShowingLock;

        protected override void Awake()
        {
            base.Awake();
            // The resting pose is the left edge with the near rotation; Start may at once replace
            // it with the fly-in pose.
            m_CameraTransform = Camera.main.transform;
            m_CameraTransform.localPosition = m_LeftPos;
            m_CameraTransform.localEulerAngles = m_ToNearRotation;
        }

        protected override void Start()
        {
            m_GuideMask.SetActive(false);
            base.Start();
            InitTouchControl();

            if (!GldControl.SceneUnit.IsFirstFlowOver)
            {
                // Until the first flow is over the UI canvas gets no raycasts; CameraEnter turns
                // them back on when it finishes.
                TallenorMainController.Canvas_UI.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
            // An unset FrontSceneID (None) is treated like coming from the cover page, so it plays
            // the fly-in.
            if (GlobalData.FrontSceneID == TallenorSceneID.CoverPage || GlobalData.FrontSceneID == TallenorSceneID.None)
            {
                StartCoroutine(OnEnterMap());
            }
            else
            {
                StartCoroutine(BackToMap());
            }

            // Contest highlights need at least two changed styling state types: one keeps them
            // off, two or more turn on the particle and both lights.
            int count = GldControl.StateUnit.GetChangedStylingStateTypes().Count;
            if (count >= 2)
            {
                CCTool.PlayParticle(m_ContestParticle);
                m_ContestLight1.SetActive(true);
                m_ContestLight2.SetActive(true);
            }
        }

        private void InitTouchControl()
        {
            var comp = this.gameObject.GetOrAddComponent<GameTouchControl>();

            comp.EnabledGesture<TapGesture>(TallenorGestureType.Tap, OnSceneTap);
            comp.EnabledGesture<DragGesture>(TallenorGestureType.Drag, OnDragGestureHandler);
            // Declares a priority between drag and tap, so a finger movement is handled as a pan
            // rather than as a tap on a building.
            comp.AddGesturePrioritySettings(TallenorGestureType.Drag, TallenorGestureType.Tap);
        }

        private IEnumerator BackToMap()
        {
            // Looks up the button for the scene just left; with no button or no name the camera
            // stays at m_LeftPos and the zoom-out is skipped.
            TallenorUIButtonID btnId = MapData.GetBtnIdBySceneId(GlobalData.FrontSceneID);
            if (btnId != TallenorUIButtonID.NULL)
            {
                string btnName = MapData.GetNameByMapBtnId(btnId);
                if (btnName != string.Empty)
                {
                    // World position of that building's collider, which CameraExit uses as its
                    // starting point.
                    var target = m_ColliderParent.transform.FindChild(btnName).position;
                    yield return StartCoroutine(CameraExit(target));
                }
            }
            m_IsTouch = true;
            // Runs only after the zoom-out, so the first flow never starts while input is off.
            GetComponent<GameMapSceneManager>().RunFirstFlow();
            if (GlobalData.FrontSceneID == TallenorSceneID.Contest && ContestData.IsFinish)
            {
                // The flag is cleared first, so the fireworks play once per finished contest.
                ContestData.IsFinish = false;
                CCTool.PlayParticle(m_PersonalParticle);
                TallenorAudio.PlaySound(TallenorAudioID.Fireworks, false);
            }
            // Started, not awaited: its endless loop must not hold up the guide setup below.
            StartCoroutine(OnNewModel());
            AddGuideContestForHairsalon();
        }

        private IEnumerator OnNewModel()
        {
            if (!GldControl.ClientUnit.IsNewClient)
            {
                yield break;
            }

            m_NewModel.SetActive(true);
            TallenorAudio.PlaySound(TallenorAudioID.Box_Open, false);
            // The analytics event records whether special delivery was open when the new client
            // appeared.
            var status = GldControl.SceneUnit.IsSpecialDeliveryAvailable ? "Office_unlocked" : "Office_locked";
            TallenorFlurry.LogEvent("New_Client_in_Office_Impression", "Office_Status", status);

            yield return new WaitForSeconds(0.2f);
            // Ends only when the coroutine is stopped or this object is destroyed.
            while (true)
            {
                yield return m_Exclamation.WaitForPlay();
                m_Exclamation.Stop();
                yield return new WaitForSeconds(2);
            }
        }

        //马上移动
        private IEnumerator OnEnterMap()
        {
            Camera.main.transform.localPosition = m_FromFarPos;
            Camera.main.transform.localEulerAngles = m_FromFarRotation;

            // Position and rotation tween together over 2 s; the rotation ends on the same angles
            // Awake uses.
            LeanTween.moveLocal(Camera.main.gameObject, m_ToNearPos, 2f).setEase(LeanTweenType.easeOutQuad);
            LeanTween.rotate(Camera.main.gameObject, m_ToNearRotation, 2f).setEase(LeanTweenType.easeOutQuad);
            yield return new WaitForSeconds(2f);
            // Removes every tween on the camera, rotation included, before the slide starts.
            LeanTween.cancel(Camera.main.gameObject);
            LeanTween.moveLocal(Camera.main.gameObject, m_LeftPos, 3f).setEase(LeanTweenType.easeInOutSine);
            yield return new WaitForSeconds(3f);
            m_IsTouch = true;
            GetComponent<GameMapSceneManager>().RunFirstFlow();
            StartCoroutine(OnNewModel());
        }

        private void OnDragGestureHandler(DragGesture pDragGesture)
        {
            if (!m_IsTouch)
            {
                return;
            }

            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    // A touch on the map hides the contest guide hand; it is not shown again here.
                    if (m_ContestGuide != null)
                    {
                        m_ContestGuide.HideHandClick();
                    }
                    // Stops a running snap-back, so the finger takes over the camera where it is.
                    LeanTween.cancel(m_CameraTransform.gameObject);
                    break;
                case ContinuousGesturePhase.Updated:
                    UpdateBuildPos(pDragGesture.DeltaMove.x);
                    break;
                case ContinuousGesturePhase.Ended:
                    // Only the last frame's delta feeds the inertia, so a fast final flick glides
                    // further.
                    StartCoroutine(OnEndInertia(pDragGesture.DeltaMove.x));
                    break;
            }
        }

        private void UpdateBuildPos(float pDisx)
        {
            // Clearing m_IsTouch and then setting it again makes the whole method leave taps and
            // drags enabled, so it is called only while they are: the drag handler and the inertia
            // check m_IsTouch first.
            m_IsTouch = false;
            float posX = m_CameraTransform.localPosition.x;
            float NormalSpeed = 0.33f;
            // Past either edge the speed falls with the overshoot: 6 units beyond Camera_Left
            // gives 0.33 × (1 − 6 × 0.8 / 12) = 0.198, and at the full 12 units it is 0.33 × 0.2.
            if (posX > Camera_Left || posX < Camera_Right)
            {
                float overshoot;
                if (posX > Camera_Left)
                {
                    overshoot = posX - Camera_Left;
                }
                else
                {
                    overshoot = Camera_Right - posX;
                }
                NormalSpeed *= 1.0f - overshoot * 0.8f / Camera_X_Off;
            }

            // The move scales with frame time: a delta of 300 at 0.016 s and full speed moves 300
            // × 0.016 × 0.33 ≈ 1.58 units.
            posX = m_CameraTransform.localPosition.x + pDisx * Time.deltaTime * NormalSpeed;
            // The hard limits are the edges widened by Camera_X_Off, here −27.2 to 10.25.
            posX = Mathf.Clamp(posX, Camera_Right - Camera_X_Off, Camera_Left + Camera_X_Off);
            m_CameraTransform.SetLocal_X(posX);
            m_IsTouch = true;
        }
        /// <summary>
        /// Replays the release delta as a shrinking push for at most 19 frames, with rubber-banding
        /// from UpdateBuildPos, then snaps the camera back inside the edges.
        /// </summary>
        private IEnumerator OnEndInertia(float pDisx)
        {
            int stepsLeft = 20;
            while (stepsLeft > 0)
            {
                stepsLeft--;
                // The push falls linearly: a delta of 10 gives 9.5, 9, …, 2, then 1.5 stops the
                // loop; a delta of 40 runs until the multiplier reaches 0.
                float lerpDisX = pDisx * stepsLeft / 20;
                if (Mathf.Abs(lerpDisX) < 2.0f)
                {
                    break;
                }
                // A camera move or a guide lock has taken input off: the inertia ends and leaves
                // the camera to it.
                if (!m_IsTouch)
                {
                    yield break;
                }

                UpdateBuildPos(lerpDisX);

                float posX = m_CameraTransform.localPosition.x;
                // Inertia stops once either edge is reached or passed, so it never carries the
                // camera deep into the overshoot zone.
                if (posX >= Camera_Left || posX <= Camera_Right)
                {
                    break;
                }

                yield return new WaitForEndOfFrame();
            }

            // Only a camera outside the edges snaps back, over 0.2 s; one stopped inside stays
            // where it is.
            float lerpPosX = m_CameraTransform.localPosition.x;
            if (lerpPosX < Camera_Right)
            {
                LeanTween.moveLocalX(m_CameraTransform.gameObject, Camera_Right, 0.2f).setEase(LeanTweenType.easeOutQuad);
            }
            else if (lerpPosX > Camera_Left)
            {
                LeanTween.moveLocalX(m_CameraTransform.gameObject, Camera_Left, 0.2f).setEase(LeanTweenType.easeOutQuad);
            }
        }

        [Inject]
        public GameMapBtnClickSignal MapBtnClickSignal { get; set; }

        /// <summary>
        /// 场景点击处理
        /// </summary>
        private void OnSceneTap(TapGesture pTapGesture)
        {
            // Lock mode is checked before m_IsTouch, so the locked button still answers while
            // LockBtn has drags turned off.
            if (m_LockBtnId != TallenorUIButtonID.NULL)
            {
                // Taps are ignored during the mask's zoom and after the locked button has already
                // been confirmed.
                if (m_IsConfirmTraget || m_IsShowingLock)
                {
                    return;
                }

                Collider hitCollider = TallenorRay.RaycastByScreenPos(pTapGesture.Position, Physics.DefaultRaycastLayers);
                if (hitCollider == null)
                {
                    return;
                }

                string colliderName = hitCollider.transform.name;
                if (!MapData.MapBtnNameIdDict.ContainsKey(colliderName))
                {
                    return;
                }

                // Any other known map button is ignored, so only the framed building can be
                // chosen.
                if (m_LockBtnId != MapData.MapBtnNameIdDict[colliderName])
                {
                    return;
                }

                // Set before dispatching, so a second tap in a later frame cannot dispatch again.
                m_IsConfirmTraget = true;
                TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Open_Coins);
                TallenorLoad.InstantiateOrCreate("MapBtnParticle").transform.position = hitCollider.transform.position;
                MapBtnClickSignal.Dispatch(m_LockBtnId, hitCollider.transform.position);
            }
            else if (m_IsTouch)
            {
                // Free mode: every collider whose name is in MapBtnNameIdDict dispatches its own
                // button id with its world position.
                Collider hitCollider = TallenorRay.RaycastByScreenPos(pTapGesture.Position, Physics.DefaultRaycastLayers);
                if (hitCollider == null)
                {
                    return;
                }

                string colliderName = hitCollider.transform.name;
                if (!MapData.MapBtnNameIdDict.ContainsKey(colliderName))
                {
                    return;
                }

                TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Open_Coins);
                TallenorLoad.InstantiateOrCreate("MapBtnParticle").transform.position = hitCollider.transform.position;
                MapBtnClickSignal.Dispatch(MapData.MapBtnNameIdDict[colliderName], hitCollider.transform.position);
                if (m_ContestGuide != null) m_ContestGuide.HideHandClick();
            }
        }

        /// <summary>
        /// 场景中物体被点击后镜头移过去的效果
        /// </summary>
        public IEnumerator CameraEnter(Vector3 pPos)
        {
            // Turns off drags, free taps and UI raycasts until the 2 s move ends.
            m_IsTouch = false;

            TallenorMainController.Canvas_UI.GetComponent<CanvasGroup>().blocksRaycasts = false;
            // Taking a building while the lock is shown also fades the lock mask.
            if (m_GuideMask.activeInHierarchy)
            {
                StartCoroutine(OnHideLock());
            }

            Vector2 ScreenMidPos = new Vector2(Screen.width / 2f, Screen.height / 2f);
            // World point under the screen centre at the target's depth; shifting the camera by
            // its offset from pPos would centre the target.
            Vector3 FromPos = TallenorRay.GetWorldPosByZ(ScreenMidPos, pPos.z);

            float tarX = m_CameraTransform.localPosition.x - (FromPos.x - pPos.x);
            float tarY = m_CameraTransform.localPosition.y - (FromPos.y - pPos.y);
            Vector3 tarPos = new Vector3(tarX, tarY, m_LeftPos.z);

            // Example: camera x −5, centre point x −3, target x 2 give tarX = −5 − (−3 − 2) = 0,
            // and halving toward the target gives 1; z is averaged the same way between
            // m_LeftPos.z and pPos.z.
            tarPos = Vector3.Lerp(tarPos, pPos, 0.5f);
            LeanTween.moveLocal(m_CameraTransform.gameObject, tarPos, 2f).setEase(LeanTweenType.easeOutCubic);
            yield return new WaitForSeconds(2.0f);
            m_IsTouch = true;
            TallenorMainController.Canvas_UI.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }

        public IEnumerator CameraExit(Vector3 pPos)
        {
            m_IsTouch = false;
            // The start pose is computed from m_LeftPos as CameraEnter would, then set at once, so
            // the view opens where a zoom-in would have ended.
            m_CameraTransform.localPosition = m_LeftPos;
            Vector2 ScreenMidPos = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Vector3 FromPos = TallenorRay.GetWorldPosByZ(ScreenMidPos, pPos.z);

            float tarX = m_CameraTransform.localPosition.x - (FromPos.x - pPos.x);
            float tarY = m_CameraTransform.localPosition.y - (FromPos.y - pPos.y);
            Vector3 tarPos = new Vector3(tarX, tarY, m_LeftPos.z);

            tarPos = Vector3.Lerp(tarPos, pPos, 0.5f);
            m_CameraTransform.localPosition = tarPos;
            // Holds the camera still while a scene switch animation object exists.
            while (TallenorMainController.sceneSwitchControl != null)
            {//等待switch动画播完
                yield return new WaitForEndOfFrame();
            }

            // Farther buildings return more slowly: a target at x 18.25 lies 20 units from
            // m_LeftPos.x, giving 20 / 10 + 2 = 4 s.
            float time = Mathf.Abs(pPos.x - m_LeftPos.x) / 10 + 2;
            LeanTween.moveLocal(m_CameraTransform.gameObject, m_LeftPos, time).setEase(LeanTweenType.easeInOutQuad);
            yield return new WaitForSeconds(time);
            m_IsTouch = true;
        }

        private void AddGuideContestForHairsalon()
        {
            if (ShouldShowGuideOnContest)
            {
                // Centre of CONTEST_RECT in mask-local units: (−464 + 265, −270 + 132.5) = (−199,
                // −137.5), placed like the lock guide hand.
                Vector3 localPos = new Vector3(CONTEST_RECT.x + CONTEST_RECT.width / 2, CONTEST_RECT.y + CONTEST_RECT.height / 2, 0);
                m_ContestGuide = CCGuideManager.Create(m_GuideMask.transform.parent);
                m_ContestGuide.ShowHandClick(m_GuideMask.transform.TransformPoint(localPos));
            }
        }

        private bool ShouldShowGuideOnContest
        {
            get
            {
                // Points at the contest on returning from a hair salon that is still locked once
                // every other styling scene is complete.
                if (GldControl.SceneUnit.IsAllStylingSceneWithoutHairCompleted && GlobalData.IsSceneLock(TallenorSceneID.Hairsalon) &&
                    GlobalData.FrontSceneID == TallenorSceneID.Hairsalon)
                { return true; }

                // Also shown throughout the first-flow stretch bounded by SpecialDelivery and
                // Contest_SecondTime.
                if (GldControl.SceneUnit.IsBetweenFlowState(GameGLDFirstFlowState.SpecialDelivery, GameGLDFirstFlowState.Contest_SecondTime))
                { return true; }

                return false;
            }
        }

        /// <summary>
        /// Frames pRect with four dark strips in the ±683 by ±384 mask area, sets the lock target
        /// and starts the zoom; drags stay off, and taps go to the locked button only.
        /// </summary>
        public void LockBtn(Rect pRect)
        {
            m_IsTouch = false;
            m_GuideMask.SetActive(true);
            m_GuideMask.GetComponent<Image>().enabled = true;
            // Tops the mask up to four strips; strips from an earlier lock are reused.
            while (m_GuideMask.transform.childCount < 4)
            {
                var child = TallenorLoad.InstantiateOrCreate<Image>(string.Empty, m_GuideMask.transform);
                child.raycastTarget = true;
                child.color = new Color(0, 0, 0, 0.65f);
            }
            for (int i = 0; i < m_GuideMask.transform.childCount; i++)
            {
                Transform child = m_GuideMask.transform.GetChild(i);
                float width, height, posX, posY;
                switch (i)
                {
                    // Strip order is top, left, right, bottom. For PERSONAL_RECT the top strip is
                    // 384 − 270 − 28 = 86 high at y 341, the left one 213 wide at x −576.5, the
                    // right one 618 wide at x 374, and the bottom one 412 high at y −178.
                    case 0:
                        width = 1366f;
                        height = 384 - pRect.height - pRect.y;
                        posX = 0f;
                        posY = 384f - height / 2;
                        break;
                    case 1:
                        width = 683 + pRect.x;
                        height = pRect.height;
                        posX = width / 2 - 683f;
                        posY = pRect.y + height / 2;
                        break;
                    case 2:
                        width = 683 - pRect.x - pRect.width;
                        height = pRect.height;
                        posX = 683 - width / 2;
                        posY = pRect.y + height / 2;
                        break;
                    // Every child from index 3 on gets the bottom strip layout.
                    default:
                        width = 1366f;
                        height = 384 + pRect.y;
                        posX = 0f;
                        posY = height / 2 - 384f;
                        break;
                }
                child.transform.localPosition = new Vector3(posX, posY, 0);
                child.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
                child.GetComponent<Image>().color = new Color(0, 0, 0, 0.65f);
            }
            m_GuideMask.transform.localScale = Vector3.one * 10;
            // Rect equality picks the target, so only the three static rectangles set a position
            // and lock id; any other rect keeps the earlier values.
            if (pRect == PERSONAL_RECT)
            {
                m_GuideMask.transform.localPosition = m_PersonalTarget;
                m_LockBtnId = TallenorUIButtonID.Map_Btn_PersonalStylist;
            }
            else if (pRect == DRESSUP_RECT)
            {
                m_GuideMask.transform.localPosition = m_DressupTarget;
                m_LockBtnId = TallenorUIButtonID.Map_Btn_DressupDesigner2;
            }
            else if (pRect == CONTEST_RECT)
            {
                m_GuideMask.transform.localPosition = m_ContestTarget;
                m_LockBtnId = TallenorUIButtonID.Map_Btn_Contest;
            }
            m_GuidePos = new Vector3(pRect.x + pRect.width / 2, pRect.y + pRect.height / 2, 0);
            StartCoroutine(OnShowLock());
        }

        private IEnumerator OnShowLock()
        {
            // Blocks lock-mode taps until the mask has settled and the hand is shown.
            m_IsShowingLock = true;
            // Dressup sits at the right edge, so the camera first moves to m_ToNearPos, where x is
            // Camera_Right.
            if (m_LockBtnId == TallenorUIButtonID.Map_Btn_DressupDesigner2)
            {
                LeanTween.cancel(Camera.main.gameObject);
                LeanTween.moveLocal(Camera.main.gameObject, m_ToNearPos, 2f).setEase(LeanTweenType.easeInOutSine);
                yield return new WaitForSeconds(2f);
            }
            LeanTween.scale(m_GuideMask, Vector3.one, 0.5f);
            LeanTween.moveLocal(m_GuideMask, Vector3.zero, 0.5f);
            yield return new WaitForSeconds(0.5f);
            m_GuideManager = CCGuideManager.Create(m_GuideMask.transform.parent);
            m_GuideManager.ShowHandClick(m_GuideMask.transform.TransformPoint(m_GuidePos));
            // Turning off the full-cover image opens the hole, so only the strips block input and
            // the locked rectangle can be tapped.
            m_GuideMask.GetComponent<Image>().enabled = false;
            m_IsShowingLock = false;
        }

        private IEnumerator OnHideLock()
        {
            // Removes the guide hand at once; the strips then fade.
            if (m_GuideManager != null)
            {
                m_GuideManager.HideHandClick();
                Destroy(m_GuideManager.gameObject);
                m_GuideManager = null;
            }
            for (int i = 0; i < m_GuideMask.transform.childCount; i++)
            {
                Transform child = m_GuideMask.transform.GetChild(i);
                // Fading uses each strip's alpha; LockBtn gives reused strips their colour back.
                LeanTween.alpha(child.GetComponent<RectTransform>(), 0, 0.2f);
            }
            yield return new WaitForSeconds(0.2f);
            // The mask object stays active with transparent strips; LockBtn restores their colour
            // when it is used again.
            m_GuideMask.GetComponent<Image>().enabled = false;
        }

        protected override void OnDestroy()
        {
            StopCoroutine(OnNewModel());
            base.OnDestroy();
        }
    }
}
