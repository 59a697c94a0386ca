/*
 * Builds Fungus blocks whose branches add distinct marks to the global ch1_cinemaStep variable,
 * then runs them and reads the sum to learn which branches ran. Chain lays out If, ElseIf, Else
 * and End, marking 1, 2 and 3. Single wraps one condition with its own mark, so powers of two let
 * several independent checks be read from one sum. Marks zeroes the variable before each run, so a
 * test can change session data, positions, input or flags and run again. NewSession installs a
 * fresh SessionData, whose quest, item and follower entries the tests then edit.
 */
using Fungus;
using UnityEngine;
using Xunit;

// Flow conditions: a block branches with the game's If/ElseIf conditions on a global story variable, quests,
// the inventory, positions, the follower, the input device, and Once.
public class FlowConditionTests : GameTest
{
    /// <summary>
    /// This property loads the asset from Resources on every access.
    /// </summary>
    static VariableScriptableObject Step => Resources.Load<VariableScriptableObject>("GlobalVariable/ch1_cinemaStep");

    /// <summary>A branch adds its mark to ch1_cinemaStep.</summary>
    static void Mark(FlowBlock story, int mark) =>
        story.Add<SetGlobalVariable>("{\"setOperator\":" + (int)SetOperator.Add + ",\"integerData\":{\"integerVal\":" + mark + "}}").varSO = Step;

    /// <summary>Runs the block; the sum of the marks of the branches taken.</summary>
    static int Marks(FlowBlock story)
    {
        // Mark adds rather than sets, so the total would carry over between runs without this
        // reset.
        GlobalVariableLibrary.Instance.ch1_cinemaStep.RuntimeValue = 0;
        story.Run();
        // The value is read after the single frame that Run steps.
        return GlobalVariableLibrary.Instance.ch1_cinemaStep.RuntimeValue;
    }

    /// <summary>If/ElseIf/Else/End marking 1, 2 or 3.</summary>
    static void Chain(FlowBlock story, System.Action<FlowBlock> ifCondition, System.Action<FlowBlock> elseIfCondition)
    {
        // Each callback appends its own condition command, so the marks land between the right If,
        // ElseIf and Else.
        ifCondition(story);
        Mark(story, 1);
        elseIfCondition(story);
        Mark(story, 2);
        story.Add<Else>();
        Mark(story, 3);
        story.Add<End>();
    }

    /// <summary>If/End marking the given mark.</summary>
    static void Single(FlowBlock story, Condition condition, int mark)
    {
        // The caller has already created and configured the condition, so it is appended as is.
        story.Block.CommandList.Add(condition);
        Mark(story, mark);
        story.Add<End>();
    }

    static SessionData NewSession()
    {
        // The story library is initialised before the new session is made current.
        NirmalaStoryManager.Init(Resources.Load<NirmalaStoryLibrary>("NirmalaStoryLibrary"));
        // The assignment's value is the new session, which is returned for tests to fill.
        return AsftuMainManager.CurrentSessionData = new SessionData();
    }

    static QuestData Quest(string name, float requirement)
    {
        var quest = ScriptableObject.CreateInstance<QuestData>();
        quest.name = name;
        quest.requirement = requirement;
        return quest;
    }

    [Fact]
    public void AQuestIfElseIfRunsTheBranchOfTheFirstQuestInTheAskedState()
    {
        var todo = Quest("FindTheCat", 3);
        var bucket = Quest("SeeTheSea", 2);
        FlowBlock story = null;
        Scene("Story", () =>
        {
            story = new FlowBlock("Quests");
            Chain(story, s => s.Add<QuestIf>().quest = todo, s => s.Add<QuestElseIf>().quest = bucket);
        });
        // The session's active to-do list and bucket list hold the progress records that the quest
        // conditions read.
        var session = NewSession();
        var todoProgress = new QuestSaveData(todo) { progress = 3 };
        var bucketProgress = new QuestSaveData(bucket) { progress = 1 };
        session.activeTodoList.Add(todoProgress);
        session.bucketList.Add(bucketProgress);

        Assert.Equal(2, Marks(story));
        bucketProgress.progress = 2;
        Assert.Equal(3, Marks(story));
        todoProgress.progress = 2.5f;
        Assert.Equal(1, Marks(story));
    }

