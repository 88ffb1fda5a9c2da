using TabTale;

namespace Game
{
    // The base of the personal stylist's controls: the scene's manager starts each (Init, which makes it their Owner)
    // and ends it (Clean) when the scene is left.
    public class GamePersonalControlBase : GameView
    {
        protected GamePersonalSceneManager Owner { get; private set; }

        public virtual void Init(GamePersonalSceneManager owner)
        {
            Owner = owner;
        }

        public virtual void Clean()
        {
        }
    }
}
