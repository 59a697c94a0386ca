/*
 * Base class for pause menu panels. Init links the panel to its PauseMenu, and Open makes it the
 * menu's current child, closing any other child and clearing the bottom legends. UpdateDefault,
 * called each frame by the menu, routes one directional, confirm or cancel press per frame to
 * virtual handlers that subclasses override.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuChild : MonoBehaviour
{
    protected PauseMenu pauseMenu;

    /// <summary>
    /// Must run before Open or UpdateDefault, which both use pauseMenu; PauseMenu calls it in
    /// Awake.
    /// </summary>
    public void Init(PauseMenu pauseMenu)
    {
        this.pauseMenu = pauseMenu;
        InitOverride();
    }

    protected virtual void InitOverride() { }

    public void Open(bool reset = true)
    {
        this.gameObject.SetActive(true);
        // Legends are cleared before OpenOverride runs, so a subclass can show its own legends
        // there.
        pauseMenu.HideBottomButtonLegends();
        // Reopening the current child does not close it first.
        if (pauseMenu.currentOpenedChild != null && pauseMenu.currentOpenedChild != this)
        {
            pauseMenu.currentOpenedChild.Close();
        }
        pauseMenu.currentOpenedChild = this;

        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());

        OpenOverride(reset);
    }

    protected virtual void OpenOverride(bool reset = true) { }

    public virtual void Close()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The else-if chain handles only the first pressed input, checked in the order down, up, left,
    /// right, confirm, cancel.
    /// </summary>
    public virtual void UpdateDefault()
    {
        if(InputManager.Instance.CheckIfInputDownWasPressed())
        {
            InputDown();
        }
        else if (InputManager.Instance.CheckIfInputUpWasPressed())
        {
            InputUp();
        }
        else if (InputManager.Instance.CheckIfInputLeftWasPressed())
        {
            InputLeft();
        }
        else if (InputManager.Instance.CheckIfInputRightWasPressed())
        {
            InputRight();
        }
        else if (InputManager.Instance.CheckIfInputConfirmWasPressed())
        {
            InputConfirm();
        }
        else if (InputManager.Instance.CheckIfInputCancelWasPressed())
        {
            InputCancel();
        }
    }

    public virtual void InputDown()
    {
    }
    public virtual void InputUp()
    {
    }
    public virtual void InputLeft()
    {
    }
    public virtual void InputRight()
    {
    }
    public virtual void InputConfirm()
    {
    }
    public virtual void InputCancel()
    {
    }
}
