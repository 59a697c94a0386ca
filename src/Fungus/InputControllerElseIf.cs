/*
 * Else-if form of InputControllerCondition: IsElseIf, with true from OpenBlock and CloseBlock,
 * makes it end the preceding branch and start its own.
 */
using UnityEngine;

namespace Fungus
{
    [AddComponentMenu("")]
    public class InputControllerElseIf : InputControllerCondition 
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
