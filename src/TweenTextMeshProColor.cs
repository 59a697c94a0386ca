/*
 * Changes a TextMeshPro's colour to the target over a duration with a DOTween ease, continuing
 * either at once or when the tween finishes.
 */
using DG.Tweening;
using Fungus;
using UnityEngine;
using TMPro;

[CommandInfo("Screen Effects", "TweenTextMeshProColor", "TweenTextMeshProColor")]
public class TweenTextMeshProColor : Command
{
    [SerializeField] public TextMeshPro text;
    [SerializeField] public float duration = 1.25f;
    [SerializeField] public Ease ease = Ease.Linear;
    [SerializeField] public Color color;

    [SerializeField] public bool waitForCompletion = false;

    public override void OnEnter()
    {
        // A duration of zero or less sets the colour directly and continues, with no tween.
        if (duration <= 0f)
        {
            text.color =color;


            Continue();
            return;
        }


        var tweener = text.DOColor(color, duration).SetEase(ease);
        // When waiting, Continue is handed to the tween's completion callback instead of being
        // called now.
        if (waitForCompletion)
            tweener.OnComplete(Continue);
        else
            Continue();

        
    }


    public override string GetSummary()
    {
        if (text != null)
        {
            return text.name + " " + ease.ToString() + " for " + duration.ToString() + "s";
        }
        return "";
    }
}
