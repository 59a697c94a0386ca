/*
 * Shows the dialogue log from the global flowchart in a fixed pool of boxes created once, and
 * scrolls it while up or down is held, speeding up the longer it is held. Opening fills the pool,
 * forces a layout rebuild so the scrollbar matches the new content height, and resets the scroll
 * speed. UpdateDefault calls Scroll every frame an input is held.
 */
using Fungus;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuChildHistory : PauseMenuChild
{
    public GameObject backOption;

    public RectTransform logDialogMask;
    public RectTransform logDialogBoxContainer;
    public LogDialogBoxUI[] logDialogBoxArr;
    public GameObject logDialogBoxPrefab;
    public Scrollbar scrollbar;
    bool sfxPlayed = false;


    float incSpeedScroll = 18f;
    float maxSpeedScroll = 250;
    float minSpeedScroll = 70;

    public float currentSpeedScroll;

    protected override void InitOverride()
    {
        // The pool has LOG_DIALOG_LIMIT boxes, so the log list cannot hold more entries than that
        // when the page opens.
        logDialogBoxArr = new LogDialogBoxUI[AsftuMainManager.LOG_DIALOG_LIMIT];
        for (int i = 0; i < AsftuMainManager.LOG_DIALOG_LIMIT; i++)
        {
            LogDialogBoxUI logDialogBox = Instantiate(logDialogBoxPrefab, logDialogBoxContainer).GetComponent<LogDialogBoxUI>();
            logDialogBoxArr[i] = logDialogBox;
        }
        scrollbar.size = 0f;

    }

    protected override void OpenOverride(bool reset = true)
    {
        GlobalFlowchart globalFlowchart = GlobalFlowchart.GetFlowchart();

        int i = 0;
        // i carries over between the loops: the log entries fill the first boxes, and the second
        // loop hides every remaining one.
        for (; i < globalFlowchart.logDialogList.Count; i++)
        {
            logDialogBoxArr[i].Show(globalFlowchart.logDialogList[i]);
        }
        for (; i < AsftuMainManager.LOG_DIALOG_LIMIT; i++)
        {
            logDialogBoxArr[i].Hide();
        }


        // Fix scrollbar
        LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        // Every child layout is rebuilt immediately so the content size is final before the
        // scrollbar value is set. Otherwise the value would apply to the old size.
        foreach (RectTransform rectTransform in GetComponentsInChildren<RectTransform>())
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        }

        Canvas.ForceUpdateCanvases();

        scrollbar.value = 0;


        pauseMenu.SetTitleText(LocalizationGlobalKey.textLog);

        ResetSpeedScroll();

        pauseMenu.ShowBottomButtonLegend(PlayerKeybinding.KeyBindingType.Cancel, LocalizationGlobalKey.back);
        pauseMenu.SetBackButtonVisibility(true);

    }

    public void FixScrollBar()
    {
        // Content no taller than the mask cannot scroll, so the bar is pinned at 1.
        if (logDialogBoxContainer.sizeDelta.y <= logDialogMask.sizeDelta.y)
        {

            scrollbar.value = 1;
        }
    }

    public override void UpdateDefault()
    {
        if (InputManager.Instance.CheckIfInputDownIsPressed())
        {
            Scroll(false, currentSpeedScroll);
            IncreaseSpeedScroll();
        }
        else if (InputManager.Instance.CheckIfInputUpIsPressed())
        {
            Scroll(true, currentSpeedScroll);
            IncreaseSpeedScroll();

        }
        else
        {
            // Releasing both directions lets the select sound play again on the next press and
            // drops the speed back to the minimum.
            sfxPlayed = false;
            ResetSpeedScroll();
        }
        base.UpdateDefault();

    }

    void IncreaseSpeedScroll()
    {
        // Speed grows by 18 per second, from 70 up to 250, so it reaches the cap after 10 seconds
        // of holding. Unscaled time keeps this independent of Time.timeScale.
        currentSpeedScroll += incSpeedScroll * Time.unscaledDeltaTime;
        if (currentSpeedScroll > maxSpeedScroll)
            currentSpeedScroll = maxSpeedScroll;
    }

    void ResetSpeedScroll()
    {
        currentSpeedScroll = minSpeedScroll;
    }

    public override void InputConfirm()
    {
        InputCancel();
    }

    public override void InputCancel()
    {

        pauseMenu.childMain.Open(false);
        Close();

    }

    public override void Close()
    {
        // The cancel sound only plays when the page was active.
        if (gameObject.activeInHierarchy)
        {
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel");
        }
        base.Close();
    }

    public void Scroll(bool up, float speed)
    {
        if (!sfxPlayed)
        {
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select");
            sfxPlayed = true;
        }
        Debug.Log(speed);
        // Converts a distance in units into a fraction of the content height. At speed 70, a 0.02
        // s frame and 1400-unit content, t = 1.4 / 1400 = 0.001.
        float t = (speed * Time.unscaledDeltaTime) / logDialogBoxContainer.sizeDelta.y;

        if (up)
            scrollbar.value += t;
        else
            scrollbar.value -= t;


    }

}
