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

        // A new game starts with a new client waiting.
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
    }

    // The prop the player's role holds: the prop role and its dress item.
    public class GameGLDRolePropData
    {
        public string PropId;
        public string PropItemId;
    }

    // The player's role profile: the coins and the prop held.
    public class GameGLDRoleProfileUnit : GameGLDControlUnitBase
    {
        public GameGLDRoleProfileUnit(GameGLDControl owner)
            : base(owner)
        {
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
                { GameGLDTimerID.SpecialDelivery, TimeSpan.FromHours(2) }
            };
        }

        public ITallenorTimerData GetTimerData(GameGLDTimerID timerId)
        {
            long target;
            bool timing = GLDStateModel.TimerTargets.TryGetValue(timerId.ToString(), out target);
            return new GameGLDTimerData { IsTiming = timing, TargetTime = timing ? new DateTime(target) : DateTime.MaxValue };
        }

        public void StartTimer(GameGLDTimerID timerId)
        {
            GLDStateModel.TimerTargets[timerId.ToString()] = (DateTime.Now + m_TimerDurations.GetValue(timerId)).Ticks;
            GLDStateModel.SaveState();
        }
    }

    public class GameGLDMiniGameUnit : GameGLDControlUnitBase
    {
        public GameGLDMiniGameUnit(GameGLDControl owner)
            : base(owner)
        {
        }
    }

    public class GameGLDContestUnit : GameGLDControlUnitBase
    {
        public GameGLDContestUnit(GameGLDControl owner)
            : base(owner)
        {
        }
    }
}
