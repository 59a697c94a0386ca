/*
 * A Fungus command that tweens the quest section's bucket-list scroll value to newValue over
 * tweenDur with an InOutQuad ease.
 */
using DG.Tweening;
using UnityEngine;

namespace Fungus
{
    [CommandInfo("UI",
        "TweenBucketListScrollValue",
        "TweenBucketListScrollValue")]
    public class TweenBucketListScrollValue : Command
    {

        [SerializeField] private float newValue;
        [SerializeField] private float tweenDur;
    
        public override void OnEnter()
        {
            // The quest section is found under the book menu's main container each time the
            // command runs.
            BookMenuSectionQuest questMenu = BookMenuUI.Instance.mainContainer.GetComponentInChildren<BookMenuSectionQuest>();
        
            // SetUpdate(true) lets the tween run regardless of Unity's time scale. Continue is
            // called in OnComplete, so the flowchart waits for the scroll to finish.
            DOTween.To(
                () => questMenu.bucketListVerticalScroll.value,
                x => questMenu.bucketListVerticalScroll.value = x,
                newValue,
                tweenDur
            ).SetUpdate(true).OnComplete(()=>Continue()).SetEase(Ease.InOutQuad);
        }
    }
}
