/*
 * Fungus command that calls AsftuMainManager.ResetGame and then continues the block.
 */
using UnityEngine;
using Fungus;


[CommandInfo("Space Singleton", "ResetGame", "ResetGame")]

public class ResetGame : Command
{
    public override void OnEnter ()
    {
        AsftuMainManager.ResetGame();
        Continue ();
    }
}
