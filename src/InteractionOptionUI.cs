/*
 * Animates one slot of the interaction menu's icon row with DOTween. Init must run first to record
 * the slot's resting local position. Every animation then jumps the slot to an offset or to a
 * neighbour's position and tweens it back to that resting point over 0.2 seconds. SetUpdate(true)
 * makes the tweens ignore Time.timeScale, so they play whatever the time scale is.
 */
using UnityEngine;
using DG.Tweening;

public class InteractionOptionUI : MonoBehaviour
{
    public Sprite offSprite;
    public Sprite onSprite;
    public SpriteRenderer iconObject;

    public Vector3 startingPosition;
    public Vector3 openDeltaPosition;
    public Vector3 moveNextDeltaPosition;
    public Vector3 movePrevDeltaPosition;

    public void Init()
    {
        startingPosition = transform.localPosition;
    }

    public void AnimateOpen()
    {
        transform.localPosition = startingPosition + openDeltaPosition;
        transform.DOLocalMove(startingPosition, 0.2f).SetEase(Ease.OutBack).SetUpdate(true);
    }

    public void AnimateMovePrev(Vector3 fromPos)
    {
        transform.localPosition = fromPos;
        transform.DOLocalMove(startingPosition, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true);
    }

    public void AnimateMovePrev()
    {
        transform.localPosition = startingPosition + movePrevDeltaPosition;
        transform.DOLocalMove(startingPosition, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true);
    }

    public void AnimateMoveNext(Vector3 fromPos)
    {
        transform.localPosition = fromPos;
        transform.DOLocalMove(startingPosition, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true);
    }

    public void AnimateMoveNext()
    {
        transform.localPosition = startingPosition + moveNextDeltaPosition;
        transform.DOLocalMove(startingPosition, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true);
    }

    public void SetIcon(Sprite sprite)
    {
        iconObject.sprite = sprite;
    }
}
