using System;
using TabTale;
using UnityEngine;

namespace Game
{
    // A star (a coin in the vote) dropped for the player to collect: it falls onto its place; swept by a drag, or
    // collected all at once by GameCollectStarSignal, it flies to its target and hands on its value.
    public class GameMoveStar : GameView
    {
        private const float DropHeight = 150f;
        private const float DropTime = 0.3f;
        private const float MoveTime = 0.5f;

        [Inject]
        public GameCollectStarSignal collectStarSignal { get; set; }

        public Action<GameMoveStar> StartMoveEvent;
        public Action<int> EndMoveEvent;

        private Transform m_Target;
        private int m_Value;
        private bool m_IsMoving;

        // The column of the drop it stands in.
        public int KeyIndex { get; private set; }

        protected override void AddListeners()
        {
            base.AddListeners();
            collectStarSignal.AddListener(MoveToEnd);
        }

        protected override void RemoveListeners()
        {
            collectStarSignal.RemoveListener(MoveToEnd);
            base.RemoveListeners();
        }

        public void init(Vector3 pos, Transform target, int value, int index)
        {
            m_Target = target;
            m_Value = value;
            KeyIndex = index;
            transform.localPosition = pos + Vector3.up * DropHeight;
            LeanTween.moveLocal(gameObject, pos, DropTime).setEase(LeanTweenType.easeInQuad);
        }

        // Once only.
        public void MoveToEnd()
        {
            if (m_IsMoving)
            {
                return;
            }
            m_IsMoving = true;
            if (StartMoveEvent != null)
            {
                StartMoveEvent(this);
            }
            LeanTween.cancel(gameObject);
            LeanTween.move(gameObject, m_Target.position, MoveTime).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
            {
                if (EndMoveEvent != null)
                {
                    EndMoveEvent(m_Value);
                }
                Destroy(gameObject);
            });
        }
    }
}
