// Stand-in for the Unity engine (not rebuilt): UnityEngine.EventSystems — the selected object, pointer and
// select handlers, arrow-key navigation between selectables, and EventTrigger's entries. There is no pointer device: tests and the touch controls call the handlers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move }

    public abstract class AbstractEventData { }
    public class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The event system argument is ignored, and selectedObject only reads
        /// EventSystem.current's selection and cannot be set, unlike Unity, which keeps the given
        /// system and lets selectedObject be assigned.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
        public GameObject selectedObject => EventSystem.current?.currentSelectedGameObject;
    }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current => (EventSystem)Engine.FindObjects(typeof(EventSystem), false).FirstOrDefault();
        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>Selects an object: the old one hears OnDeselect, the new one OnSelect.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            var data = new BaseEventData(this);
            // Handlers here run even when their component is disabled, whereas Unity sends select
            // and deselect events only to active, enabled behaviours.
            if (currentSelectedGameObject != null)
                foreach (var h in currentSelectedGameObject.GetComponents<IDeselectHandler>()) h.OnDeselect(data);
            currentSelectedGameObject = selected;
            if (selected != null)
                foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(data);
        }

        /// <summary>The input module's navigation: an arrow key moves the selection to the nearest selectable that way.</summary>
        void Update()
        {
            if (this != current || currentSelectedGameObject == null) return;
            var from = currentSelectedGameObject.GetComponent<Selectable>();
            // Only a fresh press of an arrow key moves the selection, with no held-key repeat. It
            // goes straight to FindSelectable, with no Move event and none of the navigation-mode
            // checks that Unity's Selectable.OnMove applies.
            var dir = Input.GetKeyDown(KeyCode.LeftArrow) ? Vector3.left : Input.GetKeyDown(KeyCode.RightArrow) ? Vector3.right
                : Input.GetKeyDown(KeyCode.UpArrow) ? Vector3.up : Input.GetKeyDown(KeyCode.DownArrow) ? Vector3.down : Vector3.zero;
            var next = from == null || dir == Vector3.zero ? null : from.FindSelectable(dir);
            if (next != null) SetSelectedGameObject(next.gameObject);
        }
    }

    /// <summary>Runs the callbacks of its entries for each pointer or select event it receives.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, ISelectHandler, IDeselectHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;
        public List<Entry> triggers { get => m_Delegates ?? (m_Delegates = new List<Entry>()); set => m_Delegates = value; }

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var entry in triggers.Where(e => e.eventID == id).ToList()) entry.callback.Invoke(data);
        }

        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);
        public virtual void OnDeselect(BaseEventData eventData) => Execute(EventTriggerType.Deselect, eventData);
    }
}
