/*
 * Persistent manager that builds each map's weather from its MapInfo and the global weather level.
 * UpdateWeather reads the map settings and clears and respawns clouds within the camera bounds. It
 * also switches rain animators, big rain clouds and birds on or off, and picks the sky sprite.
 * LateUpdate runs every frame: it times lightning flashes and delayed thunder for stormy levels,
 * and it scrolls the two big rain clouds, which wrap around. A static instance and a static
 * ShowWeather flag let other code reach the manager and know whether weather is currently shown.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using FMODUnity;
using com.alvaren.asftu;
using DG.Tweening;
using UnityEngine.Rendering;

public class WeatherManager : MonoBehaviour
{
    /// <summary>
    /// These weather levels are the values stored in the global weather variable. The two cloudy
    /// levels look the same, and only CLOUDY gets lightning in LateUpdate.
    /// </summary>
    public const int WEATHER_LEVEL_SUNNY = 0;
    public const int WEATHER_LEVEL_RAINNORMAL = 1;
    public const int WEATHER_LEVEL_RAINHEAVY = 2;
    public const int WEATHER_LEVEL_CLOUDY = 3;
    public const int WEATHER_LEVEL_CLOUDY_NOTHUNDER = 4;        //No rain/flash

    /// <summary>
    /// Each Awake overwrites this with the newest manager, and the object is kept across scene
    /// loads.
    /// </summary>
    private static WeatherManager instance;

    public Animator[] rainAnimators;
    public Animator[] rainGroundAnimators;

    public Sprite skyNormal;        //sky bg underlying under all in-game bg. This is for sunny weather. you can change it in skyBackground class for individual gameObject
    public Sprite skyRainNormal;
    public Sprite skyRainHeavy;

    public SpriteRenderer skySpriteRenderer;        //not used unless you want normal scene to have some artificial weather (only for developer)

    public CloudManager cloudManagerNormal;
    public CloudManager cloudManagerRain;

    public Transform cloudContainer;

    public SpriteRenderer cloudRain1;
    float cloudRain1Width, cloudRain1PosX;
    public SpriteRenderer cloudRain2;
    float cloudRain2Width, cloudRain2PosX;

    [SerializeField] private Transform birdContainer;

    public EventReference RainAmbienceEvent;

    /// <summary>
    /// Static, so it keeps the result of the most recent UpdateWeather even when the manager object
    /// is inactive.
    /// </summary>
    private static bool showWeather;
    private bool showRainFlash;
    /// <summary>
    /// Seconds until the next lightning flash. The first flash comes after 10 seconds of stormy
    /// weather, and later flashes come 15 to 29 seconds apart.
    /// </summary>
    float timerFlash = 10;
    public Animator lightningAnimator;
    float timerFlashSFX;
    public SpriteRenderer flashSpriteRenderer;
    public static WeatherManager Instance { get { return instance; } }

    public static bool ShowWeather { get { return showWeather; } }

    /// <summary>
    /// UpdateWeather runs before the cloud widths are measured. It may deactivate this GameObject,
    /// but the rest of Awake still runs.
    /// </summary>
    public void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        UpdateWeather();


        // The big clouds are widened to 90 units so the tiled sprite covers the screen while it
        // scrolls.
        Vector2 size = cloudRain1.size;
        size.x = 90;
        cloudRain1.size = size;
        // This is the width of one tile in world units. For example, a 512-pixel texture at 100
        // pixels per unit gives 5.12, and UpdateBigCloud wraps the scroll by this amount.
        cloudRain1Width = cloudRain1.sprite.texture.width / cloudRain1.sprite.pixelsPerUnit;

        size = cloudRain2.size;
        size.x = 90;
        cloudRain2.size = size;
        cloudRain2Width = cloudRain2.sprite.texture.width / cloudRain2.sprite.pixelsPerUnit;
    }




    /// <summary>
    /// Needs to be called again after a scene change, because Awake runs only once for this
    /// persistent object. Resetting timerFlashSFX drops any thunder still pending from the previous
    /// map.
    /// </summary>
    public void UpdateWeather()
    {
        timerFlashSFX = 0;

        MapInfo mapInfo = FindObjectOfType<MapInfo>();

        // With no MapInfo, or weather turned off for the map, the whole manager is disabled and
        // nothing else is set up.
        if (mapInfo == null || mapInfo.showWeather == false)
        {
            gameObject.SetActive(false);

            showWeather = false;
            return;
        }
        lightningAnimator.gameObject.SetActive(false);


        gameObject.SetActive(true);

        showRainFlash = mapInfo.showRainFlash;

        // Clouds and birds may travel 5 units past each camera edge. For example, camera bounds of
        // -10 to 30 give a valid range of -15 to 35.
        float weatherValidAreaMargin = 5;



        cloudManagerNormal.Clear();
        cloudManagerNormal.SetMinMaxX(mapInfo.cameraBoundLeft - weatherValidAreaMargin, mapInfo.cameraBoundRight + weatherValidAreaMargin);

        cloudManagerRain.Clear();
        cloudManagerRain.SetMinMaxX(mapInfo.cameraBoundLeft - weatherValidAreaMargin, mapInfo.cameraBoundRight + weatherValidAreaMargin);

        int weatherLevel = GetWeatherLevel();

        //reset all significant weather components
        for (int i = 0; i < rainAnimators.Length; i++)
        {
            rainAnimators[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < rainGroundAnimators.Length; i++)
        {
            rainGroundAnimators[i].gameObject.SetActive(false);
        }

        // Every rain animator was turned off just above. Only the two rain levels turn them back
        // on, so cloudy and sunny maps show no falling rain.
        switch (weatherLevel)
        {
            case WEATHER_LEVEL_SUNNY:
                // Five drifting clouds appear only when the map allows them. The big rain clouds
                // are always hidden in sunny weather.
                if (mapInfo.showDriftingCloud)
                {
                    //spawn clouds
                    for (int i = 0; i < 5; i++)
                    {
                        cloudManagerNormal.Spawn();
                    }
                }
                cloudRain1.gameObject.SetActive(false);
                cloudRain2.gameObject.SetActive(false);

                birdContainer.gameObject.SetActive(mapInfo.showBird);
                // Bird bounds are set even when the bird container has just been hidden, so they
                // are ready if it is shown later.
                var birds = birdContainer.GetComponentsInChildren<HorizontalMovingObject>();
                foreach (var item in birds)
                {
                    item.minX = mapInfo.cameraBoundLeft - weatherValidAreaMargin;
                    item.maxX = mapInfo.cameraBoundRight + weatherValidAreaMargin;
                }

                break;
            // Both rain levels differ only in the animator state name played, and each spawns five
            // clouds from the rain cloud manager.
            case WEATHER_LEVEL_RAINNORMAL:
                UpdateWeatherAnimation("rainNormal");

                //spawn clouds
                for (int i = 0; i < 5; i++)
                {
                    cloudManagerRain.Spawn();
                }

                cloudRain1.gameObject.SetActive(true);
                cloudRain2.gameObject.SetActive(true);

                birdContainer.gameObject.SetActive(false);
                break;
            case WEATHER_LEVEL_RAINHEAVY:
                UpdateWeatherAnimation("rainHeavy");

                //spawn clouds
                for (int i = 0; i < 5; i++)
                {
                    cloudManagerRain.Spawn();
                }

                cloudRain1.gameObject.SetActive(true);
                cloudRain2.gameObject.SetActive(true);

                birdContainer.gameObject.SetActive(false);
                break;
            // The cloudy levels show only the big rain clouds. No rain animation runs and no small
            // clouds are spawned.
            case WEATHER_LEVEL_CLOUDY:
            case WEATHER_LEVEL_CLOUDY_NOTHUNDER:
                cloudRain1.gameObject.SetActive(true);
                cloudRain2.gameObject.SetActive(true);

                birdContainer.gameObject.SetActive(false);
                break;
        }

        // The sky sprite is changed only when the scene has a SkyBackground. Otherwise the sky is
        // left untouched.
        SkyBackground skyBackground = FindObjectOfType<SkyBackground>();
        if (skyBackground != null)
        {
            UpdateSkyBackground(skyBackground, weatherLevel);
        }

        showWeather = true;
    }

    private void UpdateSkyBackground(SkyBackground skyBackground, int weatherLevel)
    {
        Sprite sprite = null;
        switch (weatherLevel)
        {
            case WEATHER_LEVEL_SUNNY:
                if (skyBackground.customSkyNormal != null)
                    sprite = skyBackground.customSkyNormal;
                else
                    sprite = skyNormal;
                break;
            case WEATHER_LEVEL_RAINNORMAL:
                if (skyBackground.customSkyNormal != null)
                    sprite = skyBackground.customSkyRainNormal;
                else
                    sprite = skyRainNormal;
                break;
            case WEATHER_LEVEL_RAINHEAVY:
                if (skyBackground.customSkyNormal != null)
                    sprite = skyBackground.customSkyRainHeavy;
                else
                    sprite = skyRainHeavy;
                break;
            case WEATHER_LEVEL_CLOUDY:
            case WEATHER_LEVEL_CLOUDY_NOTHUNDER:
                if (skyBackground.customSkyNormal != null)
                    sprite = skyBackground.customSkyRainNormal;
                else
                    sprite = skyRainNormal;
                break;
        }
        skyBackground.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    /// <summary>
    /// The level is read from the global variable on every call, so LateUpdate reacts to a change
    /// at once. The rain and clouds change only on the next UpdateWeather.
    /// </summary>
    public static int GetWeatherLevel()
    {
        return GlobalVariableLibrary.Instance.general_weatherLevel.RuntimeValue;
    }

    /// <summary>
    /// Each rain and ground animator is activated before Play, since they were turned off in
    /// UpdateWeather.
    /// </summary>
    private void UpdateWeatherAnimation(string animationStateName)
    {
        for (int i = 0; i < rainAnimators.Length; i++)
        {
            rainAnimators[i].gameObject.SetActive(true);
            rainAnimators[i].Play(animationStateName);
        }
        for (int i = 0; i < rainGroundAnimators.Length; i++)
        {
            rainGroundAnimators[i].gameObject.SetActive(true);
            rainGroundAnimators[i].Play(animationStateName);
        }
    }

    /// <summary>
    /// Lightning runs only when the map allows flashes and the level is RAINHEAVY or CLOUDY.
    /// </summary>
    private void LateUpdate()
    {
        Vector2 cameraPos = Camera.main.transform.position;
        int weatherLevel = GetWeatherLevel();

        if (showRainFlash)
        {
            if (weatherLevel == WEATHER_LEVEL_RAINHEAVY || weatherLevel == WEATHER_LEVEL_CLOUDY)
            {
                // Thunder plays once, on the frame the countdown crosses zero, which is about 0.65
                // seconds after the flash it follows.
                if (timerFlashSFX > 0)
                {
                    timerFlashSFX -= Time.deltaTime;
                    if (timerFlashSFX <= 0)
                    {
                        AudioManager.Instance.PlaySFX("event:/SFX/SFX_Thunder");
                    }
                }
                // The flash sprite is moved to the camera every frame, so it covers the view
                // wherever the camera is.
                flashSpriteRenderer.transform.position = cameraPos;
                timerFlash -= Time.deltaTime;
                if (timerFlash <= 0)
                {
                    // The integer Random.Range excludes its upper bound, so the next flash comes
                    // after 15 to 29 whole seconds.
                    timerFlash = UnityEngine.Random.Range(15, 30);
                    // The flash turns fully white in 0.1 seconds, waits 0.05 seconds and fades out
                    // over 0.4 seconds. SetUpdate(true) keeps both tweens running while the time
                    // scale is zero.
                    flashSpriteRenderer.DOColor(Color.white, 0.1f).OnComplete(() =>
                    {
                        flashSpriteRenderer.DOFade(0, 0.4f).SetDelay(0.05f).SetUpdate(true);

                    }).SetUpdate(true);

                    timerFlashSFX = 0.65f;
                    PlayLightningAnimation();
                }

            }
        }

        // The cloud container follows the sky background's x position and keeps its own y. The big
        // clouds scroll left at 0.08 and 0.03 units per second, which gives a parallax effect.
        SkyBackground skyBackground = FindObjectOfType<SkyBackground>();
        if (skyBackground != null)
        {
            Vector2 skyPos = cloudContainer.position;
            skyPos.x = skyBackground.transform.position.x;
            cloudContainer.position = skyPos;
            UpdateBigCloud(cloudRain1, cloudRain1Width, Time.deltaTime * 0.08f, ref cloudRain1PosX);
            UpdateBigCloud(cloudRain2, cloudRain2Width, Time.deltaTime * 0.03f, ref cloudRain2PosX);
        }
    }

    /// <summary>
    /// posX only decreases. Because C# % keeps the sign of the dividend, the value stays between
    /// -cloudWidth and 0, and the cloud jumps back by exactly one tile width, which hides the seam.
    /// For example, with width 5, a posX of -5.2 becomes -0.2, and the local x is -10.2.
    /// </summary>
    public void UpdateBigCloud(SpriteRenderer targetCloud, float cloudWidth, float deltaX, ref float posX)
    {
        Vector3 pos = targetCloud.transform.localPosition;
        posX = posX - deltaX;
        posX = posX % cloudWidth;
        pos.x = posX - 10;
        targetCloud.transform.localPosition = pos;
    }

    public void PlayLightningAnimation()
    {
        lightningAnimator.gameObject.SetActive(true);
        // The integer Range gives 1 or 2, so one of two strike states is chosen. It restarts from
        // normalized time 0 on layer 0, and Update(0) applies the first pose in the same frame.
        lightningAnimator.Play("VFX_lightningStrike" + UnityEngine.Random.Range(1, 3).ToString(), 0, 0);
        lightningAnimator.Update(0);
        Vector3 pos = lightningAnimator.transform.position;
        // The strike lands at a random whole-unit offset from -3 to 2 around the camera's x. Only
        // x is changed.
        pos.x = Camera.main.transform.position.x + UnityEngine.Random.Range(-3, 3);
        lightningAnimator.transform.position = pos;

    }

    public void SetActivity(bool active)
    {
        gameObject.SetActive(active);
    }
}
