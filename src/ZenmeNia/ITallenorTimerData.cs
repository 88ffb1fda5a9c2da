/*
 * Read-only view of a timer: running, target reached, target time.
 */
namespace ZenmeNia
{
    public interface ITallenorTimerData
    {
        bool IsTiming { get; }
        bool IsTargetReached { get; }
        System.DateTime TargetTime { get; }
    }
}
