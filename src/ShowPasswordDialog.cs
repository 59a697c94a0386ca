/*
 * Fungus command that opens the shared PasswordDialogBox. It passes an expected integer, an
 * optional global flowchart variable and three target blocks, and places the dialog by an object,
 * by the player, at a world point or relative to the camera. The command continues its own block
 * right after showing the dialog and does not wait for an answer.
 */
using UnityEngine;
using Fungus;
using System.Collections.Generic;
using com.alvaren.asftu;

/// <summary>
/// Fungus command to show a space password dialog.
/// </summary>
[CommandInfo("Space Narrative", 
			 "Space Password Dialog", 
			 "Space Password Dialog")]
public class ShowPasswordDialog : Command 
{
	[SerializeField] protected IntegerData password;
	/// <summary>
	/// When the command runs, its Key is used to look up an IntegerVariable in the global
	/// flowchart. If this is left null, no variable is passed.
	/// </summary>
	[SerializeField] protected VariableIntScriptableObject variable;

	[SerializeField] protected Block targetBlockCorrect;
	[SerializeField] protected Block targetBlockWrong;
	[SerializeField] protected Block targetBlockCancel;

	[SerializeField] protected Transform objectPos;
	[SerializeField] protected SpaceDialogPositionType positionType;
	[SerializeField] protected Vector2 position;

	public override void OnEnter()
	{
        var passwordDialog = PasswordDialogBox.Instance;
        if (passwordDialog != null)
        {
            Vector2 pos;
            bool worldPos = false;
            // An assigned objectPos overrides positionType. Relative example: a player at (2,1)
            // with position (0.5,0) gives the world point (2.5,1.8).
            if (objectPos == null)
			{
				if (positionType == SpaceDialogPositionType.Relative)
				{
					pos = PlayerController.Instance.transform.position;
					pos.y += 0.8f;
					pos += position;
					worldPos = true;
				}
				else if (positionType == SpaceDialogPositionType.World)
				{
					pos = position;
					worldPos = true;
				}
				else// Camera
				{
					// Camera mode leaves worldPos false, so position is passed to the dialog as an
					// offset relative to the camera.
					pos = position;
				}
			}
			else
			{
				// Places the dialog 0.8 units above the object's pivot; position adds no further
				// offset here.
				pos = objectPos.transform.position;
				pos.y += 0.8f;
				worldPos = true;
			}

            IntegerVariable flowchartVariable = null;
            if (variable != null)
            {
                flowchartVariable = GlobalFlowchart.GetFlowchart().GetVariable<IntegerVariable>(variable.Key);
            }

			passwordDialog.Show(password, flowchartVariable, targetBlockCorrect, targetBlockWrong, pos, worldPos, true, targetBlockCancel);
        }
        Continue();
	}
    public override void GetConnectedBlocks(ref List<Block> connectedBlocks)
    {
        if (targetBlockCorrect != null)
        {
            connectedBlocks.Add(targetBlockCorrect);
        }
        if (targetBlockWrong != null)
        {
            connectedBlocks.Add(targetBlockWrong);
        }
        if (targetBlockCancel != null)
        {
            connectedBlocks.Add(targetBlockCancel);
        }
    }
    /// <summary>
    /// The summary only requires the correct and wrong blocks; the cancel block is optional.
    /// </summary>
    public override string GetSummary()
    {
        if (targetBlockCorrect == null || targetBlockWrong == null)
        {
            return "Error: No target block selected";
        }

        return password.ToString() + " : " + targetBlockCorrect.BlockName + " | " + targetBlockWrong.BlockName;
    }
    public override Color GetButtonColor()
    {
        return new Color32(184, 210, 235, 255);
    }
}
