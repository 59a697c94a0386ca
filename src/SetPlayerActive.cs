/*
 * Fungus command that passes the active flag to PlayerController.SetActive and continues. The
 * summary shows the flag as True or False.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Space MC Control", "SetPlayerActive", "Make the main character appearance active or not")]
public class SetPlayerActive : Command
{
    [Tooltip("Set the main chracter can be controlled or not by these mark")]
    [SerializeField] protected bool active = false;

    public override void OnEnter()
    {
        PlayerController.Instance.SetActive(active);


        Continue();
    }

    public override string GetSummary()
    {
        return active.ToString();
    }
}
