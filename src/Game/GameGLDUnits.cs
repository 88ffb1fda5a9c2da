using System;
using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    // The client waiting in the personal stylist's office.
    public class GameGLDClientUnit : GameGLDControlUnitBase
    {
        public GameGLDClientUnit(GameGLDControl owner)
            : base(owner)
        {
        }

        // A new game, and the end of each contest, bring a new client to wait.
        public override void InitState()
        {
            GLDStateModel.ClientNewFlag = true;
        }

        public bool IsNewClient
        {
            get { return GLDStateModel.ClientNewFlag; }
        }

        public void CancelClientNewFlag(bool saveToDB)
        {
            GLDStateModel.ClientNewFlag = false;
            if (saveToDB)
            {
                GLDStateModel.SaveState();
            }
        }

        // A role's makeup back to none: what the makeup scenes painted on its face is wiped (makeup is not saved).
        public void ResetRoleMakeup(TallenorRoleEntity role, bool saveToDB)
        {
            MakeupNewControl.ResetMakeup(role);
        }

        // A role's skin colour back to its own: no makeup catalogue colours the skin, so there is none to reset.
        public void ResetRoleSkinColor(TallenorRoleEntity role, bool saveToDB)
        {
        }
    }

    // The prop the player's role holds: the prop role and its dress item.
    public class GameGLDRolePropData
    {
        public string PropId;
        public string PropItemId;

        // None held.
        public GameGLDRolePropData()
        {
        }

        public GameGLDRolePropData(string propId, string propItemId)
        {
            PropId = propId;
            PropItemId = propItemId;
        }
    }

    // The player's place among all the contest's players, and how many places it rose at the last contest (a fall is
    // negative).
    public class GameGLDMainRoleProfile
    {
        public int Ranking = GameGLDRoleProfileUnit.TotalRoleCount;
        public int RankingChange;
    }

    // The player's role profile: the coins, the prop held and the contest ranking.
    public class GameGLDRoleProfileUnit : GameGLDControlUnitBase
    {
        // The contest's players, the player among them; a new player starts last.
        public const int TotalRoleCount = 340;

        // The places a first, second and third place move the player up.
        private static readonly int[] s_RankingMoves = { 20, 5, -3 };

        public GameGLDRoleProfileUnit(GameGLDControl owner)
            : base(owner)
        {
        }

        public GameGLDMainRoleProfile MainRoleProfile
        {
            get { return GLDStateModel.MainRoleProfile; }
        }

        public int RoleTotalCount
        {
            get { return TotalRoleCount; }
        }

        // A contest placed the player (0 first): the ranking moves, within 1..TotalRoleCount.
        public void UpdateRanking(int place)
        {
            int ranking = Mathf.Clamp(MainRoleProfile.Ranking - s_RankingMoves[place], 1, TotalRoleCount);
            MainRoleProfile.RankingChange = MainRoleProfile.Ranking - ranking;
            MainRoleProfile.Ranking = ranking;
            GLDStateModel.SaveState();
        }

        public void IncreaseMainRoleCurrency(int amount, bool saveToDB = true, string reason = null)
        {
            GLDStateModel.MainRoleCurrency += amount;
            Debug.Log(string.Format("Coins {0:+0;-0} ({1}): {2}", amount, reason, GLDStateModel.MainRoleCurrency));
            if (saveToDB)
            {
                GLDStateModel.SaveState();
            }
        }

        public bool IsMainRoleCurrencySufficient(int amount)
        {
            return GLDStateModel.MainRoleCurrency >= amount;
        }

        public GameGLDRolePropData CurrPropData
        {
            get { return GLDStateModel.CurrPropData; }
            set
            {
                GLDStateModel.CurrPropData = value;
                GLDStateModel.SaveState();
            }
        }

        // The prop the role holds (CurrPropData) put on it, dressed in its item and bound to its bone, with its config;
        // null when there is none.
        public TallenorRoleEntity AddPropItemToRole(TallenorRoleEntity role, out GamePersonalPropData propData)
        {
            propData = null;
            GameGLDRolePropData held = CurrPropData;
            if (held == null || string.IsNullOrEmpty(held.PropId) || string.IsNullOrEmpty(held.PropItemId))
            {
                return null;
            }
            GamePersonalPropConfigData props = TallenorRoot.GetInstance<GamePersonalConfigData>().PropData;
            TallenorRoleEntity prop = props.AddPropToRole(held.PropId, role);
            if (prop == null)
            {
                return null;
            }
            propData = props.GetPropData(held.PropId);
            prop.Dress.AddDressItem(held.PropItemId, null);
            props.BindPropInRole(prop, propData, role, true);
            return prop;
        }

        // A hair of the catalogue's and a colour preset, each at random (both from 1), as HairPaintTool.SetHair takes them.
        public TabTale.Pair<int, int> GetRandomHairData()
        {
            int shapes = TallenorRoot.GetInstance<TallenorAssetControl>().ConfigHolder.GetCategoryHolder("hair").itemHolders.Count;
            int colours = 0;
            while (HairColorData.Instance.GetPaintData(colours + 1) != null)
            {
                colours++;
            }
            return new TabTale.Pair<int, int>(UnityEngine.Random.Range(1, shapes + 1), UnityEngine.Random.Range(1, colours + 1));
        }

        // A hair of the catalogue's, at random.
        public void AddRandomHairToRole(TallenorRoleEntity role)
        {
            List<TallenorDressItemHolder> hairs = TallenorRoot.GetInstance<TallenorAssetControl>().ConfigHolder.GetCategoryHolder("hair").itemHolders;
            role.Dress.AddDressItem(TallenorData.GetRandomItem(hairs).id, null);
        }
    }

    public class GameGLDTimerData : ITallenorTimerData
    {
        public bool IsTiming { get; set; }
        public DateTime TargetTime { get; set; }

        public bool IsTargetReached
        {
            get { return DateTime.Now >= TargetTime; }
        }
    }

    // Count-downs kept over restarts, against the device clock.
    public class GameGLDTimerUnit : GameGLDControlUnitBase
    {
        private Dictionary<GameGLDTimerID, TimeSpan> m_TimerDurations;

        public GameGLDTimerUnit(GameGLDControl owner)
            : base(owner)
        {
        }

        public override void InitConfig()
        {
            m_TimerDurations = new Dictionary<GameGLDTimerID, TimeSpan>
            {
                { GameGLDTimerID.SpecialDelivery, TimeSpan.FromHours(2) },
                { GameGLDTimerID.ContestNormalOne, TimeSpan.FromHours(1) },
                { GameGLDTimerID.ContestNormalTwo, TimeSpan.FromHours(2) },
                { GameGLDTimerID.ContestVip, TimeSpan.FromHours(4) },
                { GameGLDTimerID.ContestGlam, TimeSpan.FromMinutes(30) },
                { GameGLDTimerID.ContestSpotlights, TimeSpan.FromHours(1) }
            };
        }

        public ITallenorTimerData GetTimerData(GameGLDTimerID timerId)
        {
            long target;
            bool timing = GLDStateModel.TimerTargets.TryGetValue(timerId.ToString(), out target);
            // A timer never started reads as reached.
            return new GameGLDTimerData { IsTiming = timing, TargetTime = timing ? new DateTime(target) : DateTime.MinValue };
        }

        // Reached now.
        public void FinishTimer(GameGLDTimerID timerId, bool saveToDB)
        {
            GLDStateModel.TimerTargets[timerId.ToString()] = DateTime.Now.Ticks;
            if (saveToDB)
            {
                GLDStateModel.SaveState();
            }
        }

        public void StartTimer(GameGLDTimerID timerId)
        {
            GLDStateModel.TimerTargets[timerId.ToString()] = (DateTime.Now + m_TimerDurations.GetValue(timerId)).Ticks;
            GLDStateModel.SaveState();
        }
    }

    // How the contest's mini-games spawn their items: the chance of a bad one, and the seconds between two (plus 1.2).
    public class GameGLDMiniGameShootData
    {
        public float BadRatio;
        public float IntervalTime;

        public override string ToString()
        {
            return string.Format("bad ratio {0}, interval {1}s", BadRatio, IntervalTime);
        }
    }

    // The contest's mini-games: how long a round lasts, how items spawn, the coins a good tap and a won vote pay, and
    // the count of contests finished.
    public class GameGLDMiniGameUnit : GameGLDControlUnitBase
    {
        private const float MiniGameDuration = 20f;
        private const int TapGoodButtonCoins = 5;
        private const int VoteOtherCoins = 10;

        private static readonly GameGLDMiniGameShootData s_ShootData = new GameGLDMiniGameShootData { BadRatio = 0.3f, IntervalTime = 0.3f };

        public GameGLDMiniGameUnit(GameGLDControl owner)
            : base(owner)
        {
        }

        // How many of the mini-games of that type the player has finished.
        public int GetMiniGameFinishCount(GameGLDMiniGameType type)
        {
            return GLDStateModel.MiniGameFinishCounts.GetValue(type.ToString());
        }

        public void AddMiniGameFinishCount(GameGLDMiniGameType type)
        {
            GLDStateModel.MiniGameFinishCounts[type.ToString()] = GetMiniGameFinishCount(type) + 1;
            GLDStateModel.SaveState();
        }

        public float GetMinGameDuration()
        {
            return MiniGameDuration;
        }

        public GameGLDMiniGameShootData GetMinGameShootData()
        {
            return s_ShootData;
        }

        public int GetRewardCoinNumForTapGoodButton()
        {
            return TapGoodButtonCoins;
        }

        public int GetRewardCoinNumForVoteOther()
        {
            return VoteOtherCoins;
        }
    }

    // The contest's rewards: the coins a stage pays, the bonus an effect pack adds.
    public class GameGLDContestUnit : GameGLDControlUnitBase
    {
        private Dictionary<GameGLDContestType, int> m_BasicRewardCoins;
        private Dictionary<ContestEffectPackType, float> m_SpecialFXBonusRatios;

        public GameGLDContestUnit(GameGLDControl owner)
            : base(owner)
        {
        }

        public override void InitConfig()
        {
            m_BasicRewardCoins = new Dictionary<GameGLDContestType, int>
            {
                { GameGLDContestType.Free, 100 },
                { GameGLDContestType.NormalOne, 200 },
                { GameGLDContestType.NormalTwo, 300 },
                { GameGLDContestType.Vip, 1000 }
            };
            m_SpecialFXBonusRatios = new Dictionary<ContestEffectPackType, float>
            {
                { ContestEffectPackType.Glam, 0.1f },
                { ContestEffectPackType.Spotlights, 0.2f },
                { ContestEffectPackType.Super, 0.3f }
            };
        }

        public int GetContestBasicRewardCoinNum(GameGLDContestType contestType)
        {
            return m_BasicRewardCoins.GetValue(contestType);
        }

        public float GetSpecialFXBonusRatio(ContestEffectPackType packType)
        {
            return m_SpecialFXBonusRatios.GetValue(packType);
        }
    }
}
