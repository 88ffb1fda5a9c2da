// Stand-in for the publisher's SDK (TabTale): GameView, the StrangeIoC view with the hooks the game overrides. After
// the view registers with its context in Awake (its [Inject] members set), OnRegister and AddListeners run; on destroy,
// RemoveListeners and OnUnRegister.
namespace TabTale
{
    public class GameView : strange.extensions.mediation.impl.View
    {
        protected override void Awake()
        {
            base.Awake();
            if (registeredWithContext)
            {
                OnRegister();
                AddListeners();
            }
        }

        protected override void OnDestroy()
        {
            if (registeredWithContext)
            {
                RemoveListeners();
                OnUnRegister();
            }
            base.OnDestroy();
        }

        protected virtual void OnRegister()
        {
        }

        protected virtual void OnUnRegister()
        {
        }

        protected virtual void AddListeners()
        {
        }

        protected virtual void RemoveListeners()
        {
        }
    }
}
