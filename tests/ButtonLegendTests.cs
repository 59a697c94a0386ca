/*
 * Checks that key prompts follow the last input used: keyboard labels from the bindings, pad glyph
 * names after a gamepad press, and labels again after a key press. The platform override picks
 * which glyph set is shown. Both tests start a new game and attach a gamepad.
 */
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Key prompts: the legends along the pause menu's edge, and button tags in text.
public class ButtonLegendTests : GameTest
{
    [Fact]
    public void ThePauseLegendsShowTheBoundKeysLabelThenThePadGlyphOfTheLastDeviceOrThePlatformOverride()
    {
        NewGame();
        Press(KeyCode.Escape);
        // Legend 3 is the Cancel prompt, as the next assertion checks; legend 2 shows Z.
        var cancel = PauseMenu.Instance.bottomButtonLegendArr[3];
        string Label() => Field<TMPro.TMP_Text>(cancel, "buttonLabel").text;
        Sprite Glyph() => Field<Image>(cancel, "icon").sprite;
        Assert.Equal(PlayerKeybinding.KeyBindingType.Cancel, cancel.Key);
        Assert.Equal("X", Label());
        Assert.Equal("Z", Field<TMPro.TMP_Text>(PauseMenu.Instance.bottomButtonLegendArr[2], "buttonLabel").text);

        InControl.InputManager.AttachGamepad();
        // A bumper press makes the pad the last device, which hides the label and shows the glyph.
        Pad(InputControlType.LeftBumper);
        Assert.False(Field<Transform>(cancel, "buttonLabelContainer").gameObject.activeSelf);
        Assert.Equal("Xbox_Action2", Glyph().name);

        // A key press switches back to the keyboard label.
        Press(KeyCode.UpArrow);
        Assert.Equal("X", Label());
        Assert.True(Field<Transform>(cancel, "buttonLabelContainer").gameObject.activeSelf);
        AsftuMainManager.overridePlatform = AsftuMainManager.Platform.Playstation;
        Frames(1);
        Assert.Equal("PS_Action2", Glyph().name);
    }

    [Fact]
    public void ButtonTagsInTextBecomeTheKeyLabelOrThePadGlyphName()
    {
        NewGame();
        string Text() => ButtonLegendManager.Instance.ReplaceButtonTagInString("Press <ButtonInteract> to talk, <ButtonRun> to run.");
        Assert.Equal("Press [Z] to talk, [Shift] to run.", Text());

        InControl.InputManager.AttachGamepad();
        Pad(InputControlType.LeftBumper);
        Assert.Equal("Press <sprite name=\"Xbox_Action1\"> to talk, <sprite name=\"Xbox_Action2\"> to run.", Text());

        Press(KeyCode.UpArrow);
        AsftuMainManager.overridePlatform = AsftuMainManager.Platform.NintendoSwitch;
        // After the key press, the Switch override still turns each tag into a Switch glyph tag.
        Assert.Equal("Press <sprite name=\"Switch_Action1\"> to talk, <sprite name=\"Switch_Action2\"> to run.", Text());
    }
}
