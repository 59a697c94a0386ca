/*
 * Fungus command that walks the player to an interactable object and holds the block until the
 * move reports back. OnEnter gives the player's automated controller FinishMoving as its
 * completion callback. Continue is called only there, so the block waits for that callback.
 */
using UnityEngine;
using Fungus;

[CommandInfo("Space MC Control", "MovePlayerToInteract", "MovePlayerToInteract")]
public class MovePlayerToInteract : Command
{
	[SerializeField] protected com.alvaren.asftu.InteractableObject interactableObjet;
    [SerializeField] bool flipObjectToPlayer = true;
  
    public override void OnEnter()
	{
        com.alvaren.asftu.PlayerController.Instance.automatedController.MovePlayerToInteractTo(interactableObjet, true, FinishMoving);
    }

    void FinishMoving()
    {
        if (flipObjectToPlayer && interactableObjet.canBeFlipped)
        {
            // The object's sprite is flipped when the player ends up left of it, judged on x only,
            // and only if the object allows flipping.
            interactableObjet.spriteRenderer.flipX = com.alvaren.asftu.PlayerController.Instance.transform.position.x < interactableObjet.transform.position.x;
        }

        Continue();
    }

    public override string GetSummary()
	{
		if (interactableObjet != null)
		{
			return interactableObjet.name;
		}

		return "";
	}

}
