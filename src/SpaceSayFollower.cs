/*
 * Dialogue command for a follower: FollowerManager supplies the follower of the chosen type, whose
 * transform, animator and AsftuCharacter name feed StartSay. The start and end animation names
 * come from integer indexes into the state enum type that FollowerManager.GetAnimationState
 * returns for that follower type. ConvertFrom is empty, so spreadsheet rows change nothing.
 */
using System;
using com.alvaren.asftu;
using I2.Loc;
using Fungus;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[CommandInfo("Space Narrative", "Space Say Follower", "ASFTU Say Follower")]
public class SpaceSayFollower : BaseSpaceSay, SpreadsheetFungusCommandConverter
{
    public FollowerManager.FollowerType followerType;

    /// <summary>
    /// Converted with Enum.ToObject; for example, 2 gives that enum's member with value 2, and its
    /// name becomes the animator state.
    /// </summary>
    public int animationEnumIndex;

    public int animationEndEnumIndex;

    public override void OnEnter()
    {
        CharacterFollower follower = FollowerManager.Instance.GetFollower(followerType);
        charPos = follower.transform;
        anim = follower.Anim;
        AnimateCharacter();
        StartSay(charPos.GetComponent<AsftuCharacter>().characterName);
    }

    private void AnimateCharacter()
    {
        Type animationState = FollowerManager.GetAnimationState(followerType);
        animationName = Enum.ToObject(animationState, animationEnumIndex).ToString();
        animationEndName = Enum.ToObject(animationState, animationEndEnumIndex).ToString();
    }

    protected override Color GetDialogBoxColor()
    {
        switch (followerType)
        {
            case FollowerManager.FollowerType.Atma:
                return COLOR_ATMA;
            case FollowerManager.FollowerType.Marin:
                return COLOR_MARIN;
            case FollowerManager.FollowerType.Lulu:
                return COLOR_LULU;
            default:
                return COLOR_NPC;
        }
    }

    /// <summary>
    /// Every follower type gets the same opaque light green.
    /// </summary>
    public override Color GetButtonColor()
    {
        switch (followerType)
        {
            default:
                return new Color32(198, 246, 211, 255);
        }
    }

    public override void Continue()
    {
        // Index 0 skips this override's end state; base.Continue still runs afterwards.
        if (anim && animationEndEnumIndex != 0)
        {
            anim.Play(animationEndName, 0, 0f);
        }
        base.Continue();
    }

    public override string GetSummary()
    {
        return followerType.ToString() + ":" + "\"" + storyText + "\"";
    }

    public override string GetDescription()
    {
        // overrideName takes precedence over the follower type name.
        if (overrideName != null)
        {
            return overrideName.name.ToString();
        }
        return followerType.ToString();
    }

    public void ConvertFrom(SpreadSheetFungusCommand command)
    {
    }
}
