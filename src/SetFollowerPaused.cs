/*
 * Pauses or unpauses the follower manager's current follower according to the serialized flag,
 * then continues; the summary shows the flag.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Follower", "SetFollowerPaused", "SetFollowerPaused")]
public class SetFollowerPaused : Command
{
    [SerializeField] public bool paused = true;
    public override void OnEnter()
    {
        FollowerManager.Instance.CurrentFollower.SetPause(paused);
        Continue();
    }

    public override string GetSummary()
    {
        return paused.ToString();
    }
}
