/*
 * Fungus command that applies one alpha value to the player's main sprite renderer and to every
 * active SpriteRenderer in its hierarchy, then continues.
 */
using UnityEngine;
using Fungus;
using NodeEditorFramework;
using com.alvaren.asftu;

[CommandInfo("Space MC Control", "SetPlayerOpacity", "Make the main character opacity")]

public class SetPlayerOpacity : Command
{
    [SerializeField] protected float opacity;

    public override void OnEnter ()
    {
        PlayerController player = PlayerController.Instance;

        player.sr.SetAlpha(opacity);
        // GetComponentsInChildren also returns renderers on the player's own GameObject, so those
        // get the alpha again. Inactive children are skipped.
        SpriteRenderer[] sprites = player.GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer sp in sprites)
        { 
            sp.SetAlpha(opacity);
        }

        Continue ();
    }

    public override string GetSummary ()
    {
        return opacity.ToString();
    }
}
