/*
 * Drives three minigames through GameTest's helpers and checks results through Fungus flowchart
 * variables and block execution counts. Each test builds its scene inside a Scene callback and
 * keeps references in locals declared before it. It then steps time with Frames, Seconds or Until
 * and asserts on the state the components expose. The cherry test reuses one game object for a
 * winning round and then a losing round, so its second round reads block counts as running totals.
 * The quiz test runs one block five times to check that every run yields a permutation of the
 * allowed range and moves only x positions.
 */
using System.Linq;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;

// The cherry-catching game, the chocolate scale puzzle, and the quiz and shuffle commands.
public class CatchAndPuzzleGameTests : GameTest
{
    /// <summary>
    /// Times the block has run so far; counts are never reset within a test, so later asserts
    /// compare against cumulative totals.
    /// </summary>
    static int Runs(FlowBlock block) => block.Block.GetExecutionCount();

    /// <summary>
    /// Builds a drop with the given isKersen flag at (100, 100), out of the play area; the
    /// kinematic rigidbody keeps gravity from moving it. The returned object is used as a prefab in
    /// the kersenPrefabs and notKersenPrefab lists.
    /// </summary>
    static GameObject Dropped(string name, bool kersen)
    {
        var drop = GameScenes.Place<MinigameGrandpaKersen_DroppedObject>(name).Set("isKersen", kersen);
        drop.speed = 10;
        drop.transform.position = new Vector3(100, 100, 0);
        drop.gameObject.AddComponent<BoxCollider2D>();
        drop.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        return drop.gameObject;
    }

    [Fact]
    public void CatchingTheTargetCherriesWinsAndCatchingAnythingElseLoses()
    {
        MinigameGrandpaKersen game = null;
        FlowBlock success = null, fail = null;
        GameObject cherry = null, stone = null;
        BootToSession();
        Scene("Orchard", () =>
        {
            success = new FlowBlock("MinigameGrandpaKersen_Success");
            fail = new FlowBlock("MinigameGrandpaKersen_Fail", success.Flowchart.gameObject);
            // cherryCount lives on the same flowchart as both result blocks, which is the
            // flowchart handed to the game.
            var count = success.Flowchart.gameObject.AddComponent<IntegerVariable>();
            count.Key = "cherryCount";
            game = GameScenes.Place<MinigameGrandpaKersen>("Kersen");
            game.flowchart = success.Flowchart;
            // StartMinigame copies this target of 2 into cherryCount, as the first assert checks.
            game.kersenCounterTarget = 2;
            // A short spawn interval so a drop arrives inside the 3-second Until windows.
            game.timerForNextObjectMax = 0.5f;
            cherry = Dropped("Cherry", true);
            stone = Dropped("Stone", false);
            var lanes = new MinigameGrandpaKersen_Atma[3];
            for (int i = 0; i < 3; i++)
            {
                lanes[i] = GameScenes.Place<MinigameGrandpaKersen_Atma>("Atma" + i, game.transform).Set("idleAnimationName", "idle")
                    .Set("panicAnimationName", "panic").Set("correctAnimationName", "correct");
                // For i = 0, 1, 2 the lanes sit at x = -2, 0, 2, so drops at x 0 land in lane 1,
                // the lane shown while no arrow is held.
                lanes[i].transform.localPosition = new Vector3(2 * i - 2, 0, 0);
                lanes[i].gameObject.AddComponent<BoxCollider2D>();
            }
            // Every drop falls in the middle lane; both kinds of drop are cherries for the win.
            game.Set("dropPositionY", 5f).Set("dropPositionYMin", -5f).Set("dropPositionX", new System.Collections.Generic.List<float> { 0 })
                .Set("kersenPrefabs", new[] { cherry }).Set("notKersenPrefab", new[] { cherry }).Set("atmaArr", lanes);
        });
        // Reads back the private lane array set above, so the assertions see the same instances
        // the game uses.
        var atma = Field<MinigameGrandpaKersen_Atma[]>(game, "atmaArr");
        // Which lane objects are active; the asserts expect exactly one at a time.
        bool[] Visible() => atma.Select(a => a.gameObject.activeSelf).ToArray();

        // Starting hides the player and shows only the middle lane.
        game.StartMinigame();
        Assert.Equal(2, success.Flowchart.GetIntegerVariable("cherryCount"));
        Assert.False(PlayerController.Instance.gameObject.activeSelf);
        Assert.Equal(new[] { false, true, false }, Visible());
        Seconds(1f); // the intro drops nothing
        Assert.DoesNotContain(Object.FindObjectsOfType<MinigameGrandpaKersen_DroppedObject>(), d => d.transform.parent == game.transform);

        // Forcing Play skips the intro so drops begin at once.
        game.ChangeState(MinigameGrandpaKersen.State.Play);
        // Two frames after each key change give the game time to read input and switch the shown
        // lane: Left shows lane 0, release returns to lane 1.
        Engine.PressKey(KeyCode.LeftArrow);
        Frames(2);
        Assert.Equal(new[] { true, false, false }, Visible());
        Engine.ReleaseKey(KeyCode.LeftArrow);
        Frames(2);
        Assert.Equal(new[] { false, true, false }, Visible());
        // A cherry caught in the middle lane takes cherryCount from 2 to 1; the success block then
        // runs and the state becomes StopPlay, with fail untouched.
        Until(() => success.Flowchart.GetIntegerVariable("cherryCount") == 1, 3);
        Until(() => Runs(success) == 1, 3);
        Assert.Equal(MinigameGrandpaKersen.State.StopPlay, game.gameState);
        Assert.Equal(0, Runs(fail));

        // Second round: both prefab lists now hold only the stone, whose isKersen is false.
        game.Set("kersenPrefabs", new[] { stone }).Set("notKersenPrefab", new[] { stone });
        game.StartMinigame();
        game.ChangeState(MinigameGrandpaKersen.State.Play);
        // One wrong catch runs fail once and counts one non-cherry; success still shows the single
        // run from round one, and the middle lane plays its panic animation.
        Until(() => Runs(fail) == 1, 3);
        Assert.Equal(1, game.notKersenCounter);
        Assert.Equal(1, Runs(success));
        Assert.True(Field<Animator>(atma[1], "animator").GetCurrentAnimatorStateInfo(0).IsName("panic"));
    }

