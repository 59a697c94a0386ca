/*
 * Runs the title screen. Awake resets the game and builds a list of localized menu buttons whose
 * actions depend on prologue and save state. Update first waits for any key press, then fades in
 * the button canvas (or, in an expo build, starts a game straight away). After that it moves a
 * clamped selection with up and down and runs the selected action on confirm. UpdateCursorSize
 * runs every frame to keep the cursor frame on the selected label, so the button list must never
 * be empty; every branch of Awake adds New Game.
 */
using com.alvaren.asftu;
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    /// <summary>
    /// Pairs a spawned label with its click action. Its index in buttons is the creation order,
    /// which selectedButtonIndex addresses.
    /// </summary>
    private class ButtonHolder
    {
        public LocalizedTextMeshPro text;
        public System.Action action;
    }
    /// <summary>
    /// Once true, Update ignores all menu input, so a second StartGame cannot be triggered while
    /// the scene loads.
    /// </summary>
    private bool startPlay = false;
    /// <summary>
    /// Switches Update between the press-any-key stage and button navigation; it never goes back to
    /// false.
    /// </summary>
    private bool mainCanvasIsShown = false;

    public TextMeshPro versionText;
    #region BUTTON MENU
    [SerializeField]
    private CanvasGroup mainCanvas;
    [SerializeField]
    private CanvasGroup titleContainer = default;
    [SerializeField]
    private GameObject buttonPrefab;
    [SerializeField]
    private RectTransform buttonContainer;

    private List<ButtonHolder> buttons;
    [SerializeField]
    private RectTransform cursorButton;
    private int selectedButtonIndex;
    #endregion

    public TextMeshPro spaceText;
    public SpriteRenderer title;
    public GameObject mainScreen;
    public GameObject expoScreen;

    void Awake()
    {
		// The expo flag decides which of the two screens is visible; exactly one is active.
		mainScreen.gameObject.SetActive(!GlobalVariableLibrary.Instance.general_isExpoBuild.RuntimeValue);
		expoScreen.gameObject.SetActive(GlobalVariableLibrary.Instance.general_isExpoBuild.RuntimeValue);

        AsftuMainManager.ResetGame(true, true);

        buttons = new List<ButtonHolder>();
        // The prologue offers only New Game and Settings and lets the pause menu open. The full
        // game adds Continue only if slot 0 holds data, Load only if any save exists, and Exit,
        // and keeps the pause menu closed.
        if (AsftuMainManager.IsPrologue)
        {
            CreateButton(LocalizationGlobalKey.newGame, () =>
            {
                AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");
                StartGame(0, "BaseCamp");
            });

            CreateButton(LocalizationGlobalKey.settings, () =>
            {
                PauseMenu.Instance.Open(true);
                PauseMenu.Instance.childSettings.Open(true);
            });
            PauseMenu.enableToOpen = true;
        }
        else
        {
            if (AsftuSaveManager.Instance.SaveDataExist(0))
            {
                CreateButton(LocalizationGlobalKey.continueKey, () =>
                {
                    AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");
                    AsftuSaveManager.Instance.LoadSlot(0);
                });
            }
            
            CreateButton(LocalizationGlobalKey.newGame, () =>
            {
                AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");
                StartGame(0, "BaseCamp");
            });

            if (AsftuSaveManager.Instance.CheckIfAnySaveDataExist())
            {
                CreateButton(LocalizationGlobalKey.loadGame, () =>
                {
                    // The load menu's callback closes the pause menu it was opened through; input
                    // state is cleared right after opening it.
                    PauseMenu.Instance.childSaveLoad.ForceOpenLoadMenu(()=>
                    {
                        PauseMenu.Instance.ForceCloseMenu();
                    });
                    InputManager.Instance.ClearInputState();
                });
            }

            CreateButton(LocalizationGlobalKey.settings, () =>
            {
                PauseMenu.Instance.Open(true);
                PauseMenu.Instance.childSettings.Open(true);
            });

            CreateButton(LocalizationGlobalKey.exit, () =>
            {
                AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");
                Application.Quit();
            });
            PauseMenu.enableToOpen = false;
        }

        AsftuMainManager.IsIngame = false;
        ExpoManager.runTimer = true;
        versionText.text = "v" + Application.version;
        // The button canvas stays hidden until the first qualifying key press in Update.
        mainCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Instantiates the prefab under the container, points its localized text at the given key,
    /// activates it, and appends it to buttons, so call order in Awake sets both list order and
    /// selection index.
    /// </summary>
    private void CreateButton(LocalizationGlobalKey labelKey, System.Action action)
    {
        LocalizedTextMeshPro localizeText = Instantiate(buttonPrefab, buttonContainer).GetComponent<LocalizedTextMeshPro>();

        localizeText.Key = LocalizationManager.GetLocalizationKey(labelKey);
        localizeText.gameObject.SetActive(true);

        ButtonHolder button = new ButtonHolder()
        {
            text = localizeText,
            action = action
        };
        buttons.Add(button);
    }

    void Update()
    {
        // Menu input is ignored while a game is starting, while the game needs pausing, or while
        // the pause menu is open (for example after the Settings button opened it).
        if (!startPlay && !AsftuMainManager.NeedToPauseGame && !PauseMenu.Instance.isOpen)
        {
            if (mainCanvasIsShown)
            {
                // The else-if chain handles at most one action per frame, and confirm wins over up
                // or down pressed in the same frame.
                if (InputManager.Instance.CheckIfInputConfirmWasPressed())
                {
                    buttons[selectedButtonIndex].action();
                }
                else if (InputManager.Instance.CheckIfInputUpWasPressed())
                {
                    MoveSelectedButton(-1);
                }
                else if (InputManager.Instance.CheckIfInputDownWasPressed())
                {
                    MoveSelectedButton(1);
                }
            }
            else
            {
                //if any input was pressed, show the canvas button menu
                if (InputManager.Instance.CheckIfAnyInputWasPressed() && !InputManager.Instance.playerkeybind.Pause.WasPressed && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2))
                {
                    // Pause and mouse buttons are excluded above, so clicking or pressing pause
                    // does not leave the title screen. Clearing input stops this same press from
                    // being read again as a menu action.
                    InputManager.Instance.ClearInputState();

					// An expo build has no button menu: a key press starts a new game directly
					// unless the expo video is playing.
					if (GlobalVariableLibrary.Instance.general_isExpoBuild.RuntimeValue)
					{
						if (!ExpoManager.instance.expoVideoIsplayed)
						{
							StartGame(0, "BaseCamp");
						}
					}
					else
					{
						StartCoroutine(ShowCanvasIenumerator());
					}
                }
            }
        }

        //update cursor ui position
        UpdateCursorSize();
    }

    //start a new game
    private void StartGame(int chapter, string sceneName)
    {
        // Set first so that Update stops handling input before the scene load begins.
        startPlay = true;
        AsftuMainManager.ResetGame(true, true);
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = chapter;
        StartCoroutine(MoveSceneCoroutine());
        PauseMenu.enableToOpen = true;

        // The scene change waits 3 seconds with a black fade, while MoveSceneCoroutine stops the
        // ambience after 2 seconds of that wait.
        SceneLoad.MoveScene(new SceneLoadSetting()
        {
            sceneName = sceneName,
            fadeType = SceneLoad.SceneLoadFadeType.Fade,
            fadeColor = Color.black,
            waitTimer = 3
        });
    }

    //move to another scene
    System.Collections.IEnumerator MoveSceneCoroutine() {
        //wait for second before changing scene
        yield return new WaitForSeconds(2);
        AudioManager.Instance.StopAmbience();
    }

    //show the button menu
    System.Collections.IEnumerator ShowCanvasIenumerator() {
        // Set before the first yield so that further key presses during the fade do not start this
        // coroutine again.
        mainCanvasIsShown = true;
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Start");
        spaceText.DOFade(0, 0.25f);
        title.DOFade(0, 0.25f);
        yield return new WaitForSeconds(0.15f);

        mainCanvas.gameObject.SetActive(true);
        RectTransform titleContainerRectTransform = titleContainer.GetComponent<RectTransform>();
        
        //calculate first button position
        LayoutRebuilder.ForceRebuildLayoutImmediate(buttonPrefab.transform.parent.GetComponent<RectTransform>());
        // The layout is rebuilt first so the label positions are valid. Moving by 0 without sound
        // then places the cursor on the current button.
        MoveSelectedButton(0, false);

        mainCanvas.alpha = 0;
        titleContainer.alpha = 0;
        yield return mainCanvas.DOFade(1, 0.2f).WaitForCompletion();
        // From() makes the title start 75 units to the right of its resting x and slide back over
        // 0.4 seconds while it fades in.
        titleContainerRectTransform.DOAnchorPosX(titleContainerRectTransform.anchoredPosition.x + 75, 0.4f).From();
        titleContainer.DOFade(1, 0.5f);
    }

    /// <summary>
    /// Example: at index 0, a move of -1 gives -1, which is clamped back to 0. The select sound
    /// still plays even though the selection did not move.
    /// </summary>
    private void MoveSelectedButton(int val, bool playSFX = true) {
        selectedButtonIndex += val;

        //limit selection between 0 and number of buttons
        selectedButtonIndex = Mathf.Clamp(selectedButtonIndex, 0, buttons.Count - 1);

        if(playSFX)
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select");

        //update cursor ui position and size
        UpdateCursorSize();
    }

    /// <summary>
    /// The cursor moves to the label's position and its width becomes the label width plus 3, so it
    /// fits each label. Its height is kept.
    /// </summary>
    private void UpdateCursorSize()
    {
        cursorButton.position = buttons[selectedButtonIndex].text.transform.position;
        Vector2 size = cursorButton.sizeDelta;
        size.x = buttons[selectedButtonIndex].text.GetComponent<RectTransform>().sizeDelta.x + 3;
        cursorButton.sizeDelta = size;
    }

    /// <summary>
    /// Reverses the IsIngame = false set in Awake when the menu object is destroyed.
    /// </summary>
    private void OnDestroy() {
        AsftuMainManager.IsIngame = true;
    }
}
