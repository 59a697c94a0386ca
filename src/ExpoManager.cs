/*
 * Idle watchdog for the expo build that persists across scenes. While the build flag is on, Update
 * counts an idle timer down in unscaled time and resets it on any input or mouse motion. When the
 * timer runs out on the main menu, the attract video plays; in game, a countdown notice appears,
 * and when that also reaches zero the player is sent to the main menu with the idle timer primed
 * to one second, so the expired branch runs again shortly after. Shift+Escape quits, Shift+R
 * returns to the menu, and in every build the video is stopped as it nears its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.alvaren.asftu;
using UnityEngine.Video;
using TMPro;

public class ExpoManager : MonoBehaviour
{
    #region TIMER SETTING
    [Header("Timer Setting")]
    public static bool runTimer = true;
    public bool startTimer = true;
    public const string idleTimerPlayerPrefKey = "ExpoBuildIdleTimer";
    /// <summary>
    /// Overwritten with 45 in Awake, so any earlier value is replaced; ResetTimer copies it into
    /// the per-instance counter.
    /// </summary>
    public static float idleTimer;
    private float idleTimerCounter;
    /// <summary>
    /// Seconds shown in the notice before BackToMenu fires; ResetTimer copies it into
    /// confirmationTimerCounter.
    /// </summary>
    [SerializeField] private float confirmationTimer;
    private float confirmationTimerCounter;
    #endregion

    #region UI REFERENCE
    [Header("UI Reference")]
    [SerializeField] private GameObject notificationUI;
    [SerializeField] private TextMeshProUGUI notificationText;
    [SerializeField] private Button confirmationButton;
    #endregion

    [Header("Others")]
    public bool expoVideoIsplayed;
    Vector3 lastMousePos;
    public static ExpoManager instance;
    public VideoPlayer expoVideo;
    [SerializeField] private Canvas videoCanvas;
    [SerializeField] private Image blackOverlay;
    private bool canInterruptVideo;

    public void Awake() {
        // instance is overwritten by whichever ExpoManager woke last.
        DontDestroyOnLoad(this);
        instance = this;

        lastMousePos = Input.mousePosition;
        notificationUI.gameObject.SetActive(false);
        videoCanvas.gameObject.SetActive(false);

        idleTimer = 45;

        if (GlobalVariableLibrary.Instance.general_isExpoBuild.RuntimeValue)
		{
            ResetTimer();
        }
    }

    private void Update()
    {
        if (GlobalVariableLibrary.Instance.general_isExpoBuild.RuntimeValue) {
            // Loading frames are skipped entirely, so neither countdown advances during a scene
            // change.
            if (SceneLoad.Instance.IsLoading) {
                return;
            }

            if (Input.GetKey(KeyCode.Escape) && Input.GetKey(KeyCode.LeftShift)) {
                Application.Quit();
            } else if (Input.GetKey(KeyCode.R) && Input.GetKey(KeyCode.LeftShift)) {
                BackToMenu(true);
            }

            if (!startTimer) {
                return;
            }

            if (expoVideoIsplayed) {
                // For a 30.4 s clip the threshold is Floor(30.4) - 0.1 = 29.9, and Ceil(time)
                // reaches 30 once time passes 29.0. The video therefore stops up to about a second
                // before its true end.
                if (Mathf.Ceil((float)expoVideo.time) >= Mathf.Floor((float)expoVideo.clip.length) - 0.1f) {
                    StopExpoVideo();
                    return;
                }

                if (InputManager.Instance.CheckIfAnyInputIsPressed() ||
                    Input.GetMouseButtonDown(0)) {
                    // Input is ignored during the first half second while the black overlay is up,
                    // and entirely when the video was started with canInterrupt false.
                    if (!blackOverlay.gameObject.activeInHierarchy) {
                        if (canInterruptVideo)
                        {
                            StopExpoVideo();
                        }
                    }
                }
            }
            else
            {
                // While the notice is hidden, mouse motion also counts as activity; once it is
                // shown, only input read through InputManager dismisses it.
                if (!notificationUI.activeInHierarchy)
                {
                    if (InputManager.Instance.CheckIfAnyInputIsPressed() ||
                        Input.mousePosition != lastMousePos)
                    {
                        ResetTimer();
                    }
                }
                else
                {
                    if (InputManager.Instance.CheckIfAnyInputIsPressed())
                    {
                        ResetTimer();
                        HideNotificationUI();
                    }
                }

                if (idleTimerCounter > 0)
                {
                    if (runTimer)
                    { idleTimerCounter -= Time.unscaledDeltaTime; }
                }
                else
                {
                    if (!AsftuMainManager.IsIngame)
                    {
                        PlayExpoVideo(true);
                    }
                    else
                    {
                        // The notice opens on the first expired frame and counts down on later
                        // frames. When it reaches zero or below, the player is sent to the menu.
                        if (confirmationTimerCounter <= 0)
                        {
                            confirmationTimerCounter = 0;
                            BackToMenu(true);
                        }
                        else
                        {
                            if (!notificationUI.activeInHierarchy)
                            {
                                ShowNotificationUI();
                            }
                            else
                            {
                                confirmationTimerCounter -= Time.unscaledDeltaTime;
                                UpdateConfirmationCounter(confirmationTimerCounter);
                            }
                        }
                    }
                }
            }
        } else {
            if (expoVideoIsplayed) {
                if (Mathf.Ceil((float)expoVideo.time) >= Mathf.Floor((float)expoVideo.clip.length) - 0.1f) {
                    StopExpoVideo();
                }
            }
        }
    }

    private void LateUpdate()
    {
        // Recorded after every Update, so the next frame's comparison detects motion within a
        // single frame.
        lastMousePos = Input.mousePosition;
    }

    public void PlayExpoVideo(bool canInterrupt)
    {
        canInterruptVideo = canInterrupt;

        expoVideoIsplayed = true;

        // Rewinding to 0 makes every showing start from the beginning.
        expoVideo.time = 0;

        Debug.Log("PlayExpoVideo");

        AsftuMainCamera.Instance.pixelPerfectCamera.enabled = false;
        AudioManager.Instance.AmbienceSetPaused(true);

        PauseMenu.enableToOpen = false;

        expoVideo.gameObject.SetActive(true);
        videoCanvas.gameObject.SetActive(true);

        expoVideo.Play();
        StartCoroutine(DoPlayExpoVideo());

        // DoPlayExpoVideo hides the overlay again after 0.5 s of scaled time.
        blackOverlay.gameObject.SetActive(true);
    }

    IEnumerator DoPlayExpoVideo()
	{
        yield return new WaitForSeconds(0.5f);
        blackOverlay.gameObject.SetActive(false);
	}

	void StopExpoVideo()
    {
        Debug.Log("StopExpoVideo");
        expoVideo.Stop();

        expoVideo.gameObject.SetActive(false);
        videoCanvas.gameObject.SetActive(false);

        expoVideoIsplayed = false;

        expoVideo.targetCamera = null;

        // Restarting the full idle countdown here keeps the video from replaying immediately.
        ResetTimer();

        AsftuMainCamera.Instance.pixelPerfectCamera.enabled = true;

        AudioManager.Instance.AmbienceSetPaused(false);

        PauseMenu.enableToOpen = true;

        InputManager.Instance.ClearInputState();

        // A video that stops while the session is in game is followed by a move to ThankYouScene.
        if (AsftuMainManager.IsIngame) {
            SceneLoad.MoveScene(new SceneLoadSetting { sceneName = SceneLoad.SceneName.ThankYouScene, fadeType = SceneLoad.SceneLoadFadeType.None }, false);
        }
	}

    public void BackToMenu(bool playExpoVideo)
    {
        HideNotificationUI();

        TimeManager.Instance.SetMainTimeScaleMultiplier(1);

        com.alvaren.asftu.SceneLoad.MoveScene(new SceneLoadSetting { sceneName = SceneLoad.SceneName.MainMenu, fadeType = SceneLoad.SceneLoadFadeType.None }, false);

        if (playExpoVideo)
        {
            // Leaves one second on the idle counter, so the timer expires about a second after
            // loading ends and the expired branch runs again in the new scene.
            idleTimerCounter = 1;
        }
    }

    private void UpdateConfirmationCounter(float timer)
    {
        // Ceil keeps the shown number from reaching 0 early: 4.2 s left shows "5", and 0.3 s shows
        // "1".
        string seconds = string.Format("{0:0}", Mathf.Ceil(timer));
        notificationText.text = $"Are you still with us? \nThis game will return to main menu in {" <color=#a9b1d4>" + seconds + "</color>"}";
    }

    private void ShowNotificationUI()
    {
        Debug.Log("Show notification UI");

        if (!notificationUI.activeInHierarchy)
        {
            notificationUI.SetActive(true);

            UpdateConfirmationCounter(confirmationTimerCounter);
        }

        // The cursor is shown with the notice and hidden again by HideNotificationUI.
        Cursor.visible = true;
    }

    private void HideNotificationUI()
    {
        Debug.Log("Hide notification UI");

        if (notificationUI.activeInHierarchy)
        {
            notificationUI.SetActive(false);
        }

        Cursor.visible = false;
    }

    public static void ResetTimer()
    {
        // Does nothing before an ExpoManager has woken, so callers may invoke it at any time.
        if (instance != null)
        {
            instance.idleTimerCounter = idleTimer;
            instance.confirmationTimerCounter = instance.confirmationTimer;
        }
    }

    private void OnDestroy()
    {
        Debug.Log("ExpoManager Destroyed");
    }
}
