/*
 * Fungus command that sets whether the book menu accepts control input, then continues
 * immediately.
 */
using UnityEngine;
using Fungus;

[CommandInfo("BookMenu", "SetControlBookMenu", "SetControlBookMenu")]
public class SetControlBookMenu: Command
{
    public bool enableControl;

    public override void OnEnter()
    {
        BookMenuUI.Instance.EnableControl = enableControl;

        Continue();
    }
}
