/*
 * Main pause page. It builds the list of offered options, then routes a confirmed option to
 * resume, save, load, settings, history, return to the main menu, or quit. The last two first ask
 * for confirmation through the pause menu popup. Going back to the main menu loads that scene and
 * resets the game once it has loaded.
 */
using UnityEngine;
using com.alvaren.asftu;
using UnityEngine.SceneManagement;
using Fungus;
using System;
using UnityEngine.Events;

public class PauseMenuChildMain : PauseMenuChildVerticalList
{
    public PauseMenuButtonUI resumeOption;
	public PauseMenuButtonUI saveOption;
	public PauseMenuButtonUI loadOption;
	public PauseMenuButtonUI settingsOption;
	public PauseMenuButtonUI historyOption;
	public PauseMenuButtonUI mainMenuOption;
	public PauseMenuButtonUI exitOption;


	protected override void InitOverride()
	{
		// When IsPrologue or IsChorusDemo is set, save, load and history are hidden and left out
		// of optionArr. Otherwise all seven options are listed.
		if (AsftuMainManager.IsPrologue || AsftuMainManager.IsChorusDemo)
		{
			saveOption.gameObject.SetActive(false);
			loadOption.gameObject.SetActive(false);
			historyOption.gameObject.SetActive(false);
			optionArr = new[]
			{
				resumeOption,
				settingsOption,
				mainMenuOption,
				exitOption
			};
		}
		else
		{
			optionArr = new[]
			{
				resumeOption,
				settingsOption,
				historyOption,
				saveOption,
				loadOption,
				mainMenuOption,
				exitOption
			};
		}

		for (int i = 0; i < optionArr.Length; i++)
		{
			// Every cursor starts hidden.
			optionArr[i].menuCursor.gameObject.SetActive(false);
		}
	}

	protected override void OpenOverride(bool reset = true)
	{
		// The main-menu option is shown only while in game, but it stays in optionArr either way.
		mainMenuOption.gameObject.SetActive(AsftuMainManager.IsIngame);
		pauseMenu.SetTitleText(LocalizationGlobalKey.paused);

        pauseMenu.ShowBottomButtonLegend(PlayerKeybinding.KeyBindingType.Cancel, LocalizationGlobalKey.back);
        pauseMenu.ShowBottomButtonLegend(PlayerKeybinding.KeyBindingType.Interact, LocalizationGlobalKey.select);
        pauseMenu.SetBackButtonVisibility(false);

        // The base open runs after the title, legends and back button are set.
        base.OpenOverride(reset);
    }

    public override void InputConfirm()
    {
        ClickOption(currentOption);
    }

    public override void ClickOption(PauseMenuButtonUI option)
    {


        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");


        if (option == resumeOption)
        {
            pauseMenu.Close(true);
        }
        else if (option == saveOption)
        {

            pauseMenu.childSaveLoad.OpenSave();
        }
        else if (option == loadOption)
        {
            pauseMenu.childSaveLoad.OpenLoad();
        }
        else if (option == settingsOption)
        {

            pauseMenu.childSettings.Open();
        }
        else if (option == historyOption)
        {
            pauseMenu.childHistory.Open();
        }
        else if (option == mainMenuOption)
        {
            // Yes runs BackToMenu. No only plays the cancel sound.
            pauseMenu.popup.Show(LocalizationGlobalKey.backToMainMenuConfirmationDialog, null, LocalizationGlobalKey.yes, BackToMenu, LocalizationGlobalKey.no, () => AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel"));
        }
        else if (option == exitOption)
        {
            pauseMenu.popup.Show(LocalizationGlobalKey.exitToDesktopConfirmationDialog, null, LocalizationGlobalKey.yes, ExitGame, LocalizationGlobalKey.no, () => AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel"));
        }



    }

    public override void InputCancel()
    {
        pauseMenu.Close(true);
    }

    protected void ExitGame()
    {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");

        // Application.Quit does nothing inside the Unity editor.
        Application.Quit();
    }

    protected void BackToMenu()
    {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");

        // The game reset runs in the scene-loaded callback, after MainMenu has loaded, not before
        // the move starts.
        SceneLoad.MoveScene(new SceneLoadSetting()
        {
            sceneName = "MainMenu",
            fadeType = SceneLoad.SceneLoadFadeType.None,
            onSceneLoadedActionBeforeSave = (scene, loadSceneMode) => { AsftuMainManager.ResetGame(true); }
        });
        // Both menus close right after the scene move is requested.
        InteractionMenu.Instance.Close();
        pauseMenu.Close(true);
    }
}
