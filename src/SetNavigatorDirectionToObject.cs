/*
 * Fungus command that turns the current navigator's sprite toward either a scene object or the
 * player by setting flipX from their x positions, then continues.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Navigator", "SetNavigatorDirectionToObject", "SetNavigatorDirectionToObject")]

public class SetNavigatorDirectionToObject : Command
{
    public enum TargetType { sceneObject, player };

    public TargetType targetType = TargetType.sceneObject;
    public Transform objectTransform;

    public override void OnEnter ()
    {
        SpriteRenderer sr = NavigatorManager.Instance.CurrentNavigator.Sr;

        //set navigator to face object
        if(targetType==TargetType.sceneObject)
        {
            // flipX is true when the object is left of the navigator. An object at x 1 and a
            // navigator at x 4 give true, and equal x gives false.
            sr.flipX = objectTransform.transform.position.x < sr.transform.position.x;
        }
        else
        {
            PlayerController player = PlayerController.Instance;
            // The same rule applies with the player's x in place of the object's.
            sr.flipX = (player.transform.position.x < sr.transform.position.x);
        }
        
        Continue ();
    }

    public override string GetSummary()
    {            
        string result ="Navigator" ;

        // A scene object target without a transform leaves the label as just "Navigator".
        if(targetType==TargetType.sceneObject)
        {

            if (objectTransform != null)
            {
                result += " to " + objectTransform.name;
            }
        }
        else
        {

            result += " to Player";
        }

        return result;
    }
}
