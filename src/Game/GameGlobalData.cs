using ZenmeNia;

namespace Game
{
    // The game's global state for the running session: the scene being played and the one before it, purchases.
    public class GameGlobalData
    {
        // This build is the A version of the product.
        public static bool IsBVersion = false;

        [Inject]
        public TallenorStoreControl StoreControl { get; set; }

        public TallenorSceneID CurSceneID { get; set; }

        public TallenorSceneID FrontSceneID { get; set; }

        public bool IsPurchased(TallenorStoreID productId)
        {
            return StoreControl.IsPurchased(productId);
        }

        // The hair salon is played with the full version only.
        public bool IsSceneLock(TallenorSceneID sceneId)
        {
            return sceneId == TallenorSceneID.Hairsalon && !IsPurchased(TallenorStoreID.FullVersion);
        }

        public static string GetFlurrySceneName(TallenorSceneID sceneId)
        {
            return sceneId.ToString();
        }
    }
}
