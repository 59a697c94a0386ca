/*
 * Lets the player rebind keyboard controls from the pause menu by listening for one new key and
 * swapping keys between actions so that two actions do not end up sharing one. Opening subscribes
 * to the keybinding object's input-type and binding-found events and rebuilds the list from the
 * visible entries, and Close removes those handlers and copies the bindings into the save data.
 * Confirming an entry asks InControl to listen for a replacement of that action's keyboard binding
 * and sets isWaitingForKeyInput, which blocks list navigation. Either OnBindingFound or
 * OnInputTypeChanged ends the wait and restores the entry's label.
 */
using Fungus;
using InControl;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuChildControlConfig : PauseMenuChild
{
    [SerializeField]
    protected List<PauseMenuButtonUI> optionArr;
    /// <summary>
    /// Entry that resets every binding when confirmed instead of starting a rebind. The swap loop
    /// skips it.
    /// </summary>
    public ListViewEntry defaultButton;
    PlayerKeybinding playerkeybind;
    [SerializeField]
    ListView listView;
    /// <summary>
    /// True from a confirm until a key is accepted or rejected, or the input type changes. While it
    /// is true, up and down do not move the selection.
    /// </summary>
    bool isWaitingForKeyInput;
    /// <summary>
    /// Keys that OnBindingFound refuses as new keyboard bindings, filled once in InitOverride.
    /// </summary>
    List<KeyCombo> rejectedKeys;


    protected override void InitOverride()
    {
        playerkeybind = InputManager.Instance.playerkeybind;
        // A selection change only moves the cursor icon. This handler is added once here, not on
        // each open.
        listView.onSelectEntry += ListView_onSelectEntry;

        rejectedKeys = new List<KeyCombo>();
        foreach (Key key in new Key[] { Key.A, Key.B, Key.C, Key.D, Key.E, Key.F, Key.G, Key.H, Key.I, Key.J, Key.K, Key.L, Key.M, Key.N, Key.O, Key.P, Key.Q, Key.R, Key.S, Key.T })
            rejectedKeys.Add(new KeyCombo(key));
    }

    private void ListView_onSelectEntry(ListViewEntryInterface newEntry, ListViewEntryInterface previousEntry)
    {
        if (previousEntry != null)
        {
            // previousEntry is null on the first selection, so there is no old cursor to hide
            // then.
            previousEntry.GetGameObject().GetComponent<PauseMenuButtonUI>().menuCursor.gameObject.SetActive(false);
        }
        newEntry.GetGameObject().GetComponent<PauseMenuButtonUI>().menuCursor.gameObject.SetActive(true);

    }



    protected override void OpenOverride(bool reset = true)
    {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");

        base.OpenOverride(reset);
        // These handlers are removed again in Close, so each open has to be matched by a close to
        // keep a single subscription.
        playerkeybind.OnLastInputTypeChanged += OnInputTypeChanged;
        playerkeybind.ListenOptions.OnBindingFound += OnBindingFound;

        // The reset entry only appears when the last device was a keyboard or mouse, which matches
        // InputConfirm only rebinding on keyboard.
        defaultButton.gameObject.SetActive(playerkeybind.LastDeviceClass == InputDeviceClass.Keyboard || playerkeybind.LastDeviceClass == InputDeviceClass.Mouse);

        foreach (PauseMenuButtonUI option in listView.entryContainer.GetComponentsInChildren<PauseMenuButtonUI>())
            option.menuCursor.gameObject.SetActive(false);



        // GetComponentsInChildren skips inactive objects by default, so a hidden reset entry stays
        // out of navigation. That is why the entries are rebuilt on every open.
        listView.entries = listView.entryContainer.GetComponentsInChildren<ListViewEntry>().ToList<ListViewEntryInterface>();
        listView.ShowEntriesFrom(0);
        listView.SelectEntry(0);


        UIUtility.RefreshContentFitter(listView.GetComponent<RectTransform>());

    }

    public override void Close()
    {
        base.Close();
        playerkeybind.OnLastInputTypeChanged -= OnInputTypeChanged;
        playerkeybind.ListenOptions.OnBindingFound -= OnBindingFound;

        // Stores the serialized bindings in the save manager's in-memory main data.
        AsftuSaveManager.Instance.mainData.keyBindingData = playerkeybind.Save();
    }

    public override void InputConfirm()
    {
        // The reset entry restores the default bindings, and any other entry starts a rebind.
        if ((listView.SelectedEntry as ListViewEntry) != defaultButton)
        {
            // Only keyboard starts a rebind, so on other devices confirming a normal entry does
            // nothing.
            if (playerkeybind.LastDeviceClass == InputDeviceClass.Keyboard)
            {
                AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");
                PauseMenuButtonControlConfigUI config = listView.SelectedEntry.GetGameObject().GetComponent<PauseMenuButtonControlConfigUI>();
                PlayerAction playerAction = InputManager.Instance.playerkeybind.GetKeyBinding(config.buttonLegend.Key);
                config.pressAButtonText.gameObject.SetActive(true);
                config.buttonIconAndLabelContainer.gameObject.SetActive(false);

                // Listens to replace the first binding of the action whose device class matches
                // the last device.
                foreach (BindingSource source in playerAction.UnfilteredBindings)
                {
                    if (source.DeviceClass == playerkeybind.LastDeviceClass)
                    {
                        playerAction.ListenForBindingReplacing(source);
                        break;
                    }
                }
                isWaitingForKeyInput = true;
            }
        }
        else
        { playerkeybind.Reset(); }
    }

    public override void InputCancel()
    {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Cancel");
        // Cancel returns to the settings page, not to the main pause list.
        pauseMenu.childSettings.Open();
    }

    public override void InputDown()
    {
        if (!isWaitingForKeyInput)
        {
            // Blocked while listening so that a navigation key pressed as the new binding does not
            // also move the selection.
            listView.Move(1);
        }
    }

    public override void InputUp()
    {
        if (!isWaitingForKeyInput)
        {
            listView.Move(-1);
        }
    }

    /// <summary>
    /// InControl calls this with the input it detected. Returning true lets the library apply it as
    /// the replacement, and false discards it. The method first refuses wrong-device input, the
    /// reserved letters, and controller sticks and menu buttons. It then takes the new key away
    /// from any other action holding it by giving that action this action's old key. For example,
    /// if X is on Space and Y is on Shift and X is rebound to Shift, Y ends up on Space.
    /// </summary>
    bool OnBindingFound(PlayerAction action, BindingSource binding)
    {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_OK");


        // The wait ends before the checks run, so a rejected key also leaves listening mode and
        // the label is restored in both cases.
        StopWaitingForKeyInput();
        binding.BoundTo = action;
        PauseMenuButtonControlConfigUI selectedConfig = listView.SelectedEntry.GetGameObject().GetComponent<PauseMenuButtonControlConfigUI>();
        selectedConfig.pressAButtonText.gameObject.SetActive(false);
        selectedConfig.buttonIconAndLabelContainer.gameObject.SetActive(true);

        bool rejectedKey = false;


        //Check if this is the right input device class
        if (binding.DeviceClass != action.Owner.ListenOptions.ReplaceBinding.DeviceClass)
        {
            rejectedKey = true;
        }
        else
        {

            // Keyboard input is refused when it equals any of rejectedKeys. The loop keeps going
            // after a match, which does not change the result.
            if (binding.DeviceClass == InputDeviceClass.Keyboard)
            {
                // Test if it is a rejected key already used (to reserve them for other options)
                KeyBindingSource keyBindingSource = binding as KeyBindingSource;

                foreach (KeyCombo key in rejectedKeys)
                {
                    if (keyBindingSource.Control == key)
                    {
                        rejectedKey = true;
                    }
                }



            }
            else if (binding.DeviceClass == InputDeviceClass.Controller)
            {
                // On a controller, both sticks (their directions and clicks) and Start, Menu and
                // Home are refused. Every other control is allowed.
                InputControlType control = (binding as DeviceBindingSource).Control;
                switch (control)
                {
                    case InputControlType.LeftStickUp:
                    case InputControlType.LeftStickDown:
                    case InputControlType.LeftStickLeft:
                    case InputControlType.LeftStickRight:
                    case InputControlType.LeftStickButton:
                    case InputControlType.RightStickUp:
                    case InputControlType.RightStickDown:
                    case InputControlType.RightStickLeft:
                    case InputControlType.RightStickRight:
                    case InputControlType.RightStickButton:
                    case InputControlType.Start:
                    case InputControlType.Menu:
                    case InputControlType.Home:
                        rejectedKey = true;
                        break;
                }

            }
            else
            {
                // Input from any device class other than keyboard or controller is refused.
                rejectedKey = true;
            }

        }


        if (rejectedKey)
        {
            // Listening stops on both paths, so after a rejected key the player has to confirm
            // again to retry.
            action.StopListeningForBinding();
            return false;
        }


        action.StopListeningForBinding();

        //Swap with other actions
        foreach (PauseMenuButtonUI option in optionArr)
        {
            // The reset entry has no action of its own.
            if (option != defaultButton)
            {
                PauseMenuButtonControlConfigUI config = option as PauseMenuButtonControlConfigUI;
                PlayerAction iterationAction = playerkeybind.GetKeyBinding(config.buttonLegend.Key);

                // if not same action.
                if (action != iterationAction)
                {
                    // for each binding
                    foreach (BindingSource bindingSource in iterationAction.UnfilteredBindings)
                    {
                        // if they have the same type of binding source
                        if (bindingSource.DeviceClass == binding.DeviceClass)
                        {
                            // look if it is the same binding source
                            if (bindingSource == binding)
                            {

                                //look into the selected action if there is another binding from the same device
                                foreach (BindingSource selectedBindingSource in action.UnfilteredBindings)
                                {

                                    // if yes, use it to replace the binding source we are swapping from
                                    if (selectedBindingSource.DeviceClass == bindingSource.DeviceClass)
                                    {

                                        //fix for the keyboard bug.
                                        if (bindingSource.DeviceClass == InputDeviceClass.Keyboard)
                                            iterationAction.ReplaceBinding(bindingSource, new KeyBindingSource((selectedBindingSource as KeyBindingSource).Control));
                                        else
                                            iterationAction.ReplaceBinding(bindingSource, new DeviceBindingSource((selectedBindingSource as DeviceBindingSource).Control));
                                        // Only the first binding of the same device on the
                                        // selected action is used as the other action's new key.
                                        // It is built as a new source instead of being shared.
                                        break;

                                    }
                                }
                                break;

                            }
                            // Only the first binding of this device class on each other action is
                            // compared. After that check, whether it matched or not, the search
                            // moves to the next option.
                            break;
                        }



                    }

                }

            }
        }

        // Clears the BoundTo set at the start before the binding is accepted.
        binding.BoundTo = null;
        return true;

    }

    /// <summary>
    /// Switching device while waiting, for example pressing a controller button when a key is
    /// expected, cancels listening on every action and restores the entry label.
    /// </summary>
    void OnInputTypeChanged(BindingSourceType sourceType)
    {
        if (isWaitingForKeyInput)
        {
            foreach (PlayerAction action in playerkeybind.Actions)
            {
                action.StopListeningForBinding();
            }
            PauseMenuButtonControlConfigUI config = listView.SelectedEntry.GetGameObject().GetComponent<PauseMenuButtonControlConfigUI>();
            config.pressAButtonText.gameObject.SetActive(false);
            config.buttonIconAndLabelContainer.gameObject.SetActive(true);
            StopWaitingForKeyInput();
        }
    }

    void StopWaitingForKeyInput()
    {
        isWaitingForKeyInput = false;
    }
}
