/*
 * Plain If form of InventoryCondition; it adds only the editor button colour.
 */
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

namespace Fungus
{
    public class InventoryIf : InventoryCondition 
    {
        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
    }
}
