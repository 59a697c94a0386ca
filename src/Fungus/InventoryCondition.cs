/*
 * Base for inventory conditions that check whether an item's name is in the session's current item
 * list. The owned flag chooses whether presence or absence counts as true.
 */
using System;
using UnityEngine;
using com.alvaren.asftu;

namespace Fungus
{
    public abstract class InventoryCondition : Condition 
    {
        public InteractionItemObject item;
        public bool owned;

        protected override bool EvaluateCondition()
        {
            // With no item assigned the condition is false, whatever owned is set to.
            if (item == null) {
                return false;
            }
            // Matching is by name: with owned false and the name absent from the list, false ==
            // false gives true.
            return AsftuMainManager.CurrentSessionData.currentItemList.Contains(item.name) == owned;
        }
        public override string GetSummary()
		{
			if (item == null) {
                return "Error: No item selected";
            }
            string summary = item.name + " ";
            if (!owned) {
                summary += "not ";
            }
            summary += "owned";
            return summary;
		}
        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
        protected override bool HasNeededProperties()
        {
            return item != null;
        }
    }
}