    [Fact]
    public void AnInventoryIfElseIfRunsTheBranchOfTheFirstItemOwnedOrNotAsAsked()
    {
        FlowBlock story = null;
        Scene("Story", () =>
        {
            story = new FlowBlock("Items");
            // The If asks for Baton owned. Holding Baton gives 1. With no items, Ladder is not
            // owned, so the ElseIf gives 2. Adding Ladder sends the run to the Else, giving 3.
            Chain(story, s => { var c = s.Add<InventoryIf>(); c.item = Resources.Load<InteractionItemObject>("Interaction/Item/Baton"); c.owned = true; },
                s => s.Add<InventoryElseIf>().item = Resources.Load<InteractionItemObject>("Interaction/Item/Ladder"));
        });
        // Inventory entries are plain item names.
        var items = NewSession().currentItemList;

        items.Add("Baton");
        Assert.Equal(1, Marks(story));
        items.Clear();
        Assert.Equal(2, Marks(story));
        items.Add("Ladder");
        Assert.Equal(3, Marks(story));
    }

    [Fact]
    public void AConditionWithoutItsVariableQuestOrItemTakesTheElse()
    {
        FlowBlock story = null;
        Scene("Story", () =>
        {
            story = new FlowBlock("Missing");
            // Each condition gets no variable, quest or item, and only its Else branch carries a
            // mark.
            void IfElse<T>(int mark) where T : Condition
            {
                story.Add<T>();
                story.Add<Else>();
                Mark(story, mark);
                story.Add<End>();
            }
            IfElse<GlobalIf>(1);
            IfElse<QuestIf>(2);
            IfElse<InventoryIf>(4);
        });
        NewSession();
        // A sum of 7 means all three Else branches ran.
        Assert.Equal(1 + 2 + 4, Marks(story));
    }

    [Fact]
    public void APositionIfComparesTheChosenAxisWithTheOffsetInWorldRelativeOrLocalTerms()
    {
        FlowBlock story = null;
        Transform target = null;
        Scene("Story", () =>
        {
            story = new FlowBlock("Where");
            // The offset is a Fungus FloatVariable holding 1.
            var offset = story.Flowchart.gameObject.AddComponent<FloatVariable>();
            offset.Value = 1;
            var parent = new GameObject("Parent").transform;
            parent.position = new Vector3(3, 0, 0);
            target = new GameObject("Target").transform;
            // With worldPositionStays false, the target's local position is kept under the parent
            // at x 3.
            target.SetParent(parent, false);
            var other = new GameObject("Other").transform;
            other.position = new Vector3(10, 7, 0);
            void If(CompareOperator op, TweenObjectPositionBase.PositionType type, int mark) =>
                Single(story, story.Flowchart.gameObject.AddComponent<PositionIf>().Set("targetTransform", target).Set("comparedTransform", other)
                    .Set("offsetPos", offset).Set("compareOperator", op).Set("comparedPositionType", type), mark);
            // Marks 1, 2, 4 and 8 are powers of two, so each comparison's outcome can be read from
            // the sum.
            If(CompareOperator.GreaterThan, TweenObjectPositionBase.PositionType.worldPosition, 1);
            If(CompareOperator.LessThan, TweenObjectPositionBase.PositionType.relativeToObject, 2);
            If(CompareOperator.Equals, TweenObjectPositionBase.PositionType.relativeToSelf, 4);
            If(CompareOperator.GreaterThanOrEquals, TweenObjectPositionBase.PositionType.localPosition, 8);
        });

        // The target sits at local x 2, which is world x 5. A sum of 11 means the world,
        // relative-to-object and local checks hold while the relative-to-self check does not.
        target.localPosition = new Vector3(2, 0, 0);
        Assert.Equal(1 + 2 + 8, Marks(story));
        // At world x 0.5, which is local x -2.5, only the relative-to-object check still holds.
        target.position = new Vector3(0.5f, 0, 0);
        Assert.Equal(2, Marks(story));
    }

    [Fact]
    public void AFollowerIfChecksTheLiveFollowerOrTheOneInTheSessionData()
    {
        // Booting first provides FollowerManager, which the live checks read.
        Boot();
        Frames(2);
        NewSession();
        FlowBlock story = null;
        Scene("Story", () =>
        {
            story = new FlowBlock("Who");
            var go = story.Flowchart.gameObject;
            Single(story, go.AddComponent<FollowerIf>().Set("followerType", FollowerManager.FollowerType.Lulu), 1);
            Single(story, go.AddComponent<FollowerIf>().Set("followerType", FollowerManager.FollowerType.None), 2);
            Single(story, go.AddComponent<FollowerIf>().Set("followerType", FollowerManager.FollowerType.Marin).Set("checkSessionData", true), 4);
            Single(story, go.AddComponent<FollowerIf>().Set("followerType", FollowerManager.FollowerType.None).Set("checkSessionData", true), 8);
        });
        // With no live follower and no follower in the session, only the two None checks pass.
        Assert.Equal(2 + 8, Marks(story));

        // Showing Lulu makes the live Lulu check pass and the live None check fail. Setting Marin
        // in the session then swaps the session checks the same way.
        FollowerManager.Instance.ShowFollower(FollowerManager.FollowerType.Lulu, null, Vector3.zero);
        Assert.Equal(1, Marks(story));
        AsftuMainManager.CurrentSessionData.currentFollower = FollowerManager.FollowerType.Marin;
        Assert.Equal(1 + 4, Marks(story));
    }

