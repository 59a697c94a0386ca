/*
 * Fungus command that passes a material to PlayerController.SetMaterial and continues. The summary
 * shows the material's name, or nothing when none is set.
 */
using UnityEngine;
using Fungus;
using NodeEditorFramework;
using com.alvaren.asftu;

[CommandInfo("Space MC Control", "SetPlayerMaterial", "SetPlayerMaterial")]

public class SetPlayerMaterial : Command
{
    [SerializeField] protected Material material;

    public override void OnEnter ()
    {
        PlayerController.Instance.SetMaterial(material);
        Continue ();
    }

    public override string GetSummary ()
    {
        if (material != null)
        {
            return material.name;
        }
        return "";
    }
}
