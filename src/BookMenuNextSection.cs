/*
 * Fungus command that advances the book menu to its next section and continues without waiting.
 */
using UnityEngine;
using Fungus;

[CommandInfo("BookMenu", "BookMenuNextSection", "BookMenuNextSection")]
public class BookMenuNextSection: Command
{
    public override void OnEnter()
    {
        BookMenuUI.Instance.NextSection();

        Continue();
    }
}
