/*
 * Walks characters other than the default player with held arrow keys, then checks their position,
 * facing, animation and the hidden player that follows them. Walker builds each character from an
 * object with a rigidbody, animator and sprite renderer, and wires its animator and rigidbody
 * fields by name. InRoom loads it into a level and returns the player. The staircase tests add a
 * scene manager with start and end markers and check that y follows the line between them, with
 * the camera one unit above.
 */
using System.Linq;
using com.alvaren.asftu;
using UnityEngine;
using Xunit;
using static com.alvaren.asftu.PlayerController;
using static GameScenes;

// Raya and the Atma-Raya pair walk with the move keys in place of the hidden player; the staircase scenes keep
// the walker on the slope between their markers.
public class OtherCharacterTests : PlayerRoomTest
{
    /// <summary>
    /// The animator field has a different name on each controller type (anim on Raya, animator on
    /// the pair), so the caller passes it in.
    /// </summary>
    static T Walker<T>(string name, string animatorField, float x = 0) where T : Component
    {
        var go = new GameObject(name, typeof(Rigidbody2D), typeof(Animator), typeof(SpriteRenderer));
        go.transform.position = new Vector3(x, 0, 0);
        return go.AddComponent<T>().Set(animatorField, go.GetComponent<Animator>()).Set("rb", go.GetComponent<Rigidbody2D>());
    }

    [Fact]
    public void RayaWalksWithTheMoveKeysAndTheHiddenPlayerFollowsHer()
    {
        RayaController raya = null;
        var player = InRoom(() => raya = Walker<RayaController>("Raya", "anim"));
        Assert.False(player.gameObject.activeSelf);

        // A 1 s hold moves Raya 1 unit; one frame after release she is back in the idle state.
        Hold(KeyCode.RightArrow, 1f);
        Frames(1);
        Assert.Equal(1f, raya.transform.position.x, 1);
        // The hidden player follows her position exactly.
        Assert.Equal(raya.transform.position, player.transform.position);
        Assert.True(raya.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(RayaController.AnimationRayaName.IDLE));

        // Pressing left turns her, and the walk state shows within one frame.
        Engine.PressKey(KeyCode.LeftArrow);
        Frames(1);
        Assert.Equal(Direction.Left, raya.CurrentDirection);
        Assert.True(raya.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(RayaController.AnimationRayaName.WALK));
        Seconds(0.5f);
        Engine.ReleaseKey(KeyCode.LeftArrow);
        Frames(1);
        // Half a second of walking left from x 1 brings her back to 0.5.
        Assert.Equal(0.5f, raya.transform.position.x, 1);
        Assert.Equal(Direction.Left, player.CurrentDirection);

        // With player control off, held keys no longer move her.
        AsftuMainManager.SetPlayerControl(false);
        Hold(KeyCode.LeftArrow, 0.5f);
        Assert.Equal(0.5f, raya.transform.position.x, 1);
    }

