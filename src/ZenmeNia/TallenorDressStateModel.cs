namespace ZenmeNia
{
    // The role's dress items the player owns.
    public class TallenorDressStateData : TallenorLockableStateData
    {
        public override string GetStateName()
        {
            return "dressStateData";
        }

        public override TallenorLockableStateData Create()
        {
            return new TallenorDressStateData();
        }
    }

    public class TallenorDressStateModel : TallenorLockableStateModel<TallenorDressStateData>
    {
    }
}
