/*
 * Shows a stylist-suggestion bubble through one static instance. BeginAdvice creates the instance
 * from a prefab when needed and hands it candidate item objects, which are parked hidden under the
 * item parent. A coroutine renders a temporary stylist role into a render texture and then loops.
 * Each pass waits for five seconds with no finger down, drag or up event, asks the owner for items
 * through RequestItem, and shows one random item in the bubble. It then waits until an accepted
 * pick (OnOperator) or the close button lets it hide. ChooseItem checks a pick against the shown
 * item, and the third operation stops the loop for good.
 */
using UnityEngine;
using TabTale;
using strange.extensions.mediation.impl;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using System;
using UnityEngine.UI;

namespace Game
{
	public class AdviceContorl : GameView
	{

        /// <summary>
        /// Idle seconds the show loop waits before a suggestion appears; every finger down, drag or
        /// up event pushes the deadline this far past the current time.
        /// </summary>
        const float INTERVAL_TIME = 5f;
        [SerializeField]
        Transform m_RoleParent;
        [SerializeField]
        Transform m_ItemParent;
        [SerializeField]
        Transform m_Bubble;
        [SerializeField]
        Transform m_Avatar;
        [SerializeField]
        Transform m_GuidePos;
        [SerializeField]
        Camera m_CameraPlayer;
        [SerializeField]
        Camera m_CameraUi;
        [SerializeField]
        RawImage m_RawImage;
        /// <summary>
        /// Created on the first run of OnShowAdvice and released in OnDestroy.
        /// </summary>
        RenderTexture m_RenderTexture;

        /// <summary>
        /// Built once by OnShowAdvice and destroyed in OnDestroy; PlayAnimation and OnOperator
        /// assume it exists.
        /// </summary>
        TallenorRoleEntity m_CurRole;

        [Inject]
        public GameGlobalData GlobalData { get; set; }
        [Inject]
        public TallenorRoleControl RoleControl { get; set; }
        [Inject]
        public GameGLDControl GldControl { get; set; }
        [Inject]
        public TallenorUIButtonClickSignal UiButtonClickSignal { get; set; }
        [Inject]
        public DownEventSignal m_DownSingal { get; set; }
        [Inject]
        public UpEventSignal m_UpEventSingal { get; set; }
        [Inject]
        public DragGestureSignal dragGestureSignal { get; set; }
        bool m_IsAsideShowing;
        bool m_IsDestory;
        List<GameObject> m_AdviceList;
        /// <summary>
        /// The single instance used by the static entry points; EndAdvice and OnDestroy both reset
        /// it to null.
        /// </summary>
        public static AdviceContorl m_AdviceControl;
        /// <summary>
        /// Invoked to refill m_AdviceList. ShowHideBubble checks the list count right after the
        /// call, so the refill has to happen inside the call, for example through Show. It is
        /// invoked without a null check, so it must be assigned before the loop first reaches it.
        /// </summary>
        public System.Action RequestItem;
        /// <summary>
        /// Called by OnOperator with the accepted CurShow; it is invoked without a null check.
        /// </summary>
        public System.Action<GameObject> UpdateCategoryList;
        [SerializeField]
        GameObject Curtain;
        [SerializeField]
        GameObject CurtainNew;
        [SerializeField]
        GameObject CurtainNew1;
        /// <summary>
        /// True while the visible suggestion still awaits a pick. OnOperator clears it, and the
        /// bubble's shrink completion in ShowHideBubble sets it again.
        /// </summary>
        bool NoChoose = true;//是否已选择item

