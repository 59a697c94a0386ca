/*
 * Checks screen-effect commands and components by building a room's flowchart in a lambda passed
 * to BootIntoRoom, then running its blocks and sampling the results. The samples cover SceneLoad's
 * border images, the camera's dialogue fader and overlay, renderer materials, particle systems and
 * the spell camera effect. Each assertion comes after a run of Seconds or Frames calls, so it
 * checks the state at a known elapsed time since the block started. InRange bounds allow for
 * easing partway through a tween, and exact values are checked only once a tween's duration has
 * passed.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Screen effect commands and behaviours: letterbox bars, borders, full-screen tints, shakes, dissolves,
// the spell effect, particles, materials and grayscale.
public class ScreenEffectTests : GameTest
{
    /// <summary>
    /// Set by Room and used by each test to execute its blocks by name after booting.
    /// </summary>
    Flowchart flowchart;

    /// <summary>
    /// The lambda adds blocks and objects while the room is being built; the flowchart it returns
    /// is kept for ExecuteBlock calls.
    /// </summary>
    void Room(System.Action<Flowchart> blocks) => flowchart = BootIntoRoom(blocks);

    static AsftuMainCamera Cam => AsftuMainCamera.Instance;

    [Fact]
    public void ACutsceneBlockBringsInTheBarsDimsTheScreenAndPutsItAllBack()
    {
        // Flash starts its overlay tween from white, while Cutscene runs bars in, a half-alpha
        // dim, border hiding, a red overlay, bars out, borders shown, borders faded and the dim
        // cleared, in that order.
        Room(f => { Block(f, "Flash", Command<TweenScreen>(f, "{\"time\":1,\"setFromColor\":true,\"fromColor\":{\"r\":1,\"g\":1,\"b\":1,\"a\":1},\"layerMode\":1}")); Block(f, "Cutscene",
            Command<ShowCinematicBar>(f, "{\"waitUntilFinished\":true}"),
            Command<TweenScreen>(f, "{\"time\":0.5,\"toColor\":{\"r\":0,\"g\":0,\"b\":0,\"a\":0.5},\"waitForCompletion\":true}"),
            Command<SetBorderVisibility>(f, "{\"visible\":false}"),
            Command<TweenScreen>(f, "{\"time\":0,\"toColor\":{\"r\":1,\"g\":0,\"b\":0,\"a\":1},\"layerMode\":1}"),
            Command<HideCinematicBar>(f, "{\"waitUntilFinished\":true}"),
            Command<SetBorderVisibility>(f),
            Command<HideAllBorder>(f, "{\"waitUntilFinished\":true}"),
            Command<TweenScreen>(f, "{\"time\":0,\"toColor\":{\"r\":0,\"g\":0,\"b\":0,\"a\":0}}")); });
        var load = SceneLoad.Instance;
        Seconds(0.3f);
        Assert.Equal(new Vector2(600, 25), load.borderTop.rectTransform.sizeDelta); // the game's reset hid them

        flowchart.ExecuteBlock("Cutscene");
        Seconds(0.15f);
        // At 0.15 s the bottom bar is partway between its rest height of 25 and 34, and the fader
        // is still clear because ShowCinematicBar waits until it finishes.
        Assert.InRange(load.borderBot.rectTransform.sizeDelta.y, 26f, 33f);
        Assert.Equal(Color.clear.a, Cam.dialogueFader.color.a);
        Seconds(0.15f);
        Assert.Equal(new Vector2(600, 34), load.borderTop.rectTransform.sizeDelta);
        Seconds(0.25f);
        // At 0.55 s the 0.5 s dim tween, which started at about 0.3 s, has the fader partway
        // toward 0.5.
        Assert.InRange(Cam.dialogueFader.color.a, 0.1f, 0.45f);
        Assert.True(load.border.gameObject.activeSelf);
        Seconds(0.3f);
        Assert.Equal(new Color(0, 0, 0, 0.5f), Cam.dialogueFader.color);
        Assert.False(load.border.gameObject.activeSelf || load.borderTop.gameObject.activeSelf || load.borderBot.gameObject.activeSelf);
        // The zero-time tween with layerMode 1 turns screenOverlay red at once while dialogueFader
        // keeps its half-alpha black, so layerMode 1 drives the overlay rather than the fader.
        Assert.Equal(Color.red, Cam.screenOverlay.color);
        Seconds(0.3f);
        Assert.Equal(new Vector2(600, 25), load.borderBot.rectTransform.sizeDelta);
        Assert.True(load.border.gameObject.activeSelf && load.borderTop.gameObject.activeSelf);
        Assert.InRange(load.border.color.a, 0f, 0.99f); // fading out, the block waiting for it
        // The fader still holds 0.5 because the final clearing tween runs only after
        // HideAllBorder's wait ends.
        Assert.Equal(0.5f, Cam.dialogueFader.color.a);
        Seconds(0.3f);
        Assert.Equal(0f, load.border.color.a);
        Assert.Equal(0f, load.borderTop.color.a);
        Assert.Equal(0f, Cam.dialogueFader.color.a);

        flowchart.ExecuteBlock("Flash"); // the overlay flashes from white; the fader stays clear
        Frames(1);
        // One frame into Flash's one-second tween from white, the green channel has barely dropped
        // from 1.
        Assert.InRange(Cam.screenOverlay.color.g, 0.9f, 1f);
        Assert.Equal(0f, Cam.dialogueFader.color.a);
    }

    [Fact]
    public void ShakesDissolvesParticlesMaterialsAndAlphasChangeWhatTheyDrive()
    {
        ShaderLerp ghost = null;
        ParticleSystem dust = null;
        SpriteRenderer statue = null;
        Image photo = null;
        TMPro.TextMeshPro sign = null;
        // A material with a null shader is enough here because only its identity is checked, via
        // Assert.Same.
        var stone = new Material((Shader)null) { name = "Stone" };
        Room(f =>
        {
            // Magnitudes of 2 and 1 with a fade in, hold and fade out of 0.2, 0.5 and 0.2 s give a
            // shake of about 0.9 s.
            Block(f, "Quake", Command<ScreenShakeCommand>(f, "{\"xMagnitude\":2,\"yMagnitude\":1,\"fadeInDur\":0.2,\"Duration\":0.5,\"fadeOutDur\":0.2}"));
            ghost = new GameObject("Ghost", typeof(SpriteRenderer)).AddComponent<ShaderLerp>();
            ghost.variable = "_Dissolve";
            var dissolve = Command<Desintegration>(f, "{\"target\":0.8,\"duration\":1}");
            // The dissolve command is pointed at the ShaderLerp, whose variable names the material
            // float it drives.
            dissolve.Set("script", ghost);
            dust = new GameObject("Dust").AddComponent<ParticleSystem>();
            // Sparks is a child particle system under Dust, so the start and stop commands can be
            // checked against children as well.
            GameScenes.Place<ParticleSystem>("Sparks", dust.transform);
            statue = new GameObject("Statue").AddComponent<SpriteRenderer>();
            var material = Command<ChangeRendererMaterial>(f);
            (material.renderer, material.material) = (statue, stone);
            photo = new GameObject("Photo", typeof(RectTransform)).AddComponent<Image>();
            var alpha = Command<SetImageAlpha>(f, "{\"alpha\":{\"floatVal\":0.25}}");
            alpha.Set("image", photo);
            sign = new GameObject("Sign").AddComponent<TMPro.TextMeshPro>();
            var tint = Command<TweenTextMeshProColor>(f, "{\"duration\":0.5,\"color\":{\"r\":0,\"g\":0,\"b\":1,\"a\":1}}");
            tint.text = sign;
            // Dust is started first and stopped last with withChildren false, so only the parent
            // stops and Sparks keeps playing.
            Block(f, "Vanish", Command<ParticleStart>(f).Set("particle", dust), dissolve, material, alpha, tint,
                Command<ParticleStop>(f, "{\"withChildren\":false}").Set("particle", dust));
        });
        var camera = Camera.main.transform;
        Seconds(1);
        // The rest position is taken after a second of settling, so shake offsets are measured
        // from a still camera.
        var rest = camera.position;

        flowchart.ExecuteBlock("Quake");
        float dx = 0, dy = 0;
        // Across 50 single-frame samples, the largest offset from rest on each axis is kept.
        for (int i = 0; i < 50; i++)
        {
            Frames(1);
            dx = Mathf.Max(dx, Mathf.Abs(camera.position.x - rest.x));
            dy = Mathf.Max(dy, Mathf.Abs(camera.position.y - rest.y));
        }
        Assert.InRange(dx, 0.05f, 0.2f); // at most a tenth of the magnitude
        Assert.InRange(dy, 0.02f, 0.1f);
        Seconds(0.2f);
        // After 0.2 s more, the camera is back at its exact rest position.
        Assert.Equal(rest, camera.position);

        flowchart.ExecuteBlock("Vanish");
        // Both systems are playing in the same frame as ExecuteBlock, so ParticleStart also starts
        // the child.
        Assert.True(dust.isPlaying && dust.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
        Seconds(0.5f);
        // At 0.5 s into the 1 s dissolve toward 0.8, the value is partway.
        Assert.InRange(ghost.GetComponent<SpriteRenderer>().material.GetFloat("_Dissolve"), 0.2f, 0.7f);
        Assert.NotSame(stone, statue.material); // the block waits out the dissolve
        Seconds(0.55f);
        Assert.Equal(0.8f, ghost.GetComponent<SpriteRenderer>().material.GetFloat("_Dissolve"), 2);
        Assert.Same(stone, statue.material);
        Assert.Equal(0.25f, photo.color.a);
        Assert.False(dust.isPlaying);
        // At 1.05 s the dissolve has reached 0.8 and the commands after it have run: the material
        // is swapped, the alpha is 0.25 and the parent is stopped, while the child still plays.
        Assert.True(dust.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
        Seconds(0.55f);
        // The 0.5 s blue tint starts after the dissolve, so it is complete only by about 1.6 s.
        Assert.Equal(Color.blue, sign.color);
    }

    [Fact]
    public void TheSpellEffectSwellsHoldsThenFadesAndTheRiftGlitchShowsUntilHidden()
    {
        // The border-hiding command follows the spell effect in the block, so the border shows how
        // long the effect holds up the block.
        Room(f => Block(f, "Spell", Command<ShowRayaSpellEffect>(f), Command<SetBorderVisibility>(f, "{\"visible\":false}")));
        var spell = Cam.rayaSpellCameraEffect;
        // Reads the effect's currentSetting by name on every call, so each check sees the current
        // values.
        RayaSpellCameraEffect.Setting Current() => Field<RayaSpellCameraEffect.Setting>(spell, "currentSetting");

        flowchart.ExecuteBlock("Spell");
        Assert.True(spell.enabled);
        Seconds(0.25f);
        // At 0.25 s the red offset is still rising toward its full value, which stays close to 4.
        Assert.InRange(Current().redOffset.x, 0.5f, 1.5f); // eased in
        Seconds(0.3f);
        Assert.InRange(Current().redOffset.x, 3.5f, 4.5f); // shaking around full strength
        Assert.True(SceneLoad.Instance.border.gameObject.activeSelf); // the block waits through the stay
        Seconds(1f);
        // By 1.55 s the block has moved on and hidden the border, while the effect is still
        // enabled as it fades.
        Assert.False(SceneLoad.Instance.border.gameObject.activeSelf);
        Assert.True(spell.enabled);
        Seconds(0.55f);
        Assert.False(spell.enabled);
        // By 2.1 s the effect is disabled and its red offset has returned to zero.
        Assert.Equal(Vector2.zero, Current().redOffset);

        var rift = Cam.riftDetectedCameraEffect;
        rift.Show(false);
        Frames(1);
        // Showing the rift glitch also enables the spell effect, at a fixed red offset of (4, 0)
        // after one frame.
        Assert.True(rift.glitch.enabled && spell.enabled);
        Assert.Equal(new Vector2(4, 0), Current().redOffset);
        Seconds(3);
        Assert.True(rift.glitch.enabled && spell.enabled); // it stays
        rift.Hide();
        // Hide turns off the glitch at once, but the spell effect stays enabled until about 0.55 s
        // later.
        Assert.False(rift.glitch.enabled);
        Seconds(0.55f);
        Assert.False(spell.enabled);
    }

    [Fact]
    public void GrayscaleMultiplyAndBiteTransitionBehavioursPassTheirValuesOn()
    {
        SpriteGrayscaleController gray = null;
        SpriteRenderer multiply = null;
        GrayscaleTransparentController overlay = null;
        ScreenTransitionBite bite = null;
        Room(f =>
        {
            gray = new GameObject("Memory", typeof(SpriteRenderer)).AddComponent<SpriteGrayscaleController>();
            multiply = new GameObject("Tint").AddComponent<SpriteRenderer>();
            multiply.gameObject.AddComponent<ScreenMultiplyConnector>();
            var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
            var child = GameScenes.Place<Image>("Overlay", canvas.transform, true);
            overlay = child.gameObject.AddComponent<GrayscaleTransparentController>();
            bite = new GameObject("Bite").AddComponent<ScreenTransitionBite>();
            bite.transform.position = new Vector3(0, 0, 5);
            bite.transitionTop = GameScenes.Place<RectTransform>("Top", bite.transform, true);
            bite.transitionBottom = GameScenes.Place<RectTransform>("Bottom", bite.transform, true);
        });

        gray.TweenGrayscale(1, 1);
        multiply.color = Color.green;
        Seconds(0.5f);
        // Halfway through TweenGrayscale(1, 1) the material's _GrayscaleValue is between 0.5 and
        // 0.9, and it is exactly 1 once the tween is over.
        Assert.InRange(gray.GetComponent<SpriteRenderer>().material.GetFloat("_GrayscaleValue"), 0.5f, 0.9f);
        // ScreenMultiplyConnector copies the renderer's colour into the material's _Color; by 0.5
        // s it holds green.
        Assert.Equal(Color.green, multiply.material.GetColor("_Color"));
        Seconds(0.55f);
        Assert.Equal(1f, gray.GetComponent<SpriteRenderer>().material.GetFloat("_GrayscaleValue"));

        // The overlay's canvas is drawn by the UI camera, on the UI layer, and its own material copy takes the amount.
        var canvasOf = overlay.GetComponentInParent<Canvas>();
        Assert.Equal(Cam.UICamera, canvasOf.worldCamera);
        Assert.Equal(LayerMask.NameToLayer("UI"), overlay.gameObject.layer);
        overlay.SetEffectAmount(0.6f);
        // SetEffectAmount writes the value straight into _EffectAmount on the image's material.
        Assert.Equal(0.6f, overlay.GetComponent<Image>().material.GetFloat("_EffectAmount"));

        // The player is moved to x 8 so the camera leaves the origin, which lets the final check
        // show that the bite follows a moved camera.
        PlayerController.Instance.transform.position = new Vector3(8, 0, 0);
        bite.TransitionClose(0.5f);
        Seconds(0.6f);
        Assert.Equal(0f, bite.transitionTop.anchoredPosition.y);
        bite.TransitionOpen(0.5f);
        Seconds(0.6f);
        // Closing brings the top panel to y 0, and opening sends the panels to 370 and -370.
        Assert.Equal((370f, -370f), (bite.transitionTop.anchoredPosition.y, bite.transitionBottom.anchoredPosition.y));
        var cam = Camera.main.transform.position;
        // The bite takes the camera's x and y but keeps its own z of 5.
        Assert.Equal(new Vector3(cam.x, cam.y, 5), bite.transform.position);
        Assert.NotEqual(0f, cam.x);
    }
}
