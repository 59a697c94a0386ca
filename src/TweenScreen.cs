/*
 * Fungus command that fades one of two camera color layers to toColor: dialogueFader, below the
 * dialogue, or screenOverlay, above it. A time of zero or less sets the color instantly. Otherwise
 * the command can first set the layer to fromColor, then tweens with the chosen ease. It either
 * continues at once or only after the tween completes.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;
using UnityEngine.Serialization;

[CommandInfo("Screen Effects",
             "TweenScreen",
             "TweenScreen")]
public class TweenScreen : Command
{
    public float time = 0.3f;
    public bool setFromColor;
    public Color fromColor;

    public Ease ease = Ease.Linear;
    [FormerlySerializedAs("color")]
    public Color toColor;
    public bool waitForCompletion = false;

    public MODE layerMode = MODE.belowDialog;

    public enum MODE
    {
        belowDialog,
        aboveDialog
    }

    public override void OnEnter()
    {
        // Zero or negative durations skip the tween and always continue immediately, ignoring
        // waitForCompletion and fromColor.
        if (time <= 0f)
        {
            switch(layerMode)
            {
                case MODE.belowDialog:
                    AsftuMainCamera.Instance.dialogueFader.color = toColor;
                    break;
                default:
                    AsftuMainCamera.Instance.screenOverlay.color = toColor;
                    break;
            }

            Continue();
            return;
        }

        // fromColor is applied to the layer that is tweened.
        if (setFromColor)
        {
            if (layerMode == MODE.belowDialog) AsftuMainCamera.Instance.dialogueFader.color = fromColor;
            else AsftuMainCamera.Instance.screenOverlay.color = fromColor;
        }
        Tweener tween;

        switch (layerMode)
        {
            case MODE.belowDialog:
                tween = AsftuMainCamera.Instance.dialogueFader.DOColor(toColor, time).SetEase(ease);
                break;
            default:
                tween = AsftuMainCamera.Instance.screenOverlay.DOColor(toColor, time).SetEase(ease);
                break;
        }

        // When waiting, the block resumes from the tween's OnComplete, time seconds later.
        if (waitForCompletion)
        {
            tween.OnComplete(() =>
            {
                Continue();
            });
        }
        else
        {
            Continue();
        }
    }

    public override string GetSummary()
    {
        // Lists the layer, the ease, the target color and the duration in seconds; with the
        // default time it ends in "0.3s".
        return layerMode.ToString() + " " + ease.ToString() + " to " + toColor + " " + time + "s";
    }
    
    public override Color GetButtonColor()
    {
        return base.GetButtonColor();
    }
}
