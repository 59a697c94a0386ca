/*
 * Boots into BaseCamp through the TestWorld rooms, spawns followers with Flow.Do and steps time.
 * It then checks where the current follower stands and which animator clip it plays. Follower and
 * State read FollowerManager's current follower on each access, so after a respawn or removal they
 * see the new one or null. Spawn first puts the player at the origin, so positionType 0 places the
 * follower relative to the player.
 */
using System.Linq;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using TestWorld;
using Xunit;

// The follower companion trails the player; the follower commands.
public class FollowerTests : GameTest
{
    static CharacterFollower Follower => FollowerManager.Instance.CurrentFollower;
    /// <summary>
    /// Single throws unless exactly one clip plays on layer 0.
    /// </summary>
    static string State => Follower.Anim.GetCurrentAnimatorClipInfo(0).Single().clip.name;

    static void Spawn(FollowerManager.FollowerType type, string json = "\"positionType\":0")
    {
        PlayerController.Instance.transform.position = Vector3.zero;
        Flow.Do<SpawnFollower>("{\"type\":" + (int)type + "," + json + "}");
    }

    [Fact]
    public void AFollowerWalksAndRunsAfterThePlayerToHalfAUnitBehindAndStopsWhenThePlayerTurns()
    {
        Rooms.BootInto("BaseCamp");
        Spawn(FollowerManager.FollowerType.Lulu);
        var player = PlayerController.Instance;
        Assert.Equal(FollowerManager.FollowerType.Lulu, AsftuMainManager.CurrentSessionData.currentFollower);
        // With the player at 0, the follower starts half a unit behind at x -0.5.
        Assert.Equal(-0.5f, Follower.transform.position.x);
        Seconds(0.5f);
        Assert.Equal(("idle", -0.5f), (State, Follower.transform.position.x));

        // With the player at x 2 the follower's goal is x 1.5. It walks, reaching about x 0.5
        // after a second, and is idle at 1.5 by 2.5 s.
        player.transform.position = new Vector3(2f, 0f, 0f);
        Seconds(1f);
        Assert.Equal("walk", State);
        Assert.InRange(Follower.transform.position.x, 0.4f, 0.6f);
        Seconds(1.5f);
        Assert.Equal(("idle", 1.5f), (State, Follower.transform.position.x));

        player.transform.position = new Vector3(7f, 0f, 0f);
        Seconds(0.5f);
        // The player is put in its run state without control, and the follower runs too: with the
        // player at x 7 it is near x 4.5 after 1.5 s.
        player.SetControllable(false, false);
        player.ChangeState(PlayerController.CharacterState.Run);
        Seconds(1f);
        Assert.Equal("run", State);
        Assert.InRange(Follower.transform.position.x, 4.4f, 4.6f);

        // Once the player faces the other way, the follower goes idle and holds its position.
        player.sr.flipX = true;
        Frames(1);
        float stopped = Follower.transform.position.x;
        Assert.Equal("idle", State);
        Seconds(0.5f);
        Assert.Equal(stopped, Follower.transform.position.x);

        var lulu = Follower;
        // Spawning another follower deactivates the previous one.
        Spawn(FollowerManager.FollowerType.Marin);
        Assert.False(lulu.gameObject.activeSelf);
    }

