/*
 * Fungus command that marks one entry of the session's story list as collected, posting a
 * notification only the first time, then continues.
 */
using UnityEngine;
using Fungus;

[CommandInfo("Quest", "AddFairyTale", "AddFairyTale")]
public class AddFairyTale: Command
{
    [UnityEngine.SerializeField]
    int storyIndex;

    public override void OnEnter()
    {
        // The flag check keeps repeated runs silent; storyIndex must be a valid index into the
        // session's list.
        if (!AsftuMainManager.CurrentSessionData.collectedNirmalaStoryList[storyIndex])
        {
            NotificationManager.Instance.AddNotificationFairyTale();
            AsftuMainManager.CurrentSessionData.collectedNirmalaStoryList[storyIndex] = true;
        }

        Continue();
    }

    public override string GetSummary()
    {
        return storyIndex.ToString();
    }
}
