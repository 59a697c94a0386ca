/*
 * Fungus commands that move transforms. They set a position per axis, either absolutely or as an
 * offset, snap an object onto the current follower, shake a transform with DOTween using custom or
 * preset values, and kill its tweens. The tween classes derive from base classes that hold the
 * position, duration, speed, ease, axis and wait fields; here they only say which transform moves
 * and how the summary reads. The canvas variant also converts the target into the canvas's space.
 * Follower and navigator targets are looked up through their managers each time ObjectToMove is
 * read.
 */
using UnityEngine;
using DG.Tweening;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Transform", "SetObjectPosition", "SetObjectPosition")]
public class SetObjectPosition : Command
{
    public Transform targetObject;

    /// <summary>
    /// Only flagged axes take values from pos; unflagged axes keep their current value.
    /// </summary>
    public bool targetX, targetY, targetZ;
    public Vector3 pos;

    public bool isLocal;
    public bool isRelative;

    public override void OnEnter()
    {
        //getting current position
        Vector3 newPos;
        // The position is read in the same space (local or world) that it is written back in
        // below.
        if (isLocal)
        {
            newPos = targetObject.localPosition;
        }
        else
        {
            newPos = targetObject.position;
        }

        //changing postion
        if (isRelative)
        {
            if (targetX)
            {
                newPos.x += pos.x;
            }
            if (targetY)
            {
                newPos.y += pos.y;
            }
            if (targetZ)
            {
                newPos.z += pos.z;
            }
        }
        else
        {
            if (targetX)
            {
                newPos.x = pos.x;
            }
            if (targetY)
            {
                newPos.y = pos.y;
            }
            if (targetZ)
            {
                newPos.z = pos.z;
            }
        }

        //setting position
        if (isLocal)
        {
            targetObject.localPosition = newPos;
        }
        else
        {
            targetObject.position = newPos;
        }

        Continue();
    }

    public override string GetSummary()
    {
        string summary = "";

        if (targetObject)
        {
            summary += targetObject.name;
        }
        
        // The summary always shows pos but does not say whether the move is relative or which axes
        // apply.
        summary += " move to " + pos.ToString();

        return summary;
    }
}

[CommandInfo("Transform", "SetObjectPositionToFollower", "SetObjectPositionToFollower")]
public class SetObjectPositionToFollower : Command
{
    public Transform targetObject;

    public override void OnEnter()
    {
        CharacterFollower follower = FollowerManager.Instance.CurrentFollower;

        // This copies the follower's world position, z included.
        targetObject.transform.position = follower.transform.position;

        SpriteRenderer sr = targetObject.GetComponent<SpriteRenderer>();
        // Objects without a SpriteRenderer are moved but not flipped.
        if (sr != null)
        {
            sr.flipX = follower.SpriteRenderer.flipX;
        }
        Continue();
    }

    public override string GetSummary()
    {
        string summary = "";

        if (targetObject)
        {
            summary += targetObject.name;
            summary += " move to follower";
        }

        return summary;
    }
}


[CommandInfo("Transform", "ShakeObject", "ShakeObject")]
public class ShakeObject : Command
{
    public enum Value { Preset, Custom}

    public Transform objectToMove;
    public Value value;

    public float duration = 0.5f;
    public float strength = 1;
    public int vibrato = 10;
    public bool x = true;
    public bool y = true;
    
    public ShakeObjectPreset preset;
    public bool overrideDuration;

    public bool fadeOut;

    public override void OnEnter()
    {
        // Running tweens on this transform are completed before they are killed, so the new shake
        // starts from where they would end.
        objectToMove.DOKill(true);

        float finalDuration;
        // Strength starts at zero, so a disabled axis gets no shake and z never shakes.
        Vector3 finalStrength = new Vector3();
        int finalVibration;

        if(value == Value.Custom)
        {
            finalDuration = duration;

            if(x)
                finalStrength.x = strength; 
            if(y)
                finalStrength.y = strength;

            finalVibration = vibrato;
        }
        else
        {
            // In preset mode, overrideDuration lets this command's duration replace the preset's,
            // while strength and vibrato still come from the preset.
            finalDuration = overrideDuration ? duration : preset.duration;

            if(preset.x)
                finalStrength.x = preset.strength;
            if(preset.y)
                finalStrength.y = preset.strength;

            finalVibration = preset.vibrato;
        }

        // The arguments after vibrato are randomness 90, no snapping, and fadeOut.
        objectToMove.DOShakePosition(finalDuration, finalStrength, finalVibration, 90, false, fadeOut);

        // Continue runs straight away, so the flowchart does not wait for the shake to end.
        Continue();
    }

    public override string GetSummary()
    {
        if (objectToMove != null)
        {
            if(value == Value.Custom)
            {
                return $"Dur :{duration}" + $" Str :{strength}" + $" Vib :{vibrato}" + (fadeOut ? " Fadeout" : "");
            }
            else if (preset != null)
            {
                // The summary shows the preset's asset name plus any overridden duration.
                return preset.name + (overrideDuration ? $" Dur :{duration}" : "") + (fadeOut ? " Fadeout" : "");
            }
            else
                return "error : no preset";
            
        }
        else
            return "error : no object";
    }
}

