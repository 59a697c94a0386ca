/*
 * Keeps the InteractableObject on the same GameObject disabled from Awake on, enables it while any
 * collider in targetColliderList stays inside this object's trigger, and disables it again when
 * such a collider exits. Disabling it runs its OnDisable, which clears its overlap flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.alvaren.asftu
{
    // Activates this component when player collide with target
    public class InteractableObjectControlFromCollision : MonoBehaviour
    {
        public List<Collider2D> targetColliderList;

        private InteractableObject interactableObject;

        private void Awake()
        {
            // Requires an InteractableObject on this GameObject; without one the next line throws.
            interactableObject = GetComponent<InteractableObject>();
            interactableObject.enabled = false;
        }

        private void OnTriggerStay2D(Collider2D col)
        {
            if (targetColliderList.Contains(col))
            {
                interactableObject.enabled = true;
            }
        }

        private void OnTriggerExit2D(Collider2D col)
        {
            if (targetColliderList.Contains(col))
            {
                interactableObject.enabled = false;
            }
        }
    }
}
