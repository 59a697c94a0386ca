/*
 * Shows which physical control is bound to one keybinding action. The control appears either as a
 * keyboard key name in a text label or as a controller button sprite, chosen by the device class
 * of the player's latest input. Show stores the binding and optionally a localized action label.
 * Refresh then displays the first binding source that matches the device and refreshes the
 * surrounding layout. Refresh also runs on every enable and, while refreshOnUpdate is set, every
 * frame, so the legend follows device switches.
 */
using InControl;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TMPro;

public class ButtonLegendUI : MonoBehaviour
{
    [SerializeField]
    private PlayerKeybinding.KeyBindingType key;
    [SerializeField]
    private Image icon;

    [FormerlySerializedAs("label")]
    [SerializeField]
    private LocalizedTextMeshPro actionKeyLabel;
    [SerializeField]
    private Transform buttonLabelContainer;
    [SerializeField]
    private TextMeshProUGUI buttonLabel;
    [SerializeField]
    private string labelString;
    public PlayerKeybinding.KeyBindingType Key
    {
        get
        {
            return key;
        }
    }
    /// <summary>
    /// When true, Update calls Refresh every frame; clear it for legends that need not track device
    /// changes live.
    /// </summary>
    public bool refreshOnUpdate = true;

    public void OnEnable()
    {
        Refresh();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The key is stored before the object is activated because activation runs OnEnable, which
    /// refreshes with whatever key is stored; the final Refresh also covers an object that was
    /// already active.
    /// </summary>
    public void Show(PlayerKeybinding.KeyBindingType keycode, LocalizationGlobalKey key)
    {
        this.key = keycode;
        this.actionKeyLabel.gameObject.SetActive(true);
        this.actionKeyLabel.Key = LocalizationManager.GetLocalizationKey(key);
        this.gameObject.SetActive(true);
        Refresh();
    }

    public void Show(PlayerKeybinding.KeyBindingType keycode)
    {
        this.key = keycode;
        this.actionKeyLabel.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
        Refresh();
    }

    public void Refresh()
    {
        InputDeviceClass deviceClass = InputManager.Instance.playerkeybind.LastDeviceClass;

        // On PC, mouse input is treated as Keyboard so mouse users see keyboard keys; on any other
        // platform the controller icon is forced.
        AsftuMainManager.Platform currentPlatform = InputManager.Instance.GetLastInputPlatform();
        if (currentPlatform == AsftuMainManager.Platform.Pc)
        {
            if (deviceClass == InputDeviceClass.Mouse)
            {
                deviceClass = InputDeviceClass.Keyboard;
            }
        }
        else
        {
            deviceClass = InputDeviceClass.Controller;
        }

        // Only the first binding whose device class matches is displayed; if none matches, the
        // label and icon keep whatever state they had before.
        foreach (BindingSource bindingSource in InputManager.Instance.playerkeybind.GetKeyBinding(this.key).UnfilteredBindings)
        {
            if (bindingSource.DeviceClass == deviceClass)
            {
                if (deviceClass == InputDeviceClass.Keyboard)
                {
                    this.buttonLabelContainer.gameObject.SetActive(true);
                    this.icon.gameObject.SetActive(false);
                    KeyBindingSource keybindingSource = bindingSource as KeyBindingSource;
                    // Only the first included key of the control is shown, and its name is the
                    // lookup key in the Keyboard localization category.
                    Key key = keybindingSource.Control.GetInclude(0);
                    this.buttonLabel.text = LocalizationManager.GetLocalizedValue(LocalizationCategory.Keyboard, key.ToString());
                }
                else
                {
                    this.buttonLabelContainer.gameObject.SetActive(false);
                    this.icon.gameObject.SetActive(true);
                    this.icon.sprite = ButtonLegendManager.Instance.GetControllerButtonSprite(bindingSource, InputManager.Instance.GetLastInputPlatform());
                    this.icon.SetNativeSize();
                }
                break;
            }
        }
        
        // Content fitters are refreshed from the innermost container outward, so each parent
        // measures an already resized child.
        UIUtility.RefreshContentFitter(this.buttonLabelContainer.GetComponent<RectTransform>());
        UIUtility.RefreshContentFitter(this.buttonLabelContainer.parent.GetComponent<RectTransform>());
        UIUtility.RefreshContentFitter(this.GetComponent<RectTransform>());
        UIUtility.RefreshContentFitter(this.transform.parent.GetComponent<RectTransform>());
    }

    void Update()
    {
        if (refreshOnUpdate)
        {
            Refresh();
        }
    }
}
