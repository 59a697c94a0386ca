/*
 * Tests the quest system through its commands. Each test sets up a level with InLevel, builds
 * commands with Command, fills their questData through With, and runs them with Run. It then
 * checks the session's to-do and bucket lists and the notifications shown. The book's Quest page
 * is opened with OpenAt(0) and read back row by row through Rows and Ticked, which pull each row's
 * private label and checkbox animator. The last test places the bucket-list writing minigame and
 * wires blocks named after its option and completion settings into the shared flowchart.
 */
using System.Linq;
using Fungus;
using UnityEngine;
using Xunit;

// The to-do list and the bucket list, their commands, the Quest page and the bucket-list writing scene.
public class QuestTests : BookTest
{
    static QuestData Quest(string key) => QuestManager.GetQuestData(key);

    /// <summary>
    /// Stores the quest in the command's questData field and returns the same command, so calls can
    /// nest inside Run.
    /// </summary>
    T With<T>(T command, QuestData quest) where T : Command => command.Set("questData", quest);

    /// <summary>
    /// Label text of each row, in child order, which is the order the page lists them.
    /// </summary>
    static string[] Rows(RectTransform list) =>
        list.GetComponentsInChildren<BookMenuSectionQuest_TodoListText>().Select(r => Field<TMPro.TextMeshProUGUI>(r, "label").text).ToArray();

    /// <summary>
    /// Compares the row's checkbox animator with a state name such as CheckBox_Filled,
    /// CheckBox_Empty or CheckBox_Filling.
    /// </summary>
    static bool Ticked(RectTransform list, int row, string state) =>
        Field<Animator>(list.GetComponentsInChildren<BookMenuSectionQuest_TodoListText>()[row], "checkBox").GetCurrentAnimatorStateInfo(0).IsName(state);

    [Fact]
    public void QuestsGoIntoTheListsOnceProgressCompletesThemAndThePageStrikesThemThrough()
    {
        InLevel();
        var cake = Quest("BucketList_RayaEatCake");
        var movie = Quest("BucketList_RayaWatchMovie");
        // The same quest is added to the to-do list twice but must appear once, with a single
        // notification.
        Run(With(Command<AddQuestToToDoList>(), cake), With(Command<AddQuestToToDoList>(), cake), With(Command<AddQuestToBucketList>(), movie));
        Assert.Equal(new[] { "BucketList_RayaEatCake" }, Session.activeTodoList.Select(q => q.key));
        Assert.Equal(new[] { "BucketList_RayaWatchMovie" }, Session.bucketList.Select(q => q.key));
        Assert.Equal(new[] { "New objective" }, Notifications());

        Run(With(Command<AddQuestProgress>(), cake), With(Command<AddQuestProgress>(), movie));
        // Completing a to-do quest and a bucket-list goal give different messages, appended after
        // the earlier one.
        Assert.Equal(new[] { "New objective", "Objective completed", "Bucket list goal completed" }, Notifications());
        // Added with its notification turned off, this quest still shows on the page, unticked.
        Run(With(Command<AddQuestToToDoList>("{\"useNotification\":false}"), Quest("BucketList_RayaHavePet")));

        OpenAt(0);
        var page = Page<BookMenuSectionQuest>();
        // Rows show the quest key with a Quest/ prefix, in the order the quests were added.
        Assert.Equal(new[] { "Quest/BucketList_RayaEatCake", "Quest/BucketList_RayaHavePet" }, Rows(page.todoListContainer));
        Assert.True(Ticked(page.todoListContainer, 0, "CheckBox_Filled"));
        Assert.True(Ticked(page.todoListContainer, 1, "CheckBox_Empty"));
        Assert.Equal(new[] { "Quest/BucketList_RayaWatchMovie" }, Rows(page.bucketListContainer));

        // Clearing touches only the to-do list, so the bucket list keeps its one goal.
        Run(Command<ClearToDoList>());
        Assert.Empty(Session.activeTodoList);
        Assert.Single(Session.bucketList);
    }

