using System;

// Name fragments taken from enum values.
public static class CCEnum
{
    // The part of the value's name at the index, the name split at its underscores ("Shape" is part 0 of Shape).
    public static string Get(Enum value, int index)
    {
        return value.ToString().Split('_')[index];
    }
}
