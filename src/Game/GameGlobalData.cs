using ZenmeNia;

namespace Game
{
    // The game's global state for the running session: the scene being played and the one before it, purchases.
    public class GameGlobalData
    {
        // This build is the A version of the product.
        public static bool IsBVersion = false;

        // How the next special scene is entered.
        public static SceneEntryFrom m_SpecialSceneEntryFrom;

        [Inject]
        public TallenorStoreControl StoreControl { get; set; }

        public TallenorSceneID CurSceneID { get; set; }

        public TallenorSceneID FrontSceneID { get; set; }

        // Where the styling scenes' back button returns to, when not the map.
        public TallenorSceneID BackToSceneID { get; set; }

        public bool IsPurchased(TallenorStoreID productId)
        {
            return StoreControl.IsPurchased(productId);
        }

        // The hair salon is played with the full version only.
        public bool IsSceneLock(TallenorSceneID sceneId)
        {
            return sceneId == TallenorSceneID.Hairsalon && !IsPurchased(TallenorStoreID.FullVersion);
        }

        // The config id of a role: its model (Role/<id>) and its dress in the dress catalogue.
        public string GetRoleConfigID(GameRoleID roleId)
        {
            return "role_" + roleId.ToString().ToLower();
        }

        // In the B version a scene's category stays locked until its unlock key, the category id, is bought.
        public bool IsLockCategory(TallenorSceneID sceneId, string categoryId)
        {
            return !TallenorRoot.GetInstance<TallenorDressStateModel>().IsItemPurchased(categoryId);
        }

        public static string GetFlurrySceneName(TallenorSceneID sceneId)
        {
            return sceneId.ToString();
        }

        // The scene's name for analytics with whether it is locked.
        public static string GetSceneStateName(TallenorSceneID sceneId, bool isLock)
        {
            return GetFlurrySceneName(sceneId) + (isLock ? "_Locked" : "_Unlocked");
        }
    }
}
