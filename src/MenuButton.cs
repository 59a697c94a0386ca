/*
 * EventTrigger that counts a press followed by a release, without leaving the object in between,
 * as a click that invokes clickEvent. It exposes empty hooks that subclasses override for visual
 * feedback. While clickable is false, pointer events are ignored entirely, including the base
 * triggers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuButton : EventTrigger
{
    public TriggerEvent clickEvent = new TriggerEvent();
    protected bool clicked = false;
    public bool clickable = true;

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (clickable)
        {
            base.OnPointerDown(eventData);
            clicked = true;

            OnPointerDownOverride();
        }
    }

    protected virtual void OnPointerDownOverride() { }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (clickable)
        {
            base.OnPointerExit(eventData);
            // Leaving the object cancels the pending click, so a later pointer-up does not fire
            // clickEvent.
            clicked = false;

            OnPointerExitOverride();
        }
    }

    protected virtual void OnPointerExitOverride() { }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (clickable)
        {
            base.OnPointerUp(eventData);

            // Fires only if pointer-down was received here and no exit came in between.
            if (clicked)
            {
                clickEvent.Invoke(eventData);
            }
            clicked = false;

            OnPointerUpOverride();
        }
    }

    protected virtual void OnPointerUpOverride() { }
}