    [Fact]
    public void EachFollowerKindSpawnsWhereItsCommandSaysAndStaysOutOfTheSessionOnlyWhenRemovedForGood()
    {
        Rooms.BootInto("BaseCamp");
        var post = new GameObject("Post").transform;
        post.position = new Vector3(3f, 1f, 0f);
        // No type is given, so the default Admiral is spawned. positionType 1 offsets from the
        // given transform: (3, 1) plus (1, 0) gives (4, 1).
        Flow.Do<SpawnFollower>("{\"positionType\":1,\"customPosition\":{\"x\":1,\"y\":0,\"z\":0}}", c => c.gameObjectTransform = post);
        Assert.Equal(FollowerManager.FollowerType.Admiral, Follower.FollowerType);
        Assert.Equal(new Vector3(4f, 1f, 0f), Follower.transform.position);
        foreach (var type in new[] { FollowerManager.FollowerType.Lulu, FollowerManager.FollowerType.Marin, FollowerManager.FollowerType.Atma })
        {
            Flow.Do<RemoveFollower>();
            // positionType 2 uses the custom position as is.
            Flow.Do<SpawnFollower>("{\"type\":" + (int)type + ",\"positionType\":2,\"customPosition\":{\"x\":-2,\"y\":0,\"z\":0}}");
            Assert.Equal(type, Follower.FollowerType);
            Assert.Equal(new Vector3(-2f, 0f, 0f), Follower.transform.position);
        }
        var atma = Follower;
        // Removing hides the follower but keeps it in the session unless setCurrentFollowerNull is
        // set.
        Flow.Do<RemoveFollower>();
        Assert.Null(Follower);
        Assert.False(atma.gameObject.activeSelf);
        Assert.Equal(FollowerManager.FollowerType.Atma, AsftuMainManager.CurrentSessionData.currentFollower);
        Flow.Do<RemoveFollower>("{\"setCurrentFollowerNull\":true}");
        Assert.Null(AsftuMainManager.CurrentSessionData.currentFollower);
    }

    [Fact]
    public void TheFollowerCommandsPauseTurnAnimateAndMoveTheCurrentFollower()
    {
        Rooms.BootInto("BaseCamp");
        Spawn(FollowerManager.FollowerType.Marin);
        // By default the command pauses, so the follower stays at x -0.5 while the player moves
        // away.
        Flow.Do<SetFollowerPaused>();
        PlayerController.Instance.transform.position = new Vector3(3f, 0f, 0f);
        Seconds(1f);
        Assert.Equal(-0.5f, Follower.transform.position.x);
        Flow.Do<SetFollowerPaused>("{\"paused\":false}");
        Seconds(0.5f);
        Assert.Equal("walk", State);

        Flow.Do<SetFollowerPaused>();
        Flow.Do<SetFollowerDirection>("{\"FlipX\":true,\"FlipY\":true}");
        Assert.True(Follower.SpriteRenderer.flipX && Follower.SpriteRenderer.flipY);
        var tree = new GameObject("Tree").transform;
        tree.position = new Vector3(5f, 0f, 0f);
        // A tree to the right clears flipX; the player at x -3 (targetType 1) sets it.
        Flow.Do<SetFollowerDirectionToObject>(set: c => c.objectTransform = tree);
        Assert.False(Follower.SpriteRenderer.flipX);
        PlayerController.Instance.transform.position = new Vector3(-3f, 0f, 0f);
        Flow.Do<SetFollowerDirectionToObject>("{\"targetType\":1}");
        Assert.True(Follower.SpriteRenderer.flipX);
        // The test expects follower type 2 with index 3 to play Marin's talk clip.
        Flow.Do<PlayFollowerAnimState>("{\"followerType\":2,\"animationEnumIndex\":3}");
        Assert.Equal(AnimationStateMarin.talk.ToString(), State);

        var shadow = new GameObject("Shadow").AddComponent<SpriteRenderer>();
        // The shadow copies the follower's position and its flipX.
        Flow.Do<SetObjectPositionToFollower>(set: c => c.targetObject = shadow.transform);
        Assert.Equal(Follower.transform.position, shadow.transform.position);
        Assert.True(shadow.flipX);

        // The duration tween reaches x 4 in one second. The speed tween at 2 units a second then
        // moves from 4 toward 0 and is near x 2 a second later.
        Flow.Do<TweenFollowerPositionByDuration>("{\"position\":{\"x\":4,\"y\":0,\"z\":0},\"duration\":1}");
        Seconds(1f);
        Assert.Equal(4f, Follower.transform.position.x);
        Flow.Do<TweenFollowerPositionBySpeed>("{\"position\":{\"x\":0,\"y\":0,\"z\":0},\"speed\":2}");
        Seconds(1f);
        Assert.InRange(Follower.transform.position.x, 1.9f, 2.1f);
        // After removal, Marin stays near x 2 instead of finishing the tween to 0.
        Flow.Do<RemoveFollower>();
        Seconds(1.5f);
        Assert.InRange(FollowerManager.Instance.GetFollower(FollowerManager.FollowerType.Marin).transform.position.x, 1.9f, 2.1f);
    }
}
