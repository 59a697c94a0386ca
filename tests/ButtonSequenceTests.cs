/*
 * Maps the sequence prompts' key types to keyboard keys and builds button-sequence minigames under
 * a UI canvas for testing. ButtonSequenceTests' Build boots, builds the game with its success and
 * fail blocks in a Ch3 scene and then calls StartMinigame. Each test answers the prompts through
 * Enter, or with a wrong or too-early press. Assertions read the game's private prompt list and
 * current index.
 */
using System.Collections.Generic;
using System.Linq;
using com.alvaren.asftu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameScenes;

/// <summary>Keys for the button-sequence prompts, for the tests of the minigames built on it.</summary>
public abstract class SequenceTest : GameTest
{
    /// <summary>
    /// A key type missing from this map makes Key throw KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<InputKeyType, KeyCode> keys = new Dictionary<InputKeyType, KeyCode>
    {
        [InputKeyType.Up] = KeyCode.UpArrow, [InputKeyType.Right] = KeyCode.RightArrow, [InputKeyType.Down] = KeyCode.DownArrow,
        [InputKeyType.Left] = KeyCode.LeftArrow, [InputKeyType.Interact] = KeyCode.Z, [InputKeyType.Cancel] = KeyCode.X, [InputKeyType.Special] = KeyCode.C,
    };

    /// <summary>
    /// Reads the private prompt list that StartMinigame fills.
    /// </summary>
    protected static List<MinigameButtonSequenceInputObject> Prompts(MinigameButtonSequence game) =>
        Field<List<MinigameButtonSequenceInputObject>>(game, "currentSequence");

    protected static KeyCode Key(InputKeyType type) => keys[type];

    /// <summary>Answers one prompt as often as it needs; a two-key prompt by holding the first key, then pressing the second.</summary>
    protected static void Enter(MinigameButtonSequenceInputObject prompt)
    {
        var first = Key(prompt.Data.keyList[0]);
        // Counts down from the prompt's current Hp, so a prompt with Hp 2 is answered twice.
        for (int hp = prompt.Hp; hp > 0; hp--)
        {
            if (prompt.Data.keyList.Count == 1) { Press(first); continue; }
            // A pair is held: the first key goes down, a frame passes, the second is pressed, then
            // the first is released, and this repeats each round.
            Engine.PressKey(first);
            Frames(1);
            Press(Key(prompt.Data.keyList[1]));
            Engine.ReleaseKey(first);
            Frames(1);
        }
    }

    /// <summary>The minigame's object under a canvas seen by the UI camera, as the scene holds it.</summary>
    protected static T PlaceSequence<T>(string name, System.Type ui = null) where T : MinigameButtonSequence
    {
        var canvas = Place<Canvas>(name + "Canvas");
        canvas.worldCamera = AsftuMainCamera.Instance.UICamera;
        var game = Place<T>(name, canvas.transform);
        // The cast throws unless the given type derives from MinigameButtonSequenceUI; without a
        // type, the base UI is used.
        game.ui = (MinigameButtonSequenceUI)new GameObject("UI", typeof(RectTransform)).AddComponent(ui ?? typeof(MinigameButtonSequenceUI));
        // SetParent with false keeps the UI's local layout under the game object.
        game.ui.transform.SetParent(game.transform, false);
        game.ui.iconContainer = Place<HorizontalLayoutGroup>("Icons", game.ui.transform, true).transform;
        return game;
    }
}

// The button sequence — the right presses (two-key holds too) in time run the success block, a wrong press
// starts the sequence over, and running out of time runs the fail block.
public class ButtonSequenceTests : SequenceTest
{
    MinigameButtonSequence game;
    FlowBlock success, fail;

    void Build(params MinigameButtonSequenceInputData[] inputs)
    {
        Boot();
        Frames(2);
        Scene("Ch3", () =>
        {
            game = PlaceSequence<MinigameButtonSequence>("ButtonSequence");
            success = new FlowBlock("Success");
            fail = new FlowBlock("Fail", success.Flowchart.gameObject);
            game.flowchart = success.Flowchart;
            // Blocks are named, not referenced, and the inputs are set only when a test gives
            // some.
            game.Set("flowchartSuccessBlock", "Success").Set("flowchartFailBlock", "Fail").Set("maxButtonHP", 2);
            if (inputs.Length > 0) game.Set("inputCollections", inputs);
        });
        // Started after the scene has loaded; one frame then lets the prompts and icons be built.
        game.StartMinigame();
        Frames(1);
    }

