/*
 * Adds gesture recognisers to its own game object and wraps each handler in a filter that is
 * checked when the gesture arrives. The filter combines the enabled state or ForceEnable with the
 * priority pairs matched against the registered recognisers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    // An object's touch gestures: installs the gesture recognisers on it and hands their gestures on, while it is enabled
    // or ForceEnable holds them on; a gesture of lower priority only while no higher one has taken the touch.
    public class GameTouchControl : MonoBehaviour
    {
        public bool ForceEnable { get; set; }

        private readonly Dictionary<TallenorGestureType, GestureRecognizer> m_Recognizers = new Dictionary<TallenorGestureType, GestureRecognizer>();
        // (higher, lower) pairs.
        private readonly List<KeyValuePair<TallenorGestureType, TallenorGestureType>> m_Priorities = new List<KeyValuePair<TallenorGestureType, TallenorGestureType>>();

        public void EnabledGesture<T>(TallenorGestureType gestureType, Action<T> handler) where T : Gesture
        {
            GestureRecognizer recognizer;
            if (gestureType == TallenorGestureType.Tap)
            {
                recognizer = gameObject.GetOrAddComponent<TapRecognizer>();
            }
            else if (gestureType == TallenorGestureType.TwoFingerDrag)
            {
                // Two-finger drag always adds a new DragRecognizer that needs two fingers, so it
                // stays separate from the one-finger drag recognizer on the same object.
                DragRecognizer twoFingerDrag = gameObject.AddComponent<DragRecognizer>();
                twoFingerDrag.RequiredFingerCount = 2;
                recognizer = twoFingerDrag;
            }
            else
            {
                recognizer = gameObject.GetOrAddComponent<DragRecognizer>();
            }
            // Registering the same type again replaces the recognizer used by the priority check,
            // but the earlier handler stays subscribed to its recognizer.
            m_Recognizers[gestureType] = recognizer;
            ((GestureRecognizerTS<T>)recognizer).OnGesture += gesture =>
            {
                if ((enabled || ForceEnable) && !IsOvertaken(gestureType))
                {
                    handler(gesture);
                }
            };
        }

        public void AddGesturePrioritySettings(TallenorGestureType higher, TallenorGestureType lower)
        {
            m_Priorities.Add(new KeyValuePair<TallenorGestureType, TallenorGestureType>(higher, lower));
        }

        /// <summary>
        /// A type is held back when any pair names it as lower and that pair's higher recognizer
        /// has taken the touch. A higher type that was never registered does not count, and a type
        /// with no pair is never held back.
        /// </summary>
        private bool IsOvertaken(TallenorGestureType gestureType)
        {
            GestureRecognizer higher;
            foreach (KeyValuePair<TallenorGestureType, TallenorGestureType> priority in m_Priorities)
            {
                if (priority.Value == gestureType && m_Recognizers.TryGetValue(priority.Key, out higher) && higher.HasTakenTouch)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
