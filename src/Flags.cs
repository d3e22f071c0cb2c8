/*
 * Static helpers that set, clear, toggle and test bits of flag enums by boxing each value and
 * unboxing it as int. Only enums whose underlying type is int work; for any other underlying type
 * the cast throws InvalidCastException.
 */
#region Namespaces
using System;

#endregion // Namespaces

/// <summary>
/// Provides support for using enumerations as bit fields. This class cannot be inherited.
/// </summary>
/// <remarks>
/// <para>It is strongly recommended that the bit flag enumeration types
/// defines a zero value named "None". For example:
/// <code>
/// [Flags]
/// public enum MyColor
/// {
///		None = 0,
///		Red = 1,
///		Green = 2,
///		Blue = 4
/// }
/// </code>
/// </para>
/// </remarks>
public static class Flags
{
    /// <summary>
    /// Sets the flags in <paramref name="mask"/>.
    /// </summary>
    /// <typeparam name="T">The flag enumeration type.</typeparam>
    /// <param name="mask">The value on which to set the flag.</param>
    /// <param name="flag">The flag to set.</param>
    public static void Set<T>(ref T mask, T flag) where T : struct
    {
        // The detour through object is needed because a generic T cannot be cast to int directly.
        int x = (int)(object)mask;
        int n = (int)(object)flag;
        mask = (T)(object)(x | n);
    }

    /// <summary>
    /// Unsets the flags in <paramref name="mask"/>.
    /// </summary>
    /// <typeparam name="T">The flag enumeration type.</typeparam>
    /// <param name="mask">The value on which to unset the flag.</param>
    /// <param name="flag">The flag to unset.</param>
    public static void Unset<T>(ref T mask, T flag) where T : struct
    {
        int x = (int)(object)mask;
        int n = (int)(object)flag;
        // Clears every bit of flag, e.g. mask 7 with flag 2 gives 7 & ~2 = 5.
        mask = (T)(object)(x & ~n);
    }

    /// <summary>
    /// Toggles the flags in <paramref name="mask"/>.
    /// </summary>
    /// <typeparam name="T">The flag enumeration type.</typeparam>
    /// <param name="mask">The value on which to toggle the flag.</param>
    /// <param name="flag">The flag to toggle.</param>
    public static void Toggle<T>(ref T mask, T flag) where T : struct
    {
        // Not a bitwise XOR: if any bit overlaps, all of flag's bits are cleared, e.g. mask 1 and
        // flag 3 give 0, not 2. A zero flag never matches, so it goes to Set, which leaves mask
        // unchanged.
        if (Flags.Contains(mask, flag))
        {
            Flags.Unset(ref mask, flag);
        }
        else
        {
            Flags.Set(ref mask, flag);
        }
    }

    /// <summary>
    /// Determines whether the flags in <paramref name="mask"/> share any flag
    /// with <paramref name="flag"/>.
    /// </summary>
    /// <typeparam name="T">The flag enumeration type.</typeparam>
    /// <param name="mask">The value to test.</param>
    /// <param name="flag">The flag to test against.</param>
    /// <returns><c>true</c> if the flags in <paramref name="mask"/> share any
    /// of the flags in <paramref name="flag"/>; otherwise <c>false</c>.</returns>
    public static bool Contains<T>(T mask, T flag) where T : struct
    {
        // True on any shared bit, not all of them: mask 3 (Red|Green) against flag 6 (Green|Blue)
        // gives 3 & 6 = 2, so true.
        return Flags.Contains((int)(object)mask, (int)(object)flag);
    }

    public static bool Contains(int mask, int flag)
    {
        return (mask & flag) != 0;
    }
}
