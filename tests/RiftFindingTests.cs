/*
 * Runs the rift-finding minigame end to end on a scene that Build assembles. The scene holds a
 * rift trigger just above the player and a wand light whose collider is the rift's target. One
 * flowchart holds the UseWand, Found, Activated, Entered and Fail blocks, with the event handlers
 * pointed at the rift. Build boots the game, gives the player control, starts the minigame and
 * uses the wand once, so each test begins just after the rift is found. The fields keep those
 * objects so the tests can drive the sequences and count each block's runs.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;
using static GameScenes;

// Rift finding — Special near a rift reveals it (RiftFound_<id>), the found block starts its sequences, each
// cracks it a level and the last opens it (RiftActivated_<id>, its variable set); entering raises
// EnterDimensionalRift. Running out of time closes it again and runs the fail block.
public class RiftFindingTests : SequenceTest
{
    MinigameRiftFinding game;
    MinigameRiftFinding_Rift rift;
    /// <summary>
    /// All five blocks share the minigame's flowchart, and each has its own execution count.
    /// </summary>
    FlowBlock wand, found, activated, entered, fail;

    void Build()
    {
        Boot();
        // Two frames let the booted managers start before the player singleton is used.
        Frames(2);
        var player = PlayerController.Instance;
        player.transform.position = Vector3.zero;
        player.SetControllable(true);
        Scene("Ch6", () =>
        {
            game = PlaceSequence<MinigameRiftFinding>("RiftFinding");
            game.Set("animator", game.gameObject.AddComponent<Animator>());
            var wandTip = new GameObject("Wand");
            game.light = Place<SpriteRenderer>("Light", wandTip.transform);
            var riftArea = Place<BoxCollider2D>("Rift");
            riftArea.isTrigger = true;
            rift = riftArea.gameObject.AddComponent<MinigameRiftFinding_Rift>();
            // Half a unit above the player at the origin, within reach of the wand light.
            rift.transform.position = new Vector3(0, 0.5f, 0);
            // The light's rigidbody lets its collider raise trigger events against the rift area.
            game.light.gameObject.AddComponent<Rigidbody2D>();
            rift.targetCollider = game.light.gameObject.AddComponent<BoxCollider2D>();
            wandTip.SetActive(false);
            // Two levels: the first cracks the rift and the second opens it.
            rift.levelMax = 2;
            rift.activatedVariable = Resources.Load<VariableBoolScriptableObject>("GlobalVariable/MinigameRiftFinding_RiftActivated");
            wand = new FlowBlock("UseWand");
            var flow = wand.Flowchart.gameObject;
            (found = new FlowBlock("Found", flow)).On<RiftFound>().rift = rift;
            // Found itself starts the activating sequences, so discovery leads straight into the
            // button prompts.
            found.Add<StartMinigameActivatingRift>().rift = rift;
            (activated = new FlowBlock("Activated", flow)).On<RiftActivated>().rift = rift;
            (entered = new FlowBlock("Entered", flow)).On<EnterDimensionalRift>().rift = rift;
            fail = new FlowBlock("Fail", flow);
            game.flowchart = wand.Flowchart;
            game.Set("flowchartUseWandBlock", "UseWand").Set("flowchartFailBlock", "Fail").Set("buttonSequence", 2);
        });
        game.StartMinigame(true);
        Frames(1);
        // C uses the wand; 1.5 s lets the use finish and the rift be found.
        Press(KeyCode.C);
        Seconds(1.5f);
    }

    static int Runs(FlowBlock block) => block.Block.GetExecutionCount();

    [Fact]
    public void TheWandFindsTheRiftItsSequencesOpenItAndEnteringRaisesTheRiftEvent()
    {
        Build();
        // Build's wand use ran UseWand and Found once each and took control from the player.
        Assert.Equal(new[] { 1, 1 }, new[] { Runs(wand), Runs(found) });
        Assert.False(PlayerController.Instance.isControllable);
        for (int level = 1; level <= 2; level++)
        {
            // Entering every prompt completes a sequence, and 2.6 s later the rift has gone up one
            // level.
            foreach (var prompt in Prompts(game)) Enter(prompt);
            Seconds(2.6f);
            Assert.Equal(level, rift.level);
        }
        Assert.Equal(0, Runs(activated));
        // 1.5 s after the last level the rift is open: its variable is set, Activated runs, the
        // minigame is disabled and control returns.
        Seconds(1.5f);
        Assert.True(rift.activatedVariable.RuntimeValue);
        Assert.Equal(1, Runs(activated));
        Assert.False(game.enabled);
        Assert.True(PlayerController.Instance.isControllable);

        game.PlayRiftTriggerAnimation();
        Seconds(1.5f);
        // The enter event fires between 1.5 and 2.5 s after the trigger animation starts.
        Assert.Equal(0, Runs(entered));
        Seconds(1);
        Assert.Equal(1, Runs(entered));
        Assert.Equal(0, Runs(fail));
    }

    [Fact]
    public void RunningOutOfTimeClosesTheRiftRunsTheFailBlockAndTheSearchGoesOn()
    {
        Build();
        Assert.Equal(1, Runs(found));
        // With no input, the timer has run out 4.1 s after Build.
        Seconds(4.1f);
        Assert.Equal(1, Runs(fail));
        Assert.False(rift.activatedVariable.RuntimeValue);
        Assert.True(PlayerController.Instance.isControllable);
        // The minigame stays enabled, so pressing C again uses the wand again.
        Assert.True(game.enabled);

        Press(KeyCode.C);
        Seconds(1.5f);
        Assert.Equal(2, Runs(wand));
    }
}
