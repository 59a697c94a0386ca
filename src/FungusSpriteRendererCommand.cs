/*
 * Fungus commands that change a SpriteRenderer, either swapping its sprite or setting its flip
 * flags to fixed values or so it faces a target. Each applies its change in OnEnter and then calls
 * Continue, so the flowchart moves on at once, and GetSummary builds the label shown in the
 * editor. The follower variants look up the current follower's renderer through FollowerManager
 * each time they run, and the facing variants compare only x positions.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Sprite Renderer", "Change Sprite", "Change sprite renderer sprite")]
public class ChangeSprite : Command
{
    public SpriteRenderer sr;
    public SpriteData spriteData;

    public override void OnEnter()
    {
        // The sprite comes from the SpriteData's Value at the moment the command runs.
        sr.sprite = spriteData.Value;

        Continue();
    }

    public override string GetSummary()
    {
        if (sr != null)
        {
            if(spriteData.Value != null)
            {
                return sr.name + " replaced into " + spriteData.Value + "";
            }
            else
            {
                return sr.name + " replaced into ??";
            }
        }
        else
            return "no object to replace";
    }
}

[CommandInfo("Sprite Renderer", "ChangeSpriteFromVariable", "Change sprite renderer sprite")]
public class ChangeSpriteFromVariable : Command
{
    public SpriteRenderer spritRenderer;
    public SpriteData sprite;

    public override void OnEnter()
    {
        spritRenderer.sprite = sprite.Value;

        Continue();
    }

    public override string GetSummary()
    {
        if (spritRenderer)
        {
            return spritRenderer.name + " replaced into " + sprite;
        }
        else
            return "no object to replace";
    }
}

[CommandInfo("Sprite Renderer", "SetFollowerDirection", "Facing right or left via sprite renderer")]
public class SetFollowerDirection : Command
{
    public bool FlipX;
    public bool FlipY;

    public override void OnEnter()
    {
        // The follower is looked up on each run, so the command acts on whichever follower is
        // current then.
        SpriteRenderer followerSprite = FollowerManager.Instance.CurrentFollower.SpriteRenderer;

        followerSprite.flipX = FlipX;
        followerSprite.flipY = FlipY;

        Continue();
    }

    public override string GetSummary()
    {
        string res = "follower";
        if(FlipX)
        {
            res += " Flipped X ";
        }

        if (FlipY)
        {
            res += " Flipped Y";
        }
        return res;
    }
}

[CommandInfo("Sprite Renderer", "SetFollowerDirectionToObject", "Facing right or left via sprite renderer")]
public class SetFollowerDirectionToObject : Command
{
    public enum TargetType { sceneObject, player}

    public TargetType targetType;
    public Transform objectTransform;

    public override void OnEnter()
    {
        SpriteRenderer followerSprite = FollowerManager.Instance.CurrentFollower.SpriteRenderer;

        if(targetType == TargetType.sceneObject)
        {
            // flipX is true only when the target is strictly left of the follower, e.g. target x 2
            // and follower x 5 give true, while equal x values give false.
            followerSprite.flipX = objectTransform.transform.position.x < followerSprite.transform.position.x;
        }
        else
        {
            // Player mode ignores objectTransform and uses the player's position instead.
            followerSprite.flipX = PlayerController.Instance.transform.position.x < followerSprite.transform.position.x;
        }

        Continue();
    }

    public override string GetSummary()
    {
        string res = "Follower";

        if (targetType == TargetType.sceneObject)
        {
            // In scene-object mode with no transform assigned, the summary is just "Follower".
            if(objectTransform != null)
                res += " to " + objectTransform.name;
        }
        else
        {
            res += " to Player";
        }

        return res;
    }
}

[CommandInfo("Sprite Renderer", "Set Object direction", "Facing right or left via sprite renderer")]
public class SetObjectDirection : Command
{
    public SpriteRenderer sr;
    public bool FlipX;
    public bool FlipY;

    public override void OnEnter()
    {
        // Both flags are written every run, so an unticked flag clears any flip set earlier.
        sr.flipX = FlipX;
        sr.flipY = FlipY;

        Continue();
    }

    public override string GetSummary()
    {
        string res = "";
        if (sr)
        {
            res += sr.name;
            if (FlipX)
            {
                res += " Flipped X ";
            }

            if (FlipY)
            {
                res += " Flipped Y";
            }
        }
        else
            res += "No Sprite Renderer";
        return res;
    }
}

[CommandInfo("Sprite Renderer", "SetObjectDirectionToObject", "SetObjectDirectionToObject")]
public class SetObjectDirectionToObject : Command
{
    public SpriteRenderer sr;
    public enum TargetObjectType { Object, Player }
    public TargetObjectType targetObjectType;

    /// <summary>
    /// Used only when targetObjectType is Object; Player mode reads the player's transform instead.
    /// </summary>
    [SerializeField] private Transform targetObject;

    public override void OnEnter()
    {
        Transform targetingObject;

        if (targetObjectType == TargetObjectType.Object)
        {
            targetingObject = targetObject;
        }
        else
        {
            targetingObject = PlayerController.Instance.transform;
        }

        // Same rule as the follower version: flipX is true when the target's x is less than the
        // renderer's x.
        sr.flipX = targetingObject.position.x < sr.transform.position.x;

        Continue();
    }

    public override string GetSummary()
    {
        string res = "";
        // A missing target only counts in Object mode, since Player mode never reads targetObject.
        bool isTargetNull = (targetObjectType == TargetObjectType.Object && targetObject == null);

        if (sr && !isTargetNull)
        {
            res = sr.name + " to ";
            if (targetObjectType == TargetObjectType.Object)
            {
                res += targetObject.name;

            }
            else
            {
                res += "Player";
            }
        }
        else
        {
            // Shown when the renderer is missing or Object mode has no target.
            res = "Error :";
        }
        return res;
    }
}
