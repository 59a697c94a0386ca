/*
 * Fungus commands that drive FMOD audio, mostly through AudioManager. They set ambience or BGM
 * parameters or a given emitter's parameter, play or stop ambience, BGM or SFX, play an emitter or
 * set its volume, and clear MapInfo's static flags for changing BGM and ambience. Playing ambience
 * or BGM also clears the matching flag. Every command continues immediately after starting its
 * action and does not wait for sounds or fades.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Fungus;
using FMODUnity;
using com.alvaren.asftu;

[CommandInfo("Sound", "Change FMOD Ambience Parameter",
           "Change FMOD Ambience Parameter")]
public class ChangeFMODAmbienceParameter : Command
{
    [SerializeField] string paramName;
    [SerializeField] float paramVal;

    public override void OnEnter()
    {
        AudioManager.Instance.ChangeAmbienceParameter(paramName, paramVal);

        Continue();
    }
}

[CommandInfo("Sound", "Change FMOD Parameter",
           "Change FMOD Parameter")]
public class ChangeFMODParameter : Command
{

    [SerializeField] bool changeMainBGM;
    [SerializeField] StudioEventEmitter nonMainBGMemitter;
    [SerializeField] string paramName;
    [SerializeField] float paramVal;

    public override void OnEnter()
    {
        // With changeMainBGM set, the change goes to the main BGM and nonMainBGMemitter is not
        // read; otherwise the emitter gets the parameter.
        if (changeMainBGM)
            AudioManager.Instance.ChangeBGMParameter(paramName, paramVal);
        else
        {
            nonMainBGMemitter.SetParameter(paramName, paramVal);
        }

        Continue();
    }
}

[CommandInfo("Sound", "DisableMapInfoToChangeAudio",
           "DisableMapInfoToChangeAudio")]
public class DisableMapInfoToChangeAudio : Command
{
    public bool disableBGM;
    public bool disableAmbience;

    public override void OnEnter()
    {
        // These commands only ever set the flags to false; nothing here sets them back to true.
        if (disableBGM)
            MapInfo.CAN_CHANGE_BGM = false;
        if (disableAmbience)
            MapInfo.CAN_CHANGE_AMBIENCE = false;

        Continue();
    }
}

[CommandInfo("Sound", "Play FMOD",
             "Play FMOD Sound, for ambience or SFX")]
public class FungusFMODPlay : Command
{
    public enum tipe { ambience, SFX, BGM }

    [SerializeField] FMODUnity.EventReference eventSound;
    [SerializeField] float volume = 1f;
    public tipe typeFMOD;
    [SerializeField]
    bool customBGMFading;
    [SerializeField]
    float fadeOutDur;

    public override void OnEnter()
    {
        MapInfo map = FindObjectOfType<MapInfo>();

        if (typeFMOD == tipe.ambience)
        {
            AudioManager.Instance.PlayAmbience(eventSound, volume);
            // This clears the same flag that DisableMapInfoToChangeAudio clears for ambience.
            MapInfo.CAN_CHANGE_AMBIENCE = false;
        }
        else if (typeFMOD == tipe.BGM)
        {
            if (!customBGMFading)
                AudioManager.Instance.PlayBGM(eventSound, volume);
            else
            {
                // With customBGMFading set, fadeOutDur is passed to the fading play call.
                AudioManager.Instance.PlayBGMFading(eventSound, fadeOutDur, volume);
            }
            MapInfo.CAN_CHANGE_BGM = false;
        }
        else
        {
            AudioManager.Instance.PlaySFX(eventSound, volume);
        }

        Continue();
    }

    public override Color GetButtonColor()
    {
        return Color.yellow;
    }
}

[CommandInfo("Sound", "PlayFMODSoundEmitter",
             "PlayFMODSoundEmitter")]
public class PlayFMODSoundEmitter : Command
{
    public StudioEventEmitter studioEventEmitter;

    public override void OnEnter()
    {
        studioEventEmitter.Play();

        Continue();
    }

    public override Color GetButtonColor()
    {
        return Color.yellow;
    }

    public override string GetSummary()
    {
        string result = "null";
        if (studioEventEmitter != null)
        {
            result = studioEventEmitter.name;
        }
        return result;
    }
}

[CommandInfo("Sound", "SetFMODSoundEmitterVolume",
             "SetFMODSoundEmitterVolume")]
public class SetFMODSoundEmitterVolume : Command
{
    [SerializeField]
    public StudioEventEmitter studioEventEmitter;

    [SerializeField]
    public float volume;

    public override void OnEnter()
    {
        // The volume is set on the emitter's current EventInstance rather than through
        // AudioManager.
        studioEventEmitter.EventInstance.setVolume(volume);

        Continue();
    }

    public override Color GetButtonColor()
    {
        return Color.yellow;
    }

    public override string GetSummary()
    {
        string result = "null";
        if (studioEventEmitter != null)
        {
            result = studioEventEmitter.name + " to " + volume.ToString();
        }
        return result;
    }
}

[CommandInfo("Sound", "Stop FMOD",
             "Stop FMOD Sound, for ambience or SFX")]
public class StopFMOD : Command
{
    public enum tipe { ambience, SFX, BGM }
    public tipe typeFMOD;
    /// <summary>
    /// Unity loads values saved under the name customBGMFading into this field.
    /// </summary>
    [FormerlySerializedAs("customBGMFading")]
    [SerializeField] bool fadeOut;
    [SerializeField] float fadeOutDur;

    public override void OnEnter()
    {
        if (typeFMOD == tipe.ambience)
        {
            AudioManager.Instance.StopAmbience();
        }
        else if (typeFMOD == tipe.BGM)
        {
            if (!fadeOut)
                AudioManager.Instance.StopBGM();
            else
            {
                // The fade coroutine runs on this command's component, and Continue below does not
                // wait for it.
                StartCoroutine(AudioManager.Instance.FadeOut(fadeOutDur));
            }
        }
        else
        {
            // For SFX, fadeOut is passed to StopLatestSFX, while fadeOutDur is used only in the
            // BGM branch.
            AudioManager.Instance.StopLatestSFX(fadeOut);
        }
        Continue();
    }

    public override Color GetButtonColor()
    {
        return Color.yellow;
    }

    public override string GetSummary()
    {
        return "Stopping " + typeFMOD.ToString();
    }
}