/// <summary>
/// An asset holding reusable shake settings that ShakeObject reads in preset mode; CreateAssetMenu
/// lets it be created from Unity's Assets menu.
/// </summary>
[CreateAssetMenu]
public class ShakeObjectPreset : ScriptableObject
{
    public float duration = 0.5f;
    public float strength = 1;
    public int vibrato = 10;
    public float randomness = 90;
    public bool x = true;
    public bool y = true;
}

[CommandInfo("Transform", "StopTweenObject", "StopTweenObject")]
public class StopTweenObject : Command
{
    public Transform objectToMove;

    public override void OnEnter()
    {
        // This kills tweens whose target is this transform; they are not completed first.
        DOTween.Kill(objectToMove);

        Continue();
    }

    public override string GetSummary()
    {
        string result = "";

        if (objectToMove)
        {
            result += objectToMove.name;
        }
        return result;
    }
}

[CommandInfo("Transform", "TweenCanvasObjectPositionByDuration", "TweenCanvasObjectPositionByDuration")]
public class TweenCanvasObjectPositionByDuration : TweenObjectPositionByDurationBase
{
    [SerializeField]
    protected RectTransform objectToMove;
    public override Transform ObjectToMove { get { return objectToMove; } }

    public override void OnEnter()
    {
        // The base class computes the world target; it then goes to screen space through the main
        // camera and, for a ScreenSpaceCamera canvas, back into world space through the canvas
        // camera. For other render modes the screen coordinates are used as they are.
        Vector3 calculatedNewPosition = CalculateNewPosition();

        calculatedNewPosition = Camera.main.WorldToScreenPoint(calculatedNewPosition);
        // Element 0 is the nearest Canvas, searching from this object upward and including
        // inactive ones.
        Canvas canvasUI = objectToMove.GetComponentsInParent<Canvas>(true)[0];
        if (canvasUI.renderMode == RenderMode.ScreenSpaceCamera)
        {
            calculatedNewPosition = canvasUI.worldCamera.ScreenToWorldPoint(calculatedNewPosition);
        }

        // Axes that are not targeted keep the object's current world position instead of the
        // converted value.
        Vector3 oriPos = objectToMove.transform.position;
        if (!targetX)
        {
            calculatedNewPosition.x = oriPos.x;
        }
        if (!targetY)
        {
            calculatedNewPosition.y = oriPos.y;
        }
        if (!targetZ)
        {
            calculatedNewPosition.z = oriPos.z;
        }

        StartTween(calculatedNewPosition, duration, ease);
    }
}


[CommandInfo("Transform", "TweenFollowerPositionByDuration", "TweenFollowerPositionByDuration")]
public class TweenFollowerPositionByDuration : TweenObjectPositionByDurationBase
{
    public override Transform ObjectToMove
    {
        // This is read when accessed, so it moves whichever follower is current then.
        get { return FollowerManager.Instance.CurrentFollower.transform; }
    }

    public override string GetSummary()
    {
        string summary = "";
        summary += "follower" + " move to " + position.ToString();
        summary += " for " + duration.ToString() + " and ";

        if (waitForCompletion)
            summary += "wait for completion";
        else
            summary += "doesn't wait";

        return summary;
    }
}

[CommandInfo("Transform", "TweenFollowerPositionBySpeed", "TweenFollowerPositionBySpeed")]
public class TweenFollowerPositionBySpeed : TweenObjectPositionBySpeedBase
{
    public override Transform ObjectToMove
    {
        get { return FollowerManager.Instance.CurrentFollower.transform; }
    }

    public override string GetSummary()
    {
        string summary = "";
        // Axis letters go first with no separator, e.g. X and Y give "XYfollower move to ...".
        if (targetX)
        {
            summary += "X";
        }
        if (targetY)
        {
            summary += "Y";
        }
        if (targetZ)
        {
            summary += "Z";
        }

        summary += "follower" + " move to " + position.ToString();
        summary += " by " + speed.ToString() + " and ";

        if (waitForCompletion)
            summary += "wait for completion";
        else
            summary += "doesn't wait";

        return summary;
    }
}

[CommandInfo("Transform", "TweenNavigatorPositionByDuration", "TweenNavigatorPositionByDuration")]
public class TweenNavigatorPositionByDuration : TweenObjectPositionByDurationBase
{
    public override Transform ObjectToMove
    {
        get { return NavigatorManager.Instance.CurrentNavigator.transform; }
    }

    public override string GetSummary()
    {
        string summary = "";
        summary += "Navigator" + " move to " + position.ToString();
        summary += " for " + duration.ToString() + " and ";

        if (waitForCompletion)
            summary += "wait for completion";
        else
            summary += "doesn't wait";

        return summary;
    }
}

[CommandInfo("Transform", "TweenNavigatorPositionBySpeed", "TweenNavigatorPositionBySpeed")]
public class TweenNavigatorPositionBySpeed : TweenObjectPositionBySpeedBase
{
    public override Transform ObjectToMove
    {
        get { return NavigatorManager.Instance.CurrentNavigator.transform; }
    }

    public override string GetSummary()
    {
        string summary = "";
        if (targetX)
        {
            summary += "X";
        }
        if (targetY)
        {
            summary += "Y";
        }
        if (targetZ)
        {
            summary += "Z";
        }

        // Unlike the follower version, no name comes before " move to ", so the text starts right
        // after any axis letters.
        summary += " move to " + position.ToString();
        summary += " by " + speed.ToString() + " and ";

        if (waitForCompletion)
            summary += "wait for completion";
        else
            summary += "doesn't wait";

        return summary;
    }
}
