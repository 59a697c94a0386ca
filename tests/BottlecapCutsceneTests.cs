/*
 * Drives the bottle-cap cutscene through Fungus blocks on a beach. Beach boots a fresh session and
 * builds a map, fog, one block per cutscene step and three listener blocks, then starts the music
 * and ambience that the cutscene pauses. The tests run start, part2, talk and part3 in that order.
 * The cutscene manager that start creates is read by the later steps. Each listener counts one
 * dialogue message, so Said shows which cues have been broadcast so far.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;

// The bottle-cap ending cutscene: CutsceneBottlecap_Start parts 1-3 and CutsceneBottlecap_SetAnimation drive
// BottlecapCutsceneManager, which pauses and resumes the music, ambience and weather and broadcasts its dialogue messages.
public class BottlecapCutsceneTests : GameTest
{
    static FMOD.Studio.EventInstance Sound(string field) => Field<FMOD.Studio.EventInstance>(AudioManager.Instance, field);
    /// <summary>
    /// Reaches into the event instance's private state object for its paused flag.
    /// </summary>
    static bool Paused(string field) => Field<bool>(Field<object>(Sound(field), "state"), "paused");

    FlowBlock start, part2, talk, part3;
    /// <summary>
    /// said[i] runs on the message CutsceneBottlecap(i+1), and Said(i) returns its execution count.
    /// </summary>
    readonly FlowBlock[] said = new FlowBlock[3];
    SpriteRenderer fog;
    int Said(int i) => said[i].Block.GetExecutionCount();

    /// <summary>The persistent managers, a fresh session and a beach with its map, fog and the cutscene's blocks,
    /// its music and ambience playing.</summary>
    void Beach(bool showWeather, string animation)
    {
        Boot();
        Frames(2);
        // Gives each test a fresh session before the beach is built.
        AsftuMainManager.ResetGame(true, false);
        PlayerController.Instance.transform.position = new Vector3(1, 0, 0);
        Scene("Beach", () =>
        {
            var map = new GameObject("MapInfo").AddComponent<MapInfo>();
            map.showWeather = showWeather;
            // The fog is a SpriteRenderer on a moving object; its alpha is expected to fall to 0
            // during the cutscene and return to 1 afterwards.
            fog = new GameObject("VFX_Fog", typeof(SpriteRenderer)).AddComponent<HorizontalMovingObject>().GetComponent<SpriteRenderer>();
            start = new FlowBlock("Start");
            // The start command gets the cutscene prefab loaded from Resources; the other three
            // blocks share its flowchart object.
            start.Add<CutsceneBottlecap_Start>().Set("cutscenePrefab", Resources.Load<GameObject>("Prefabs/CutsceneBottlecap"));
            var go = start.Flowchart.gameObject;
            (part2 = new FlowBlock("Part2", go)).Add<CutsceneBottlecap_Start>("{\"part2\":true}");
            (talk = new FlowBlock("Talk", go)).Add<CutsceneBottlecap_SetAnimation>(animation);
            (part3 = new FlowBlock("Part3", go)).Add<CutsceneBottlecap_Start>("{\"part3\":true}");
            // i of 0 gives a listener for "CutsceneBottlecap1", up to "CutsceneBottlecap3" for i
            // of 2.
            for (int i = 0; i < 3; i++)
                JsonUtility.FromJsonOverwrite("{\"message\":\"CutsceneBottlecap" + (i + 1) + "\"}", (said[i] = new FlowBlock("Said" + i, go)).On<MessageReceived>());
        });
        // Music and ambience start after the scene so the cutscene has something to pause and
        // resume.
        AudioManager.Instance.PlayBGM(new FMODUnity.EventReference { Path = "event:/BGM/Beach" });
        AudioManager.Instance.PlayAmbience(new FMODUnity.EventReference { Path = "event:/Ambience/Beach" });
    }

    [Fact]
    public void ThePartsPlayTheCutsceneBetweenTheirDialoguesWithMusicAndWeatherPausedMeanwhile()
    {
        // Character 1 with animation 1 is expected to put Raya's animator in its talk state.
        Beach(true, "{\"character\":1,\"animation\":1}");
        start.Run();
        var cutscene = BottlecapCutsceneManager.instance;
        Assert.NotNull(cutscene);
        // Start alone sends only the first message and leaves the cutscene sprite hidden.
        Assert.Equal(new[] { 1, 0, 0 }, new[] { Said(0), Said(1), Said(2) });
        Assert.False(Field<SpriteRenderer>(cutscene, "cutscene").gameObject.activeSelf);

        part2.Run();
        Assert.Equal(1.7f, Field<GameObject>(cutscene, "flower").transform.position.x, 3);
        Seconds(0.6f);
        // By 0.6 s into part 2, the music and ambience are paused and the weather is off.
        Assert.True(Paused("bgmInstance") && Paused("ambInstance"));
        Assert.False(WeatherManager.Instance.gameObject.activeSelf);
        // The second message can take up to 15 seconds; by then the fog is clear and the cutscene
        // sprite is shown.
        Until(() => Said(1) == 1, 15);
        Assert.Equal(0, fog.color.a);
        Assert.True(Field<SpriteRenderer>(cutscene, "cutscene").gameObject.activeSelf);
        Assert.False(Field<GameObject>(cutscene, "paper").activeSelf);

        talk.Run();
        Assert.True(Field<Animator>(cutscene, "rayaAnim").GetCurrentAnimatorStateInfo(0).IsName("CSCapNirmala_talk"));

        part3.Run();
        Seconds(0.6f);
        Assert.False(Paused("bgmInstance") || Paused("ambInstance"));
        // The third message is not sent within the first 0.6 s of part 3 but arrives within five
        // seconds.
        Assert.Equal(0, Said(2));
        Until(() => Said(2) == 1, 5);
        Assert.True(WeatherManager.Instance.gameObject.activeSelf);
        Frames(1);
        // The manager is gone one frame after the last message, and the fog is back a second
        // later.
        Assert.Null(BottlecapCutsceneManager.instance);
        Seconds(1);
        Assert.Equal(1, fog.color.a);
    }

    [Fact]
    public void OnAMapWithoutWeatherTheWeatherStaysOffAfterTheCutsceneAndAtmaTakesItsIdle()
    {
        // No weather on this map, and character 0 with animation 0, which is expected to give
        // Atma's idle state.
        Beach(false, "{\"character\":0,\"animation\":0}");
        start.Run();
        part2.Run();
        Until(() => Said(1) == 1, 15);
        talk.Run();
        Assert.True(Field<Animator>(BottlecapCutsceneManager.instance, "atmaAnim").GetCurrentAnimatorStateInfo(0).IsName("CSCapAtma_idle"));
        part3.Run();
        Until(() => Said(2) == 1, 5);
        Assert.False(WeatherManager.Instance.gameObject.activeSelf);
    }
}
