namespace Fungus
{
    /// <summary>
    /// Interface for any object which wants to receive input
    /// from the Dialog.
    /// </summary>
    public interface IDialogInputListener
    {
        /// <summary>
        /// Called when the player clicks on the dialog box.
        /// </summary>
        void OnNextLineEvent();
    }
}
