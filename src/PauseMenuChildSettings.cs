/*
 * The settings page of the pause menu, laid out as a vertical list where left and right edit the
 * focused setting in place. Opening it refreshes every value label from ResolutionManager,
 * LocalizationManager and the main save data. It then rebuilds the option list so that the
 * language entry appears only outside gameplay. Volume, rumble and language changes take effect at
 * once, writing to AsftuSaveManager's main data, the audio buses or LocalizationManager, and the
 * main data is saved when the page closes. Confirm opens the control configuration page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PauseMenuChildSettings : PauseMenuChildVerticalList {

    public PauseMenuButtonSettingsUI languageOption;
    public TextMeshProUGUI languageValueOption;
    public PauseMenuButtonSettingsUI resolutionOption;
    public TextMeshProUGUI resolutionValueOption;
    public PauseMenuButtonSettingsUI displayOption;
    public TextMeshProUGUI displayValueOption;
    public PauseMenuButtonSettingsUI soundOption;
    public Image soundBarOption;
    public PauseMenuButtonSettingsUI musicOption;
    public Image musicBarOption;
    public PauseMenuButtonSettingsUI rumbleOption;
    public TextMeshProUGUI rumbleOptionOption;
    public PauseMenuButtonUI controlConfigButton;
    public PauseMenuButtonUI defaultOption;

    private float soundVolume;
    private float musicVolume;

    /// <summary>
    /// The rumble and defaults rows are hidden and left out of optionArr, so up and down never land
    /// on them. Every cursor and arrow starts hidden so that UpdateOption later shows only the
    /// focused row's.
    /// </summary>
    protected override void InitOverride() {
        rumbleOption.gameObject.SetActive(false);
        defaultOption.gameObject.SetActive(false);

        optionArr = new PauseMenuButtonUI[]{languageOption, resolutionOption, displayOption, soundOption, musicOption, controlConfigButton};

        for(int i = 0; i < optionArr.Length; i++) {
            optionArr[i].menuCursor.gameObject.SetActive(false);
            PauseMenuButtonSettingsUI settingsButton = optionArr[i] as PauseMenuButtonSettingsUI;
            if(settingsButton != null) {
                settingsButton.highlightArrow.gameObject.SetActive(false);
            }
        }
    }
    protected override void OpenOverride(bool reset = true) {
        // Resolutions must be filled before RefreshResolutionValue indexes into it below.
        if(!ResolutionManager.HasInitialized) {
            ResolutionManager.InitResolution();
        }

        RefreshLanguageValue();
        RefreshDisplayValue();
        RefreshResolutionValue();
        RefreshVolumeBar(soundBarOption, AsftuSaveManager.Instance.mainData.masterSoundVolume);
        RefreshVolumeBar(musicBarOption, AsftuSaveManager.Instance.mainData.masterMusicVolume);
        RefreshRumbleValue();

        // This is zeroed whatever reset says, so an index from the six-entry list can't point past
        // the end of the five-entry in-game list.
        indexOption = 0;
        // In game the language row is hidden and is also dropped from optionArr below, so
        // navigation matches the visible rows.
        languageOption.gameObject.SetActive(!AsftuMainManager.IsIngame);

        if(AsftuMainManager.IsIngame) {
            optionArr = new PauseMenuButtonUI[] { resolutionOption, displayOption, soundOption, musicOption, controlConfigButton };
        } else {
            optionArr = new PauseMenuButtonUI[] { languageOption, resolutionOption, displayOption, soundOption, musicOption, controlConfigButton };
        }

        pauseMenu.SetTitleText(LocalizationGlobalKey.settings);
        pauseMenu.ShowBottomButtonLegend(PlayerKeybinding.KeyBindingType.Cancel, LocalizationGlobalKey.back);
        pauseMenu.ShowBottomButtonLegend(PlayerKeybinding.KeyBindingType.Interact, LocalizationGlobalKey.select);
        pauseMenu.SetBackButtonVisibility(true);

        base.OpenOverride(reset);
    }
    /// <summary>
    /// Extends the base version with the highlightArrow of settings rows. The previous row is
    /// cleared before currentOption moves, so only the focused row shows its cursor and arrow. The
    /// as cast yields null for plain buttons such as controlConfigButton, which have only a cursor.
    /// </summary>
    protected override void UpdateOption() {
        if(currentOption != null) {
            currentOption.menuCursor.gameObject.SetActive(false);
            PauseMenuButtonSettingsUI previousSettingsButton = currentOption as PauseMenuButtonSettingsUI;
            if(previousSettingsButton != null) {
                previousSettingsButton.highlightArrow.gameObject.SetActive(false);
            }
        }
        // indexOption must lie within optionArr; callers wrap it or zero it first.
        currentOption = optionArr[indexOption];
        currentOption.menuCursor.gameObject.SetActive(true);
        PauseMenuButtonSettingsUI settingsButton = currentOption as PauseMenuButtonSettingsUI;
        if(settingsButton != null) {
            settingsButton.highlightArrow.gameObject.SetActive(true);
        }
    }
    public override void InputConfirm() {
        ClickOption(currentOption);
    }
    public override void ClickOption(PauseMenuButtonUI option) {
        // Confirm does something only for controlConfigButton and defaultOption; the other rows
        // change with left and right.
        if((option == controlConfigButton)) {
            pauseMenu.childControlConfig.Open(true);
        } else if(option == defaultOption) {
            // Restores the defaults: the largest resolution index, fullscreen, sound and music at
            // 1 (ambience follows music) and rumble on. The labels are then refreshed from the new
            // values.
            ResolutionManager.ChangeResolution(ResolutionManager.FindLargestIndexResolution());
            StartCoroutine(DoChangeDisplay(true));
            AsftuSaveManager.Instance.mainData.masterSoundVolume = 1;
            AsftuSaveManager.Instance.mainData.masterMusicVolume = 1;
            AudioManager.Instance.ChangeVolume(AudioManager.Instance.soundBus, AsftuSaveManager.Instance.mainData.masterSoundVolume);
            AudioManager.Instance.ChangeVolume(AudioManager.Instance.musicBus, AsftuSaveManager.Instance.mainData.masterMusicVolume);
            AudioManager.Instance.ChangeVolume(AudioManager.Instance.ambnBus, AsftuSaveManager.Instance.mainData.masterMusicVolume);
            AsftuSaveManager.Instance.mainData.rumble = true;

            RefreshLanguageValue();
            // This runs before DoChangeDisplay has waited its frame, so the coroutine refreshes
            // the display label again afterwards.
            RefreshDisplayValue();
            RefreshResolutionValue();
            RefreshVolumeBar(soundBarOption, AsftuSaveManager.Instance.mainData.masterSoundVolume);
            RefreshVolumeBar(musicBarOption, AsftuSaveManager.Instance.mainData.masterMusicVolume);
            RefreshRumbleValue();
        }
    }
    /// <summary>
    /// Left and right differ only in the sign of the step. The display row flips in either
    /// direction because it has two states, and rumble toggles the same way.
    /// </summary>
    public override void InputLeft() {
        if(currentOption == languageOption) {
            ChangeLanguage(-1);
        } else if(currentOption == resolutionOption) {
            // The label is read back from ResolutionManager.indexResolution after the change, not
            // taken from the requested index.
            ResolutionManager.ChangeResolution(ResolutionManager.indexResolution - 1);
            RefreshResolutionValue();
        } else if(currentOption == displayOption) {
            StartCoroutine(DoChangeDisplay(!Screen.fullScreen));
        } else if(currentOption == soundOption) {
            ChangeSFXVolume(-0.1f);
        } else if(currentOption == musicOption) {
            ChangeMusicVolume(-0.1f);
        } else if(currentOption == rumbleOption) {
            ChangeRumble();
        }
    }
    public override void InputRight() {
        if(currentOption == languageOption) {
            ChangeLanguage(1);
        } else if(currentOption == resolutionOption) {
            ResolutionManager.ChangeResolution(ResolutionManager.indexResolution + 1);
            RefreshResolutionValue();
        } else if(currentOption == displayOption) {
            StartCoroutine(DoChangeDisplay(!Screen.fullScreen));
        } else if(currentOption == soundOption) {
            ChangeSFXVolume(0.1f);
        } else if(currentOption == musicOption) {
            ChangeMusicVolume(0.1f);
        } else if(currentOption == rumbleOption) {
            ChangeRumble();
        }
    }
    public override void InputCancel() {
        // In game, cancel returns to the main pause page; outside the game, the whole pause menu
        // closes.
        if(AsftuMainManager.IsIngame) {
            pauseMenu.childMain.Open(false);
            Close();
        } else {
            pauseMenu.Close(true);
        }
    }
    public override void Close() {
        // The cancel sound plays only while the page is visible, but SaveMainData runs on every
        // Close and carries the volume and rumble changes made here.
        if(gameObject.activeInHierarchy) {
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel", 0);
        }
        AsftuSaveManager.Instance.SaveMainData();
        base.Close();
    }
    private void ChangeLanguage(int step) {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select", 0);
        int language = LocalizationManager.ActiveLanguageIndex;

        if(AsftuMainManager.IsChorusDemo) {
            //limit to jp and eng
            if(step != 0) {
                // In the demo, any nonzero step chooses between the two named languages by whether
                // the active index is 0, so the step's size and direction don't matter.
                if(language == 0) {
                    LocalizationManager.SetActiveLanguage("Japanese");
                } else {
                    LocalizationManager.SetActiveLanguage("English");
                }
            }
        } else {
            int count = LocalizationManager.Library.languageDataList.Count;
            // Each step is corrected by one wrap. With 5 languages, index 4 + 1 = 5 becomes 0, and
            // 0 - 1 = -1 becomes 4. The callers here only pass ±1, so one correction is enough.
            language += step;
            if(language >= count) {
                language -= count;
            } else if(language < 0) {
                language += count;
            }
            LocalizationManager.SetActiveLanguage(language);
        }
        // Reopens without resetting the cursor so every label is read again in the new language;
        // Open hides the shown legends before they are shown again.
        Open(false);
    }
    private void RefreshLanguageValue() {
        languageValueOption.text = LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.languageName);
    }
    private void RefreshDisplayValue() {
        if(Screen.fullScreen) {
            displayValueOption.text = LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.fullscreen);
        } else {
            displayValueOption.text = LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.windowed);
        }
    }
    public void RefreshResolutionValue() {
        // The label reads width x height; for example, a 1920 by 1080 entry shows "1920x1080".
        Resolution r = ResolutionManager.Resolutions[ResolutionManager.indexResolution];
        resolutionValueOption.text = r.width.ToString() + "x" + r.height.ToString();
    }
    public void ChangeSFXVolume(float deltaVolume) {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select", 0);

        // Steps arrive as ±0.1 and are clamped to the range 0 to 1 (0.95 + 0.1 gives 1, and 0.05 -
        // 0.1 gives 0). The result goes to the saved data, to Unity's global AudioListener.volume
        // and to the sound bus.
        AudioListener.volume = AsftuSaveManager.Instance.mainData.masterSoundVolume = Mathf.Clamp(AsftuSaveManager.Instance.mainData.masterSoundVolume + deltaVolume, 0, 1);
        RefreshVolumeBar(soundBarOption, AsftuSaveManager.Instance.mainData.masterSoundVolume);
        AudioManager.Instance.ChangeVolume(AudioManager.Instance.soundBus, AsftuSaveManager.Instance.mainData.masterSoundVolume);
    }
    public void ChangeMusicVolume(float deltaVolume) {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select", 0);

        // Music volume drives both the music and ambience buses, so this page has no separate
        // ambience setting.
        AsftuSaveManager.Instance.mainData.masterMusicVolume = Mathf.Clamp(AsftuSaveManager.Instance.mainData.masterMusicVolume + deltaVolume, 0, 1);
        RefreshVolumeBar(musicBarOption, AsftuSaveManager.Instance.mainData.masterMusicVolume);
        AudioManager.Instance.ChangeVolume(AudioManager.Instance.musicBus, AsftuSaveManager.Instance.mainData.masterMusicVolume);
        AudioManager.Instance.ChangeVolume(AudioManager.Instance.ambnBus, AsftuSaveManager.Instance.mainData.masterMusicVolume);
    }
    public void RefreshVolumeBar(Image bar, float value) {
        Vector2 sizeDelta = bar.rectTransform.sizeDelta;
        // The bar's width is the volume times 64 units: 0.5 gives 32, and 1 gives the full 64.
        // Only the width changes.
        sizeDelta.x = value * 64;
        bar.rectTransform.sizeDelta = sizeDelta;
    }
    /// <summary>
    /// This runs as a coroutine so that the display label can be read back one frame later.
    /// </summary>
    private IEnumerator DoChangeDisplay(bool fullscreen) {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select", 0);

        // Takes the size from the chosen resolution so that switching mode keeps the same size.
        Resolution r = ResolutionManager.Resolutions[ResolutionManager.indexResolution];
        int width = r.width;
        int height = r.height;
        Screen.fullScreen = fullscreen;
        // SetResolution applies the chosen size together with the new mode.
        Screen.SetResolution(width, height, fullscreen);

        // Unity applies a fullscreen change at the end of the frame, so Screen.fullScreen is read
        // only after one yield.
        yield return null;
        RefreshDisplayValue();
    }
    private void ChangeRumble() {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select", 0);

        // Flips the saved flag; SaveMainData stores it when the page closes.
        AsftuSaveManager.Instance.mainData.rumble = !AsftuSaveManager.Instance.mainData.rumble;
        RefreshRumbleValue();
    }
    private void RefreshRumbleValue() {
        if(AsftuSaveManager.Instance.mainData.rumble) {
            rumbleOptionOption.text = LocalizationManager.GetLocalizedValue("Global/on");
        } else {
            rumbleOptionOption.text = LocalizationManager.GetLocalizedValue("Global/off");
        }
    }
}
