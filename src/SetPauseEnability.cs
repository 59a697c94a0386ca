/*
 * Sets the static PauseMenu.enableToOpen flag to the configured value and continues; the summary
 * reads True or False.
 */
using Fungus;
using com.alvaren.asftu;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[CommandInfo("Space Singleton","SetPauseEnability", "SetPauseEnability")]
public class SetPauseEnability : Command
{
    [SerializeField]
    private bool enable = true;
    
    public override void OnEnter()
    {
        PauseMenu.enableToOpen = enable;
        Continue();
    }
    
    public override string GetSummary()
    {
        return enable.ToString();
    }
}
