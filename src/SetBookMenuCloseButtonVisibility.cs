/*
 * Fungus command that either shows the book menu's close button with an animation or hides it,
 * depending on the visible flag, then continues without waiting.
 */
using UnityEngine;
using Fungus;

[CommandInfo("BookMenu", "SetBookMenuCloseButtonVisibility", "SetBookMenuCloseButtonVisibility")]
public class SetBookMenuCloseButtonVisibility: Command
{
    public bool visible;

    public override void OnEnter()
    {
        if(visible)
        {
            BookMenuUI.Instance.ShowAnimateCloseButton();
        }
        else
        {
            BookMenuUI.Instance.HideCloseButton();
        }

        Continue();
    }
}
