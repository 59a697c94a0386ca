/*
 * Fungus command that runs one of three cutscene stages on the BottlecapCutsceneManager instance,
 * chosen by two flags, and calls Continue after every branch.
 */
using UnityEngine;
using Fungus;

[CommandInfo("Space Narrative", 
             "CutsceneBottlecap_Start", 
             "CutsceneBottlecap_Start")]
public class CutsceneBottlecap_Start : Command
{
    [SerializeField]
    private GameObject cutscenePrefab;
    [SerializeField]
    private bool part2;
    [SerializeField]
    private bool part3;


    public override void OnEnter()
    {
        // With neither flag set, the prefab is spawned at the camera's x and y with z 0 and the
        // dialogue is initialised; when both flags are set, part2 takes priority.
        if(!part2 && !part3)
        {
            Vector3 targetPos = Camera.main.transform.position;
            targetPos.z = 0;
            GameObject.Instantiate(cutscenePrefab, targetPos, Quaternion.identity);
            BottlecapCutsceneManager.instance.InitDialogue();
        }
        else
        {
            if(part2) BottlecapCutsceneManager.instance.StartCutscene();
            
            else if(part3) BottlecapCutsceneManager.instance.StartCutscenePart2();
        }

        Continue();
    }

    public override string GetSummary()
    {
        return "Start Bottlecap Ending";
    }
}
