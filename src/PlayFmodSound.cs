/*
 * Plays an FMOD event through AudioManager on each PlaySFX call, or only on the first call for
 * this component when dontLoop is set.
 */
using FMODUnity;
using UnityEngine;

public class PlayFmodSound : MonoBehaviour
{
    
    [SerializeField]
    private EventReference fmodSFX;
    [SerializeField]
    private bool dontLoop = false;
    private bool played = false;

    public void PlaySFX()
    {
        if (dontLoop)
        {
            if (!played)
            {
                AudioManager.Instance.PlaySFX(fmodSFX);
                played = true;
            }
        }
        else
        {
            AudioManager.Instance.PlaySFX(fmodSFX);
        }
    }
}
