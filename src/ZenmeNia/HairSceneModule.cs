// The hair salon's particle of a finished style; nothing plays it yet.
public class HairSalonPlayCompletePSSignal : strange.extensions.signal.impl.Signal
{
}

// The hair salon's state that its parts share: the panel is in and the hair may be worked on.
public class HairSalonData
{
    private static HairSalonData s_Instance;

    public bool canDrag;

    public static HairSalonData Instance
    {
        get { return s_Instance ?? (s_Instance = new HairSalonData()); }
    }
}

namespace ZenmeNia
{
    public class HairSceneModule : TallenorSceneModuleBase
    {
        protected override void InitSignals()
        {
            base.InitSignals();
            Bind<HairSalonPlayCompletePSSignal>();
        }

        protected override void CleanSignals()
        {
            base.CleanSignals();
            Unbind<HairSalonPlayCompletePSSignal>();
        }
    }
}
