using ZenmeNia;

namespace Game
{
    /// <summary>
    /// Plain data for one dressup category, filled in by TallenorDressupData and looked up by
    /// CategoryID.
    /// </summary>
    public class TallenorDressupCategoryData
    {
        public string CategoryID;
        public string m_IconNormalPath;
        public string m_IconSelectedPath;
        public string m_BGNormalPath;
        public string m_BGSelectPath;
        public string m_ItemPrefabsPath;
        public GridInfo m_ItemGridInfo;
        public CCAnimationData m_Animation;
      
    }
}
