/*
 * Runs a personal styling scene with a stylist, a client, a bag and a curtain. Each is registered
 * with its config data, its scripted animations play as coroutines, and LeanTween walks the client
 * between positions. One shared status field gates user-driven actions: dress requests, like or
 * dislike answers, front moves and rotation drags go ahead only when it is Idle, and each sequence
 * sets its own status while it runs. Init must run first because it builds the element dictionary
 * and takes over the client; Clean stops the coroutines and gives the client back. Picking a dress
 * flies its icon into the bag and plays a curtain-covered changing routine; the evaluation answer
 * then either saves progress or reverts the outfit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
    public class GamePersonalSceneElementControl : GamePersonalControlBase
    {
        #region MemberVariable

        /// <summary>
        /// Only Idle lets input through. Init leaves the status at None when the client must enter
        /// the scene, so nothing is accepted until ClientEnterScene's walk finishes.
        /// </summary>
        private enum Status
        {
            None,
            Idle,
            SwitchDress,
            EvaluateDress,
            Move
        }

        private Status m_Status;
        /// <summary>
        /// RegisterElement fills this with Add, so registering the same element twice throws.
        /// Lookups for an element missing here make animation requests do nothing.
        /// </summary>
        private Dictionary<Behaviour, GamePersonalSceneElementData> m_SceneElementDic;

        [Header("Stylist")]
        [SerializeField]
        private Transform m_StylistParent;
        private TallenorRoleEntity m_Stylist;

        [Header("Client")]
        [SerializeField]
        private Transform m_ClientParent;
        private TallenorRoleEntity m_Client;
        private Transform m_ClientOriginParent;
        /// <summary>
        /// Local offsets under m_ClientParent, and a walk speed in local units per second. Example:
        /// walking from (1.3, 0, 0.5) to zero covers about 1.393 units, which takes about 2.32 s.
        /// </summary>
        private Vector3 m_ClientInitPos = new Vector3(1.3f, 0, 0.5f);
        private Vector3 m_ClientFrontPos = new Vector3(0, 0, 0.42f);
        private float m_ClientWalkSpeed = 0.6f;
        private Collider m_ClientCollider;
        /// <summary>
        /// Saved by InitClient before the shadow is forced to 0.015, and restored by CleanClient.
        /// </summary>
        private float m_ClientOriginShadowPosY;

        /// <summary>
        /// Camera target used only when the client walks to the front spot.
        /// </summary>
        private Vector3 m_CameraFrontPos = new Vector3(-0.9f, 1.4f, 5);

        [Header("Other Element")]
        [SerializeField]
        private Animation m_BagAnim;
        [SerializeField]
        private Animation m_CurtainAnim;
        /// <summary>
        /// Found among the curtain's children, including inactive ones, and played each time the
        /// curtain opens.
        /// </summary>
        private ParticleSystem m_CurtainEffect;

        /// <summary>
        /// Point local to the bag that the flying dress icon aims at.
        /// </summary>
        private Vector3 m_BagIconFlyPointPos = new Vector3(0, 0, -0.2f);

        #endregion

        #region Listeners

        /// <summary>
        /// The handlers are added after the base's and removed before them, so the two orders
        /// mirror each other.
        /// </summary>
        protected override void AddListeners()
        {
            base.AddListeners();
            requestAddDressSignal.AddListener(OnRequestAddDress);
            uiEvaluationLikeSignal.AddListener(OnDressEvaluationLike);
        }

        protected override void RemoveListeners()
        {
            requestAddDressSignal.RemoveListener(OnRequestAddDress);
            uiEvaluationLikeSignal.RemoveListener(OnDressEvaluationLike);
            base.RemoveListeners();
        }

        #endregion

        #region Inject

        [Inject]
        public GameGlobalData globalData { get; set; }

        [Inject]
        public TallenorRoleControl roleControl { get; set; }

        [Inject]
        public GameGLDControl gldControl { get; set; }

        [Inject]
        public GamePersonalConfigData configData { get; set; }

        /// <summary>
        /// The dictionary must exist before the Init* calls, because each of them registers
        /// elements into it.
        /// </summary>
        public override void Init(GamePersonalSceneManager owner)
        {
            base.Init(owner);

            m_SceneElementDic = new Dictionary<Behaviour, GamePersonalSceneElementData>();
            m_Status = Status.None;

            InitStylist();
            InitClient(owner.CurRole);
            InitOtherElements();
        }

        /// <summary>
        /// Stopping coroutines first keeps running sequences from touching the client after
        /// CleanClient hands it back.
        /// </summary>
        public override void Clean()
        {
            StopAllCoroutines();

            CleanClient();

            base.Clean();
        }

        /// <summary>
        /// A role entity also gets its animation data and animator controller from the element
        /// data. A plain Animation component is only recorded.
        /// </summary>
        private void RegisterElement(Behaviour element, GamePersonalSceneElementID elementId)
        {
            GamePersonalSceneElementData element_data = configData.GetElementData(elementId);
            if (element is TallenorRoleEntity) {
                TallenorRoleEntity role = element as TallenorRoleEntity;
                role.Animation.SetAnimationData(element_data);
                role.Animation.SetAnimatorController(element_data.AnimatorAssetPath);
            }
            m_SceneElementDic.Add(element, element_data);
        }

        /// <summary>
        /// Finishes at once when the element is unregistered or has no data for animId. Roles play
        /// through their own animation system. Animation components play the configured sound and
        /// then wait for the clip. Other Behaviour types are skipped.
        /// </summary>
        private IEnumerator PlayElementAnimAsync(Behaviour element, GamePersonalElementAnimID animId)
        {
            if (!m_SceneElementDic.ContainsKey(element)) {
                yield break;
            }

            GamePersonalSceneElementData data = m_SceneElementDic[element];
            var animData = data.GetSpecialAnimData(animId);
            if (animData == null) {
                yield break;
            }

            if (element is TallenorRoleEntity) {
                TallenorRoleEntity role = (TallenorRoleEntity)element;
                yield return role.Animation.StartPlay(animData);
            }
            else if (element is Animation) {
                Animation anim = (Animation)element;
                TallenorAudio.PlaySound(animData.Audio);
                yield return anim.WaitForPlay(animData.AnimName);
            }
        }

        /// <summary>
        /// Runs as a coroutine on this component, so Clean's StopAllCoroutines cuts it off. The
        /// returned Coroutine lets callers either yield on it or ignore it. When endAction is
        /// given, the animation is wrapped with TallenorWait.WaitForYield.
        /// </summary>
        private Coroutine PlayElementAnim(Behaviour element, GamePersonalElementAnimID animId, Action endAction = null)
        {
            if (endAction == null) {
                return StartCoroutine(PlayElementAnimAsync(element, animId));
            }
            else {
                return StartCoroutine(TallenorWait.WaitForYield(PlayElementAnimAsync(element, animId), endAction));
            }
        }

        /// <summary>
        /// The stylist must be registered before cross-fade and SwitchAnimation are used, because
        /// registration sets its animator controller.
        /// </summary>
        private void InitStylist()
        {
            m_Stylist = roleControl.CreateTempRole(globalData.GetRoleConfigID(GameRoleID.Stylist), "Stylist", null, false);

            m_Stylist.SetParent(m_StylistParent);
            RegisterElement(m_Stylist, GamePersonalSceneElementID.Stylist);
            m_Stylist.Animation.SetCrossEnable(true);
            m_Stylist.Animation.SwitchAnimation();
        }

        public void StylistIntroduceDress()
        {
            PlayElementAnim(m_Stylist, GamePersonalElementAnimID.Stylist_Pose);
        }

        #endregion

        #region Client

        [Inject]
        public GamePersonalRequestAddDressSignal requestAddDressSignal { get; set; }

        /// <summary>
        /// Borrows the owner's current role and saves its parent and shadow height for CleanClient.
        /// The touch collider comes from m_ClientParent, not from the client. When the scene is
        /// entered, the client waits at m_ClientInitPos for ClientEnterScene; otherwise it starts
        /// idling right away.
        /// </summary>
        private void InitClient(TallenorRoleEntity client)
        {
            m_Client = client;
            m_ClientOriginParent = m_Client.transform.parent;
            m_Client.SetParent(m_ClientParent);
            m_ClientCollider = m_ClientParent.GetComponent<Collider>();
            m_Client.gameObject.SetActive(true);
            m_ClientOriginShadowPosY = m_Client.Shadow.FollowFreezeY;
            m_Client.Shadow.EnableFollowFreezeY(0.015f);

            RegisterElement(m_Client, GamePersonalSceneElementID.Tallenor);
            m_Client.Animation.SetCrossEnable(true);

            if (Owner.ShouldEnterScene) {
                m_Client.transform.localPosition = m_ClientInitPos;
                m_Client.Animation.SwitchAnimation();
            }
            else {
                ClientStartIdle();
            }
        }

        private void CleanClient()
        {
            // Cancels any walk or rotation tween so the client doesn't keep moving after it is
            // reparented.
            m_Client.gameObject.LeanCancel();
            m_Client.SetParent(m_ClientOriginParent);
            m_Client.Shadow.EnableFollowFreezeY(m_ClientOriginShadowPosY);
        }

        /// <summary>
        /// Turns the callback-based walk into something a coroutine can wait on: the completion
        /// callback clears the flag, and WaitForFunc polls it.
        /// </summary>
        private IEnumerator ClientMoveToPosAsync(Vector3 targetPos, Vector3 cameraPos)
        {
            bool moving = true;
            ClientMoveToPos(targetPos, cameraPos, () => {
                moving = false;
            });
            yield return TallenorWait.WaitForFunc(() => {
                return moving;
            });
        }

        /// <summary>
        /// The tween time is distance divided by speed, so the pace stays constant. The camera
        /// tween uses the same time, so both arrive together. Status stays Move until the client's
        /// move tween completes, then becomes Idle before endAction runs, so endAction may start
        /// another gated action at once.
        /// </summary>
        private void ClientMoveToPos(Vector3 targetPos, Vector3 cameraPos, Action endAction = null)
        {
            m_Status = Status.Move;

            PlayElementAnim(m_Client, GamePersonalElementAnimID.Tallenor_Walk);

            float dis = Vector3.Distance(m_Client.transform.localPosition, targetPos);
            float time = dis / m_ClientWalkSpeed;

            m_Client.transform.LookAt(targetPos);
            LeanTween.moveLocal(Camera.main.gameObject, cameraPos, time).setEase(LeanTweenType.easeInOutSine);
            // Faces front again by the walk's end (the turn back from the target comes at its end).
            LeanTween.rotateLocal(m_Client.gameObject, Vector3.zero, time).setEase(LeanTweenType.easeInExpo);
            LeanTween.moveLocal(m_Client.gameObject, targetPos, time).setEase(LeanTweenType.easeInOutSine)
                     .onComplete = () => {
                         m_Status = Status.Idle;
                         if (endAction != null) {
                             endAction();
                         }
                     };
        }

        /// <summary>
        /// Used by the dress and evaluation sequences so that any turn left by user drags is undone
        /// before their animations play.
        /// </summary>
        private IEnumerator ResetClientRotationAsync()
        {
            bool isReseting = true;
            ResetClientRotation(() => {
                isReseting = false;
            });
            yield return TallenorWait.WaitForFunc(() => {
                return isReseting;
            });
        }

        private void ResetClientRotation(Action endAction = null)
        {
            // Takes 0.3 s, and endAction may be null. Rotation from RotateClient or from the
            // walk's LookAt returns to zero.
            LeanTween.rotateLocal(m_Client.gameObject, Vector3.zero, 0.3f).onComplete = endAction;
        }

        /// <summary>
        /// The camera target is the camera's current position, so the camera stays put during the
        /// entrance walk.
        /// </summary>
        public void ClientEnterScene(Action endAction = null)
        {
            // 角色旋转转正
            ResetClientRotation(() => {
                // 关闭造型师自己的过度动画
                m_Stylist.Animation.SetCrossEnable(false);
                // Both stay off until ClientStartIdle runs at the end of the walk, so
                // auto-switching doesn't override the Look animation.
                m_Stylist.Animation.SetAutoSwithEnable(false);
                // 播放造型师看自己的动作
                StartCoroutine(TallenorWait.WaitForTime(1F, () => {
                    PlayElementAnim(m_Stylist, GamePersonalElementAnimID.Stylist_Look);
                }));
                // 角色走到前面
                ClientMoveToPos(Vector3.zero, Camera.main.transform.localPosition, () => {
                    // 播放造型身上的动作
                    ClientStartIdle();
                    if (endAction != null) {
                        endAction();
                    }
                });
            });
        }
        /// <summary>
        /// Turns back on the stylist flags that the enter sequence switched off, puts the client on
        /// its default animation cycle, and opens input by setting Idle.
        /// </summary>
        private void ClientStartIdle()
        {
            m_Stylist.Animation.SetCrossEnable(true);
            m_Stylist.Animation.SetAutoSwithEnable(true);
            m_Client.Animation.SwitchAnimation();
            m_Status = Status.Idle;
        }
        /// <summary>
        /// None covers only the 0.3 s rotation reset. ClientMoveToPos then sets Move, and Idle once
        /// the walk back ends.
        /// </summary>
        public void ClientExitScene(Action endAction = null)
        {
            m_Status = Status.None;
            // 角色旋转转正
            ResetClientRotation(() => {
                // 关闭造型师自己的过度动画
                m_Stylist.Animation.SetCrossEnable(false);
                m_Stylist.Animation.SetAutoSwithEnable(false);
                // 播放造型师看自己的动作
                StartCoroutine(TallenorWait.WaitForTime(1F, () => {
                    PlayElementAnim(m_Stylist, GamePersonalElementAnimID.Stylist_Look);
                }));
                // 角色走到初始位置
                ClientMoveToPos(m_ClientInitPos, Camera.main.transform.localPosition, () => {
                    m_Stylist.Animation.SetCrossEnable(true);
                    m_Stylist.Animation.SetAutoSwithEnable(true);
                    m_Client.Animation.SwitchAnimation();
                    if (endAction != null) {
                        endAction();
                    }
                });
            });
        }

        /// <summary>
        /// Answers false and does nothing unless the client is Idle. On success the panels, lever
        /// and buttons stay hidden until the client reaches the front spot; then the Complete
        /// button appears and endAction gets true.
        /// </summary>
        public void ClientMoveToFront(Action<bool> endAction = null)
        {
            if (m_Status != Status.Idle) {
                if (endAction != null) {
                    endAction(false);
                }
                return;
            }

            Owner.ShowButtonInGroup(TallenorUIButtonID.None);
            uiShowOrHideDressPanelSignal.Dispatch(false);
            uiShowDressLeverSignal.Dispatch(false);

            // Move from here on, so a drag can't cancel the rotation reset that leads to the walk.
            m_Status = Status.Move;
            ResetClientRotation(() => {
                ClientMoveToPos(m_ClientFrontPos, m_CameraFrontPos, () => {
                    m_Client.Animation.SwitchAnimation();
                    PlayElementAnim(m_Stylist, GamePersonalElementAnimID.Stylist_Pose);
                    Owner.ShowButtonInGroup(TallenorUIButtonID.Common_Complete);

                    if (endAction != null) {
                        endAction(true);
                    }
                });
            });
        }
        #endregion

        #region Dress/Prop

        [Inject]
        public GamePersonalUIShowOrHideDressPanelSignal uiShowOrHideDressPanelSignal { get; set; }
        [Inject]
        public GamePersonalUIShowOrHideEvaluationSignal uiShowOrHideEvaluationSignal { get; set; }
        [Inject]
        public GamePersonalUIEvaluationLikeSignal uiEvaluationLikeSignal { get; set; }
        [Inject]
        public GamePersonalUIShowOrHideDressLeverSignal uiShowDressLeverSignal { get; set; }

        /// <summary>
        /// Selections that arrive while a sequence runs are dropped rather than queued. Prop items
        /// go to PropControl; every other item starts the dress-switch sequence.
        /// </summary>
        private void OnRequestAddDress(GamePersonalUIDressItem uiDressItem)
        {
            if (uiDressItem == null || m_Status != Status.Idle) {
                return;
            }

            if (uiDressItem is GamePersonalUIPropItem) {
                AddPropItem((GamePersonalUIPropItem)uiDressItem);
            }
            else {
                AddDressItem(uiDressItem);
            }
        }

        /// <summary>
        /// Both sequences hold EvaluateDress until they finish, so repeated answers are ignored.
        /// </summary>
        private void OnDressEvaluationLike(bool like)
        {
            if (m_Status != Status.Idle) {
                return;
            }

            StartCoroutine(like ? ClientLikeDress() : ClientDislikeDress());
        }

        /// <summary>
        /// The suit is generated first, so the later SwitchDressSuit has something to apply. The
        /// icon clone is moved to the canvas root so it can fly freely without its original
        /// container.
        /// </summary>
        private void AddDressItem(GamePersonalUIDressItem uiDressItem)
        {
            Owner.Flurry_ClientPreparation("Outfit_Selected");

            Owner.DressControl.GenerateDressSuitForItem(uiDressItem.ItemHolder.id);
            var iconImage = uiDressItem.IconImage.gameObject.Instantiate<Image>(
                uiDressItem.IconImage.transform.parent);
            iconImage.transform.SetParent(iconImage.canvas.transform);
            StartCoroutine(ClientSwitchDress(iconImage));
        }

        /// <summary>
        /// Props change neither the status nor the dress sequence.
        /// </summary>
        private void AddPropItem(GamePersonalUIPropItem propItem)
        {
            Owner.Flurry_ClientPreparation("Accessory_Selected");

            Owner.PropControl.AddProp(propItem.propId, propItem.ItemHolder.id);
        }

        /// <summary>
        /// Only unregisters the entity. Animation requests for it then do nothing.
        /// </summary>
        public void RemoveConfictedProp(TallenorRoleEntity propEntity)
        {
            if (m_SceneElementDic.ContainsKey(propEntity)) {
                m_SceneElementDic.Remove(propEntity);
            }
        }

        /// <summary>
        /// The rotation reset isn't waited on, so the match animation starts while the client is
        /// still turning. Auto-switch and cross-fade stay off until a dress or evaluation sequence
        /// turns them back on.
        /// </summary>
        public void ClientPlayPropMatchAnim(CCAnimationData propMatchAnim)
        {
            ResetClientRotation();

            m_Client.Animation.SetAutoSwithEnable(false);
            m_Client.Animation.SetCrossEnable(false);
            m_Client.Animation.Stop();
            m_Client.Animation.Play(propMatchAnim);
        }

        /// <summary>
        /// Status stays SwitchDress for the whole sequence: the icon flight, the bag handover, the
        /// changing room and the reveal.
        /// </summary>
        private IEnumerator ClientSwitchDress(Image iconImage)
        {
            m_Status = Status.SwitchDress;

            yield return ResetClientRotationAsync();

            m_Client.Animation.SetAutoSwithEnable(false);
            m_Client.Animation.SetCrossEnable(false);
            m_Stylist.Animation.SetAutoSwithEnable(false);
            m_Stylist.Animation.SetCrossEnable(false);
            uiShowOrHideDressPanelSignal.Dispatch(false);
            uiShowDressLeverSignal.Dispatch(false);
            Owner.ShowOrHideButtonGroup(false);

            // 飞icon
            Vector3 flyPos = m_BagAnim.transform.TransformPoint(m_BagIconFlyPointPos);
            // Goes from a world point on the bag to a screen point through the main camera, then
            // back to world space through the canvas camera, so the icon visually lands on the
            // bag. The canvas needs a worldCamera.
            flyPos = Camera.main.WorldToScreenPoint(flyPos);
            flyPos = iconImage.canvas.worldCamera.ScreenToWorldPoint(flyPos);
            float flyTime = 0.5F;
            LeanTween.move(iconImage.gameObject, flyPos, flyTime);
            yield return new WaitForSeconds(flyTime);
            Destroy(iconImage.gameObject);

            // 展示服装
            m_BagAnim.gameObject.SetActive(true);
            // The bag and stylist animations run in parallel and aren't waited on. Only the
            // client's changing-room routine below is awaited.
            PlayElementAnim(m_BagAnim, GamePersonalElementAnimID.Bag_Give);
            PlayElementAnim(m_Stylist, GamePersonalElementAnimID.Stylist_Give);
            // 随机退场动作 (a random one of the two ways out of the fitting room)
            GamePersonalElementAnimID exitAnimId = UnityEngine.Random.value < 0.5F ? GamePersonalElementAnimID.Tallenor_TryingYes : GamePersonalElementAnimID.Tallenor_TryingNo;
            yield return ClientSwitchDressInRoom(true, GamePersonalElementAnimID.Tallenor_TryingIn, exitAnimId);

            // 显示评论
            uiShowOrHideEvaluationSignal.Dispatch(true);

            // Restores the flags switched off at the start. Status returns to Idle while the
            // evaluation UI is shown, so the like or dislike answer is accepted.
            m_Client.Animation.Stop();
            m_Client.Animation.SetAutoSwithEnable(true);
            m_Client.Animation.SetCrossEnable(true);
            m_Stylist.Animation.SetAutoSwithEnable(true);
            m_Stylist.Animation.SetCrossEnable(true);
            PlayElementAnim(m_Client, GamePersonalElementAnimID.Tallenor_Think);

            m_Status = Status.Idle;
        }

        /// <summary>
        /// Shared by adding and reverting. The curtain close is scheduled 0.5 s before the enter
        /// clip ends so that it covers the client stepping in; a 2 s clip closes it at 1.5 s. The
        /// outfit changes behind the curtain.
        /// </summary>
        private IEnumerator ClientSwitchDressInRoom(bool added, GamePersonalElementAnimID enterAnimId, GamePersonalElementAnimID exitAnimId)
        {
            // Indexes directly, which relies on InitClient having registered the client.
            var animData = m_SceneElementDic[m_Client].GetSpecialAnimData(enterAnimId);
            var roleEnterTime = m_Client.Animation.GetAnimatinClipLength(animData);
            StartCoroutine(TallenorWait.WaitForTime(roleEnterTime - 0.5f, () => {
                CloseCurtain();
            }));

            yield return PlayElementAnimAsync(m_Client, enterAnimId);

            // Rewinds and hides the bag so it is ready for the next handover.
            m_BagAnim.Sample(0, null);
            m_BagAnim.gameObject.SetActive(false);
            yield return new WaitForSeconds(1F);

            if (added) {
                // 更换造型
                Owner.DressControl.SwitchDressSuit();
            }
            else {
                // 不喜欢，换回原来的造型
                Owner.DressControl.ResumeOriginalDress();
            }

            // 试穿中动作
            yield return PlayElementAnimAsync(m_Client, GamePersonalElementAnimID.Tallenor_Trying);

            yield return new WaitForSeconds(1F);

            // After the fixed 1 s wait, polls every frame so the curtain never opens on an outfit
            // that is still loading.
            while (m_Client.Dress.DressIsLoading) {
                yield return new WaitForEndOfFrame();
            }
            // 展示最终造型
            OpenCurtain();

            yield return new WaitForSeconds(0.3f);
            // The main dress effect plays only for a newly added outfit, not for a revert.
            if (added) {
                Owner.DressControl.ShowMainDressEffect();
            }

            yield return PlayElementAnimAsync(m_Client, exitAnimId);
        }

        /// <summary>
        /// Saves the hair, saves progress according to the flow state, shows a heart effect on the
        /// root bone, and waits on the client's Like animation. ShowClothes is then left running
        /// while the panels and the Next button come back.
        /// </summary>
        private IEnumerator ClientLikeDress()
        {
            m_Status = Status.EvaluateDress;

            Owner.Flurry_ClientPreparation("Outfit_Like");

            yield return ResetClientRotationAsync();

            m_Client.Animation.SetAutoSwithEnable(false);

            // 保存玩家发型
            HairSalonRoleControl.SaveHair(m_Client);

            // 保存服装进度
            if (gldControl.SceneUnit.IsBetweenFlowState(GameGLDFirstFlowState.SpecialDelivery, GameGLDFirstFlowState.Contest_SecondTime)) {
                // 试穿中，只保存服装进度
                gldControl.StateUnit.UpdateStylingState(GameGLDStylingStateType.HairStyle, string.Empty);
            }
            else {
                // 推送场景，保存发型、服装全部进度
                gldControl.SceneUnit.SetStylingSceneCompleted(GameGLDStylingSceneType.Hair, false);
            }
            gldControl.SceneUnit.SetStylingSceneCompleted(GameGLDStylingSceneType.Dressup, true);

            // 展示美美爱心特效
            Transform effectParent = m_Client.Body.GetBone(TallenorRoleBoneID.Root);
            var effect = TallenorLoad.Instantiate(GamePersonalConfigData.Effect_LikeDress, effectParent);
            // Sets layer 9 on the effect and every child object, not just the root.
            effect.transform.SetSelfAndChildLayer(9);
            TallenorAudio.PlaySound(TallenorAudioID.Button_Click_07);

            PlayElementAnim(m_Stylist, GamePersonalElementAnimID.Stylist_Praise);

            yield return PlayElementAnimAsync(m_Client, GamePersonalElementAnimID.Tallenor_Like);

            // 展示衣服动作
            PlayElementAnim(m_Client, GamePersonalElementAnimID.Tallenor_ShowClothes);

            // 弹出替换衣服的按钮
            uiShowOrHideDressPanelSignal.Dispatch(true);
            uiShowDressLeverSignal.Dispatch(true);
            Owner.ShowButtonInGroup(TallenorUIButtonID.Common_Next);

            m_Client.Animation.SetAutoSwithEnable(true);

            m_Status = Status.Idle;
        }

        /// <summary>
        /// Reverting runs the changing room with added false, which restores the original dress and
        /// always exits with TryingNo. After that, the panels, lever, buttons and the client's
        /// normal animation cycle return.
        /// </summary>
        private IEnumerator ClientDislikeDress()
        {
            m_Status = Status.EvaluateDress;

            Owner.Flurry_ClientPreparation("Outfit_Dislike");

            yield return ResetClientRotationAsync();

            m_Client.Animation.SetAutoSwithEnable(false);
            m_Client.Animation.SetCrossEnable(false);
            PlayElementAnim(m_Stylist, GamePersonalElementAnimID.Stylist_No);

            yield return PlayElementAnimAsync(m_Client, GamePersonalElementAnimID.Tallenor_Dislike);
            yield return ClientSwitchDressInRoom(false, GamePersonalElementAnimID.Tallenor_TryingDislike, GamePersonalElementAnimID.Tallenor_TryingNo);

            // 弹出面板
            uiShowOrHideDressPanelSignal.Dispatch(true);
            uiShowDressLeverSignal.Dispatch(true);

            Owner.ShowOrHideButtonGroup(true);
            m_Client.Animation.SetAutoSwithEnable(true);
            m_Client.Animation.SetCrossEnable(true);
            m_Client.Animation.SwitchAnimation();

            m_Status = Status.Idle;
        }

        #endregion

        #region MakeUp/Curl

        /// <summary>
        /// Matches against the collider captured from m_ClientParent in InitClient.
        /// </summary>
        public bool IsTouchClient(Collider collider)
        {
            return collider == m_ClientCollider;
        }

        /// <summary>
        /// Checked at drag start: it allows rotation only while Idle, and cancels running client
        /// tweens so none fights the drag. RotateClient itself does no status check.
        /// </summary>
        public bool PrepareClientRotation()
        {
            if (m_Status != Status.Idle) {
                return false;
            }

            m_Client.gameObject.LeanCancel();

            return true;
        }

        public void RotateClient(float delta)
        {
            // Transform.Rotate works in degrees in local space by default; a delta of 15 turns the
            // client 15° about its own up axis. ResetClientRotation later undoes the turn.
            m_Client.transform.Rotate(0, delta, 0);
        }

        #endregion

        #region OtherElement

        /// <summary>
        /// The bag stays hidden until a dress is picked. The curtain is posed by sampling its close
        /// clip before any play, and it is the same curtain that ClientSwitchDressInRoom opens and
        /// closes.
        /// </summary>
        private void InitOtherElements()
        {
            // 袋子
            RegisterElement(m_BagAnim, GamePersonalSceneElementID.Bag);
            m_BagAnim.gameObject.SetActive(false);

            // 幕布
            RegisterElement(m_CurtainAnim, GamePersonalSceneElementID.Curtain);
            GamePersonalSceneElementData curtain_data = configData.GetElementData(GamePersonalSceneElementID.Curtain);
            CCAnimationData close_anim_data = curtain_data.GetSpecialAnimData(
                GamePersonalElementAnimID.Curtain_Close);
            m_CurtainAnim.Sample(1, close_anim_data.AnimName, true);
            m_CurtainEffect = m_CurtainAnim.GetComponentInChildren<ParticleSystem>(true);
        }

        public void OpenCurtain(Action endAction = null)
        {
            // The particle effect starts at the same moment and isn't tied to endAction.
            PlayElementAnim(m_CurtainAnim, GamePersonalElementAnimID.Curtain_Open, endAction);
            m_CurtainEffect.Play();
        }

        public void CloseCurtain(Action endAction = null)
        {
            PlayElementAnim(m_CurtainAnim, GamePersonalElementAnimID.Curtain_Close, endAction);
        }
        #endregion
    }
}
