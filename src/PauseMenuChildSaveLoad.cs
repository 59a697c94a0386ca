/*
 * Save and load page with one list entry per save slot, working in save or load mode depending on
 * whether OpenSave or OpenLoad opened it. Confirming a slot shows a small panel next to it with a
 * save/load button and a delete button. Whether that panel is active is the page's mode flag: up,
 * down, confirm and cancel act on the panel while it is shown and on the slot list otherwise.
 * Saving and deleting go through the save manager and then redraw that slot. ForceOpenSaveMenu and
 * ForceOpenLoadMenu open the page directly and hold callbacks that run after a save and on close.
 */
using UnityEngine;
using UnityEngine.UI;
using Fungus;
using InControl;
using DG.Tweening;
using System;
using UnityEngine.EventSystems;
using TMPro;

public class PauseMenuChildSaveLoad : PauseMenuChild
{
    /// <summary>
    /// OpenSave or OpenLoad sets this before Open. It decides the button label, which slots
    /// respond, and what SaveLoadButtonDown does.
    /// </summary>
    State state;
    public enum State
    {
        Load,
        Save
    }
    public Color autoSaveColor;
    public GameObject saveSlotPrefab;



    public Scrollbar scrollbar;
    public PauseMenuButtonUI selectedButtonOption;
    public PauseMenuButtonUI saveLoadButton;
    public PauseMenuButtonUI deleteButton;

    /// <summary>
    /// Runs after every successful save while it is set.
    /// </summary>
    Action saveAction;
    /// <summary>
    /// Runs once on the next Close, then is cleared.
    /// </summary>
    Action closeAction;

    [SerializeField]
    ListView listView;



    protected override void InitOverride()
    {
        for (int i = 0; i < AsftuSaveManager.MAX_SAVE_SLOT; i++)
        {
            // A copy of i for the click closure. The for loop shares one i across iterations, so
            // capturing it would give every slot the final value, MAX_SAVE_SLOT.
            int index = i;
            PauseMenuChildSaveSlot saveSlot = Instantiate(saveSlotPrefab, listView.entryContainer).GetComponent<PauseMenuChildSaveSlot>();
            listView.entries.Add(saveSlot);
            saveSlot.index = i;

            saveSlot.SetSelected(false);
            // A click selects the slot and then acts like a confirm press.
            saveSlot.clickEvent.AddListener(
                delegate
                {
                    listView.SelectEntry(index);
                    InputConfirm();
                }
            );

        }

        listView.onSelectEntry += ListView_onSelectEntry;

    }

    private void ListView_onSelectEntry(ListViewEntryInterface newEntry, ListViewEntryInterface previousEntry)
    {
        // Selecting a slot rereads its save data and closes any open button panel.
        RefreshSlot(listView.SelectedEntryIndex);
        HideButtonOptions();
    }

    public void OpenSave()
    {
        state = State.Save;
        pauseMenu.SetTitleText(LocalizationGlobalKey.save);
        Open();
    }

    public void OpenLoad()
    {
        state = State.Load;
        pauseMenu.SetTitleText(LocalizationGlobalKey.load);
        Open();
    }

    protected override void OpenOverride(bool reset = true)
    {
        RefreshSlots();
        listView.ShowEntriesFrom(0);
        // Restores the slot selected when the page last closed. The selection also hides the panel
        // through ListView_onSelectEntry.
        listView.SelectEntry(AsftuSaveManager.Instance.mainData.lastSaveSlotIndex);




        pauseMenu.ShowBottomButtonLegend(PlayerKeybinding.KeyBindingType.Cancel, LocalizationGlobalKey.back);
        pauseMenu.ShowBottomButtonLegend(PlayerKeybinding.KeyBindingType.Interact, LocalizationGlobalKey.select);
        pauseMenu.SetBackButtonVisibility(true);
    }

    private void RefreshSlots(float value = 0f)
    {

        for (int i = 0; i < listView.entries.Count; i++)
        {
            RefreshSlot(i);
        }
    }

