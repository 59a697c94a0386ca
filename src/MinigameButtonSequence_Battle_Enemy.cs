/*
 * An animation-event relay that makes the first battle minigame found resolve the enemy hit, and
 * that plays sounds.
 */
using UnityEngine;

public class MinigameButtonSequence_Battle_Enemy : MonoBehaviour
{
    public void DoAttack()
    {
        FindObjectOfType<MinigameButtonSequence_Battle>()?.EnemyDoDamage();
    }

    public void PlayFmodSound(string sound)
    {
        AudioManager.Instance.PlaySFX(sound);
    }
}
