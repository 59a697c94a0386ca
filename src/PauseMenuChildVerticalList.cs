/*
 * A base class for pause-menu pages shown as a vertical list. indexOption picks the focused entry
 * of optionArr, and currentOption remembers it so UpdateOption can hide the old cursor before
 * showing the new one. Up and down wrap around the ends and skip entries whose GameObject is
 * inactive.
 */
using UnityEngine;
using System;

public abstract class PauseMenuChildVerticalList : PauseMenuChild {

    protected int indexOption;

    [SerializeField]
    protected PauseMenuButtonUI[] optionArr;

    protected PauseMenuButtonUI currentOption;

    /// <summary>
    /// With reset false the previous index is kept, so reopening the page restores the focus.
    /// </summary>
    protected override void OpenOverride(bool reset = true) {
        if(reset) {
            indexOption = 0;
        }
        UpdateOption();
        base.OpenOverride(reset);
    }
    protected virtual void UpdateOption() {
        if(currentOption != null) {
            currentOption.menuCursor.gameObject.SetActive(false);
        }
        currentOption = optionArr[indexOption];
        currentOption.menuCursor.gameObject.SetActive(true);
    }
    public override void InputDown() {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select", 0);

        // With six entries, index 5 becomes 6 and wraps to 0, and InputUp from 0 wraps to 5. The
        // recursion that skips inactive entries needs at least one active entry.
        indexOption++;
        if(indexOption >= optionArr.Length) {
            indexOption = 0;
        }
        if(!optionArr[indexOption].gameObject.activeInHierarchy) {
            InputDown();
        } else {
            UpdateOption();
        }
    }
    public override void InputUp() {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select", 0);

        indexOption--;
        if(indexOption < 0) {
            indexOption = optionArr.Length - 1;
        }
        if(!optionArr[indexOption].gameObject.activeInHierarchy) {
            InputUp();
        } else {
            UpdateOption();
        }
    }
    public virtual void FocusOption(PauseMenuButtonUI option) {
        // option must be in optionArr, because IndexOf returns -1 otherwise.
        indexOption = Array.IndexOf<PauseMenuButtonUI>(optionArr, option);
        UpdateOption();
    }
    public virtual void ClickOption(PauseMenuButtonUI option) {
    }
}
