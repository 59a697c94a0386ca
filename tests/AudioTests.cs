/*
 * Tests the audio manager by reading its music, ambience and sound-effect FMOD instances through
 * Field. The checks read which event each instance holds, whether it plays, its volume and its
 * parameters. Room boots into a scene whose MapInfo names the village music and bird ambience, and
 * each test's callback adds its own blocks of audio commands. The tests then run those blocks and
 * step frames or seconds, so that fades, the listener's follow rule and the distance modifiers
 * take effect before the values are read. In these blocks a typeFMOD of 2 targets the music, 1 the
 * sound effect and 0 the ambience, as the assertions show.
 */
using com.alvaren.asftu;
using FMOD.Studio;
using FMODUnity;
using Fungus;
using UnityEngine;
using Xunit;

// The audio manager plays the room's music and ambience on the FMOD stand-in; flowchart commands change,
// fade and stop them; the bus volumes come from the main data.
public class AudioTests : GameTest
{
    /// <summary>
    /// Set by Room; each test runs the blocks that Room's callback built on it.
    /// </summary>
    Flowchart flowchart;

    /// <summary>
    /// Builds a reference from a path alone; the checks compare events by the path EventPath reads
    /// back.
    /// </summary>
    static EventReference Event(string path) => new EventReference { Path = path };
    /// <summary>
    /// Counts only PLAYING as playing, so an event that is stopping or stopped reads as false.
    /// </summary>
    static bool Playing(EventInstance instance)
    {
        instance.getPlaybackState(out var state);
        return state == PLAYBACK_STATE.PLAYING;
    }
    static float Volume(EventInstance instance)
    {
        instance.getVolume(out var volume);
        return volume;
    }
    static float Parameter(EventInstance instance, string name)
    {
        instance.getParameterByName(name, out var value);
        return value;
    }
    /// <summary>
    /// Reads one of the audio manager's instance fields, named bgmInstance, ambInstance or
    /// sfxInstance in the tests below.
    /// </summary>
    static EventInstance Sound(string field) => Field<EventInstance>(AudioManager.Instance, field);

    /// <summary>
    /// Boots into a room whose MapInfo starts the village music, with an Intensity parameter of 2,
    /// and the bird ambience, after the callback has added blocks to the room's flowchart.
    /// </summary>
    void Room(System.Action<Flowchart> blocks) => flowchart = BootIntoRoom(blocks, map =>
    {
        map.ambienceVolume = 0.8f;
        map.bgmParameterName = "Intensity";
        map.bgmParameterValue = 2;
        map.Set("BGMEvent", Event("event:/BGM/Village")).Set("AmbienceEvent", Event("event:/AMBN/Birds"));
    });

    [Fact]
    public void TheRoomStartsItsMusicAndAFlowchartFadesToAnotherTrackAndStopsTheAmbience()
    {
        Room(f =>
        {
            // One execution fades to the concert track over 1 s, plays a drum at half volume, sets
            // the main music's Intensity and stops the ambience.
            Block(f, "Concert",
                Command<FungusFMODPlay>(f, "{\"eventSound\":{\"Path\":\"event:/BGM/Concert\"},\"typeFMOD\":2,\"customBGMFading\":true,\"fadeOutDur\":1}"),
                Command<FungusFMODPlay>(f, "{\"eventSound\":{\"Path\":\"event:/SFX/Drum\"},\"typeFMOD\":1,\"volume\":0.5}"),
                Command<ChangeFMODParameter>(f, "{\"changeMainBGM\":true,\"paramName\":\"Intensity\",\"paramVal\":5}"),
                Command<StopFMOD>(f, "{\"typeFMOD\":0}"));
        });
        Frames(2);
        var village = Sound("bgmInstance");
        Assert.Equal("event:/BGM/Village", EventPath(village));
        Assert.True(Playing(village));
        Assert.Equal(0.8f, Volume(village));
        Assert.Equal(2f, Parameter(village, "Intensity"));
        Assert.Equal(1f, Parameter(village, "Volume")); // no distance modifiers in the room
        var birds = Sound("ambInstance");
        Assert.Equal("event:/AMBN/Birds", EventPath(birds));
        Assert.True(Playing(birds));

        flowchart.ExecuteBlock("Concert");
        Frames(1);
        Assert.Equal("event:/SFX/Drum", EventPath(Sound("sfxInstance")));
        Assert.Equal(0.5f, Volume(Sound("sfxInstance")));
        Assert.False(Playing(birds));
        // Once a flowchart has changed the music and the ambience, the room may no longer change
        // either.
        Assert.False(MapInfo.CAN_CHANGE_BGM || MapInfo.CAN_CHANGE_AMBIENCE);
        Seconds(0.5f);
        Assert.Equal(0.2f, Volume(village), 1); // fading out over 1 s, with DOTween's default ease (out-quad)
        // By 1.1 s the 1 s fade is over: the village has stopped and the concert plays at full
        // volume.
        Seconds(0.6f);
        var concert = Sound("bgmInstance");
        Assert.False(Playing(village));
        Assert.Equal("event:/BGM/Concert", EventPath(concert));
        Assert.True(Playing(concert));
        Assert.Equal(1f, Volume(concert));
    }