    static MinigameButtonSequenceInputData Input(params InputKeyType[] keys) => new MinigameButtonSequenceInputData(keys);

    [Fact]
    public void TheRightPressesIncludingAHeldPairRunTheSuccessBlock()
    {
        Build(Input(InputKeyType.Up), Input(InputKeyType.Down), Input(InputKeyType.Up, InputKeyType.Right),
            Input(InputKeyType.Down, InputKeyType.Left), Input(InputKeyType.Up, InputKeyType.Left), Input(InputKeyType.Down, InputKeyType.Right));
        var prompts = Prompts(game);
        // Six inputs give four prompts with exactly one pair among them, and one icon per prompt.
        Assert.Equal(4, prompts.Count);
        Assert.Single(prompts, p => p.Data.keyList.Count == 2);
        Assert.Equal(4, game.ui.iconContainer.childCount);

        foreach (var prompt in prompts) Enter(prompt);
        // Success runs once and fail not at all, and the game then disables itself.
        Assert.Equal(new[] { 1, 0 }, new[] { success.Block.GetExecutionCount(), fail.Block.GetExecutionCount() });
        Assert.False(game.enabled);
    }

    [Fact]
    public void AWrongPressStartsTheSequenceOverAndRunningOutOfTimeRunsTheFailBlock()
    {
        Build(Input(InputKeyType.Up), Input(InputKeyType.Down));
        var prompts = Prompts(game);
        Enter(prompts[0]);
        Enter(prompts[1]);
        // After two answered prompts, the index is 2.
        Assert.Equal(2, Field<int>(game, "currentSequenceIndex"));
        // Only Up and Down are in the inputs, so the opposite of the next prompt's first key is
        // always wrong: Down if it asks for Up, otherwise Up.
        var wrong = prompts[2].Data.keyList[0] == InputKeyType.Up ? KeyCode.DownArrow : KeyCode.UpArrow;
        Press(wrong);
        Assert.Equal(0, Field<int>(game, "currentSequenceIndex"));
        // A wrong press resets the index to 0 and restores every prompt's Hp.
        Assert.All(prompts, p => Assert.Equal(p.MaxHP, p.Hp));

        // Four seconds without a press run the fail block once.
        Seconds(4);
        Assert.Equal(new[] { 0, 1 }, new[] { success.Block.GetExecutionCount(), fail.Block.GetExecutionCount() });
        Assert.False(game.enabled);
    }

    [Fact]
    public void LettingGoOfAHeldPairBeforeItsSecondKeyStartsOver()
    {
        Build(Input(InputKeyType.Up), Input(InputKeyType.Up, InputKeyType.Right));
        var prompts = Prompts(game);
        int pair = prompts.FindIndex(p => p.Data.keyList.Count == 2);
        foreach (var prompt in prompts.Take(pair)) Enter(prompt);
        // Press taps Up and lets it go at once, so the pair's first key is released before its
        // second is pressed.
        Press(KeyCode.UpArrow);
        Frames(1);
        Assert.Equal(0, Field<int>(game, "currentSequenceIndex"));
        Assert.Equal(0, success.Block.GetExecutionCount());
    }

    [Fact]
    public void TheTrailerBuildAsksForRightAndLeftInsteadOfConfirmAndCancel()
    {
        Boot();
        Frames(2);
        // The trailer flag is set before the scene is built and the game started.
        GlobalVariableLibrary.Instance.general_isTrailerBuild.RuntimeValue = true;
        Scene("Ch3", () =>
        {
            game = PlaceSequence<MinigameButtonSequence>("ButtonSequence");
            game.flowchart = new FlowBlock("Success").Flowchart;
            game.Set("buttonSequence", 8).Set("inputCollections", new[] { Input(InputKeyType.Interact), Input(InputKeyType.Cancel) });
        });
        game.StartMinigame();
        Frames(1);
        // Interact and Cancel inputs come out as Right or Left prompts.
        Assert.All(Prompts(game), p => Assert.Contains(p.Data.keyList[0], new[] { InputKeyType.Right, InputKeyType.Left }));
    }
}
