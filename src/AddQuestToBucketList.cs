/*
 * Fungus command that hands the assigned quest to QuestManager's bucket list and then continues
 * the block at once.
 */
using UnityEngine;
using Fungus;


[CommandInfo("Quest", "AddQuestToBucketList", "AddQuestToBucketList")]

public class AddQuestToBucketList : Command
{
    public QuestData questData;

    public override void OnEnter()
    {
        QuestManager.AddQuestIntoBucketList(questData);

        Continue();
    }
}
