using System.Collections.Generic;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    // Where the idle prompt's hand shows the player to touch: a point to tap, or a drag from one point to another.
    public interface IGameSceneIdlePos
    {
    }

    public class GameSceneIdleTapPos : IGameSceneIdlePos
    {
        public GameSceneIdleTapPos(TallenorInCameraPos pos)
        {
            Pos = pos;
        }

        public TallenorInCameraPos Pos { get; private set; }
    }

    public class GameSceneIdleDragPos : IGameSceneIdlePos
    {
        public GameSceneIdleDragPos(TallenorInCameraPos from, TallenorInCameraPos to)
        {
            From = from;
            To = to;
        }

        public TallenorInCameraPos From { get; private set; }
        public TallenorInCameraPos To { get; private set; }
    }

    // A prompt under its key: shown after the player has not touched for Interval seconds.
    public class GameSceneIdlePosData
    {
        public GameSceneIdlePosData(string key, float interval, IGameSceneIdlePos[] poses)
        {
            Key = key;
            Interval = interval;
            Poses = poses;
        }

        public string Key { get; private set; }
        public float Interval { get; private set; }
        public IGameSceneIdlePos[] Poses { get; private set; }

        // Seconds to wait before the first showing, beside the interval.
        public float StartInterval { get; set; }
    }

    // Whether the idle prompts may show.
    public class GameSceneIdleSignal : Signal<bool>
    {
    }

    // A prompt to show (its data, the wait before the first showing, whether the stylist may speak it).
    public class GameSceneIdleSetPosDataSignal : Signal<GameSceneIdlePosData, float, bool>
    {
    }

    // The prompt of that key is no longer wanted.
    public class GameSceneIdleRemovePosDataSignal : Signal<string>
    {
    }

    // The idle prompt of a scene: the latest prompt set shows its hand once the player has not touched for its time.
    public class GameSceneIdleControl : GameView
    {
        [Inject]
        public GameSceneIdleSignal sceneIdleSignal { get; set; }
        [Inject]
        public GameSceneIdleSetPosDataSignal sceneIdleSetPosDataSignal { get; set; }
        [Inject]
        public GameSceneIdleRemovePosDataSignal sceneIdleRemovePosDataSignal { get; set; }

        private readonly List<GameSceneIdlePosData> m_PosDatas = new List<GameSceneIdlePosData>();
        private bool m_Enabled = true;
        private float m_IdleTime;
        private CCGuideManager m_Hand;

        protected override void AddListeners()
        {
            base.AddListeners();
            sceneIdleSignal.AddListener(OnSceneIdle);
            sceneIdleSetPosDataSignal.AddListener(OnSetPosData);
            sceneIdleRemovePosDataSignal.AddListener(OnRemovePosData);
        }

        protected override void RemoveListeners()
        {
            sceneIdleSignal.RemoveListener(OnSceneIdle);
            sceneIdleSetPosDataSignal.RemoveListener(OnSetPosData);
            sceneIdleRemovePosDataSignal.RemoveListener(OnRemovePosData);
            base.RemoveListeners();
        }

        private void OnSceneIdle(bool enabled)
        {
            m_Enabled = enabled;
            ResetIdle();
        }

        private void OnSetPosData(GameSceneIdlePosData data, float startInterval, bool canShowDialog)
        {
            OnRemovePosData(data.Key);
            data.StartInterval = startInterval;
            m_PosDatas.Add(data);
        }

        private void OnRemovePosData(string key)
        {
            m_PosDatas.RemoveAll(data => data.Key == key);
            ResetIdle();
        }

        private void ResetIdle()
        {
            m_IdleTime = 0f;
            if (m_Hand != null && m_Hand.gameObject.activeSelf)
            {
                m_Hand.HideHandClick();
            }
        }

        private void Update()
        {
            if (!m_Enabled || m_PosDatas.Count == 0 || Input.GetMouseButton(0))
            {
                ResetIdle();
                return;
            }
            GameSceneIdlePosData data = m_PosDatas[m_PosDatas.Count - 1];
            float before = m_IdleTime;
            m_IdleTime += Time.deltaTime;
            float wait = data.StartInterval + data.Interval;
            if (before >= wait || m_IdleTime < wait)
            {
                return;
            }
            if (m_Hand == null)
            {
                m_Hand = CCGuideManager.Create(TallenorMainController.Canvas_UI.transform);
            }
            Debug.Log("Idle prompt " + data.Key);
            IGameSceneIdlePos pos = data.Poses[0];
            if (pos is GameSceneIdleDragPos)
            {
                GameSceneIdleDragPos drag = (GameSceneIdleDragPos)pos;
                m_Hand.ShowFinger(UIPoint(drag.From), UIPoint(drag.To), true);
            }
            else
            {
                m_Hand.ShowHandClick(UIPoint(((GameSceneIdleTapPos)pos).Pos));
            }
        }

        private static Vector3 UIPoint(TallenorInCameraPos pos)
        {
            Vector3 screen = pos.ScreenPos;
            return TallenorMainController.UICamera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
        }

        protected override void OnDestroy()
        {
            if (m_Hand != null)
            {
                Destroy(m_Hand.gameObject);
            }
            base.OnDestroy();
        }
    }
}
