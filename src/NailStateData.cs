/*
 * Lockable state data stored under the state name "nailStateData"; Create returns a fresh instance
 * of this type.
 */
using UnityEngine;



public class NailStateData : ZenmeNia.TallenorLockableStateData
{
    
    public NailStateData()
        : base()
    {
    }
    
    public override string GetStateName()
    {
        return "nailStateData";
    }
    public override ZenmeNia.TallenorLockableStateData Create()
    {
        return new NailStateData();
    }
}
