/*
 * Shows the description of whichever item option is highlighted in the interaction menu, in a
 * dialog box above the player. It polls the menu every frame from its own Update and only rebuilds
 * the box when the highlighted index changes. A closed menu or a non-item option hides the box.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using UnityEngine.UI;

public class MinigameCourtRoom : Minigame
{
    public DialogBox dialogBox;

    protected override void StartMinigameOverride()
    {
    }

    public void Update()
    {
        UpdateDefault(Time.deltaTime);
    }

    protected override void UpdateDefault(float deltaTime)
    {
        // A closed menu hides the box and forgets the index, so reopening on the same option shows
        // it again.
        if (!InteractionMenu.Instance.gameObject.activeInHierarchy)
        {
            dialogBox.ForceHide();
            previousIndex = -1;
            return;
        }

        if (InteractionMenu.Instance.CurrentIndex != previousIndex)
        {
            previousIndex = InteractionMenu.Instance.CurrentIndex;
            var currentInteraction = InteractionMenu.Instance.CurrentInteraction;

            if (currentInteraction.type == InteractionOptionType.Item)
            {
                dialogBox.ForceHide();
                dialogBox.SetActive(true);
                dialogBox.SetVisibility(true);
                // The box is made the active say dialog before Say is called, so the text goes to
                // this box.
                SayDialog.ActiveSayDialog = dialogBox;
                // Loads the item asset from Resources by the option name, and the asset's name
                // keys the localized description.
                var item = Resources.Load<InteractionItemObject>(InteractionOption.RESOURCE_PATH_ITEM_ICON + currentInteraction.name);
                dialogBox.Say(LocalizationManager.GetLocalizedValue(LocalizationCategory.InteractionDesc, item.name));

                var dialogPosition = PlayerController.Instance.GetComponent<DialogPosition>();
                dialogBox.SetWorldPosition(dialogPosition.GetPosition(dialogPosition.GetComponent<Animator>()) + new Vector2(0, 0.5f));
                dialogBox.UpdatePosition();
                dialogBox.UpdatePointerVisibility();
                dialogBox.AnimateIn();
            }
            else
            {
                dialogBox.ForceHide();
            }
        }
    }

    /// <summary>
    /// -1 means no option has been shown yet, which forces a refresh the next time the menu is
    /// open.
    /// </summary>
    int previousIndex = -1;
}
