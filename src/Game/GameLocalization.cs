using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Game
{
    // The game's texts by key, from the text table Resources/Config/Localization; a missing key reads as itself.
    public static class GameLocalization
    {
        private static Dictionary<string, string> s_Texts;

        public static string Get(string key)
        {
            if (s_Texts == null)
            {
                s_Texts = JsonMapper.ToObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Config/Localization").text);
            }
            string text;
            return s_Texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
