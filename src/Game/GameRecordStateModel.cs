/*
 * Loads the string records once from storage under a single save key, starting an empty dictionary
 * when nothing is loaded, and writes the whole dictionary back after each set.
 */
using System.Collections.Generic;
using ZenmeNia;

namespace Game
{
    // Keyed records of the game's own (the chosen age, the contest stage, ...). Saved.
    public class GameRecordStateModel
    {
        private const string SaveKey = "GameRecordStateModel";

        private Dictionary<string, string> m_Records;

        private Dictionary<string, string> Records
        {
            get
            {
                if (m_Records == null)
                {
                    // Loaded at most once per instance; later reads and writes use this cached
                    // dictionary.
                    m_Records = TallenorStorage.Load<Dictionary<string, string>>(SaveKey) ?? new Dictionary<string, string>();
                }
                return m_Records;
            }
        }

        public void SetData(string key, int value)
        {
            SetData(key, value.ToString());
        }

        public void SetData(string key, string value)
        {
            Records[key] = value;
            TallenorStorage.Save(SaveKey, Records);
        }

        public bool HasKey(string key)
        {
            return Records.ContainsKey(key);
        }

        public string GetString(string key)
        {
            return Records.GetValue(key);
        }

        public int GetInt(string key)
        {
            int value;
            // A value that does not parse as an int gives 0: "12" gives 12, while "1.5" gives 0.
            return int.TryParse(Records.GetValue(key), out value) ? value : 0;
        }
    }
}
