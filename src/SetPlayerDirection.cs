/*
 * Fungus command that turns the player left or right through PlayerController.SetDirection,
 * optionally animated, and continues.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Space MC Control", "Set Player Direction", "Facing right or left via sprite renderer")]

public class SetPlayerDirection : Command
{
    public bool isFacingLeft = false;
    public bool animate = false;

    public override void OnEnter ()
    {
        // The command continues at once even when animate is true. Unlike
        // SetPlayerDirectionToObject, there is no wait here.
        PlayerController.Instance.SetDirection(isFacingLeft ? PlayerController.Direction.Left : PlayerController.Direction.Right, animate);
        
        Continue ();
    }

    public override string GetSummary()
    {
        // The summary is "Left" or "right".
        if(isFacingLeft)
        {
            return "Left";
        }
        return "right";
    }
}
