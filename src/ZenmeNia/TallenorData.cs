using System.Collections.Generic;

namespace ZenmeNia
{
    public static class TallenorData
    {
        // A list of count items, each the fill value.
        public static List<T> CreateList<T>(int count, T fill)
        {
            List<T> list = new List<T>(count);
            for (int i = 0; i < count; i++)
            {
                list.Add(fill);
            }
            return list;
        }

        // A random element, or the type's default when there is none.
        public static T GetRandomItem<T>(T[] items)
        {
            if (items == null || items.Length == 0)
            {
                return default(T);
            }
            return items[UnityEngine.Random.Range(0, items.Length)];
        }

        public static T GetRandomItem<T>(List<T> items)
        {
            if (items == null || items.Count == 0)
            {
                return default(T);
            }
            return items[UnityEngine.Random.Range(0, items.Count)];
        }
    }
}
