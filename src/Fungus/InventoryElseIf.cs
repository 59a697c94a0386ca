/*
 * Else-if form of InventoryCondition: IsElseIf, with true from OpenBlock and CloseBlock, lets it
 * end the previous branch's block and open its own.
 */
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

namespace Fungus
{
    [AddComponentMenu("")]
    public class InventoryElseIf : InventoryCondition 
    {
        protected override bool IsElseIf { get { return true; } }

        public override bool OpenBlock()
        {
            return true;
        }
        public override bool CloseBlock()
        {
            return true;
        }
        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
    }
}
