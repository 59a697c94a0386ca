/*
 * Runs a menu of child buttons that the player steps through with up and down input. Awake
 * collects the child PauseMenuButtonUI components, the index wraps at both ends, and
 * HighlightOption shows only the selected button's cursor. Confirm broadcasts Fungus messages
 * whose names are set in the inspector.
 */
using Fungus;
using UnityEngine;

public class ArcadeMainMenu : PauseMenuChild
{
    int indexOption;
    PauseMenuButtonUI[] optionArr;

    [SerializeField] string startMessage;
    [SerializeField] string resetScoreMessage;
    [SerializeField] string exitMessage;

    void Awake()
    {
        optionArr = GetComponentsInChildren<PauseMenuButtonUI>();
    }

    void Start()
    {
        HighlightOption();
    }

    /// <summary>
    /// Hides the base Update with new and calls UpdateDefault only while
    /// AsftuMainManager.NeedToPauseGame is false.
    /// </summary>
    public new void Update()
    {
        if (!AsftuMainManager.NeedToPauseGame)
        {
            UpdateDefault();
        }
    }

    public override void InputUp()
    {
        indexOption -= 1;

        // For example, with three buttons, pressing up at index 0 moves to index 2.
        if (indexOption < 0)
        {
            // Wrap around, last option
            indexOption = optionArr.Length - 1;
        }

        HighlightOption();
    }

    public override void InputDown()
    {
        indexOption++;

        if (indexOption >= optionArr.Length)
        {
            // Wrap around, first option
            indexOption = 0;
        }

        HighlightOption();
    }

    /// <summary>
    /// Index 0 starts and index 1 exits; any higher index does nothing on confirm.
    /// </summary>
    public override void InputConfirm()
    {
        if (indexOption == 0)
        {
            StartArcade();
        }
        else if (indexOption == 1)
        {
            ExitArcade();
        }
    }

    void HighlightOption()
    {
        for (int i=0; i< optionArr.Length; i++)
        {
            if(i == indexOption)
            {
                optionArr[i].menuCursor.gameObject.SetActive(true);
            }
            else
            {
                optionArr[i].menuCursor.gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// The start message is sent before the score reset message.
    /// </summary>
    public void StartArcade()
    {
        Flowchart.BroadcastFungusMessage(startMessage);
        Flowchart.BroadcastFungusMessage(resetScoreMessage);
    }

    public void ExitArcade()
    {
        Flowchart.BroadcastFungusMessage(exitMessage);
    }
}
