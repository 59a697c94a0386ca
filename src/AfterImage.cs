/*
 * Shows a fading copy of a target sprite. Spawn copies the sprite and its flip, then tweens the
 * scale up to scaletarget while the copy rises by offsetY. Update matches the target's flip and
 * turns the current scale into alpha. When the tween ends, the owner's callback runs once.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class AfterImage : MonoBehaviour
{
    [SerializeField]
    public SpriteRenderer sprite;
    public SpriteRenderer targetSprite;

    public float scaletarget = 1.5f;
    public float duration = 0.5f;
    public float offsetY = 20f;

    private Action<AfterImage> onComplete;
    
    public void Spawn(Vector3 pos, SpriteRenderer targetSprite, Action<AfterImage> onComplete)
    {
        gameObject.SetActive(true);
        transform.position = pos;
        transform.localScale = Vector3.one;
        sprite.SetAlpha(1);

        sprite.flipX = targetSprite.flipX;
        sprite.sprite = targetSprite.sprite;
        
        this.onComplete = onComplete;

        transform.DOScale(scaletarget, duration).OnComplete(OnComplete);
        transform.DOMoveY(pos.y + offsetY, duration);
        
        this.targetSprite = targetSprite;
    }

    private void OnComplete()
    {
        onComplete.Invoke(this);

        onComplete = null;
    }

    private void Update()
    {
        sprite.flipX = targetSprite.flipX;
        // Alpha falls from 1 at scale 1 to 0 at scaletarget. For example, with 1.5 a scale of 1.25
        // gives (1.5 - 1.25) / 0.5 = 0.5.
        sprite.SetAlpha((scaletarget - transform.localScale.x) / (scaletarget - 1));
    }
}
