/*
 * Asset holding keyboard and gamepad legend data. Each lookup returns the first entry whose name
 * equals the key or control enum name, or the type's default when none matches.
 */
using UnityEngine;
using InControl;

public class ButtonLegendLibrary : ScriptableObject
{

    public Sprite keyboardBaseIcon;

    [SerializeField] KeyboardKeyData[] keyboardKeyDatas;
    [SerializeField] GamepadButtonData[] gamepadButtonDatas;

    public KeyboardKeyData GetKeyboardKeyData(Key key)
    {
        return System.Array.Find(keyboardKeyDatas, x => x.name == key.ToString());
    }

    public GamepadButtonData GetGamepadButtonData(InputControlType type)
    {
        return System.Array.Find(gamepadButtonDatas, x => x.name == type.ToString());
    }



}
