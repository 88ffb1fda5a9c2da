/*
 * Tracks a styling game's progress through its styling scenes, first-time flow and bonus state,
 * and persists it through GLDStateModel. GameGLDSceneUnit builds a fixed map from each styling
 * scene type to its linked styling state and concrete scene ids, keeps completion bit flags for
 * scenes and first-flow steps, and picks a next scene by walking a fixed priority order. Marking a
 * scene complete forwards to GameGLDStateUnit, which records per-state change flags keyed by the
 * state type's name, sums bonus ratios and contest place chances, and keeps in-memory sets of
 * newly rewarded dress items and scene ids mirrored into persisted lists. The owner drives both
 * units: InitConfig builds the configs, and the scene unit's InitConfig must run before the state
 * unit's; InitState wipes progress; the state unit's ValidateInit loads the reward sets before
 * they are used.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ZenmeNia;

namespace Game
{
    // Common config data for selecting scene
    // Scene related state(record, logic)
    public class GameGLDSceneUnit : GameGLDControlUnitBase
    {
        /// <summary>
        /// Built once in InitConfig and only read afterwards; GameGLDStateUnit reads it through
        /// StylingSceneConfigDic to learn which scene types feed each styling state.
        /// </summary>
        private Dictionary<GameGLDStylingSceneType, GameGLDStylingSceneConfigData> m_StylingSceneConfigDic;

        /// <summary>
        /// Order in which unfinished scene types are suggested: Dressup, Makeup, Nail, Hair. A type
        /// listed here but missing from the config map is skipped by the suggestion methods.
        /// </summary>
        private List<GameGLDStylingSceneType> m_StylingScenePriorityQueue;
        
        public GameGLDSceneUnit(GameGLDControl owner)
            : base(owner)
        {
        }

        // *** called in parent ***

        // Init config datas
        public override void InitConfig()
        {
            // Must run before GameGLDStateUnit.InitConfig, because that unit's
            // CollectContainedStylingSceneTypes iterates the map built here.
            InitStylingSceneConfigDatas();        
        }

        // Init state(clear/reset) related datas
        public override void InitState()
        {
            InitFirstFlowState();
        }

        public Dictionary<GameGLDStylingSceneType, GameGLDStylingSceneConfigData> StylingSceneConfigDic
        {
            get
            {
                return m_StylingSceneConfigDic;
            }
        }
        
        // Init scene configs
        private void InitStylingSceneConfigDatas()
        {
            // Rebuilt from scratch on each call, so calling InitConfig again drops any earlier
            // entries instead of failing on duplicate Add keys.
            m_StylingSceneConfigDic = new Dictionary<GameGLDStylingSceneType, GameGLDStylingSceneConfigData>();
            
            // dress-up
            GameGLDStylingSceneConfigData configData = new GameGLDStylingSceneConfigData(GameGLDStylingSceneType.Dressup);
            // LinkedStateType decides which styling state SetStylingSceneCompleted marks as
            // changed, and which state this scene type is grouped under for bonus and scene
            // suggestions.
            configData.LinkedStateType = GameGLDStylingStateType.Dressup;
            configData.ContainSceneIds = new TallenorSceneID[]
            {
                TallenorSceneID.DressupCasual,
                TallenorSceneID.DressupDesigner,
                TallenorSceneID.DressupDesigner2,
                TallenorSceneID.DressupParty,
                TallenorSceneID.DressupSummer,
                TallenorSceneID.DressupUrban
            };
            m_StylingSceneConfigDic.Add(configData.SceneType, configData);

            // makeup
            configData = new GameGLDStylingSceneConfigData(GameGLDStylingSceneType.Makeup);
            configData.LinkedStateType = GameGLDStylingStateType.Makeup;
            configData.ContainSceneIds = new TallenorSceneID[] 
            {
                TallenorSceneID.MakeupEyes,
                TallenorSceneID.MakeupFace
            };
            m_StylingSceneConfigDic.Add(configData.SceneType, configData);

            // hair
            configData = new GameGLDStylingSceneConfigData(GameGLDStylingSceneType.Hair);
            configData.LinkedStateType = GameGLDStylingStateType.HairStyle;
            configData.ContainSceneIds = new TallenorSceneID[] 
            {
                TallenorSceneID.Hairsalon
            };
            m_StylingSceneConfigDic.Add(configData.SceneType, configData);

            // nail
            configData = new GameGLDStylingSceneConfigData(GameGLDStylingSceneType.Nail);
            // Nail links to the Makeup state, as Makeup does, and the state unit has no separate
            // nail state. Completing either scene therefore marks the same Makeup state, and a
            // Makeup suggestion draws from MakeupEyes, MakeupFace and NailSalon together.
            configData.LinkedStateType = GameGLDStylingStateType.Makeup;
            configData.ContainSceneIds = new TallenorSceneID[] 
            {
                TallenorSceneID.NailSalon
            };
            m_StylingSceneConfigDic.Add(configData.SceneType, configData);

            // init scene switch queue
            m_StylingScenePriorityQueue = new List<GameGLDStylingSceneType>()
            {
                GameGLDStylingSceneType.Dressup,
                GameGLDStylingSceneType.Makeup,
                GameGLDStylingSceneType.Nail,
                GameGLDStylingSceneType.Hair
            };
        }

        // Is the styling scene completed
        public bool IsStylingSceneCompleted(GameGLDStylingSceneType stylingSceneType)
        {
            // Bit test on the persisted flags: true when any bit of the argument is set. If a
            // combined value such as Dressup|Makeup is passed, the result is true as soon as
            // either one is complete.
            return ((GLDStateModel.StylingSceneCompleteFlags & stylingSceneType) == GameGLDStylingSceneType.None) ? false : true;
        }
        
        // Set/Save the styling scene completed 
        public void SetStylingSceneCompleted(GameGLDStylingSceneType stylingSceneType, bool saveToDB = true, bool updateStylingState = true)
        {
            // Early return makes repeat calls cheap and side-effect free: the client new flag, the
            // styling state update and the save happen only on the first completion.
            if (IsStylingSceneCompleted(stylingSceneType))
            {
                return;
            }

            // Only sets this scene's bit; other completed scenes stay set until
            // ClearStylingSceneCompleteFlags.
            GLDStateModel.StylingSceneCompleteFlags |= stylingSceneType;
            
            // update corresponding styling state
            if (updateStylingState)
            {
                // Cancel new changed new flag
                Owner.ClientUnit.CancelClientNewFlag(false);
                
                // The state update passes saveToDB false, so within this method the only save is
                // the one at the end, controlled by this method's own saveToDB argument.
                GameGLDStylingSceneConfigData configData = m_StylingSceneConfigDic.GetValue(stylingSceneType);
                if (configData != null)
                {
                    Owner.StateUnit.UpdateStylingState(configData.LinkedStateType, string.Empty, false);
                }
            }

            if (saveToDB)
            {
                // Callers that complete several scenes in a row can pass saveToDB false and save
                // once themselves.
                GLDStateModel.SaveState();
            }
        }

        // Clear the styling scene complete state
        public void ClearStylingSceneCompleteFlags(bool saveToDB = true)
        {
            // Resets scene completion only; first-flow flags are untouched.
            GLDStateModel.StylingSceneCompleteFlags = GameGLDStylingSceneType.None;

            // Also wipes every styling state record, so earned styling bonuses are lost along with
            // scene completion. That call saves by itself when saveToDB is true, and the save
            // below runs as well.
            Owner.StateUnit.ClearAllStylingStateChangeFlags(saveToDB);

            if (saveToDB)
            {
                GLDStateModel.SaveState();
            }
        }

        // Has the one styling scene completed at least
        public bool HasCompletedStylingScene
        {
            get
            {
                // Masking with All ignores any bits outside the defined scene set, so only real
                // scene completions count.
                return ((GLDStateModel.StylingSceneCompleteFlags & GameGLDStylingSceneType.All) == GameGLDStylingSceneType.None) ? false : true;

            }
        }

        // Have all styling scenes been completed 
        public bool IsAllStylingSceneCompleted
        {
            get
            {
                // All bits of All must be set; with one scene left unfinished this stays false.
                return (GLDStateModel.StylingSceneCompleteFlags & GameGLDStylingSceneType.All) == GameGLDStylingSceneType.All;
            }
        }

        public bool IsAllStylingSceneWithoutHairCompleted
        {
            get
            {
                // Exact equality: true only when the masked flags are exactly All_WithoutHair.
                // Once any further bit inside All is also set, it becomes false.
                return (GLDStateModel.StylingSceneCompleteFlags & GameGLDStylingSceneType.All) == GameGLDStylingSceneType.All_WithoutHair;
            }            
        }

        public bool IsOnlyStylingSceneCompleted(GameGLDStylingSceneType stylingSceneType)
        {
            // Exact match, not a subset test. With only Dressup done,
            // IsOnlyStylingSceneCompleted(Dressup) is true; once Makeup is also done it returns
            // false for either type.
            return (GLDStateModel.StylingSceneCompleteFlags & GameGLDStylingSceneType.All) == stylingSceneType;
        }

        // Get the scene id suggested for given styling scene type
        public TallenorSceneID GetSuggestedSceneId(GameGLDStylingSceneType nextSceneType)
        {
            // A type with no config, such as None, or an empty random pick, falls through to
            // Contest. A caller asking for the next scene after everything is finished therefore
            // gets Contest.
            GameGLDStylingSceneConfigData nextSceneConfigData = m_StylingSceneConfigDic.GetValue(nextSceneType);
            if (nextSceneConfigData != null)
            {
                // Picks one concrete scene at random from the type's list, so repeated calls for
                // Dressup can return any of its six dress-up scenes.
                TallenorSceneID suggestedSceneId = ZenmeNia.TallenorData.GetRandomItem(nextSceneConfigData.ContainSceneIds);
                if (suggestedSceneId != TallenorSceneID.None)
                {
                    return suggestedSceneId;
                }                
            }
            
            // Config exception, but return a scene id for error tolerent
            return TallenorSceneID.Contest;
        }

        /// <summary>
        /// Returns the config's own array rather than a copy, so callers must not modify it.
        /// Returns null for a type without config, and GetStylingSuggestedSceneID skips such nulls.
        /// </summary>
        public TallenorSceneID[] GetAllContainedSceneIds(GameGLDStylingSceneType stylingSceneType)
        {
            GameGLDStylingSceneConfigData sceneConfigData = m_StylingSceneConfigDic.GetValue(stylingSceneType);
            if (sceneConfigData == null)
            {
                return null;
            }

            return sceneConfigData.ContainSceneIds;
        }

        // get suggested scene type given next one
        private GameGLDStylingSceneType GetSuggestedNextSceneType(GameGLDStylingSceneType currSceneType)
        {
            // Stays None when every other queued type is completed or unconfigured.
            GameGLDStylingSceneType nextSceneType = GameGLDStylingSceneType.None;   

            // Example: current Makeup, with Dressup completed. Dressup is skipped as completed,
            // Makeup as current, and Nail is returned. If Nail and Hair were also done, the result
            // would be None.
            for (int i = 0; i < m_StylingScenePriorityQueue.Count; i++)
            {
                GameGLDStylingSceneType sceneType = m_StylingScenePriorityQueue[i];
                if (sceneType == currSceneType)
                {
                    continue;
                }

                if (IsStylingSceneCompleted(sceneType))
                {
                    continue;
                }
                
                if (m_StylingSceneConfigDic.ContainsKey(sceneType))
                {
                    nextSceneType = sceneType;
                    break;
                }
            }
            
            Debug.LogErrorFormat("{0}->GetSuggestedNextSceneType: curr [{1}] -> next [{2}], (total [{3}])", GetType().Name, currSceneType, nextSceneType, GLDStateModel.StylingSceneCompleteFlags);
                        
            return nextSceneType;
        }

        // get suggested scene type given next one
        public TallenorSceneID GetSuggestedNextSceneId(GameGLDStylingSceneType currSceneType)
        {
            // A None result falls through to GetSuggestedSceneId's Contest fallback.
            GameGLDStylingSceneType sceneType = GetSuggestedNextSceneType(currSceneType);
            return GetSuggestedSceneId(sceneType);
        }
        
        private GameGLDStylingSceneType GetSuggestedFirstSceneType(int startIndex, int count)
        {            
            // endIndex is clamped to the queue size before startIndex is raised to zero. For
            // startIndex -1 and count 2, endIndex is 1, so only index 0 is examined.
            int endIndex = Mathf.Min(startIndex + count, m_StylingScenePriorityQueue.Count);
            if (startIndex < 0)
            {
                startIndex = 0;
            }

            // Returns the first queued type in the window that is unfinished and configured,
            // otherwise None. Unlike the next-type search, it does not skip a current scene.
            for (int i = startIndex; i < endIndex; i++)
            {
                GameGLDStylingSceneType sceneType = m_StylingScenePriorityQueue[i];
                if (IsStylingSceneCompleted(sceneType))
                {
                    continue;
                }

                if (!m_StylingSceneConfigDic.ContainsKey(sceneType))
                {
                    continue;
                }

                return sceneType;
            }

            return GameGLDStylingSceneType.None;
        }

        // Init first flow state
        private void InitFirstFlowState()
        {
            // Clears first-flow progress only. globalRecordModel.FirstTimeFlowOver, once set, is
            // not reset here.
            GLDStateModel.FirstFlowStateFlags = GameGLDFirstFlowState.None;           
        }
        
        // Have all first flow states been completed 
        public bool IsFirstFlowOver
        {
            get
            {
                 // All first-flow bits must be set; set bits outside All do not affect the result.
                 return (GLDStateModel.FirstFlowStateFlags & GameGLDFirstFlowState.All) == GameGLDFirstFlowState.All;
            }
        }

        public bool IsFirstFlowStateCompleted(GameGLDFirstFlowState state)
        {
            // Any-bit test, like IsStylingSceneCompleted.
            return ((GLDStateModel.FirstFlowStateFlags & state) == GameGLDFirstFlowState.None) ? false : true;
        }

        public bool IsBetweenFlowState(GameGLDFirstFlowState fromState, GameGLDFirstFlowState toState)
        {
            // True when, of the two states' bits, exactly fromState's are set. Example: with
            // fromState completed and toState not, the result is true; once toState also
            // completes, the result is false. If fromState and toState share bits, those bits must
            // be set.
            return (GLDStateModel.FirstFlowStateFlags & (fromState | toState)) == fromState;
        }

        // Set/Save the first flow state completed
        public void SetFirstFlowStateCompleted(GameGLDFirstFlowState state, bool saveToDB = true)
        {
            // Skips repeated completion so the global flag and the save are not redone.
            if (IsFirstFlowStateCompleted(state))
            {
                return;
            }

            GLDStateModel.FirstFlowStateFlags |= state;

            // The global flow-over flag is raised by whichever step completes the set. Unlike
            // SetAllFirstFlowStateCompleted, this path does not start the special delivery timer
            // or grant currency.
            if (IsFirstFlowOver)
            {
                Owner.globalRecordModel.FirstTimeFlowOver = true;
            }

            if(saveToDB)
            {
                GLDStateModel.SaveState();
            }
        }

        // Set/Save all first flow state completed 
        public void SetAllFirstFlowStateCompleted()
        {
            // Guards the one-time side effects below: once all flags are set, the timer start,
            // currency grant and notification registration are not repeated.
            if (IsFirstFlowOver)
            {
                return;
            }

            // Overwrites the flags with All rather than OR-ing them in, so any bit outside All is
            // dropped.
            GLDStateModel.FirstFlowStateFlags = GameGLDFirstFlowState.All;
            Owner.globalRecordModel.FirstTimeFlowOver = true;
            
            // !! Start the timer for special delivery
            ITallenorTimerData specialDeliveryTimer = Owner.TimerUnit.GetTimerData(GameGLDTimerID.SpecialDelivery);
            // Starts the timer only if it is not already running, so an existing countdown is not
            // restarted.
            if(specialDeliveryTimer.IsTiming == false)
            {
                Owner.TimerUnit.StartTimer(GameGLDTimerID.SpecialDelivery);
            }
            
            // start DM_139
            // Auto gift coins when the first flow over
            Owner.RoleProfileUnit.IncreaseMainRoleCurrency(1000);
            ZenmeNia.TallenorMainController.PluginManager.RegisterNotifications();
            // end DM_139
            
            GLDStateModel.SaveState();
        }

        /// <summary>
        /// Full-version owners get special delivery as soon as the first flow is over. Everyone
        /// else needs the timer both running and at its target, so an unstarted timer means
        /// unavailable.
        /// </summary>
        public bool IsSpecialDeliveryAvailable
        {
            get
            {
                //Purchased Full Version => Enable Always
                if(Owner.storeControl.IsPurchased(TallenorStoreID.FullVersion) && IsFirstFlowOver)
                    return true;
                
                ITallenorTimerData specialDeliveryTimer = Owner.TimerUnit.GetTimerData(GameGLDTimerID.SpecialDelivery);           
                
                return specialDeliveryTimer.IsTiming && specialDeliveryTimer.IsTargetReached;               
            }
        }
        
        
    }

    /// <summary>
    /// Static per-styling-state settings: the bonus ratio the state adds, the scene types grouped
    /// under it, and the predicate deciding whether a new state info counts as a change.
    /// </summary>
    public class GameGLDStylingStateConfigData
    {
        public GameGLDStylingStateConfigData(GameGLDStylingStateType stateType)
        {
            StateType = stateType;
            ContainedSceneTypes = new List<GameGLDStylingSceneType>();
        }

        public GameGLDStylingStateType StateType { get; private set; }
        public float BonusRatio { get; set; }        
        public List<GameGLDStylingSceneType> ContainedSceneTypes { get; private set; }
        /// <summary>
        /// Called with the last and the new state info; returning true marks the record changed.
        /// Every config built in this file uses a predicate that always returns true.
        /// </summary>
        public Func<string, string, bool> CheckChangeFunc { get; set; }

        /// <summary>
        /// Ignores duplicates, so collecting scene types twice leaves the list unchanged.
        /// </summary>
        public void AddContainedSceneType(GameGLDStylingSceneType stylingSceneType)
        {
            if (ContainedSceneTypes.Contains(stylingSceneType))
            {
                return;
            }

            ContainedSceneTypes.Add(stylingSceneType);
        }
    }

    /// <summary>
    /// Persisted per-state record. IsChanged means the bonus is earned, and IsNewChanged means that
    /// earning has not yet been acknowledged.
    /// </summary>
    public class GameGLDStylingStateRecordData
    {
        public GameGLDStylingStateRecordData()
        {
            Reset();
        }

        /// <summary>
        /// Private setters: only Change, CancelChangeFlag, CancelNewChangeFlag and Clone alter
        /// these values.
        /// </summary>
        public bool IsChanged { get; private set; }
        public bool IsNewChanged { get; private set; }
        public string StateInfo { get; private set; }

        private void Reset()
        {
            IsChanged = false;
            IsNewChanged = false;
            StateInfo = string.Empty;
        }
        
        public GameGLDStylingStateRecordData Clone()
        {
            // Object initializer sets the private setters directly, which is allowed because it
            // runs inside the same class. Runs after the constructor's Reset, so the copied values
            // win.
            return new GameGLDStylingStateRecordData {IsChanged = IsChanged, IsNewChanged = IsNewChanged, StateInfo = StateInfo};
        }

        /// <summary>
        /// The first call raises both flags; later calls only replace StateInfo. Acknowledging with
        /// CancelNewChangeFlag and then calling Change again does not make the record new again.
        /// </summary>
        public void Change(string stateInfo)
        {
            if (!IsChanged)
            {
                IsChanged = true;
                IsNewChanged = true;
            }

            StateInfo = stateInfo;
        }

        /// <summary>
        /// Returns the record to its constructed state, including clearing StateInfo; it does
        /// nothing if not changed.
        /// </summary>
        public void CancelChangeFlag()
        {
            if (!IsChanged)
            {
                return;
            }

            Reset();
        }

        /// <summary>
        /// Clears only the new marker; the earned change and its info stay.
        /// </summary>
        public void CancelNewChangeFlag()
        {
            IsNewChanged = false;
        }
    }

    // Common config/state logic about styling scene, main role, contest    
    public class GameGLDStateUnit : GameGLDControlUnitBase
    {
        /// <summary>
        /// Keyed by styling state. Only Dressup, Makeup and HairStyle have entries, so any other
        /// state type is ignored by the lookup-based methods.
        /// </summary>
        private Dictionary<GameGLDStylingStateType, GameGLDStylingStateConfigData> m_StylingStateConfigDataDic;
        private Dictionary<GameGLDContestPlaceChanceType, float> m_PlaceChanceConfigDataDic;
        
        /// <summary>
        /// In-memory sets mirroring GLDStateModel.NewRewardDressItems and NewRewardDressSceneIds.
        /// Every add and remove touches both the set and the list so the two stay in step, and the
        /// set's Add result keeps duplicates out of the persisted list. They stay null until
        /// ValidateInit runs.
        /// </summary>
        private HashSet<string> m_NewRewardDressItemSet;
        private HashSet<string> m_NewRewardDressSceneIdSet;
        
        /// <summary>
        /// Maps dress-up scene ids to the string ids used in the new-reward scene set. A scene
        /// counts as new only if its string here equals a dress scene holder id recorded by
        /// AddNewRewardDressItem.
        /// </summary>
        private Dictionary<TallenorSceneID, string> m_DressSceneIdConfigDic;

        /// <summary>
        /// Cached on first use of RoleDressHolder.
        /// </summary>
        private TallenorRoleDressHolder m_RoleDressHolder;

        public GameGLDStateUnit(GameGLDControl owner)
            : base(owner)
        {
        }

        // *** Called in parent ***

        // Init config datas
        public override void InitConfig()
        {
            InitStylingStateConfigDatas();
            InitContestPlaceChanceConfigDatas();
            // Order matters: InitStylingStateConfigDatas ends by reading the scene unit's config
            // map, which must already be built.
            InitDressStateConfigDatas();
        }

        // Init state(clear/reset) related datas
        public override void InitState()
        {
            InitStylingStateDatas();
            InitContestPlaceChanceStateDatas();            
        }

        // Validate init
        public override void ValidateInit()
        {
            base.ValidateInit();

            // Runs after base validation so the reward sets are built from the persisted lists
            // before any Add, Remove or Is call on rewards.
            InitDressBonusStateSets();
        }

        /// <summary>
        /// Hair style gives the largest ratio. A player with all three states changed sums to 0.1 +
        /// 0.05 + 0.15 = 0.3.
        /// </summary>
        private void InitStylingStateConfigDatas()
        {
            m_StylingStateConfigDataDic = new Dictionary<GameGLDStylingStateType, GameGLDStylingStateConfigData>();

            // dress-up
            GameGLDStylingStateConfigData configData = new GameGLDStylingStateConfigData(GameGLDStylingStateType.Dressup);
            configData.BonusRatio = 0.1f;
            // With this predicate, the first UpdateStylingState for a state always marks it
            // changed, whatever info is passed.
            configData.CheckChangeFunc = CheckStylingStateChangeWithoutInfo;            
            m_StylingStateConfigDataDic.Add(configData.StateType, configData);

            // makeup
            configData = new GameGLDStylingStateConfigData(GameGLDStylingStateType.Makeup);
            configData.BonusRatio = 0.05f;
            configData.CheckChangeFunc = CheckStylingStateChangeWithoutInfo;
            m_StylingStateConfigDataDic.Add(configData.StateType, configData);

            // hair style
            configData = new GameGLDStylingStateConfigData(GameGLDStylingStateType.HairStyle);
            configData.BonusRatio = 0.15f;
            configData.CheckChangeFunc = CheckStylingStateChangeWithoutInfo;
            m_StylingStateConfigDataDic.Add(configData.StateType, configData);

            // Fills each state's ContainedSceneTypes from the scene configs' LinkedStateType.
            // Dressup gets Dressup, Makeup gets Makeup and Nail, and HairStyle gets Hair.
            CollectContainedStylingSceneTypes();
        }

        // Init styling states
        private void InitStylingStateDatas()
        {
            // Clearing the persisted dictionary is how every styling state is reset. The absence
            // of a record reads as not changed everywhere below.
            GLDStateModel.StylingStateDic.Clear();
        }
        
        // Collect all contained styling scene types per state config data
        public void CollectContainedStylingSceneTypes()
        {
            // Scene configs whose linked state has no state config are skipped, so they contribute
            // to no state.
            Owner.SceneUnit.StylingSceneConfigDic.ForEach((sceneType, sceneConfigData) =>
            {
                GameGLDStylingStateConfigData stateConfigData = m_StylingStateConfigDataDic.GetValue(sceneConfigData.LinkedStateType);
                if (stateConfigData == null)
                {
                    return;
                }

                stateConfigData.AddContainedSceneType(sceneType);
            });
        }

        public float GetStylingStateBonusRatio(GameGLDStylingStateType stateType)
        {
            GameGLDStylingStateConfigData stateConfigData = m_StylingStateConfigDataDic.GetValue(stateType);
            if (stateConfigData == null)
            {
                return 0;
            }

            return stateConfigData.BonusRatio;
        }
        
        /// <summary>
        /// With one contained scene type, the pick is delegated to the scene unit, which falls back
        /// to Contest. With several, it pools every contained scene id and picks one at random. For
        /// Makeup that pool is MakeupEyes, MakeupFace and NailSalon.
        /// </summary>
        public TallenorSceneID GetStylingSuggestedSceneID(GameGLDStylingStateType stateType)
        {
            GameGLDStylingStateConfigData stateConfig = m_StylingStateConfigDataDic.GetValue(stateType);
            if(stateConfig == null)
            {
                return TallenorSceneID.None;
            }

            List<GameGLDStylingSceneType> containedSceneTypes = stateConfig.ContainedSceneTypes;
            // An unknown state or one with no grouped scenes yields None rather than the Contest
            // fallback.
            if (containedSceneTypes == null || containedSceneTypes.Count <= 0)
            {
                return TallenorSceneID.None;
            }
            else if (containedSceneTypes.Count == 1)
            {
                return Owner.SceneUnit.GetSuggestedSceneId(containedSceneTypes[0]);
            }

            // Pooling before the random pick weights each concrete scene equally, not each scene
            // type.
            List<TallenorSceneID> sceneIds = new List<TallenorSceneID>();
            containedSceneTypes.ForEach((sceneType)=>
            {
                TallenorSceneID[] containedSceneIds = Owner.SceneUnit.GetAllContainedSceneIds(sceneType);
                if (containedSceneIds != null)
                {
                    sceneIds.AddRange(containedSceneIds);
                }
            });

            return ZenmeNia.TallenorData.GetRandomItem(sceneIds);
        }

        /// <summary>
        /// Ignores both infos, so any update counts as a change.
        /// </summary>
        private bool CheckStylingStateChangeWithoutInfo(string lastStateInfo, string newStateInfo)
        {
            return true;
        }        
        
        /// <summary>
        /// Returns the count of changed states and the sum of their bonus ratios. Example: Dressup
        /// changed and acknowledged, HairStyle newly changed. includeNew true gives (2, 0.25);
        /// includeNew false gives (1, 0.1).
        /// </summary>
        public TabTale.Pair<int, float> GetStylingStateTotalBonusData(bool includeNew)
        {
            TabTale.Pair<int, float> bonusData = new TabTale.Pair<int, float>(0, 0);
            m_StylingStateConfigDataDic.ForEach((stateType, configData) =>
            {
                // Records are keyed by the enum member's name, so renaming a member changes the
                // key and hides records already saved under the old name.
                GameGLDStylingStateRecordData recordData = GLDStateModel.StylingStateDic.GetValue(stateType.ToString());
                if (recordData == null)
                {
                    return;
                }

                if (!recordData.IsChanged)
                {
                    return;
                }
                
                // Lets a caller count only acknowledged bonuses, leaving the newly earned ones
                // out.
                if (!includeNew && recordData.IsNewChanged)
                {
                    return;
                }
                bonusData.First += 1;
                bonusData.Second += configData.BonusRatio;
            });
            return bonusData;
        }

        /// <summary>
        /// Includes newly changed states as well as acknowledged ones, in the config dictionary's
        /// iteration order.
        /// </summary>
        public List<GameGLDStylingStateType> GetChangedStylingStateTypes()
        {
            List<GameGLDStylingStateType> stylingTypes = new List<GameGLDStylingStateType>();
            m_StylingStateConfigDataDic.ForEach((stylingType, configData) =>
            {
                GameGLDStylingStateRecordData recordData = GLDStateModel.StylingStateDic.GetValue(stylingType.ToString());
                if(recordData == null)
                {
                    return;
                }
                
                if (!recordData.IsChanged)
                {
                    return;
                }
                
                stylingTypes.Add(stylingType);
            });

            return stylingTypes;
        }

        // update ending flag
        public void UpdateStylingState(GameGLDStylingStateType stateType, string stateInfo = "", bool saveToDB = true)
        {
            // Only configured states are tracked; other state types are ignored without creating a
            // record.
            GameGLDStylingStateConfigData configData = m_StylingStateConfigDataDic.GetValue(stateType);
            if(configData == null)
            {
                return;
            }

            // A record is created on the first update even if the predicate were to reject the
            // change, so an unchanged record can exist.
            string stateTypeName = stateType.ToString();
            GameGLDStylingStateRecordData recordData = null;
            // If state exist, check again
            if (GLDStateModel.StylingStateDic.ContainsKey(stateTypeName))
            {
                recordData = GLDStateModel.StylingStateDic[stateTypeName];
                // Already changed, skip checking
                if (recordData.IsChanged)
                {
                    // Once changed, further updates are ignored. The first stateInfo is kept, and
                    // the save and the analytics event happen only once per state until the flag
                    // is cleared.
                    return;
                }
            }
            else
            {
                // Create the required state
                recordData = new GameGLDStylingStateRecordData();
                GLDStateModel.StylingStateDic.Add(stateTypeName, recordData);
            }

            // Check if state already changed
            if (configData.CheckChangeFunc(recordData.StateInfo, stateInfo))
            {
                // Marks the record changed and new. HasNewChangedStylingState then reports true
                // until the flag is acknowledged.
                recordData.Change(stateInfo);

                if (saveToDB)
                {
                    GLDStateModel.SaveState();
                }

                GameGlobalData gameData = TallenorRoot.GetInstance<GameGlobalData>();
                string details = string.Empty;
                // In the personal stylist scene, the logged detail is prefixed with that scene's
                // analytics name, for example "<scene>_Makeup"; elsewhere it is just the state
                // name.
                if (gameData.CurSceneID == TallenorSceneID.PersonalStylist)
                {
                    details = string.Format("{0}_{1}", GameGlobalData.GetFlurrySceneName(gameData.CurSceneID), stateType);                    
                }
                else
                {
                    details = string.Format("{0}", stateType);                    
                }

                // Logged only when a state actually becomes changed, after the optional save.
                ZenmeNia.TallenorFlurry.LogEvent("Heart_Bonus_Won", "Scene", details);
            }
        }

        public bool IsStylingStateChanged(GameGLDStylingStateType stateType)
        {
            GameGLDStylingStateRecordData recordData = GLDStateModel.StylingStateDic.GetValue(stateType.ToString());
            if(recordData == null)
            {
                return false;
            }

            return recordData.IsChanged;
        }

        /// <summary>
        /// Saves unconditionally when something was cleared; it does nothing if no changed record
        /// exists.
        /// </summary>
        public void ClearStateChangeFlag(GameGLDStylingStateType stateType)
        {
            GameGLDStylingStateRecordData recordData = GLDStateModel.StylingStateDic.GetValue(stateType.ToString());
            if(recordData == null)
            {
                return;
            }

            if (!recordData.IsChanged)
            {
                return;
            }

            // Resets the whole record, so its info and new marker are also lost.
            recordData.CancelChangeFlag();
            GLDStateModel.SaveState();
        }

        /// <summary>
        /// Drops every record instead of resetting each one, so afterwards no state reads as
        /// changed or new.
        /// </summary>
        public void ClearAllStylingStateChangeFlags(bool saveToDB = true)
        {
            // Just reset the styling states
            InitStylingStateDatas();

            if (saveToDB)
            {
                GLDStateModel.SaveState();
            }
        }       
        
        /// <summary>
        /// A missing record reads as not new.
        /// </summary>
        public bool IsStylingStateNewChanged(GameGLDStylingStateType stateType)
        {
            GameGLDStylingStateRecordData recordData = GLDStateModel.StylingStateDic.GetValue(stateType.ToString());
            if (recordData == null)
            {
                return false;
            }

            return recordData.IsNewChanged;
        }
        
        public void ClearStylingStateNewChangeFlag(GameGLDStylingStateType stateType)
        {
            GameGLDStylingStateRecordData recordData = GLDStateModel.StylingStateDic.GetValue(stateType.ToString());
            if (recordData == null)
            {
                return;
            }

            if (!recordData.IsNewChanged)
            {
                return;
            }

            recordData.CancelNewChangeFlag();
            GLDStateModel.SaveState();
        }

        /// <summary>
        /// Scans every stored record, including ones created without a change; those have
        /// IsNewChanged false and do not count.
        /// </summary>
        public bool HasNewChangedStylingState
        {
            get
            {
                // Returns at the first new record found; order does not matter for a yes or no
                // answer.
                foreach (var recordData in GLDStateModel.StylingStateDic.Values)
                {
                    if (recordData.IsNewChanged)
                    {
                        return true;
                    }
                }

                return false;
            }
        }        
        
        // Init place chance config
        private void InitContestPlaceChanceConfigDatas()
        {
            // Chances that add up when their events have happened; all five together total 0.15 +
            // 0.25 + 0.2 + 0.2 + 0.1 = 0.9.
            m_PlaceChanceConfigDataDic = new Dictionary<GameGLDContestPlaceChanceType, float>();
            m_PlaceChanceConfigDataDic.Add(GameGLDContestPlaceChanceType.ChangeStylingItem, 0.15f);
            m_PlaceChanceConfigDataDic.Add(GameGLDContestPlaceChanceType.UsingRV, 0.25f);
            m_PlaceChanceConfigDataDic.Add(GameGLDContestPlaceChanceType.WinMiniGame, 0.2f);
            m_PlaceChanceConfigDataDic.Add(GameGLDContestPlaceChanceType.UsingIAP, 0.2f);
            m_PlaceChanceConfigDataDic.Add(GameGLDContestPlaceChanceType.UsingSpecialDelivery, 0.1f);
        }

        // Init place chance states
        private void InitContestPlaceChanceStateDatas()
        {
            GLDStateModel.ContestPlaceChanceStateDic.Clear();
        }

        // Update place chance state
        public void UpdateContestPlaceChanceState(GameGLDContestPlaceChanceType chanceType, bool saveToDB = true)
        {
            // Unconfigured chance types are ignored and never stored.
            if (!m_PlaceChanceConfigDataDic.ContainsKey(chanceType))
            {
                return;
            }

            string chanceTypeName = chanceType.ToString();
            // Flags are one-way until cleared: an already-true entry returns early without saving.
            if (GLDStateModel.ContestPlaceChanceStateDic.ContainsKey(chanceTypeName))
            {
                if(GLDStateModel.ContestPlaceChanceStateDic[chanceTypeName])
                {
                    return;
                }
                GLDStateModel.ContestPlaceChanceStateDic[chanceTypeName] = true;
            }
            else
            {
                GLDStateModel.ContestPlaceChanceStateDic.Add(chanceTypeName, true);                
            }

            // Saves only on the transition to true.
            if (saveToDB)
            {
                GLDStateModel.SaveState();
            }            
        }

        public void ClearAllContestPlaceChanceStates(bool saveToDB = true)
        {
            InitContestPlaceChanceStateDatas();

            if (saveToDB)
            {
                GLDStateModel.SaveState();
            }
        }

        // Get total chance
        public float GetContestPlaceTotalChance()
        {
            // Sums the chances of enabled types only. Example: after ChangeStylingItem and
            // UsingRV, the total is 0.15 + 0.25 = 0.4.
            float totalChance = 0;
            m_PlaceChanceConfigDataDic.ForEach((chanceType, chance) =>
            {
                // State keys are the chance type's enum name, matching the keys written by
                // UpdateContestPlaceChanceState.
                bool enabled = GLDStateModel.ContestPlaceChanceStateDic.GetValue(chanceType.ToString());
                if (enabled)
                {
                    Debug.LogErrorFormat("{0}->GetContestPlaceTotalChance: place chance [{1}<{2}>] enabled", GetType().Name, chanceType, chance);
                    totalChance += chance;
                }
            });

            return totalChance;
        }

        /// <summary>
        /// Resolved lazily because the current role may not exist yet when the unit is constructed.
        /// The first access needs a current role with dress data, and the holder is then cached for
        /// the unit's lifetime.
        /// </summary>
        private TallenorRoleDressHolder RoleDressHolder
        {
            get
            {
                if(m_RoleDressHolder == null)
                {
                    TallenorRoleControl roleControl = TallenorRoot.GetInstance<TallenorRoleControl>();
                    m_RoleDressHolder = roleControl.CurRole.Dress.DressHolder;
                }

                return m_RoleDressHolder;
            }
        }

        /// <summary>
        /// The strings must match the dress scene holder ids that AddNewRewardDressItem records for
        /// a scene to show as new.
        /// </summary>
        private void InitDressStateConfigDatas()
        {
            m_DressSceneIdConfigDic = new Dictionary<TallenorSceneID, string>();
            m_DressSceneIdConfigDic.Add(TallenorSceneID.DressupDesigner2, "designer2");
            m_DressSceneIdConfigDic.Add(TallenorSceneID.DressupCasual, "casual");
            m_DressSceneIdConfigDic.Add(TallenorSceneID.DressupParty, "party");
            m_DressSceneIdConfigDic.Add(TallenorSceneID.DressupSummer, "summer");
            m_DressSceneIdConfigDic.Add(TallenorSceneID.DressupDesigner, "designer");
            m_DressSceneIdConfigDic.Add(TallenorSceneID.DressupUrban, "urban");
        }

        /// <summary>
        /// Copies the persisted lists into sets for constant-time lookups. Any duplicates in a list
        /// collapse into one set entry.
        /// </summary>
        private void InitDressBonusStateSets()
        {
            m_NewRewardDressItemSet = new HashSet<string>(GLDStateModel.NewRewardDressItems);
            m_NewRewardDressSceneIdSet = new HashSet<string>(GLDStateModel.NewRewardDressSceneIds);
        }

        // Update the given item id into new dress item reward set
        //  if not added before, update new dress scene id      
        public void AddNewRewardDressItem(string itemId)
        {
            // HashSet.Add returns false for an item already marked new, so nothing is added,
            // looked up or saved twice.
            if (!m_NewRewardDressItemSet.Add(itemId))
            {
                return;
            }
            GLDStateModel.NewRewardDressItems.Add(itemId);
            
            // Every dress scene holding the item is marked new, so one reward can flag several
            // scene buttons.
            List<TallenorRoleDressSceneHolder> sceneHolders = RoleDressHolder.GetSceneHoldersContainItem(itemId);
            sceneHolders.ForEach((sceneHolder) =>
            {
                // Only newly added scene ids go into the persisted list, keeping it free of
                // duplicates.
                if (m_NewRewardDressSceneIdSet.Add(sceneHolder.id))
                {
                    GLDStateModel.NewRewardDressSceneIds.Add(sceneHolder.id);
                }
            });
            
            // Saves once after both the item and its scenes are recorded.
            GLDStateModel.SaveState();
        }

        // Remove the given item id from new dress item reward set
        //  Claimed, remove the new flags and moved into wardrobe               
        public void RemoveNewRewardDressItem(string itemId)
        {
            // The persisted list and the save are touched only when the item was actually marked.
            // The item's scene ids stay marked until RemoveNewRewardDressScene runs for each
            // scene.
            if(m_NewRewardDressItemSet.Remove(itemId))
            {
                GLDStateModel.NewRewardDressItems.Remove(itemId);
                GLDStateModel.SaveState();
            }
        }

        // Remove the given scene id from new dress scene reward set
        //  Play into or Return back into scene, remove new flag diaplaying in each scene button (DressUpScene, DressRedesignScene, Wardrobe)    
        public void RemoveNewRewardDressScene(TallenorSceneID sceneId)
        {
            // Translates the scene id into the string form stored in the set; only the six
            // dress-up scenes have a mapping.
            string sceneIdString = m_DressSceneIdConfigDic.GetValue(sceneId);
            if(m_NewRewardDressSceneIdSet.Remove(sceneIdString))
            {
                GLDStateModel.NewRewardDressSceneIds.Remove(sceneIdString);
                GLDStateModel.SaveState();
            }
        }

        // Judge if the given item id is new reward dress item
        public bool IsNewRewardDressItem(string itemId)
        {
            // Reads the in-memory set, which is null until ValidateInit has run.
            return m_NewRewardDressItemSet.Contains(itemId);
        }

        // Judge if the given scene id has new reward dress item        
        public bool IsNewRewardDressScene(TallenorSceneID sceneId)
        {
            // Same scene-id translation as RemoveNewRewardDressScene, so both methods agree on
            // which scenes count as new.
            string sceneIdString = m_DressSceneIdConfigDic.GetValue(sceneId);
            return m_NewRewardDressSceneIdSet.Contains(sceneIdString);
        }
    }
}
