/*
 * Wraps one catching pose of the cherry minigame: it shows or hides its object and plays the idle,
 * panic or catch animation by the names set in the inspector.
 */
using UnityEngine;

public class MinigameGrandpaKersen_Atma : MonoBehaviour {

    [SerializeField]
    protected Animator animator;

    [SerializeField]
    protected string idleAnimationName;
    [SerializeField]
    protected string panicAnimationName;
    [SerializeField]
    protected string correctAnimationName;

    public void SetVisibility(bool visible)
    {
         // Every show or hide also returns the pose to its idle animation.
         gameObject.SetActive(visible);
         SetPanic(false);
    }

    public void SetPanic(bool panic) {
        animator.Play(panic ? panicAnimationName : idleAnimationName);
    }

    public void PlayCorrectAnim() {
        animator.Play(correctAnimationName);
    }

}
