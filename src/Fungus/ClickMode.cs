/*
 * Lists four click modes: disabled, or clicking anywhere, on the dialog, or on a button.
 */
namespace Fungus
{
    public enum ClickMode
    {
        Disabled,
        ClickAnywhere,
        ClickOnDialog,
        ClickOnButton,
    }
}