    [Fact]
    public void ThePairWalksOnlyTheWayItFacesAndTheStaircaseKeepsItOnTheSlopeAndRaisesGroundAhead()
    {
        AtmaRayaController pair = null;
        var player = InRoom(() =>
        {
            pair = Walker<AtmaRayaController>("AtmaRaya", "animator", 11f);
            pair.GetComponent<SpriteRenderer>().flipX = true; // facing left, down the stairs
            var stairs = new GameObject("Stairs").AddComponent<SceneManager_RayaWorldStaircaseAfter>();
            Transform Marker(string name, float x, float y) { var t = new GameObject(name).transform; t.position = new Vector3(x, y, 0); return t; }
            // The slope runs from (0, 0) to (10, 5), so y is x / 2 along it; the pair starts at x
            // 11, beyond the end, on the flat top at height 5.
            stairs.stairStartingPoint = Marker("Start", 0, 0);
            stairs.stairEndPoint = Marker("End", 10, 5);
            // Both ground queues run from x 11 down to 0, and the same marker serves both the
            // large and the small kind.
            stairs.startingPointOfFloatingGround = stairs.startingPointOfSmallFloatingGround = Marker("GroundStart", 11, 0);
            stairs.endPointOfFloatingGround = Marker("GroundEnd", 0, 0);
            stairs.distanceBetweenFloatingGround = 2f;
            stairs.minDistanceBetweenSmallFloatingGround = 1f;
            stairs.maxDistanceBetweenSmallFloatingGround = 2f;
            var prefabs = new GameObject("Prefabs");
            // The prefab parent is inactive, so the template ground object stays inactive in the
            // scene.
            prefabs.SetActive(false);
            var ground = Place<RayaWorldStaircase_FloatingGround>("FloatingGround", prefabs.transform);
            ground.Set("spriteRenderer", ground.gameObject.AddComponent<SpriteRenderer>()).Set("sprites", new[] { new Sprite() });
            stairs.floatingGroundPrefab = stairs.smallFloatingGroundPrefab = ground.gameObject;
            stairs.atmaRaya = pair;
        });
        Assert.False(player.gameObject.activeSelf);
        Frames(1);
        Assert.Equal(5f, pair.transform.position.y);

        Hold(KeyCode.RightArrow, 0.5f);
        // Facing left, the pair does not move for a right press, so x stays at 11.
        Assert.Equal(11f, pair.transform.position.x);

        Hold(KeyCode.LeftArrow, 1.2f); // over the flat top, onto the slope
        Frames(1);
        // 1.2 s of walking takes it from 11 to 9.8, already past the end marker at 10 and onto the
        // slope.
        Assert.Equal(9.8f, pair.transform.position.x, 1);
        Hold(KeyCode.LeftArrow, 2f); // a walk started on the slope goes 0.85 a second
        Frames(1);
        // 2 s at 0.85 a second takes off 1.7 units.
        Assert.Equal(9.8f - 1.7f, pair.transform.position.x, 1);
        Assert.Equal(pair.transform.position.x / 2, pair.transform.position.y, 3);
        Assert.Equal(pair.transform.position.x, player.transform.position.x);
        Assert.Equal(pair.transform.position.y + 1f, AsftuMainCamera.Instance.transform.position.y, 3);
        Seconds(1.2f);
        // Large pieces are picked out as those whose z lies strictly between 0 and 0.105.
        var large = Object.FindObjectsOfType<RayaWorldStaircase_FloatingGround>().Where(g => g.transform.position.z < 0.105f && g.transform.position.z > 0).ToList();
        Assert.Equal(6, large.Count); // at x 11, 9 and 7 (after 1.5 of reach), one piece above and one below the slope, risen into place
        // Each piece sits 0.15 to 0.5 below the slope line, with that line capped at height 5
        // where x reaches 10.
        Assert.All(large, g => Assert.InRange(g.transform.position.y - Mathf.Min(10f, g.transform.position.x + 0.05f) / 2, -0.5f, -0.15f));
        Hold(KeyCode.LeftArrow, 8f); // past the last ground x: the queues run out
        // Once the ground queues run out, the walk ends somewhere between x 0 and 2.4.
        Assert.InRange(pair.transform.position.x, 0f, 2.4f);
    }

    [Fact]
    public void TheStaircaseHoldsThePlayerOnItsSlopeWithTheCameraAUnitAbove()
    {
        var player = InRoom(() =>
        {
            var stairs = new GameObject("Stairs").AddComponent<SceneManager_RayaWorldStaircase>();
            stairs.stairStartingPoint = new GameObject("Start").transform;
            // The slope runs from (1, 0) to (5, 2), so y is (x - 1) / 2.
            stairs.stairStartingPoint.position = new Vector3(1, 0, 0);
            stairs.stairEndPoint = new GameObject("End").transform;
            stairs.stairEndPoint.position = new Vector3(5, 2, 0);
        });
        Hold(KeyCode.RightArrow, 3f);
        Frames(1);
        // 3 s walking right from x 0 reaches x 3, where y is 1 and the camera is at 2.
        Assert.Equal(3f, player.transform.position.x, 1);
        Assert.Equal((player.transform.position.x - 1) / 2, player.transform.position.y, 3);
        Assert.Equal(player.transform.position.y + 1, AsftuMainCamera.Instance.transform.position.y, 3);
        Hold(KeyCode.RightArrow, 3f);
        // Another 3 s would take the player past x 5, but y holds at the end height of 2.
        Assert.Equal(2f, player.transform.position.y);
    }

    [Fact]
    public void WithTurningDisabledRayaStopsInsteadOfTurning()
    {
        RayaController raya = null;
        InRoom(() => raya = Walker<RayaController>("Raya", "anim"));
        // Set after InRoom, once Raya exists; she starts facing right, so a left press neither
        // turns nor moves her.
        raya.disableChangeDirection = true;
        Hold(KeyCode.LeftArrow, 0.5f);
        Assert.Equal(Direction.Right, raya.CurrentDirection);
        Assert.Equal(0f, raya.transform.position.x);
        // She walks right, then left is pressed as well: she stops rather than turning, so x stays
        // at the value read two frames later.
        Engine.PressKey(KeyCode.RightArrow);
        Seconds(0.5f);
        Engine.PressKey(KeyCode.LeftArrow);
        Frames(2);
        float x = raya.transform.position.x;
        Seconds(0.5f);
        Assert.Equal(Direction.Right, raya.CurrentDirection);
        Assert.Equal(x, raya.transform.position.x);
    }
}
