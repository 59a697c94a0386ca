/*
 * Shared base for the dialogue commands: a subclass resolves the speaker's transform, animator and
 * animation names, then calls StartSay with the speaker's name. StartSay plays the start animation
 * and rewrites the story text through custom tags, flowchart variables and button tags. It then
 * logs the text, hands it to a DialogBox, and places, styles and animates that box. The box's
 * completion callback calls Continue, which plays the end animation before the flowchart advances.
 */
using System.Collections.Generic;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public abstract class BaseSpaceSay : Say
{
    /// <summary>
    /// Opaque speaker tints: the character entries and COLOR_NPC tint dialog boxes, while
    /// COLOR_NPC_COMMAND is used by subclasses for command button colors.
    /// </summary>
    public static Color COLOR_ATMA = new Color32(123, 126, 197, 255);

    public static Color COLOR_RAYA = new Color32(29, 151, 173, 255);

    public static Color COLOR_NIRMALA = new Color32(229, 181, 34, 255);

    public static Color COLOR_ERIK = new Color32(142, 135, 51, 255);

    public static Color COLOR_LULU = new Color32(215, 127, 176, 255);

    public static Color COLOR_MARIN = new Color32(241, 95, 95, 255);

    public static Color COLOR_NPC = new Color32(210, 210, 210, 255);

    public static Color COLOR_NPC_COMMAND = new Color32(198, 246, 211, 255);

    /// <summary>
    /// Played with animationName in StartSay and with animationEndName in Continue; StartSay only
    /// fills it from charPos when a subclass has not already set it.
    /// </summary>
    protected Animator anim;

    [SerializeField]
    protected string animationName;

    [SerializeField]
    protected string animationEndName;

    [SerializeField]
    protected AsftuCharacterName overrideName;

    public bool setCharDirection;

    public bool facingLeft;

    protected SpriteRenderer sr;

    [SerializeField]
    public bool useNavitorOrFollowerAsPos;

    [SerializeField]
    public Transform charPos;

    [SerializeField]
    protected bool lockPosition = true;

    [SerializeField]
    protected bool clampPosition = true;

    [SerializeField]
    protected bool showPointer = true;

    [Tooltip("custom dialog position from default pos")]
    [SerializeField]
    protected Vector2 customPosition;

    [Tooltip("if checked position will be independent")]
    [SerializeField]
    protected bool camPosition;

    [SerializeField]
    protected bool completeImmediately;

    [SerializeField]
    protected DialogBox dialogBox;

    protected abstract Color GetDialogBoxColor();

    public void StartSay(AsftuCharacterName characterName)
    {
        if (!dialogBox)
        {
            dialogBox = DialogBox.mainDialogBox;
        }
        SayDialog.ActiveSayDialog = dialogBox;
        if (!anim && charPos)
        {
            anim = charPos.GetComponent<Animator>();
        }
        // Update(0f) applies the new state's pose at once instead of on the next animator tick.
        if (anim && animationName != "" && animationName != "sameAsPrevious")
        {
            anim.Play(animationName, 0, 0f);
            anim.Update(0f);
        }
        // With showAlways off, a command already shown showCount times skips the box and advances.
        // For example, with showCount 1 it shows on the first run, where executionCount becomes 1,
        // and skips on every later run. The start animation above still plays.
        if ((!showAlways) && executionCount >= showCount)
        {
            Continue();
        }
        else
        {
            executionCount++;
            Flowchart flowChart = GetFlowchart();
            dialogBox.SetActive(true);
            string text = storyText;
            List<Fungus.CustomTag> activeCustomTags = Fungus.CustomTag.activeCustomTags;
            for (int i = 0; i < activeCustomTags.Count; i++)
            {
                var customTag = activeCustomTags[i];
                text = text.Replace(customTag.TagStartSymbol, customTag.ReplaceTagStartWith);
                // Start symbols are always replaced, but end symbols only when both the symbol and
                // its replacement are non-empty.
                if (customTag.TagEndSymbol != "" && customTag.ReplaceTagEndWith != "")
                {
                    text = text.Replace(customTag.TagEndSymbol, customTag.ReplaceTagEndWith);
                }
            }
            string substitutedText = flowChart.SubstituteVariables(text);
            substitutedText = ButtonLegendManager.Instance.ReplaceButtonTagInString(substitutedText);
            // While the chapter variable is 0 the speaker is anonymous: the box gets an empty name
            // and the log entry gets a null speaker.
            if (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue == 0)
            {
                characterName = null;
            }
            string name = characterName ? characterName.GetName() : "";
            GlobalFlowchart.GetFlowchart().AddLogDialog(GetI2LocID(), characterName);
            // The completion callback calls Continue, so the flowchart waits for the box to finish
            // before moving on.
            dialogBox.Say(name, substitutedText, !extendPrevious, waitForClick, fadeWhenDone, true, false, voiceOverClip, delegate
            {
                Continue();
            });
            if (useNavitorOrFollowerAsPos)
            {
                if (NavigatorManager.Instance.CurrentNavigator)
                {
                    charPos = NavigatorManager.Instance.CurrentNavigator.transform;
                }
                else
                {
                    charPos = FollowerManager.Instance.CurrentFollower.transform;
                }
            }
            if (charPos)
            {
                DialogPosition dialogPos = charPos.GetComponent<DialogPosition>();
                if (dialogPos != null)
                {
                    // A DialogPosition component supplies the anchor point; otherwise the
                    // transform's position is used, and customPosition is added as an offset in
                    // both cases.
                    dialogBox.SetWorldPosition(dialogPos.GetPosition(dialogPos.GetComponent<Animator>(), true) + customPosition);
                }
                else
                {
                    dialogBox.SetWorldPosition((Vector2)charPos.position + customPosition);
                }
                sr = charPos.GetComponent<SpriteRenderer>();
            }
            if (setCharDirection)
            {
                sr.flipX = facingLeft;
            }
            if (camPosition)
            {
                dialogBox.SetCamPosition(customPosition);
            }
            dialogBox.LockPosition = lockPosition;
            dialogBox.UpdatePosition(clampPosition);
            dialogBox.UpdatePointerVisibility(showPointer);
            dialogBox.SetColor(GetDialogBoxColor());
            dialogBox.AnimateIn();
            if (completeImmediately)
            {
                dialogBox.GetWriter().OnNextLineEvent();
            }
        }
    }

    public override void Continue()
    {
        if (anim && animationEndName != "" && animationEndName != "sameAsPrevious")
        {
            anim.Play(animationEndName, 0, 0f);
        }
        base.Continue();
    }

    /// <summary>
    /// Yields ": "text"", or "EXTEND: "text"" when extendPrevious is set.
    /// </summary>
    public override string GetSummary()
    {
        string summary = "";
        summary += ": ";
        if (extendPrevious)
        {
            summary = "EXTEND: ";
        }
        return summary + "\"" + storyText + "\"";
    }

    /// <summary>
    /// Joins the flowchart's id and this command's string id with a slash; the same id keys the
    /// dialogue log entry in StartSay.
    /// </summary>
    public string GetI2LocID()
    {
        return ParentBlock.GetFlowchart().GetI2LocID() + "/" + GetStringId();
    }
}
