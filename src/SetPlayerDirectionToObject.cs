/*
 * Fungus command that turns the player toward a transform. When animate is set, it holds the block
 * for a fixed 0.2 seconds before continuing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Space MC Control", "SetPlayerDirectionToObject", "SetPlayerDirectionToObject")]

public class SetPlayerDirectionToObject : Command
{
    public Transform objectTransform;
    public bool animate;

    public override void OnEnter ()
    {
         PlayerController.Instance.SetDirection(objectTransform.transform, animate);

        // Without animation there is no wait, and the block continues immediately.
        if (animate)
        {
            StartCoroutine(WaitWalkTurn());
        }
        else
        {
            Continue();
        }
    }

    IEnumerator WaitWalkTurn()
    {
        // This is a fixed delay, independent of how long the turn itself takes.
        yield return new WaitForSeconds(0.2f);
        Continue();
    }

    public override string GetSummary()
    {
        if ( objectTransform !=null)
        {
            return objectTransform.name;
        }
        return "";
    }
}
