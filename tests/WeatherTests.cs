/*
 * Builds a small room per test and checks what the weather manager shows there, driving it through
 * flowchart blocks and the passage of game time. Room boots the game and sets the weather level.
 * It then loads a scene with map bounds, an optional sky carrying custom sprites, and a flowchart
 * whose blocks each test supplies. It stores the manager, flowchart and sky in fields that the
 * tests read afterwards. Shown and SoundPath turn the manager's clouds and the audio manager's
 * private instances into values the asserts can compare.
 */
using System.Linq;
using com.alvaren.asftu;
using FMOD.Studio;
using FMODUnity;
using Fungus;
using UnityEngine;
using Xunit;

// The weather manager shows clouds, birds, rain and the sky for the weather level, with lightning and thunder.
public class WeatherTests : GameTest
{
    Flowchart flowchart;
    WeatherManager weather;
    SpriteRenderer sky;
    readonly Sprite sunny = new Sprite { name = "Sunny" }, rain = new Sprite { name = "Rain" }, storm = new Sprite { name = "Storm" };

    /// <summary>A room 0 to 20 wide with a sky, entered with the weather manager the game booted with.</summary>
    void Room(int level, System.Action<Flowchart> blocks, bool customSky = true)
    {
        BootWithSavedLanguage();
        Frames(3);
        GlobalVariableLibrary.Instance.general_weatherLevel.RuntimeValue = level; // after the boot's game reset
        weather = WeatherManager.Instance;
        Scene("Field", () =>
        {
            var map = new GameObject("MapInfo").AddComponent<MapInfo>();
            // With the left bound left at 0, the room spans 0 to 20; the clouds and the bird are
            // then expected between -5 and 25, five units past each bound.
            map.cameraBoundRight = 20;
            // The room has its own music event so that the rain test can show it stays silent
            // while it rains.
            map.Set("BGMEvent", new EventReference { Path = "event:/BGM/Field" });
            // When customSky is false, the sky field stays unset until the test builds a sky of
            // its own.
            if (customSky)
            {
                sky = new GameObject("Sky").AddComponent<SpriteRenderer>();
                var custom = sky.gameObject.AddComponent<SkyBackground>();
                (custom.customSkyNormal, custom.customSkyRainNormal, custom.customSkyRainHeavy) = (sunny, rain, storm);
            }
            flowchart = new GameObject("Flowchart").AddComponent<Flowchart>();
            blocks(flowchart);
        });
        Frames(2);
    }

    /// <summary>
    /// Counts only clouds whose own object is active, which is how each manager's visible set is
    /// compared.
    /// </summary>
    static Cloud[] Shown(CloudManager manager) => manager.GetComponentsInChildren<Cloud>().Where(c => c.gameObject.activeSelf).ToArray();
    /// <summary>
    /// Reads a private EventInstance field of AudioManager by name; the result is null for an
    /// instance that has no event, as the rain test's bgmInstance shows.
    /// </summary>
    static string SoundPath(string field) => EventPath(Field<EventInstance>(AudioManager.Instance, field));

