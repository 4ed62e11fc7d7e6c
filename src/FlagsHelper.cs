/*
 * Tests, sets and clears bits of a [Flags] enum value through its integer value.
 */
using System;

public static class FlagsHelper
{
    /// <summary>
    /// True when any bit of flag is set in flags.
    /// </summary>
    public static bool IsSet<T>(this T flags, T flag) where T : struct, Enum
    {
        return (Convert.ToInt64(flags) & Convert.ToInt64(flag)) != 0;
    }

    public static void Set<T>(ref T flags, T flag) where T : struct, Enum
    {
        flags = (T)Enum.ToObject(typeof(T), Convert.ToInt64(flags) | Convert.ToInt64(flag));
    }

    public static void Unset<T>(ref T flags, T flag) where T : struct, Enum
    {
        flags = (T)Enum.ToObject(typeof(T), Convert.ToInt64(flags) & ~Convert.ToInt64(flag));
    }
}