    private void RefreshSlot(int index)
    {
        // A null result marks the slot as empty.
        FungusSaveData fungusSaveData = AsftuSaveManager.Instance.GetFungusSaveDataFromSlot(index);
        bool slotUsed = fungusSaveData != null;
        PauseMenuChildSaveSlot saveSlot = listView.entries[index] as PauseMenuChildSaveSlot;

        //Slot Index
        if (index == AsftuSaveManager.AUTO_SAVE_SLOT_INDEX)
        {
            saveSlot.SetAuto(true);
            saveSlot.indexText.text = LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.autoSave);
        }
        else
        {
            saveSlot.SetAuto(false);
            // The raw index goes into {x}, so index 3 shows as slot 3.
            saveSlot.indexText.text = LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.slotX).Replace("{x}", index.ToString());
        }

        //Data
        saveSlot.SetEmpty(!slotUsed);
        if (slotUsed)
        {

            saveSlot.chapterText.text = LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.chapterX).Replace("{x}", fungusSaveData.saveHistory.chapter);
            // saveHistory.modified is read as ticks.
            DateTime slotTime = new DateTime(fungusSaveData.saveHistory.modified);
            saveSlot.dateText.text = slotTime.ToShortDateString();
            saveSlot.hourText.text = slotTime.ToLongTimeString();
            // For example, 3725 seconds gives TotalHours 1.03, so the text is "01" + ":02" =
            // "01:02".
            TimeSpan t = TimeSpan.FromSeconds(fungusSaveData.saveHistory.playTime);
            // Whole hours, so 25 hours of play shows as 25:00.
            saveSlot.playTimeText.text = ((int)t.TotalHours).ToString("00") + t.ToString(@"\:mm");
        }
        else
        {
            saveSlot.emptyText.text = LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.empty);
        }

    }

    void SaveCurrentSlot()
    {

        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");
        // Writes the slot and then the main data, and redraws only that slot.
        AsftuSaveManager.Instance.SaveSlot(listView.SelectedEntryIndex);
        AsftuSaveManager.Instance.SaveMainData();
        RefreshSlot(listView.SelectedEntryIndex);
        HideButtonOptions();

        if (saveAction != null)
            saveAction();
    }

    void DeleteCurrentSlot()
    {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");
        AsftuSaveManager.Instance.DeleteSlot(listView.SelectedEntryIndex);
        AsftuSaveManager.Instance.SaveMainData();
        RefreshSlot(listView.SelectedEntryIndex);
        HideButtonOptions();
    }

    public override void InputConfirm()
    {
        // Confirm runs the highlighted panel button when the panel is shown. Otherwise it opens
        // the panel for the selected slot.
        if (GetButtonOptionVisibility())
        {
            if (selectedButtonOption == deleteButton)
                DeleteButtonDown();
            else
                SaveLoadButtonDown();
        }
        else
        {
            ShowButtonOptions(listView.entries[listView.SelectedEntryIndex] as PauseMenuChildSaveSlot);
        }
    }

    public override void InputCancel()
    {
        if (GetButtonOptionVisibility())
        {
            // The first cancel closes the panel with a sound. Only a second one returns to the
            // main pause list.
            HideButtonOptions(true);
        }
        else
        {
            pauseMenu.childMain.Open(false);
            Close();
        }

    }

    public override void InputDown()
    {
        if (GetButtonOptionVisibility())
        {
            if (selectedButtonOption == saveLoadButton)
            {
                // Moves to delete only when that button is shown, so with a single button the
                // cursor stays put.
                if (deleteButton.gameObject.activeInHierarchy)
                {
                    UpdateSelectedButton(deleteButton);
                }
            }
        }
        else
        {
            listView.Move(1);
        }



    }

    public override void InputUp()
    {
        if (GetButtonOptionVisibility())
        {
            if (selectedButtonOption == deleteButton)
            {
                if (saveLoadButton.gameObject.activeInHierarchy)
                {
                    UpdateSelectedButton(saveLoadButton);
                }

            }
        }
        else
        {
            listView.Move(-1);
        }
    }

    bool GetButtonOptionVisibility()
    {
        // The panel's active state is the only record of whether the buttons have focus.
        return saveLoadButton.transform.parent.gameObject.activeInHierarchy;
    }


    void ShowButtonOptions(PauseMenuChildSaveSlot slot)
    {


        bool saveLoadVisibility = true;
        bool deleteVisibility = true;


        // Load mode refuses empty slots with the cancel sound and shows no panel.
        if (state == State.Load)
        {
            if (AsftuSaveManager.Instance.GetFungusSaveDataFromSlot(slot.index) == null)
            {
                AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel");
                return;
            }

            saveLoadButton.Text.text = LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.load);

        }
        else
        {

            // The autosave slot cannot be saved into by hand, so only delete is offered. An empty
            // autosave slot opens nothing.
            if (slot.index == AsftuSaveManager.AUTO_SAVE_SLOT_INDEX)
            {
                saveLoadVisibility = false;

                if (AsftuSaveManager.Instance.GetFungusSaveDataFromSlot(slot.index) == null)
                {
                    AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel");
                    return;
                }
            }

            saveLoadButton.Text.text = LocalizationManager.GetLocalizedGlobalValue(LocalizationGlobalKey.save);
            // In save mode, delete appears only when the slot holds data, so an empty normal slot
            // offers only save.
            deleteVisibility = AsftuSaveManager.Instance.GetFungusSaveDataFromSlot(slot.index) != null;
        }

        saveLoadButton.gameObject.SetActive(saveLoadVisibility);
        deleteButton.gameObject.SetActive(deleteVisibility);

        // The cursor starts on save/load when that button is visible, and otherwise on delete.
        if (saveLoadVisibility)
        {
            UpdateSelectedButton(saveLoadButton, true);
        }
        else
        {
            UpdateSelectedButton(deleteButton, true);
        }

        saveLoadButton.transform.parent.gameObject.SetActive(true);

        // Lines the panel up vertically with the chosen slot, keeping its x and z.
        Vector3 pos = saveLoadButton.transform.parent.transform.position;
        pos.y = slot.transform.position.y;
        saveLoadButton.transform.parent.transform.position = pos;
    }

    void HideButtonOptions(bool playSFX = false)
    {
        if (playSFX)
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel");

        saveLoadButton.transform.parent.gameObject.SetActive(false);
    }

    void UpdateSelectedButton(PauseMenuButtonUI button, bool isOpening = false)
    {
        AudioManager.Instance.PlaySFX(isOpening ? "event:/SFX/Generic/SFX_Menu_OK" : "event:/SFX/Generic/SFX_Menu_Select");
        saveLoadButton.menuCursor.gameObject.SetActive(false);
        deleteButton.menuCursor.gameObject.SetActive(false);

        selectedButtonOption = button;
        selectedButtonOption.menuCursor.gameObject.SetActive(true);
    }

    public void SaveLoadButtonDown()
    {
        //Load
        if (state == State.Load)
        {
            InputManager.Instance.ClearInputState();
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");
            // Callbacks are cleared before the pause menu closes, so a pending closeAction is
            // dropped when a slot is loaded.
            ResetAction();
            pauseMenu.Close(false);
            AsftuSaveManager.Instance.LoadSlot(listView.SelectedEntryIndex);
            TimeManager.Instance.SetMainTimeScaleMultiplier(1);

        }
        //Save
        else
        {
            // The autosave refusal is repeated here because this public method can be called
            // without going through the panel.
            if (listView.SelectedEntryIndex == AsftuSaveManager.AUTO_SAVE_SLOT_INDEX)
            {
                AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel");

                return;
            }

            //ask confirmation if data already exist
            if (AsftuSaveManager.Instance.GetFungusSaveDataFromSlot(listView.SelectedEntryIndex) != null)
            {
                // An occupied slot needs a yes in the popup before SaveCurrentSlot runs. An empty
                // one saves at once.
                pauseMenu.popup.Show(LocalizationGlobalKey.overwriteConfirmation, null, LocalizationGlobalKey.yes, SaveCurrentSlot, LocalizationGlobalKey.no, () => AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel"));
            }
            else
                SaveCurrentSlot();
        }

    }

    public void DeleteButtonDown()
    {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");
        pauseMenu.popup.Show(LocalizationGlobalKey.deleteConfirmation, null, LocalizationGlobalKey.yes, DeleteCurrentSlot, LocalizationGlobalKey.no, () => AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel"));
    }



    public void ForceOpenSaveMenu(System.Action saveAction, System.Action closeAction)
    {
        // Opens the pause menu first, then replaces its main page with this one.
        pauseMenu.Open(true);
        this.saveAction = saveAction;
        this.closeAction = closeAction;
        pauseMenu.childMain.Close();
        OpenSave();

    }
    public void ForceOpenLoadMenu(System.Action closeAction)
    {
        pauseMenu.Open(true);
        this.closeAction = closeAction;
        pauseMenu.childMain.Close();
        OpenLoad();
    }
    public override void Close()
    {
        if (gameObject.activeInHierarchy)
        {
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel");
        }
        base.Close();

        // Remembers the selected slot so the next open selects it again.
        AsftuSaveManager.Instance.mainData.lastSaveSlotIndex = listView.SelectedEntryIndex;
        // The callback is taken and cleared before it runs, so anything it does, including
        // reopening this page with new callbacks, is not undone by the reset.
        var action = closeAction;
        ResetAction();
        if (action != null)
            action();
    }

    void ResetAction()
    {
        closeAction = saveAction = null;
    }


}
