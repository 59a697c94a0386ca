/*
 * Fungus command that refreshes the fulfilled state of each on-screen quest text for the chosen
 * quest from its saved progress, then continues.
 */
using UnityEngine;
using Fungus;


[CommandInfo("Quest", "Update Bucketlist Progress", "Update Bucketlist Progress")]
public class UpdateBucketlistStatus : Command
{
    [SerializeField] QuestData questData;
    public override void OnEnter()
    {
        // Only active objects returned by FindObjectsOfType are updated. Matching is by QuestData
        // reference, not by text.
        var questTexts = FindObjectsOfType<BookMenuSectionQuest_TodoListText>();
        foreach (var questText in questTexts)
        {
            if (questText.questSaveData.GetQuestData() == questData)
            {
                questText.SetFullfilled(questData.CheckComplete(questText.questSaveData.progress), true);
            }
        }

        Continue();
    }
}
