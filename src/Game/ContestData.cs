using System.Collections.Generic;
using LitJson;
using strange.extensions.signal.impl;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    public enum ContestThemeModelType
    {
        Capture,
        Catwalk
    }

    public enum ContestThemeId
    {
        FreeStyle,
        SummerTime,
        Fashion,
        FirstDate,
        RedCarpet,
        Prom,
        Street,
        Wedding
    }

    // The contest's steps, in the order the contest scene takes them; Capture and Catwalk are the mini-games.
    public enum ContestStep
    {
        None,
        Theme,
        Ready,
        EffectPack,
        Capture,
        Catwalk,
        Vote,
        Result
    }

    public enum ContestStageStatus
    {
        None,
        Available,
        Cd,
        Locked
    }

    public enum ContestEffectPackType
    {
        None,
        Glam,
        Spotlights,
        Super
    }

    // A mini-game item's rating; None while it is neither tapped nor missed.
    public enum ContestMiniGameEffectType
    {
        None,
        Perfect,
        Cool,
        Good,
        Miss
    }

    // The contest's state that outlives its scene: the stages' themes (saved), the theme and effect pack chosen, the
    // step played, the staging, and the signals between the contest's views.
    public class ContestData
    {
        private const string SaveKey = "KEY_CONTEST_STAGE_SAVE_INFO";

        // The theme catalogue: four photo-shoot and four catwalk themes.
        private static readonly List<ContestThemeInfo> s_Themes = new List<ContestThemeInfo>
        {
            Theme(ContestThemeModelType.Capture, ContestThemeId.FreeStyle, "Free Style"),
            Theme(ContestThemeModelType.Capture, ContestThemeId.SummerTime, "Summer Time"),
            Theme(ContestThemeModelType.Capture, ContestThemeId.Fashion, "Fashion Week"),
            Theme(ContestThemeModelType.Capture, ContestThemeId.FirstDate, "First Date"),
            Theme(ContestThemeModelType.Catwalk, ContestThemeId.RedCarpet, "Red Carpet"),
            Theme(ContestThemeModelType.Catwalk, ContestThemeId.Prom, "Prom Night"),
            Theme(ContestThemeModelType.Catwalk, ContestThemeId.Street, "Street Style"),
            Theme(ContestThemeModelType.Catwalk, ContestThemeId.Wedding, "Wedding")
        };

        private ContestSaveData m_SaveData;

        public ContestData()
        {
            Instance = this;
            InReady = false;
        }

        public static ContestData Instance { get; private set; }

        // A contest was just finished: the map plays its fireworks once on the way back.
        public static bool IsFinish { get; set; }

        // A contest is being prepared: the styling scenes lead back to it.
        public static bool InReady { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public GameGLDControl gldControl { get; set; }

        public Signal signalSelectTheme = new Signal();
        public Signal<int> signalSelectEffectPack = new Signal<int>();
        public Signal signalSceneLoadFinish = new Signal();
        public Signal<ContestMiniGameEffectType> signalMiniGameEffect = new Signal<ContestMiniGameEffectType>();
        public Signal signalRolePlayLoser = new Signal();
        public Signal signalCatwalkMiniGameFinish = new Signal();

        public ContestThemeInfo CurThemeInfo { get; set; }
        public GameGLDContestType CurGldType { get; set; }
        public ContestEffectPackType CurEffectPack { get; set; }
        public ContestStep currentStep { get; set; }

        // The contest scene's staging of the roles.
        public ContestRoleControl RoleControl { get; set; }

        // The catwalk's spawning of items stops before the catwalk ends.
        public bool isStopCreateMiniBtn { get; set; }

        // The photo shoot's camera drifts between these two.
        public Vector3 CameraFarPos
        {
            get { return new Vector3(0f, 1.5f, 3.6f); }
        }

        public Vector3 CameraNearPos
        {
            get { return new Vector3(0f, 1.4f, 2.8f); }
        }

        // The first contest is a step of the first-time flow: the one after the stylist's advice.
        public bool InFirstGuide
        {
            get { return gldControl.SceneUnit.IsBetweenFlowState(GameGLDFirstFlowState.Advice, GameGLDFirstFlowState.Contest_SecondTime); }
        }

        public bool IsSelectCapture
        {
            get { return CurThemeInfo != null && CurThemeInfo.ModelType == ContestThemeModelType.Capture; }
        }

        // The stages' themes, as last saved.
        public ContestSaveData contestSaveData
        {
            get
            {
                if (m_SaveData == null)
                {
                    string json = recordStateModel.GetString(SaveKey);
                    m_SaveData = string.IsNullOrEmpty(json) ? new ContestSaveData() : JsonMapper.ToObject<ContestSaveData>(json);
                }
                return m_SaveData;
            }
        }

        // The category the stages are rolled from: the first contest mixes both model types, later ones take turns.
        public GameGLDContestCategoryType CurCategoryType
        {
            get { return (GameGLDContestCategoryType)(1 + gldControl.MiniGameUnit.GetMiniGameFinishCount(GameGLDMiniGameType.Contest) % 3); }
        }

        public ContestThemeInfo GetThemeInfoById(ContestThemeId themeId)
        {
            return s_Themes.Find(theme => theme.themeId == themeId);
        }

        // Where a mini-game item rises to, on the mini-game's view: anywhere across the screen, between the middle and the
        // upper quarter. The flag, false from both mini-games, changes nothing here.
        public Vector3 getCaptureRandomPostion(bool pFlag)
        {
            return new Vector3(Random.Range(-550, 551), Random.Range(0, 201), 0f);
        }

        // A new list each call: the roll takes the themes already given out of it.
        public List<ContestThemeId> GetThemeIdsByModelType(ContestThemeModelType modelType)
        {
            return s_Themes.FindAll(theme => theme.ModelType == modelType).ConvertAll(theme => theme.themeId);
        }

        // The timer that keeps a stage closed after it is played; the Free stage has none.
        public GameGLDTimerID GetTimerIdByGldType(GameGLDContestType gldType)
        {
            switch (gldType)
            {
                case GameGLDContestType.NormalOne:
                    return GameGLDTimerID.ContestNormalOne;
                case GameGLDContestType.NormalTwo:
                    return GameGLDTimerID.ContestNormalTwo;
                case GameGLDContestType.Vip:
                    return GameGLDTimerID.ContestVip;
                default:
                    return GameGLDTimerID.None;
            }
        }

        private static ContestThemeInfo Theme(ContestThemeModelType modelType, ContestThemeId themeId, string title)
        {
            return new ContestThemeInfo
            {
                ModelType = modelType,
                themeId = themeId,
                titleName = title,
                flurryName = themeId.ToString(),
                previewImgPath = "Contest/Preview_" + themeId
            };
        }
    }
}
