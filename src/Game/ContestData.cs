namespace Game
{
    // The contest's state that outlives its scene.
    public class ContestData
    {
        // A contest was just finished: the map plays its fireworks once on the way back.
        public static bool IsFinish { get; set; }

        // A contest is being prepared: the styling scenes lead back to it.
        public static bool InReady { get; set; }
    }
}