    [Fact]
    public void TheScaleTiltsByTheWeightDifferenceAndRunsTheSuccessBlockWhenTheFoodsMatchTheTarget()
    {
        MinigameChocoKidScale scale = null;
        FlowBlock balanced = null;
        Sprite apple = new Sprite(), cake = new Sprite(), bread = new Sprite();
        BootToSession();
        Scene("Kitchen", () =>
        {
            balanced = new FlowBlock("Balanced");
            scale = GameScenes.Place<MinigameChocoKidScale>("Scale").Set("flowchartSuccessBlock", "Balanced");
            scale.flowchart = balanced.Flowchart;
            // Sprite index matches weight index: apple 1, cake 3, bread 5.
            scale.foodSpriteList = new System.Collections.Generic.List<Sprite> { apple, cake, bread };
            scale.foodWeightList = new System.Collections.Generic.List<int> { 1, 3, 5 };
            scale.scaleSpriteList = Enumerable.Range(0, 7).Select(_ => new Sprite()).ToList();
            scale.notRotatedObjects = new Transform[0];
            scale.food0SpriteRenderer = GameScenes.Place<SpriteRenderer>("Food0", scale.transform);
            scale.food0SpriteRenderer.gameObject.AddComponent<BoxCollider2D>();
            scale.food0SpriteRenderer.gameObject.AddComponent<InteractableObject_OpenInteractionMenu>();
            scale.food1SpriteRenderer = GameScenes.Place<SpriteRenderer>("Food1", scale.transform);
            scale.food1SpriteRenderer.gameObject.AddComponent<BoxCollider2D>();
            scale.food1SpriteRenderer.gameObject.AddComponent<InteractableObject_OpenInteractionMenu>();
            // These global variable assets are what the global flowchart reads back by name in the
            // asserts.
            scale.food0Variable = Resources.Load<VariableIntScriptableObject>("GlobalVariable/minigameChocoKidScale_food0");
            scale.food1Variable = Resources.Load<VariableIntScriptableObject>("GlobalVariable/minigameChocoKidScale_food1");
            scale.foodWeightVariable = Resources.Load<VariableIntScriptableObject>("GlobalVariable/minigameChocoKidScale_foodWeight");
        });
        var global = GlobalFlowchart.GetFlowchart();
        // Target 6 is reachable by apple plus bread (1 + 5) but not by cake plus bread (3 + 5 =
        // 8).
        scale.SetTargetWeight(6);
        scale.StartMinigame();
        // With its slot empty, the food's menu offers exactly one option, Item.
        Assert.Equal(InteractionOptionType.Item, scale.food0SpriteRenderer.GetComponent<InteractableObject_OpenInteractionMenu>().interactionOptionList.Single());

        scale.SetFood0(cake);
        Seconds(0.3f); // 15° over the heaviest pair (8): 6 - 3 leaves 3 units
        Assert.Equal(15f / 8 * 3, scale.arm.eulerAngles.z, 2);
        // The slot variable holds the sprite's index in foodSpriteList, 1 for cake.
        Assert.Equal(1, global.GetIntegerVariable("minigameChocoKidScale_food0"));
        Assert.Same(cake, scale.food0SpriteRenderer.sprite);
        // A filled slot's menu grows to two options.
        Assert.Equal(2, scale.food0SpriteRenderer.GetComponent<InteractableObject_OpenInteractionMenu>().interactionOptionList.Count);
        // Cake and bread weigh 8, not 6, so the balanced block does not run and the total weight
        // variable reads 8.
        scale.SetFood1(bread);
        Assert.Equal(0, Runs(balanced));
        Assert.Equal(8, global.GetIntegerVariable("minigameChocoKidScale_foodWeight"));
        // Swapping cake for apple gives 1 + 5 = 6, the target, and the block runs once.
        scale.SetFood0(apple);
        Assert.Equal(1, Runs(balanced));

        scale.SetFood1(null); // a sprite not in the list empties the slot
        Assert.Equal(-1, global.GetIntegerVariable("minigameChocoKidScale_food1"));
        Assert.Null(scale.food1SpriteRenderer.sprite);
        scale.UpdateSprite(); // weight 1 of 8 on 7 sprites: step 0
        Assert.Same(scale.scaleSpriteList[0], scale.scaleSpriteRenderer.sprite);
        Assert.Equal(0.19f, scale.food0SpriteRenderer.transform.localPosition.y, 3);
        // The chocolate sits 0.28 below the food: 0.19 - 0.28 = -0.09.
        Assert.Equal(0.19f - 7 * 0.04f, scale.chocolateSpriteRenderer.transform.localPosition.y, 3);
        // Bread brings the weight back to 6; the count goes from 1 to 3, so the block ran twice
        // across these two calls and a match already reached is not skipped.
        scale.SetFood1(bread);
        scale.UpdateSprite();
        Assert.Same(scale.scaleBalancedSprite, scale.scaleSpriteRenderer.sprite);
        Assert.Equal(3, Runs(balanced));
    }

