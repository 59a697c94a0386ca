using System;
using System.Collections.Generic;

public static class QuestManager
{
    #region CONSTANT

    public const string GLOBAL_VARIABLE_RESOURCE_FOLDER_PATH = "Quest/";
    #endregion

    public static QuestData GetQuestData(string key)
    {
        return UnityEngine.Resources.Load<QuestData>(GLOBAL_VARIABLE_RESOURCE_FOLDER_PATH + key);
    }

    #region PRIVATE

    /// <summary>
    /// The notification is raised before the entry is added. Duplicates are not checked, and
    /// progress updates only ever reach the first matching entry.
    /// </summary>
    public static void AddQuestIntoTodoList(QuestData target, bool useNotification = true)
    {
        if (useNotification)
            NotificationManager.Instance.AddNotificationTodoList();
        AsftuMainManager.CurrentSessionData.activeTodoList.Add(new QuestSaveData(target));
    }

    public static void AddQuestIntoBucketList(QuestData target)
    {
        AsftuMainManager.CurrentSessionData.bucketList.Add(new QuestSaveData(target));
    }

    #region PROGRESS

    /// <summary>
    /// Memberikan progress ke task yang terkait
    /// </summary>
    public static void AddProgress(QuestData questData, float progress)
    {
        AddProgressIntoTodoList(questData, progress);
        AddProgressIntoBucketList(questData, progress);
    }

    private static void AddProgressIntoTodoList(QuestData questData, float progress)
    {
        if(AddProgressIntoList(questData, progress, AsftuMainManager.CurrentSessionData.activeTodoList))
            NotificationManager.Instance.AddNotificationTodoListComplete();
    }

    private static void AddProgressIntoBucketList(QuestData questData, float progress)
    {
        if(AddProgressIntoList(questData, progress, AsftuMainManager.CurrentSessionData.bucketList))
            NotificationManager.Instance.AddNotificationBucketListComplete();
    }

    /// <summary>
    /// Example: requirement 3 with progress 2; adding 2 gives 4 and returns true. Later calls skip
    /// the entry because it is already complete, so true is returned only once. A quest missing
    /// from the list returns false.
    /// </summary>
    private static bool AddProgressIntoList(QuestData questData, float progress, List<QuestSaveData> list)
    {
        int index = list.FindIndex(quest => quest.key == questData.name);
        if (index >= 0)
        {
            QuestSaveData currentQuest = list[index];
            QuestData currentQuestData = GetQuestData(currentQuest.key);

            if (!currentQuestData.CheckComplete(currentQuest.progress))
            {
                currentQuest.progress += progress;

                if (currentQuestData.CheckComplete(currentQuest.progress))
                    return true;
            }
        }
        return false;
    }
    #endregion

    public static void ClearTodoList()
    {
        AsftuMainManager.CurrentSessionData.activeTodoList = new List<QuestSaveData>();
    }

    #endregion

    public static QuestSaveData GetQuestSaveData(QuestData quest) 
    {
        QuestSaveData todoQuest = GetQuestSaveData(quest, AsftuMainManager.CurrentSessionData.activeTodoList);
        if(todoQuest != null)
        {
            return todoQuest;
        }
        return GetQuestSaveData(quest, AsftuMainManager.CurrentSessionData.bucketList);
    }

    private static QuestSaveData GetQuestSaveData(QuestData quest, List<QuestSaveData> questList)
    {
        return questList.Find(x => x.key == quest.name);
    }
}
/// <summary>
/// A serializable progress record that keeps only the asset name and the progress amount; the
/// QuestData is reloaded from Resources by key when needed. Progress starts at 0.
/// </summary>
[Serializable]
public class QuestSaveData
{
    public string key;
    public float progress;

    public QuestSaveData(QuestData data)
    {
        key = data.name;
        progress = 0;
    }

    public QuestData GetQuestData()
    {
        return QuestManager.GetQuestData(key);
    }
}
