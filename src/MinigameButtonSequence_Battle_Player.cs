/*
 * An animation-event relay that makes the first battle minigame found resolve the player hit, and
 * that plays sounds.
 */
using UnityEngine;

public class MinigameButtonSequence_Battle_Player : MonoBehaviour
{
    public void DoAttack()
    {
        FindObjectOfType<MinigameButtonSequence_Battle>()?.PlayerDoDamage();
    }

    public void PlayFmodSound(string sound)
    {
        AudioManager.Instance.PlaySFX(sound);
    }
}
