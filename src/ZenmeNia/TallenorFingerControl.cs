using Game;
using UnityEngine;

namespace ZenmeNia
{
    // The game's finger input: drags on the screen, told to the game (DragGestureSignal) while touch is on, or while
    // ForceEnable keeps them on.
    public class TallenorFingerControl : MonoBehaviour
    {
        public bool ForceEnable { get; set; }

        private void Start()
        {
            DragGestureSignal dragGestureSignal = TallenorRoot.GetInstance<DragGestureSignal>();
            gameObject.AddComponent<DragRecognizer>().OnGesture += gesture =>
            {
                if (ForceEnable || TallenorMainController.Instance.TouchEnable)
                {
                    dragGestureSignal.Dispatch(gesture);
                }
            };
        }
    }
}
