/*
 * Shows one emote balloon sprite over a character or at a spot relative to the camera, plays a
 * matching sound, and animates it in and out with DOTween. Instance is created on first use: it
 * loads the "ExpressionBalloon" prefab from Resources and keeps it across scene loads, so every
 * caller reuses the same balloon. Express restarts that balloon. It finishes any running tweens,
 * picks the animator state and the sound from the Expression value, and places the balloon. It
 * then runs either a shake-and-grow or a vertical pop animation, which ends in a fade and the
 * optional callback.
 */
using UnityEngine;
using DG.Tweening;

public class ExpressionBalloonBox : MonoBehaviour
{
    private const string expressionPath = "ExpressionBalloon";
    private static ExpressionBalloonBox instance;

    /// <summary>
    /// Express plays the Animator state named by ToString(), so each member name here is used as a
    /// state name.
    /// </summary>
    public enum Expression
    {
        empty,
        exclamation1,
        question,
        exclamation2,
        angry,
        heart,
        laugh,
        smile,
        sweat,
        think,
        upset,
        idea,
        exclamation
    }

    Animator anim;
    [HideInInspector]
    public SpriteRenderer sr;

    // SFX
    [FMODUnity.EventRef]
    [SerializeField] private string sfxAngry;
    [FMODUnity.EventRef]
    [SerializeField] private string sfxExclamation;
    [FMODUnity.EventRef]
    [SerializeField] private string sfxIdea;
    [FMODUnity.EventRef]
    [SerializeField] private string sfxLaugh;
    [FMODUnity.EventRef]
    [SerializeField] private string sfxQuestion;
    [FMODUnity.EventRef]
    [SerializeField] private string sfxSweat;
    [FMODUnity.EventRef]
    [SerializeField] private string sfxUpset;

    /// <summary>
    /// The balloon is not part of the scene. It is instantiated on first access, and
    /// DontDestroyOnLoad keeps that same object alive when scenes change.
    /// </summary>
    public static ExpressionBalloonBox Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Instantiate(Resources.Load<GameObject>(expressionPath)).GetComponent<ExpressionBalloonBox>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    void Awake()
    {
        anim = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// customPosition is an offset added to the anchor point. bigger makes the final scale 2
    /// instead of 1. finishedAction runs after the fade-out has ended.
    /// </summary>
    public void Express(Expression expression, Transform objectTransform, Vector2 customPosition, TweenCallback finishedAction, bool bigger = false)
    {
        // An earlier balloon's tweens are completed, so its callback still runs and none moves this one.
        transform.DOKill(true);
        sr.DOKill(true);
        // Starts the state at normalized time 0 on layer 0, so repeating the same expression
        // replays it from the beginning.
        anim.Play(expression.ToString(), 0, 0f);

        // The string stays empty for empty and think, which have no case below, so no sound plays
        // for them.
        string sfx = "";
        switch (expression)
        {
            case Expression.angry:
                sfx = sfxAngry;
                break;
            case Expression.upset:
                sfx = sfxUpset;
                break;
            case Expression.exclamation1:
            case Expression.exclamation2:
            case Expression.exclamation:
                sfx = sfxExclamation;
                break;
            case Expression.idea:
                sfx = sfxIdea;
                break;
            case Expression.heart:
            case Expression.laugh:
            case Expression.smile:
                sfx = sfxLaugh;
                break;
            case Expression.question:
                sfx = sfxQuestion;
                break;
            case Expression.sweat:
                sfx = sfxSweat;
                break;
        }

        if (sfx != "")
        {
            AudioManager.Instance.PlaySFX(sfx, 0);
        }

        // The anchor is chosen in this order: a DialogPosition point on the object, otherwise the
        // object's pivot. With no object at all, the offset is taken from the camera's position.
        if (objectTransform != null)
        {
            var dialogPosition = objectTransform.GetComponent<DialogPosition>();
            if (dialogPosition != null)
            {
                SetPosition(dialogPosition.GetPosition(dialogPosition.GetComponent<Animator>(), true), customPosition);
            }
            else
            {
                SetPosition(objectTransform.position, customPosition);
            }
        }
        else
        {
            SetCamPosition(customPosition);
        }

        // A zero-duration fade back to full opacity, because a previous balloon may have ended
        // fully faded out.
        Instance.sr.DOFade(1f, 0f);

        switch (expression)
        {
            // exclamation1 and exclamation2 grow from 0.2 to 1 (or 2) in 0.15s while shaking for
            // 0.7s. After the shake comes a 0.8s delay and a 0.25s fade, so finishedAction fires
            // about 1.75s after Express is called.
            case Expression.exclamation1:
            case Expression.exclamation2:

                transform.localScale = new Vector3(0.2f, 0.2f);
                var shake = transform.DOShakePosition(0.7f, 0.08f, 18, 90, false, true).SetEase(Ease.Linear);
                var scale = transform.DOScale((bigger) ? 2 : 1, 0.15f).SetEase(Ease.OutQuad);
                // The fade is created paused, so it only starts from the shake's OnComplete.
                var fadeOut = sr.DOFade(0f, 0.25f).SetEase(Ease.OutCubic).SetDelay(0.8f).Pause();

                if (finishedAction != null)
                {
                    shake.OnComplete(() => 
                    {
                        fadeOut.Play().OnComplete(finishedAction);
                    });
                }
                else
                {
                    shake.OnComplete(() => 
                    { 
                        fadeOut.Play();
                    });
                }

                break;
            default:

                // The balloon starts flat, with Y scale 0 at full width, and unfolds vertically. A
                // 0.2s pop, a 1s hold and a 0.25s fade add up to about 1.45s before finishedAction
                // runs.
                transform.localScale = new Vector3((bigger) ? 2 : 1, 0f);

                if (finishedAction != null)
                {
                    transform.DOScaleY((bigger) ? 2 : 1, 0.2f).SetEase(Ease.OutBack).OnComplete( () =>
                    {
                    sr.DOFade(0f, 0.25f).SetEase(Ease.OutCubic).SetDelay(1f).OnComplete(finishedAction);
                    });
                }
                else
                {
                    transform.DOScaleY((bigger) ? 2 : 1, 0.2f).SetEase(Ease.OutBack).OnComplete( () =>
                    {
                    sr.DOFade(0f, 0.25f).SetEase(Ease.OutCubic).SetDelay(1f);
                    });
                }

                break;
        }
    }

    /// <summary>
    /// person is the anchor point and pos is the offset. Assigning a Vector2 to the position sets Z
    /// to 0.
    /// </summary>
    void SetPosition(Vector2 person, Vector2 pos)
    {
        transform.position = person + pos;
    }

    /// <summary>
    /// Adds the offset to the main camera's XY position, so the balloon appears at the same place
    /// on screen wherever the camera has moved.
    /// </summary>
    void SetCamPosition(Vector2 pos)
    {
        Vector2 camPos = AsftuMainCamera.Instance.transform.position;
        transform.position = camPos + pos;
    }
}
