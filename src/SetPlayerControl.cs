/*
 * Fungus command that passes IsControllable to AsftuMainManager.SetPlayerControl and continues.
 * The summary is that flag as text.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Space MC Control", "SetPlayerControl", "Make Main Character can be controlled or not")]
public class SetPlayerControl : Command
{
    [Tooltip("Set the main chracter can be controlled or not by these mark")]
    [SerializeField] protected bool  IsControllable;

    public override void OnEnter()
    {
        AsftuMainManager.SetPlayerControl(IsControllable);
        Continue();
    }

    public override string GetSummary()
    {
        return IsControllable.ToString();
    }
}