    [Fact]
    public void BusVolumesComeFromTheMainDataAndTheMusicVolumeAveragesTheDistanceModifiers()
    {
        // The master sound volume of 0.3 reaches the Unity listener and the SFX bus, while a music
        // volume of 1.5 shows up as 1 on the MUSIC and AMBN buses.
        AsftuSaveManager.Instance.mainData.masterSoundVolume = 0.3f;
        AsftuSaveManager.Instance.mainData.masterMusicVolume = 1.5f;
        Room(f =>
        {
            var near = new GameObject("Fountain").AddComponent<FmodParameterVolumeModifierFromDistance>();
            near.transform.position = new Vector3(2, 0, 0);
            near.highDistance = 4; // nearest stronger: 2 away of 4 gives 0.5
            var far = new GameObject("Waterfall").AddComponent<FmodParameterVolumeModifierFromDistance>();
            far.transform.position = new Vector3(10, 0, 0);
            far.lowDistance = 2;
            far.highDistance = 8;
            far.Set("setting", 1); // nearest weakest: (8 - 2) / 8 clamped to 1
        });
        float Bus(string path)
        {
            RuntimeManager.GetBus(path).getVolume(out var volume, out _);
            return volume;
        }
        Frames(2);
        var listener = AsftuMainSoundListener.Instance.transform;

        Assert.Equal((0.3f, 0.3f, 1f, 1f), (AudioListener.volume, Bus("bus:/SFX"), Bus("bus:/MUSIC"), Bus("bus:/AMBN")));
        // The music's Volume parameter is the average of the two modifiers: (0.5 + 1) / 2 = 0.75.
        Assert.Equal(0.75f, Parameter(Sound("bgmInstance"), "Volume"));

        // The listener follows a given object, else the player while near the camera, else closes 30% of its gap to the camera a frame.
        var player = PlayerController.Instance.transform;
        // With nothing to follow, the listener sits on the player after boot.
        Assert.Equal(player.position, listener.position);
        var raya = new GameObject("Raya").transform;
        raya.position = new Vector3(30, 1, 0);
        AsftuMainSoundListener.Instance.SetToFollowObject(raya);
        Frames(1);
        Assert.Equal(raya.position, listener.position);
        // Dropping the player from following does not drop Raya, so the listener stays on Raya
        // after the player moves.
        AsftuMainSoundListener.Instance.SetToNotFollowObject(player);
        // This leaves the fountain 3 away and the waterfall 5 away from the player, which the
        // final Volume check reads even though the listener is near Raya; so the modifiers measure
        // from the player.
        player.position = new Vector3(5, 0, 0);
        Frames(1);
        Assert.Equal(raya.position, listener.position);
        // With Raya dropped and the player far from the camera, one frame moves the listener 30%
        // of the way from 30 toward the camera's x.
        AsftuMainSoundListener.Instance.SetToNotFollowObject(raya);
        Frames(1);
        float camX = Camera.main.transform.position.x;
        Assert.Equal(30 + (camX - 30) * 0.3f, listener.position.x, 2);
        Assert.Equal((0.25f + 0.375f) / 2, Parameter(Sound("bgmInstance"), "Volume"), 3); // the player moved to 5
    }

