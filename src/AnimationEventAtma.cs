/*
 * Passes animation events on to delegates that other code assigns. An event does nothing while its
 * delegate is unset.
 */
using System;
using UnityEngine;

public class AnimationEventAtma : MonoBehaviour
{
    #region Actions

    public Action setReadyToMoveAction;
    public Action emitRunParticleAction;

    #endregion

    public void SetReadyToMove()
    {
        setReadyToMoveAction?.Invoke();
    }

    public void EmitRunParticle()
    {
        emitRunParticleAction?.Invoke();
    }
}
