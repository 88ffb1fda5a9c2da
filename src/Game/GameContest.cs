/*
 * Defines a theme descriptor, a saved per-contest theme assignment, and a controller that spawns
 * score stars. ContestSaveData keys a theme for each contest type by the type's name and writes
 * itself as JSON whenever the category changes or is cleared. FansAddStarControl reacts to
 * FansCreateAddStarSignal by splitting a target score across stars spawned 0.4s apart in five
 * slots. Each star frees its slot when it starts moving and reports through the request's callback
 * when it ends. Dragging over stars sends them to their end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;
using TabTale;

using Debug = ZenmeNia.TallenorDebug;
using LitJson;
using strange.extensions.signal.impl;

namespace Game
{

    /// <summary>
    /// Plain data describing one contest theme. It has no behaviour.
    /// </summary>
    public class ContestThemeInfo
    {
        public ContestThemeModelType ModelType;
        public ContestThemeId themeId;
        public string sceneModelPath;
        public string titleName;
        public string flurryName;
        public string previewImgPath;

    }

    /// <summary>
    /// Contest保存資料
    /// </summary>
    public class ContestSaveData
    {
        /// <summary>類型(模特界or預賽)</summary>
        public GameGLDContestCategoryType CategoryType = GameGLDContestCategoryType.None;

        /// <summary>當前賽事場地主題</summary>
        public Dictionary<string, ContestThemeId> CurrentThemeDict = new Dictionary<string, ContestThemeId>();



        /// <summary>
        /// Serialises this whole object, category and theme dictionary, with LitJson and stores it
        /// in GameRecordStateModel under a fixed key.
        /// </summary>
        private void OnSave()
        {
            GameRecordStateModel recordStateModel = TallenorRoot.GetInstance<GameRecordStateModel>();
            string saveKey = "KEY_CONTEST_STAGE_SAVE_INFO";
            string value = JsonMapper.ToJson(this);
            recordStateModel.SetData(saveKey , value);
        }

        /// <summary>依模型界或者預賽 改變所有場地主題</summary>
        public void ChangeAllThemes(GameGLDContestCategoryType pCategoryType)
        {
            // Requesting the current category is a no-op: no theme changes and no save.
            if (CategoryType == pCategoryType) { return; }
            CategoryType = pCategoryType;
            // Free mixes model types across contests. Any other category gives all four contests
            // one type: Catwalk for Catwalk, Capture otherwise.
            if (pCategoryType == GameGLDContestCategoryType.Free)
            {
                ChangeThemeId(GameGLDContestType.Free, ContestThemeModelType.Capture);
                ChangeThemeId(GameGLDContestType.NormalOne, ContestThemeModelType.Catwalk);
                ChangeThemeId(GameGLDContestType.NormalTwo,ContestThemeModelType.Capture);
                ChangeThemeId(GameGLDContestType.Vip, ContestThemeModelType.Catwalk);
            }
            else
            {
                ContestThemeModelType modelType = (pCategoryType == GameGLDContestCategoryType.Catwalk) ? ContestThemeModelType.Catwalk : ContestThemeModelType.Capture;
                ChangeThemeId(GameGLDContestType.Free, modelType);
                ChangeThemeId(GameGLDContestType.NormalOne, modelType);
                ChangeThemeId(GameGLDContestType.NormalTwo, modelType);
                ChangeThemeId(GameGLDContestType.Vip, modelType);
            }
            OnSave();
        }

        /// <summary>改變單一類型</summary>
        private void ChangeThemeId(GameGLDContestType pIapType, ContestThemeModelType pModelType)
        {
            ContestThemeId themeId;

            // Free with Capture is fixed to FreeStyle, and every other pairing draws a random
            // unused theme.
            if(pIapType == GameGLDContestType.Free && pModelType == ContestThemeModelType.Capture)
            {
                themeId = ContestThemeId.FreeStyle;
            }
            else
            {
                themeId = getRandomId(pModelType);
            }
            // An existing key keeps its theme, so the value just computed is dropped. New themes
            // appear only for types cleared by ClearThemeDict or never set.
            if (!CurrentThemeDict.ContainsKey(pIapType.ToString()))
                CurrentThemeDict.Add(pIapType.ToString(), themeId);
        }

        /// <summary>清除Dictionary</summary>
        public void ClearThemeDict()
        {
            CurrentThemeDict.Clear();
            CategoryType = GameGLDContestCategoryType.None;
            OnSave();
        }

        /// <summary>依Type取得當前場地主題Id</summary>
        public ContestThemeId GetThemeIdByGldType(GameGLDContestType pGldType)
        {
            // Throws if the type has no theme assigned yet.
            return CurrentThemeDict[pGldType.ToString()];
        }

        /// <summary>
        /// Draws from the model type's themes after removing every theme already in the dictionary,
        /// so contest types get distinct themes. At least one unused theme must remain, or indexing
        /// the empty list throws.
        /// </summary>
        private ContestThemeId getRandomId(ContestThemeModelType pModelType)
        {
            List<ContestThemeId> themeIds = ContestData.Instance.GetThemeIdsByModelType(pModelType);
            CurrentThemeDict.Values.ForEach(pT =>
            {
                if (themeIds.Contains(pT))
                    themeIds.Remove(pT);
            });

            return themeIds[Random.Range(0, themeIds.Count)];
        }

    }

    /// <summary>
    /// Arguments are star count, target score and the callback handed to each star's end event.
    /// </summary>
    public class FansCreateAddStarSignal : Signal<int,int,System.Action<int>> { }
    public class ContestRotateSingal : Signal<bool> { }

    public class FansAddStarControl : GameView
    {
        #region - Inject -
        [Inject]
        public DragGestureSignal dragGestureSignal { get; set; }
        [Inject]
        public FansCreateAddStarSignal crateStarSignal { get; set; }
        #endregion

        #region - Setting -

        [SerializeField]
        GameObject Title_Star;
        [SerializeField]
        GameObject StarTempRoot;
        /// <summary>
        /// Five spawn slots, 150 apart along X at Y -5. The slot index is what GetRandomIndex
        /// returns.
        /// </summary>
        Vector3[] mStatusValueObjsPos = { new Vector3(-300, -5), new Vector3(-150, -5), new Vector3(0, -5), new Vector3(150, -5), new Vector3(300, -5) }; 
        System.Action<int> AddScore;
        List<GameMoveStar> mListStars = new List<GameMoveStar>();
        int NeedAddStatusValue = 0;
        Camera renderCamera;
        bool IsPlayStar;
        #endregion


        #region - Unity Func -

        protected override void Start()
        {
            mListStars = new List<GameMoveStar>();
            // This camera is used for the pointer hit test in OnSceneDrag.
            renderCamera = GetComponentInParent<Canvas>().worldCamera;
            base.Start();
        }
        protected override void AddListeners()
        {
            // Forces finger input on while listening. RemoveListeners turns it back off.
            TallenorMainController.FingerControl.ForceEnable = true;
            crateStarSignal.AddListener(CreateStar);
            dragGestureSignal.AddListener(OnSceneDrag);
            base.AddListeners();
        }
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            crateStarSignal.RemoveListener(CreateStar);
            dragGestureSignal.RemoveListener(OnSceneDrag);
            TallenorMainController.FingerControl.ForceEnable = false;
        }

        #endregion

        #region - Func -

        void CreateStar(int starCount, int targetScore, System.Action<int> onAddScore)
        {
            // A request that arrives while stars are still spawning is dropped, and its callback
            // is not stored.
            if (IsPlayStar) { return; }
            AddScore = onAddScore;
            StartCoroutine(StartPlayStar(starCount, targetScore));
        }

        /// <summary>
        /// Picks a random slot that no star still in mListStars holds. Stars leave the list through
        /// RemoveStar when they start moving.
        /// </summary>
        int GetRandomIndex()
        {
            List<int> freeIndexes = new List<int>() { 0, 1, 2, 3, 4 };
            foreach(var star in mListStars)
            {
                if (freeIndexes.Contains(star.KeyIndex))
                {
                    freeIndexes.Remove(star.KeyIndex);
                }
            }
            int freeCount = freeIndexes.Count;
            // With all five slots taken, any slot may be reused.
            if (freeCount == 0) { return CCRandom.Range(0,5);  }
            return freeIndexes[Random.Range(0, freeCount)];
        }

        IEnumerator StartPlayStar(int starCount , int targetScore)
        {
            // The request's own target; a zero or negative one ends the coroutine before anything
            // spawns.
            NeedAddStatusValue = targetScore;
            // A zero or negative target ends the coroutine before anything spawns. The star count
            // must be positive, since it divides below.
            if (NeedAddStatusValue <= 0) { yield break; }
            IsPlayStar = true;
            
            // Integer division leaves the remainder to the last star. For example, 3 stars for 10
            // give 3, 3 and then 4.
            int starValue = targetScore / starCount;

            while(starCount > 0)
            {
                //累計星星實際生成的數值 丟給最後一顆星球
                if(starCount == 1) { starValue = targetScore; }
                starCount--;
                CreatDropStar(starValue);
                targetScore -= starValue;
                // IsPlayStar stays true until the last star has spawned, 0.4s after the one before
                // it.
                yield return new WaitForSeconds(0.4f);
            }
            IsPlayStar = false;
        }

        protected void CreatDropStar(int starValue)
        {
            int index = GetRandomIndex();
            Vector3 spawnPos = mStatusValueObjsPos[index];
            // Jitters X by up to 20 either way so stars in the same slot do not stack exactly.
            float randomPosX = Random.Range(-20f, 20f);
            spawnPos = spawnPos + new Vector3(randomPosX, 0, 0);
            GameObject starObject = ZenmeNia.TallenorLoad.Instantiate("UIPrefabs/FansAddStar", StarTempRoot.transform, TallenorLoad.TransStayOption.Non);
            starObject.SetActive(true);
            starObject.transform.localScale = Vector3.one;
            starObject.transform.localPosition = spawnPos;
            starObject.transform.SetAsLastSibling();
            GameMoveStar moveStar = starObject.GetComponentInChildren<GameMoveStar>();
            // Each star gets its spawn point, the title star as target, its value and its slot. It
            // captures the AddScore callback of the request that created it.
            moveStar.init(spawnPos, Title_Star.transform, starValue , index);
            moveStar.StartMoveEvent = RemoveStar;
            moveStar.EndMoveEvent = AddScore;
            mListStars.Add(moveStar);
        }

        /// <summary>
        /// Called through a star's StartMoveEvent to free its slot. A star not in the list is
        /// ignored.
        /// </summary>
        public void RemoveStar(GameMoveStar pStar)
        {
            if (mListStars.Contains(pStar))
            {
                mListStars.Remove(pStar);
            }
        }

        #endregion

        #region - Event -
        private void OnSceneDrag(DragGesture pDragGesture)
        {
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                case ContinuousGesturePhase.Updated:
                    // While a drag starts or updates, every star under the current mouse position
                    // is sent straight to its end.
                    List<GameMoveStar> hitStars = CCCollider.GetComponents<GameMoveStar>(renderCamera, Input.mousePosition);
                    foreach(var star in hitStars)
                    {
                        star.MoveToEnd();
                    }
                    break;
                // Releasing the drag does nothing.
                case ContinuousGesturePhase.Ended:
                    break;
            }
        } 

        #endregion

    }
}