    [Fact]
    public void EmittersParametersAndOneShotsAndAFlowchartCanKeepTheMusicAcrossARoomChange()
    {
        StudioEventEmitter radio = null;
        PlayFmodSound chime = null;
        IndividualFMODPlay silent = null;
        Room(f =>
        {
            radio = new GameObject("Radio").AddComponent<StudioEventEmitter>();
            radio.EventReference = Event("event:/SFX/Radio");
            var play = Command<PlayFMODSoundEmitter>(f);
            play.studioEventEmitter = radio;
            var volume = Command<SetFMODSoundEmitterVolume>(f, "{\"volume\":0.25}");
            volume.studioEventEmitter = radio;
            var tune = Command<ChangeFMODParameter>(f, "{\"paramName\":\"Station\",\"paramVal\":3}");
            tune.Set("nonMainBGMemitter", radio);
            Block(f, "Radio", play, volume, tune, Command<ChangeFMODAmbienceParameter>(f, "{\"paramName\":\"Wind\",\"paramVal\":0.5}"),
                Command<StopFMOD>(f, "{\"typeFMOD\":1,\"fadeOut\":true}"));
            // The chime plays through the audio manager's sfx instance, as the checks below read
            // it from there.
            chime = new GameObject("Chime").AddComponent<PlayFmodSound>().Set("fmodSFX", Event("event:/SFX/Chime")).Set("dontLoop", true);
            silent = new GameObject("Silent").AddComponent<IndividualFMODPlay>();
        });
        Frames(2);

        // Two chimes in a row leave the same underlying state in sfxInstance, and that state is
        // marked released.
        chime.PlaySFX();
        var first = Sound("sfxInstance");
        chime.PlaySFX();
        silent.PlaySound(); // no event path: nothing plays
        Assert.Same(Field<object>(first, "state"), Field<object>(Sound("sfxInstance"), "state"));
        Assert.Equal("event:/SFX/Chime", EventPath(first));
        Assert.True(Field<bool>(Field<object>(first, "state"), "released")); // freed by FMOD when it ends

        // The block plays the radio emitter, sets its volume to 0.25 and its Station to 3, sets
        // the ambience's Wind to 0.5, and stops the latest sound effect with a fade.
        flowchart.ExecuteBlock("Radio");
        Assert.True(Playing(radio.EventInstance));
        Assert.Equal(0.25f, Volume(radio.EventInstance));
        Assert.Equal(3f, Parameter(radio.EventInstance, "Station"));
        Assert.Equal(0.5f, Parameter(Sound("ambInstance"), "Wind"));
        Assert.False(Playing(first)); // the latest SFX stopped

        // The next room's own music would replace the village's unless a flowchart there keeps it.
        Engine.RegisterScene("Hall", () =>
        {
            var map = new GameObject("MapInfo").AddComponent<MapInfo>();
            map.showWeather = false;
            map.Set("BGMEvent", Event("event:/BGM/Hall")).Set("AmbienceEvent", Event("event:/AMBN/Hall"));
            var f = new GameObject("Flowchart").AddComponent<Flowchart>();
            Block(f, "Keep", Command<DisableMapInfoToChangeAudio>(f, "{\"disableBGM\":true}"));
        });
        // Loads the hall through the game's scene loader; Keep is run by hand as soon as the
        // hall's flowchart exists, so it runs before loading ends.
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "Hall" });
        Flowchart hall = null;
        Until(() => (hall = System.Array.Find(Object.FindObjectsOfType<Flowchart>(), c => c.HasBlock("Keep"))) != null, 5);
        hall.ExecuteBlock("Keep"); // as a block the scene starts with, before the room sets its audio
        Until(() => !SceneLoad.Instance.IsLoading, 5);
        Frames(2);
        // Keep disabled only the music change, so the village track carries over while the hall's
        // ambience replaces the birds.
        Assert.Equal("event:/BGM/Village", EventPath(Sound("bgmInstance")));
        Assert.Equal("event:/AMBN/Hall", EventPath(Sound("ambInstance")));
    }

    [Fact]
    public void TheSameMusicAgainOnlyChangesItsVolumeAZeroFadeSwapsAtOnceAndAFadingStopOnlySilences()
    {
        Room(f =>
        {
            Block(f, "Again", Command<FungusFMODPlay>(f, "{\"eventSound\":{\"Path\":\"event:/BGM/Village\"},\"typeFMOD\":2,\"volume\":0.3}"));
            Block(f, "Swap", Command<FungusFMODPlay>(f, "{\"eventSound\":{\"Path\":\"event:/BGM/Night\"},\"typeFMOD\":2,\"customBGMFading\":true,\"volume\":0.6}"));
            Block(f, "FadeOut", Command<StopFMOD>(f, "{\"typeFMOD\":2,\"fadeOut\":true,\"fadeOutDur\":0.5}"));
            Block(f, "Stop", Command<StopFMOD>(f, "{\"typeFMOD\":2}"));
        });
        Frames(2);
        var village = Sound("bgmInstance");
        // One second of play gives a timeline position near 1000 ms for the check below.
        Seconds(1);

        // Playing the track that is already on keeps the same instance and only sets its volume to
        // 0.3.
        flowchart.ExecuteBlock("Again");
        Assert.Same(Field<object>(village, "state"), Field<object>(Sound("bgmInstance"), "state"));
        Assert.Equal(0.3f, Volume(village));
        village.getTimelinePosition(out int played);
        Assert.InRange(played, 900, 1100); // not restarted

        // The fading play names no fadeOutDur, and the village stops within the same call.
        flowchart.ExecuteBlock("Swap");
        var night = Sound("bgmInstance");
        Assert.False(Playing(village));
        Assert.Equal(("event:/BGM/Night", 0.6f), (EventPath(night), Volume(night)));

        // A fading stop takes the volume to 0 over 0.5 s yet leaves the event playing; only the
        // stop without fade ends it.
        flowchart.ExecuteBlock("FadeOut");
        Seconds(0.55f);
        Assert.Equal(0f, Volume(night));
        Assert.True(Playing(night));
        flowchart.ExecuteBlock("Stop");
        Assert.False(Playing(night));
    }
}
