/*
 * Runs the scrolling interaction menu for one interactable object. Open builds a circular option
 * list from the requested types, the held items and blank None padding, and Update moves the
 * selection on left or right input and redraws it through UpdateIcons. Confirm runs
 * DoInteractionCoroutine, which closes the menu and broadcasts a Fungus message built from the
 * target and the chosen option. The menu holds the secondary time scale multiplier at zero until
 * Close, and the next Open reselects the last chosen option by name.
 */
using Fungus;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System;
using System.Collections;

public class InteractionMenu : MonoBehaviour
{
    /// <summary>
    /// Message names used as fallbacks when an item interaction finds no handler; see the Item
    /// branch of DoInteractionCoroutine.
    /// </summary>
    public const string FUNGUSMESSAGE_CANT_DO_INTERACTION = "CantDoInteraction";
    public const string FUNGUSMESSAGE_NO_ITEM_INTERACTION = "NoItemInteraction";

    private const string RESOURCE_PATH = "InteractionMenu";

    private static InteractionMenu instance;

    List<InteractionOption> optionList = new List<InteractionOption>();

    /// <summary>
    /// Name of the last highlighted option; Open looks it up again, so the cursor returns to the
    /// same option, matched by name rather than by position.
    /// </summary>
    string lastInteractionName = "";

    /// <summary>
    /// Set by Open; when false, Cancel does nothing, so neither the cancel input nor confirming a
    /// blank slot closes the menu.
    /// </summary>
    bool enableCancel = true;

    public int CurrentIndex
    {
        get { return currentIndex; }
    }

    public static InteractionMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Instantiate(Resources.Load<GameObject>(RESOURCE_PATH)).GetComponent<InteractionMenu>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public InteractionOptionUI[] optionUIArr;
    public GameObject labelContainer;
    public TextMeshProUGUI label;
    bool hasInitialized;

    int currentIndex;

