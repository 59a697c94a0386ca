/*
 * Fungus command that shows a navigator of the chosen type at a computed position, under an
 * optional parent. The base point is the player's position, a scene object's position, or the
 * origin for CustomPos. customPosition is always added to it as an offset. Only the player case
 * passes true as the last ShowNavigator argument.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Navigator", "SpawnNavigator", "Spawn Navigator")]

public class SpawnNavigator : Command
{
    [SerializeField] protected NavigatorManager.NavigatorType type;
    public enum PositionType { PlayerPos, GameObjectTransform, CustomPos };
    public PositionType positionType = PositionType.PlayerPos;        
    public Transform gameObjectTransform;
    public Vector3 customPosition;
    public Transform parent;

    public override void OnEnter ()
    {
        NavigatorManager nav = NavigatorManager.Instance ;

        // The base starts at the origin, so for CustomPos the offset becomes the absolute spawn
        // position.
        Vector3 pos = new Vector3();
        bool posIsPlayer = false;

        //calculate new transform
        if(positionType==PositionType.PlayerPos)
        {
            pos = PlayerController.Instance.transform.position;
            posIsPlayer = true;
        }
        else if(positionType==PositionType.GameObjectTransform)
        {
            pos = gameObjectTransform.position;
        }

        // With the player at (3,1,0) and customPosition (0,2,0), the navigator spawns at (3,3,0).
        pos+=customPosition;
        
        nav.ShowNavigator(type, parent, pos, posIsPlayer);
        Continue ();
    }
   
     public override string GetSummary()
    {
        // The summary reads like "<type> at Player ". The offset appears in it only for CustomPos.
        string result = type.ToString();

        result += " at ";
        //calculate new transform
        if(positionType==PositionType.PlayerPos)
        {
            result +="Player ";
        }
        else if(positionType==PositionType.GameObjectTransform)
        {
            if (gameObjectTransform != null)
            {
                result += gameObjectTransform.name + " ";
            }
        }
        else
        {
            result += customPosition.ToString();
        }
        
        return result;
    }
}
