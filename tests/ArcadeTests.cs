/*
 * Drives the arcade's menu and high-score table in scenes built by hand. The first test places two
 * options under an ArcadeMainMenu and three flowchart blocks, each started by one of the menu's
 * messages. It then reads which option shows its cursor and how often each block ran. The second
 * test seeds the five global name and score variables, ranks a new 300-point score into them, and
 * checks the table's rows. It also checks the blinking of the new row and the Z presses that do
 * and do not leave the table.
 */
using System.Linq;
using Fungus;
using TMPro;
using UnityEngine;
using Xunit;
using static GameScenes;

// The arcade — its menu's Up/Down/Confirm broadcast the start, reset-score and exit messages; the high-score
// table adds 100 a point and re-ranks the global name and score variables with "ATM", its new row blinking.
public class ArcadeTests : GameTest
{
    [Fact]
    public void UpAndDownWrapOverTheOptionsAndConfirmBroadcastsStartAndResetOrExit()
    {
        Boot();
        Frames(2);
        ArcadeMainMenu menu = null;
        PauseMenuButtonUI[] options = null;
        // Each block is started by a MessageReceived handler, so a block's execution count shows
        // which message the menu broadcast.
        FlowBlock start = null, reset = null, exit = null;
        Scene("Arcade", () =>
        {
            menu = Place<ArcadeMainMenu>("ArcadeMenu", null, true);
            options = new[] { Place<PauseMenuButtonUI>("Start", menu.transform, true), Place<PauseMenuButtonUI>("Exit", menu.transform, true) };
            menu.Set("startMessage", "ArcadeStart").Set("resetScoreMessage", "ArcadeReset").Set("exitMessage", "ArcadeExit");
            start = new FlowBlock("Start");
            start.On<MessageReceived>().Set("message", "ArcadeStart");
            (reset = new FlowBlock("Reset", start.Flowchart.gameObject)).On<MessageReceived>().Set("message", "ArcadeReset");
            (exit = new FlowBlock("Exit", start.Flowchart.gameObject)).On<MessageReceived>().Set("message", "ArcadeExit");
        });
        Frames(1);
        // Cursor visibility of each option, in the order Start, Exit.
        bool[] Cursors() => options.Select(o => o.menuCursor.gameObject.activeSelf).ToArray();
        int[] Runs() => new[] { start, reset, exit }.Select(b => b.Block.GetExecutionCount()).ToArray();
        // The first option is selected when the menu opens.
        Assert.Equal(new[] { true, false }, Cursors());

        Press(KeyCode.DownArrow);
        Assert.Equal(new[] { false, true }, Cursors());
        // Down from the last option wraps to the first, and Up from the first wraps to the last.
        Press(KeyCode.DownArrow);
        Assert.Equal(new[] { true, false }, Cursors());
        Press(KeyCode.UpArrow);
        Assert.Equal(new[] { false, true }, Cursors());
        // Z confirms Exit, so only the exit block runs.
        Press(KeyCode.Z);
        Assert.Equal(new[] { 0, 0, 1 }, Runs());

        // While the pause menu is open the arrow key must not move the arcade cursor, as the check
        // after closing it shows.
        PauseMenu.Instance.Open(true);
        Press(KeyCode.UpArrow);
        PauseMenu.Instance.ForceCloseMenu();
        Assert.Equal(new[] { false, true }, Cursors());
        Press(KeyCode.UpArrow);
        Press(KeyCode.Z);
        // Confirming Start broadcasts both the start and reset-score messages, so each of the
        // three blocks has now run once.
        Assert.Equal(new[] { 1, 1, 1 }, Runs());
    }

    [Fact]
    public void AddedScoreTakesItsRankInTheGlobalTableAndTheNewRowBlinksBeforeConfirmLeaves()
    {
        Boot();
        Frames(2);
        var global = GlobalFlowchart.GetFlowchart();
        string[] names = { "RAY", "MRN", "BSQ", "ADM", "ERK" };
        // Seeds a descending table: RAY 500, MRN 400, BSQ 300, ADM 200, ERK 100.
        for (int i = 0; i < 5; i++)
        {
            global.SetStringVariable("MinigameArcade_HighscoreName" + (i + 1), names[i]);
            global.SetIntegerVariable("MinigameArcade_HighscoreScore" + (i + 1), 500 - 100 * i);
        }
        BattleHighscore table = null;
        TextMeshProUGUI[] nameTexts = null;
        Scene("Arcade", () =>
        {
            table = Place<BattleHighscore>("Highscore", null, true);
            nameTexts = Enumerable.Range(1, 5).Select(i => Place<TextMeshProUGUI>("Name" + i, table.transform, true)).ToArray();
            table.Set("nameTexts", nameTexts).Set("scoreTexts", Enumerable.Range(1, 5).Select(i => Place<TextMeshProUGUI>("Score" + i, table.transform, true)).ToArray());
            table.nameGlobalVar = Enumerable.Range(1, 5).Select(i => Resources.Load<VariableScriptableObject>("GlobalVariable/MinigameArcade_HighscoreName" + i)).ToArray();
            table.scoreGlobalVar = Enumerable.Range(1, 5).Select(i => Resources.Load<VariableScriptableObject>("GlobalVariable/MinigameArcade_HighscoreScore" + i)).ToArray();
        });
        Frames(1);
        // After one frame the table shows the seeded names in rank order.
        Assert.Equal(names, nameTexts.Select(t => t.text));

        // Three points at 100 each give 300, shown on the player's score display.
        for (int i = 0; i < 3; i++) table.AddScore();
        Assert.Equal("Score : 300", Field<TextMeshProUGUI>(table, "playerScoreDisplay").text);
        // The new 300 ties BSQ's 300 and is placed above it, so BSQ and ADM move down one row and
        // ERK's 100 drops off the fifth row.
        table.ScoreCompare(true);
        Assert.Equal(new[] { "RAY", "MRN", "ATM", "BSQ", "ADM" }, Enumerable.Range(1, 5).Select(i => global.GetVariable("MinigameArcade_HighscoreName" + i).GetValue()));
        Assert.Equal(new[] { 500, 400, 300, 300, 200 }, Enumerable.Range(1, 5).Select(i => global.GetIntegerVariable("MinigameArcade_HighscoreScore" + i)));

        // At 2.2 s the new third row is in the hidden phase of its blink, its text already ATM.
        Seconds(2.2f);
        Assert.False(nameTexts[2].gameObject.activeSelf);
        Assert.Equal("ATM", nameTexts[2].text);
        // A Z press this early leaves the table open.
        Press(KeyCode.Z);
        var highScoreUI = Field<GameObject>(table, "HighScoreUI");
        Assert.True(highScoreUI.activeSelf);
        Seconds(0.5f);
        Assert.True(nameTexts[2].gameObject.activeSelf);

        Seconds(3);
        // Once the blinking is over, Z hides the table and shows the main menu again.
        Press(KeyCode.Z);
        Assert.False(highScoreUI.activeSelf);
        Assert.True(Field<GameObject>(table, "MainMenu").activeSelf);

        table.AddScore(); // ranked twice more without showing the table: each keeps the last one's rows
        table.ScoreCompare(false);
        table.AddScore();
        table.ScoreCompare(false);
        Assert.Equal(new[] { "ATM", "RAY", "ATM", "MRN", "ATM" }, Enumerable.Range(1, 5).Select(i => global.GetVariable("MinigameArcade_HighscoreName" + i).GetValue()));
    }
}
