/*
 * Reflection binding options as bit flags; each named value is a distinct power of two, so Public
 * | Instance gives 3.
 */
namespace MarkerMetro.Unity.WinLegacy.Reflection
{
    using System;

    [Flags]
    public enum BindingFlags
    {
        Default = 0,
        Public = 1,
        Instance = 2,
        InvokeMethod = 4,
        NonPublic = 8,
        Static = 16,
        FlattenHierarchy = 32,
        DeclaredOnly = 64,
        IgnoreCase = 128
    }
}
