/*
 * Adds a callback for one EventTrigger event type, reusing the object's EventTrigger or adding one
 * if it is missing. The GameObject overload hands off to the trigger overload, which appends a
 * fresh Entry on each call, so registering the same callback twice adds two entries and it runs
 * twice.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static class EventTriggerUtility {
    /// <summary>
    /// 创建EventTrigger
    /// </summary>
    public static EventTrigger AddEventTrigger(
        GameObject gameObject,
        EventTriggerType triggerType,
        UnityAction<BaseEventData> action
        ) {
        EventTrigger trigger = gameObject.GetComponent<EventTrigger>();
        if(null == trigger) {
            trigger = gameObject.AddComponent<EventTrigger>();
        }
        return AddEventTrigger(trigger, triggerType, action);
    }
    public static EventTrigger AddEventTrigger(
        EventTrigger trigger,
        EventTriggerType triggerType,
        UnityAction<BaseEventData> action
        ) {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = triggerType;
        entry.callback.AddListener(action);
        trigger.triggers.Add(entry);
        return trigger;
    }
}
