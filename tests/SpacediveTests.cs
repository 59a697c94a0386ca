/*
 * Drives the spacedive flow end to end against scenes built in code. Classroom registers a
 * classroom holding Lulu with a child flower and flowchart blocks, plus her mind scene with an
 * enter listener and an exit command, then moves to the classroom. The first test dives, checks
 * the stored before-data, the muted music, the flower and the fade, then exits and checks the
 * player's restored pose and the order of the exit events. The second test checks that added
 * before-data replaces the scene's entry and that a later exit without an entry raises no NPC
 * event. The last two tests cover the chapter-5 room's dark halves and the claw.
 */
using System.IO;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;

// Spacedive: StartSpacedive blooms the NPC's flower and dives into the mind scene, ExitSpacedive brings the player
// back to where they stood and raises the NPC's exit events; AddSpacediveBeforeData; the chapter-5 room and the claw.
public class SpacediveTests : GameTest
{
    /// <summary>
    /// Read on each access, so after ResetGame it gives whichever session is current.
    /// </summary>
    static SpacediveData Dive => AsftuMainManager.CurrentSessionData.spacediveData;
    /// <summary>
    /// The scene factories reassign these on every load, so after the classroom reloads, start,
    /// prepare and finish are new blocks whose counts begin at zero.
    /// </summary>
    FlowBlock start, entered, exit, prepare, finish;
    NPCController lulu;

    /// <summary>The classroom with Lulu and her flower, and her mind scene.</summary>
    void Classroom()
    {
        Boot();
        Frames(2);
        AsftuMainManager.ResetGame(true, false);
        // This runs on every load of "Classroom", so each arrival builds a new Lulu, flower and
        // block set.
        Engine.RegisterScene("Classroom", () =>
        {
            Map(1);
            lulu = new GameObject("Lulu", typeof(SpriteRenderer)).AddComponent<NPCController>();
            lulu.transform.position = new Vector3(2, 0, 0);
            // With Lulu at (2, 0, 0), the flower starts at world (2.1, 0.5). The first test
            // expects the manager's flower at (2.1, 0.56, 0.2), which is not where it starts here.
            lulu.spacediveFlower = new GameObject("Flower", typeof(SpriteRenderer), typeof(Animator)).AddComponent<NPCSpacediveFlower>();
            lulu.spacediveFlower.transform.SetParent(lulu.transform, false);
            lulu.spacediveFlower.transform.localPosition = new Vector3(0.1f, 0.5f, 0);
            start = new FlowBlock("Dive");
            // The target scene name matches the "LuluMind" factory registered below.
            start.Add<StartSpacedive>().Set("targetNPC", lulu).Set("targetScene", new SceneLoadSetting { sceneName = "LuluMind" });
            // Prepare and finish sit on the same game object as start.
            var go = start.Flowchart.gameObject;
            (prepare = new FlowBlock("Prepare", go)).On<PrepareExitSpacedive>().npc = lulu;
            (finish = new FlowBlock("Finish", go)).On<FinishExitSpacedive>().npc = lulu;
        });
        Engine.RegisterScene("LuluMind", () =>
        {
            Map(2);
            (entered = new FlowBlock("Entered")).On<EnterSpacedive>();
            (exit = new FlowBlock("Exit", entered.Flowchart.gameObject)).Add<ExitSpacedive>().sceneLoadSetting = new SceneLoadSetting { sceneName = "Classroom" };
        });
        MoveTo("Classroom");
    }

    /// <summary>
    /// Places a MapInfo with the given room number and the drifting cloud off. The classroom uses
    /// room 1 and the mind scene room 2.
    /// </summary>
    static void Map(int room)
    {
        var map = GameScenes.Place<MapInfo>("MapInfo");
        map.room = new RoomReference(room);
        map.showDriftingCloud = false;
    }

