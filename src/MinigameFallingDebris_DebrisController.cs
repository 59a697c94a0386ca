/*
 * Drives one falling debris piece. Init tweens it from a start point to an end point with an
 * ease-in. It also creates a separate shadow sprite at the landing point, and the shadow grows as
 * the piece drops. On landing, StartDestroy plays the break sound and animation, disables the
 * collider and removes the shadow. A player hit plays a hit sound and goes straight to
 * DestroyObject, which runs the destroyed callback and then removes the object and its shadow.
 */
using UnityEngine;
using DG.Tweening;
using System;
using TMPro;
using FMODUnity;
using com.alvaren.asftu;

public class MinigameFallingDebris_DebrisController : MinigameFallingDebris_ObstacleController
{
    [SerializeField]
    private float defaultSpeed = 1f;
    public float DefaultSpeed { get { return defaultSpeed; } }

    [SerializeField]
    private Sprite shadowSprite;
    private SpriteRenderer shadow;
    public Animator animator;
    private float shadowScaleMultiplier;
    public Vector3 startPos;
    private Vector3 endPos;

    [EventRef(MigrateTo = "DestroyedSFX")]
    [SerializeField]
    string destroyedSFX;
    private StudioEventEmitter soundEmitter;
    public string EventPath;
    public EventReference DestroyedSFX;

    void Awake()
    {
        // The emitter is added at runtime with attenuation overridden to a 0 to 9 unit range
        // around the piece.
        soundEmitter = gameObject.AddComponent<StudioEventEmitter>();

        soundEmitter.EventReference = DestroyedSFX;
        soundEmitter.OverrideAttenuation = true;
        soundEmitter.OverrideMinDistance = 0.0f;
        soundEmitter.OverrideMaxDistance = 9.0f;
    }

    public void Init(Vector3 startPos, Vector3 endPos, float speed, Action<MinigameFallingDebris_ObstacleController> destroyedAction = null)
    {
        gameObject.SetActive(true);

        // This uses the end point before jitter. For a fall from y 3 to y 0 it is 0.75 / -3 =
        // -0.25, so the shadow scale 0.5 + (y - 3) * -0.25 reaches 1.25 at y 0.
        shadowScaleMultiplier = 0.75f / (endPos.y - startPos.y);

        // The random landing offset is applied after the multiplier, so the final shadow scale
        // ends near 1.25 rather than exactly at it.
        endPos.y += UnityEngine.Random.Range(-0.05f, 0.05f);
        this.endPos = endPos;

        this.startPos = transform.position = startPos;
        var distance = (endPos - startPos).magnitude;
        // Speed is in units per second: a 3 unit fall at speed 6 takes 0.5 seconds, with InQuad
        // starting slow and ending fast.
        var moveDuration = distance / speed;

        transform.DOMove(endPos, moveDuration)
            .OnComplete(StartDestroy)
            .OnUpdate(UpdateShadow)
            .SetEase(Ease.InQuad);

        animator.Play("fall");
        // Shadow
        shadow = new GameObject("DebrisShadow").AddComponent<SpriteRenderer>();
        shadow.sprite = shadowSprite;
        // The shadow is parented to the debris' parent, not the debris, so it stays at the landing
        // point. It has to be destroyed separately.
        shadow.transform.parent = transform.parent;
        shadow.transform.position = endPos;
        // This first call sizes the shadow before the tween's first update.
        UpdateShadow();

        Init(destroyedAction);
    }

    private void UpdateShadow()
    {
        // Shadow scale goes from 0.5 at the start to about 1.25 on landing, and alpha from 0.92 to
        // 0.8.
        var scale = 0.5f + (transform.position.y - startPos.y) * shadowScaleMultiplier;
        shadow.SetAlpha(0.8f + ((1.25f - scale) / 1.25f) * 0.2f);
        shadow.transform.localScale = new Vector3(scale,scale,1f);
    }
            
    public GameObject GetShadow()
    {
        if (shadow == null)
        {
            return null;
        }
        else
        {
            return shadow.gameObject;
        }
    }

    protected override void DestroyObjectOverride()
    {
        // Killing the tween without completing it keeps OnComplete and OnUpdate from firing on a
        // destroyed object.
        transform.DOKill();
        Destroy(gameObject);
        DestroyShadow();
    }

    private void DestroyShadow()
    {
        if (shadow != null)
        {
            Destroy(shadow.gameObject);
            shadow = null;
        }
    }

    public override void HitPlayer()
    {
        AudioManager.Instance.PlaySFX("event:/SFX/Ch4/SFX_FallingObject_Hit", 0);
        DestroyObject();
    }

   protected override void StartDestroy()
   {
        soundEmitter.Play();
        transform.DOKill();
        animator.Play("fallBreak");
        // The collider is disabled so the broken piece cannot hit the player while the break
        // animation plays.
        GetComponent<Collider2D>().enabled = false;
        DestroyShadow();
   }
}
