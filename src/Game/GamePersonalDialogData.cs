/*
 * Holds data for a dialog flow. The generic data picks a random asset path from its array on every
 * AssetPath read, so two reads can return different paths. The flow data is an ordered sequence
 * indexed from zero and returns null once the index reaches its length.
 */
using ZenmeNia;

namespace Game
{
    public class GamePersonalDialogGenericData : IGamePersonalDialogData
    {
        
        public GamePersonalDialogGenericData(string[] assetPaths)
        {
            m_AssetPaths = assetPaths;
        }

        public string AssetPath
        {
            get { return TallenorData.GetRandomItem(m_AssetPaths); }
        }

        private string[] m_AssetPaths;
    }


    public class GamePersonalDialogFlowData
    {
        public GamePersonalDialogFlowData(params IGamePersonalDialogData[] dialogDatas)
        {
            m_DialogDataSequences = dialogDatas;
        }


        public IGamePersonalDialogData GetDialogData(int index)
        {
            if (index >= m_DialogDataSequences.Length)
            {
                return null;
            }

            return m_DialogDataSequences[index];
        }

        private IGamePersonalDialogData[] m_DialogDataSequences;
    }
}
