/*
 * Runs the contest scene's characters: two generated characters (A and B), the current main role
 * taken from CharacterManager, and an optional personal prop item attached to the main role.
 * Coroutines walk them along inspector-assigned Transform paths, choosing the capture routes
 * whenever contestData.IsSelectCapture is true, and play pose, vote, lose and congratulation
 * animations on them. State is shared through fields: SetWin_A/SetWin_B set the winner read by
 * OnVote, and SetSelectedCharacter sets the character that ShowScoreWin and the congratulation
 * loop dereference, so those setters must run first. Dress sets are saved to and loaded from
 * DressModel under fixed keys, and LoadDress caches the main role's hair materials for a later
 * ResetVipDress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using TabTale;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The [Inject] properties must be filled before Start runs, because Start reaches
    /// CharacterManager and gameGlobalData through InitCharacter.
    /// </summary>
    public class ContestRoleControl : GameView
    {

        [Inject]
        public TallenorRoleControl CharacterManager { get; set; }

        [Inject]
        public ContestRotateSingal RotateSingal { get; set; }

        [Inject]
        public GameGlobalData gameGlobalData { get; set; }

        [Inject]
        public TallenorDressStateModel DressModel { get; set; }

        [Inject]
        public GameGLDControl GldControl { get; set; }

        [Inject]
        public ContestData contestData { get; set; }

        /// <summary>
        /// m_MainCharacter is CharacterManager.CurRole and is not created here, so RemoveCharacter
        /// destroys only A, B and the prop, never this one.
        /// </summary>
        private TallenorRoleEntity m_MainCharacter;
        private TallenorRoleEntity m_CharacterA;
        private TallenorRoleEntity m_CharacterB;

        /// <summary>
        /// Stays null until SetSelectedCharacter runs. ShowScoreWin and PlayCongratulation
        /// dereference it without a check.
        /// </summary>
        private TallenorRoleEntity m_CharacterSelected;
        public TallenorRoleEntity SelectedCharacter => m_CharacterSelected;
        /// <summary>
        /// Stays null until SetWin_A or SetWin_B runs. When it is null, OnVote takes its else
        /// branch and treats B as the winner.
        /// </summary>
        private TallenorRoleEntity m_CharacterWin;

        private Collider m_ColliderA;
        private Collider m_ColliderB;

        private Coroutine m_CoroutineFlower;

        /// <summary>
        /// Every path array here goes through Move(Vector3[]), which reads element 1, so each needs
        /// at least two points. Element 0 is the position the character is placed on before
        /// walking.
        /// </summary>
        [SerializeField]
        private Transform[] m_MoveInPathA;
        [SerializeField]
        private Transform[] m_MoveInPathB;
        [SerializeField]
        private Transform[] m_MovePathResultMain;
        [SerializeField]
        private Transform[] m_MovePathResult01;
        [SerializeField]
        private Transform[] m_MovePathResult02;

        [SerializeField]
        private Transform m_MoveOutPathA;
        [SerializeField]
        private Transform m_MoveOutPathB;

        /// <summary>
        /// The vote arrays are walked forward by MoveOut and reversed by MoveIn. fixPos writes
        /// element 3 of each vote array, so both need at least four elements.
        /// </summary>
        [SerializeField]
        private Transform[] m_CatptureMainOut;
        [SerializeField]
        private Transform[] m_CatptureVoteB;
        [SerializeField]
        private Transform[] m_CatptureVoteA;
        [SerializeField]
        private Transform[] m_CatptureResultA;
        [SerializeField]
        private Transform[] m_CatptureResultB;
        [SerializeField]
        private Transform[] m_CatptureResultMain;
        /// <summary>
        /// Both speeds are world units per second, because Move computes time = distance / speed.
        /// For example, a path 2.6 units long at 1.3 takes 2 s, and 2.2 units at speeedDirect 1.1
        /// also takes 2 s.
        /// </summary>
        public float speeedBezier = 1.3f;
        public float speeedDirect = 1.1f;

        /// <summary>
        /// Holds the prop entity created by AddPropItemToRole, or null when that call returns none.
        /// </summary>
        private TallenorRoleEntity m_PersonalItem;
        /// <summary>
        /// Set from m_PersonalData.HideInContest only when an item was created. Otherwise it keeps
        /// its previous value.
        /// </summary>
        public bool hasDog { get; private set; }
        private GamePersonalPropData m_PersonalData;

        private GameObject m_Flower;

        private List<string> m_VipOriginDress;
        private Material[] m_MainHairMats;

        /// <summary>
        /// Re-read on every access, so a change in contestData between MoveIn, MoveOut and
        /// MoveResult changes the route each of them picks.
        /// </summary>
        public bool isCapture { get { return contestData.IsSelectCapture; } }

        protected override void Start() {
            base.Start();
            InitCharacter();
            fixPos();
        }

        /// <summary>
        /// Maps the screen aspect to a 0..1 factor with 4:3 at 0 and 16:9 at 1. For 16:9 the factor
        /// is 1 and x = 2.708, for 4:3 it is 0 and x = 2.28. A 2:1 screen gives (2 − 1.333) / 0.444
        /// ≈ 1.5, which Vector3.Lerp clamps to 1, so every screen wider than 16:9 uses maxPos.
        /// </summary>
        private void fixPos() {
            float width = Screen.width;
            float height = Screen.height;
            float aspect = width / height;
            float aspectFactor = (aspect - 1.33333337f) / (1.77777779f - 1.33333337f);

            Vector3 maxPos = new Vector3(2.708f, 0.0f, -0.401f);
            Vector3 minPos = new Vector3(2.28f, 0.0f, -0.401f);

            Vector3 newPos = Vector3.Lerp(minPos, maxPos, aspectFactor);
            m_CatptureVoteA[3].localPosition = newPos;
            // Negating x mirrors the A-side point about x = 0 for the B side. The same mirroring
            // is used for the move-out points below.
            newPos.x = -newPos.x;
            m_CatptureVoteB[3].localPosition = newPos;

            maxPos = new Vector3(2.8f, 0f, 0f);
            minPos = new Vector3(2.4f, 0f, 0f);
            newPos = Vector3.Lerp(minPos, maxPos, aspectFactor);
            m_MoveOutPathA.localPosition = newPos;
            newPos.x = -newPos.x;
            m_MoveOutPathB.localPosition = newPos;

        }

        /// <summary>
        /// A and B are created first and parked at local x = 100 by CreateCharacter. The main role
        /// is activated while its prop is attached, and then all three are hidden until
        /// ShowCharacter, MoveResult or other callers activate them.
        /// </summary>
        public void InitCharacter() {

            m_CharacterA = CreateCharacter(out m_ColliderA, "Tallenor_Left");
            m_CharacterB = CreateCharacter(out m_ColliderB, "Tallenor_Right");

            m_MainCharacter = CharacterManager.CurRole;
            m_MainCharacter.gameObject.SetActive(true);

            AddPersonalItem();
            // Passes !hasDog, so a prop whose data has HideInContest set is hidden. A prop without
            // that flag stays visible.
            SetDogEnable(!hasDog);

            HideCharacter();
            m_MainCharacter.gameObject.SetActive(false);
        }

        /// <summary>
        /// After this call A and B are destroyed, so InitCharacter must run again before any method
        /// that touches them.
        /// </summary>
        public void RemoveCharacter() {
            UnityEngine.Object.Destroy(m_CharacterA.gameObject);
            UnityEngine.Object.Destroy(m_CharacterB.gameObject);

            RemovePersonalItem();
        }

        public void AddPersonalItem() {
            // Clears any earlier prop first so repeated calls do not stack items. The out
            // parameter below overwrites m_PersonalData on every call.
            RemovePersonalItem();


            m_PersonalItem = GldControl.RoleProfileUnit.AddPropItemToRole(m_MainCharacter, out m_PersonalData);

            if (m_PersonalItem != null) {
                m_PersonalItem.Animation.SetAutoSwithEnable(true);
                hasDog = m_PersonalData.HideInContest;
            }
        }

        private void RemovePersonalItem() {
            if (m_PersonalItem != null) {
                m_PersonalItem.Animation.Stop();
                UnityEngine.Object.Destroy(m_PersonalItem.gameObject);
                m_PersonalItem = null;
            }
        }


        /// <summary>
        /// Does nothing unless both the prop and its data exist. The follow-up DogSwitchAnimaiton
        /// acts only when the prop is active in the hierarchy and HideInContest is true.
        /// </summary>
        public void SetDogEnable(bool pEnable) {
            if (m_PersonalItem == null || m_PersonalData == null) {
                return;
            }
            m_PersonalItem.gameObject.SetActive(pEnable);
            DogSwitchAnimaiton();
        }

        /// <summary>
        /// Builds a temporary role from the Tallenor config ID with the "ContestAnimator"
        /// controller and catwalk data; SwitchAnimation then starts from that data. The capsule
        /// centred at y 0.82 with height 1.8 spans y −0.08 to 1.72, with radius 0.25.
        /// </summary>
        private TallenorRoleEntity CreateCharacter(out Collider pCollider, string pTallenorName) {
            TallenorRoleEntity tallenor = CharacterManager.CreateTempRole(gameGlobalData.GetRoleConfigID(GameRoleID.Tallenor), pTallenorName, null, false);
            tallenor.Animation.SetAnimatorController("ContestAnimator");
            tallenor.Animation.SetAnimationData(new ContestAnimationData(ContestAnimationData.AnimationType.Catwalk));
            tallenor.Animation.SwitchAnimation();
            tallenor.transform.SetLocal_X(100f);

            CapsuleCollider collider = tallenor.gameObject.AddComponent<CapsuleCollider>();
            collider.center = new Vector3(0f, 0.82f, 0f);
            collider.radius = 0.25f;
            collider.height = 1.8f;
            pCollider = collider;

            return tallenor;
        }

        public void ResetDress() {
            // One coin flip decides which of A or B gets the first category set. The other
            // character always gets the second set, so the two never draw from the same list.
            bool random = CCTool.RandomBool;

            TallenorRoleEntity tallenor1 = random ? m_CharacterA : m_CharacterB;
            List<string> category1 = new List<string>() { "designer2", "casual", "party" };
            List<string> dress1 = tallenor1.Dress.DressHolder.GetRandomSuitItemIds(category1, false);
            // Unlike LoadDress, the existing items are not removed before these are added.
            tallenor1.Dress.AddDressItem(dress1);

            TallenorRoleEntity tallenor2 = random ? m_CharacterB : m_CharacterA;
            List<string> category2 = new List<string>() { "summer", "designer", "urban" };
            List<string> dress2 = tallenor2.Dress.DressHolder.GetRandomSuitItemIds(category2, false);
            tallenor2.Dress.AddDressItem(dress2);

            GldControl.RoleProfileUnit.AddRandomHairToRole(tallenor1);
            GldControl.RoleProfileUnit.AddRandomHairToRole(tallenor2);

            GldControl.ClientUnit.ResetRoleMakeup(tallenor1, false);
            GldControl.ClientUnit.ResetRoleSkinColor(tallenor1, false);
            GldControl.ClientUnit.ResetRoleMakeup(tallenor2, false);
            GldControl.ClientUnit.ResetRoleSkinColor(tallenor2, false);
        }

        /// <summary>
        /// Must be driven as a coroutine. The avatars are nulled for one frame and put back only
        /// after the WaitForEndOfFrame, so if the coroutine is stopped before it resumes, both
        /// animators keep a null avatar.
        /// </summary>
        public IEnumerator ResetAnimator() {
            Avatar avatarA = m_CharacterA.Animation.animator.avatar;
            m_CharacterA.Animation.animator.avatar = null;
            Avatar avatarB = m_CharacterB.Animation.animator.avatar;
            m_CharacterB.Animation.animator.avatar = null;
            yield return new WaitForEndOfFrame();
            m_CharacterA.Animation.animator.avatar = avatarA;
            m_CharacterB.Animation.animator.avatar = avatarB;
        }


        /// <summary>
        /// Mirrors the timing of Move(Vector3) by using the straight distance from the current
        /// position. For example, 2.2 units at speed 1.1 with both rotations of 0.3 gives 0.3 + 2 +
        /// 0.3 = 2.6 s. It does not match the path overloads, which use the path length instead.
        /// </summary>
        public float GetMoveTime(TallenorRoleEntity pCharacter, Vector3 pTargetPos, float pSpeed, bool pInRotate = true, bool pOutRotate = true, float pRotateTime = 0.3f) {
            float time = 0f;
            if (pInRotate) {
                time += pRotateTime;
            }
            float length = Vector3.Distance(pTargetPos, pCharacter.transform.position);
            time += length / pSpeed;
            if (pOutRotate) {
                time += pRotateTime;
            }
            return time;
        }

        /// <summary>
        /// The steps run in order: face the target, walk in a straight line, turn to the zero
        /// rotation, then SwitchAnimation. Each step waits a fixed WaitForSeconds equal to the
        /// duration handed to CCAction, so the durations must agree. RotateSingal is dispatched
        /// true before and false after each timed rotation, but not for the instant else branches.
        /// </summary>
        public IEnumerator Move(TallenorRoleEntity pCharacter, Vector3 pTargetPos, float pSpeed, bool pInRotate = true, bool pOutRotate = true, float pRotateTime = 0.3f) {
            if (pCharacter.Animation.CurrAnimData != ContestAnimationData.CA_Walk) {
                pCharacter.Animation.Play(ContestAnimationData.CA_Walk);
            }

            // If pTargetPos equals the current position the look vector is zero, and LookRotation gives
            // an identity rotation.
            Quaternion lookRotation = Quaternion.LookRotation(pTargetPos - pCharacter.transform.position);
            if (pInRotate) {
                RotateSingal.Dispatch(true);

                CCAction.RotateTo(pCharacter.gameObject, lookRotation.eulerAngles, pRotateTime, LeanTweenType.linear);
                yield return new WaitForSeconds(pRotateTime);

                RotateSingal.Dispatch(false);
            } else {
                pCharacter.transform.localEulerAngles = lookRotation.eulerAngles;
            }

            float length = Vector3.Distance(pTargetPos, pCharacter.transform.position);
            float time = length / pSpeed;
            CCAction.Move(pCharacter.gameObject, pTargetPos, time, LeanTweenType.linear);
            yield return new WaitForSeconds(time);

            if (pOutRotate) {
                RotateSingal.Dispatch(true);

                // The out rotation always targets Euler (0,0,0), whichever way the character
                // walked.
                CCAction.RotateTo(pCharacter.gameObject, Vector3.zero, pRotateTime, LeanTweenType.linear);
                yield return new WaitForSeconds(pRotateTime);

                RotateSingal.Dispatch(false);
            } else {
                pCharacter.transform.localEulerAngles = Vector3.zero;
            }

            pCharacter.Animation.SwitchAnimation();
        }

        public IEnumerator Move(TallenorRoleEntity pCharacter, Transform[] pPath, float pSpeed, bool pInRotate = true, bool pOutRotate = true, float pRotateTime = 0.3f) {
            // Takes the world positions once, at the start, so transforms that move during the
            // walk do not change the route. The nested IEnumerator runs inside this coroutine.
            List<Vector3> pathList = new List<Vector3>();
            for (int i = 0; i < pPath.Length; i++) {
                pathList.Add(pPath[i].position);
            }
            yield return Move(pCharacter, pathList.ToArray(), pSpeed, pInRotate, pOutRotate, pRotateTime);
        }


        /// <summary>
        /// Differs from the point overload in three ways. It walks LeanTween's move along a Vector3
        /// array, which LeanTween treats as a bezier path in groups of four points. The character
        /// is oriented along the path while walking. The out rotation faces the main camera instead
        /// of the zero rotation.
        /// </summary>
        public IEnumerator Move(TallenorRoleEntity pCharacter, Vector3[] pPath, float pSpeed, bool pInRotate = true, bool pOutRotate = true, float pRotateTime = 0.3f) {
            if (pCharacter.Animation.CurrAnimData != ContestAnimationData.CA_Walk) {
                pCharacter.Animation.Play(ContestAnimationData.CA_Walk);
            }

            // The first rotation faces pPath[1], not pPath[0], so every path passed here needs at
            // least two points. The callers place the character on pPath[0] first, and facing that
            // point would give a zero look vector.
            Quaternion lookRotation = Quaternion.LookRotation(pPath[1] - pCharacter.transform.position);
            if (pInRotate) {
                RotateSingal.Dispatch(true);

                CCAction.RotateTo(pCharacter.gameObject, lookRotation.eulerAngles, pRotateTime, LeanTweenType.linear);
                yield return new WaitForSeconds(pRotateTime);

                RotateSingal.Dispatch(false);
            } else {
                pCharacter.transform.localEulerAngles = lookRotation.eulerAngles;
            }

            // The time comes from the straight segments between the given points, not from the
            // curve itself. For example, segments of 1.0, 1.3 and 0.3 give 2.6 units, which at 1.3
            // takes 2 s.
            float length = getPathLength(pPath);
            float time = length / pSpeed;
            LeanTween.move(pCharacter.gameObject, pPath, time).setOrientToPath(true);
            yield return new WaitForSeconds(time);

            if (pOutRotate) {
                RotateSingal.Dispatch(true);

                // Setting the camera position's y to the character's height keeps the final
                // rotation to a turn about the vertical axis. Camera.main must exist.
                Vector3 cameraPos = Camera.main.transform.position;
                cameraPos.y = pCharacter.transform.position.y;
                Quaternion endQuaternion = Quaternion.LookRotation(cameraPos - pCharacter.transform.position);
                CCAction.RotateTo(pCharacter.gameObject, endQuaternion.eulerAngles, pRotateTime, LeanTweenType.linear);
                yield return new WaitForSeconds(pRotateTime);

                RotateSingal.Dispatch(false);
            } else {
                pCharacter.transform.localEulerAngles = Vector3.zero;
            }

            pCharacter.Animation.SwitchAnimation();
        }


        /// <summary>
        /// The hard cast throws if SceneAnimData is not ContestAnimationData, and a null
        /// SceneAnimData fails on the assignment.
        /// </summary>
        public void MainRoleIsFinish(bool pIsFinish) {
            var data = (ContestAnimationData)m_MainCharacter.Animation.SceneAnimData;
            data.isFinish = pIsFinish;
        }

        /// <summary>
        /// 进场
        /// </summary>
        public IEnumerator MoveIn() {
            Transform[] pathA;
            Transform[] pathB;

            // In capture mode the vote routes are reversed, so A and B enter along the route
            // MoveOut uses to leave. For example, [p0, p1, p2, p3] becomes [p3, p2, p1, p0] and
            // the walk starts at the fixPos-adjusted p3.
            if (isCapture) {
                List<Transform> list = new List<Transform>(m_CatptureVoteA);
                list.Reverse();
                pathA = list.ToArray();

                list = new List<Transform>(m_CatptureVoteB);
                list.Reverse();
                pathB = list.ToArray();

            } else {
                pathA = m_MoveInPathA;
                pathB = m_MoveInPathB;
            }

            // These as-casts are not checked, so missing contest animation data fails when
            // isRandomBasicPos is set.
            var animationDataA = m_CharacterA.Animation.SceneAnimData as ContestAnimationData;
            var animationDataB = m_CharacterB.Animation.SceneAnimData as ContestAnimationData;

            // The characters are placed on element 0 before Move, because Move faces element 1.
            m_CharacterA.transform.position = pathA[0].position;
            m_CharacterB.transform.position = pathB[0].position;

            animationDataA.isRandomBasicPos = false;
            animationDataB.isRandomBasicPos = false;

            // Both callbacks increment the captured local count on the main thread. The loop polls
            // once per frame until both walks have reported.
            int count = 0;
            Action onMoveDone = () => {
                ++count;
            };

            // pInRotate is false, so each character snaps to face its path, and pOutRotate keeps
            // its default, so each finishes by turning toward the camera.
            StartCoroutine(TallenorWait.WaitForYield(Move(m_CharacterA, pathA, speeedBezier, false), onMoveDone));
            StartCoroutine(TallenorWait.WaitForYield(Move(m_CharacterB, pathB, speeedBezier, false), onMoveDone));

            while (count < 2) {
                yield return new WaitForEndOfFrame();
            }

            m_CharacterA.Animation.SetCrossEnable(false);
            m_CharacterB.Animation.SetCrossEnable(false);
            m_CharacterA.Animation.SetAutoSwithEnable(true);
            m_CharacterB.Animation.SetAutoSwithEnable(true);

            animationDataA.isRandomBasicPos = true;
            animationDataB.isRandomBasicPos = true;

            List<CCAnimationData> poseData = new List<CCAnimationData> { ContestAnimationData.CA_Basic_Pose_01, ContestAnimationData.CA_Basic_Pose_02, ContestAnimationData.CA_Basic_Pose_03 };
            // dataA is removed before the second draw, so B's pose always differs from A's.
            CCAnimationData dataA = poseData[CCRandom.Range(0, poseData.Count)];
            poseData.Remove(dataA);
            CCAnimationData dataB = poseData[CCRandom.Range(0, poseData.Count)];
            poseData.Remove(dataB);
            m_CharacterA.Animation.Play(dataA);
            m_CharacterB.Animation.Play(dataB);
        }

        /// <summary>
        /// 出场
        /// </summary>
        public IEnumerator MoveOut() {
            // Random basic poses are switched off so the walk is not replaced. This method never
            // switches them back on.
            var animationDataA = m_CharacterA.Animation.SceneAnimData as ContestAnimationData;
            animationDataA.isRandomBasicPos = false;
            var animationDataB = m_CharacterB.Animation.SceneAnimData as ContestAnimationData;
            animationDataB.isRandomBasicPos = false;

            int count = 0;
            Action onMoveDone = () => {
                ++count;
            };

            // Capture mode walks the vote arrays forward at speeedBezier. Otherwise each character
            // goes in a straight line to its fixPos-adjusted exit point at speeedDirect.
            // pOutRotate is false in both cases, so each ends with an instant reset to zero local
            // rotation.
            if (isCapture) {
                StartCoroutine(TallenorWait.WaitForYield(Move(m_CharacterA, m_CatptureVoteA, speeedBezier, true, false), onMoveDone));
                StartCoroutine(TallenorWait.WaitForYield(Move(m_CharacterB, m_CatptureVoteB, speeedBezier, true, false), onMoveDone));
            } else {
                StartCoroutine(TallenorWait.WaitForYield(Move(m_CharacterA, m_MoveOutPathA.position, speeedDirect, true, false), onMoveDone));
                StartCoroutine(TallenorWait.WaitForYield(Move(m_CharacterB, m_MoveOutPathB.position, speeedDirect, true, false), onMoveDone));
            }

            while (count < 2) {
                yield return new WaitForEndOfFrame();
            }

        }

        /// <summary>
        /// Walks the main role out along m_CatptureMainOut, running the prop's walk loop for the
        /// duration and switching the prop back afterwards. Both prop calls are no-ops unless the
        /// prop is active and HideInContest is set.
        /// </summary>
        public IEnumerator CaptureMainRoleOut() {
            var animationData = m_MainCharacter.Animation.SceneAnimData as ContestAnimationData;
            if (animationData != null) {
                animationData.isRandomBasicPos = false;
            }
            m_MainCharacter.Animation.SetCrossEnable(true);
            DogPlayMove();
            yield return StartCoroutine(Move(m_MainCharacter, m_CatptureMainOut, speeedBezier, true, false));
            DogSwitchAnimaiton();
        }

        /// <summary>
        /// 投票
        /// </summary>
        public IEnumerator OnVote() {
            // Winner and loser are decided only by m_CharacterWin. The coroutine yields until the
            // loser's StartPlay completes, not until the winner's vote animation ends.
            if (m_CharacterWin == m_CharacterA) {
                yield return PlayVoteAniamtion(m_CharacterA, m_CharacterB);
            } else {
                yield return PlayVoteAniamtion(m_CharacterB, m_CharacterA);
            }
        }

        /// <summary>
        /// Random basic poses are switched off only for the winner, so its vote animation is not
        /// replaced by a random pose.
        /// </summary>
        private IEnumerator PlayVoteAniamtion(TallenorRoleEntity pWin, TallenorRoleEntity pLose) {
            pWin.Animation.Play(ContestAnimationData.CA_Contest_Vote);
            var animationData = pWin.Animation.SceneAnimData as ContestAnimationData;
            animationData.isRandomBasicPos = false;
            CCAnimationData animData = CCTool.RandomBool ? ContestAnimationData.CA_Contest_Lose_01 : ContestAnimationData.CA_Contest_Lose_02;
            yield return pLose.Animation.StartPlay(animData);
        }

        /// <summary>
        /// Skips the selected character. When the contest data is missing, it logs an error and
        /// installs new catwalk data so isFinish can still be set on it.
        /// </summary>
        private void PlayCongratulation(TallenorRoleEntity pCharacter) {
            if (pCharacter != m_CharacterSelected) {
                ContestAnimationData animData = pCharacter.Animation.SceneAnimData as ContestAnimationData;

                if (animData == null) {
                    Debug.LogErrorFormat("data is null : {0}", pCharacter.transform.name);
                    animData = new ContestAnimationData(ContestAnimationData.AnimationType.Catwalk);
                    pCharacter.Animation.SetAnimationData(animData);
                }

                animData.isFinish = true;
                CCAnimationData animFinish = CCTool.RandomBool ? ContestAnimationData.CA_Contest_Congratulate_01 : ContestAnimationData.CA_Contest_Congratulate_02;
                pCharacter.Animation.Play(animFinish);
            }
        }

        public IEnumerator ShowScoreWin() {
            // Starts with A, B and the current role and removes the selected one. For example,
            // with B selected the list is [A, CurRole]: one is drawn for Lose_01 and the one left
            // plays Lose_02. SetSelectedCharacter must have run first.
            List<TallenorRoleEntity> lostList = new List<TallenorRoleEntity>() { m_CharacterA, m_CharacterB, CharacterManager.CurRole };
            lostList.Remove(m_CharacterSelected);

            int index = CCRandom.Range(0, 2);
            TallenorRoleEntity lose_01 = lostList[index];
            lose_01.Animation.Play(ContestAnimationData.CA_Contest_Lose_01);
            lostList.Remove(lose_01);

            TallenorRoleEntity lose_02 = lostList[0];
            lose_02.Animation.Play(ContestAnimationData.CA_Contest_Lose_02);

            DogPlayMove();
            m_CharacterSelected.Animation.Play(ContestAnimationData.CA_Walk);
            // The 0.6 s wait matches the 0.6 s MoveLocalZ, so the flower animation starts once the
            // character reaches local z 0.
            CCAction.MoveLocalZ(m_CharacterSelected.gameObject, 0f, 0.6f, LeanTweenType.linear);
            yield return new WaitForSeconds(0.6f);
            DogSwitchAnimaiton();
            m_CharacterSelected.Animation.Play(ContestAnimationData.CA_Contest_Flower);
            // The wait length is taken from the main character's CA_Contest_Flower clip, whichever
            // character is selected.
            yield return new WaitForSeconds(CCTool.GetAnimLength(m_MainCharacter.gameObject, ContestAnimationData.CA_Contest_Flower.AnimName));
        }

        private IEnumerator PlayCongratulation() {

            // Each call skips m_CharacterSelected, so only the two non-selected characters play
            // congratulations and are marked finished.
            PlayCongratulation(m_CharacterA);
            PlayCongratulation(m_CharacterB);
            PlayCongratulation(CharacterManager.CurRole);

            yield return new WaitForEndOfFrame();

            // Runs five rounds, each of the selected character's animations plus 3 s.
            for (int i = 0; i < 5; i++) {
                // Only when the current role is selected is the rose created and played; any other
                // selection loops vote and return-to-standby.
                if (m_CharacterSelected == CharacterManager.CurRole) {

                    // The rose is created once and reused on later runs, because HideFlower only
                    // deactivates it. The two frame waits after creation come before its first
                    // ShowFlower.
                    if (m_Flower == null) {
                        m_Flower = TallenorLoad.Instantiate("Prefabs/contest_rose", transform, TallenorLoad.TransStayOption.Non);
                        m_Flower.transform.position = m_CharacterSelected.transform.position;
                        yield return new WaitForEndOfFrame();
                        yield return new WaitForEndOfFrame();
                    }

                    ShowFlower();
                    yield return m_CharacterSelected.Animation.StartPlay(ContestAnimationData.CA_Contest_Flower);
                    m_CharacterSelected.Animation.Play(ContestAnimationData.CA_Contest_Flower_Standby);
                    m_Flower.GetComponent<Animation>().Play("loop");
                    yield return new WaitForSeconds(3f);
                } else {
                    yield return m_CharacterSelected.Animation.StartPlay(ContestAnimationData.CA_Contest_Vote);
                    yield return m_CharacterSelected.Animation.StartPlay(ContestAnimationData.CA_Contest_To_Standy);
                    m_CharacterSelected.Animation.SwitchAnimation();
                    yield return new WaitForSeconds(3f);
                }
            }
        }

        public void ShowCongratulation() {
            // The handle is stored so StopCongratulation can stop this run. A second call replaces
            // the stored handle.
            m_CoroutineFlower = StartCoroutine(PlayCongratulation());
        }

        /// <summary>
        /// Shows the main role first and walks it along its result route. Its facing is then
        /// overwritten toward a fixed point at its own height, replacing the camera-facing out
        /// rotation from Move. After that A and B are brought in from the move-in start points.
        /// </summary>
        public IEnumerator MoveResult() {
            HideCharacter();
            m_MainCharacter.gameObject.SetActive(true);

            var animationData = m_MainCharacter.Animation.SceneAnimData as ContestAnimationData;
            animationData.isFinish = true;
            DogPlayMove();
            if (isCapture) {

                m_MainCharacter.transform.position = m_CatptureResultMain[0].position;
                yield return StartCoroutine(Move(m_MainCharacter, m_CatptureResultMain, speeedBezier, false, true, 0.2f));
            } else {
                m_MainCharacter.transform.position = m_MovePathResultMain[0].position;
                yield return StartCoroutine(Move(m_MainCharacter, m_MovePathResultMain, speeedBezier, false, true, 0.2f));

            }
            DogSwitchAnimaiton();
            Vector3 lookPos = new Vector3(0.2525584f, 1.483839f, 4.925374f);
            // Replacing y with the character's own height keeps the look rotation level.
            lookPos.y = m_MainCharacter.transform.position.y;
            Quaternion lookRotation = Quaternion.LookRotation(lookPos - m_MainCharacter.transform.position);
            m_MainCharacter.transform.localEulerAngles = lookRotation.eulerAngles;


            m_CharacterA.transform.position = m_MoveInPathA[0].position;
            m_CharacterB.transform.position = m_MoveInPathB[0].position;
            m_CharacterA.gameObject.SetActive(true);
            m_CharacterB.gameObject.SetActive(true);
            m_CharacterA.Animation.Play(ContestAnimationData.CA_Walk);
            m_CharacterB.Animation.Play(ContestAnimationData.CA_Walk);

            if (isCapture) {
                // A's walk is started without being awaited. The method resumes when B's walk
                // ends, so the standby calls below do not wait for A.
                StartCoroutine(Move(m_CharacterA, m_CatptureResultA, speeedBezier, false, true, 0.1f));
                yield return StartCoroutine(Move(m_CharacterB, m_CatptureResultB, speeedBezier, false, true, 0.1f));
            } else {
                StartCoroutine(Move(m_CharacterA, m_MovePathResult01, speeedBezier, false, true, 0.1f));
                yield return StartCoroutine(Move(m_CharacterB, m_MovePathResult02, speeedBezier, false, true, 0.1f));
            }

            m_CharacterA.Animation.Play(ContestAnimationData.CA_Basic_Standby);
            m_CharacterB.Animation.Play(ContestAnimationData.CA_Basic_Standby);

            lookPos = new Vector3(0.2525584f, 1.483839f, 4.925374f);
            lookPos.y = m_CharacterA.transform.position.y;
            lookRotation = Quaternion.LookRotation(lookPos - m_CharacterA.transform.position);
            m_CharacterA.transform.localEulerAngles = lookRotation.eulerAngles;

            lookPos = new Vector3(0.2525584f, 1.483839f, 4.925374f);
            lookPos.y = m_CharacterB.transform.position.y;
            lookRotation = Quaternion.LookRotation(lookPos - m_CharacterB.transform.position);
            m_CharacterB.transform.localEulerAngles = lookRotation.eulerAngles;
        }

        /// <summary>
        /// Only stops the coroutine. Animations already playing and an active rose stay as they
        /// are, and the handle is not cleared.
        /// </summary>
        public void StopCongratulation() {
            if (m_CoroutineFlower != null) {
                StopCoroutine(m_CoroutineFlower);
            }
        }

        public void HideMainCharacter() {
            m_MainCharacter.gameObject.SetActive(false);
        }

        /// <summary>
        /// The rose is hidden along with A and B.
        /// </summary>
        public void HideCharacter() {
            HideFlower();
            m_CharacterA.gameObject.SetActive(false);
            m_CharacterB.gameObject.SetActive(false);
        }

        /// <summary>
        /// The rose is hidden here as well, and the error log is written on every call.
        /// </summary>
        public void ShowCharacter() {
            HideFlower();
            Debug.LogError("ShowCharacter");
            m_CharacterA.gameObject.SetActive(true);
            m_CharacterB.gameObject.SetActive(true);
        }

        /// <summary>
        /// An index of 1 selects A and 2 selects the current role; any other value, including 0 or
        /// a negative, selects B.
        /// </summary>
        public void SetSelectedCharacter(int pIndex) {
            if (pIndex == 1) {
                m_CharacterSelected = m_CharacterA;
            }
            else if (pIndex == 2) {
                m_CharacterSelected = CharacterManager.CurRole;
            }
            else {
                m_CharacterSelected = m_CharacterB;
            }
        }

        /// <summary>
        /// Requires m_Flower to exist with an Animation component holding a "play" clip. It is only
        /// reached after PlayCongratulation creates the rose.
        /// </summary>
        private void ShowFlower() {
            m_Flower.gameObject.SetActive(true);
            m_Flower.GetComponent<Animation>().CrossFade("play", 0.2f);
        }

        private void HideFlower() {
            if (m_Flower != null) {
                m_Flower.gameObject.SetActive(false);
            }
        }

        public void SetWin_A() {
            m_CharacterWin = m_CharacterA;
        }

        public void SetWin_B() {
            m_CharacterWin = m_CharacterB;
        }

        /// <summary>
        /// Sums the straight distances between consecutive points. An array with fewer than two
        /// points gives 0, which makes Move's walk time 0.
        /// </summary>
        private float getPathLength(Vector3[] pPath) {
            float length = 0;
            for (int i = 0; i < pPath.Length - 1; i++) {
                length += Vector3.Distance(pPath[i], pPath[i + 1]);
            }
            return length;
        }

        /// <summary>
        /// Stores the three dress sets under fixed keys, the same keys LoadDress reads back.
        /// </summary>
        public void SaveDress() {
            List<string> dressListA = m_CharacterA.Dress.GetAllDressIds();
            List<string> dressListB = m_CharacterB.Dress.GetAllDressIds();
            List<string> dressListM = m_MainCharacter.Dress.GetAllDressIds();

            DressModel.UpdateRoleDressItems("contest_left", dressListA);
            DressModel.UpdateRoleDressItems("contest_right", dressListB);
            DressModel.UpdateRoleDressItems("contest_main", dressListM);
        }

        /// <summary>
        /// The snapshot taken here is what ResetVipDress restores. Until this runs, ResetVipDress
        /// does nothing.
        /// </summary>
        public void SaveVipDress() {
            m_VipOriginDress = m_MainCharacter.Dress.GetAllDressIds();
        }

        public void ResetVipDress() {
            if (m_VipOriginDress != null) {
                // Removes every current item before re-adding the snapshot, so nothing put on
                // after the snapshot remains.
                m_MainCharacter.Dress.RemoveDressItem(m_MainCharacter.Dress.GetAllDressIds());
                m_MainCharacter.Dress.AddDressItem(m_VipOriginDress);

                // Puts back the hair materials cached by LoadDress on the first renderer of the
                // first hair item. At least one hair item must be worn, or the index fails.
                if (m_MainHairMats != null) {
                    var dress = m_MainCharacter.Dress.GetDressItemsByCategory("hair");
                    dress[0].ItemRenderers[0].materials = m_MainHairMats;
                }
            }
        }


        public void LoadDress() {
            // The hair materials are cached before the main dress is replaced below, so they come
            // from the hair worn before loading.
            var dress = m_MainCharacter.Dress.GetDressItemsByCategory("hair");
            m_MainHairMats = dress[0].ItemRenderers[0].materials;

            List<string> dressListA = DressModel.GetRoleDressItems("contest_left");
            List<string> dressListB = DressModel.GetRoleDressItems("contest_right");
            List<string> dressListM = DressModel.GetRoleDressItems("contest_main");

            m_CharacterA.Dress.RemoveDressItem(m_CharacterA.Dress.GetAllDressIds());
            m_CharacterA.Dress.AddDressItem(dressListA);

            m_CharacterB.Dress.RemoveDressItem(m_CharacterB.Dress.GetAllDressIds());
            m_CharacterB.Dress.AddDressItem(dressListB);

            m_MainCharacter.Dress.RemoveDressItem(m_MainCharacter.Dress.GetAllDressIds());
            m_MainCharacter.Dress.AddDressItem(dressListM);
            // Random eyes are applied only to A and B; the main role keeps its own.
            MakeupNewControl.SetRandomEye(m_CharacterA);
            MakeupNewControl.SetRandomEye(m_CharacterB);
        }

        /// <summary>
        /// Runs only when the prop and its data exist, the prop is active in the hierarchy, and
        /// HideInContest is true. It then plays the prop's walk loop.
        /// </summary>
        private void DogPlayMove() {
            if (m_PersonalItem == null) {
                return;
            }
            if (m_PersonalData == null) {
                return;
            }
            if (m_PersonalItem.gameObject.activeInHierarchy == false) {
                return;
            }

            if (!m_PersonalData.HideInContest) {
                return;
            }

            m_PersonalItem.Animation.Play(m_PersonalData.GetSpecialAnimData(GamePersonalElementAnimID.Prop_Pet_Walk_Loop));
        }

        /// <summary>
        /// Uses the same four guards as DogPlayMove and hands the prop back to SwitchAnimation
        /// after a walk.
        /// </summary>
        private void DogSwitchAnimaiton() {
            if (m_PersonalItem == null) {
                return;
            }
            if (m_PersonalData == null) {
                return;
            }
            if (m_PersonalItem.gameObject.activeInHierarchy == false) {
                return;
            }

            if (!m_PersonalData.HideInContest) {
                return;
            }

            m_PersonalItem.Animation.SwitchAnimation();
        }
    }
}
