/*
 * Fungus command that enables or disables the player's left and right movement separately and
 * continues. Both flags default to true, and the summary reads like "Left : True Right : False".
 */
using UnityEngine;
using Fungus;
using NodeEditorFramework;
using com.alvaren.asftu;

[CommandInfo("Space MC Control", "SetPlayerMoveLeftRightEnability", "SetPlayerMoveLeftRightEnability")]

public class SetPlayerMoveLeftRightEnability : Command
{
    [SerializeField] bool left = true;
    [SerializeField] bool right = true;

    public override void OnEnter ()
    {
        PlayerController.Instance.SetEnableMoveLeftRight(left, right);
        Continue ();
    }

    public override string GetSummary ()
    {
        return string.Format("Left : {0} Right : {1}", left, right);
    }
}
