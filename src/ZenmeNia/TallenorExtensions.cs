using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZenmeNia
{
    public static class TallenorExtensions
    {
        // The value under the key, or the type's default when the key is missing.
        public static V GetValue<K, V>(this Dictionary<K, V> dictionary, K key)
        {
            V value;
            if (key == null || !dictionary.TryGetValue(key, out value))
            {
                return default(V);
            }
            return value;
        }

        public static void ForEach<K, V>(this Dictionary<K, V> dictionary, Action<K, V> action)
        {
            foreach (KeyValuePair<K, V> pair in dictionary)
            {
                action(pair.Key, pair.Value);
            }
        }

        public static void ForEach<K, V>(this Dictionary<K, V> dictionary, Action<V> action)
        {
            foreach (V value in dictionary.Values)
            {
                action(value);
            }
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        public static void SetLocal_X(this Transform transform, float x)
        {
            Vector3 position = transform.localPosition;
            position.x = x;
            transform.localPosition = position;
        }

        public static void AddLocal(this Transform transform, Vector3 offset)
        {
            transform.localPosition += offset;
        }

        public static void SetLocal_Y(this Transform transform, float y)
        {
            Vector3 position = transform.localPosition;
            position.y = y;
            transform.localPosition = position;
        }

        // Destroys every child.
        public static void RemoveAllChildren(this Transform transform)
        {
            foreach (Transform child in transform)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        // The object and everything under it on the layer.
        public static void SetSelfAndChildLayer(this Transform transform, int layer)
        {
            transform.gameObject.layer = layer;
            foreach (Transform child in transform)
            {
                child.SetSelfAndChildLayer(layer);
            }
        }

        // A copy of the object under the parent, and its T.
        public static T Instantiate<T>(this GameObject gameObject, Transform parent) where T : Component
        {
            return UnityEngine.Object.Instantiate(gameObject, parent).GetComponent<T>();
        }

        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }

        // Plays the clip (the default one when no name is given) and ends when it has played; at once if it can't.
        public static IEnumerator WaitForPlay(this Animation animation, string clipName = null)
        {
            if (!animation.Play(clipName))
            {
                yield break;
            }
            while (animation.isPlaying)
            {
                yield return null;
            }
        }

        // Holds the clip's pose at the normalized time (the clip given, else the default one), without playing it: no
        // pose is drawn here, so the animation just stops.
        public static void Sample(this Animation animation, float normalizedTime, string clipName, bool stop = true)
        {
            animation.Stop();
        }

        public static Vector2 GetSize(this RectTransform rect)
        {
            return rect.sizeDelta;
        }

        public static void SetWidth(this RectTransform rect, float width)
        {
            rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
        }
    }
}
