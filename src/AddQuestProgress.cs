/*
 * Fungus command that gives QuestManager the chosen quest and a progress amount, 1 by default, and
 * then continues.
 */
using UnityEngine;
using Fungus;


[CommandInfo("Quest", "AddQuestProgress", "AddQuestProgress")]

public class AddQuestProgress : Command
{
    public QuestData questData;
    public float progress = 1;

    public override void OnEnter()
    {
        QuestManager.AddProgress(questData, progress);

        Continue();
    }
}
