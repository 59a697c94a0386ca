/*
 * Each frame, chooses which touching interactables get their player-collision update, then runs
 * the interact-key check on the current target. Callers add candidates. Update prunes those no
 * longer touching the player and sorts the rest by Priority, then by z. The top entry and any
 * TriggerOnOverlap entries are updated, and the list is replaced with an empty one, so candidates
 * must be re-added before the next Update. toInteract is set by setInteract and cleared, hiding
 * the balloon, on a frame that ends with no candidates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.alvaren.asftu
{
    public class CharacterInteract : MonoBehaviour
    {
        public List<InteractableObject> availableInteractable = new List<InteractableObject>();
        private InteractableObject toInteract;
        public InteractableObject ToInteract
        {
            get
            {
                return toInteract;
            }
        }
        public bool isInteracting = false;

        public void Update()
        {
            // Iterates backward so RemoveAt does not skip the entry that shifts into the removed
            // slot.
            for (int i = availableInteractable.Count - 1; i >= 0; i--)
            {
                if (!availableInteractable[i].IsCollideWithPlayer)
                {
                    availableInteractable.RemoveAt(i);
                }
            }

            if (availableInteractable.Count > 0)
            {
                // Ordering is highest Priority first; equal priorities go lowest z first; nulls
                // last. Example: priorities 2 and 5 put 5 first; equal priorities at z 3 and -1
                // put -1 first.
                availableInteractable.Sort(SortAvailableInteractableBasedOnZ);
                if (availableInteractable[0] != null)
                {
                    availableInteractable[0].UpdateCollideWithPlayer();
                }

                // Entries after the top one are updated only if they trigger on overlap.
                for (int i = 1; i < availableInteractable.Count; i++)
                {
                    if (availableInteractable[i].TriggerOnOverlap)
                    {
                        availableInteractable[i].UpdateCollideWithPlayer();
                    }
                }

                // Collision-type entries are dropped right after their update, so each addition
                // yields a single update.
                for (int i = availableInteractable.Count - 1; i >= 0; i--)
                {
                    if (availableInteractable[i].TriggerType == InteractableObject.InteractionTriggerType.Collission)
                    {
                        availableInteractable.RemoveAt(i);
                    }
                }
            }

            // toInteract is cleared only when the list is empty here, either because nothing was
            // added or because every entry was pruned or Collision-type.
            if (availableInteractable.Count == 0)
            {
                if (toInteract != null)
                {
                    clearInteract();
                }
            } 
            else
            {
                // Any remaining entries are discarded too, so each frame starts from callers'
                // fresh additions.
                availableInteractable = new List<InteractableObject>();
            }

            // The interact key is ignored while the debug panel is open.
            if (!DebugPanel.Instance.Active)
            {
                CheckInteractButton();
            }
        }

        public void AddAvailableInteractable(InteractableObject interactable)
        {
            if (!availableInteractable.Contains(interactable))
            {
                availableInteractable.Add(interactable);
            }
        }

        public void RemoveAvailableInteractable(InteractableObject interactable)
        {
            if (availableInteractable.Contains(interactable))
            {
                availableInteractable.Remove(interactable);
            }
        }

        /// <summary>
        /// Returns negative when object1 should come first; Priority is compared in reverse to get
        /// descending order.
        /// </summary>
        private int SortAvailableInteractableBasedOnZ(InteractableObject object1, InteractableObject object2)
        {
            if(object1 == null)
            {
                return 1;
            }
            if(object2 == null)
            {
                return -1;
            }

            if(object2.Priority == object1.Priority)
            {
                return object1.transform.position.z.CompareTo(object2.transform.position.z);
            }
            return object2.Priority.CompareTo(object1.Priority);
        }

        public void CheckInteractButton()
        {
            // The key is checked only when unpaused, controllable, ready to interact and a target
            // exists.
            if (!AsftuMainManager.NeedToPauseGame && PlayerController.Instance.isControllable && PlayerController.Instance.IsReadyToInteract 
                && toInteract != null)
            {
                toInteract.CheckKeyInteract();
            }
        }

        public void clearInteract()
        {
            toInteract = null;
            HideIcon();
        }

        public void HideIcon()
        {
            InteractionBalloon.Instance.Hide();
        }

        public void setInteract(InteractableObject theObject)
        {
            toInteract = theObject;
        }

        public void SetInteracting(bool isInteracting)
        {
            this.isInteracting = isInteracting;
        }
    }
}
