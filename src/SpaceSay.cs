/*
 * Dialogue command for the main characters and for NPCs. OnEnter finds the speaker's transform and
 * animator, turns the serialized per-character state enums into animator state names, and picks
 * the display name. It then hands over to StartSay. NPCs get different tints for the box and for
 * the command button. ConvertFrom fills the command from a spreadsheet row, including an NPC
 * lookup by object name.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using I2.Loc;

[CommandInfo("Space Narrative", "Space Say", "Universal ASFTU Say")]
public class SpaceSay : BaseSpaceSay, SpreadsheetFungusCommandConverter
{
    /// <summary>
    /// For every value except Npc, the member name must equal the scene object's name because
    /// OnEnter searches for it with GameObject.Find; the value also selects the main character name
    /// from AsftuCharacterNameLibrary.
    /// </summary>
    public enum CharSay
    {
        Atma,
        Raya,
        Nirmala,
        Erik,
        Marin,
        Lulu,
        Npc
    }

    /// <summary>
    /// Start states per main character; only the field matching spaceCharacter is read, and its
    /// member name becomes animationName.
    /// </summary>
    [SerializeField]
    private AnimationStateErik erikState;

    [SerializeField]
    private AnimationStateLulu luluState;

    [SerializeField]
    private AnimationStateMarin marinState;

    [SerializeField]
    private AnimationStateNirmala nirmalaState;

    [SerializeField]
    private AnimationStateAtma atmaState;

    [SerializeField]
    private AnimationStateRaya rayaState;

    /// <summary>
    /// Shared end state stored as an integer and cast into the speaker's own state enum, so one
    /// value can name a different state for each character; for example, 0 gives whichever member
    /// has value 0.
    /// </summary>
    [SerializeField]
    private int mainCharacterEndAnimation;

    [SerializeField]
    public CharSay spaceCharacter;

    /// <summary>
    /// Holds the column 0 object name for NPC rows, written by ConvertFrom.
    /// </summary>
    [SerializeField, HideInInspector]
    public string charPosTemp;

    public override void OnEnter()
    {
        // The main character is only looked up, and its animation names only rebuilt, when no
        // camera position and no explicit charPos are set. Otherwise the stored animationName is
        // used. A character not in the scene leaves charPos and anim unset.
        if (spaceCharacter != CharSay.Npc && !camPosition && charPos == null)
        {
            GameObject go = GameObject.Find(spaceCharacter.ToString());
            if (go != null)
            {
                charPos = go.transform;
                anim = charPos.GetComponent<Animator>();
            }
            // Runs even when the object is missing; in that case no animator is assigned here, and
            // the rebuilt names are not played.
            AnimateCharacter();
        }

        // Name priority is overrideName first, then the library entry for a main character or the
        // AsftuCharacter component on an NPC's charPos. An NPC with neither stays null, which
        // StartSay shows as an empty name.
        AsftuCharacterName asftuCharacterName = null;
        if (overrideName == null)
        {
            if (spaceCharacter == CharSay.Npc)
            {
                if (charPos != null)
                {
                    AsftuCharacter asftuCharacter = charPos.GetComponent<AsftuCharacter>();
                    if (asftuCharacter != null)
                    {
                        asftuCharacterName = asftuCharacter.characterName;
                    }
                }
            }
            else
            {
                asftuCharacterName = AsftuCharacterNameLibrary.Instance.GetMainCharacter(spaceCharacter);
            }
        }
        else
        {
            asftuCharacterName = overrideName;
        }

        StartSay(asftuCharacterName);
    }

    /// <summary>
    /// Npc has no case, so an NPC keeps the animationName it already has, such as the raw state
    /// name from ConvertFrom.
    /// </summary>
    private void AnimateCharacter()
    {
        switch (spaceCharacter)
        {
            case CharSay.Atma:
                animationName = atmaState.ToString();
                animationEndName = ((AnimationStateAtma)mainCharacterEndAnimation).ToString();
                break;
            case CharSay.Raya:
                animationName = rayaState.ToString();
                animationEndName = ((AnimationStateRaya)mainCharacterEndAnimation).ToString();
                break;
            case CharSay.Nirmala:
                animationName = nirmalaState.ToString();
                animationEndName = ((AnimationStateNirmala)mainCharacterEndAnimation).ToString();
                break;
            case CharSay.Erik:
                animationName = erikState.ToString();
                animationEndName = ((AnimationStateErik)mainCharacterEndAnimation).ToString();
                break;
            case CharSay.Lulu:
                animationName = luluState.ToString();
                animationEndName = ((AnimationStateLulu)mainCharacterEndAnimation).ToString();
                break;
            case CharSay.Marin:
                animationName = marinState.ToString();
                animationEndName = ((AnimationStateMarin)mainCharacterEndAnimation).ToString();
                break;
        }
    }

    protected override Color GetDialogBoxColor()
    {
        switch (spaceCharacter)
        {
            case CharSay.Atma:
                return COLOR_ATMA;
            case CharSay.Raya:
                return COLOR_RAYA;
            case CharSay.Nirmala:
                return COLOR_NIRMALA;
            case CharSay.Erik:
                return COLOR_ERIK;
            case CharSay.Lulu:
                return COLOR_LULU;
            case CharSay.Marin:
                return COLOR_MARIN;
            // NPCs and any other value get the gray COLOR_NPC box, while GetButtonColor below
            // gives them COLOR_NPC_COMMAND.
            default:
                return COLOR_NPC;
        }
    }

    public override Color GetButtonColor()
    {
        switch (spaceCharacter)
        {
            case CharSay.Atma:
                return COLOR_ATMA;
            case CharSay.Raya:
                return COLOR_RAYA;
            case CharSay.Nirmala:
                return COLOR_NIRMALA;
            case CharSay.Erik:
                return COLOR_ERIK;
            case CharSay.Lulu:
                return COLOR_LULU;
            case CharSay.Marin:
                return COLOR_MARIN;
            default:
                return COLOR_NPC_COMMAND;
        }
    }

    /// <summary>
    /// Prefixes the character or NPC object name and a colon; an NPC without charPos gives only the
    /// quoted text.
    /// </summary>
    public override string GetSummary()
    {
        string summary = "";
        if (spaceCharacter == CharSay.Npc)
        {
            if (charPos != null)
            {
                summary = charPos.name + ":";
            }
        }
        else
        {
            summary = spaceCharacter.ToString() + ":";
        }
        return summary + "\""+storyText+"\"";
    }

    /// <summary>
    /// For NPCs, the order is overrideName, then the character name asset on charPos, then the
    /// object's name, else an empty string. Main characters always show their enum name, ignoring
    /// overrideName.
    /// </summary>
    public override string GetDescription()
    {
        if (spaceCharacter == CharSay.Npc)
        {
            if (overrideName != null)
            {
                return overrideName.name;
            }
            if (charPos != null)
            {
                AsftuCharacter npcCharacter = charPos.GetComponent<AsftuCharacter>();
                if (npcCharacter != null && npcCharacter.characterName != null)
                {
                    return npcCharacter.characterName.name.ToString();
                }
                return charPos.name;
            }
        }
        else
        {
            return spaceCharacter.ToString();
        }
        return "";
    }

    /// <summary>
    /// Columns read are 0 speaker, 1 text, 2 start state, 3 setCharDirection, 4 facingLeft
    /// (defaulting to true) and 6 camPosition. A speaker name that is not a CharSay member becomes
    /// Npc.
    /// </summary>
    public void ConvertFrom(SpreadSheetFungusCommand command)
    {
        spaceCharacter = SpreadSheetFungusCommandConverterUtility.ParseEnum<CharSay>(command.GetArg(0), CharSay.Npc);
        storyText = command.GetArg(1);
        switch (spaceCharacter)
        {
            case CharSay.Atma:
                // An unreadable state becomes sameAsPrevious, which StartSay treats as playing no
                // animation.
                atmaState = SpreadSheetFungusCommandConverterUtility.ParseEnum<AnimationStateAtma>(command.GetArg(2), AnimationStateAtma.sameAsPrevious);
                break;
            case CharSay.Raya:
                rayaState = SpreadSheetFungusCommandConverterUtility.ParseEnum<AnimationStateRaya>(command.GetArg(2), AnimationStateRaya.sameAsPrevious);
                break;
            case CharSay.Nirmala:
                nirmalaState = SpreadSheetFungusCommandConverterUtility.ParseEnum<AnimationStateNirmala>(command.GetArg(2), AnimationStateNirmala.sameAsPrevious);
                break;
            case CharSay.Erik:
                erikState = SpreadSheetFungusCommandConverterUtility.ParseEnum<AnimationStateErik>(command.GetArg(2), AnimationStateErik.sameAsPrevious);
                break;
            case CharSay.Lulu:
                luluState = SpreadSheetFungusCommandConverterUtility.ParseEnum<AnimationStateLulu>(command.GetArg(2), AnimationStateLulu.sameAsPrevious);
                break;
            case CharSay.Marin:
                marinState = SpreadSheetFungusCommandConverterUtility.ParseEnum<AnimationStateMarin>(command.GetArg(2), AnimationStateMarin.sameAsPrevious);
                break;
            case CharSay.Npc:
                // The NPC is found at conversion time; a failed search is only logged and leaves
                // charPos as it was. Column 2 is kept verbatim as the animator state name.
                charPosTemp = command.GetArg(0);
                GameObject go = GameObject.Find(charPosTemp);
                if (go != null)
                {
                    charPos = go.transform;
                }
                else
                {
                    Debug.Log("ERROR: Can't find " + command.GetArg(0) + " in the scene");
                }

                animationName = command.GetArg(2);
                break;
        }
        setCharDirection = command.GetArgAsBool(3);
        facingLeft = command.GetArgAsBool(4, true);
        // Converted lines always show, wait for a click and fade when done, and the position
        // offset is reset to zero.
        showAlways = true;
        fadeWhenDone = true;
        waitForClick = true;
        customPosition.x = 0f;
        customPosition.y = 0f;
        camPosition = command.GetArgAsBool(6);
    }
}
