using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The on-screen touch buttons, read by the input facade like keys.
public class TouchControlTests : GameTest
{
    [Fact]
    public void TouchButtonsPressLikeKeysAndThePauseButtonOpensThePauseMenu()
    {
        NewGame();
        var touch = IngameTouchControllerManager.Instance;
        var pointer = new PointerEventData(EventSystem.current);
        void Refresh() { touch.gameObject.SetActive(true); Frames(1); }

        Refresh(); // its Update hooks the buttons and then switches the controls off again
        Assert.False(touch.gameObject.activeSelf);
        touch.leftButton.OnPointerDown(pointer);
        Refresh();
        Assert.True(InputManager.Instance.CheckIfInputLeftWasPressed());
        Assert.True(InputManager.Instance.CheckIfInputMoveLeftIsPressed());
        touch.leftButton.OnPointerExit(pointer);
        Refresh();
        Assert.True(InputManager.Instance.CheckIfInputLeftWasReleased());
        Assert.False(InputManager.Instance.CheckIfInputLeftIsPressed());

        touch.pauseButton.OnPointerDown(pointer);
        Assert.True(PauseMenu.Instance.isOpen);
    }
}
