/*
 * Fungus commands for a cat-petting side quest. PetCat walks the player to the cat when the cat
 * has an interact position, turns the player toward it and plays animations in a coroutine. It
 * then raises a dialog event, one for named and one for unnamed cats, and leaves state on
 * PetCatManager's temporary fields. PickCatName later offers up to three random untaken names, and
 * the chosen option writes the name into the variable PetCat left behind, marks it taken,
 * increments a counter and finishes petting. PetCatFinish just calls FinishPetCat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("SideQuest", "PetCat", "PetCat")]
public class PetCat : Command
{
    public enum PetAnimationType { Standing, Crouching }

    public InteractableObject interactableObjectCat;
    public VariableStringScriptableObject catNameVariable;

    public override void OnEnter()
    {
        // OnEnter does not call Continue; the block waits until the end of the coroutine.
        MovePlayerToCat();
    }

    private void MovePlayerToCat()
    {
        if (interactableObjectCat.haveInteractPosition)
        {
            // PlayPetAnimation is handed over as the callback to run once the walk finishes.
            PlayerController.Instance.automatedController.MovePlayerToInteractTo(interactableObjectCat, true, PlayPetAnimation);
        }
        else
        {
            PlayPetAnimation();
        }
    }

    private void PlayPetAnimation()
    {
        PlayerController.Instance.SetDirection(interactableObjectCat.transform);

        StartCoroutine(PlayPetAnimationCoroutine());
    }

    private IEnumerator PlayPetAnimationCoroutine()
    {
        //menyalakan animasi cat
        Animator animatorCat = interactableObjectCat.GetComponent<Animator>();
        animatorCat.Play("sitIdle");

        //mainin animasi player
        Vector3 playerPosition = PlayerController.Instance.transform.position;
        Vector3 catPosition = interactableObjectCat.transform.position;

        // A vertical gap under 0.45 picks the crouching animations, e.g. player y 1.0 and cat y
        // 0.8 give a gap of 0.2, and z then chooses between the front and back poses; a larger gap
        // uses the standing pet.
        if (Mathf.Abs(playerPosition.y - catPosition.y) < 0.45f)
        {
            if (playerPosition.z > catPosition.z)
            {
                PlayerController.Instance.SetAnimation(AnimationStateAtma.checkDown);
                yield return new WaitForSeconds(0.28f);

                PlayerController.Instance.SetAnimation(AnimationStateAtma.catPetLoop);
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                PlayerController.Instance.SetAnimation(AnimationStateAtma.crouchPetBack);
                yield return new WaitForSeconds(0.6f);
            }
        }
        else
        {
            PlayerController.Instance.SetAnimation(AnimationStateAtma.petStanding);
            yield return new WaitForSeconds(0.25f);

            PlayerController.Instance.SetAnimation(AnimationStateAtma.petStandingLoop);
            yield return new WaitForSeconds(0.2f);
        }

        animatorCat.Play("sitlick");

        // An unnamed cat's variable is left on the manager so that a later PickCatName option can
        // write the chosen name into it.
        if (string.IsNullOrEmpty(catNameVariable.RuntimeValue))
        {
            PetCatManager.Instance.targetVariableCatNameTemp = catNameVariable;
            PetCatManager.Instance.petUnnamedCatDialogEvent.RaiseEvent();
        }
        else
        {
            // A named cat's name is copied into the shared variable before the named-cat dialog is
            // raised.
            PetCatManager.Instance.variableCatNameTemp.RuntimeValue = catNameVariable.RuntimeValue;
            PetCatManager.Instance.petNamedCatDialogEvent.RaiseEvent();
        }

        // The animator is stored on the manager before Continue so later steps can reach this cat.
        PetCatManager.Instance.targetCatAnimatorTemp = animatorCat;
        Continue();
    }

    public override string GetSummary()
    {
        string result = "";

        if (catNameVariable)
        {
            result += catNameVariable.name;
        }

        return result;
    }
}

[CommandInfo("SideQuest", "PetCatFinish", "PetCatFinish")]
public class PetCatFinish : Command
{
    public override void OnEnter()
    {
        PetCatManager.Instance.FinishPetCat();
        Continue();
    }
}

[CommandInfo("SideQuest", "PickCatName", "PickCatName")]
public class PickCatName : Command
{
    public override void OnEnter()
    {
        //searching untaken index that can be chosen
        List<int> availableVariableIndexes = new List<int>();
        // Indices are gathered from the manager's taken flags, so names already given to other
        // cats are skipped.
        for (int i = 0; i < PetCatManager.Instance.catNames.Length; i++)
        {
            if (!PetCatManager.Instance.GetVariableCatNameTaken(i))
            {
                availableVariableIndexes.Add(i);
            }
        }

        //randomize 3 nama
        List<int> selectedNameIndexes = new List<int>();
        // Example: 5 free names give 3 choices, 2 give 2, and 0 gives an empty menu.
        int nameToGetCount = Mathf.Min(3, availableVariableIndexes.Count);

        for (int i = 0; i < nameToGetCount; i++)
        {
            //getting random index
            int randomCatNameIndex = UnityEngine.Random.Range(0, availableVariableIndexes.Count);
            selectedNameIndexes.Add(availableVariableIndexes[randomCatNameIndex]);
            // Removing the picked index keeps the same name from being offered twice.
            availableVariableIndexes.RemoveAt(randomCatNameIndex);
        }

        //display menu
        SpaceDialogMenuBox dialogMenuBox = SpaceDialogMenuBox.Instance;
        dialogMenuBox.Show(PlayerController.Instance.GetComponent<DialogPosition>().GetPosition(PlayerController.Instance.Anim), true, true);

        for (int i = 0; i < selectedNameIndexes.Count; i++)
        {
            string catName = PetCatManager.Instance.catNames[selectedNameIndexes[i]];
            string catNameLocalized = LocalizationManager.GetLocalizedValue("Global/" + catName);
            // A per-iteration copy of i is captured so each option's delegate keeps its own index.
            int indexCatName = i;

            dialogMenuBox.AddOption(catNameLocalized, () =>
            {
                //delegate method to save the cat name variable and finish the set name
                print("indexCatName = " + indexCatName);
                PetCatManager.Instance.targetVariableCatNameTemp.RuntimeValue = catName;
                PetCatManager.Instance.SetVariableCatNameTaken(selectedNameIndexes[indexCatName], true);
                PetCatManager.Instance.petCatCounter.RuntimeValue++;
                PetCatManager.Instance.FinishPetCat();
            });
        }

        // Continue runs right after the menu is shown; the option delegates run later, when the
        // player picks one.
        Continue();
    }
}
