/*
 * Tests the eavesdrop minigame and the two Space-driven eavesdrop scenes by building scenes with
 * flowchart blocks, pressing or holding keys, stepping frames, and checking dialog alpha, animator
 * states, whether the writer is paused and how often blocks have run. Both scene tests share one
 * builder and one first-line routine, then each checks its own wait before the next turn.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Eavesdropping — Interact held to listen in the minigame, and the scenes on the legacy "Space" button.
public class EavesdropTests : GameTest
{
    /// <summary>
    /// Reads Fungus's execution count, so a test can tell whether a message or the pretend timer
    /// started the block.
    /// </summary>
    static int Runs(FlowBlock block) => block.Block.GetExecutionCount();

    [Fact]
    public void HoldingInteractFadesTheDialogInAndRunsTheWriterAndPretendingLongEnoughRunsTheNextBlock()
    {
        BootToSession();
        MinigameEavesdrop game = null;
        FlowBlock next = null;
        Scene("Warung", () =>
        {
            next = new FlowBlock("Next");
            game = GameScenes.Place<MinigameEavesdrop>("Eavesdrop");
            // The minigame's pretend timer starts a block on this flowchart by name, so the name
            // passed to SetToPretend must match this FlowBlock's name.
            game.flowchart = next.Flowchart;
        });
        Assert.Same(DialogBox.mainDialogBox, game.dialogBox);
        game.StartMinigame();
        Frames(2);
        Assert.True(Writer.Paused);
        Assert.True(game.atmaAnimator.GetCurrentAnimatorStateInfo(0).IsName("eat"));

        Engine.PressKey(KeyCode.Z);
        // Ten frames at 1/60 s each is about 0.17 s, and the alpha is compared to one decimal
        // place, so the fade takes about 20 frames.
        Frames(10); // half way: still paused
        Assert.Equal(0.5f, Field<float>(game.dialogBox, "containerAlpha"), 1);
        Assert.True(Writer.Paused);
        Frames(15);
        Assert.False(Writer.Paused);
        Assert.Equal(1f, Field<float>(game.dialogBox, "containerAlpha"));
        Assert.True(game.atmaAnimator.GetCurrentAnimatorStateInfo(0).IsName("eavesdrop"));
        Engine.ReleaseKey(KeyCode.Z);
        Frames(1);
        Assert.True(Writer.Paused);

        // With a 1 s pretend time, 50 frames (about 0.83 s) is too short. Holding Z resets the
        // timer, so 50 more frames still fall short.
        game.SetToPretend(1f, "Next");
        Frames(50);
        Hold(KeyCode.Z, 10); // holding starts the count over
        Frames(50);
        Assert.Equal(0, Runs(next));
        // The count now stands at 63 frames since Z was let go, more than the 60 in one second, so
        // the block has run and the dialog has faded out.
        Frames(12);
        Assert.True(Runs(next) >= 1);
        Assert.Equal(0f, Field<float>(game.dialogBox, "containerAlpha"));

        game.StopMinigame();
        Assert.False(Writer.Paused);
    }

    /// <summary>A scene with the eavesdropper, a dialogue text, and blocks waiting for its first two messages.</summary>
    static (T, Text, FlowBlock, FlowBlock) Eavesdropping<T>(string key) where T : EventMainCharControl
    {
        T scene = null;
        Text line = null;
        FlowBlock first = null, second = null;
        Scene("Eavesdrop", () =>
        {
            line = GameScenes.Place<Text>("Line", null, true);
            // The text starts fully transparent so the fade-in can be measured from zero.
            line.color = new Color(1, 1, 1, 0);
            first = new FlowBlock("First");
            first.On<MessageReceived>().Set("message", key + "1");
            // The second block goes on the first block's flowchart object, so both share one
            // flowchart.
            second = new FlowBlock("Second", first.Flowchart.gameObject);
            second.On<MessageReceived>().Set("message", key + "2");
            var go = new GameObject("Atma", typeof(Animator), typeof(AudioSource));
            scene = go.AddComponent<T>().Set("dialogKey", key);
            scene.OnPressAnimation = "peek";
            scene.OnReleaseAnimation = "stir";
        });
        return (scene, line, first, second);
    }

    /// <summary>Space pressed sends the first message once; held later, it fades the texts in, and let go, out again.</summary>
    static void ListenToTheFirstLine(EventMainCharControl scene, Text line, FlowBlock first, FlowBlock second)
    {
        Hold(KeyCode.Space, 10); // control comes one second after the scene starts
        Assert.Equal(0, Runs(first));
        Seconds(1f);
        Hold(KeyCode.Space, 5); // the first press only sends the first message
        Assert.Equal(1, Runs(first));
        Assert.True(scene.anim.GetCurrentAnimatorStateInfo(0).IsName("stir"));
        Assert.Equal(0f, line.color.a);
        Engine.PressKey(KeyCode.Space);
        // 61 frames is just over one second, so the fade in either direction completes in about a
        // second.
        Frames(61);
        Assert.Equal(1f, line.color.a, 2);
        Assert.True(scene.anim.GetCurrentAnimatorStateInfo(0).IsName("peek"));
        Engine.ReleaseKey(KeyCode.Space);
        Frames(61);
        Assert.Equal(0f, line.color.a, 2);
        Hold(KeyCode.Space, 5);
        Assert.Equal(0, Runs(second));
    }

    [Fact]
    public void AtTheSotoStallTheNextTurnComesAfterThreeSecondsWithSpaceLetGo()
    {
        var (soto, line, first, second) = Eavesdropping<SotoAyamEavesdropping>("soto");
        ListenToTheFirstLine(soto, line, first, second);

        soto.toggleTalking(); // the flowchart: the talk has ended
        Seconds(2f);
        // These 30 frames are half a second. The next checks are timed from the release, so the
        // two seconds before the hold do not count.
        Hold(KeyCode.Space, 30); // the wait starts over once Space is let go
        Assert.True(soto.anim.GetCurrentAnimatorStateInfo(0).IsName("stirAuto"));
        // At 2.9 s after release the turn has not come. At 3.1 s it has, so the wait is three
        // seconds with Space let go.
        Seconds(2.9f);
        Assert.False(soto.isTalking);
        Seconds(0.2f);
        Assert.True(soto.isTalking);
        Hold(KeyCode.Space, 5);
        Assert.Equal(1, Runs(second));
    }

    [Fact]
    public void InTheLibraryTheNextTurnComesAfterThreeSecondsWithSpaceLetGo()
    {
        var (library, line, first, second) = Eavesdropping<libraryEavesdrop>("library");
        ListenToTheFirstLine(library, line, first, second);

        library.toggleTalking();
        Seconds(2f);
        // In the library a short press during the wait plays the gasp but does not send the second
        // message.
        Hold(KeyCode.Space, 5);
        Assert.True(library.anim.GetCurrentAnimatorStateInfo(0).IsName("listenGasp"));
        Assert.Equal(0, Runs(second));
        Seconds(3.1f);
        Hold(KeyCode.Space, 5);
        Assert.Equal(1, Runs(second));
    }
}
