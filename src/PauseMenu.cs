/*
 * Persistent pause menu that opens over gameplay, stops the main time scale and hosts child
 * panels. One child is current at a time and receives input each frame. Closing is deferred: Close
 * only sets a flag and LateUpdate performs ForceCloseMenu, so isOpen stays true for the rest of
 * that frame's updates. The menu also manages a set of bottom button legends that children fill
 * through ShowBottomButtonLegend.
 */
using UnityEngine;
using UnityEngine.UI;


using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

using TMPro;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Static gate that other screens clear to block opening, as the language screen does while it
    /// is shown.
    /// </summary>
    public static bool enableToOpen = true;

    /// <summary>
    /// Holds the most recently awakened instance; there is no duplicate check.
    /// </summary>
    public static PauseMenu Instance;

    public GameObject container;

    [HideInInspector]
    public PauseMenuChild currentOpenedChild;

    public PauseMenuChild childMain;
    public PauseMenuChildSaveLoad childSaveLoad;
    public PauseMenuChild childSettings;
    public PauseMenuChild childHistory;
    public PauseMenuChild childControlConfig;

    public PauseMenuButtonUI backButton;

    public TextMeshProUGUI titleText;

    public TextMeshProUGUI versionText;

    public ButtonLegendUI[] bottomButtonLegendArr;

    public PopupUIController popup;

    public bool isOpen;
    private bool closing;

    /// <summary>
    /// Children are initialized before Close so each one has its menu reference. Close(false) sets
    /// the closing flag, so the first LateUpdate hides the container without a sound.
    /// </summary>
    void Awake()
    {
        Instance = this;

        this.childMain.Init(this);
        this.childSaveLoad.Init(this);
        this.childSettings.Init(this);
        this.childHistory.Init(this);
        this.childControlConfig.Init(this);

        HideBottomButtonLegends();

        Close(false);

        DontDestroyOnLoad(this);
    }

    public void Open(bool force = false)
    {
        // Unless forced, opening requires no expo video playing, the static gate open, the menu
        // not already open, no scene loading and no spacedive animation.
        if (force || !ExpoManager.instance.expoVideoIsplayed &&enableToOpen && !isOpen && !com.alvaren.asftu.SceneLoad.Instance.IsLoading && !SpacediveManager.Instance.IsAnimating)
        {
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");

            container.SetActive(true);
            this.childMain.Open();


            childSaveLoad.gameObject.SetActive(false);
            childHistory.gameObject.SetActive(false);
            childSettings.gameObject.SetActive(false);
            childControlConfig.gameObject.SetActive(false);

            // A multiplier of 0 stops main time; it is restored only on close, and only if nothing
            // else needs the game paused.
            TimeManager.Instance.SetMainTimeScaleMultiplier(0.0f);

            isOpen = true;
            closing = false;

            versionText.text = "v" + Application.version;

            // The first legend's parent is used as the legend bar, so the array must hold at least
            // one element.
            LayoutRebuilder.ForceRebuildLayoutImmediate(bottomButtonLegendArr[0].transform.parent.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        }
    }

    public void Close(bool playSFX = true)
    {
        if (playSFX)
        {
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel");
        }

        closing = true;
    }

    public void SetTitleText(LocalizationGlobalKey key)
    {
        this.titleText.text = LocalizationManager.GetLocalizedGlobalValue(key);
    }

    public void Update()
    {
        // Input goes to the current child only while no popup covers it; likewise, the pause key
        // does not close the menu over a popup.
        if (isOpen && !popup.IsOpen)
        {
            currentOpenedChild.UpdateDefault();
        }

        if(InputManager.Instance.playerkeybind.Pause.WasPressed)
        {
            if (isOpen)
            {
                if (!popup.IsOpen)
                {
                    Close();
                }
            }
            else
            {
                Open();
            }
        }
    }

    public void LateUpdate()
    {
        if(closing)
        {
            ForceCloseMenu();
        }
    }

    /// <summary>
    /// Closes immediately when called directly. It restores time scale 1 unless the game still
    /// needs pausing, and closes the current child if there is one.
    /// </summary>
    public void ForceCloseMenu()
    {
        container.SetActive(false);
        isOpen = false;
        closing = false;

        if (!AsftuMainManager.NeedToPauseGame)
        {
            TimeManager.Instance.SetMainTimeScaleMultiplier(1.0f);
        }

        this.currentOpenedChild?.Close();
    }

    /// <summary>
    /// Picks the last inactive legend in array order; legends are freed by HideBottomButtonLegends,
    /// which every child Open calls.
    /// </summary>
    public void ShowBottomButtonLegend(PlayerKeybinding.KeyBindingType keyCode, LocalizationGlobalKey labelKey)
    {
        ButtonLegendUI legend = null;
        for (int i = 0; i < this.bottomButtonLegendArr.Length; i++)
        {
            if (!this.bottomButtonLegendArr[i].gameObject.activeInHierarchy)
            {
                legend = this.bottomButtonLegendArr[i];
            }
        }
        legend.Show(keyCode, labelKey);
        LayoutRebuilder.ForceRebuildLayoutImmediate(legend.GetComponent<RectTransform>());
    }

    public void HideBottomButtonLegends()
    {
        for (int i = 0; i < this.bottomButtonLegendArr.Length; i++)
        {
            this.bottomButtonLegendArr[i].gameObject.SetActive(false);
        }
    }

    public void SetBackButtonVisibility(bool visible)
    {
        this.backButton.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Returns to the main panel without resetting it, via Open(false).
    /// </summary>
    public void BackBtnDown()
    {
        this.currentOpenedChild.Close();
        this.childMain.Open(false);
    }
}