    static void MoveTo(string scene)
    {
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = scene }, false);
        Arrive(scene);
    }

    /// <summary>
    /// Waits up to 15 until the named scene is active and no load is running, then two more frames.
    /// </summary>
    static void Arrive(string scene)
    {
        Until(() => ActiveScene == scene && !SceneLoad.Instance.IsLoading, 15);
        Frames(2);
    }

    [Fact]
    public void StartSpacediveBloomsTheFlowerDivesIntoTheMindAndExitSpacediveBringsThePlayerBackToTheNpc()
    {
        Classroom();
        var player = PlayerController.Instance;
        // These are the pose values the exit must bring back after the player has moved in the
        // mind scene.
        player.transform.position = new Vector3(0.5f, 0, 0);
        player.sr.flipX = true;
        // Music is playing before the dive, so the test can see the dive clear currentBGM.
        AudioManager.Instance.PlayBGM(new FMODUnity.EventReference { Path = "event:/BGM/Classroom" });

        start.Run();
        // The NPC's name is stored under the classroom scene as soon as the block runs, before any
        // animation.
        Assert.Equal("Lulu", Dive.GetSpacediveBeforeData("Classroom", false).targetSpacediveNpcName);
        Assert.False(player.isControllable);
        Assert.True(Field<FMODUnity.EventReference>(AudioManager.Instance, "currentBGM").IsNull);
        // At 0.7 s the flower is drawn at the manager's flower order.
        Seconds(0.7f);
        Assert.Equal(SpacediveManager.FLOWER_SPRITE_ORDER, lulu.spacediveFlower.GetComponent<SpriteRenderer>().sortingOrder);
        // At 1.9 s the flower is blooming, the black cover is fully opaque and the dive is still
        // animating.
        Seconds(1.2f);
        Assert.Equal(new Vector3(2.1f, 0.56f, 0.2f), SpacediveManager.Instance.flower.transform.position);
        Assert.True(lulu.spacediveFlower.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("bloom"));
        Assert.Equal(1, SpacediveManager.Instance.black.color.a);
        Assert.True(SpacediveManager.Instance.IsAnimating);

        Arrive("LuluMind");
        Assert.Equal(1, entered.Block.GetExecutionCount());
        Assert.False(Dive.justEnterSpacedive);
        // Entering the mind scene has written slot 0's save file.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Slot0.sav")));
        Seconds(2);
        Assert.Equal(0, SpacediveManager.Instance.black.color.a);

        // The player is moved and turned inside the mind scene, so the restored pose can only come
        // from the stored before-data.
        player.transform.position = new Vector3(4, 0, 0);
        player.sr.flipX = false;
        exit.Run();
        Arrive("Classroom");
        // The cast through Vector2 drops z, so only x and y are compared.
        Assert.Equal(new Vector3(0.5f, 0, 0), (Vector3)(Vector2)player.transform.position);
        Assert.True(player.sr.flipX);
        // On arrival, prepare has run once and finish has not yet run. Finish follows 1.2 s later,
        // when control returns and the classroom entry is gone.
        Assert.Equal(new[] { 1, 0 }, new[] { prepare.Block.GetExecutionCount(), finish.Block.GetExecutionCount() });
        Seconds(1.2f);
        Assert.Equal(1, finish.Block.GetExecutionCount());
        Assert.True(player.isControllable);
        Assert.Null(Dive.GetSpacediveBeforeData("Classroom"));
    }

    [Fact]
    public void AddSpacediveBeforeDataReplacesTheScenesEntryAndAnExitWithoutAnEntryNamesNoNpc()
    {
        Classroom();
        // A stale entry for the classroom names Marin at x 9. If the command below did not replace
        // it, the exit would put the player at 9.
        Dive.AddSpacediveBeforeData(new SpacediveBeforeData { scene = "Classroom", targetSpacediveNpcName = "Marin", playerPositionBeforeSpacedive = new Vector2(9, 0) });
        var add = new FlowBlock("Add");
        add.Add<AddSpacediveBeforeData>("{\"sceneName\":\"Classroom\",\"npcName\":\"Lulu\",\"playerPosition\":{\"x\":1.5,\"y\":0},\"playerFlipX\":true}");
        add.Run();
        // This goes straight to the mind scene without StartSpacedive, so the command's entry is
        // the only one.
        MoveTo("LuluMind");

        exit.Run();
        Arrive("Classroom");
        // x 1.5 and the flip come from the replacing entry.
        Assert.Equal(1.5f, PlayerController.Instance.transform.position.x);
        Assert.True(PlayerController.Instance.sr.flipX);
        Seconds(1.2f);
        // Both exit events ran once, on the blocks listening for Lulu.
        Assert.Equal(new[] { 1, 1 }, new[] { prepare.Block.GetExecutionCount(), finish.Block.GetExecutionCount() });

        // The first exit removed the entry, so this exit has no NPC name. The reloaded classroom's
        // new blocks never run, yet control still comes back.
        MoveTo("LuluMind");
        exit.Run();
        Arrive("Classroom");
        Seconds(1.2f);
        Assert.Equal(new[] { 0, 0 }, new[] { prepare.Block.GetExecutionCount(), finish.Block.GetExecutionCount() });
        Assert.True(PlayerController.Instance.isControllable);
    }

    [Fact]
    public void RayasRoomDarkensTheHalfThePlayerIsNotIn()
    {
        Boot();
        Frames(2);
        var player = PlayerController.Instance.transform;
        player.position = new Vector3(1, 0, 0);
        SceneManager_Spacedive_Chapter5_RayaRoom room = null;
        // The divider is a new transform, so it stands at the origin.
        Scene("RayaRoom", () =>
        {
            room = new GameObject("SceneManager").AddComponent<SceneManager_Spacedive_Chapter5_RayaRoom>();
            room.roomDividerPoint = new GameObject("Divider").transform;
        });
        (float, float) DarkAfter(float x)
        {
            player.position = new Vector3(x, 0, 0);
            Seconds(0.3f);
            return (room.darkLayerLeft.color.a, room.darkLayerRight.color.a);
        }

        // Right of the divider (x 1) the left layer is dark. At x −1 the right layer is dark. At x
        // 0 the previous state stays. At 0.5 it switches back.
        Assert.Equal((1f, 0f), DarkAfter(1));
        Assert.Equal((0f, 1f), DarkAfter(-1));
        Assert.Equal((0f, 1f), DarkAfter(0)); // on the divider nothing changes
        Assert.Equal((1f, 0f), DarkAfter(0.5f));
    }

    [Fact]
    public void TheClawsColliderTakesTheShapeOfItsFrameAndForceCloseClosesAnOpenClawOnly()
    {
        Spacedive_Chaper_2_ErikTransitionKitchen_ClawObstacle claw = null;
        Scene("ErikTransitionKitchen", () =>
        {
            var go = new GameObject("Claw", typeof(SpriteRenderer), typeof(Animator), typeof(PolygonCollider2D));
            // With a plain sprite, the collider's third path point is (0.5, 0.5).
            go.GetComponent<SpriteRenderer>().sprite = new Sprite();
            claw = go.AddComponent<Spacedive_Chaper_2_ErikTransitionKitchen_ClawObstacle>();
        });
        var collider = claw.GetComponent<PolygonCollider2D>();
        var animator = claw.GetComponent<Animator>();
        Frames(1);
        Assert.Equal(new Vector2(0.5f, 0.5f), collider.GetPath(0)[2]);
        // Halving pixels per unit to 50 doubles that point to (1, 1), so the path follows the
        // frame's size in world units.
        claw.GetComponent<SpriteRenderer>().sprite = new Sprite { pixelsPerUnit = 50 };
        Frames(1);
        Assert.Equal(new Vector2(1, 1), collider.GetPath(0)[2]);

        // The claw is not closed here, so ForceClose starts the "close" animation.
        claw.ForceClose();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("close"));
        // Once the claw is already in "close_idle", a second ForceClose leaves that state alone.
        animator.Play("close_idle");
        claw.ForceClose();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("close_idle"));
    }
}
