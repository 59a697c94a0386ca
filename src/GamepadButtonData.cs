using UnityEngine;

/// <summary>
/// The glyphs of one gamepad button, one per console; the asset is named after the InputControlType.
/// </summary>
[CreateAssetMenu]
public class GamepadButtonData : ScriptableObject
{
    public Sprite xboxIcon;
    public Sprite playstationIcon;
    public Sprite switchIcon;

    /// <summary>
    /// A PC player with a gamepad sees the Xbox glyphs.
    /// </summary>
    public Sprite GetIcon(AsftuMainManager.Platform platform)
    {
        switch (platform)
        {
            case AsftuMainManager.Platform.Playstation:
                return playstationIcon;
            case AsftuMainManager.Platform.NintendoSwitch:
                return switchIcon;
            default:
                return xboxIcon;
        }
    }
}
