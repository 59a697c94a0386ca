/*
 * Drives the interaction menu through key presses in a player room. Each test builds an
 * interactable and its Fungus blocks inside the InRoom callback, waits a few frames, then presses
 * Z to open or confirm, the arrows to move and X to cancel. Every handler block built by FadeOn
 * sets the player's opacity to its own value, so the alpha shows which block ran. Menu and Label
 * read the shared InteractionMenu singleton, and the secondary time scale and the player's x
 * position show pausing and the walk to an interact spot.
 */
using System.Linq;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;
using static GameScenes;

// The interaction menu opened from an interactable: Left/Right move over its options and the held items,
// Confirm broadcasts <message>_<Option>, Cancel closes it; the interaction commands.
public class InteractionMenuTests : PlayerRoomTest
{
    static InteractionMenu Menu => InteractionMenu.Instance;
    /// <summary>
    /// The highlighted option's label text, which the tests compare with option names such as
    /// "Talk" and "Examine".
    /// </summary>
    static string Label => Menu.label.text;

    /// <summary>An NPC opening the menu with these options, standing next to the player.</summary>
    static InteractableObject_OpenInteractionMenu Npc(string message, params InteractionOptionType[] options)
    {
        var npc = Place<InteractableObject_OpenInteractionMenu>(message);
        // The collider lets the player's interaction check overlap the object, and x 1 puts it
        // beside the player.
        npc.gameObject.AddComponent<BoxCollider2D>();
        npc.transform.position = new Vector3(1, 0, 0);
        npc.interactionOptionList = options.ToList();
        // Set writes the field by name and returns the object, so the configured NPC can be
        // returned directly.
        return npc.Set("fungusMessage", message);
    }

    /// <summary>A block that fades the player to the given opacity, started by the handler.</summary>
    static T FadeOn<T>(string name, float opacity, Object thing = null) where T : Fungus.EventHandler
    {
        var block = NewBlock(name);
        // The opacity is the block's signature: the tests give each block a different value and
        // read it back from the player's sprite alpha.
        Add<SetPlayerOpacity>(block, "{\"opacity\":" + opacity + "}");
        var handler = Handler<T>(block);
        // The null-conditional skips handler types that have no public interactableObject field,
        // such as MessageReceived, so this helper serves both bound and message handlers.
        handler.GetType().GetField("interactableObject")?.SetValue(handler, thing);
        return handler;
    }

    [Fact]
    public void TalkingToAnNpcWalksThePlayerToItsSpotPausesItAndRunsTheTalkBlock()
    {
        InteractableObject_OpenInteractionMenu npc = null;
        NPCController patrol = null;
        var player = InRoom(() =>
        {
            npc = Npc("Erik", InteractionOptionType.Talk, InteractionOptionType.Examine);
            // With an interact spot of -0.8 relative to the NPC at x 1, the player should end at x
            // 0.2, as asserted at the end.
            npc.haveInteractPosition = true;
            npc.interactPosition = new Vector2(-0.8f, 0);
            patrol = npc.gameObject.AddComponent<NPCController>();
            FadeOn<InteractableObjectInteraction>("Talk", 0.5f, npc).interactionType = InteractionOptionType.Talk;
            // FromJsonOverwrite sets the handler's message to "Erik_Talk_before", so this block
            // fades to 0.8 when that message is broadcast on confirming Talk.
            JsonUtility.FromJsonOverwrite("{\"message\":\"Erik_Talk_before\"}", FadeOn<MessageReceived>("Before", 0.8f));
        });
        // The frames let the player register the overlap before Z is pressed.
        Frames(3);
        Press(KeyCode.Z);
        Assert.True(Menu.IsOpen);
        // An open menu stops secondary time by setting its multiplier to 0.
        Assert.Equal(0f, TimeManager.Instance.secondaryTimeScaleMultiplier);
        var seen = new System.Collections.Generic.List<string> { Menu.CurrentInteraction.name };
        for (int i = 0; i < 5; i++)
        {
            Press(KeyCode.RightArrow);
            seen.Add(Menu.CurrentInteraction.name);
        }
        // Five presses visit the two options, the held items Baton and Ladder, a None slot, then
        // wrap back to Talk.
        Assert.Equal(new[] { "Talk", "Examine", "Baton", "Ladder", "None", "Talk" }, seen);
        Assert.Equal("Talk", Label);

        Press(KeyCode.Z);
        Assert.False(Menu.IsOpen);
        // Right after confirming, only the "before" block has run and the NPC's patrol is paused.
        Assert.Equal(0.8f, player.sr.color.a);
        Assert.True(Field<bool>(patrol, "paused"));
        // After 0.7 seconds the player has walked to x 0.2, the Talk block has faded to 0.5 and
        // time runs again.
        Seconds(0.7f);
        Assert.Equal(0.2f, player.transform.position.x, 2);
        Assert.Equal(0.5f, player.sr.color.a);
        Assert.Equal(1f, TimeManager.Instance.secondaryTimeScaleMultiplier);
    }

