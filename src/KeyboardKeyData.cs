using UnityEngine;

/// <summary>
/// The glyph of one keyboard key in the button legend; the asset is named after the InControl Key.
/// A key without an icon is shown by its localised name instead.
/// </summary>
[CreateAssetMenu]
public class KeyboardKeyData : ScriptableObject
{
    public Sprite icon;
}
