/*
 * Checks that the game's own Fungus event handlers start their blocks only for the occurrence they
 * are set to watch: a given event asset, credit-song time, NPC, rift or cat. Each test builds a
 * scene of FlowBlocks with handlers, drives the game through its real calls or raises the event
 * directly, and then counts block executions through Runs. Most tests call BootAndReset first so
 * the persistent managers exist and the session data is fresh. Tests that change scene go through
 * MoveTo, which waits for the load to finish before anything is asserted.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;

// The game's Fungus event handlers (Fungus/ThemisEventDeclarations.cs) start their blocks when the game raises
// their events, and the RaiseEvent command raises a FungusEventScriptableObject.
public class GameEventTests : GameTest
{
    /// <summary>
    /// Reads the Fungus execution count of the block, so each assertion counts how often a handler
    /// started it; a block that never started reads 0.
    /// </summary>
    static int Runs(FlowBlock block) => block.Block.GetExecutionCount();

    /// <summary>
    /// Each call makes a separate in-memory asset, and the first test relies on two such assets
    /// being different events: raising Bell leaves the Horn handler idle.
    /// </summary>
    static FungusEventScriptableObject EventAsset(string name)
    {
        var asset = ScriptableObject.CreateInstance<FungusEventScriptableObject>();
        asset.name = name;
        return asset;
    }

    /// <summary>The persistent managers and a fresh session, as the Initializer leaves them.</summary>
    static void BootAndReset()
    {
        Boot();
        Frames(2);
        // ResetGame runs only after Boot and two frames, so it acts on managers that are already
        // up.
        AsftuMainManager.ResetGame(true, false);
    }

    static void MoveTo(string scene)
    {
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = scene }, false);
        // Waiting for both the scene name and the end of loading keeps assertions from running
        // mid-load; the two extra frames give the new scene's handlers time to react.
        Until(() => ActiveScene == scene && !SceneLoad.Instance.IsLoading);
        Frames(2);
    }

    [Fact]
    public void RaiseEventStartsOnlyTheBlocksWaitingForItsAssetWhileTheirHandlerIsEnabled()
    {
        var bell = EventAsset("Bell");
        var horn = EventAsset("Horn");
        FlowBlock raise = null, onBell = null, onHorn = null, onBellDisabled = null;
        FungusEventRaised disabled = null;
        Scene("Story", () =>
        {
            raise = new FlowBlock("Raise");
            raise.Add<RaiseEvent>().target = bell;
            var go = raise.Flowchart.gameObject;
            onBell = new FlowBlock("OnBell", go);
            onBell.On<FungusEventRaised>().target = bell;
            onHorn = new FlowBlock("OnHorn", go);
            onHorn.On<FungusEventRaised>().target = horn;
            onBellDisabled = new FlowBlock("OnBellToo", go);
            (disabled = onBellDisabled.On<FungusEventRaised>()).target = bell;
        });
        // The handler component is disabled after the scene is built, so its block stays idle even
        // though it targets the same asset as OnBell.
        disabled.enabled = false;

        raise.Run();
        // Expected {1, 0, 0}: only the enabled handler for the raised asset starts its block, and
        // it starts it once.
        Assert.Equal(new[] { 1, 0, 0 }, new[] { Runs(onBell), Runs(onHorn), Runs(onBellDisabled) });
    }

    [Fact]
    public void ClosingTheBookStartsTheBookClosedBlockOnceTheBlurHasFaded()
    {
        BootAndReset();
        FlowBlock closed = null;
        Scene("Story", () => (closed = new FlowBlock("Closed")).On<BookMenuClosed>());
        // The red-book flag is set before Open, as in a session that has the book.
        GlobalVariableLibrary.Instance.general_hasMagicRedBook.RuntimeValue = true;
        BookMenuUI.Instance.Open();
        Seconds(1);

        BookMenuUI.Instance.Close();
        // Six frames after Close the block has still not run, so the event follows the blur fade
        // and not the Close call itself.
        Frames(6);
        Assert.Equal(0, Runs(closed));
        Seconds(0.5f);
        Assert.Equal(1, Runs(closed));
    }

    [Fact]
    public void ACreditSongTimeBlockStartsOnceWhenTheCreditSongReachesItsTime()
    {
        BootAndReset();
        FlowBlock atOne = null, atThree = null;
        CreditManager credits = null;
        Scene("Credits", () =>
        {
            credits = new GameObject("CreditManager").AddComponent<CreditManager>();
            atOne = new FlowBlock("AtOne");
            atOne.On<CreditSongTime>().time = 1;
            atThree = new FlowBlock("AtThree", atOne.Flowchart.gameObject);
            atThree.On<CreditSongTime>().time = 3;
        });
        AudioManager.Instance.PlayBGM(new FMODUnity.EventReference { Path = "event:/BGM/Credits" });
        credits.StartCredit();

        // At 0.9 s neither block has run; at 1.1 s only the one-second block has run once; by 3.1
        // s both have, and the one-second block has not run again.
        Seconds(0.9f);
        Assert.Equal(new[] { 0, 0 }, new[] { Runs(atOne), Runs(atThree) });
        Seconds(0.2f);
        Assert.Equal(new[] { 1, 0 }, new[] { Runs(atOne), Runs(atThree) });
        Seconds(2);
        Assert.Equal(new[] { 1, 1 }, new[] { Runs(atOne), Runs(atThree) });
    }

    [Fact]
    public void TheSpacediveEventsStartTheirBlocksOnEnteringTheDiveAndOnLeavingItForTheirNpc()
    {
        BootAndReset();
        FlowBlock entered = null, prepare = null, finish = null, finishOther = null, finishNobody = null;
        FinishExitSpacedive nobody = null;
        // RegisterScene only records how to build each scene; MoveTo builds it when it is entered.
        Engine.RegisterScene("Dive", () => (entered = new FlowBlock("Entered")).On<EnterSpacedive>());
        Engine.RegisterScene("Room", () =>
        {
            new GameObject("MapInfo").AddComponent<MapInfo>().showDriftingCloud = false;
            var lulu = new GameObject("Lulu").AddComponent<NPCController>();
            var marin = new GameObject("Marin").AddComponent<NPCController>();
            prepare = new FlowBlock("Prepare");
            prepare.On<PrepareExitSpacedive>().npc = lulu;
            finish = new FlowBlock("Finish", prepare.Flowchart.gameObject);
            finish.On<FinishExitSpacedive>().npc = lulu;
            finishOther = new FlowBlock("FinishOther", prepare.Flowchart.gameObject);
            finishOther.On<FinishExitSpacedive>().npc = marin;
            finishNobody = new FlowBlock("FinishNobody", prepare.Flowchart.gameObject);
            nobody = finishNobody.On<FinishExitSpacedive>();
        });

        var dive = AsftuMainManager.CurrentSessionData.spacediveData;
        // With the enter flag set, arriving in Dive starts Entered once and clears the flag.
        dive.justEnterSpacedive = true;
        MoveTo("Dive");
        Assert.Equal(1, Runs(entered));
        Assert.False(dive.justEnterSpacedive);

        // The before-data names Room and Lulu, and together with the exit flag it makes arriving
        // in Room start Prepare at once and Finish later.
        dive.AddSpacediveBeforeData(new SpacediveBeforeData { scene = "Room", targetSpacediveNpcName = "Lulu" });
        dive.justExitFromSpacedive = true;
        MoveTo("Room");
        // The npc is cleared after the scene is up but before the finish fires, so the check
        // covers a handler with no npc.
        nobody.npc = null;
        Assert.Equal(new[] { 1, 0 }, new[] { Runs(prepare), Runs(finish) });
        // After 1.2 s only Lulu's Finish has run; the handlers for Marin and for no npc stay at 0.
        Seconds(1.2f);
        Assert.Equal(new[] { 1, 0, 0 }, new[] { Runs(finish), Runs(finishOther), Runs(finishNobody) });
    }

    [Fact]
    public void CancellingTheInteractionMenuStartsTheCancelBlockOnlyWhenCancelIsAllowed()
    {
        BootAndReset();
        FlowBlock cancelled = null;
        Scene("Story", () => (cancelled = new FlowBlock("Cancelled")).On<InteractionMenuCancel>());
        var options = new System.Collections.Generic.List<InteractionOptionType> { InteractionOptionType.Item };

        // With cancel not allowed (the last argument false), X leaves the menu open and the block
        // idle; Close resets the menu before the second Open.
        InteractionMenu.Instance.Open(null, options, false);
        Press(KeyCode.X);
        Assert.True(InteractionMenu.Instance.IsOpen);
        Assert.Equal(0, Runs(cancelled));
        InteractionMenu.Instance.Close();

        InteractionMenu.Instance.Open(null, options, true);
        Press(KeyCode.X);
        Assert.False(InteractionMenu.Instance.IsOpen);
        Assert.Equal(1, Runs(cancelled));
    }

    [Fact]
    public void EnteringARiftStartsTheBlockOfThatRift()
    {
        BootAndReset();
        MinigameRiftFinding minigame = null;
        MinigameRiftFinding_Rift near = null, far = null;
        FlowBlock found = null, enteredNear = null, enteredFar = null;
        Scene("Rifts", () =>
        {
            minigame = new GameObject("RiftFinding").AddComponent<MinigameRiftFinding>();
            // Each rift gets a 2D collider and a constant bool variable, so its activated state is
            // read from the asset itself and not from a flowchart.
            MinigameRiftFinding_Rift Rift(string name)
            {
                var rift = new GameObject(name, typeof(BoxCollider2D)).AddComponent<MinigameRiftFinding_Rift>();
                rift.activatedVariable = ScriptableObject.CreateInstance<VariableBoolScriptableObject>();
                JsonUtility.FromJsonOverwrite("{\"isConst\":true}", rift.activatedVariable);
                return rift;
            }
            near = Rift("Near");
            far = Rift("Far");
            found = new FlowBlock("Found");
            // Found listens for the Fungus message that the near rift reports as its rift-found
            // message.
            found.On<MessageReceived>().Set("message", near.GetRiftFoundFungusMessage());
            enteredNear = new FlowBlock("EnteredNear", found.Flowchart.gameObject);
            enteredNear.On<EnterDimensionalRift>().rift = near;
            enteredFar = new FlowBlock("EnteredFar", found.Flowchart.gameObject);
            enteredFar.On<EnterDimensionalRift>().rift = far;
        });

        // Activating near sends that message within one frame; RiftEnterAnimationDone then starts
        // only the block of the rift that was entered.
        minigame.TryToStartMinigameActivatingRift(near);
        Frames(1);
        Assert.Equal(1, Runs(found));
        minigame.RiftEnterAnimationDone();
        Assert.Equal(new[] { 1, 0 }, new[] { Runs(enteredNear), Runs(enteredFar) });
    }

    [Fact]
    public void APetCatFinishedBlockStartsOnlyForItsCat()
    {
        // Two separate string-variable assets serve as cat identities; the handler matches the
        // asset it holds, not its text.
        var tom = ScriptableObject.CreateInstance<VariableStringScriptableObject>();
        var kitty = ScriptableObject.CreateInstance<VariableStringScriptableObject>();
        FlowBlock petted = null;
        Scene("Story", () => (petted = new FlowBlock("Petted")).On<PetCatFinished>().targetVariableCatName = tom);

        // The event is raised straight through the Fungus dispatcher, with no petting; kitty
        // leaves the block idle and tom starts it once.
        FungusManager.Instance.EventDispatcher.Raise(new PetCatFinished.Event(kitty));
        Assert.Equal(0, Runs(petted));
        FungusManager.Instance.EventDispatcher.Raise(new PetCatFinished.Event(tom));
        Assert.Equal(1, Runs(petted));
    }
}
