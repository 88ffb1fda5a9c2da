/// <summary>
/// Declares the argument-less signal that NailUIControl listens to for hiding the hand guide. It
/// also defines a scene module that binds this signal and NailStateModel on init and unbinds both
/// on cleanup.
/// </summary>
public class NailHideStateGuideSingal : strange.extensions.signal.impl.Signal
{

}
namespace ZenmeNia
{
    public class NailSceneModule : TallenorSceneModuleBase
    {
        protected override void InitSignals()
        {
            base.InitSignals();
            Bind<NailHideStateGuideSingal>();
        }

        protected override void CleanSignals()
        {
            base.CleanSignals();
            Unbind<NailHideStateGuideSingal>();
        }

        protected override void InitDatas()
        {
            base.InitDatas();
            // The nail items' locks, saved as "nailStateData".
            Bind<NailStateModel>();
        }
        protected override void CleanDatas()
        {
            base.CleanDatas();
            Unbind<NailStateModel>();
        }
    }
}
