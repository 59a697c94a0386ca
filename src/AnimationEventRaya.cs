/*
 * Provides a SetReadyToMove animation event target and an assignable setReadyToMoveAction
 * delegate.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimationEventRaya : MonoBehaviour
{
    #region Actions

    public Action setReadyToMoveAction;

    #endregion

    public void SetReadyToMove()
    {
    }
}
