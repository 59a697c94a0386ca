/*
 * Drives Fungus flowchart commands that act on scene objects, then checks the objects' transforms,
 * flips and sprites after simulated time passes. Each test builds its objects and commands inside
 * the builder passed to BootIntoRoom and keeps the resulting flowchart in a field. It then
 * executes named blocks, advances time with Seconds or Frames, and asserts. Objects made inside
 * the builder are captured in locals so the assertions can reach them after boot.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;

// Flowchart commands that move, shake, flip objects and swap their sprites.
public class ObjectCommandTests : GameTest
{
    /// <summary>
    /// Set by Room, so it is only valid once Room has returned; every ExecuteBlock call in the
    /// tests goes through it.
    /// </summary>
    Flowchart flowchart;

    void Room(System.Action<Flowchart> blocks) => flowchart = BootIntoRoom(blocks);

    /// <summary>
    /// Makes a bare sprite object at (x, 0, 0), so the tests can work with x alone while y and z
    /// start at zero.
    /// </summary>
    static SpriteRenderer Crate(string name, float x)
    {
        var crate = new GameObject(name).AddComponent<SpriteRenderer>();
        crate.transform.position = new Vector3(x, 0, 0);
        return crate;
    }

    [Fact]
    public void ABlockTweensAnObjectWaitsForItThenNudgesFlipsAndReskinsIt()
    {
        SpriteRenderer crate = null;
        var lid = new Sprite { name = "Lid" };
        Room(f =>
        {
            crate = Crate("Crate", 6);
            // With waitForCompletion the block holds until this one-second tween ends, so nudge,
            // reskin and face only run afterwards; the mid-tween assertions depend on that.
            var tween = Command<TweenObjectPositionByDuration>(f, "{\"position\":{\"x\":2,\"y\":9},\"duration\":1,\"waitForCompletion\":true,\"setObjectDirectionToTarget\":true}");
            tween.Set("objectToMove", crate.transform);
            // With targetY and isRelative, only pos.y is added: from (2, 0) the crate ends at (2,
            // 2), and the x of 50 has no effect.
            var nudge = Command<SetObjectPosition>(f, "{\"targetY\":true,\"pos\":{\"x\":50,\"y\":2},\"isRelative\":true}");
            nudge.targetObject = crate.transform;
            var reskin = Command<ChangeSprite>(f);
            reskin.sr = crate;
            reskin.spriteData.spriteVal = lid;
            // targetObjectType 1 turns the crate toward the player; with the player at x 10, to
            // the right of the crate's final x of 2, flipX ends false.
            var face = Command<SetObjectDirectionToObject>(f, "{\"targetObjectType\":1}");
            face.sr = crate;
            Block(f, "Push", tween, nudge, reskin, face);
            var mirror = Command<SetObjectDirection>(f, "{\"FlipX\":true,\"FlipY\":true}");
            mirror.sr = crate;
            var fromVariable = Command<ChangeSpriteFromVariable>(f);
            fromVariable.spritRenderer = crate;
            // The sprite comes from a SpriteVariable on the flowchart object, and its value is
            // only assigned just before Mirror runs, so the command reads the variable when it
            // executes.
            fromVariable.sprite.spriteRef = f.gameObject.AddComponent<SpriteVariable>();
            Block(f, "Mirror", mirror, fromVariable);
        });

        // The player is placed to the right of the crate before Push runs, which gives the final
        // face command a known side.
        PlayerController.Instance.transform.position = new Vector3(10, 0, 0);
        flowchart.ExecuteBlock("Push");
        Seconds(0.5f);
        // The tween goes from x 6 to 2 over 1 s, so 0.5 s in gives 4; because it moves left and
        // setObjectDirectionToTarget is set, the crate is flipped.
        Assert.Equal(4f, crate.transform.position.x, 1); // halfway, linear, y untouched, facing where it goes
        Assert.True(crate.flipX);
        // The reskin comes after the waited tween, so mid-tween the crate still has its original
        // sprite.
        Assert.NotSame(lid, crate.sprite);
        // Another 0.55 s passes the 1 s end of the tween with a small margin for frame steps.
        Seconds(0.55f);
        Assert.Equal(new Vector3(2, 2, 0), crate.transform.position); // then 2 up, relative, on y only
        Assert.Same(lid, crate.sprite);
        Assert.False(crate.flipX); // it turns to face the player, on its right

        var open = new Sprite { name = "Open" };
        flowchart.GetComponent<SpriteVariable>().Value = open;
        flowchart.ExecuteBlock("Mirror");
        // Both flips and the variable's sprite are visible without advancing time, because neither
        // command waits.
        Assert.True(crate.flipX && crate.flipY);
        Assert.Same(open, crate.sprite);
    }

    [Fact]
    public void EachPositionModeAimsFromItsOwnReference()
    {
        SpriteRenderer crate = null, sign = null;
        Transform shelf = null;
        Room(f =>
        {
            crate = Crate("Crate", 6);
            sign = Crate("Sign", 3);
            // The sign faces left, and Object mode with relativeToTargetDirection uses that facing
            // to mirror its offset.
            sign.flipX = true;
            shelf = new GameObject("Shelf").transform;
            shelf.position = new Vector3(10, 5, 0);
            var box = Crate("Box", 0).transform;
            // The box sits at local (0, 0) under the shelf at (10, 5), so its world position
            // starts at (10, 5).
            box.SetParent(shelf, false);
            // Each mode gets its own block holding one tween with no duration, and every one of
            // them uses the sign as its reference object.
            void Mode(string name, Transform target, string json)
            {
                var c = Command<TweenObjectPositionByDuration>(f, json);
                c.Set("objectToMove", target);
                c.relativeToObject = sign.transform;
                Block(f, name, c);
            }
            // Only this mode sets targetY for a y of 2; the later modes leave y alone, so their
            // expected y of 2 depends on World running first.
            Mode("World", crate.transform, "{\"positionType\":0,\"targetY\":true,\"position\":{\"x\":1,\"y\":2}}");
            // The sign is at x 3, and the offset of 2 is mirrored to -2, giving x 1.
            Mode("Object", crate.transform, "{\"positionType\":1,\"relativeToTargetDirection\":true,\"position\":{\"x\":2}}");
            // The player stands at x 7, and 7 plus -1 gives 6.
            Mode("Player", crate.transform, "{\"positionType\":2,\"position\":{\"x\":-1}}");
            // Self adds 4 to the crate's current x of 6, left there by the Player run, giving 10.
            Mode("Self", crate.transform, "{\"positionType\":3,\"position\":{\"x\":4}}");
            Mode("Camera", crate.transform, "{\"positionType\":5,\"targetY\":true,\"position\":{\"x\":1,\"y\":1}}");
            // The box starts at world x 10 and ends at x 12, with y staying at the shelf's 5.
            Mode("Local", box, "{\"positionType\":4,\"position\":{\"x\":2}}");
            // The box ends at world x 15, which is local x 5 under the shelf at x 10, as the next
            // assertion checks.
            Mode("LocalSpace", box, "{\"positionType\":0,\"animateInLocalSpace\":true,\"position\":{\"x\":15}}");
            var speed = Command<TweenObjectPositionBySpeed>(f, "{\"position\":{\"x\":12},\"speed\":2,\"waitForCompletion\":true}");
            speed.Set("objectToMove", crate.transform);
            Block(f, "Speed", speed);
        });
        PlayerController.Instance.transform.position = new Vector3(7, 0, 0);
        // Two frames pass before the camera position is read for the Camera mode's expected
        // values.
        Frames(2);
        float camX = Camera.main.transform.position.x;
        Vector3 Run(string block, Transform target)
        {
            flowchart.ExecuteBlock(block); // zero duration: snapped at once
            return target.position;
        }

        Assert.Equal(new Vector3(1, 2, 0), Run("World", crate.transform));
        Assert.Equal(new Vector3(1, 2, 0), Run("Object", crate.transform)); // 2 right of the sign, mirrored as it faces left
        Assert.Equal(new Vector3(6, 2, 0), Run("Player", crate.transform));
        Assert.Equal(new Vector3(10, 2, 0), Run("Self", crate.transform));
        Assert.Equal(new Vector3(camX + 1, Camera.main.transform.position.y + 1, 0), Run("Camera", crate.transform));
        Assert.Equal(new Vector3(12, 5, 0), Run("Local", shelf.GetChild(0)));
        Assert.Equal(new Vector3(15, 5, 0), Run("LocalSpace", shelf.GetChild(0)));
        Assert.Equal(new Vector3(5, 0, 0), shelf.GetChild(0).localPosition);

        // The crate is reset to x 6 so the speed tween covers a known 6 units.
        crate.transform.position = new Vector3(6, 0, 0);
        flowchart.ExecuteBlock("Speed"); // 6 units at 2 a second: 3 s
        Seconds(1.5f);
        // At 1.5 s, half of the 3 s run, the crate is halfway at x 9.
        Assert.Equal(9f, crate.transform.position.x, 1);
        Seconds(1.55f);
        Assert.Equal(12f, crate.transform.position.x);
    }

    [Fact]
    public void AShakeFromAPresetStaysOnItsAxesAndStopTweenFreezesAMove()
    {
        Transform crate = null;
        RectTransform marker = null;
        Room(f =>
        {
            crate = Crate("Crate", 6).transform;
            // The preset turns y off and sets strength to 0.5; the loop below checks for zero y
            // drift and an x spread between 0.01 and 0.5.
            var preset = ScriptableObject.CreateInstance<ShakeObjectPreset>();
            preset.y = false;
            preset.strength = 0.5f;
            // overrideDuration makes the command's own 1 s duration apply in place of the
            // preset's.
            var shake = Command<ShakeObject>(f, "{\"overrideDuration\":true,\"duration\":1}");
            shake.objectToMove = crate;
            shake.preset = preset;
            Block(f, "Shake", shake);
            var move = Command<TweenObjectPositionByDuration>(f, "{\"position\":{\"x\":16},\"duration\":2}");
            move.Set("objectToMove", crate);
            var stop = Command<StopTweenObject>(f);
            stop.objectToMove = crate;
            Block(f, "Move", move);
            Block(f, "Stop", stop);
            var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = Camera.main;
            marker = new GameObject("Marker", typeof(RectTransform)).GetComponent<RectTransform>();
            marker.SetParent(canvas.transform, false);
            var point = Command<TweenCanvasObjectPositionByDuration>(f, "{\"positionType\":1,\"targetY\":true,\"position\":{\"x\":0,\"y\":1},\"duration\":0.5,\"waitForCompletion\":true}");
            point.Set("objectToMove", marker);
            point.relativeToObject = crate;
            Block(f, "Point", point);
        });

        flowchart.ExecuteBlock("Shake");
        float spread = 0;
        // The loop samples the shake over 50 frames: y must stay exactly 0 on every frame, while
        // the largest x offset from 6 is recorded.
        for (int i = 0; i < 50; i++)
        {
            Frames(1);
            Assert.Equal(0f, crate.position.y);
            spread = Mathf.Max(spread, Mathf.Abs(crate.position.x - 6));
        }
        Assert.InRange(spread, 0.01f, 0.5f);
        // Once the shake has ended, the crate is back exactly at its starting point.
        Seconds(0.2f);
        Assert.Equal(new Vector3(6, 0, 0), crate.position);

        flowchart.ExecuteBlock("Move");
        Seconds(1);
        // Stop comes 1 s into a 2 s move from 6 to 16, so the crate freezes halfway at 11 and
        // stays there for the following 1.5 s.
        flowchart.ExecuteBlock("Stop");
        Seconds(1.5f);
        Assert.Equal(11f, crate.position.x, 1);

        // A canvas element goes over the world spot 1 above the crate, through the screen.
        flowchart.ExecuteBlock("Point");
        // The 0.5 s tween has finished by 0.6 s.
        Seconds(0.6f);
        // The expected y of 1 assumes the crate is still at y 0; two decimals of tolerance cover
        // the conversion.
        Assert.Equal(crate.position.x, marker.position.x, 2);
        Assert.Equal(1f, marker.position.y, 2);
    }
}
