/*
 * Builds bare NPCController objects with a SpriteRenderer and a hidden spacedive flower child,
 * then runs NPC Fungus commands one at a time with Flow.Do, configuring each command in its
 * callback. Facing is read from the sprite's flipX, which the tests show is true when the NPC
 * faces left. Patrol movement is checked by position over time, and audio by reading the path of
 * AudioManager's FMOD event instance state.
 */
using com.alvaren.asftu;
using UnityEngine;
using TestWorld;
using Xunit;

// The NPC commands patrol, turn and mark NPCController NPCs; the automated facing controller.
public class NpcCommandTests : GameTest
{
    static NPCController Npc(float x)
    {
        var npc = new GameObject("Npc").AddComponent<NPCController>();
        npc.gameObject.AddComponent<SpriteRenderer>();
        npc.transform.position = new Vector3(x, 0f, 0f);
        npc.spacediveFlower = new GameObject("Flower").AddComponent<NPCSpacediveFlower>();
        npc.spacediveFlower.transform.SetParent(npc.transform, false);
        // The flower starts hidden so each visibility command's effect can be seen.
        npc.spacediveFlower.gameObject.SetActive(false);
        return npc;
    }

    static bool Flipped(Component c) => c.GetComponent<SpriteRenderer>().flipX;

    [Fact]
    public void ThePatrolCommandsRouteStartPauseAndStopAnNpc()
    {
        Rooms.BootInto("BaseCamp");
        var npc = Npc(2f);
        Flow.Do<SetNPCPatrolPosition>("{\"patrolingPosition\":[-1,1],\"positionIsRelative\":true}", c => c.npc = npc);
        // Relative offsets -1 and 1 from x 2 give the route 1 and 3.
        Assert.Equal(new[] { 1f, 3f }, npc.patrolPositions);
        Seconds(0.5f);
        // Setting the route alone does not start movement.
        Assert.Equal(2f, npc.transform.position.x);

        Flow.Do<SetNPCPatroling>("{\"isPatrolling\":true}", c => c.Set("npc", npc));
        Seconds(0.5f);
        // Patrolling heads left towards x 1 at about a unit a second, so half a second reaches
        // about 1.5, facing left.
        Assert.InRange(npc.transform.position.x, 1.45f, 1.55f);
        Assert.True(Flipped(npc));
        Seconds(1f);
        Assert.InRange(npc.transform.position.x, 1.45f, 1.55f);
        // A second later it has reached x 1, turned, and is back near 1.5 facing right.
        Assert.False(Flipped(npc));

        Flow.Do<SetNPCPatrolPaused>("{\"paused\":true}", c => c.npc = npc);
        float paused = npc.transform.position.x;
        Seconds(0.5f);
        // While paused the NPC holds its position.
        Assert.Equal(paused, npc.transform.position.x);
        Flow.Do<SetNPCPatrolPaused>("{\"paused\":false}", c => c.npc = npc);
        Flow.Do<SetNPCPatrolPosition>("{\"patrolingPosition\":[5]}", c => c.npc = npc);
        Seconds(0.5f);
        // Unpaused with a new absolute route of x 5, it moves right more than 0.4 in half a
        // second.
        Assert.True(npc.transform.position.x > paused + 0.4f);
        Flow.Do<SetNPCPatroling>("{\"isPatrolling\":false}", c => c.Set("npc", npc));
        float stopped = npc.transform.position.x;
        Seconds(0.5f);
        Assert.Equal(stopped, npc.transform.position.x);
    }

