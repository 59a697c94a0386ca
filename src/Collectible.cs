/*
 * Defines collectible item assets and a library asset that lists them. A static manager loads the
 * library from Resources and records collected items by asset name in the session data. The first
 * time a name is recorded, it is also marked as new and a localized notification is posted.
 */
using UnityEngine;
using UnityEngine.U2D;

[CreateAssetMenu(fileName = "New CollectibleItem", menuName = "CollectibleItem", order = 51)]
public class CollectibleItem: ScriptableObject
{
    public Sprite icon;
    public Sprite bigImage;
    public string desc;
}

[CreateAssetMenu]
public class CollectibleLibrary : ScriptableObject
{
    public CollectibleItem[] items;
}

public static class CollectibleManager
{
    /// <summary>
    /// Stays null until Init runs.
    /// </summary>
    public static CollectibleLibrary library;

    public static void Init()
    {
        library = Resources.Load<CollectibleLibrary>("CollectibleLibrary");
    }

    public static void AddCollectible(string name)
    {
        // Duplicate names are ignored, so each name is added to both lists and notified only once.
        if(AsftuMainManager.CurrentSessionData.collectedCollectibleList.Contains(name) == false)
        {
            AsftuMainManager.CurrentSessionData.collectedCollectibleList.Add(name);
            AsftuMainManager.CurrentSessionData.newCollectibleList.Add(name);
            // The notification text is looked up under the key "Collectible/" followed by the
            // asset name.
            NotificationManager.Instance.AddNotificationCollectible(LocalizationManager.GetLocalizedValue("Collectible/" + name));
        }
    }

    public static void AddCollectible(CollectibleItem item)
    {
        if(item != null)
        {
            AddCollectible(item.name);
        }
    }
}
