/*
 * Command that hides a dialog box through ForceHide, passing forceHideImmediately, then continues
 * at once without waiting for the hide to finish.
 */
using System.Linq;
using UnityEngine;

namespace Fungus
{
    [AddComponentMenu("")]
    /// <summary>
    /// Makes the most recent DialogBox fade away from view without deleting it.
    /// </summary>
    public class HideDialog : Command
    {
        [SerializeField] protected DialogBox dialogBox;
        [SerializeField] protected bool forceHideImmediately;

        #region Public members

        public override void OnEnter()
        {
            // An unassigned dialogBox falls back to DialogBox.mainDialogBox, so the field can be
            // left empty to target that box.
            DialogBox targetBox = dialogBox;
            if (targetBox == null)
            {
                targetBox = DialogBox.mainDialogBox;
            }
            targetBox.ForceHide(forceHideImmediately);

            Continue();
        }

        #endregion

        #region Editor caches

        public override Color GetButtonColor()
        {
            return new Color32(184, 210, 235, 255);
        }

        #endregion
    }
}
