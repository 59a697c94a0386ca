/*
 * Fungus command that sets the shared dialog menu's selected option to a given index, which
 * refreshes its highlight and text, and then continues.
 */
using UnityEngine;
using Fungus;
using UnityEngine.Serialization;

[CommandInfo("Space Narrative", 
             "SpaceDialogMenuSelectOption", 
             "SpaceDialogMenuSelectOption")]
public class SpaceDialogMenuSelectOption : Command 
{
    public IntegerData index;

    public override void OnEnter()
    {
        SpaceDialogMenuBox.Instance.IndexSelected = index;

        Continue();
    }
}
