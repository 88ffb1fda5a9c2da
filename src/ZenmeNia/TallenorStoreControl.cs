using Game;

namespace ZenmeNia
{
    // The game's front to the store: what the player has bought.
    public class TallenorStoreControl
    {
        public bool IsPurchased(TallenorStoreID productId)
        {
            return TabTale.Store.IsPurchased(productId.ToString());
        }
    }
}
