/*
 * Turns button tags in text into TextMeshPro sprite tags or bracketed key names for the player's
 * current device. A lazily created single instance builds one <Button...> tag per key binding type
 * and loads the legend library from Resources. ReplaceButtonTagInString swaps each tag it finds
 * for the result of GetButtonTextMeshproTag. That method reads the player's bindings for the
 * action and uses the one matching the last used device.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;

/* ---- Example ----
 * 
 * input: <ButtonInteract> to interact
 * return: ' [!]' to interact
 * 
*/

public class ButtonLegendManager
{
    private static ButtonLegendManager instance;

    public static ButtonLegendManager Instance
    {
        get
        {
            if(instance==null)
            {
                instance = new ButtonLegendManager();
            }

            return instance;
        }
    }


    const string ICON_RESOURCE_PATH = "ControlUI";

    List<string> keyCodeLookupTexts;
    ButtonLegendLibrary library;

    public ButtonLegendManager()
    {
        keyCodeLookupTexts = new List<string>();
        
        //Action keys
        var bindingTypes = System.Enum.GetValues(typeof(PlayerKeybinding.KeyBindingType));
        for(int i=0; i<bindingTypes.Length; i++)
        {
            // Tags are stored in enum order, and ReplaceButtonTagInString casts the list index
            // back to the type, so the two match only while the enum values run 0, 1, 2 and so on.
            keyCodeLookupTexts.Add(string.Format("<Button{0}>", bindingTypes.GetValue(i)));
        }

        library = Resources.Load<ButtonLegendLibrary>("ButtonLegendLibrary");

    }

    public string ReplaceButtonTagInString(string text)
    {
        for (int i = 0; i < keyCodeLookupTexts.Count; i++)
        {
            string lookupText = keyCodeLookupTexts[i];


            // Replace swaps every occurrence of the tag in one call.
            if (text.IndexOf(lookupText) >= 0)
            {
                text = text.Replace(lookupText, GetButtonTextMeshproTag((PlayerKeybinding.KeyBindingType)i));
            }
        }

        return text;
    }

    public string GetButtonTextMeshproTag(PlayerKeybinding.KeyBindingType keyCode)
    {
        // Only the PC platform consults the last device, and there mouse input counts as keyboard.
        // Console platforms always use controller bindings.
        InputDeviceClass inputDeviceClass = (InputManager.Instance.GetLastInputPlatform()==AsftuMainManager.Platform.Pc)? 
            InputManager.Instance.playerkeybind.LastDeviceClass : InputDeviceClass.Controller;




        if (inputDeviceClass == InputDeviceClass.Mouse) inputDeviceClass = InputDeviceClass.Keyboard;

        var keybinding = InputManager.Instance.playerkeybind.GetKeyBinding(keyCode);


        var bindings = keybinding.UnfilteredBindings;

        // The first binding for the device class wins.
        foreach (var b in bindings)
        {
            if(b.DeviceClass == inputDeviceClass)
            {
                if (inputDeviceClass == InputDeviceClass.Keyboard)
                {
                    // Only the first included key of a keyboard binding is shown.
                    var keyboardKeyCode = (b as KeyBindingSource).Control.GetInclude(0);

                    KeyboardKeyData keyboardKeyData = library.GetKeyboardKeyData(keyboardKeyCode);

                    if (keyboardKeyData.icon == null)
                    {
                        // A key without an icon shows its localized name in brackets. Otherwise it
                        // becomes a sprite tag such as <sprite name="Keyboard_Space">.
                        return @"[" + LocalizationManager.GetLocalizedValue(LocalizationCategory.Keyboard, keyboardKeyCode.ToString()) + @"]";
                    }
                    else
                    {
                        return @"<sprite name=" + string.Concat(@"""Keyboard_", keyboardKeyCode.ToString(), @""">");
                    }
                }
                else
                {
                    return @"<sprite name=""" + GetControllerButtonName(b, InputManager.Instance.GetLastInputPlatform()) + @""">";
                }
            }
        }

        // With no binding for the device the result is empty, so the tag vanishes from the text.
        return "";

    }

    public string GetControllerButtonName(BindingSource binding, AsftuMainManager.Platform platform)
    {
        var inputControlType = (binding as DeviceBindingSource).Control;
        
        string prefix = "";

        switch(platform)
        {
            case AsftuMainManager.Platform.Xbox:
                prefix = "Xbox";
                break;
            case AsftuMainManager.Platform.Playstation:
                prefix = "PS";
                break;
            case AsftuMainManager.Platform.NintendoSwitch:
                prefix = "Switch";
                break;
        }

        // Platforms other than the three consoles get no prefix, so Action1 on PC gives
        // "_Action1".
        prefix = prefix + "_" + inputControlType.ToString();

        return prefix;
    }

    public Sprite GetControllerButtonSprite(BindingSource binding, AsftuMainManager.Platform platform)
    {
        DeviceBindingSource deviceBinding = (binding as DeviceBindingSource);
        GamepadButtonData gamepadButtonData = library.GetGamepadButtonData(deviceBinding.Control);

        return gamepadButtonData.GetIcon(platform);
    }

}
