/*
 * Fungus command that shows an expression balloon over a character through the
 * ExpressionBalloonBox singleton. OnEnter resolves the character's transform when none is set. It
 * then either passes Continue as the balloon's completion callback, so the flowchart waits, or
 * passes null and continues at once. ConvertFrom fills the fields from a spreadsheet row, and the
 * semi-transparent colors tint the command's button by speaker.
 */
using DG.Tweening;
using Fungus;
using UnityEngine;
using UnityEngine.Serialization;

[CommandInfo("Space Narrative", "Expression", "Balloon Expression")]
public class ExpressionCommand : Command, SpreadsheetFungusCommandConverter
{
    /// <summary>
    /// Alpha 170 makes these button tints semi-transparent; several RGB values differ from the
    /// dialog box colors in BaseSpaceSay.
    /// </summary>
    public static Color COLOR_ATMA = new Color32(87, 93, 229, 170);
    public static Color COLOR_RAYA = new Color32(29, 151, 173, 170);
    public static Color COLOR_NIRMALA = new Color32(229, 181, 34, 170);
    public static Color COLOR_ERIK = new Color32(142, 135, 51, 170);
    public static Color COLOR_LULU = new Color32(195, 107, 156, 170);
    public static Color COLOR_MARIN = new Color32(241, 95, 95, 170);
    public static Color COLOR_NPC = new Color32(210, 210, 210, 170);

    [SerializeField] private SpaceSay.CharSay spaceCharacter;
    [SerializeField] private ExpressionBalloonBox.Expression expressionBalloon;
    [SerializeField] private Vector2 customPosition;
    [SerializeField] private bool camPosition;
    [SerializeField] private bool bigExpression;
    [SerializeField] private bool waitForCompletion = true;

    /// <summary>
    /// A transform found by name in OnEnter is stored here, so later runs reuse it without another
    /// search.
    /// </summary>
    [SerializeField] private Transform charPos;

    public override void OnEnter()
    {
        // A main character is looked up by its enum name, so the scene object must have exactly
        // that name. With none found, the balloon is placed at the camera.
        if (!camPosition && spaceCharacter != SpaceSay.CharSay.Npc && charPos == null)
        {
            GameObject go = GameObject.Find(spaceCharacter.ToString());
            if (go != null)
            {
                charPos = go.transform;
            }
        }

        if (waitForCompletion)
        {
            ExpressionBalloonBox.Instance.Express(expressionBalloon, charPos, customPosition, Continue, bigExpression);
        }
        else
        {
            ExpressionBalloonBox.Instance.Express(expressionBalloon, charPos, customPosition, null, bigExpression);
            Continue();
        }
    }
    
    public override string GetSummary()
    {
        // Reads, for example, "Npc think at " followed by the object name; the location part
        // appears only when charPos is set.
        return spaceCharacter.ToString() + " " + expressionBalloon.ToString() + (charPos ? (" at " + charPos.name) : "");
    }

    public override Color GetButtonColor()
    {
        switch (spaceCharacter)
        {
            case SpaceSay.CharSay.Atma:
                return COLOR_ATMA;
            case SpaceSay.CharSay.Raya:
                return COLOR_RAYA;
            case SpaceSay.CharSay.Nirmala:
                return COLOR_NIRMALA;
            case SpaceSay.CharSay.Erik:
                return COLOR_ERIK;
            case SpaceSay.CharSay.Lulu:
                return COLOR_LULU;
            case SpaceSay.CharSay.Marin:
                return COLOR_MARIN;
            default:
                // Npc and any other value get a light green at alpha 170.
                return new Color32(198, 246, 211, 170);
        }
    }

    public void ConvertFrom(SpreadSheetFungusCommand command)
    {
        // Column 0 names the speaker. A name that is not a CharSay member becomes Npc and is then
        // searched for as a scene object, and a failed search is only logged.
        spaceCharacter = SpreadSheetFungusCommandConverterUtility.ParseEnum<SpaceSay.CharSay>(command.GetArg(0), SpaceSay.CharSay.Npc);
        if (spaceCharacter == SpaceSay.CharSay.Npc)
        {
            GameObject go = GameObject.Find(command.GetArg(0));
            if (go != null)
            {
                charPos = go.transform;
            }
            else
            {
                Debug.Log("ERROR: Can't find " + command.GetArg(0) + " in the scene");
            }
        }
        string expr = command.GetArg(1);
        // Column 1 holds the balloon symbol: "?" and "???" both map to question, and an unlisted
        // symbol leaves expressionBalloon unchanged.
        switch (expr)
        {
            case "(love)":
                expressionBalloon = ExpressionBalloonBox.Expression.heart;
                break;
            case "!":
                expressionBalloon = ExpressionBalloonBox.Expression.exclamation;
                break;
            case "!!":
                expressionBalloon = ExpressionBalloonBox.Expression.exclamation1;
                break;
            case "?!":
                expressionBalloon = ExpressionBalloonBox.Expression.exclamation2;
                break;
            case "???":
            case "?":
                expressionBalloon = ExpressionBalloonBox.Expression.question;
                break;
            case "...":
                expressionBalloon = ExpressionBalloonBox.Expression.think;
                break;
        }
        // Column 12 sets camPosition, while customPosition, bigExpression and waitForCompletion
        // keep their current values.
        camPosition = command.GetArgAsBool(12);
    }
}
