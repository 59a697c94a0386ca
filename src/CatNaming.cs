/*
 * Offers the player up to three cat names that haven't been taken yet. GetGlobalVariableValue
 * reads one boolean per entry of globalVariableSO from the global Fungus flowchart into
 * nameIndexTaken. Pick3RandomName then draws distinct indexes from the names not taken and
 * broadcasts "pick" plus each drawn name as a Fungus message. Start has to run first because it
 * sizes both arrays, and nameList and globalVariableSO must line up index for index.
 */
using System.Collections.Generic;
using Fungus;
using UnityEngine;

public class CatNaming : MonoBehaviour
{

    [VariableScriptableObjectPropertyAttribute(typeof(VariableBoolScriptableObject))]
    [SerializeField]
    public VariableScriptableObject[] globalVariableSO;

    protected Variable globalVariable;
    
    [SerializeField]
    private bool[] nameIndexTaken;
    [SerializeField]
    private string[] nameList;
    private int optionPerDialogue = 3;
    [SerializeField]
    private string[] blockName;
    private void Start()
    {
        nameIndexTaken = new bool[globalVariableSO.Length];
        blockName = new string[optionPerDialogue];
    }

    public void GetGlobalVariableValue(bool callBlockImmediately)
    {
        for (int i=0; i<globalVariableSO.Length; i++)
        {
            globalVariable = GlobalFlowchart.GetFlowchart().GetVariable(globalVariableSO[i].Key);
            // The cast requires every referenced flowchart variable to hold a boolean.
            nameIndexTaken[i] = (bool)globalVariable.GetValue();
        }

        if(callBlockImmediately)
        {
            Pick3RandomName();
        }
    }

    public void Pick3RandomName()
    {
        // pick 3 random name that havent been taken
        List<int> availableIndexes = new List<int>();
        for (int i=0; i<nameList.Length; i++)
        {
            if (!nameIndexTaken[i])
            {
                availableIndexes.Add(i);
            }
        }

        List<int> selectedDialogIndexes = new List<int>();
        // With fewer names left than optionPerDialogue, only that many are offered; with none
        // left, no message is sent.
        int optionsToSelect = Mathf.Min(optionPerDialogue, availableIndexes.Count);
        for (int i=0; i< optionsToSelect; i++)
        {
            // The upper bound is exclusive, and removing the drawn entry keeps the picks distinct:
            // from available {0, 2, 5}, drawing position 1 gives 2 and leaves {0, 5}.
            int randomIndex = Random.Range(0, availableIndexes.Count);
            selectedDialogIndexes.Add(availableIndexes[randomIndex]);
            availableIndexes.RemoveAt(randomIndex);
        }

        CallFungusBlock(selectedDialogIndexes);
    }

    private void CallFungusBlock(List<int> selectedDialogIndexes)
    {
        for (int i=0; i<blockName.Length && i<selectedDialogIndexes.Count; i++)
        {
            // A name "X" broadcasts the message "pickX". Slots beyond the number picked keep the
            // names from an earlier call.
            blockName[i] = "pick" + nameList[selectedDialogIndexes[i]];
            Flowchart.BroadcastFungusMessage(blockName[i]);
        }
    }
}
