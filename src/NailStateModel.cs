/*
 * Lockable state model holding NailStateData, with no behavior of its own.
 */
using ZenmeNia;


public class NailStateModel : TallenorLockableStateModel<NailStateData>
{
    public NailStateModel()
        : base()
    {
    }
}
