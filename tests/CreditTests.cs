/*
 * Each test builds a minimal scene around one component, moves a transform or plays an animation,
 * and samples colors, parents and run counts after stepping frames or seconds. The rebirth test
 * lowers Atma's animator object one frame at a time with FallTo, since the credit lines follow its
 * y. The sign test moves a player object with a collider and rigidbody across the slider's
 * trigger.
 */
using System.Linq;
using Fungus;
using TMPro;
using UnityEngine;
using Xunit;

// The credits and endings (the CreditSongTime blocks are in GameEventTests): RebirthManager fades the credit
// lines in and out as Atma falls, FinalCutsceneEnd broadcasts its message at the end of the final cutscene,
// UItextColorSlider fades texts with the player's x.
public class CreditTests : GameTest
{
    [Fact]
    public void TheCreditLinesShowOneByOneAndFadeAwayAsAtmaFalls()
    {
        RebirthManager rebirth = null;
        TextMeshPro wings = null;
        Scene("RebirthSite", () =>
        {
            rebirth = new GameObject("RebirthManager").AddComponent<RebirthManager>();
            rebirth.atmaFlyAnimator = new GameObject("AtmaFly").AddComponent<Animator>();
            rebirth.checkPoint1 = new GameObject("CheckPoint1").transform;
            rebirth.checkPoint1.position = new Vector3(0, -2, 0);
            rebirth.checkPoint2 = new GameObject("CheckPoint2").transform;
            rebirth.checkPoint2.position = new Vector3(0, -30, 0);
            wings = new GameObject("Wings").AddComponent<TextMeshPro>();
            rebirth.textList = new System.Collections.Generic.List<TextMeshPro> { wings };
            // Lines appear this far apart in y: studio at -0.8, producer by -4.8.
            rebirth.creditTextDeltaY = 4;
            var lines = new GameObject("Lines", typeof(RectTransform)).transform;
            rebirth.creditTextContainer = new GameObject("Container", typeof(RectTransform)).transform;
            // The prefabs sit inactive under Lines, which is also where new lines first appear.
            rebirth.creditTextLeftPrefab = GameScenes.Place<TextMeshProUGUI>("Left", lines, true);
            rebirth.creditTextRightPrefab = GameScenes.Place<TextMeshProUGUI>("Right", lines, true);
        });
        var atma = rebirth.atmaFlyAnimator;
        var lines = rebirth.creditTextRightPrefab.transform.parent;
        // Active texts still under Lines; lines leave it when moved into the container.
        TextMeshProUGUI[] Shown() => lines.GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.gameObject.activeSelf).ToArray();
        void FallTo(float y) { atma.transform.position = new Vector3(0, y, 0); Frames(1); }
        Assert.Equal(0, wings.color.a);
        Assert.False(rebirth.creditTextLeftPrefab.gameObject.activeSelf || rebirth.creditTextRightPrefab.gameObject.activeSelf);

        // At -0.6 nothing shows; by -0.8 the first line appears with its key text and fades to
        // full alpha within 0.8 s.
        FallTo(-0.6f);
        Assert.Empty(Shown());
        FallTo(-0.8f);
        var studio = Assert.Single(Shown());
        Assert.Equal("RebirthSite/studio", studio.text);
        Seconds(0.8f);
        Assert.Equal(1, studio.color.a, 3);
        // Reaching checkpoint 1 at y -2 switches Atma to the white state.
        FallTo(-2);
        Assert.True(atma.GetCurrentAnimatorStateInfo(0).IsName("white"));

        // At -4.1 the studio line moves into the container; 2.7 s later it is transparent at
        // anchored y 120.
        FallTo(-4.1f);
        Assert.Same(rebirth.creditTextContainer, studio.transform.parent);
        Seconds(2.7f);
        Assert.Equal((0f, 120f), (studio.color.a, studio.rectTransform.anchoredPosition.y));
        // The second line is cloned from the left prefab.
        FallTo(-4.8f);
        var producer = Assert.Single(Shown());
        Assert.Equal("RebirthSite/producer", producer.text);
        Assert.Equal("Left(Clone)", producer.name);
        FallTo(-9);
        Assert.Same(rebirth.creditTextContainer, producer.transform.parent);

