/*
 * A thorn obstacle that rises from the ground. After Init it waits anticipationDuration in the
 * anticipation state with its collider off. It then turns the collider on and stays active for
 * stayDuration before StartDestroy plays the disappear animation. StartDestroy does nothing
 * outside the active state, so a hit during anticipation or a repeated call is ignored.
 */
using UnityEngine;
using System;

public class MinigameFallingDebris_ObstacleThornController : MinigameFallingDebris_ObstacleController
{
    private enum State { anticipation, active, dissapear };
    private State state;
    public SpriteRenderer crack;
    public SpriteRenderer thorn;
    private Animator animator;
    public Collider2D collider;
    private float timer;
    public float anticipationDuration;
    public float stayDuration;

    public void Init(Vector3 position, Action<MinigameFallingDebris_ObstacleController> destroyedAction = null)
    {
        animator = GetComponent<Animator>();

        transform.position = position;
        gameObject.SetActive(true);

        crack.gameObject.SetActive(true);
        thorn.gameObject.SetActive(true);
        // The collider stays off during anticipation so the warning crack cannot hurt the player.
        collider.enabled = false;

        state = State.anticipation;

        Init(destroyedAction);

        animator.Play("anticipation");
    }

    private void Update() 
    {
        timer += Time.deltaTime;

        if (state == State.anticipation)
        {
            if (timer > anticipationDuration)
            {
                // Resetting the timer makes stayDuration count from the moment the thorn becomes
                // active.
                timer = 0;
                thorn.gameObject.SetActive(true);
                animator.Play("active");
                collider.enabled = true;
                state = State.active;
            }
            
        }
        else if (state == State.active)
        {
            if (timer > stayDuration)
            {
                StartDestroy();
            }
        }
    }

    protected override void DestroyObjectOverride()
    {
        Destroy(gameObject);
    }

   protected override void StartDestroy()
   {
        if (state != State.active)
            return;

        animator.Play("dissapear");
        this.state = State.dissapear;
        collider.enabled = false;
   }    
}