    [Fact]
    public void TheQuizGetsDistinctQuestionsInRangeAndTheShuffleSwapsOnlyTheChosenAxes()
    {
        FlowBlock quiz = null;
        GameObject[] cups = null;
        Scene("Quiz", () =>
        {
            quiz = new FlowBlock("Quiz");
            foreach (var key in new[] { "q0", "q1", "q2" })
                quiz.Flowchart.gameObject.AddComponent<IntegerVariable>().Key = key;
            // Draws from 2, 3, 4 (maxExclusive 5) into three variables, one value per name.
            quiz.Add<QuizRandomizer>("{\"minInclusive\":2,\"maxExclusive\":5,\"resultVariablesName\":[\"q0\",\"q1\",\"q2\"]}").Set("flowchart", quiz.Flowchart);
            cups = Enumerable.Range(0, 3).Select(i => new GameObject("Cup" + i)).ToArray();
            for (int i = 0; i < 3; i++) cups[i].transform.position = new Vector3(i, 10 + i, 0);
            // Only posX is enabled, so shuffling may reorder the cups' x values but must leave y
            // alone.
            quiz.Add<ObjectShuffle>("{\"posX\":true}").Set("objects", cups);
        });
        // Five rounds make a repeated value or a moved y likely to show up if the draws or swaps
        // were wrong.
        for (int round = 0; round < 5; round++)
        {
            quiz.Run();
            var picked = new[] { "q0", "q1", "q2" }.Select(quiz.Flowchart.GetIntegerVariable).OrderBy(i => i);
            // Sorted values equal to 2, 3, 4 prove the three picks are distinct and cover the
            // range.
            Assert.Equal(new[] { 2, 3, 4 }, picked);
            Assert.Equal(new[] { 0f, 1f, 2f }, cups.Select(c => c.transform.position.x).OrderBy(x => x));
            // y is compared in the original cup order, so each cup keeps its own 10 + i.
            Assert.Equal(new[] { 10f, 11f, 12f }, cups.Select(c => c.transform.position.y));
        }
        quiz.Block.CommandList[0].Set("maxExclusive", 4); // two questions for three names: the first two get them
        quiz.Run();
        Assert.Equal(new[] { 2, 3 }, new[] { "q0", "q1" }.Select(quiz.Flowchart.GetIntegerVariable).OrderBy(i => i));
    }
}
