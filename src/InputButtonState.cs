/// <summary>
/// The state of one on-screen touch button, read like a physical button. Press and Release come from
/// pointer events at any time; Update, called once per frame, turns them into this frame's edges.
/// </summary>
public class InputButtonState
{
    private bool down;
    private bool pressedSinceUpdate;
    private bool releasedSinceUpdate;

    public bool IsPressed { get; private set; }
    public bool WasPressed { get; private set; }
    public bool WasReleased { get; private set; }

    public void Press()
    {
        if (!down)
        {
            down = true;
            pressedSinceUpdate = true;
        }
    }

    public void Release()
    {
        if (down)
        {
            down = false;
            releasedSinceUpdate = true;
        }
    }

    /// <summary>
    /// A press and release between two updates still counts as one press in this frame.
    /// </summary>
    public void Update()
    {
        WasPressed = pressedSinceUpdate;
        WasReleased = releasedSinceUpdate;
        IsPressed = down || pressedSinceUpdate;
        pressedSinceUpdate = false;
        releasedSinceUpdate = false;
    }
}
