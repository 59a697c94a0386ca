using System.Collections.Generic;
using UnityEngine;

namespace com.alvaren.asftu
{
    /// <summary>
    /// Script to Open interaction menu. Use this if you want certain InteractableObject to open interaction menu when it is interacted by player
    /// </summary>
    public class InteractableObject_OpenInteractionMenu : InteractableObject
    {
        /// <summary>
        /// List of interaction option in type
        /// </summary>
        public List<InteractionOptionType> interactionOptionList = new List<InteractionOptionType>() { InteractionOptionType.Interact };

        /// <summary>
        /// Change NPC's hitbox it to it's initial hitbox size. Basicly can not be changed and ready to use for stationary NPCs
        /// </summary>
        [ContextMenu("SetToDefaultNPCHitbox")]
        private void SetToDefaultNPCHitbox()
        {
            BoxCollider2D boxCollider2D = GetComponent<BoxCollider2D>();
            Vector2 size = boxCollider2D.size;
            size.x = 0.5f;
            boxCollider2D.size = size;
            interactPosition.x = 0.5f;
        }

        public override InteractionTriggerType TriggerType => InteractionTriggerType.Key;

        public override void Interact()
        {
            // Passes this object as the menu owner, along with the option list from the inspector;
            // defaults to a single Interact option.
            PlayerController.Instance.OpenInteractionMenu(this, interactionOptionList, true, Vector2.zero, true);
        }
    }
}
