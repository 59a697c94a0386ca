/*
 * Fungus command that opens the book menu at the configured section and continues immediately.
 */
using UnityEngine;
using Fungus;

[CommandInfo("BookMenu", "OpenBookMenu", "OpenBookMenu")]
public class OpenBookMenu: Command
{
    public int section;

    public override void OnEnter()
    {
        BookMenuUI.Instance.Open(section);

        Continue();
    }
}
