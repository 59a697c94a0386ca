/*
 * Tests the game's dialogue commands end to end. Each test boots the game, loads a story scene,
 * builds a Fungus flowchart by hand from blocks and from commands filled with JSON, then executes
 * a block and watches the shared dialog box, choice menu, password dialog or balloon. Story sets
 * up the scene and an inactive flowchart object, Block and Add populate it, and Ready adds the
 * Flowchart component and activates it, so every command and variable must be added before Ready.
 * The static properties read private UI fields through Field, and the newest entry of the global
 * flowchart's dialogue log.
 */
using System;
using System.Linq;
using System.Reflection;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Dialogue lines, the choice menu, the password dialog, expression balloons and the spreadsheet import,
// each started from its Fungus command on a story scene loaded after the game booted.
public class DialogueTests : GameTest
{
    /// <summary>
    /// Created by Story for each test; blocks, commands and variables are added to it while it is
    /// inactive.
    /// </summary>
    GameObject flow;

    /// <summary>Boots the game until its managers stand, then loads a story scene holding what the builder places; the player, Atma, stands at the given spot.</summary>
    void Story(Action builder, string language = "English", Vector3 atma = default)
    {
        BootWithSavedLanguage(language);
        Frames(3);
        Scene("Story", builder);
        Atma.transform.position = atma;
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = 1;
        flow = new GameObject("Flowchart");
        // Unity runs Awake on components of an inactive object only when that object is activated,
        // so the Flowchart sees everything added before Ready.
        flow.SetActive(false);
    }

    /// <summary>A block of the story flowchart; its commands are added as the editor leaves them: unset references stay null.</summary>
    Block Block(string name)
    {
        var block = flow.AddComponent<Block>();
        block.BlockName = name;
        return block;
    }

