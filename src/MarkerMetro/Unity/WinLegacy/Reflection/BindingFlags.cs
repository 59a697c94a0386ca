namespace MarkerMetro.Unity.WinLegacy.Reflection
{
    using System;

    [Flags]
    public enum BindingFlags
    {
        /// <summary>
        /// Values are explicit, so members keep them even if reordered.
        /// </summary>
        Default = 0,
        Public = 1,
        Instance = 2,
        InvokeMethod = 3,
        NonPublic = 4,
        Static = 5,
        FlattenHierarchy = 6,
        DeclaredOnly = 7,
        IgnoreCase = 8
    }
}
