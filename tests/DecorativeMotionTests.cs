/*
 * Builds small scenes of decorative components and steps frames to check their motion against
 * figures worked out from the fields the test sets. The components covered are a sine bob, a tile,
 * a random rotation, a pooled after-image, effects that track a target or the camera, a wheel and
 * a camera pan. Each test places objects in a scene builder, lets the components' own Start and
 * Update run through Frames or Seconds, then reads positions, scales and shader values.
 */
using UnityEngine;
using Xunit;

// Decorative motion, each piece driven by its own Start/Update.
public class DecorativeMotionTests : GameTest
{
    [Fact]
    public void SineBobbingSpinningAndRandomRotationMoveAsTheirCodeSays()
    {
        Transform bob = null, tile = null, spinner = null;
        Scene("Decor", () =>
        {
            var sine = new GameObject("Floating").AddComponent<SinewaveMove>();
            sine.waveRange = 0.5f;
            sine.speed = 90f;
            sine.transform.position = new Vector3(3, 2, 0);
            bob = sine.transform;
            tile = new GameObject("Tile").AddComponent<TileSpin>().transform;
            spinner = new GameObject("Rock").AddComponent<RandomRotate>().transform;
        });

        // At 60 frames a second, 30 frames is half a second, so with speed 90 the phase has moved
        // 45° from its start.
        Frames(30);
        float y = bob.position.y;
        Frames(120); // half of the 4 s period that speed 90 gives
        float half = bob.position.y;
        Frames(120);
        Assert.Equal(3f, bob.position.x);
        // The start phase is a whole number of seconds, so half a second in, the sine stands at 45° + k·90°.
        Assert.Equal(0.5f * Mathf.Sin(Mathf.PI / 4), Mathf.Abs(y - 2f), 3);
        // Half a period on, the sine has flipped sign, so the offset from the start height 2
        // mirrors the first reading; a full period on, the height repeats.
        Assert.Equal(y - 2f, -(half - 2f), 2);
        Assert.Equal(y, bob.position.y, 2);

        Assert.Equal(Vector3.zero, tile.position);
        Assert.Equal(Quaternion.identity.eulerAngles, tile.eulerAngles);

        // RandomRotate only has to have turned the rock: its right axis no longer maps onto
        // itself.
        Assert.NotEqual(Vector3.right, spinner.rotation * Vector3.right);
    }