        // Falling to -44 passes checkpoint 2 at -30, switching to ball; eleven lines exist in all,
        // counting those still under Lines and those in the container.
        for (float y = -10; y > -45; y -= 1) FallTo(y);
        Assert.True(atma.GetCurrentAnimatorStateInfo(0).IsName("ball"));
        Assert.Equal(11, lines.GetComponentsInChildren<TextMeshProUGUI>().Count(t => t.gameObject.activeSelf) + rebirth.creditTextContainer.childCount);
    }

    [Fact]
    public void TheFinalCutsceneBroadcastsItsMessageWhenItsAnimationEnds()
    {
        FlowBlock credits = null;
        Animator cutscene = null;
        Scene("FinalCutscene", () =>
        {
            cutscene = new GameObject("FinalCutscene").AddComponent<Animator>();
            cutscene.gameObject.AddComponent<FinalCutsceneEnd>().Set("fungusMessage", "ToCredits");
            // The handler waits for the same message the cutscene component is set to broadcast.
            JsonUtility.FromJsonOverwrite("{\"message\":\"ToCredits\"}", (credits = new FlowBlock("Credits")).On<MessageReceived>());
        });

        cutscene.Play("FinalCutscene");
        // The credits block has not run at 2.8 s and has run by 3.2 s, when the animation ends.
        Seconds(2.8f);
        Assert.Equal(0, credits.Block.GetExecutionCount());
        Seconds(0.4f);
        Assert.Equal(1, credits.Block.GetExecutionCount());
    }

    [Fact]
    public void SignTextsFadeWithThePlayersPlaceAcrossTheSpriteWhileThePlayerIsOnIt()
    {
        Transform player = null;
        UnityEngine.UI.Text text = null, reversed = null;
        Scene("Sign", () =>
        {
            player = new GameObject("Player", typeof(BoxCollider2D), typeof(Rigidbody2D)).transform;
            player.tag = "Player";
            player.position = new Vector3(-5, 0, 0);
            var slider = new GameObject("Slider", typeof(SpriteRenderer), typeof(BoxCollider2D));
            slider.transform.position = new Vector3(5, 0, 0);
            // Scaled by 10 around x 5, the slider spans x 0 to 10.
            slider.transform.localScale = new Vector3(10, 1, 1);
            slider.GetComponent<BoxCollider2D>().isTrigger = true;
            text = GameScenes.Place<UnityEngine.UI.Text>("Text", null, true);
            reversed = GameScenes.Place<UnityEngine.UI.Text>("Reversed", null, true);
            slider.AddComponent<UItextColorSlider>().Set("group", new System.Collections.Generic.List<uiTextProperty>
            {
                new uiTextProperty { text = new[] { text } },
                new uiTextProperty { text = new[] { reversed }, reversed = true },
            });
        });
        void MoveTo(float x) { player.position = new Vector3(x, 0, 0); Frames(2); }

        // At -3 the player is off the slider and both texts stay at full alpha.
        MoveTo(-3);
        Assert.Equal((1f, 1f), (text.color.a, reversed.color.a));
        // At x 2, a fifth of the way across, the text's alpha is 0.2 and the reversed text's is 1
        // - 0.2 = 0.8; at x 7 they are 0.7 and 0.3.
        MoveTo(2);
        Assert.Equal(0.2f, text.color.a, 3);
        Assert.Equal(0.8f, reversed.color.a, 3);
        MoveTo(7);
        Assert.Equal(0.7f, text.color.a, 3);
        Assert.Equal(0.3f, reversed.color.a, 3);
        // At 12 the player is past the slider and the last alpha, 0.7, is kept.
        MoveTo(12);
        Assert.Equal(0.7f, text.color.a, 3);
    }
}
