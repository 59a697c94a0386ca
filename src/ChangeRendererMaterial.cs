/*
 * Fungus command that assigns one material to one renderer and continues; its summary returns an
 * error text instead of names when either reference is unset.
 */
using UnityEngine;
using Fungus;

[CommandInfo("SpriteRenderer", 
             "ChangeRendererMaterial", 
             "ChangeRendererMaterial")]
public class ChangeRendererMaterial : Command
{
    public Renderer renderer;
    public Material material;

	public override void OnEnter()
	{
        renderer.material = material;
        Continue();
	}

    public override string GetSummary()
    {
        if(renderer == null || material == null)
        {
            return "Error : no renderer or material";
        }

        return renderer.name + " to " + material.name;
    }
}
