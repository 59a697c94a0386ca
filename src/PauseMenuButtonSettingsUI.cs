/*
 * Pause menu button holding a reference to a highlight arrow object.
 */
using UnityEngine;

public class PauseMenuButtonSettingsUI : PauseMenuButtonUI
{
    public GameObject highlightArrow;
}
