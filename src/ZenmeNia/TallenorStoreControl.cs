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

    // What the player has bought may have changed.
    public class TallenorStoreUpdateStateSignal : strange.extensions.signal.impl.Signal
    {
    }
}
