/*
 * Variant of SpawnNavigator that ignores the type field and always shows the Raya navigator,
 * reusing the same position fields. The position is built the same way, base point plus
 * customPosition.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Navigator", "SpawnNavigatorRaya", "SpawnNavigatorRaya")]

public class SpawnNavigatorRaya : SpawnNavigator
{   

    /// <summary>
    /// This replaces the base OnEnter entirely. The last argument to ShowNavigator is always false
    /// here, even for PlayerPos.
    /// </summary>
    public override void OnEnter ()
    {
        Vector3 pos = new Vector3();

        //calculate new transform
        if(positionType==PositionType.PlayerPos)
        {
            pos = PlayerController.Instance.transform.position;
        }
        else if(positionType==PositionType.GameObjectTransform)
        {
            pos = gameObjectTransform.position;
        }

        pos+=customPosition;
        
        NavigatorManager.Instance.ShowNavigator(com.alvaren.asftu.NavigatorManager.NavigatorType.Raya, parent, pos, false);
        Continue ();
    }
   
     public override string GetSummary()
    {
        // The summary omits the navigator type, e.g. "at Player ".
        string result = "at ";
       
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
