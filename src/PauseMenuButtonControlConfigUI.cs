/*
 * Pause menu button holding references to a key legend, its icon and label container, and a
 * localized prompt text.
 */
using UnityEngine;

public class PauseMenuButtonControlConfigUI : PauseMenuButtonUI
{
    public ButtonLegendUI buttonLegend;
    public GameObject buttonIconAndLabelContainer;

    public LocalizedTextMeshPro pressAButtonText;
}
