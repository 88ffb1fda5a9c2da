using System;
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

        public static void SetWidth(this RectTransform rect, float width)
        {
            rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
        }
    }
}
