/*
 * Fungus command that adds one option to the shared SpaceDialogMenuBox. A run of these commands
 * builds a single menu, because only the first one that runs while the box is hidden opens and
 * positions it. Each option pairs text, with flowchart variables substituted, with a callback that
 * starts the target block. The command always continues immediately, so the block moving on and
 * the player's choice are independent. Hidden options are not added at all. The command also
 * exposes its text to Fungus localization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Fungus;
using UnityEngine.Serialization;

[CommandInfo("Space Narrative",
			 "Space Dialog Menu",
			 "Space Dialog Menu")]
[AddComponentMenu("")]
public class SpaceDialogMenu : Command, ILocalizable
{
    /// <summary>
    /// Any value except Npc is used as a name to find a scene GameObject when objectPos is empty.
    /// </summary>
    [SerializeField]
    public SpaceSay.CharSay spaceCharacter;

    [Tooltip("Text to display on the menu button")]
	[TextArea]
	[SerializeField] protected string text = "Option Text";

    [Tooltip("Block to execute when this option is selected")]
    [FormerlySerializedAs("targetSequence")]
    [SerializeField] protected Block targetBlock;

    [Tooltip("Hide this option if the target block has been executed previously")]
    [SerializeField] protected bool hideIfVisited;

    [Tooltip("Notes about the option text for other authors, localization, etc.")]
    [SerializeField] protected string description = "";

    [Tooltip("If false, the menu option will be displayed but will not be selectable")]
    [SerializeField] protected BooleanData interactable = new BooleanData(true);

    [Tooltip("If true, this option will be passed to the Menu Dialogue but marked as hidden, this can be used to hide options while maintaining a Menu Shuffle.")]
    [SerializeField] protected BooleanData hideThisOption = new BooleanData(false);

    [SerializeField] protected Transform objectPos;
    [SerializeField] protected SpaceDialogPositionType positionType;
    [SerializeField] protected Vector2 position;
    [SerializeField] protected bool showPointer = true;

    public override void OnEnter()
    {
        // The option is hidden when hideIfVisited is set and the target block has run at least
        // once, or when hideThisOption is true.
        bool hide = (hideIfVisited && targetBlock != null && targetBlock.GetExecutionCount() > 0) ||
            hideThisOption.Value == true;

        var spaceDialogMenu = SpaceDialogMenuBox.Instance;
		if (spaceDialogMenu != null && !hide)
		{
			// The position settings of later options are ignored, because the box is already
			// shown.
			if (!spaceDialogMenu.IsShown)
			{
				if (positionType == SpaceDialogPositionType.Camera)
				{
					spaceDialogMenu.Show(position, false, showPointer);
				}
				else
				{
					if (spaceCharacter != SpaceSay.CharSay.Npc && objectPos == null)
					{
						// The object found is stored in objectPos, so later runs of this command
						// skip the search.
						GameObject go = GameObject.Find(spaceCharacter.ToString());
						if (go != null)
						{
							objectPos = go.transform;
						}
					}

					// If no anchor is found, person stays zero and position acts as a world
					// coordinate.
					Vector2 person = Vector2.zero;
					if (objectPos != null)
					{
						DialogPosition dialogPosition = objectPos.GetComponent<DialogPosition>();
						if (dialogPosition != null)
						{
							person = dialogPosition.GetPosition(objectPos.GetComponent<Animator>(), true);
						}
						else
						{
							person = objectPos.transform.position;
						}
					}

					spaceDialogMenu.Show(person + position, true, showPointer);
				}
			}

			string displayText = GetFlowchart().SubstituteVariables(text);

            // The lambda captures this local copy, so the block chosen now is the one started
            // later, even if the field changes in the meantime.
            var targetBlockCopy = targetBlock;
            spaceDialogMenu.AddOption(displayText, () =>
            {
                targetBlockCopy.StartExecution();
            });
        }

        Continue();
    }

    public override void GetConnectedBlocks(ref List<Block> connectedBlocks)
    {
        if (targetBlock != null)
        {
            connectedBlocks.Add(targetBlock);
        }
    }

    public override string GetSummary()
    {
        if (targetBlock == null)
        {
            return "Error: No target block selected";
        }

        if (text == "")
        {
            return "Error: No button text selected";
        }

        return text + " : " + targetBlock.BlockName;
    }

    public override Color GetButtonColor()
    {
        return new Color32(184, 210, 235, 255);
    }
    #region ILocalizable implementation

    public virtual string GetStandardText()
    {
        return text;
    }

    public virtual void SetStandardText(string standardText)
    {
        text = standardText;
    }

    public virtual string GetDescription()
    {
        return description;
    }

    public virtual string GetStringId()
    {
        // String id for Menu commands is MENU.<Localization Id>.<Menu ID>
        return "MENU." + GetFlowchartLocalizationId() + "." + itemId;
    }

    #endregion
}
