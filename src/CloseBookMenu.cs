/*
 * Fungus command that closes the book menu and continues immediately.
 */
using UnityEngine;
using Fungus;

[CommandInfo("BookMenu", "CloseBookMenu", "CloseBookMenu")]
public class CloseBookMenu: Command
{
    public override void OnEnter()
    {
        BookMenuUI.Instance.Close();

        Continue();
    }
}
