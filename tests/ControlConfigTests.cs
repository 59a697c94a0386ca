/*
 * Drives the pause menu's control configuration page with simulated keys and a pad, then reads the
 * resulting InControl key bindings. OpenControlConfigInGame starts a new game, walks the pause and
 * settings menus to the page, and returns its first row. The tests cover rebinding and its
 * persistence across a reset and reboot. They also cover swapping a key another action holds,
 * refusing a reserved key, restoring defaults, and the pad case, where Confirm starts no
 * listening.
 */
using System.Collections.Generic;
using System.Linq;
using InControl;
using TMPro;
using UnityEngine;
using Xunit;
using Binding = PlayerKeybinding.KeyBindingType;

// The control configuration page: Confirm on an action row, then a new key.
public class ControlConfigTests : GameTest
{
    /// <summary>
    /// Valid only once the pause menu singleton exists, that is after a game has started.
    /// </summary>
    static PauseMenuChildControlConfig Page => (PauseMenuChildControlConfig)PauseMenu.Instance.childControlConfig;

    /// <summary>
    /// The action's keyboard keys in binding order; OfType drops non-keyboard sources such as pad
    /// buttons.
    /// </summary>
    static Key[] Keys(Binding action) =>
        InputManager.Instance.playerkeybind.GetKeyBinding(action).UnfilteredBindings.OfType<KeyBindingSource>().Select(b => b.Control.GetInclude(0)).ToArray();

    /// <summary>In game, the page opened from the settings page; its first row, Interact's.</summary>
    static PauseMenuButtonControlConfigUI OpenControlConfigInGame()
    {
        NewGame();
        // Escape opens the pause menu; Down then Z enters the second entry, the settings page.
        Press(KeyCode.Escape);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Z);
        // The control config entry is the fifth on settings, four Downs from the top.
        for (int i = 0; i < 4; i++) Press(KeyCode.DownArrow);
        Press(KeyCode.Z);
        // The page's private row list; row 0 is cast to the control config row type.
        return (PauseMenuButtonControlConfigUI)Field<List<PauseMenuButtonUI>>(Page, "optionArr")[0];
    }

    static string Label(PauseMenuButtonControlConfigUI row) => Field<TMP_Text>(row.buttonLegend, "buttonLabel").text;

    [Fact]
    public void ConfirmThenANewKeyReplacesTheBindingAndTheSavedBindingsComeBackOnTheNextBoot()
    {
        var row = OpenControlConfigInGame();
        Assert.True(Page.gameObject.activeSelf);
        Assert.Equal("Z", Label(row));

        // Z on the row shows the press-a-button prompt; V then replaces only the first key,
        // keeping Space and Return.
        Press(KeyCode.Z);
        Assert.True(row.pressAButtonText.gameObject.activeSelf);
        Press(KeyCode.V);
        Assert.False(row.pressAButtonText.gameObject.activeSelf);
        Assert.Equal(new[] { Key.V, Key.Space, Key.Return }, Keys(Binding.Interact));
        Assert.Equal("V", Label(row));

        // X backs out to settings, and a second X goes further out.
        Press(KeyCode.X);
        Assert.True(PauseMenu.Instance.childSettings.gameObject.activeSelf);
        Press(KeyCode.X);

        // Engine.Reset and a fresh boot discard runtime state, so V coming back shows the binding
        // was saved and reloaded.
        Engine.Reset();
        GameScenes.Register();
        Boot();
        Frames(3);
        Assert.Equal(new[] { Key.V, Key.Space, Key.Return }, Keys(Binding.Interact));
    }

    [Fact]
    public void AKeyOfAnotherActionIsSwappedAReservedKeyIsRefusedAndDefaultRestoresAll()
    {
        OpenControlConfigInGame();
        Press(KeyCode.DownArrow);
        Press(KeyCode.Z);
        // LeftShift belongs to Run, so taking it for Cancel hands Run Cancel's old key, X.
        Press(KeyCode.LeftShift);
        Assert.Equal(new[] { Key.LeftShift }, Keys(Binding.Cancel));
        Assert.Equal(new[] { Key.X }, Keys(Binding.Run));

        Press(KeyCode.DownArrow);
        Press(KeyCode.Z);
        // A on the Special row is refused and Special keeps C.
        Press(KeyCode.A);
        Assert.Equal(new[] { Key.C }, Keys(Binding.Special));

        // Three more Downs reach the default button, shown while the keyboard is in use; Z
        // restores X for Cancel and LeftShift for Run.
        for (int i = 0; i < 3; i++) Press(KeyCode.DownArrow);
        Assert.True(Page.defaultButton.gameObject.activeSelf);
        Press(KeyCode.Z);
        Assert.Equal(new[] { Key.X }, Keys(Binding.Cancel));
        Assert.Equal(new[] { Key.LeftShift }, Keys(Binding.Run));
    }

    [Fact]
    public void AfterAPadWasUsedConfirmStartsNoListeningAndTheDefaultRowIsHidden()
    {
        var row = OpenControlConfigInGame();
        Press(KeyCode.Z);
        // A pad press while listening ends the listening: the prompt is hidden, V binds nothing
        // and Interact keeps Z, Space, Return.
        InControl.InputManager.AttachGamepad();
        Pad(InputControlType.DPadDown);
        Press(KeyCode.V);
        Assert.False(row.pressAButtonText.gameObject.activeSelf);
        Assert.Equal(new[] { Key.Z, Key.Space, Key.Return }, Keys(Binding.Interact));
        // Action1, the pad's confirm, does not start listening again.
        Pad(InputControlType.Action1);
        Assert.False(row.pressAButtonText.gameObject.activeSelf);

        // Backing out with Action2 and reopening with the pad shows the page without its default
        // button.
        Pad(InputControlType.Action2);
        for (int i = 0; i < 4; i++) Pad(InputControlType.DPadDown);
        Pad(InputControlType.Action1);
        Assert.True(Page.gameObject.activeSelf);
        Assert.False(Page.defaultButton.gameObject.activeSelf);
    }
}
