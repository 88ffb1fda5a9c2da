/*
 * Builds a fixed table of six dressup categories and a map from six dressup scene IDs to short
 * string keys, then answers lookups on both. The constructor fills both tables, and
 * InitDressupData reads the animation fields declared above it. C# runs field initializers before
 * the constructor body, so those fields are already set by then. Each category gets its icon,
 * background and item prefab paths, a grid layout from GetGridInfo, and a reference to one of
 * those shared animation objects. Both lookups return null instead of throwing when an ID is
 * unknown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;


namespace Game
{
    public class TallenorDressupData
    {
        public CCAnimationData CA_Dressup_Standby = new CCAnimationData("standby", "");
        public CCAnimationData CA_Dressup_Standby2 = new CCAnimationData("standby02", "");
        //normal
        public CCAnimationData CA_Dressup_photo1 = new CCAnimationData("photo_01", GameAudioData.player_photo_01);
        public CCAnimationData CA_Dressup_photo2 = new CCAnimationData("photo_02", GameAudioData.player_photo_02);
        public CCAnimationData CA_Dressup_photo3 = new CCAnimationData("photo_03", GameAudioData.player_photo_03);
        //item
        public CCAnimationData CA_Dressup_dress = new CCAnimationData("dress_clothes", GameAudioData.player_dress_clothes);
        public CCAnimationData CA_Dressup_shoes = new CCAnimationData("dress_shoes", GameAudioData.player_dress_shoes);

        /// <summary>
        /// Entries keep insertion order (dress, bottom, shoes, sock, top, accessories), and
        /// GetCategoryData scans them in that order.
        /// </summary>
        private List<TallenorDressupCategoryData> m_CategoryList;
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each scene ID may be added only once.
        /// </summary>
        private Dictionary<TallenorSceneID, string> m_SceneIDs;
        /// <summary>
        /// Static, so one value is shared by every instance; TallenorDressupItemButton reads it to
        /// decide whether to log first-time-flow analytics events.
        /// </summary>
        public static bool isInGuide = false;

        public TallenorDressupData()
        {
            InitDressupData();
        }

        private void InitDressupData()
        {
            m_SceneIDs = new Dictionary<TallenorSceneID, string>();

            m_SceneIDs.Add(TallenorSceneID.DressupDesigner2, "designer2");
            m_SceneIDs.Add(TallenorSceneID.DressupCasual, "casual");
            m_SceneIDs.Add(TallenorSceneID.DressupParty, "party");
            m_SceneIDs.Add(TallenorSceneID.DressupSummer, "summer");
            m_SceneIDs.Add(TallenorSceneID.DressupDesigner, "designer");
            m_SceneIDs.Add(TallenorSceneID.DressupUrban, "urban");

            m_CategoryList = new List<TallenorDressupCategoryData>();

            // The same local is reused, but a new object is created before each block, so the list
            // entries are distinct objects.
            TallenorDressupCategoryData categoryData = new TallenorDressupCategoryData();
            categoryData.CategoryID = "dress";
            categoryData.m_IconNormalPath = "Sprite/Category/icon_dresses";
            categoryData.m_IconSelectedPath = "Sprite/Category/icon_dresses";
            categoryData.m_BGNormalPath = "common_category_btn_normal";
            categoryData.m_BGSelectPath = "common_category_btn_focus";
            categoryData.m_ItemPrefabsPath = "prefabs/Dressup_Item";
            // CategoryID must be set before this call because GetGridInfo switches on it.
            categoryData.m_ItemGridInfo = GetGridInfo(categoryData.CategoryID);
            // dress, bottom and top share CA_Dressup_dress; shoes and sock share CA_Dressup_shoes;
            // accessories uses CA_Dressup_photo3. These are shared references, so changing one of
            // these objects changes it for every category that uses it.
            categoryData.m_Animation = CA_Dressup_dress;
            m_CategoryList.Add(categoryData);

            categoryData = new TallenorDressupCategoryData();
            categoryData.CategoryID = "bottom";
            categoryData.m_IconNormalPath = "Sprite/Category/icon_bottoms";
            categoryData.m_IconSelectedPath = "Sprite/Category/icon_bottoms";
            categoryData.m_BGNormalPath = "common_category_btn_normal";
            categoryData.m_BGSelectPath = "common_category_btn_focus";
            categoryData.m_ItemPrefabsPath = "prefabs/Dressup_Item";
            categoryData.m_ItemGridInfo = GetGridInfo(categoryData.CategoryID);
            categoryData.m_Animation = CA_Dressup_dress;
            m_CategoryList.Add(categoryData);

            categoryData = new TallenorDressupCategoryData();
            categoryData.CategoryID = "shoes";
            categoryData.m_IconNormalPath = "Sprite/Category/icon_shoes";
            categoryData.m_IconSelectedPath = "Sprite/Category/icon_shoes";
            categoryData.m_BGNormalPath = "common_category_btn_normal";
            categoryData.m_BGSelectPath = "common_category_btn_focus";
            categoryData.m_ItemPrefabsPath = "prefabs/Dressup_Item";
            categoryData.m_ItemGridInfo = GetGridInfo(categoryData.CategoryID);
            categoryData.m_Animation = CA_Dressup_shoes;
            m_CategoryList.Add(categoryData);

            categoryData = new TallenorDressupCategoryData();
            categoryData.CategoryID = "sock";
            categoryData.m_IconNormalPath = "Sprite/Category/icon_socks";
            categoryData.m_IconSelectedPath = "Sprite/Category/icon_socks";
            categoryData.m_BGNormalPath = "common_category_btn_normal";
            categoryData.m_BGSelectPath = "common_category_btn_focus";
            categoryData.m_ItemPrefabsPath = "prefabs/Dressup_Item";
            categoryData.m_ItemGridInfo = GetGridInfo(categoryData.CategoryID);
            categoryData.m_Animation = CA_Dressup_shoes;
            m_CategoryList.Add(categoryData);

            categoryData = new TallenorDressupCategoryData();
            categoryData.CategoryID = "top";
            categoryData.m_IconNormalPath = "Sprite/Category/icon_tops";
            categoryData.m_IconSelectedPath = "Sprite/Category/icon_tops";
            categoryData.m_BGNormalPath = "common_category_btn_normal";
            categoryData.m_BGSelectPath = "common_category_btn_focus";
            categoryData.m_ItemPrefabsPath = "prefabs/Dressup_Item";
            categoryData.m_ItemGridInfo = GetGridInfo(categoryData.CategoryID);
            categoryData.m_Animation = CA_Dressup_dress;
            m_CategoryList.Add(categoryData);

            categoryData = new TallenorDressupCategoryData();
            categoryData.CategoryID = "accessories";
            categoryData.m_IconNormalPath = "Sprite/Category/icon_accessories";
            categoryData.m_IconSelectedPath = "Sprite/Category/icon_accessories";
            categoryData.m_BGNormalPath = "common_category_btn_normal";
            categoryData.m_BGSelectPath = "common_category_btn_focus";
            categoryData.m_ItemPrefabsPath = "prefabs/Dressup_Item";
            categoryData.m_ItemGridInfo = GetGridInfo(categoryData.CategoryID);
            categoryData.m_Animation = CA_Dressup_photo3;
            m_CategoryList.Add(categoryData);
        }

        /// <summary>
        /// Exact, case-sensitive comparison that returns the first match. For example, "shoes"
        /// returns the third entry, while "shoe" or null returns null.
        /// </summary>
        public TallenorDressupCategoryData GetCategoryData(string pCategoryID)
        {
            foreach (var data in m_CategoryList)
            {
                if (data.CategoryID == pCategoryID)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for any TallenorSceneID other than the six added in InitDressupData.
        /// </summary>
        public string GetSceneID(TallenorSceneID pSceneID)
        {
            if (m_SceneIDs.ContainsKey(pSceneID))
            {
                return m_SceneIDs[pSceneID];
            }
            return null;
        }

        /// <summary>
        /// Only the default case exists, so every category gets the same layout. RectOffset takes
        /// left, right, top, bottom, giving 20 px above and below. Cells are 140x140, with -10
        /// horizontal spacing, so neighbouring cells overlap by 10 px, and 30 px between rows.
        /// Because the constructor calls this method, an override runs before a derived class's
        /// constructor body.
        /// </summary>
        protected virtual GridInfo GetGridInfo(string categoryID)
        {
            GridInfo gridInfo = new GridInfo();
            switch (categoryID)
            {
                default:
                    gridInfo.padding = new RectOffset(0, 0, 20, 20);
                    gridInfo.cellSize = new Vector2(140f, 140f);
                    gridInfo.spacing = new Vector2(-10f, 30f);
                    break;
            }
            return gridInfo;
        }

    }
}
