/*
 * Asks the follower manager singleton to remove its follower, passing the serialized
 * setCurrentFollowerNull flag, then continues.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Follower", "RemoveFollower", "RemoveFollower")]
public class RemoveFollower : Command
{
    [SerializeField] public bool setCurrentFollowerNull = false;
    public override void OnEnter()
    {
        FollowerManager.Instance.RemoveFollower(setCurrentFollowerNull);
        Continue();
    }
}
