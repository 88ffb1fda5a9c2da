namespace ZenmeNia
{
    // Records kept over the whole life of the game: whether the first-time flow is over, how long and how many times
    // the game has been played. Saved.
    public class TallenorGlobalRecordModel
    {
        private const string SaveKey = "TallenorGlobalRecordModel";

        private class Record
        {
            public bool FirstTimeFlowOver;
            public double PlaySeconds;
            public int SessionNumber;
        }

        private Record m_Record;

        private Record Data
        {
            get
            {
                if (m_Record == null)
                {
                    m_Record = TallenorStorage.Load<Record>(SaveKey) ?? new Record();
                }
                return m_Record;
            }
        }

        public bool FirstTimeFlowOver
        {
            get { return Data.FirstTimeFlowOver; }
            set
            {
                Data.FirstTimeFlowOver = value;
                Save();
            }
        }

        // Minutes played over all sessions.
        public int GameDuration
        {
            get { return (int)(Data.PlaySeconds / 60); }
        }

        public int SessionNumber
        {
            get { return Data.SessionNumber; }
        }

        public void StartSession()
        {
            Data.SessionNumber++;
            Save();
        }

        // Adds played time; kept with the next save.
        public void AddPlayTime(float seconds)
        {
            Data.PlaySeconds += seconds;
        }

        public void Save()
        {
            TallenorStorage.Save(SaveKey, Data);
        }
    }
}
