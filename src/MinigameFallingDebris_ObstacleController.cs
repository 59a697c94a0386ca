/*
 * Abstract base for obstacles that can hit the player. Init stores a destroyed callback and finds
 * a MinigameFallingDebris in the scene, and trigger contacts are passed to its CheckHit.
 * DestroyObject runs the callback once, clears it, then hands cleanup to the subclass.
 */
using UnityEngine;
using System;
using FMODUnity;

public abstract class MinigameFallingDebris_ObstacleController : MonoBehaviour
{
    MinigameFallingDebris minigame;
    private Action<MinigameFallingDebris_ObstacleController> destroyedAction;

    protected abstract void StartDestroy();
    protected abstract void DestroyObjectOverride();

    protected void Init(Action<MinigameFallingDebris_ObstacleController> destroyedAction = null)
    {
        this.destroyedAction = destroyedAction;
        minigame = FindObjectOfType<MinigameFallingDebris>();
    }

    public virtual void HitPlayer()
    {
        StartDestroy();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (minigame != null)
        {
            minigame.CheckHit(this, collider);
        }
    }

    public void DestroyObject()
    {
        if (destroyedAction != null)
        {
            destroyedAction.Invoke(this);
            destroyedAction = null;
        }

        DestroyObjectOverride();
    }
}
