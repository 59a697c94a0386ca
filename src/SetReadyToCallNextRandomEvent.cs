/*
 * Tells a SceneRandomEventManager it may call its next random event, either with the manager's own
 * wait or with a random wait between minWaitTimer and maxWaitTimer.
 */
using Fungus;
using com.alvaren.asftu;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[CommandInfo("Space Singleton","SetReadyToCallNextRandomEvent", "SetReadyToCallNextRandomEvent")]
public class SetReadyToCallNextRandomEvent : Command
{
    public SceneRandomEventManager randomEventManager;
    
    public bool overrideWaitTimer;
    public float minWaitTimer;
    public float maxWaitTimer;
    
    public override void OnEnter()
    {
        if(randomEventManager == null)
        {
            // Falls back to the manager on this command's GameObject and keeps it in the field for
            // later runs.
            randomEventManager = GetComponent<SceneRandomEventManager>();
        }

        if (overrideWaitTimer)
        {
            // Unity's float Random.Range includes both ends; for example, min 2 and max 5 give a
            // wait from 2 to 5.
            randomEventManager.SetReadyToCallRandomEvent(Random.Range(minWaitTimer,maxWaitTimer));
        }
        else
        {
            randomEventManager.SetReadyToCallRandomEvent();    
        }
        
        Continue();
    }
    
    public override string GetSummary()
    {
        string summary = "";
        if (overrideWaitTimer)
        {
            summary+=$"Min:{minWaitTimer} Max:{maxWaitTimer}";
        }
        
        return summary;
    }
}
