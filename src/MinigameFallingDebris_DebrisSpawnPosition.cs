/*
 * Marks a debris spawn point and holds its cooldown settings and a shadow sprite.
 */
using UnityEngine;

public class MinigameFallingDebris_DebrisSpawnPosition : MonoBehaviour
{
    public float coolDown;
    public float coolDownMax;
    public float coolDownInitial;
    public SpriteRenderer shadow;
}