    [Fact]
    public void CancelClosesTheMenuWithItsEventAndItReopensOnTheLastOptionThatConfirmsAtOnce()
    {
        var player = InRoom(() =>
        {
            var npc = Npc("Box", InteractionOptionType.Talk, InteractionOptionType.Examine);
            FadeOn<InteractionMenuCancel>("Cancelled", 0.8f);
            FadeOn<InteractableObjectInteraction>("Examine", 0.5f, npc).interactionType = InteractionOptionType.Examine;
        });
        Frames(3);
        Press(KeyCode.Z);
        // One press moves from Talk to Examine, and X then cancels, running the cancel handler's
        // block that fades to 0.8.
        Press(KeyCode.RightArrow);
        Press(KeyCode.X);
        Assert.False(Menu.IsOpen);
        Assert.Equal(1f, TimeManager.Instance.secondaryTimeScaleMultiplier);
        Assert.Equal(0.8f, player.sr.color.a);

        Frames(3);
        // Reopening lands on Examine, the option last highlighted, so one Z confirms it at once.
        Press(KeyCode.Z);
        Assert.True(Menu.IsOpen);
        Assert.Equal("Examine", Label);
        Press(KeyCode.Z);
        Assert.Equal(0.5f, player.sr.color.a);
        // Examine has no interact spot here, so the player stays at x 0.
        Assert.Equal(0f, player.transform.position.x);
    }

    [Fact]
    public void AnItemGoesToItsOwnBlockElseToTheObjectsNoItemBlockElseToCantDoInteraction()
    {
        InteractableObjectNoItemInteraction noItem = null;
        var player = InRoom(() =>
        {
            // Only Examine is offered, so the slots run Examine, Baton, Ladder, None.
            var door = Npc("Door", InteractionOptionType.Examine);
            FadeOn<InteractableObjectItem>("Baton", 0.5f, door).item = Resources.Load<InteractionItemObject>("Interaction/Item/Baton");
            noItem = FadeOn<InteractableObjectNoItemInteraction>("NoItem", 0.6f, door);
            JsonUtility.FromJsonOverwrite("{\"message\":\"CantDoInteraction\"}", FadeOn<MessageReceived>("CantDo", 0.7f));
        });
        // Opens the menu, moves right the given number of times, confirms, then gives the handlers
        // a frame.
        void Use(int rights)
        {
            Frames(3);
            Press(KeyCode.Z);
            for (int i = 0; i < rights; i++) Press(KeyCode.RightArrow);
            Press(KeyCode.Z);
            Frames(1);
        }
        // One press from Examine lands on Baton, whose item block fades to 0.5.
        Use(1);
        Assert.Equal(0.5f, player.sr.color.a);
        Use(1); // reopens on Baton: on to Ladder
        Assert.Equal(0.6f, player.sr.color.a);
        // With the no-item handler off, Ladder, reopened on, has neither an item block nor a
        // no-item block, so the CantDoInteraction message's block fades to 0.7.
        noItem.enabled = false;
        Use(0);
        Assert.Equal(0.7f, player.sr.color.a);
    }

    [Fact]
    public void TheInteractionCommandsSetTheOptionsAndSpotSwitchTheObjectOffAndOpenAMenuThatCannotBeCancelled()
    {
        InteractableObject_OpenInteractionMenu npc = null;
        Block setUp = null, open = null;
        var player = InRoom(() =>
        {
            npc = Npc("Guard", InteractionOptionType.Talk);
            npc.haveInteractPosition = true;
            setUp = NewBlock("SetUp");
            var options = Add<SetInteraction>(setUp);
            options.interactableObject = npc;
            // Adding Examine to the command's list is what later makes the guard's own menu start
            // on Examine.
            options.interactionOptionList.Add(InteractionOptionType.Examine);
            // positionIsRelative false makes -1.5 an absolute x, which GetInteractPosition returns
            // as is.
            Add<SetInteractionPosition>(setUp, "{\"position\":{\"x\":-1.5},\"positionIsRelative\":false}").interactableObject = npc;
            // Disabling interaction hides the balloon and stops Z from opening the guard's menu,
            // as checked after SetUp runs.
            Add<EnableInteraction>(setUp, "{\"enable\":false}").Set("interactableObject", npc);
            open = NewBlock("Open", setUp.gameObject);
            // Offers only Talk, disables cancel and offsets the menu by 1 in y, giving a menu
            // position of (0, 1, 0).
            Add<OpenInteractionMenu>(open, "{\"interactionOptionList\":[" + (int)InteractionOptionType.Talk + "],\"enableCancel\":false,\"offsetPosition\":{\"y\":1}}").Set("interactableObject", npc);
            Add<EnableInteraction>(open, "{\"enable\":true}").Set("interactableObject", npc);
        });
        setUp.StartExecution();
        Frames(3);
        Assert.False(InteractionBalloon.Instance.gameObject.activeSelf);
        Press(KeyCode.Z);
        Assert.False(Menu.IsOpen);
        Assert.Equal(new Vector2(-1.5f, 0), npc.GetInteractPosition());

        open.StartExecution();
        Frames(1);
        Assert.True(Menu.IsOpen);
        Assert.Equal(new Vector3(0, 1, 0), Menu.transform.position);
        // With cancel disabled, X leaves the menu open.
        Press(KeyCode.X);
        Press(KeyCode.LeftArrow); // the empty slot at the end: confirming it would cancel
        Press(KeyCode.Z);
        Frames(1);
        // Confirming the empty slot would cancel, so the disabled cancel keeps the menu open.
        Assert.True(Menu.IsOpen);
        Press(KeyCode.RightArrow);
        // Right wraps to Talk, and confirming walks the player to the absolute spot at x -1.5.
        Press(KeyCode.Z);
        Seconds(2.5f);
        Assert.Equal(-1.5f, player.transform.position.x, 2);

        Hold(KeyCode.RightArrow, 2f); // back to the guard, whose own menu now offers Examine first
        Frames(3);
        Press(KeyCode.Z);
        Assert.True(Menu.IsOpen);
        Assert.Equal("Examine", Label);
    }
}
