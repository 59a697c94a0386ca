using UnityEngine;

/// <summary>
/// Member values follow declaration order: Default is 0 and UI is 1.
/// </summary>
public enum LayerName
{
    /// <summary> The default layer for all objects apart from UI objects. </summary>
    Default,

    /// <summary> The UI layer for all UI objects. </summary>
    UI,
}
