/*
 * Dialogue command for a navigator: NavigatorManager supplies the navigator of the chosen type,
 * whose transform, animator and AsftuCharacter name feed StartSay. Only the start animation comes
 * from an integer index into the state enum that NavigatorManager.GetAnimationState returns, and
 * ConvertFrom is empty.
 */
using System;
using com.alvaren.asftu;
using I2.Loc;
using Fungus;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[CommandInfo("Space Narrative", "Space Say Navigator", "ASFTU Say Navigator")]
public class SpaceSayNavigator : BaseSpaceSay, SpreadsheetFungusCommandConverter
{
    public NavigatorManager.NavigatorType navigatorType;

    /// <summary>
    /// Cast with Enum.ToObject into the navigator's state enum, and the member's name becomes
    /// animationName.
    /// </summary>
    public int animationEnumIndex;

    public override void OnEnter()
    {
        CharacterNavigator navigator = NavigatorManager.Instance.GetNavigator(navigatorType);
        charPos = navigator.transform;
        anim = navigator.Anim;
        AnimateCharacter();
        StartSay(charPos.GetComponent<AsftuCharacter>().characterName);
    }

    private void AnimateCharacter()
    {
        Type animationState = NavigatorManager.GetAnimationState(navigatorType);
        // animationEndName is not rebuilt here, so the base Continue uses its serialized value.
        animationName = Enum.ToObject(animationState, animationEnumIndex).ToString();
    }

    protected override Color GetDialogBoxColor()
    {
        switch (navigatorType)
        {
            case NavigatorManager.NavigatorType.Lulu:
                return COLOR_LULU;
            case NavigatorManager.NavigatorType.Marin:
                return COLOR_MARIN;
            case NavigatorManager.NavigatorType.Nirmala:
                return COLOR_NIRMALA;
            case NavigatorManager.NavigatorType.Raya:
                return COLOR_RAYA;
            // Navigator types other than the four listed get the gray NPC box.
            default:
                return COLOR_NPC;
        }
    }

    public override Color GetButtonColor()
    {
        switch (navigatorType)
        {
            default:
                // Every navigator type gets the same command button color.
                return COLOR_NPC_COMMAND;
        }
    }

    public override string GetSummary()
    {
        return navigatorType.ToString() + ":" + "\"" + storyText + "\"";
    }

    public override string GetDescription()
    {
        if (overrideName != null)
        {
            return overrideName.name;
        }
        return navigatorType.ToString();
    }

    public void ConvertFrom(SpreadSheetFungusCommand command)
    {
    }
}
