/*
 * Plays one FMOD event, chosen in the inspector, as a sound effect through AudioManager.
 */
using FMODUnity;
using UnityEngine;

public class IndividualFMODPlay : MonoBehaviour
{
  [EventRef]
  public string soundToPlay;

  public void PlaySound()
  {
    if (this.soundToPlay.Length <= 0)
      return;
    AudioManager.Instance.PlaySFX(this.soundToPlay, 0);
  }
}
