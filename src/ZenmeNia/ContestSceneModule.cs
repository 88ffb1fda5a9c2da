using Game;

namespace ZenmeNia
{
    // The contest scene's own signals: the stylist's side remarks and the roles' turns.
    public class ContestSceneModule : TallenorSceneModuleBase
    {
        protected override void InitSignals()
        {
            base.InitSignals();
            Bind<AsideShowSignal>();
            Bind<AsideHideSignal>();
            Bind<ContestRotateSingal>();
        }

        protected override void CleanSignals()
        {
            base.CleanSignals();
            Unbind<AsideShowSignal>();
            Unbind<AsideHideSignal>();
            Unbind<ContestRotateSingal>();
        }
    }
}
