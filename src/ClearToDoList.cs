/*
 * Fungus command that asks QuestManager to empty the to-do list, then continues.
 */
using UnityEngine;
using Fungus;


[CommandInfo("Quest", "ClearToDoList", "ClearToDoList")]

public class ClearToDoList : Command
{
    public override void OnEnter()
    {
        QuestManager.ClearTodoList();

        Continue();
    }
}
