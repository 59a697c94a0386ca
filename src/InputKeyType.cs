/*
 * Lists seven logical input keys: interact, cancel, the four directions and special.
 */
using UnityEngine;

public enum InputKeyType
{
    Interact, Cancel, Up, Right, Down, Left, Special
}
