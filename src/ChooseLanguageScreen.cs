/*
 * Language picker shown before some follow-up step: left and right cycle through the localization
 * library's languages and apply each one immediately. Confirm hides the screen, re-enables the
 * pause menu and runs the action passed to Show.
 */
using System;
using UnityEngine;

public class ChooseLanguageScreen : MonoBehaviour
{
    public LocalizedTextMeshPro languageText;
    System.Action nextAction;

    public void Show(System.Action nextAction)
    {
        this.nextAction = nextAction;
        gameObject.SetActive(true);
        PauseMenu.enableToOpen = false;
    }

    void Update()
    {
        if (InputManager.Instance.CheckIfInputLeftWasPressed())
        {
            ChangeLanguage(-1);
        }
        else if (InputManager.Instance.CheckIfInputRightWasPressed())
        {
            ChangeLanguage(1);
        }
        else if (InputManager.Instance.CheckIfInputConfirmWasPressed())
        {
            gameObject.SetActive(false);
            PauseMenu.enableToOpen = true;

            nextAction.Invoke();
        }
    }

    /// <summary>
    /// Wraps around the language list: with 4 languages, +1 from index 3 gives 4, minus 4 is 0; -1
    /// from 0 gives -1, plus 4 is 3. A single correction only works while the step is no larger
    /// than the count.
    /// </summary>
    void ChangeLanguage(int val)
    {
        int index = LocalizationManager.ActiveLanguageIndex;
        index += val;
        if (index >= LocalizationManager.Library.languageDataList.Count)
        {
            index -= LocalizationManager.Library.languageDataList.Count;
        }
        else if (index < 0)
        {
            index += LocalizationManager.Library.languageDataList.Count;
        }

        LocalizationManager.SetActiveLanguage(index);
    }
}
