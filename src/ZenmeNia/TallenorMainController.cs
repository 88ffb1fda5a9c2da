using System;
using System.Collections.Generic;
using Game;
using strange.extensions.context.impl;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace ZenmeNia
{
    // The class the first scene starts: it makes the root context, loads the saved state and enters the map; from then
    // on it enters scenes, shows popups, switches touch and holds the UI canvas.
    public class TallenorMainController : ContextView
    {
        private static readonly Dictionary<TallenorSceneID, Type> s_SceneModules = new Dictionary<TallenorSceneID, Type>
        {
            { TallenorSceneID.NailSalon, typeof(NailSceneModule) },
            { TallenorSceneID.MakeupEyes, typeof(MakeupSceneModule<GameMakeupEyesData>) },
            { TallenorSceneID.MakeupFace, typeof(MakeupSceneModule<GameMakeupFaceData>) },
            { TallenorSceneID.Contest, typeof(ContestSceneModule) },
            { TallenorSceneID.PersonalStylist, typeof(PersonalSceneModule) },

            { TallenorSceneID.Hairsalon, typeof(HairSceneModule) }
        };

        public static TallenorMainController Instance { get; private set; }

        public static GameObject Canvas_UI { get; private set; }

        // The camera that shows the UI: one unit a pixel, the screen's centre at the origin.
        public static Camera UICamera { get; private set; }

        // The scene-switch transition while it plays; scenes switch at once here, so it stays empty.
        public static GameObject sceneSwitchControl;

        public static TallenorPluginManager PluginManager { get; private set; }

        public static TallenorAdsControl AdsControl { get; private set; }

        // The touch gestures that the scenes listen to.
        public static GameTouchControl FingerControl { get; private set; }

        private EventSystem m_EventSystem;
        private TallenorSceneModuleBase m_SceneModule;
        private TallenorGlobalRecordModel m_GlobalRecordModel;

        // The popups' manager.
        public IModalityManager popManager
        {
            get { return TallenorRoot.GetInstance<IModalityManager>(); }
        }

        public bool TouchEnable
        {
            get { return m_EventSystem.enabled; }
            set { m_EventSystem.enabled = value; }
        }

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            m_EventSystem = gameObject.AddComponent<EventSystem>();
            Canvas_UI = new GameObject("Canvas_UI", typeof(Canvas), typeof(CanvasGroup));
            Canvas_UI.transform.SetParent(transform);
            UICamera = new GameObject("UICamera").AddComponent<Camera>();
            UICamera.transform.SetParent(transform);
            UICamera.orthographic = true;
            UICamera.orthographicSize = Screen.height / 2f;
            PluginManager = new TallenorPluginManager();

            context = new TallenorRoot(this).Start();
            TallenorRoot.GetInstance<GameGLDControl>().Init();
            AdsControl = TallenorRoot.GetInstance<TallenorAdsControl>();
            AdsControl.Init();
            m_GlobalRecordModel = TallenorRoot.GetInstance<TallenorGlobalRecordModel>();
            m_GlobalRecordModel.StartSession();

            // The touch gestures that the scenes listen to.
            GameTouchControl touchControl = gameObject.AddComponent<GameTouchControl>();
            touchControl.EnabledGesture<TapGesture>(TallenorGestureType.Tap, TallenorRoot.GetInstance<TapGestureSignal>().Dispatch);
            touchControl.EnabledGesture<DragGesture>(TallenorGestureType.Drag, TallenorRoot.GetInstance<DragGestureSignal>().Dispatch);
            touchControl.EnabledGesture<DragGesture>(TallenorGestureType.TwoFingerDrag, TallenorRoot.GetInstance<TwoFingerDragGestureSignal>().Dispatch);
            gameObject.AddComponent<FingerDownDetector>().OnFingerDown += TallenorRoot.GetInstance<DownEventSignal>().Dispatch;
            gameObject.AddComponent<FingerUpDetector>().OnFingerUp += TallenorRoot.GetInstance<UpEventSignal>().Dispatch;
            FingerControl = touchControl;
        }

        private void Start()
        {
            EnterScene(TallenorSceneID.Map);
        }

        private void Update()
        {
            m_GlobalRecordModel.AddPlayTime(Time.deltaTime);
        }

        private void OnApplicationQuit()
        {
            m_GlobalRecordModel.Save();
        }

        // Leaves the running scene for another: its module's signals and data are swapped and its view is loaded.
        public static void EnterScene(TallenorSceneID sceneId)
        {
            GameGlobalData globalData = TallenorRoot.GetInstance<GameGlobalData>();
            globalData.FrontSceneID = globalData.CurSceneID;
            globalData.CurSceneID = sceneId;

            if (Instance.m_SceneModule != null)
            {
                Instance.m_SceneModule.Clean();
            }
            Type moduleType;
            Instance.m_SceneModule = s_SceneModules.TryGetValue(sceneId, out moduleType) ? (TallenorSceneModuleBase)Activator.CreateInstance(moduleType) : null;
            if (Instance.m_SceneModule != null)
            {
                Instance.m_SceneModule.Init();
            }

            Debug.Log("Enter scene " + sceneId);
            SceneManager.LoadScene(sceneId.ToString());
        }

        // Stops the game's time (tweens and timed waits) until ResumeGame; touch goes on.
        public void PauseGame()
        {
            Time.timeScale = 0f;
        }

        public void ResumeGame()
        {
            Time.timeScale = 1f;
        }

        // Opens the popup of that name; once it has closed, TallenorPopupClosedSignal tells its name.
        public static void ShowPopup(string popupName)
        {
            IModalHandle handle = TallenorRoot.GetInstance<IModalityManager>().Add(new AppModalHandle(popupName, IModalMaskType.Masked), true, false);
            handle.CloseCompleteEvent += closed => TallenorRoot.GetInstance<TallenorPopupClosedSignal>().Dispatch(popupName);
        }
    }
}
