/*
 * Broadcasts the inherited fungusMessage to Fungus flowcharts when interacted, with the trigger
 * type set per instance in the inspector.
 */
using com.alvaren.asftu;
using Fungus;

namespace com.alvaren.asftu
{
    public class InteractableObject_FungusMessage: InteractableObject
    {

        public InteractionTriggerType type;
        public override InteractionTriggerType TriggerType => type;

        public override void Interact()
        {
            Flowchart.BroadcastFungusMessage(fungusMessage);
        }

    }
}
