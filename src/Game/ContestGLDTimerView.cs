using System;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    // The countdown of a contest stage's or effect pack's timer: the time left, while there is some.
    public class ContestGLDTimerView : GameView
    {
        public GameGLDTimerID m_TimeId;

        [SerializeField]
        private Text m_TxtTime;

        [Inject]
        public GameGLDControl GldControl { get; set; }

        private void Update()
        {
            TimeSpan left = GldControl.TimerUnit.GetTimerData(m_TimeId).TargetTime - DateTime.Now;
            m_TxtTime.text = left > TimeSpan.Zero ? left.ToString(@"hh\:mm\:ss") : string.Empty;
        }
    }
}
