// Random numbers for the game's picks.
public static class CCRandom
{
    // From min up to, not including, max.
    public static int Range(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }
}