    [Fact]
    public void SunshineDriftsCloudsAndBirdsAndASetWeatherLevelBringsHeavyRainWithThunder()
    {
        // Starts sunny; the Storm block sets level 2 and applies it at once because
        // updateImmediately is true.
        Room(WeatherManager.WEATHER_LEVEL_SUNNY, f => Block(f, "Storm", Command<SetWeatherLevel>(f, "{\"level\":2,\"updateImmediately\":true}")));

        var clouds = Shown(weather.cloudManagerNormal);
        Assert.Equal(5, clouds.Length);
        Assert.All(clouds, c => Assert.InRange(c.transform.localPosition.x, -5f, 25f));
        Assert.All(clouds, c => Assert.InRange(c.speed, 0.05f, 0.1f));
        Assert.Empty(Shown(weather.cloudManagerRain));
        var bird = weather.GetComponentInChildren<HorizontalMovingObject>();
        Assert.Equal((-5f, 25f), (bird.minX, bird.maxX));
        Assert.False(weather.cloudRain1.gameObject.activeSelf || weather.rainAnimators[0].gameObject.activeSelf);
        Assert.Same(sunny, sky.sprite);
        float x = clouds[0].transform.position.x;
        Seconds(2);
        // At a speed of 0.05 to 0.1 per second, 2 s moves a cloud 0.1 to 0.2 left; the range adds
        // slack for frame timing.
        Assert.InRange(x - clouds[0].transform.position.x, 0.09f, 0.21f); // drifting left at its speed

        flowchart.ExecuteBlock("Storm");
        Assert.Equal(2, GlobalVariableLibrary.Instance.general_weatherLevel.RuntimeValue);
        Assert.Empty(Shown(weather.cloudManagerNormal));
        Assert.Equal(5, Shown(weather.cloudManagerRain).Length);
        Assert.False(bird.gameObject.activeInHierarchy);
        Assert.True(weather.cloudRain1.gameObject.activeSelf && weather.cloudRain2.gameObject.activeSelf);
        Assert.All(weather.rainAnimators.Concat(weather.rainGroundAnimators), a =>
            Assert.True(a.gameObject.activeSelf && a.GetCurrentAnimatorStateInfo(0).IsName("rainHeavy")));
        // Heavy rain picks the custom storm sprite, which was assigned as customSkyRainHeavy.
        Assert.Same(storm, sky.sprite);

        // The first flash comes 10 s after the weather came on, its thunder 0.65 s later, the next 15 to 30 s on.
        Until(() => weather.flashSpriteRenderer.color.a > 0, 10.1f);
        Assert.True(weather.lightningAnimator.gameObject.activeSelf);
        var strike = weather.lightningAnimator.GetCurrentAnimatorStateInfo(0);
        Assert.True(strike.IsName("VFX_lightningStrike1") || strike.IsName("VFX_lightningStrike2"));
        // The strike lands from 3 units left to 2 units right of the camera.
        Assert.InRange(weather.lightningAnimator.transform.position.x - Camera.main.transform.position.x, -3f, 2f);
        Assert.NotEqual("event:/SFX/SFX_Thunder", SoundPath("sfxInstance"));
        // 0.7 s covers the 0.65 s thunder delay, and by then the flash has faded back to 0.
        Seconds(0.7f);
        Assert.Equal("event:/SFX/SFX_Thunder", SoundPath("sfxInstance"));
        Assert.Equal(0f, weather.flashSpriteRenderer.color.a);
        // The flash came at about 10 s and 0.7 s has passed since, so 14 s more reaches about 24.7
        // s, still inside the 15 to 30 s gap. The next wait of up to 16 s reaches past that gap.
        Seconds(14);
        Assert.Equal(0f, weather.flashSpriteRenderer.color.a);
        Until(() => weather.flashSpriteRenderer.color.a > 0, 16);
    }

    [Fact]
    public void EnteringInRainPlaysTheRainAmbienceAndALevelTakesEffectOnlyWhenTheWeatherIsUpdated()
    {
        Room(WeatherManager.WEATHER_LEVEL_RAINNORMAL, f =>
        {
            // Without updateImmediately, level 3 is only stored; the next three asserts show rain
            // until the Update block runs.
            Block(f, "Cloudy", Command<SetWeatherLevel>(f, "{\"level\":3}"));
            // Setting the camera bounds makes the manager refresh, so this block is reused as the
            // weather update.
            Block(f, "Update", Command<SetCameraBounds>(f, "{\"left\":0,\"right\":20}"));
            Block(f, "Off", Command<SetWeatherManager>(f, "{\"active\":false}"));
            Block(f, "On", Command<SetWeatherManager>(f, "{\"active\":true}"));
        }, customSky: false);
        Assert.Equal("event:/AMBN/Rain", SoundPath("ambInstance"));
        Assert.Null(SoundPath("bgmInstance")); // the room's music stays off
        Assert.True(weather.rainAnimators[0].GetCurrentAnimatorStateInfo(0).IsName("rainNormal"));
        Assert.Equal(5, Shown(weather.cloudManagerRain).Length);

        // A sky without its own sunny sprite takes the manager's, even for the rain it has its own of.
        sky = new GameObject("Sky").AddComponent<SpriteRenderer>();
        sky.gameObject.AddComponent<SkyBackground>().customSkyRainNormal = rain;
        flowchart.ExecuteBlock("Update");
        Assert.Same(weather.skyRainNormal, sky.sprite);

        // The cloud leaving past the left edge comes back beyond the right one.
        var cloud = Shown(weather.cloudManagerRain)[0];
        // -5.6 lies beyond the -5 left limit; one frame later the cloud sits at 25.5, past the 25
        // right limit.
        cloud.transform.position = new Vector3(-5.6f, 3, 0);
        Frames(1);
        Assert.Equal(25.5f, cloud.transform.position.x, 2);

        // Eleven seconds is past the 10 s delay before a storm's first flash.
        Seconds(11); // no lightning in normal rain
        Assert.Equal(0f, weather.flashSpriteRenderer.color.a);

        flowchart.ExecuteBlock("Cloudy");
        Assert.True(weather.rainAnimators[0].gameObject.activeSelf);
        flowchart.ExecuteBlock("Update");
        Assert.False(weather.rainAnimators[0].gameObject.activeSelf);
        Assert.Empty(Shown(weather.cloudManagerRain));
        Assert.True(weather.cloudRain1.gameObject.activeSelf);
        Until(() => weather.flashSpriteRenderer.color.a > 0, 10.1f); // cloudy weather flashes; the countdown ran only from now

        // The Off and On blocks switch the manager's own GameObject.
        flowchart.ExecuteBlock("Off");
        Assert.False(weather.gameObject.activeSelf);
        flowchart.ExecuteBlock("On");
        Assert.True(weather.gameObject.activeSelf);
    }
}