        /// <summary>
        /// Reuses an existing instance, so repeated calls only swap the item list; the show
        /// coroutine is started at most once per instance.
        /// </summary>
        public static void BeginAdvice(List<GameObject> pSug)
        {
            if(m_AdviceControl == null)
            {
                m_AdviceControl = TallenorLoad.InstantiateOrCreate<AdviceContorl>("Advice_Prefab");
            }
            m_AdviceControl.Show(pSug);
        }
        public static void OperatorItem()
        {
            if(m_AdviceControl != null)
                m_AdviceControl.Operator();
        }
        /// <summary>
        /// Unity destroys the object at the end of the frame, so the static reference is cleared
        /// right away; OnDestroy clears it again.
        /// </summary>
        public static void EndAdvice()
        {

            if (m_AdviceControl == null)
                return;
            Destroy(m_AdviceControl.gameObject);
            m_AdviceControl = null;
        }
        /// <summary>
        /// Deadline on the Time.time clock; for example, a touch at t=12 s sets it to 17 s, and the
        /// loop's idle wait ends only once that time is passed.
        /// </summary>
        float m_TargetTime;
        /// <summary>
        /// Counts operations started by OnOperator; at 3 the show loop stops and ChangeBubble does
        /// nothing.
        /// </summary>
        public int ShowNum;
        Coroutine m_ShowCoroutine;
        public TallenorLockableStateControl.LabelState State;
        Coroutine c_OnOperator;
        /// <summary>
        /// The avatar starts at local x −100 and slides to 112 over half a second; the bubble
        /// starts at zero scale and stays hidden until ShowHideBubble(true).
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            m_Avatar.transform.SetLocal_X(-100);
            m_Bubble.transform.localScale = Vector3.zero;
            LeanTween.moveLocalX(m_Avatar.gameObject, 112, 0.5f);
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            m_DownSingal.AddListener(OnSceneDown);
            dragGestureSignal.AddListener(OnSceneDrag);
            m_UpEventSingal.AddListener(OnSceneUP);
        }
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            m_DownSingal.RemoveListener(OnSceneDown);
            dragGestureSignal.RemoveListener(OnSceneDrag);
            m_UpEventSingal.RemoveListener(OnSceneUP);
        }
        /// <summary>
        /// Every scene touch restarts the idle countdown, so a suggestion appears only after five
        /// quiet seconds; a drag at t=8 s moves the deadline to 13 s.
        /// </summary>
        void OnSceneDown(FingerDownEvent downEvent)
        {
            m_TargetTime = Time.time + INTERVAL_TIME;
        }
        void OnSceneDrag(DragGesture dragGesture)
        {
            m_TargetTime = Time.time + INTERVAL_TIME;
        }
        void OnSceneUP(FingerUpEvent upEvent)
        {
            m_TargetTime = Time.time + INTERVAL_TIME;
        }
        /// <summary>
        /// Destroys any items held from before, then takes the given list object itself as
        /// m_AdviceList. Each new item is deactivated and reparented under m_ItemParent until
        /// ShowHideBubble picks one.
        /// </summary>
        public void Show(List<GameObject> pSug)
        {
            if(m_AdviceList != null)
            {
                m_AdviceList.ForEach(pt=> {
                    Debug.LogError(pt.name);
                    Destroy(pt);

                });
            }
            if(pSug != null)
            {
                m_AdviceList = pSug;
                m_AdviceList.ForEach(pT => {
                    pT.SetActive(false);
                    TallenorLoad.SetParent(pT, m_ItemParent);
                });
            }
            // The loop starts only on the first call; later calls just replace the items it will
            // draw from.
            if(m_ShowCoroutine == null)
            {
                m_ShowCoroutine = StartCoroutine(OnShowAdvice());
            }
        }

        /// <summary>
        /// Returns true only when the name matches the visible suggestion and no pick has been
        /// accepted yet. With playReaction, a non-matching pick can play the reaction twice, once in
        /// the branch and once at the end.
        /// </summary>
        public bool ChooseItem(string _name, TallenorLockableStateControl.LabelState _State,bool playReaction=true)
        {
            Debug.LogError(State);
            // A pick counts only while a suggestion is showing and nothing has been accepted since
            // it appeared; OnOperator clears NoChoose at once.
            if (CurShow != null && NoChoose)
            {
                if (CurShow.activeSelf)
                {
                    if (_name == CurShow.name)
                    {
                        StartCoroutine(OnOperator());
                        // OnOperator skips its praise clip in this scene, so a reaction is played
                        // here instead when requested.
                        if (GlobalData.CurSceneID == TallenorSceneID.MakeupEyes&& playReaction)
                        {
                            PlayAniManager();
                        }
                        if (CurShow.GetComponentInChildren<GameButtonStateControl>() != null)
                        {
                            //全部穿完默认没有标签
                            CurShow.GetComponentInChildren<GameButtonStateControl>().gameObject.SetActive(false);
                        }
                        return true;
                    }
                    else if(playReaction)
                    {
                        PlayAniManager();
                    }
                    
                }
                else if(playReaction)
                {
                    PlayAniManager();
                }
            }
            if (playReaction)
            {
                PlayAniManager();
            }
            return false;
        }
        /// <summary>
        /// With the State field at None, the reaction is a coin flip: Random.value at or below 0.5
        /// plays praise, otherwise the "no" clip. Any other State always plays praise.
        /// </summary>
        void PlayAniManager()
        {
            if (State == TallenorLockableStateControl.LabelState.None)
            {
                if (UnityEngine.Random.value <= 0.5f)
                {
                    PlayAnimation(AdviceAnimationData.CA_YES);
                }
                else
                {
                    PlayAnimation(AdviceAnimationData.CA_NO);
                }
            }
            else
            {
                PlayAnimation(AdviceAnimationData.CA_YES);
            }
        }
        /// <summary>
        /// Skips the call when the requested entry is already current, so repeated reactions do not
        /// restart the same clip.
        /// </summary>
        void PlayAnimation(CCAnimationData animData)
        {
          if(  m_CurRole.Animation.CurrAnimData != animData)
          {
                m_CurRole.Animation.Play(animData);
            }
        }


        public void Operator()
        {
            StartCoroutine(OnOperator());
        }
        /// <summary>
        /// Guards OnOperator so that a second call made while one is running returns at once.
        /// </summary>
        bool m_IsMoving;
        CCGuideManager m_GuideManager;
        /// <summary>
        /// Handshake flag: OnOperator and CloseButtonEvent set it, and the show loop consumes and
        /// resets it when hiding the bubble.
        /// </summary>
        bool m_IsCanHide;
        public GameObject CurShow;
        [SerializeField]
        Transform m_CloseButton;
        Coroutine m_CloseButtonCoroutine;
        /// <summary>
        /// Runs the sequence for an accepted pick: it raises curtain 2, counts the operation, marks
        /// the advice first-flow step done, and after 0.5 s releases the loop to hide the bubble.
        /// Next come the optional praise clip, the category update and a 2 s pause. On the third
        /// operation (ShowNum going from 2 to 3) it ends the loop and leaves the curtain raised.
        /// </summary>
        IEnumerator OnOperator()
        {
            if (m_IsMoving) yield break;
            Baffle(true,2);
            NoChoose = false;
            m_IsMoving = true;
            ShowNum++;
            GldControl.SceneUnit.SetFirstFlowStateCompleted(GameGLDFirstFlowState.Advice, true);
            yield return new WaitForSeconds(0.5f);
            m_IsCanHide = true;
            // In the two makeup scenes and the nail salon the praise clip is skipped, so the
            // category update follows the 0.5 s wait directly.
            if(GlobalData.CurSceneID != TallenorSceneID.MakeupEyes && GlobalData.CurSceneID != TallenorSceneID.MakeupFace && GlobalData.CurSceneID != TallenorSceneID.NailSalon)
            {
                m_CurRole.Animation.Play(AdviceAnimationData.CA_YES);
                float clipLength = m_CurRole.Animation.GetAnimatinClipLength(AdviceAnimationData.CA_YES);
                // Waits for the praise clip to play out.
                yield return new WaitForSeconds(clipLength);
            }
            UpdateCategoryList(CurShow);
            yield return new WaitForSeconds(2);
            Debug.LogError("按钮点击次数 " + ShowNum);
            m_IsMoving = false;
            // Stops the show loop permanently, hides the bubble, removes the hand guide, and keeps
            // curtain 2 active.
            if (ShowNum >= 3)
            {
                if(m_ShowCoroutine != null)
                    StopCoroutine(m_ShowCoroutine);
                ShowHideBubble(false);
                if (m_GuideManager != null)
                {
                    Destroy(m_GuideManager.gameObject);
                }
                Baffle(true, 2);
                yield break;
            }
            yield return new WaitForSeconds(0.5f);

        }
        /// <summary>
        /// Runs once per instance. The first run builds the stylist role and its render target, and
        /// later passes reuse them. The outer loop repeats one full idle, show and hide cycle per
        /// pass.
        /// </summary>
        IEnumerator OnShowAdvice()
        {
            yield return new WaitForEndOfFrame();
            if (m_CurRole == null)
            {
                //CreateRole
                m_CurRole = RoleControl.CreateTempRole(GlobalData.GetRoleConfigID(GameRoleID.Stylist), "tallenor_advice", m_RoleParent);
                m_CurRole.Animation.SetAnimatorController("AdviceAnimator");
                m_CurRole.Animation.SetAnimationData(new AdviceAnimationData());
                m_CurRole.Animation.SetAutoSwithEnable(true);
                

                // 256×256 target with a 24-bit depth buffer and 2× anti-aliasing; the player
                // camera renders into it and the RawImage displays it.
                m_RenderTexture = new RenderTexture(256, 256, 24);
                m_RenderTexture.antiAliasing = 2;
                m_RenderTexture.Create();

                m_CameraPlayer.targetTexture = m_RenderTexture;
                m_RawImage.texture = m_RenderTexture;

                // Logged only when the role is first created while the guide is active.
                if (TallenorDressupData.isInGuide)
                {
                    TallenorFlurry.LogEvent("FirstTimeFlow_9_Stylist_Suggestion_Impression");
                }
            }

            m_CurRole.gameObject.SetActive(true);
            m_CurRole.Animation.SwitchAnimation();
            m_CameraPlayer.gameObject.SetActive(true);
            m_CameraUi.gameObject.SetActive(true);

            TallenorLoad.SetParent(m_CurRole.gameObject, m_RoleParent, TallenorLoad.TransStayOption.Non);

            yield return new WaitForSeconds(0.3f);

            while(true)
            {
                m_TargetTime = Time.time + INTERVAL_TIME;
                // Curtain 2 stays active during the idle wait and is turned off once the wait
                // ends, just before the suggestion appears.
                Baffle(true, 2);
                while (Time.time < m_TargetTime)
                {
                    yield return new WaitForEndOfFrame();
                }
                m_IsCanHide = false;
                Baffle(false, 2);
                // Leftover items are destroyed before RequestItem fills the list again.
                if (m_AdviceList != null)
                {
                    m_AdviceList.ForEach(Destroy);
                    m_AdviceList.Clear();
                }
                RequestItem.Invoke();
                yield return new WaitForEndOfFrame();
                TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Contest_Cards_In, false);
                ShowHideBubble(true);
                m_CurRole.Animation.Play(AdviceAnimationData.CA_ADVICE);
                // Exits only once m_IsCanHide is set by OnOperator or the close button.
                while (!m_IsCanHide)
                {
                    yield return new WaitForEndOfFrame();
                }
                // Reset right away so the next cycle waits for a new pick or close.
                m_IsCanHide = false;
                ShowHideBubble(false);
                yield return new WaitForSeconds(0.5f);
                // The close button is hidden again at the start of every new cycle.
                m_CloseButton.localScale = Vector3.zero;
                TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Contest_Cards_In, false);
            }

        }
        /// <summary>
        /// Showing picks one random item and destroys the previous CurShow. Hiding destroys and
        /// empties the rest of the list, so the next show has to request items again.
        /// </summary>
        void ShowHideBubble(bool pIsShow)
        {
            if (pIsShow)
            {
                // Hides all candidates, destroys the previous CurShow, and draws a random index
                // with an exclusive upper bound; with 3 items the index is 0, 1 or 2.
                if (m_AdviceList.Count > 0)
                {
                    m_AdviceList.ForEach(pT => {
                        pT.SetActive(false);
                    });
                    if (CurShow != null)
                        Destroy(CurShow);
                    CurShow = m_AdviceList[UnityEngine.Random.Range(0, m_AdviceList.Count)];
                    CurShow.SetActive(true);
                    
                }
                // On an empty list it requests items once. If the list is still empty nothing is
                // shown; otherwise it recurses once with the refilled list.
                if(m_AdviceList.Count == 0)
                {
                    RequestItem.Invoke();
                    if(m_AdviceList.Count == 0)
                    {
                        return;
                    }
                    ShowHideBubble(pIsShow);
                    return;
                }
                // When the 0.5 s grow finishes, the hand guide is shown in Dressup scenes while
                // the first flow is unfinished, and the impression event is logged.
                LeanTween.scale(m_Bubble.gameObject, Vector3.one, 0.5f).setOnComplete(delegate () {
                    if (!GldControl.SceneUnit.IsFirstFlowOver && GlobalData.CurSceneID.ToString().Contains("Dressup"))
                    {
                        if (m_GuideManager == null)
                        {
                            m_GuideManager = CCGuideManager.Create(m_Bubble.parent);
                        }
                        m_GuideManager.ShowHandClick(m_GuidePos.transform.position);
                    }

                    Flurry_StylistSuggestionImpression();
                });

                // Restarts the close button's delayed appearance for this bubble.
                if(m_CloseButtonCoroutine!=null)
                StopCoroutine(m_CloseButtonCoroutine);
                m_CloseButtonCoroutine = StartCoroutine(closeButtonDelayShow());
            }
            else
            {
                // After the 0.5 s shrink, NoChoose is reset, the item held in CurShow at that
                // moment is destroyed, and the close button is hidden.
                LeanTween.scale(m_Bubble.gameObject, Vector3.zero, 0.5f).setOnComplete(delegate () {
                    NoChoose = true;
                    Destroy(CurShow);
                    m_CloseButton.localScale = Vector3.zero;
                });
                if (m_GuideManager != null)
                {
                    m_GuideManager.HideHandClick();
                }
                // The close button's delayed show starts again with the next bubble.
                if (m_CloseButtonCoroutine != null)
                    StopCoroutine(m_CloseButtonCoroutine);
                // CurShow is taken out before the rest are destroyed, so only the tween completion
                // destroys it. Emptying the list means the next show has to call RequestItem.
                m_AdviceList.Remove(CurShow);
                m_AdviceList.ForEach(Destroy);
                m_AdviceList.Clear();
                // Deactivated at once, even though destruction waits for the shrink tween.
                if (CurShow != null)
                {
                    CurShow.SetActive(false);
                }
            }

        }
        /// <summary>
        /// Scales only the bubble, without touching items, the list or NoChoose. It does nothing
        /// when no suggestion is visible, and the show request is ignored once a pick has released
        /// the loop to hide.
        /// </summary>
        public void JustShowHideBubble(bool pIsShow)
        {
            if(CurShow == null)
            {
                return;
            }
            if (!CurShow.activeSelf)
            {
                return;
            }
            if (pIsShow)
            {
                if (m_IsCanHide)
                {
                    return;
                }
                LeanTween.scale(m_Bubble.gameObject, Vector3.one, 0.5f).setOnComplete(delegate () {
                    if (!GldControl.SceneUnit.IsFirstFlowOver && GlobalData.CurSceneID.ToString().Contains("Dressup"))
                    {
                        if (m_GuideManager == null)
                        {
                            m_GuideManager = CCGuideManager.Create(m_Bubble.parent);
                        }
                        m_GuideManager.ShowHandClick(m_GuidePos.transform.position);
                    }
                    
                });
            }
            else
            {
                LeanTween.scale(m_Bubble.gameObject, Vector3.zero, 0.5f);

                if (m_GuideManager != null)
                {
                    m_GuideManager.HideHandClick();
                }
            }

        }

        /// <summary>
        /// The close button stays at zero scale for 3.5 s and then grows over 0.2 s, but only after
        /// the first flow is over.
        /// </summary>
        IEnumerator closeButtonDelayShow()
        {
            m_CloseButton.localScale = Vector3.zero;
            yield return new WaitForSeconds(3.5f);
            if (GldControl.SceneUnit.IsFirstFlowOver)
            {
                LeanTween.scale(m_CloseButton.gameObject, Vector3.one, 0.2f);
            }
        }


        public void CloseButtonEvent()
        {
            // Lets the advice loop leave its hide wait, as an accepted suggestion does.
            m_IsCanHide = true;
            ShowHideBubble(false);
        }

        /// <summary>
        /// Guards ChangeBubble so that only one swap sequence runs at a time.
        /// </summary>
        bool m_IsScaling;
        /// <summary>
        /// Swaps the current suggestion for a new random one; hiding empties the list, so the
        /// reshow goes through RequestItem. It is refused after three operations.
        /// </summary>
        public void ChangeBubble()
        {
            if (m_IsScaling) return;
            if (ShowNum >= 3) return;
            m_IsScaling = true;
            StartCoroutine(OnChangeBubble());
        }
        IEnumerator OnChangeBubble()
        {
            Baffle(true, 2);
            ShowHideBubble(false);
            // Waits out the 0.5 s shrink tween before showing again.
            yield return new WaitForSeconds(0.5f);
            ShowHideBubble(true);
            yield return new WaitForSeconds(0.66f);
            m_IsScaling = false;
            // Curtain 2 is turned off only after the new bubble's 0.5 s grow tween plus a short
            // margin.
            Baffle(false, 2);
        }
        /// <summary>
        /// Turns one of three curtain objects on or off, chosen by curtainIndex; any other value does
        /// nothing.
        /// </summary>
        public void Baffle(bool open, int curtainIndex = 1)
        {
            switch (curtainIndex)
            {
                case 1:
                    Curtain.SetActive(open);
                    break;
                case 2:
                    CurtainNew.SetActive(open);
                    break;
                case 3:
                    CurtainNew1.SetActive(open);
                    break;
            }
        }
        /// <summary>
        /// Destroys the stylist role, stops the show loop, releases the render texture and clears
        /// the static instance before the base cleanup.
        /// </summary>
        protected override void OnDestroy()
		{
            if (m_CurRole != null)
            {
                Destroy(m_CurRole.gameObject);
            }
            m_CurRole = null;
            if (m_ShowCoroutine != null)
                StopCoroutine(m_ShowCoroutine);
            if (m_RenderTexture != null)
                m_RenderTexture.Release();
            m_RenderTexture = null;
            m_ShowCoroutine = null;
            m_AdviceControl = null;
            base.OnDestroy();
		}
        /// <summary>
        /// Stops the show loop and raises curtain 2; it calls StopCoroutine without checking for
        /// null.
        /// </summary>
        public void stop()
        {
            Debug.LogError(m_ShowCoroutine == null);
            StopCoroutine(m_ShowCoroutine);
            Baffle(true, 2);
        }
        void Flurry_StylistSuggestionImpression()
        {
            Flurry_StylistSuggestion("Stylist_Suggestion_Impression");
        }
        public void Flurry_StylistSuggestionClicked()
        {
            Flurry_StylistSuggestion("Stylist_Suggestion_Clicked");
        }
        /// <summary>
        /// Builds "FlurryKey_LabelState" and strips a leading scene name plus one separator. For
        /// scene "Dressup", "Dressup_Top1_None" becomes "Top1_None". It returns without logging
        /// when there is no shown item or no state control.
        /// </summary>
        void Flurry_StylistSuggestion(string eventName)
        {
            if(CurShow == null)
            {
                return;
            }
            GameButtonStateControl stateControl = CurShow.GetComponentInChildren<GameButtonStateControl>();
            if (stateControl == null)
            {
                return;
            }
            string locationName = GameGlobalData.GetFlurrySceneName(GlobalData.CurSceneID);
            string sName = string.Format("{0}_{1}", stateControl.FlurryKey, stateControl.m_LabelState);
            if (sName.StartsWith(locationName))
            {
                sName = sName.Remove(0, locationName.Length + 1);
            }
            TallenorFlurry.LogEvent(
                eventName,
                locationName,
                sName);
        }
    }
}
