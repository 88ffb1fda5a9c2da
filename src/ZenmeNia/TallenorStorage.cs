using LitJson;
using UnityEngine;

namespace ZenmeNia
{
    // Saved models live as JSON under a key of PlayerPrefs, written through at once.
    public static class TallenorStorage
    {
        public static T Load<T>(string key) where T : class
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return null;
            }
            return JsonMapper.ToObject<T>(PlayerPrefs.GetString(key));
        }

        public static void Save(string key, object model)
        {
            PlayerPrefs.SetString(key, JsonMapper.ToJson(model));
            PlayerPrefs.Save();
        }
    }
}
