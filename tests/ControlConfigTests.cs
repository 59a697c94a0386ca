using System.Collections.Generic;
using System.Linq;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Binding = PlayerKeybinding.KeyBindingType;

// J13: the control configuration page: Confirm on an action row, then a new key.
public class ControlConfigTests : GameTest
{
    static PauseMenuChildControlConfig Page => (PauseMenuChildControlConfig)PauseMenu.Instance.childControlConfig;
    static readonly Binding[] Actions = { Binding.Interact, Binding.Cancel, Binding.Special, Binding.Run, Binding.BookMenu };

    static Key[] Keys(Binding action) =>
        InputManager.Instance.playerkeybind.GetKeyBinding(action).UnfilteredBindings.OfType<KeyBindingSource>().Select(b => b.Control.GetInclude(0)).ToArray();

    static LocalizedTextMeshPro Text(string name, Transform parent) =>
        GameScenes.Place<TextMeshProUGUI>(name, parent, true).gameObject.AddComponent<LocalizedTextMeshPro>();

    /// <summary>In game, the page's rows (one an action, its key prompt beside it, then "default"), opened from the settings page.</summary>
    static List<PauseMenuButtonControlConfigUI> OpenControlConfigInGame()
    {
        NewGame();
        var rows = new List<PauseMenuButtonControlConfigUI>();
        Engine.RegisterScene("ControlRows", () =>
        {
            var listView = Field<ListView>(Page, "listView");
            listView.numberOfEntryCanBeShown = Actions.Length + 1;
            foreach (var action in Actions)
            {
                var row = GameScenes.Place<TextMeshProUGUI>(action + "Row", listView.entryContainer, true).gameObject;
                row.AddComponent<ListViewEntry>();
                var ui = row.AddComponent<PauseMenuButtonControlConfigUI>();
                ui.buttonLegend = GameScenes.Place<ButtonLegendUI>("Legend", row.transform, true).Set("key", action).Set("actionKeyLabel", Text("Label", row.transform));
                ui.pressAButtonText = Text("PressAButton", row.transform);
                ui.pressAButtonText.gameObject.SetActive(false);
                rows.Add(ui);
            }
            var defaultRow = GameScenes.Place<TextMeshProUGUI>("DefaultRow", listView.entryContainer, true).gameObject;
            defaultRow.AddComponent<PauseMenuButtonUI>();
            Page.defaultButton = defaultRow.AddComponent<ListViewEntry>();
            Page.Set("optionArr", rows.Cast<PauseMenuButtonUI>().ToList());
        });
        Engine.LoadSceneNow("ControlRows", LoadSceneMode.Additive);
        Press(KeyCode.Escape);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Z);
        for (int i = 0; i < 4; i++) Press(KeyCode.DownArrow);
        Press(KeyCode.Z);
        return rows;
    }

    static string Label(PauseMenuButtonControlConfigUI row) => Field<TMP_Text>(row.buttonLegend, "buttonLabel").text;

    [Fact]
    public void ConfirmThenANewKeyReplacesTheBindingAndTheSavedBindingsComeBackOnTheNextBoot()
    {
        var rows = OpenControlConfigInGame();
        Assert.True(Page.gameObject.activeSelf);
        Assert.Equal("Z", Label(rows[0]));

        Press(KeyCode.Z);
        Assert.True(rows[0].pressAButtonText.gameObject.activeSelf);
        Press(KeyCode.V);
        Assert.False(rows[0].pressAButtonText.gameObject.activeSelf);
        Assert.Equal(new[] { Key.V, Key.Space, Key.Return }, Keys(Binding.Interact));
        Assert.Equal("V", Label(rows[0]));

        Press(KeyCode.X);
        Assert.True(PauseMenu.Instance.childSettings.gameObject.activeSelf);
        Press(KeyCode.X);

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
        Press(KeyCode.LeftShift);
        Assert.Equal(new[] { Key.LeftShift }, Keys(Binding.Cancel));
        Assert.Equal(new[] { Key.X }, Keys(Binding.Run));

        Press(KeyCode.DownArrow);
        Press(KeyCode.Z);
        Press(KeyCode.A);
        Assert.Equal(new[] { Key.C }, Keys(Binding.Special));

        for (int i = 0; i < 3; i++) Press(KeyCode.DownArrow);
        Assert.True(Page.defaultButton.gameObject.activeSelf);
        Press(KeyCode.Z);
        Assert.Equal(new[] { Key.X }, Keys(Binding.Cancel));
        Assert.Equal(new[] { Key.LeftShift }, Keys(Binding.Run));
    }

    [Fact]
    public void AfterAPadWasUsedConfirmStartsNoListeningAndTheDefaultRowIsHidden()
    {
        var rows = OpenControlConfigInGame();
        InControl.InputManager.AttachGamepad();
        Pad(InputControlType.Action1);
        Assert.False(rows[0].pressAButtonText.gameObject.activeSelf);

        Pad(InputControlType.Action2);
        for (int i = 0; i < 4; i++) Pad(InputControlType.DPadDown);
        Pad(InputControlType.Action1);
        Assert.True(Page.gameObject.activeSelf);
        Assert.False(Page.defaultButton.gameObject.activeSelf);
    }
}
