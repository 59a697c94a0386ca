/*
 * Checks the dialogue history. SayLines runs a block of SpaceSay commands, waits until the last of
 * them has been logged, then adds each line's text as its localization term, so the History page
 * built afterwards shows that text. OpenHistory reaches the page from the pause menu by key
 * presses. The tests check the shown text and speakers, how held keys scroll the page, the 50-line
 * limit, and that no speaker is logged in chapter zero.
 */
using System.Collections.Generic;
using System.Linq;
using Fungus;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The dialogue history: lines said through the Say commands are logged and shown on the pause menu's History page.
public class HistoryTests : GameTest
{
    static PauseMenuChildHistory History => (PauseMenuChildHistory)PauseMenu.Instance.childHistory;
    static List<LogDialogData> Log => GlobalFlowchart.GetFlowchart().logDialogList;

    /// <summary>A scene whose flowchart says the given lines in one block, each going on by itself; their translations go in the language source.</summary>
    static void SayLines(params (string speaker, string line)[] lines)
    {
        var says = new List<SpaceSay>();
        Flowchart flowchart = null;
        Engine.RegisterScene("Library", () =>
        {
            var go = new GameObject("Flowchart");
            flowchart = go.AddComponent<Flowchart>();
            var block = go.AddComponent<Block>();
            block.BlockName = "Talk";
            foreach (var (speaker, _) in lines)
            {
                var say = go.AddComponent<SpaceSay>();
                // Every Say uses the same character, placeholder text and no wait for a click; the
                // real line comes in later through its localization term.
                JsonUtility.FromJsonOverwrite("{\"spaceCharacter\":6,\"waitForClick\":false,\"storyText\":\"…\"}", say);
                // A null speaker gets no override name, so the logged line has only the
                // character's own naming.
                if (speaker != null)
                {
                    var name = ScriptableObject.CreateInstance<AsftuCharacterName>();
                    name.name = speaker;
                    say.Set("overrideName", name);
                }
                block.CommandList.Add(say);
                says.Add(say);
            }
        });
        Engine.LoadSceneNow("Library", LoadSceneMode.Additive);
        flowchart.ExecuteBlock("Talk");
        // The wait ends once the newest log entry carries the last Say's I2 id, and the two
        // further seconds let the block finish.
        Until(() => Log.Count > 0 && Log.Last().dID == says.Last().GetI2LocID());
        Seconds(2);
        foreach (var say in says)
        {
            var line = lines[says.IndexOf(say)].line;
            // Both language slots get the same text, so the line reads the same whichever of the
            // two is active.
            LocalizationManager.languageSource.mSource.mTerms.Add(new TermData { Term = say.GetI2LocID(), Languages = new[] { line, line } });
        }
    }

    static void OpenHistory()
    {
        // Escape opens the pause menu, and two downs then Z choose the entry that the test asserts
        // is History.
        Press(KeyCode.Escape);
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Z);
    }

    [Fact]
    public void SaidLinesAreShownWithTheirSpeakersAndHeldUpOrDownScrollsFasterTheLongerItIsHeld()
    {
        NewGame();
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = 1;
        SayLines(("Raya", "Hello, {b}Atma{/b}.{w=0.5} Press <ButtonInteract>."), (null, "Erik#smile#Over here!"), (null, "The wind blows."));
        OpenHistory();
        Assert.True(History.gameObject.activeSelf);
        Assert.Equal("History", PauseMenu.Instance.titleText.text);
        var boxes = History.logDialogBoxArr;
        // The markup is turned into rich text, the wait tag is dropped, and the interact button
        // shows as [Z]; "Erik#smile#" gives the speaker Erik and removes the tag.
        Assert.Equal(("Raya", "Hello, <b>Atma</b>. Press [Z]."), (boxes[0].nameText.text, boxes[0].dialogText.text));
        Assert.Equal(("Erik", "Over here!"), (boxes[1].nameText.text, boxes[1].dialogText.text));
        Assert.False(boxes[2].nameText.gameObject.activeSelf);
        Assert.Equal("The wind blows.", boxes[2].dialogText.text);
        // Only three lines were said, so the fourth box is hidden, and the page opens scrolled to
        // 0.
        Assert.False(boxes[3].gameObject.activeSelf);
        Assert.Equal(0f, History.scrollbar.value);

        // The container is made 1000 high so there is room to scroll; holding Up for 1 s raises
        // the speed to about 88, and letting go resets it to 70.
        History.logDialogBoxContainer.sizeDelta = new Vector2(0, 1000);
        Engine.PressKey(KeyCode.UpArrow);
        Seconds(1);
        Assert.InRange(History.currentSpeedScroll, 87f, 89f);
        Engine.ReleaseKey(KeyCode.UpArrow);
        Frames(1);
        Assert.Equal(70f, History.currentSpeedScroll);
        Assert.InRange(History.scrollbar.value, 0.075f, 0.082f);
        Engine.PressKey(KeyCode.DownArrow);
        Seconds(0.5f);
        Engine.ReleaseKey(KeyCode.DownArrow);
        // Half a second of Down brings the scrollbar back from about 0.078 to about 0.042.
        Assert.InRange(History.scrollbar.value, 0.04f, 0.045f);

        Press(KeyCode.X);
        Assert.False(History.gameObject.activeSelf);
        Assert.True(PauseMenu.Instance.childMain.gameObject.activeSelf);
    }

    [Fact]
    public void OnlyTheLast50LinesAreKeptAndInChapterZeroNoSpeakerIsLogged()
    {
        NewGame();
        SayLines(Enumerable.Range(1, 52).Select(i => ("Raya", "Line " + i)).ToArray());
        Assert.Equal(50, Log.Count);
        // No chapter is set after NewGame, so every entry has an empty speaker id and the name
        // text stays hidden.
        Assert.All(Log, l => Assert.Equal("", l.cID));
        OpenHistory();
        Assert.Equal("Line 3", History.logDialogBoxArr[0].dialogText.text);
        Assert.Equal("Line 52", History.logDialogBoxArr[49].dialogText.text);
        Assert.False(History.logDialogBoxArr[0].nameText.gameObject.activeSelf);
    }
}
