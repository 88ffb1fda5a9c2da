/*
 * Loads or creates the saved game-logic state and builds seven units that all share it through
 * their owner. Init runs InitConfig on every unit. Only for a new save does it then run InitState
 * and save once. Finally it runs ValidateInit on every unit. Units reach the state through
 * Owner.GLDStateModel rather than holding their own copy. The state model stores itself whole
 * under one storage key.
 */
using System.Collections.Generic;
using ZenmeNia;

namespace Game
{
    // The game-logic data: owns the units that hold the rules of the game's progress, and their saved state.
    public class GameGLDControl
    {
        [Inject]
        public TallenorGlobalRecordModel globalRecordModel { get; set; }

        [Inject]
        public TallenorStoreControl storeControl { get; set; }

        public GameGLDStateModel GLDStateModel { get; private set; }

        public GameGLDSceneUnit SceneUnit { get; private set; }
        public GameGLDStateUnit StateUnit { get; private set; }
        public GameGLDClientUnit ClientUnit { get; private set; }
        public GameGLDRoleProfileUnit RoleProfileUnit { get; private set; }
        public GameGLDTimerUnit TimerUnit { get; private set; }
        public GameGLDMiniGameUnit MiniGameUnit { get; private set; }
        public GameGLDContestUnit ContestUnit { get; private set; }

        // Builds the units and loads the saved state: configs first (the scene unit's before the state unit's), a
        // new save's initial state, then the checks that copy the loaded state.
        public void Init()
        {
            // A null result is treated as no save, and a fresh model with empty collections
            // replaces it.
            GLDStateModel = GameGLDStateModel.Load();
            bool newSave = GLDStateModel == null;
            if (newSave)
            {
                GLDStateModel = new GameGLDStateModel();
            }

            // GLDStateModel is set before any unit is built, so unit hooks can read it.
            SceneUnit = new GameGLDSceneUnit(this);
            StateUnit = new GameGLDStateUnit(this);
            ClientUnit = new GameGLDClientUnit(this);
            RoleProfileUnit = new GameGLDRoleProfileUnit(this);
            TimerUnit = new GameGLDTimerUnit(this);
            MiniGameUnit = new GameGLDMiniGameUnit(this);
            ContestUnit = new GameGLDContestUnit(this);
            // InitState and ValidateInit also run in this list's order.
            List<GameGLDControlUnitBase> units = new List<GameGLDControlUnitBase> { SceneUnit, StateUnit, ClientUnit, RoleProfileUnit, TimerUnit, MiniGameUnit, ContestUnit };

            units.ForEach(unit => unit.InitConfig());
            if (newSave)
            {
                units.ForEach(unit => unit.InitState());
                // The new save's initial state is saved once, so the next launch loads it instead
                // of starting over.
                GLDStateModel.SaveState();
            }
            // Runs for both loaded and new saves, after every InitConfig.
            units.ForEach(unit => unit.ValidateInit());
        }
    }

    /// <summary>
    /// The base of every unit; its three hooks do nothing unless a unit overrides them.
    /// </summary>
    public class GameGLDControlUnitBase
    {
        public GameGLDControlUnitBase(GameGLDControl owner)
        {
            Owner = owner;
        }

        public GameGLDControl Owner { get; private set; }

        protected GameGLDStateModel GLDStateModel
        {
            // Read through the owner on each access, so units see whatever model Init set.
            get { return Owner.GLDStateModel; }
        }

        public virtual void InitConfig()
        {
        }

        public virtual void InitState()
        {
        }

        public virtual void ValidateInit()
        {
        }
    }

    // The saved state of the game-logic data.
    public class GameGLDStateModel
    {
        /// <summary>
        /// Load and SaveState share this key; with a different key, state saved under the old one
        /// would no longer be loaded.
        /// </summary>
        private const string SaveKey = "GameGLDStateModel";

        /// <summary>
        /// Bit flags, so several scene types can be marked complete at once.
        /// </summary>
        public GameGLDStylingSceneType StylingSceneCompleteFlags;
        public GameGLDFirstFlowState FirstFlowStateFlags;
        public Dictionary<string, GameGLDStylingStateRecordData> StylingStateDic = new Dictionary<string, GameGLDStylingStateRecordData>();
        public Dictionary<string, bool> ContestPlaceChanceStateDic = new Dictionary<string, bool>();
        public List<string> NewRewardDressItems = new List<string>();
        public List<string> NewRewardDressSceneIds = new List<string>();
        public int MainRoleCurrency;
        /// <summary>
        /// Null for a new save; readers treat null or empty ids as no prop held.
        /// </summary>
        public GameGLDRolePropData CurrPropData;
        public bool ClientNewFlag;
        // Timer id -> the time its target is reached, in ticks.
        public Dictionary<string, long> TimerTargets = new Dictionary<string, long>();
        // Mini-game type -> how many the player has finished.
        public Dictionary<string, int> MiniGameFinishCounts = new Dictionary<string, int>();
        /// <summary>
        /// A new profile starts at the last place, TotalRoleCount.
        /// </summary>
        public GameGLDMainRoleProfile MainRoleProfile = new GameGLDMainRoleProfile();

        public static GameGLDStateModel Load()
        {
            return TallenorStorage.Load<GameGLDStateModel>(SaveKey);
        }

        public void SaveState()
        {
            TallenorStorage.Save(SaveKey, this);
        }
    }

    public class GameGLDStylingSceneConfigData
    {
        /// <summary>
        /// The scene type is fixed here; the linked state type and scene ids are set after
        /// construction.
        /// </summary>
        public GameGLDStylingSceneConfigData(GameGLDStylingSceneType sceneType)
        {
            SceneType = sceneType;
        }

        public GameGLDStylingSceneType SceneType { get; private set; }
        public GameGLDStylingStateType LinkedStateType { get; set; }
        public TallenorSceneID[] ContainSceneIds { get; set; }
    }
}