    void Awake()
    {
        if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void Init()
    {
        for (int i = 0; i < optionUIArr.Length; i++)
        {
            optionUIArr[i].Init();
        }
    }

    private com.alvaren.asftu.InteractableObject targetInteractableObject;

    public void Open(com.alvaren.asftu.InteractableObject interactableObject, List<InteractionOptionType> optionTypeList, bool enableCancel)
    {
        targetInteractableObject = interactableObject;
        TimeManager.Instance.SetSecondaryTimeScaleMultiplier(0);
        gameObject.SetActive(true);
        // Init records each slot's current local position as its resting point, which AnimateOpen
        // and the scroll animations tween back to.
        Init();

        optionList.Clear();
        for (int i = 0; i < optionTypeList.Count; i++)
        {
            AddInteractionOption(optionTypeList[i]);
        }

        // Held items are appended unless the requested list already ends with Item, so items
        // always come last; with no held items this adds nothing.
        if ((optionTypeList.Count == 0) || (optionTypeList[optionTypeList.Count - 1] != InteractionOptionType.Item))
        {
            AddInteractionOption(InteractionOptionType.Item);
        }

        // Pads with blank None options: with 2 options and 5 slots it adds 3, otherwise exactly 1.
        // The list therefore always has at least one None and at least as many entries as slots,
        // so the slots show distinct options.
        if (optionList.Count < optionUIArr.Length)
        {
            for (int i = optionList.Count; i < optionUIArr.Length; i++)
            {
                AddInteractionOption(InteractionOptionType.None);
            }
        }
        else
        {
            AddInteractionOption(InteractionOptionType.None);
        }

        // Restores the previous selection by name; if that name isn't in this list, starts at 0
        // and remembers that option's name instead.
        currentIndex = optionList.FindIndex(x => x.name == lastInteractionName);
        if (currentIndex < 0)
        {
            currentIndex = 0;
            UpdateLastInteractionName();
        }

        // Never rests on a blank. For example, with [Talk, Key, None, None, None] and a remembered
        // name of None, FindIndex gives 2 and this steps back to 1; index 0 is kept even if it is
        // blank.
        while (currentIndex >= optionList.Count || (currentIndex > 0 && optionList[currentIndex].type == InteractionOptionType.None))
        {
            currentIndex--;
        }

        for (int i = 0; i < optionUIArr.Length; i++)
        {
            optionUIArr[i].AnimateOpen();
        }

        UpdateIcons();
        this.enableCancel = enableCancel;
        AudioManager.Instance.PlaySFX(AudioManager.SoundName.SFX_Interact_OpenMenu);
    }

    /// <summary>
    /// Item entries expand into one option per held item, with icons from Interaction/Item/&lt;item
    /// name&gt;; other types use Interaction/&lt;type name&gt;. That asset must exist, since its
    /// icon is read directly.
    /// </summary>
    private void AddInteractionOption(InteractionOptionType type)
    {
        string name;

        if (type == InteractionOptionType.Item)
        {
            for (int i = 0; i < AsftuMainManager.CurrentSessionData.currentItemList.Count; i++)
            {
                name = AsftuMainManager.CurrentSessionData.currentItemList[i];
                optionList.Add(new InteractionOption(type, name, Resources.Load<InteractionItemObject>(InteractionOption.RESOURCE_PATH_ITEM_ICON + name).icon));
            }

            return;
        }

        name = type.ToString();
        optionList.Add(new InteractionOption(type, name, Resources.Load<InteractionObject>(InteractionOption.RESOURCE_PATH_ICON + name).icon));
    }

    public void Close()
    {
        targetInteractableObject = null;
        gameObject.SetActive(false);
        TimeManager.Instance.SetSecondaryTimeScaleMultiplier(1);
        // The main time scale is restored only when nothing else needs the game paused.
        if (!AsftuMainManager.NeedToPauseGame)
        {
            TimeManager.Instance.SetMainTimeScaleMultiplier(1);
        }
    }

    public void UpdateIcons()
    {
        // Slot i shows the option at currentIndex + i - 2, wrapped around, so slot 2 holds the
        // selection; with 6 options and currentIndex 0, slots 0 and 1 show options 4 and 5.
        for (int i = 0; i < optionUIArr.Length; i++)
        {
            optionUIArr[i].SetIcon(optionList[GetNeutralizedIndex(i + currentIndex - 2)].icon);
        }

        label.text = LocalizationManager.GetLocalizedValue("Interaction/" + optionList[GetNeutralizedIndex(currentIndex)].name);
    }

    /// <summary>
    /// Wraps any index into 0..Count-1, so -1 becomes Count-1; Open always leaves the list
    /// non-empty.
    /// </summary>
    int GetNeutralizedIndex(int index)
    {
        while (index >= optionList.Count)
        {
            index -= optionList.Count;
        }
        while (index < 0)
        {
            index += optionList.Count;
        }
        return index;
    }

    public void Update()
    {
        if (!PauseMenu.Instance.isOpen)
        {
            if (InputManager.Instance.CheckIfInputLeftWasPressed())
            {
                currentIndex = GetNeutralizedIndex(currentIndex - 1);
                UpdateLastInteractionName();
                UpdateIcons();
                // Each slot after the first starts from the previous slot's resting spot and
                // slides home, so the row appears to shift by one; the first slot enters from its
                // own offset.
                for (int i = 0; i < optionUIArr.Length; i++)
                {
                    if (i > 0)
                    {
                        optionUIArr[i].AnimateMovePrev(optionUIArr[i - 1].startingPosition);
                    }
                    else
                    {
                        optionUIArr[i].AnimateMovePrev();
                    }
                }


                AudioManager.Instance.PlaySFX(AudioManager.SoundName.SFX_Interact_Scroll);
            }
            else if (InputManager.Instance.CheckIfInputRightWasPressed())
            {
                currentIndex = GetNeutralizedIndex(currentIndex + 1);

                UpdateLastInteractionName();
                UpdateIcons();

                // Mirror of the left case: each slot starts at the next slot's resting spot, and
                // the last slot enters from its own offset.
                for (int i = 0; i < optionUIArr.Length; i++)
                {
                    if (i < (optionUIArr.Length - 1))
                    {
                        optionUIArr[i].AnimateMoveNext(optionUIArr[i + 1].startingPosition);
                    }
                    else
                    {
                        optionUIArr[i].AnimateMoveNext();
                    }
                }

                AudioManager.Instance.PlaySFX(AudioManager.SoundName.SFX_Interact_Scroll);
            }
            else if (InputManager.Instance.CheckIfInputConfirmWasPressed())
            {
                StartCoroutine(DoInteractionCoroutine());
            }
            else if (InputManager.Instance.CheckIfInputCancelWasPressed())
            {
                Cancel();
            }
        }
    }

	public bool IsOpen
	{
		get { return gameObject.activeInHierarchy; }
	}

    IEnumerator DoInteractionCoroutine()
    {
        InteractionOption currentOption = optionList[currentIndex];
        if (currentOption.type == InteractionOptionType.None)
        {
            // A blank slot acts as cancel, and does nothing when cancel is disabled.
            Cancel();
        }
        else
        {
            // Kept in a local because Close clears targetInteractableObject before the message is
            // built.
            com.alvaren.asftu.InteractableObject toInteract = targetInteractableObject;

            yield return null;

            Close();

            // For example, a FungusMessage of Npc with the option Talk gives Npc_Talk.
            string fungusMessage = toInteract.FungusMessage + "_" + currentOption.name;

            Debug.Log(fungusMessage);

            if (((currentOption.type == InteractionOptionType.Talk) || (currentOption.type == InteractionOptionType.SpaceDive) || (currentOption.type == InteractionOptionType.Dive)))
            {
                var npc = toInteract.GetComponent<NPCController>();
                if (npc != null)
                {
                    npc.SetPaused(true);
                }

                // Talk and dive options first send the message with _before appended. The main
                // message follows, inside the callback given to MovePlayerToInteractTo when the
                // target has an interact position, or at once when it has none.
                Flowchart.BroadcastFungusMessage(fungusMessage + "_before");

                if (toInteract.haveInteractPosition)
                {
                    com.alvaren.asftu.PlayerController.Instance.automatedController.MovePlayerToInteractTo(toInteract, true, () =>
                    {
                        if (currentOption.type == InteractionOptionType.Talk || currentOption.type == InteractionOptionType.Item)
                        {
                            if (toInteract.canBeFlipped)
                            {
                                // Turns the target toward the player: flipX is set when the player
                                // stands to its left.
                                toInteract.spriteRenderer.flipX = (com.alvaren.asftu.PlayerController.Instance.transform.position.x < toInteract.transform.position.x);
                            }
                        }
                        Flowchart.BroadcastFungusMessage(fungusMessage);
                    });
                }
                else
                {
                    Flowchart.BroadcastFungusMessage(fungusMessage);
                }
            }
            else if (currentOption.type == InteractionOptionType.Item)
            {
                // If the specific item message returns false, this tries the target's
                // NoItemInteraction message and then the global CantDoInteraction one.
                if (!Flowchart.BroadcastFungusMessage(fungusMessage) && !Flowchart.BroadcastFungusMessage(toInteract.FungusMessage + "_" + FUNGUSMESSAGE_NO_ITEM_INTERACTION))
                {
                    Flowchart.BroadcastFungusMessage(FUNGUSMESSAGE_CANT_DO_INTERACTION);
                }
            }
            else
            {
                Flowchart.BroadcastFungusMessage(fungusMessage);
            }

            AudioManager.Instance.PlaySFX(AudioManager.SoundName.SFX_Interact_Select);
        }
    }

    void Cancel()
    {
        if (enableCancel)
        {
            AudioManager.Instance.PlaySFX(AudioManager.SoundName.SFX_Interact_Cancel);
            Close();
            FungusManager.Instance.EventDispatcher.Raise<InteractionMenuCancel.Event>();
        }
    }

    /// <summary>
    /// Sets only the index; Open recomputes it from lastInteractionName, so this doesn't change
    /// where the next Open starts.
    /// </summary>
    public void ResetIndex()
    {
        currentIndex = 0;
    }

    public void SetPosition(Vector3 pos)
    {
        transform.position = pos;
    }

    public InteractionOption CurrentInteraction
    {
        get { return optionList[currentIndex]; }
    }

    void UpdateLastInteractionName()
    {
        lastInteractionName = optionList[currentIndex].name;
    }
}
