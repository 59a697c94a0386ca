/*
 * Starts the assigned falling-debris minigame, adds the block running this command to its pattern
 * blocks, then continues.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Minigame/FallingObject", "StartMinigameFallingDebrisWithPatternFromThisBlock", "StartMinigameFallingDebrisWithPatternFromThisBlock")]
public class StartMinigameFallingDebrisWithPatternFromThisBlock : Command
{
    public MinigameFallingDebris minigame;
    public override void OnEnter()
    {
        minigame.StartMinigame();
        minigame.patternBlocks.Add(ParentBlock);
        Continue();
    }
}