    [Fact]
    public void AnAfterImageGrowsAndRisesForHalfASecondThenGoesBackToThePool()
    {
        Scene("Trail", () =>
        {
            var image = new GameObject("AfterImage");
            image.transform.position = new Vector3(2, 3, 0);
            image.AddComponent<AfterImage>().sprite = image.AddComponent<SpriteRenderer>();
            image.SetActive(false);
            var trail = new GameObject("Trail").AddComponent<AfterImageManager>();
            trail.sprite = trail.gameObject.AddComponent<SpriteRenderer>();
            trail.afterimagePrefab = image;
            trail.timerMax = 2f;
        });

        Frames(1); // the first image spawns at once: scale 1 to 1.5 and 20 units up, over 0.5 s
        var spawned = Object.FindObjectOfType<AfterImage>().transform;
        Assert.Equal(new Vector3(2, 3, 0), spawned.position);
        // A quarter second in, the scale lies partway between 1 and 1.5; the range allows either
        // linear or eased growth.
        Frames(15);
        Assert.InRange(spawned.localScale.x, 1.1f, 1.45f);
        // One frame short of the half second, the image must still be active and below both its
        // end scale and its end height.
        Frames(14);
        Assert.True(spawned.gameObject.activeSelf);
        Assert.True(spawned.localScale.x < 1.5f && spawned.position.y < 23f);
        Frames(1);
        // On completion it snaps to scale 1.5 and to y 3 + 20 = 23, then deactivates so the pool
        // can reuse it.
        Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), spawned.localScale);
        Assert.Equal(new Vector3(2, 23, 0), spawned.position);
        Assert.False(spawned.gameObject.activeSelf);
    }

    [Fact]
    public void EffectsFollowWhatTheyTrackAndTheWheelAndCameraPanMove()
    {
        Transform bike = null, floating = null;
        ParticleSystem exhaust = null, stones = null;
        VFX_Butterfly_controller butterfly = null;
        ExampleWheelController wheel = null;
        CameraPan pan = null;
        // The MainMainCamera tag is what Camera.main looks up, and the stones and the floating
        // ground measure against this camera.
        Scene("Decor", () =>
        {
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(4, 5, -10);
            bike = new GameObject("Bike").transform;
            bike.position = new Vector3(10, 0, 0);
            exhaust = new GameObject("Exhaust").AddComponent<ParticleSystem>();
            exhaust.transform.localPosition = new Vector3(-1, 0.5f, 0);
            exhaust.gameObject.AddComponent<VFX_motorbike_controller>().Set("objectToFollow", bike);
            stones = new GameObject("Stones").AddComponent<ParticleSystem>();
            stones.transform.position = new Vector3(1, 0, 3);
            stones.gameObject.AddComponent<PartSys_StoneParticle_Controller>();
            butterfly = new GameObject("Butterfly").AddComponent<VFX_Butterfly_controller>();
            butterfly.speedLimit = 0.02f;
            butterfly.accelerationLimit = 0.005f;
            butterfly.gameObject.AddComponent<SpriteRenderer>();
            wheel = new GameObject("Wheel").AddComponent<ExampleWheelController>();
            wheel.gameObject.AddComponent<Rigidbody>();
            wheel.acceleration = 10;
            pan = new GameObject("Pan").AddComponent<CameraPan>();
            floating = new GameObject("Ground").AddComponent<RayaWorldStaircase_FloatingGround>().Set("sprites", new[] { new Sprite() }).transform;
        });
        // Init runs after the scene has loaded and gives the ground its resting spot (1, 6, 0).
        floating.GetComponent<RayaWorldStaircase_FloatingGround>().Init(new Vector3(1, 6, 0));

        Frames(2);
        // The exhaust shape matches the bike's (10, 0) plus the emitter's local offset (−1, 0.5),
        // with z 0.01. The stones' local shape is the camera's (4, 5) less the object's (1, 0).
        Assert.Equal(new Vector3(9, 0.5f, 0.01f), exhaust.shape.position);
        Assert.Equal(new Vector3(3, 5, 0), stones.shape.position); // local: under the camera at the object's depth
        Engine.PressKey(KeyCode.UpArrow);
        Seconds(1);
        Engine.ReleaseKey(KeyCode.UpArrow);
        Assert.Equal(0.1f, wheel.motionVectorRenderer.material.GetFloat("_MotionAmount"), 2);
        // Vector3's == tolerates a difference of about 1e-5, so the ground must still be at its
        // Init spot with z close to 0.00006.
        Assert.True(floating.position == new Vector3(1, 6, 0.00006f));

        Seconds(8);
        Assert.InRange(butterfly.transform.position.x, -1.5f, 1.5f);
        Assert.InRange(butterfly.transform.position.y, -1.5f, 1.5f);
        Assert.InRange(pan.transform.position.x, 1f, 1.01f);
        // Moving the camera up four units is expected to make the floating ground destroy itself;
        // Unity's overloaded == reports a destroyed object as null.
        Camera.main.transform.position = new Vector3(4, 9, -10);
        Frames(1);
        Assert.True(floating == null);
        for (int i = 0; i < 30; i++) // at 30 fps a frame moves it at most twice the speed limit
        {
            var from = butterfly.transform.position;
            Engine.Step(1f / 30f);
            // 0.0401 is twice the speed limit of 0.02, plus a small tolerance.
            Assert.True((butterfly.transform.position - from).magnitude <= 0.0401f);
        }
    }
}
