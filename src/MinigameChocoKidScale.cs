/*
 * Runs a balance-scale puzzle in which two food slots, each stored as a list index in global
 * flowchart variables, are weighed against a target weight. UpdateWeight tilts the arm with a
 * tween in proportion to the difference. UpdateSprite instead picks one of several scale sprites
 * and moves the food and chocolate sprites to matching heights. Both paths write the summed weight
 * back to the flowchart and run the success block when it equals the target, and index -1 marks an
 * empty slot that weighs zero and offers only the Item interaction.
 */
using com.alvaren.asftu;
using DG.Tweening;
using Fungus;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MinigameChocoKidScale : Minigame
{
    public Flowchart flowchart;
    public List<Sprite> scaleSpriteList;
    public Sprite scaleBalancedSprite;
    public List<Sprite> foodSpriteList;
    /// <summary>
    /// Parallel to foodSpriteList, so each food's weight sits at the same index as its sprite;
    /// GetMaxWeight needs at least two entries.
    /// </summary>
    public List<int> foodWeightList;
    public float highestFoodPosY = 0.19f;
    public float deltaFoodPosY = 0.04f;
    public float maxRotation = 15;
    public SpriteRenderer scaleSpriteRenderer;
    public Transform arm;
    public Transform[] notRotatedObjects;

    public SpriteRenderer chocolateSpriteRenderer;
    public SpriteRenderer food0SpriteRenderer;
    public SpriteRenderer food1SpriteRenderer;

    public VariableIntScriptableObject food0Variable;
    public VariableIntScriptableObject food1Variable;
    public VariableIntScriptableObject foodWeightVariable;

    private float targetWeight;

    [SerializeField]
    protected string flowchartSuccessBlock;

    protected override void UpdateDefault(float deltaTime)
    {
        // Zeroes the world rotation every frame, keeping these objects level whatever rotation the
        // arm tween applies.
        foreach (Transform item in notRotatedObjects)
        {
            item.transform.eulerAngles = Vector3.zero;
        }
    }

    public void SetTargetWeight(float val)
    {
        targetWeight = val;
    }

    protected override void StartMinigameOverride()
    {
        base.StartMinigameOverride();

        UpdateWeight();
    }

    public void SetFood0(Sprite sprite)
    {
        // A sprite that is not in foodSpriteList stores -1, which empties the slot.
        var index = foodSpriteList.IndexOf(sprite);
        GlobalFlowchart.GetFlowchart().SetIntegerVariable(food0Variable.Key, index);
        UpdateWeight();
    }

    public void SetFood1(Sprite sprite)
    {
        var index = foodSpriteList.IndexOf(sprite);
        GlobalFlowchart.GetFlowchart().SetIntegerVariable(food1Variable.Key, index);
        UpdateWeight();
    }

    public void UpdateSpriteFood(SpriteRenderer sr, int index)
    {
        InteractableObject_OpenInteractionMenu interactableObject = sr.GetComponent<InteractableObject_OpenInteractionMenu>();

        if (index >= 0)
        {
            sr.sprite = foodSpriteList[index];
            interactableObject.interactionOptionList = new List<InteractionOptionType>() { InteractionOptionType.Interact, InteractionOptionType.Item };
        }
        else
        {
            sr.sprite = null;
            interactableObject.interactionOptionList = new List<InteractionOptionType>() { InteractionOptionType.Item };
        }
    }

    private void UpdateWeight()
    {
        // Example: maxRotation 15 and a max weight of 8 give 1.875 degrees per unit. A target of 6
        // with foods weighing 1 and 3 leaves a difference of 2, so the arm turns to 3.75 degrees.
        var degreePerWeight = maxRotation / GetMaxWeight();

        var food0Index = GlobalFlowchart.GetFlowchart().GetIntegerVariable(food0Variable.Key);
        var food1Index = GlobalFlowchart.GetFlowchart().GetIntegerVariable(food1Variable.Key);

        UpdateSpriteFood(food0SpriteRenderer, food0Index);
        UpdateSpriteFood(food1SpriteRenderer, food1Index);

        var totalWeight = GetFoodWeight(food0Index) + GetFoodWeight(food1Index);
        var difference = targetWeight - totalWeight;

        // Stops any running rotation tween before starting the new one, so rapid changes do not
        // stack tweens.
        arm.transform.DOKill();
        arm.transform.DORotate(new Vector3(0, 0, difference * degreePerWeight), 0.2f);
        GlobalFlowchart.GetFlowchart().SetIntegerVariable(foodWeightVariable.Key, totalWeight);

        // targetWeight is a float compared with the int total, so only a whole-number target can
        // match.
        if(totalWeight == targetWeight){
            flowchart.ExecuteBlock(flowchartSuccessBlock);
        }
    }

    public void UpdateSprite()
    {
        var food0Index = GlobalFlowchart.GetFlowchart().GetIntegerVariable(food0Variable.Key);
        var food1Index = GlobalFlowchart.GetFlowchart().GetIntegerVariable(food1Variable.Key);

        UpdateSpriteFood(food0SpriteRenderer, food0Index);
        UpdateSpriteFood(food1SpriteRenderer, food1Index);

        var totalWeight = GetFoodWeight(food0Index) + GetFoodWeight(food1Index);

        // The arithmetic is integer before flooring. With weights 1, 2, 3, 5 the max is 8, and
        // with five sprites a total of 5 maps to 5*4/8 = 2 while a total of 8 maps to index 4.
        var spriteIndex = Mathf.FloorToInt(totalWeight * (scaleSpriteList.Count - 1) / GetMaxWeight());
        GlobalFlowchart.GetFlowchart().SetIntegerVariable(foodWeightVariable.Key, totalWeight);

        if (totalWeight == targetWeight)
        {
            scaleSpriteRenderer.sprite = scaleBalancedSprite;
            // The balanced case uses the middle height slot, index 2 for five sprites, which
            // GetFoodPositionY never returns for unbalanced totals.
            var posY = GetFoodPositionYWithProperIndex(scaleSpriteList.Count / 2);
            SetSpriteFoodPosY(food0SpriteRenderer, posY);
            SetSpriteFoodPosY(food1SpriteRenderer, posY);
            SetSpriteFoodPosY(chocolateSpriteRenderer, posY);

            flowchart.ExecuteBlock(flowchartSuccessBlock);
        }
        else
        {
            scaleSpriteRenderer.sprite = scaleSpriteList[spriteIndex];
            var posY = GetFoodPositionY(spriteIndex);
            SetSpriteFoodPosY(food0SpriteRenderer, posY);
            SetSpriteFoodPosY(food1SpriteRenderer, posY);
            // The chocolate takes the mirrored slot: sprite index 0 of five uses index 4, which
            // GetFoodPositionY shifts to height slot 5.
            SetSpriteFoodPosY(chocolateSpriteRenderer, GetFoodPositionY(scaleSpriteList.Count - (spriteIndex + 1)));
        }
    }

    /// <summary>
    /// Returns the sum of the two heaviest weights, the largest total two slots can hold. Sorting a
    /// copy leaves foodWeightList in its original order.
    /// </summary>
    public int GetMaxWeight()
    {
        List<int> copy = new List<int>(foodWeightList);
        copy.Sort();
        return copy[copy.Count - 1] + copy[copy.Count - 2];
    }

    public int GetFoodWeight(int index)
    {
        return index >= 0 ? foodWeightList[index] : 0;
    }

    private float GetFoodPositionY(int index)
    {
        // Shifts indices at or above the middle up by one, skipping the balanced height. With five
        // sprites, 0 and 1 stay the same while 2, 3 and 4 become 3, 4 and 5.
        if (index < scaleSpriteList.Count / 2)
            return GetFoodPositionYWithProperIndex(index);

        return GetFoodPositionYWithProperIndex(index + 1);
    }

    private float GetFoodPositionYWithProperIndex(int index)
    {
        // Heights step down from highestFoodPosY; with 0.19 and 0.04, index 3 gives 0.07.
        return highestFoodPosY - index * deltaFoodPosY;
    }

    private void SetSpriteFoodPosY(SpriteRenderer sr, float y)
    {
        var pos = sr.gameObject.transform.localPosition;
        pos.y = y;
        sr.gameObject.transform.localPosition = pos;
    }
}
