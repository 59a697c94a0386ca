/*
 * Tests the persistent camera in rooms built by BootIntoRoom, whose left camera bound is set to
 * -5. Each test adds its Fungus blocks in the room callback and runs them by name. Between runs it
 * moves the player and waits. The assertions trace the camera's x through smooth following with a
 * 0.3 offset, clamping to bounds, tracking, centring, tweens, zoom, snapping and an eye-fade scene
 * load.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;

// The persistent camera follows the player within the room bounds; the camera commands move, zoom and retarget it.
public class CameraTests : GameTest
{
    Flowchart flowchart;

    /// <summary>
    /// The left bound of -5 is where the camera stops when the player runs far left.
    /// </summary>
    void Room(System.Action<Flowchart> blocks) => flowchart = BootIntoRoom(blocks, map => map.cameraBoundLeft = -5);

    static Transform Cam => AsftuMainCamera.Instance.transform;
    static Transform Player => PlayerController.Instance.transform;

    [Fact]
    public void TheCameraTrailsThePlayerSmoothlyAndStaysInsideTheRoomBounds()
    {
        // Widen is defined here but run only after the clamping checks.
        Room(f => Block(f, "Widen", Command<SetCameraBounds>(f, "{\"left\":0,\"right\":40}")));

        Player.position = new Vector3(10, 0, 0);
        Frames(5);
        // Five frames in, the camera has begun to move but trails far behind the player at 10.
        Assert.InRange(Cam.position.x, 0.01f, 2f);
        Seconds(2);
        Assert.Equal(9.7f, Cam.position.x, 2); // stops 0.3 short, on the side it comes from
        Player.position = new Vector3(9.9f, 0, 0);
        Seconds(1);
        Assert.Equal(9.7f, Cam.position.x, 3); // inside the dead zone it does not move
        Player.position = new Vector3(50, 0, 0);
        Seconds(3);
        // With the player at 50, the camera stops at the room's right limit of 20.
        Assert.Equal(20f, Cam.position.x);
        Player.position = new Vector3(-30, 0, 0);
        Seconds(4);
        // Stopped by the -5 left bound set in Room.
        Assert.Equal(-5f, Cam.position.x);

        flowchart.ExecuteBlock("Widen");
        // The new bounds take effect as soon as the block runs, and two frames later the camera is
        // already on the new left edge at 0.
        Assert.Equal((0f, 40f), (AsftuMainCamera.Instance.minX, AsftuMainCamera.Instance.maxX));
        Frames(2);
        Assert.Equal(0f, Cam.position.x);
    }

    [Fact]
    public void CameraCommandsTrackCenterTweenAndZoomThenHandTheCameraBackToThePlayer()
    {
        Transform a = null, b = null;
        Room(f =>
        {
            a = new GameObject("A").transform;
            a.position = new Vector3(2, 1, 0);
            b = new GameObject("B").transform;
            b.position = new Vector3(8, 3, 0);
            // trackY makes the tracked midpoint apply on y as well as x.
            var track = Command<CameraTrackObjects>(f, "{\"trackY\":true}");
            track.objects = new[] { a, b };
            var center = Command<CameraCenterToObjects>(f, "{\"includePlayerPosition\":true}");
            center.objects = new[] { b };
            Block(f, "Track", track);
            Block(f, "Center", center);
            Block(f, "Pan", Command<CameraFungus>(f, "{\"position\":{\"x\":3,\"y\":4},\"duration\":1,\"waitForCompletion\":true}"),
                Command<CameraSize>(f, "{\"size\":2,\"duration\":0.5,\"waitForCompletion\":true}"),
                Command<MoveCameraX>(f, "{\"position\":12,\"duration\":0.5}"));
            Block(f, "Follow", Command<CameraFollowPlayer>(f, "{\"followPlayer\":true}"));
            Block(f, "Snap", Command<CameraCenterToPlayerImmediately>(f));
        });
        var camera = AsftuMainCamera.Instance.GetComponent<Camera>();

        flowchart.ExecuteBlock("Track");
        Frames(2);
        Assert.Equal(new Vector3(5, 2, -10), Cam.position); // midpoint of both, on both axes, at once
        b.position = new Vector3(14, 3, 0);
        Frames(1);
        // With B moved to 14, the tracked midpoint is (2 + 14) / 2 = 8.
        Assert.Equal(8f, Cam.position.x);

        flowchart.ExecuteBlock("Center"); // player at 0 and B at 14, once; tracking stops
        Frames(1);
        // (0 + 14) / 2 = 7.
        Assert.Equal(7f, Cam.position.x);
        b.position = new Vector3(0, 3, 0);
        Frames(2);
        // Moving B after centring leaves the camera at 7.
        Assert.Equal(7f, Cam.position.x);

        flowchart.ExecuteBlock("Pan");
        Seconds(0.5f);
        // Halfway through the one-second pan from x 7 to x 3, the camera is at 5.
        Assert.Equal(5f, Cam.position.x, 1);
        Seconds(0.55f);
        Assert.Equal(new Vector3(3, 4, -10), Cam.position);
        Seconds(0.5f);
        // The pan and the zoom wait for completion, so the size tween starts after the pan and
        // MoveCameraX after the zoom.
        Assert.Equal(2f, camera.orthographicSize);
        Seconds(0.55f);
        Assert.Equal(12f, Cam.position.x);

        Player.position = new Vector3(16, 0, 0);
        flowchart.ExecuteBlock("Snap");
        Frames(1);
        // The snap centres on the player at 16 in one frame.
        Assert.Equal(16f, Cam.position.x);
        Player.position = new Vector3(4, 0, 0);
        Seconds(2);
        Assert.Equal(16f, Cam.position.x); // nothing tracked since CameraCenterToObjects
        flowchart.ExecuteBlock("Follow");
        Seconds(2);
        // Following again, the camera stops 0.3 short of the player at 4 on the side it comes
        // from: 4.3.
        Assert.Equal(4.3f, Cam.position.x, 2);
    }

    [Fact]
    public void AnEyeSceneLoadClosesAndOpensTheLidsAndTheCameraSettingsTakeEffect()
    {
        Canvas canvas = null;
        Room(f =>
        {
            canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
            // SetCanvasToCamera points this canvas at the UI camera in screen-space-camera mode,
            // as checked below.
            canvas.gameObject.AddComponent<SetCanvasToCamera>().CameraType = AsftuMainCamera.CameraType.UI;
            // An update type of 1 is expected to be Late.
            Block(f, "Late", Command<SetCameraUpdateType>(f, "{\"updateType\":1}"));
        });
        Engine.RegisterScene("Hall", () =>
        {
            var hall = new GameObject("MapInfo").AddComponent<MapInfo>();
            hall.cameraBoundRight = 10;
            hall.showWeather = false;
        });
        var eyes = Field<Transform[]>(AsftuMainCamera.Instance, "transitionEye");

        Assert.Equal(AsftuMainCamera.Instance.UICamera, canvas.worldCamera);
        Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);

        flowchart.ExecuteBlock("Late");
        Player.position = new Vector3(8, 0, 0);
        Seconds(2);
        Assert.Equal(AsftuMainCamera.UpdateType.Late, Field<AsftuMainCamera.UpdateType>(AsftuMainCamera.Instance, "updateType"));
        // The player at 8 less the 0.3 offset gives 7.7.
        Assert.Equal(7.7f, Cam.position.x, 2);

        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "Hall", fadeType = SceneLoad.SceneLoadFadeType.Eye, moveToPosition = new Vector2(3, 0) });
        Seconds(0.6f);
        // 0.6 s into the eye fade, the two lids sit mirrored at -4.9 and 4.9; after the load they
        // sit mirrored the other way at 2.1 and -2.1.
        Assert.Equal((-4.9f, 4.9f), (eyes[0].localPosition.y, eyes[1].localPosition.y));
        Until(() => ActiveScene == "Hall" && !SceneLoad.Instance.IsLoading, 5);
        Seconds(0.6f);
        Assert.Equal((2.1f, -2.1f), (eyes[0].localPosition.y, eyes[1].localPosition.y));
        Assert.Equal(3f, Cam.position.x); // centred on the player at the scene's start position

        // Sepia is on while the chapter 4 timeline index is not 0.
        var timeline = GlobalFlowchart.GetFlowchart().GetVariable<IntegerVariable>("ch4_timelineIndex");
        var sepia = Field<CameraFilterPack_Color_Sepia>(AsftuMainCamera.Instance, "sepiaCameraEffect");
        Frames(1);
        Assert.False(sepia.enabled);
        // Any non-zero index turns sepia on by the next frame.
        timeline.Value = 2;
        Frames(1);
        Assert.True(sepia.enabled);
    }
}
