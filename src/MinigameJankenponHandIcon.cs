/*
 * Holds the SpriteRenderer whose sprite the hand game sets for a hint.
 */
using UnityEngine;

public class MiniGameJankenponHandIcon : MonoBehaviour
{
    public SpriteRenderer icon;
}
