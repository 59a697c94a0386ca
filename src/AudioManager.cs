/*
 * Singleton FMOD audio front end that survives scene loads: the first AudioManager to wake claims
 * the static instance and applies the saved bus volumes, and any later one destroys itself. One
 * background-music instance and one ambience instance are tracked alongside the EventReference
 * that started each. Those references decide whether a play call swaps the track or only adjusts
 * its volume, and a null reference means nothing is playing. Sound effects are one-shot instances
 * released right after starting, with the newest kept for StopLatestSFX. Every frame outside scene
 * loads, Update overwrites the music's "Volume" parameter with the average of all distance
 * modifiers in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMOD.Studio;
using FMODUnity;
using DG.Tweening;
using com.alvaren.asftu;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// FMOD event paths passed to RuntimeManager.CreateInstance; SFX_MenuCancel and
    /// SFX_Interact_Cancel point at the same event.
    /// </summary>
    public class SoundName
    {
        public const string SFX_Item_Get_Short = "event:/SFX/Generic/SFX_Item_Get_Short";
        public const string SFX_Item_Use_Short = "event:/SFX/Generic/SFX_Item_Use_Short";
        public const string SFX_Dialogue = "event:/SFX/Generic/SFX_Dialogue";
        public const string SFX_Interact_OpenMenu = "event:/SFX/Generic/SFX_Interact_OpenMenu";
        public const string SFX_Interact_Cancel = "event:/SFX/Generic/SFX_Interact_Cancel";
        public const string SFX_Interact_Scroll = "event:/SFX/Generic/SFX_Interact_Scroll";
        public const string SFX_Interact_Select = "event:/SFX/Generic/SFX_Interact_Select";
        public const string SFX_Thunder = "event:/SFX/SFX_Thunder";
        public const string SFX_SpaceDive_Start = "event:/SFX/Generic/SFX_SpaceDive_Start";
        public const string SFX_SpaceDive_End = "event:/SFX/Generic/SFX_SpaceDive_End";
        public const string SFX_Flower_Checkpoint = "event:/SFX/Generic/SFX_Flower_Checkpoint";
        public const string SFX_TandaSeru = "event:/SFX/Generic/SFX_Emote_Exclamation";
        public const string SFX_MenuStart = "event:/SFX/Generic/SFX_Menu_Start";
        public const string SFX_MenuSelect = "event:/SFX/Generic/SFX_Menu_Select";
        public const string SFX_MenuOk = "event:/SFX/Generic/SFX_Menu_OK";
        public const string SFX_MenuCancel = "event:/SFX/Generic/SFX_Interact_Cancel";
    }

    [EventRef]
    public string footstep, footstepNpc;

    static AudioManager instance;

    FMOD.Studio.EventInstance bgmInstance;
    FMOD.Studio.EventInstance ambInstance;
    /// <summary>
    /// Holds the most recent effect from PlaySFX, and each call replaces it, so StopLatestSFX can
    /// reach only the last one started.
    /// </summary>
    FMOD.Studio.EventInstance sfxInstance;
    /// <summary>
    /// Created once in Init and reused by PlaySFXDialogue rather than creating an instance per
    /// dialogue sound.
    /// </summary>
    public FMOD.Studio.EventInstance sfxDialogueInstance;

    /// <summary>
    /// Compared by Guid to decide whether a requested track is already playing. Stopping a track
    /// resets it to a default EventReference, which IsNull reports.
    /// </summary>
    [SerializeField] EventReference currentBGM;
    [SerializeField] EventReference currentAmbience;

    public static AudioManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Filled from the event's "Volume" parameter when a track starts, then overwritten each frame
    /// by Update with the averaged distance modifier.
    /// </summary>
    public float bgmVolumeParameter;

    public Bus soundBus;
    public Bus musicBus;
    public Bus ambnBus;

    private void Awake()
    {
        // Any later AudioManager is destroyed, leaving the first one's instances and buses in
        // place.
        if (instance == null)
        {
            Init();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Init()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        sfxDialogueInstance = RuntimeManager.CreateInstance(SoundName.SFX_Dialogue);

        soundBus = RuntimeManager.GetBus("bus:/SFX");
        musicBus = RuntimeManager.GetBus("bus:/MUSIC");
        ambnBus = RuntimeManager.GetBus("bus:/AMBN");

        // The saved master sound volume drives both Unity's listener and the SFX bus, and the
        // saved music volume drives both the music and ambience buses.
        AudioListener.volume = AsftuSaveManager.Instance.mainData.masterSoundVolume;
        ChangeVolume(soundBus, AsftuSaveManager.Instance.mainData.masterSoundVolume);
        ChangeVolume(musicBus, AsftuSaveManager.Instance.mainData.masterMusicVolume);
        ChangeVolume(ambnBus, AsftuSaveManager.Instance.mainData.masterMusicVolume);
    }

    #region BGM Functions

    public void PlayBGM(EventReference bgm, float volume = 1f)
    {
        // Requesting the track that is already playing does not restart it; only the volume below
        // is applied.
        if (currentBGM.Guid != bgm.Guid)
        {
            StopBGM();
            bgmInstance = RuntimeManager.CreateInstance(bgm);
            bgmInstance.start();
            currentBGM = bgm;

            // "Volume" is an event parameter, separate from the instance volume set below, and
            // Update keeps rewriting it.
            bgmInstance.getParameterByName("Volume", out bgmVolumeParameter);
        }

        bgmInstance.setVolume(volume);
    }

    public void BGMSetPaused(bool paused)
    {
        if (!currentBGM.IsNull)
        {
            bgmInstance.setPaused(paused);
        }
    }

    public int GetBGMTimelinePosition()
    {
        int res;
        // FMOD reports the music instance's timeline position in milliseconds.
        bgmInstance.getTimelinePosition(out res);

        return res;
    }

    public void PlayBGMFading(EventReference bgm, float fadeOutDur, float volume = 1f)
    {
        if (currentBGM.Guid != bgm.Guid)
        {
            // With a positive duration the swap happens in ManualFade after the old track fades,
            // and the new track starts at volume 1 rather than at the volume argument. currentBGM
            // keeps the old reference until then.
            if (fadeOutDur > 0)
            {
                StartCoroutine(ManualFade(bgm, fadeOutDur));
            }
            else
            {
                if (!currentBGM.IsNull)
                {
                    // This path cuts the old track with STOP_MODE.IMMEDIATE, whereas StopBGM uses
                    // ALLOWFADEOUT so the event can play its own fade-out.
                    bgmInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                    bgmInstance.release();
                    currentBGM = new EventReference();
                }

                bgmInstance = RuntimeManager.CreateInstance(bgm);
                bgmInstance.start();
                currentBGM = bgm;

                bgmInstance.getParameterByName("Volume", out bgmVolumeParameter);

                bgmInstance.setVolume(volume);
            }
        }

        // Cleared on every call, even when the requested track was already playing.
        MapInfo.CAN_CHANGE_BGM = false;
    }

    public void StopBGM()
    {
        if (!currentBGM.IsNull)
        {
            bgmInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            bgmInstance.release();
            currentBGM = new EventReference();
        }

        MapInfo.CAN_CHANGE_BGM = false;
    }

    public void ChangeBGMParameter(string param, float val)
    {
        bgmInstance.setParameterByName(param, val);
    }

    #endregion

    #region Ambience Functions

    public void PlayAmbience(EventReference amb, float volume = 1f)
    {
        // As with PlayBGM, a repeated request keeps the playing ambience and only updates its
        // volume.
        if (currentAmbience.Guid != amb.Guid)
        {
            StopAmbience();
            ambInstance = RuntimeManager.CreateInstance(amb);
            ambInstance.start();
            currentAmbience = amb;
        }

        ambInstance.setVolume(volume);

        MapInfo.CAN_CHANGE_AMBIENCE = false;
    }

    public void StopAmbience()
    {
        if (!currentAmbience.IsNull)
        {
            ambInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            ambInstance.release();
            currentAmbience = new EventReference();
        }

        MapInfo.CAN_CHANGE_AMBIENCE = false;
    }

    public void ChangeAmbienceParameter(string param, float val)
    {
        // Does nothing while no ambience has been started, or after StopAmbience.
        if (!currentAmbience.IsNull)
        {
            ambInstance.setParameterByName(param, val);
        }
    }

    public void AmbienceSetPaused(bool paused)
    {
        if (!currentAmbience.IsNull)
        {
            ambInstance.setPaused(paused);
        }
    }

    #endregion

    #region SFX Functions

    public EventInstance PlaySFX(EventReference sfx, float volume = 1f)
    {
        // Each call makes a new instance. Releasing it right after start lets FMOD free it when
        // playback ends, so the returned handle is usable only while the sound is still playing.
        sfxInstance = RuntimeManager.CreateInstance(sfx);
        sfxInstance.setVolume(volume);

        sfxInstance.start();
        sfxInstance.release();
        return sfxInstance;
    }

    public EventInstance PlaySFX(string sfx, int value = 0)
    {
        sfxInstance = RuntimeManager.CreateInstance(sfx);
        sfxInstance.setParameterByName("", value);

        sfxInstance.start();
        sfxInstance.release();
        return sfxInstance;
    }

    public EventInstance PlaySFX(string sfx, AudioPlayType playType)
    {
        return PlaySFX(sfx);
    }

    public EventInstance PlaySFXDialogue()
    {
        // In FMOD, starting an instance that is already playing restarts it, so overlapping
        // dialogue sounds cut each other off instead of stacking.
        sfxDialogueInstance.start();
        return sfxDialogueInstance;
    }

    public void StopLatestSFX(bool fadeout)
    {
        sfxInstance.stop(fadeout ? FMOD.Studio.STOP_MODE.ALLOWFADEOUT : FMOD.Studio.STOP_MODE.IMMEDIATE);
    }



    #endregion

    public void Update()
    {
        if (!SceneLoad.Instance.IsLoading)
        {
            // The scene is searched for modifiers every frame, so added or removed modifier
            // objects take effect on the next frame.
            FmodParameterVolumeModifierFromDistance[] modifiers = FindObjectsOfType<FmodParameterVolumeModifierFromDistance>();
            float value = 0;
            // With no modifiers the parameter is 1; otherwise it is the mean. For example, two
            // modifiers returning 0.2 and 0.6 give (0.2 + 0.6) / 2 = 0.4.
            if (modifiers.Length == 0)
            {
                value = 1;
            }
            else
            {
                for (int i = 0; i < modifiers.Length; i++)
                {
                    value += modifiers[i].GetVolumeModifier();
                }
                value /= modifiers.Length;
            }

            bgmVolumeParameter = value;
            bgmInstance.setParameterByName("Volume", bgmVolumeParameter);
        }
    }

    public float ChangeVolume(FMOD.Studio.Bus bus, float value)
    {
        float volume;
        float finalVolume;
        bus.getVolume(out volume, out finalVolume);
        // The requested level is clamped to 0–1 before it is set, so 1.3 becomes 1 and -0.2
        // becomes 0, and the clamped value is returned.
        volume = Mathf.Clamp(value, 0, 1);
        bus.setVolume(volume);

        return volume;
    }

    IEnumerator ManualFade(EventReference newBGM, float outDur)
    {
        // FadeOut runs alongside this coroutine, and both count scaled time, so waiting outDur
        // lets the fade reach silence before the old instance is stopped.
        StartCoroutine(FadeOut(outDur));
        yield return new WaitForSeconds(outDur);
        if (!currentBGM.IsNull)
        {
            bgmInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            bgmInstance.release();
            currentBGM = new EventReference();
        }

        bgmInstance = RuntimeManager.CreateInstance(newBGM);
        bgmInstance.start();
        currentBGM = newBGM;

        bgmInstance.getParameterByName("Volume", out bgmVolumeParameter);

        bgmInstance.setVolume(1f);
    }

    /// <summary>
    /// The tween writes into a local that the loop pushes to the instance each frame; the final set
    /// forces exactly 0 in case the tween ended short of it. The instance is the one playing when the
    /// fade began, so a track ManualFade starts meanwhile is not silenced.
    /// </summary>
    public IEnumerator FadeOut(float dur)
    {
        var fading = bgmInstance;
        float curVolume;
        fading.getVolume(out curVolume);
        DOTween.To(x => curVolume = x, curVolume, 0f, dur);
        float timer = 0f;

        // Time.deltaTime is scaled, so a time scale of 0 halts this fade along with the
        // WaitForSeconds in ManualFade.
        while (timer < dur)
        {
            fading.setVolume(curVolume);
            timer += Time.deltaTime;
            yield return null;
        }

        curVolume = 0f;
        fading.setVolume(curVolume);
    }
}