    [Fact]
    public void AnInputControllerIfElseIfRunsTheBranchOfTheLastInputPlatform()
    {
        Boot();
        Frames(2);
        FlowBlock story = null;
        Scene("Story", () =>
        {
            story = new FlowBlock("Device");
            Chain(story, s => s.Add<InputControllerIf>().inputControllerType = AsftuMainManager.Platform.Pc,
                s => s.Add<InputControllerElseIf>().inputControllerType = AsftuMainManager.Platform.Xbox);
        });
        // A keyboard press makes PC the last platform, so the If runs.
        Press(KeyCode.Z);
        Assert.Equal(1, Marks(story));

        // The test expects a press on the attached gamepad to count as Xbox, so the ElseIf runs.
        InControl.InputManager.AttachGamepad();
        InControl.InputManager.SetControl(InControl.InputControlType.Action4, 1);
        Frames(1);
        InControl.InputManager.SetControl(InControl.InputControlType.Action4, 0);
        Assert.Equal(2, Marks(story));
        // F2 overrides the platform to Playstation, which neither condition asks for, so the Else
        // runs.
        Press(KeyCode.F2);
        Assert.Equal(AsftuMainManager.Platform.Playstation, AsftuMainManager.overridePlatform);
        Assert.Equal(3, Marks(story));
    }

    [Fact]
    public void OnceRunsItsBranchOnlyTheFirstTimeUntilTheGlobalFlowchartIsReset()
    {
        FlowBlock story = null;
        Scene("Story", () =>
        {
            story = new FlowBlock("Intro");
            var go = story.Flowchart.gameObject;
            Single(story, go.AddComponent<Once>(), 1);
            var keyed = go.AddComponent<Once>();
            // This Once gets an explicit key through JSON; the first uses a key built from where
            // it stands.
            JsonUtility.FromJsonOverwrite("{\"key\":\"Beach.seen\"}", keyed);
            Single(story, keyed, 2);
        });
        Assert.Equal(1 + 2, Marks(story));
        // Both Once commands already ran, so a second run adds nothing.
        Assert.Equal(0, Marks(story));
        var keys = GlobalFlowchart.GetFlowchart().encounteredCommandOnceList;
        Assert.Equal(2, keys.Count);
        // The unkeyed entry starts with the scene, flowchart object and block names.
        Assert.StartsWith("Story.Flowchart.Intro.", keys[0]);
        Assert.Equal("Beach.seen", keys[1]);

        // After the global flowchart is reset, both branches run again.
        GlobalFlowchart.GetFlowchart().Reset(true, true);
        Assert.Equal(1 + 2, Marks(story));
    }

    [Fact]
    public void AGlobalIfElseIfElseRunsTheBranchOfTheChapter()
    {
        Flowchart flowchart = null;
        Scene("Story", () =>
        {
            var go = new GameObject("Flowchart");
            flowchart = go.AddComponent<Flowchart>();
            var block = go.AddComponent<Block>();
            block.BlockName = "Chapter";
            T Add<T>(string json = "{}") where T : Command
            {
                var c = go.AddComponent<T>();
                JsonUtility.FromJsonOverwrite(json, c);
                block.CommandList.Add(c);
                return c;
            }
            var chapter = Resources.Load<VariableScriptableObject>("GlobalVariable/general_chapter");
            // The If and ElseIf compare general_chapter with 1 and 2, each setting a different
            // time scale multiplier, and the Else sets 2.
            Add<GlobalIf>("{\"integerData\":{\"integerVal\":1}}").varSO = chapter;
            Add<SetSecondaryTimeScaleMultiplier>("{\"timeScaleMultiplier\":0.25}");
            Add<GlobalElseIf>("{\"integerData\":{\"integerVal\":2}}").varSO = chapter;
            Add<SetSecondaryTimeScaleMultiplier>("{\"timeScaleMultiplier\":0.5}");
            Add<Else>();
            Add<SetSecondaryTimeScaleMultiplier>("{\"timeScaleMultiplier\":2}");
            Add<End>();
        });

        // Chapters 1 and 2 pick their own branch, and chapter 3 falls to the Else, giving time
        // scales 0.25, 0.5 and 2.
        foreach (var (chapter, timeScale) in new[] { (1, 0.25f), (2, 0.5f), (3, 2f) })
        {
            GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = chapter;
            flowchart.ExecuteBlock("Chapter");
            // The time scale is checked one frame after the block starts.
            Frames(1);
            Assert.Equal(timeScale, Time.timeScale);
        }
    }
}
