namespace ZenmeNia
{
    // The game's own debug log, which files may take for Debug; none of the files in the build logs through it.
    public static class TallenorDebug
    {
    }
}