    [Fact]
    public void ProgressCompletesAQuestOnlyOnReachingItsRequirementAndOnlyOnce()
    {
        InLevel();
        var cake = Quest("BucketList_RayaEatCake");
        Run(With(Command<AddQuestToBucketList>(), cake));
        // Half the progress leaves the goal open and raises no notification.
        Run(With(Command<AddQuestProgress>("{\"progress\":0.5}"), cake));
        Assert.Empty(Notifications());
        // The second half reaches the requirement and completes the goal. The third adds nothing:
        // there is no second notification and progress is expected to stay at 1.
        Run(With(Command<AddQuestProgress>("{\"progress\":0.5}"), cake), With(Command<AddQuestProgress>("{\"progress\":0.5}"), cake));
        Assert.Equal(new[] { "Bucket list goal completed" }, Notifications());
        Assert.Equal(1f, Session.bucketList[0].progress);
    }

    [Fact]
    public void WithTheBookOpenABucketListEntryTicksItselfAndTheListScrolls()
    {
        InLevel();
        var cake = Quest("BucketList_RayaEatCake");
        Run(With(Command<AddQuestToBucketList>(), cake));
        OpenAt(0);
        var page = Page<BookMenuSectionQuest>();
        // Progress is set directly, so only UpdateBucketlistStatus drives the tick, which plays
        // the filling animation while the page is open.
        Session.bucketList[0].progress = 1f;
        Run(Command<UpdateBucketlistStatus>().Set("questData", cake));
        Assert.True(Ticked(page.bucketListContainer, 0, "CheckBox_Filling"));

        Session.activeTodoList.Add(new QuestSaveData(cake));
        // ClearToDoList follows the one-second tween in the same block. Halfway through, the to-do
        // entry is still there, so the tween holds the block until it ends.
        Run(Command<TweenBucketListScrollValue>("{\"newValue\":0.5,\"tweenDur\":1}"), Command<ClearToDoList>());
        Seconds(0.5f);
        Assert.InRange(page.bucketListVerticalScroll.value, 0.01f, 0.49f);
        Assert.Single(Session.activeTodoList);
        // 0.5 + 0.6 passes the 1 s tween: the value lands exactly on 0.5 and the clear has run.
        Seconds(0.6f);
        Assert.Equal(0.5f, page.bucketListVerticalScroll.value);
        Assert.Empty(Session.activeTodoList);
    }

    [Fact]
    public void TheBucketListSceneWritesEachChosenGoalAndOffersAtmasOptionsUntilNoneAreLeft()
    {
        MinigameBucketList minigame = null;
        InLevel(builder: () =>
        {
            minigame = GameScenes.Place<MinigameBucketList>("BucketList");
            // Two option blocks, named by appending an index to the prefix: Option0 and Option1.
            minigame.numAtmaOption = 2;
            minigame.blockShowAtmaOption = "Option";
            minigame.blockCompleted = "Completed";
            minigame.textPrefab = GameScenes.Place<TypeWriterTextMeshPro>("Line", minigame.transform);
        });
        minigame.flowchart = flowchart;
        var blocks = new[] { "Option0", "Option1", "Completed" }.Select(name =>
        {
            var block = flowchart.gameObject.AddComponent<Block>();
            block.BlockName = name;
            return block;
        }).ToArray();

        minigame.StartMinigame();
        minigame.AddQuest(Quest("BucketList_RayaEatCake"));
        Assert.Equal(new[] { "BucketList_RayaEatCake" }, Session.bucketList.Select(q => q.key));
        Seconds(2);
        var line = minigame.GetComponentsInChildren<TypeWriterTextMeshPro>().Last();
        // Each written goal becomes a new typewriter line: a dash, the quest's label key, then an
        // alpha tag.
        Assert.Equal("- Quest/BucketList_RayaEatCake<alpha=#00>", line.targetText.text);

        minigame.ShowAtmaOption();
        Frames(1);
        // Each option block runs once, and Completed does not run while options remain.
        Assert.Equal(new[] { 1, 1, 0 }, blocks.Select(b => b.GetExecutionCount()));
        minigame.RemoveCurrentOption(0);
        // Removing both options leaves none, so the next ShowAtmaOption runs Completed instead.
        minigame.RemoveCurrentOption(1);
        minigame.ShowAtmaOption();
        Frames(1);
        Assert.Equal(1, blocks[2].GetExecutionCount());
    }
}
