/*
 * A single asset loaded from Resources that holds settings and per-petting temporary state for
 * cats. Name-taken flags are booleans in the global Fungus flowchart, named
 * variableCatNameTakenPath followed by the index. The Temp fields are expected to be filled before
 * FinishPetCat, which plays the cat sound, waits a second and shows a heart balloon over the cat.
 * The balloon's callback plays a player recovery animation chosen from the relative positions,
 * returns control and clears two of the temp fields. Coroutines run on the global flowchart's
 * component because a ScriptableObject cannot start them.
 */
using UnityEngine;
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using com.alvaren.asftu;

public class PetCatManager : ScriptableObject {
    private static PetCatManager instance;

	public static PetCatManager Instance
	{
		get {
			if (instance == null) {
				// Loaded on first access from an asset named "PetCatManager" in a Resources
				// folder; the result is null if there is no such asset.
				instance = Resources.Load<PetCatManager>("PetCatManager");
			}
			return instance;
		}
	}

    public string[] catNames;
    public string variableCatNameTakenPath;
    public VariableStringScriptableObject variableCatNameTemp;
    public VariableIntScriptableObject petCatCounter;

    /// <summary>
    /// These fields are not saved into the asset; they only carry state while the game runs.
    /// </summary>
    [System.NonSerialized]
    public VariableStringScriptableObject targetVariableCatNameTemp;
    [System.NonSerialized]
    public Animator targetCatAnimatorTemp;
    [System.NonSerialized]
    public PetCat.PetAnimationType petAnimationTypeTemp;
    public FungusEventScriptableObject petUnnamedCatDialogEvent;
    public FungusEventScriptableObject petNamedCatDialogEvent;
    [EventRef]public string fmodCatSound;

    public bool GetVariableCatNameTaken(int index)
    {
        // Index 2 reads the boolean named variableCatNameTakenPath + "2".
        return GlobalFlowchart.GetFlowchart().GetBooleanVariable(variableCatNameTakenPath + index.ToString());
    }

    public void SetVariableCatNameTaken(int index, bool value)
    {
        GlobalFlowchart.GetFlowchart().SetBooleanVariable(variableCatNameTakenPath + index.ToString(), value);
    }

    public void FinishPetCat()
    {
        // The coroutine belongs to the flowchart's component, so it stops if that object is
        // disabled or destroyed.
        GlobalFlowchart.GetFlowchart().StartCoroutine(PlayPetFinishAnimationCoroutine());
    }

    IEnumerator PlayPetFinishAnimationCoroutine()
    {
        AudioManager.Instance.PlaySFX(fmodCatSound);
        yield return new WaitForSeconds(1);
        // targetCatAnimatorTemp must still be set at this point; PlayPlayerFinishAnimation is
        // handed over as the balloon's callback.
        ExpressionBalloonBox.Instance.Express(
			ExpressionBalloonBox.Expression.heart,
			Instance.targetCatAnimatorTemp.transform,
			Vector2.zero,
			PlayPlayerFinishAnimation
		);
		
    }

    private void PlayPlayerFinishAnimation()
    {
        GlobalFlowchart.GetFlowchart().StartCoroutine(PlayPlayerFinishAnimationCoroutine());
    }

    IEnumerator PlayPlayerFinishAnimationCoroutine()
    {
        Instance.targetCatAnimatorTemp.Play("sitIdle");
        Vector3 playerPosition = PlayerController.Instance.transform.position;
        Vector3 catPosition = targetCatAnimatorTemp.transform.position;
        // Less than 0.45 units apart vertically counts as the same level, where z decides: player
        // y 1.0 and cat y 0.7 differ by 0.3, so checkDownToIdle (0.5 s) plays if the player's z is
        // larger and crouchTakeBackToIdle (0.15 s) plays otherwise.
        if (Mathf.Abs(playerPosition.y - catPosition.y) < 0.45f)
        {
            if (playerPosition.z > catPosition.z)
            {
                PlayerController.Instance.SetAnimation(AnimationStateAtma.checkDownToIdle);
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                PlayerController.Instance.SetAnimation(AnimationStateAtma.crouchTakeBackToIdle);
                yield return new WaitForSeconds(0.15f);
            }
        }
        else
        {
            PlayerController.Instance.SetAnimation(AnimationStateAtma.petStandingToIdle);
            yield return new WaitForSeconds(0.125f);
        }
        // Control returns only after the chosen animation's wait.
        PlayerController.Instance.SetControllable(true, true);

        // The next petting has to set these again before FinishPetCat.
        targetVariableCatNameTemp = null;
        targetCatAnimatorTemp = null;
    }
}
