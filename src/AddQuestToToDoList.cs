/*
 * Fungus command that adds a quest to the to-do list only when no entry in the current session's
 * active to-do list has the same text.
 */
using UnityEngine;
using Fungus;


[CommandInfo("Quest", "AddQuestToToDoList", "AddQuestToToDoList")]

public class AddQuestToToDoList : Command
{
    public QuestData questData;
    public bool useNotification = true;

    public override void OnEnter()
    {
        bool isActive = false;

        // Entries match by GetText, not by reference, so a different QuestData with identical text
        // also counts as active. Entries whose quest data is null are skipped.
        foreach (QuestSaveData data in AsftuMainManager.CurrentSessionData.activeTodoList)
        {
            QuestData qd = data.GetQuestData();
            if (qd != null && qd.GetText() == questData.GetText())
            {
                isActive = true;
            }
        }

        if (!isActive)
        {
            QuestManager.AddQuestIntoTodoList(questData, useNotification);
        }
        
        Continue();
    }
}
