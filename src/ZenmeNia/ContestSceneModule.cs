using Game;

namespace ZenmeNia
{
    // The contest scene's own signals: the stylist's side remarks, the roles' turns and the stars dropped in the vote (the
    // gold stars are the fans' stars: one signal under both names).
    public class ContestSceneModule : TallenorSceneModuleBase
    {
        protected override void InitSignals()
        {
            base.InitSignals();
            Bind<AsideShowSignal>();
            Bind<AsideHideSignal>();
            Bind<ContestRotateSingal>();
            Bind<GoldCreateAddStarSignal>();
            TallenorRoot.Binder.Bind<FansCreateAddStarSignal>().ToValue(TallenorRoot.GetInstance<GoldCreateAddStarSignal>());
            Bind<GameCollectStarSignal>();
        }

        protected override void CleanSignals()
        {
            base.CleanSignals();
            Unbind<AsideShowSignal>();
            Unbind<AsideHideSignal>();
            Unbind<ContestRotateSingal>();
            Unbind<GoldCreateAddStarSignal>();
            Unbind<FansCreateAddStarSignal>();
            Unbind<GameCollectStarSignal>();
        }
    }
}
