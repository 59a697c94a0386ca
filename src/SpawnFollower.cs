/*
 * Shows a follower of the chosen type under the given parent, at a position built from one of
 * three sources, then continues.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;

[CommandInfo("Follower","SpawnFollower","SpawnFollower")]
public class SpawnFollower : Command
{
    [SerializeField] protected FollowerManager.FollowerType type;

    public enum PositionType
    {
        PlayerPos,
        GameObjectTransform,
        CustomPos,
    }

    public PositionType positionType;
    public Transform gameObjectTransform;
    public Vector3 customPosition;

    public Transform parent;

    public override void OnEnter()
    {
        Vector3 position = new Vector3();
        // Only the player-position case marks the position as relative when it is passed to the
        // follower manager.
        bool isRelative = false;

        if(positionType == PositionType.PlayerPos)
        {
            position = PlayerController.Instance.transform.position;
            isRelative = true;
        }

        else if(positionType == PositionType.GameObjectTransform)
        {
            position = gameObjectTransform.position;
        }

        // customPosition is always added: for CustomPos it is the whole position (added to zero),
        // and for the other cases it is an offset; for example, the player at (3, 1, 0) plus (0,
        // 2, 0) gives (3, 3, 0).
        position += customPosition;

        FollowerManager.Instance.ShowFollower(type, parent, position, isRelative);

        Continue();
    }

    /// <summary>
    /// For GameObjectTransform with nothing assigned, the summary ends after "at ".
    /// </summary>
    public override string GetSummary()
    {
        string summary = type.ToString() + " at ";

        if (positionType == PositionType.PlayerPos)
        {
            summary += "Player ";
        }
        else if (positionType == PositionType.GameObjectTransform)
        {
            if (gameObjectTransform != null)
            {
                summary += gameObjectTransform.name + " ";
            }
        }
        else
        {
            summary += customPosition.ToString();
        }

        return summary;
    }
}
