/*
 * Plain interactable that only reports a Key trigger type.
 */
namespace com.alvaren.asftu
{
    public class InteractableObject_ShowIcon : InteractableObject
    {
        public override InteractionTriggerType TriggerType => InteractionTriggerType.Key;
    }
}
