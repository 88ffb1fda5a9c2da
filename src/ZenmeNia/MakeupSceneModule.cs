using Game;

namespace ZenmeNia
{
    // A makeup scene's own signal and its catalogue T, which the scene's views get as ITallenorMakeupData.
    public class MakeupSceneModule<T> : TallenorSceneModuleBase where T : ITallenorMakeupData
    {
        protected override void InitSignals()
        {
            base.InitSignals();
            Bind<MakeupCategoryClickSignal>();
        }

        protected override void CleanSignals()
        {
            base.CleanSignals();
            Unbind<MakeupCategoryClickSignal>();
        }

        protected override void InitDatas()
        {
            base.InitDatas();
            TallenorRoot.Binder.Bind<ITallenorMakeupData>().To<T>().ToSingleton();
        }

        protected override void CleanDatas()
        {
            base.CleanDatas();
            Unbind<ITallenorMakeupData>();
        }
    }
}
