/*
 * A Fungus command that sets an Image's alpha to the FloatData value, which defaults to 1, and
 * then continues immediately. Its summary flags a missing image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fungus
{

    [CommandInfo("UI",
        "SetImageAlpha",
        "SetImageAlpha")]
    public class SetImageAlpha : Command
    {
        [SerializeField] private Image image;
        [SerializeField] private FloatData alpha = new FloatData(1.0f);
    
        public override void OnEnter()
        {
            image.SetAlpha(alpha.Value);
            Continue();
        }

        public override string GetSummary()
        {
            if (image == null)
            {
                return "Error: no image";
            }

            return $"{image.name} to {alpha.Value}" ;
        }
    }
}