    /// <summary>
    /// Adds a command of type T to the block's object, fills it from the JSON and appends it to the
    /// block's command list, which sets the order it runs in.
    /// </summary>
    static T Add<T>(Block block, string json = "{}") where T : Command
    {
        var c = block.gameObject.AddComponent<T>();
        // Every string field declared from T up to, but not including, Command is set to an empty
        // string if it is still null, as Unity's serializer leaves strings; Command's own fields
        // are left untouched.
        for (var type = typeof(T); type != typeof(Command); type = type.BaseType) // as after Unity's deserialization
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.FieldType == typeof(string) && f.GetValue(c) == null) f.SetValue(c, "");
        // FromJsonOverwrite sets only the fields the JSON names, so the default "{}" leaves every
        // other field as it is.
        JsonUtility.FromJsonOverwrite(json, c);
        block.CommandList.Add(c);
        return c;
    }

    /// <summary>Wakes the flowchart once its blocks, commands and variables are in place.</summary>
    Flowchart Ready()
    {
        var flowchart = flow.AddComponent<Flowchart>();
        flow.SetActive(true);
        return flowchart;
    }

    static DialogBox Box => DialogBox.mainDialogBox;
    static PlayerController Atma => PlayerController.Instance;
    static string Written => WrittenBy(Box);
    static string SpeakerName => Field<Text>(Box, "nameText").text;
    static Color BoxColor => Field<Image>(Box, "box").color;
    /// <summary>
    /// Reads the last entry of the global log; on an empty log the index is −1 and the read throws.
    /// </summary>
    static LogDialogData LastLog => GlobalFlowchart.GetFlowchart().logDialogList[GlobalFlowchart.GetFlowchart().logDialogList.Count - 1];

    /// <summary>
    /// Places the named object as an animator with a sprite renderer at the given position; NPC
    /// lines and balloons anchor on its transform.
    /// </summary>
    static Animator Character(string name, Vector3 position)
    {
        var animator = GameScenes.Place<Animator>(name);
        animator.gameObject.AddComponent<SpriteRenderer>();
        animator.transform.position = position;
        return animator;
    }

    [Fact]
    public void ASpaceSayLineShowsBesideItsSpeakerInTheLanguageAndGoesOnWhenThePlayerConfirms()
    {
        // The localization row fills only the Japanese column for the key SAY.Flowchart.0, and the
        // test runs in Japanese, so that text replaces the English storyText. Atma stands at (2.1,
        // 1).
        Story(() => GameScenes.Place<Localization>("Localization").Set("localizationFile",
            new TextAsset("Key,Description,Standard,English,Japanese\nSAY.Flowchart.0,,,,こんにちは、{$guest}。<ButtonInteract>を押してね。\n")), "Japanese", new Vector3(2.1f, 1, 0));
        var talk = Block("Talk");
        // atmaState and mainCharacterEndAnimation are enum indices; the test expects talk while
        // the line shows and idle after it. setCharDirection with facingLeft flips Atma's sprite.
        Add<SpaceSay>(talk, "{\"storyText\":\"Hello {$guest}, press <ButtonInteract>.\",\"atmaState\":2,\"mainCharacterEndAnimation\":1,\"setCharDirection\":true,\"facingLeft\":true}");
        Add<HideDialog>(talk);
        // The guest variable fills {$guest}, so it has to exist before Ready.
        var guest = flow.AddComponent<StringVariable>();
        guest.Key = "guest";
        guest.Value = "Raya";
        var flowchart = Ready();
        Press(KeyCode.X); // the keyboard is the device last used: button tags show its keys

        flowchart.ExecuteBlock("Talk");
        // The expected text has {$guest} substituted and the <ButtonInteract> tag replaced by [Z],
        // the keyboard's confirm key; the speaker name is localized as well.
        Until(() => Written == "こんにちは、Raya。[Z]を押してね。", 3f);
        Assert.Equal("アトマ", SpeakerName);
        Assert.Equal(BaseSpaceSay.COLOR_ATMA, BoxColor);
        // The box sits 1.5 above Atma: y 1 + 1.5 = 2.5, with x unchanged.
        Assert.Equal(new Vector3(2.1f, 2.5f, 0), Box.transform.position);
        Assert.True(Atma.Anim.GetCurrentAnimatorStateInfo(0).IsName("talk"));
        Assert.True(Atma.sr.flipX);
        // The log records the localization key prefixed with the scene name, together with the
        // speaker's id.
        Assert.Equal("Story/SAY.Flowchart.0", LastLog.dID);
        Assert.Equal("Atma", LastLog.cID);

        // After 30 frames the box is still up, so the line waits for the confirm press; after that
        // press, HideDialog closes the box.
        Frames(30);
        Assert.True(Box.gameObject.activeSelf);
        Press(KeyCode.Z);
        Assert.True(Atma.Anim.GetCurrentAnimatorStateInfo(0).IsName("idle"));
        Frames(30);
        Assert.False(Box.gameObject.activeSelf);
    }

    [Fact]
    public void FollowerNavigatorAndNpcLinesSitBesideTheirSpeakerInTheirColourAndPose()
    {
        Animator guard = null;
        Story(() => guard = Character("Guard", new Vector3(4.5f, 0, 0)));
        guard.gameObject.AddComponent<AsftuCharacter>();
        CharacterFollower lulu = FollowerManager.Instance.GetFollower(FollowerManager.FollowerType.Lulu);
        lulu.transform.position = new Vector3(-1.2f, 0, 0);
        CharacterNavigator raya = NavigatorManager.Instance.GetNavigator(NavigatorManager.NavigatorType.Raya);
        raya.transform.position = new Vector3(3, 0, 0);
        var lines = Block("Lines");
        // followerType 1 and navigatorType 1 select Lulu and Raya, whom the table below expects as
        // speakers.
        Add<SpaceSayFollower>(lines, "{\"followerType\":1,\"animationEnumIndex\":3,\"animationEndEnumIndex\":1,\"storyText\":\"Follow me.\"}");
        Add<SpaceSayNavigator>(lines, "{\"navigatorType\":1,\"animationEnumIndex\":2,\"storyText\":\"This way.\",\"customPosition\":{\"x\":0,\"y\":1}}");
        // The NPC line anchors on the guard's transform, which is assigned in code rather than in
        // the JSON.
        Add<SpaceSay>(lines, "{\"spaceCharacter\":6,\"animationName\":\"shout\",\"storyText\":\"Halt.\",\"customPosition\":{\"x\":0,\"y\":0.5}}").charPos = guard.transform;
        Ready().ExecuteBlock("Lines");

        // Each line is checked in turn, then confirmed. Lulu's sits on her spot (−1.2, 0). Raya's
        // adds customPosition (0, 1) to her (3, 0). The guard's adds (0, 0.5) to his (4.5, 0) and
        // shows an empty name.
        foreach (var (text, name, color, position, animator, state) in new[]
        {
            ("Follow me.", "Lulu", BaseSpaceSay.COLOR_LULU, new Vector3(-1.2f, 0, 0), lulu.Anim, "talk"),
            ("This way.", "Raya", BaseSpaceSay.COLOR_RAYA, new Vector3(3, 1, 0), raya.Anim, "talk"),
            ("Halt.", "", BaseSpaceSay.COLOR_NPC, new Vector3(4.5f, 0.5f, 0), guard, "shout"),
        })
        {
            Until(() => Written == text, 3f);
            Assert.Equal(name, SpeakerName);
            Assert.Equal(color, BoxColor);
            Assert.Equal(position, Box.transform.position);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName(state));
            Press(KeyCode.Z);
        }
        // The follower line's end animation index 1 is expected to return Lulu to idle once it is
        // confirmed.
        Assert.True(lulu.Anim.GetCurrentAnimatorStateInfo(0).IsName("idle"));
    }

    [Fact]
    public void InChapterZeroTheSpeakerIsHiddenALineShownOnceIsSkippedAfterwardsAndACameraLineSitsByTheCameraWrittenWhole()
    {
        Story(() => { });
        // Chapter 0 is set after Story's chapter 1 so that the speaker's name and the log's cID
        // come out empty.
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = 0;
        var once = Block("Once");
        // With showAlways false and showCount 1, the line shows on the first run only.
        Add<SpaceSay>(once, "{\"storyText\":\"Where am I?\",\"showAlways\":false,\"showCount\":1}");
        Add<HideDialog>(once, "{\"forceHideImmediately\":true}");
        // completeImmediately writes the line whole; camPosition anchors it on the camera, offset
        // by customPosition (0, 1).
        Add<SpaceSay>(Block("Aside"), "{\"storyText\":\"(Quietly.)\",\"completeImmediately\":true,\"camPosition\":true,\"customPosition\":{\"x\":0,\"y\":1}}");
        var flowchart = Ready();
        var log = GlobalFlowchart.GetFlowchart().logDialogList;

        flowchart.ExecuteBlock("Once");
        Until(() => Written == "Where am I?", 3f);
        Assert.Equal("", SpeakerName);
        Assert.Equal("", LastLog.cID);
        Press(KeyCode.Z);
        Assert.False(Box.gameObject.activeSelf);

        // The second run must neither show the box nor add a log entry.
        int logged = log.Count;
        Assert.True(flowchart.ExecuteBlock("Once"));
        Frames(2);
        Assert.False(Box.gameObject.activeSelf);
        Assert.Equal(logged, log.Count);
        Assert.True(flowchart.ExecuteBlock("Once")); // the skipped line let the block run to its end

        AsftuMainCamera.Instance.transform.position = new Vector3(0.3f, 0.2f, -10);
        flowchart.ExecuteBlock("Aside");
        Frames(1);
        Assert.Equal("(Quietly.)", Written); // written whole at once
        // The camera's (0.3, 0.2) plus (0, 1) gives (0.3, 1.2), with z 0 rather than the camera's
        // −10.
        Assert.Equal(new Vector3(0.3f, 1.2f, 0), Box.transform.position);
    }

    [Fact]
    public void TheChoiceMenuOffersTheOptionsBesideTheSpeakerAndConfirmRunsTheChosenBlock()
    {
        Story(() => { }, atma: new Vector3(2, 1, 0));
        var menu = SpaceDialogMenuBox.Instance;
        // Ask holds four options; only Go left and Go {$way} are expected to survive the hiding
        // rules.
        Block left = Block("Left"), visited = Block("Visited"), hidden = Block("Hidden"), right = Block("Right"), ask = Block("Ask");
        Add<SpaceDialogMenu>(ask, "{\"text\":\"Go left\",\"position\":{\"x\":0,\"y\":1}}").Set("targetBlock", left);
        // hideIfVisited hides Again because Visited is executed before Ask.
        Add<SpaceDialogMenu>(ask, "{\"text\":\"Again\",\"hideIfVisited\":true}").Set("targetBlock", visited);
        Add<SpaceDialogMenu>(ask, "{\"text\":\"Secret\",\"hideThisOption\":{\"booleanVal\":true}}").Set("targetBlock", hidden);
        Add<SpaceDialogMenu>(ask, "{\"text\":\"Go {$way}\"}").Set("targetBlock", right);
        // Index 1 preselects the second shown option, Go {$way}.
        Add<SpaceDialogMenuSelectOption>(ask, "{\"index\":{\"integerVal\":1}}");
        Add<SpaceDialogMenu>(Block("Stranger"), "{\"spaceCharacter\":3,\"text\":\"Who?\",\"position\":{\"x\":1,\"y\":1}}").Set("targetBlock", left);
        var way = flow.AddComponent<StringVariable>();
        way.Key = "way";
        way.Value = "right";
        var flowchart = Ready();
        flowchart.ExecuteBlock("Visited");
        Frames(1);

        flowchart.ExecuteBlock("Ask");
        Frames(1);
        Assert.True(menu.IsShown);
        Assert.Equal(new Vector3(2, 3.5f, 0), menu.transform.position); // an offset of 1 over Atma's dialog anchor
        Assert.Equal(2, menu.NumOption);
        Assert.Equal(1, menu.IndexSelected);
        var markers = Field<System.Collections.Generic.List<Image>>(menu, "optionMarkerList");
        // There are four markers, but only the two for the shown options are active; the
        // unselected one is at half alpha.
        Assert.Equal(new[] { true, true, false, false }, markers.ConvertAll(m => m.gameObject.activeSelf));
        Assert.Equal(new[] { 0.5f, 1f }, new[] { markers[0].color.a, markers[1].color.a });
        Press(KeyCode.RightArrow); // ignored while the menu animates in
        Assert.Equal(1, menu.IndexSelected);

        Seconds(1);
        // With two options the selection wraps: right from index 1 goes to 0, Go left, whose full
        // text hiddenText holds, and left from 0 goes back to 1.
        Press(KeyCode.RightArrow);
        Assert.Equal("Go left", Field<TMPro.TextMeshProUGUI>(menu, "hiddenText").text);
        Press(KeyCode.LeftArrow);
        Assert.Equal(1, menu.IndexSelected);
        var typeWriter = Field<TypeWriterTextMeshProUGUI>(menu, "typeWriter");
        Frames(3);
        // Unwritten letters stay in the text behind a zero-alpha tag, so they still take their
        // place in the layout.
        Assert.Equal("G<alpha=#00>o right", typeWriter.targetText.text); // a character each 0.06 s
        Press(KeyCode.Z); // the first confirm completes the typed option
        Assert.True(menu.IsShown);
        Assert.Equal("Go right", typeWriter.targetText.text);
        // The second confirm picks the option, closes the menu and runs Right exactly once.
        Press(KeyCode.Z);
        Assert.False(menu.IsShown);
        Assert.Equal(1, right.GetExecutionCount());
        Assert.Equal(0, left.GetExecutionCount() + hidden.GetExecutionCount());

        flowchart.ExecuteBlock("Stranger"); // Erik is not in the scene: the offset from the origin
        Frames(1);
        Assert.Equal(new Vector3(1, 1, 0), menu.transform.position);
    }

    [Fact]
    public void ThePasswordDialogTakesDigitsFromTheArrowsAndRunsTheCorrectWrongOrCancelBlock()
    {
        Story(() => { });
        var dialog = PasswordDialogBox.Instance;
        var digits = Field<TMPro.TextMeshProUGUI[]>(dialog, "digitTexts");
        Block correct = Block("Open"), wrong = Block("Wrong"), cancel = Block("Leave"), lockBlock = Block("Lock");
        // The dialog writes its entry into this global integer, which is read back through the
        // global flowchart under the same key.
        var variable = Resources.Load<VariableIntScriptableObject>("GlobalVariable/ch4_timelineIndex");
        // With positionType 1 the dialog stands at the given (1, 2).
        Add<ShowPasswordDialog>(lockBlock, "{\"password\":{\"integerVal\":307},\"positionType\":1,\"position\":{\"x\":1,\"y\":2}}")
            .Set("targetBlockCorrect", correct).Set("targetBlockWrong", wrong).Set("targetBlockCancel", cancel).Set("variable", variable);
        var flowchart = Ready();
        var entered = GlobalFlowchart.GetFlowchart().GetVariable<IntegerVariable>(variable.Key);
        string Shown() => string.Concat(digits.Where(d => d.gameObject.activeSelf).Select(d => d.text));
        void Keys(params KeyCode[] keys) { foreach (var key in keys) Press(key); }

        flowchart.ExecuteBlock("Lock");
        Frames(1);
        Assert.True(dialog.gameObject.activeSelf);
        Assert.Equal(new Vector3(1, 2, 0), dialog.transform.position);
        // While it is open the dialog sets timeScale to 0, and it restores 1 when it closes.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("000", Shown());
        Seconds(1);
        // The cursor starts on the first digit: three ups turn it into 3, Left wraps to the third
        // digit, and three downs from 0 wrap through 9 and 8 to 7, giving 307.
        Keys(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow);
        Assert.Equal("307", Shown());
        Press(KeyCode.Z);
        Assert.False(dialog.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal((1, 0), (correct.GetExecutionCount(), wrong.GetExecutionCount()));
        Assert.Equal(307, entered.Value);

        flowchart.ExecuteBlock("Lock");
        Seconds(1);
        Assert.Equal("307", Shown()); // the digits start from the variable
        // Right moves to the middle digit and Up turns its 0 into 1, giving 317. The Wrong block
        // runs, yet the variable still takes the entry.
        Keys(KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.Z);
        Assert.Equal((1, 1), (correct.GetExecutionCount(), wrong.GetExecutionCount()));
        Assert.Equal(317, entered.Value);

        flowchart.ExecuteBlock("Lock");
        Seconds(1);
        // X cancels: Leave runs, and the variable keeps 317 even though Down changed the first
        // digit.
        Keys(KeyCode.DownArrow, KeyCode.X);
        Assert.False(dialog.gameObject.activeSelf);
        Assert.Equal(1, cancel.GetExecutionCount());
        Assert.Equal(317, entered.Value);
    }

    /// <summary>
    /// Follows private fields down to the path of the last sound: the audio manager's sfxInstance,
    /// its state object, then that object's path.
    /// </summary>
    static string LastSfx => Field<string>(Field<object>(Field<FMOD.Studio.EventInstance>(AudioManager.Instance, "sfxInstance"), "state"), "path");

    [Fact]
    public void AnExpressionBalloonPopsOverTheCharacterWithItsSoundAndTheBlockGoesOnWhenItFades()
    {
        Animator guard = null;
        Story(() => guard = Character("Guard", new Vector3(5, 0, 0)), atma: new Vector3(2, 1, 0));
        var emote = Block("Emote");
        // With spaceCharacter unset, the balloon is Atma's: 1 + 1.5 for her anchor plus 0.5 of
        // offset puts it at (2, 3).
        Add<ExpressionCommand>(emote, "{\"expressionBalloon\":12,\"customPosition\":{\"x\":0,\"y\":0.5}}");
        // A big expression doubles the balloon; it sits on the guard's (5, 0) with no offset.
        Add<ExpressionCommand>(emote, "{\"spaceCharacter\":6,\"expressionBalloon\":11,\"bigExpression\":true}").Set("charPos", guard.transform);
        Add<ExpressionCommand>(emote, "{\"spaceCharacter\":3,\"expressionBalloon\":2}");
        Ready().ExecuteBlock("Emote");
        Frames(1);

        var balloon = ExpressionBalloonBox.Instance;
        Assert.Equal(new Vector3(2, 3, 0), balloon.transform.position);
        Assert.True(balloon.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("exclamation"));
        Assert.Equal("event:/SFX/Generic/SFX_Emote_Exclamation", LastSfx);
        // By 1.2 s the pop has settled at scale 1 without moving.
        Seconds(1.2f);
        Assert.Equal(1f, balloon.transform.localScale.y);
        Assert.Equal(new Vector3(2, 3, 0), balloon.transform.position);

        Seconds(0.3f); // the pop (0.2 s), the hold (1 s) and the fade (0.25 s) are over: the next balloon, twice the size
        Assert.Equal(new Vector3(5, 0, 0), balloon.transform.position);
        Assert.True(balloon.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idea"));
        Assert.Equal("event:/SFX/Generic/SFX_Emote_GetIdea", LastSfx);
        // The first balloon's fade does not carry over, so the next balloon starts opaque.
        Assert.Equal(1f, balloon.sr.color.a);
        Seconds(0.3f);
        Assert.Equal(2f, balloon.transform.localScale.x);
        Seconds(1.2f); // Erik is not in the scene: the third balloon sits by the camera
        // Only x and y are compared, which leaves out the camera's depth.
        Assert.Equal((Vector2)AsftuMainCamera.Instance.transform.position, (Vector2)balloon.transform.position);
    }

    [Fact]
    public void SpreadsheetRowsFillTheSayAndExpressionCommands()
    {
        Animator guard = null;
        Story(() => guard = Character("Guard", Vector3.zero));
        var rows = Block("Rows");
        // Builds a row whose columns take the given strings in order; a null leaves that column at
        // the row's default.
        SpreadSheetFungusCommand Row(params string[] args)
        {
            var row = new SpreadSheetFungusCommand();
            for (int i = 0; i < args.Length; i++) if (args[i] != null) row.args[i] = args[i];
            return row;
        }

        var atma = Add<SpaceSay>(rows);
        // The flag columns map to setCharDirection, facingLeft and camPosition, and TRUE in
        // capitals is read as true.
        atma.ConvertFrom(Row("Atma", "Hello.", "talkHappy", "TRUE", "false", null, "false"));
        Assert.Equal((SpaceSay.CharSay.Atma, "Hello.", AnimationStateAtma.talkHappy), (atma.spaceCharacter, atma.GetStandardText(), Field<AnimationStateAtma>(atma, "atmaState")));
        Assert.Equal((true, false, false), (atma.setCharDirection, atma.facingLeft, Field<bool>(atma, "camPosition")));

        var npc = Add<SpaceSay>(rows);
        npc.ConvertFrom(Row("Guard", "Halt.", "shout"));
        // A name that is not a main character makes an NPC line: the name is kept in charPosTemp
        // and resolved to the guard placed under it.
        Assert.Equal((SpaceSay.CharSay.Npc, "Guard", guard.transform, "shout"), (npc.spaceCharacter, npc.charPosTemp, npc.charPos, Field<string>(npc, "animationName")));
        Assert.Equal((true, true, true), (npc.setCharDirection, npc.facingLeft, Field<bool>(npc, "camPosition"))); // missing columns read as true
        var stranger = Add<SpaceSay>(rows);
        // No object named Stranger exists, so charPos stays null.
        stranger.ConvertFrom(Row("Stranger", "Hm?"));
        Assert.Null(stranger.charPos);

        var question = Add<ExpressionCommand>(rows);
        // The thirteenth column carries camPosition, here false.
        question.ConvertFrom(Row("Raya", "?!", null, null, null, null, null, null, null, null, null, null, "false"));
        Assert.Equal((SpaceSay.CharSay.Raya, ExpressionBalloonBox.Expression.exclamation2, false),
            (Field<SpaceSay.CharSay>(question, "spaceCharacter"), Field<ExpressionBalloonBox.Expression>(question, "expressionBalloon"), Field<bool>(question, "camPosition")));
        // The same command is converted again: it becomes an NPC anchored on the guard, its
        // expression stays exclamation2, and camPosition goes back to true.
        question.ConvertFrom(Row("Guard", "hmm"));
        Assert.Equal((SpaceSay.CharSay.Npc, guard.transform, ExpressionBalloonBox.Expression.exclamation2, true),
            (Field<SpaceSay.CharSay>(question, "spaceCharacter"), Field<Transform>(question, "charPos"), Field<ExpressionBalloonBox.Expression>(question, "expressionBalloon"), Field<bool>(question, "camPosition")));

        var follower = Add<SpaceSayFollower>(rows, "{\"storyText\":\"Wait!\"}");
        var navigator = Add<SpaceSayNavigator>(rows, "{\"storyText\":\"Here.\"}");
        // Follower and navigator commands keep the text their JSON gave them after the row is
        // applied.
        follower.ConvertFrom(Row("Lulu", "Bye."));
        navigator.ConvertFrom(Row("Raya", "Bye."));
        Assert.Equal(("Wait!", "Here."), (follower.GetStandardText(), navigator.GetStandardText()));
    }
}
