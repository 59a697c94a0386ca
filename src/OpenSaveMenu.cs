/*
 * Fungus command that asks for confirmation and then opens the save menu through the pause menu.
 * Yes opens the save screen with CloseMenu as its close callback, and No calls CloseMenu directly.
 * The block continues only from CloseMenu.
 */
using UnityEngine;
using Fungus;


[CommandInfo("Save", "Open Save Menu", "Open Save Menu")]
public class OpenSaveMenu : Command
{
    /// <summary>
    /// This is read once when the command object is created, so it holds whatever
    /// PauseMenu.Instance was at that moment.
    /// </summary>
    PauseMenu menu = PauseMenu.Instance;

    public override void OnEnter()
    {
        // During the prologue no popup is shown and the block continues at once.
        if (AsftuMainManager.IsPrologue)
        {
            Continue();
            return;
        }

        // This stops the pause menu from opening while the popup is up. CloseMenu turns it back
        // on.
        PauseMenu.enableToOpen = false;
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");

        menu.popup.Show(LocalizationGlobalKey.saveConfirmation, null, LocalizationGlobalKey.yes, OpenMenu, LocalizationGlobalKey.no, CloseMenu);
    }

    void OpenMenu()
    {
        menu.childSaveLoad.ForceOpenSaveMenu(null, CloseMenu);
    }

    public void CloseMenu()
    {
        PauseMenu.enableToOpen = true;

        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel");
        menu.ForceCloseMenu();

        Continue();
    }
}
