using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Persistent singleton for on-screen pop-up notifications: a new fairy-tale page, item, collectible
/// or objective, and a completed objective or bucket-list entry. They show one after another, each for
/// displayTime seconds of real time, so a pause does not hold them.
/// </summary>
public class NotificationManager : MonoBehaviour
{
    private static NotificationManager instance;
    public static NotificationManager Instance
    {
        get { return instance; }
    }

    public GameObject panel;
    public TextMeshProUGUI text;
    public float displayTime = 2.5f;

    private readonly Queue<string> pending = new Queue<string>();
    private float timeLeft;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            panel.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void AddNotificationFairyTale()
    {
        Add(LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.newFairyTale));
    }

    public void AddNotificationInventory(string localizedItemName)
    {
        Add(LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.inventory) + ": " + localizedItemName);
    }

    public void AddNotificationCollectible(string localizedName)
    {
        Add(LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.collectibles) + ": " + localizedName);
    }

    public void AddNotificationTodoList()
    {
        Add(LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.newObjective));
    }

    public void AddNotificationTodoListComplete()
    {
        Add(LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.objectiveCompleted));
    }

    public void AddNotificationBucketListComplete()
    {
        Add(LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.bucketListCompleted));
    }

    private void Add(string message)
    {
        pending.Enqueue(message);
    }

    void Update()
    {
        timeLeft -= Time.unscaledDeltaTime;
        if (timeLeft > 0)
        {
            return;
        }

        // The current one has had its time: show the next, or hide the panel when none is left.
        panel.SetActive(pending.Count > 0);
        if (pending.Count > 0)
        {
            text.text = pending.Dequeue();
            timeLeft = displayTime;
        }
    }
}