    [Fact]
    public void LookAtPlayerAndAutomatedFacingTurnAnNpcTowardsItsTarget()
    {
        Rooms.BootInto("BaseCamp");
        var player = PlayerController.Instance.transform;
        player.position = Vector3.zero;
        var npc = Npc(2f);
        Flow.Do<LookAtPlayer>(set: c => c.Set("npc", npc.transform));
        // With the NPC at x 2 and the player at 0, it turns left.
        Assert.True(Flipped(npc));
        npc.transform.position = Vector3.zero;
        Flow.Do<LookAtPlayer>(set: c => c.Set("npc", npc.transform));
        // At the player's own x, the facing is left as it was.
        Assert.True(Flipped(npc));
        npc.transform.position = new Vector3(-2f, 0f, 0f);
        Flow.Do<LookAtPlayer>(set: c => c.Set("npc", npc.transform));
        // From x -2 the player is to the right, so flipX turns off.
        Assert.False(Flipped(npc));

        // Adds an AutomatedFacingController to the NPC, which then faces its target each frame.
        Flow.Do<EnableAutomatedFacing>(set: c => c.Set("targetObjectToControl", npc.transform));
        var facing = npc.GetComponent<AutomatedFacingController>();
        facing.safeDistance = 1f;
        player.position = new Vector3(-3.5f, 0f, 0f);
        Frames(1);
        Assert.True(Flipped(npc));
        player.position = new Vector3(-1.5f, 0f, 0f);
        Frames(1);
        // The player at -1.5 is only 0.5 from the NPC at -2, inside the safe distance, so the NPC
        // keeps facing left.
        Assert.True(Flipped(npc));

        var tree = new GameObject("Tree").transform;
        tree.position = new Vector3(4f, 0f, 0f);
        Flow.Do<EnableAutomatedFacing>("{\"targetType\":1}", c => c.Set("targetObjectToControl", npc.transform).Set("targetObjetToFace", tree));
        // Enabling again reuses the existing controller instead of adding a second one, now facing
        // the tree at x 4.
        Assert.Single(npc.GetComponents<AutomatedFacingController>());
        Assert.False(Flipped(npc));

        Flow.Do<DisableAutomatedFacing>(set: c => c.Set("targetObjectToControl", npc.transform));
        tree.position = new Vector3(-4f, 0f, 0f);
        Frames(1);
        Assert.False(facing.enabled);
        // After disabling, moving the tree to the left no longer turns the NPC.
        Assert.False(Flipped(npc));
        var other = Npc(0f);
        Flow.Do<DisableAutomatedFacing>(set: c => c.Set("targetObjectToControl", other.transform));
        // Disabling on an NPC without a controller leaves it with a disabled one.
        Assert.False(other.GetComponent<AutomatedFacingController>().enabled);
    }

    [Fact]
    public void TheSpacediveFlowerShowsWithItsChimeOnlyWhenAskedAndHidesSilently()
    {
        Rooms.BootInto("BaseCamp");
        var npc = Npc(0f);
        // Reads the path of the AudioManager's current SFX event state, or null if it has no
        // state.
        string LastSfx() => Field<object>(Field<FMOD.Studio.EventInstance>(AudioManager.Instance, "sfxInstance"), "state") is object state ? Field<string>(state, "path") : null;
        Flow.Do<SetNPCSpacediveFlowerVisibility>("{\"visible\":true}", c => c.Set("npc", npc));
        Assert.True(npc.spacediveFlower.gameObject.activeSelf);
        // Showing without playVisibleSfx plays no chime.
        Assert.NotEqual(AudioManager.SoundName.SFX_Flower_Checkpoint, LastSfx());
        Flow.Do<SetNPCSpacediveFlowerVisibility>("{\"visible\":false,\"playVisibleSfx\":true}", c => c.Set("npc", npc));
        Assert.False(npc.spacediveFlower.gameObject.activeSelf);
        // Hiding plays no chime even when playVisibleSfx is set.
        Assert.NotEqual(AudioManager.SoundName.SFX_Flower_Checkpoint, LastSfx());
        Flow.Do<SetNPCSpacediveFlowerVisibility>("{\"visible\":true,\"playVisibleSfx\":true}", c => c.Set("npc", npc));
        Assert.True(npc.spacediveFlower.gameObject.activeSelf);
        // Only showing with playVisibleSfx set plays the checkpoint chime.
        Assert.Equal(AudioManager.SoundName.SFX_Flower_Checkpoint, LastSfx());
    }
}
