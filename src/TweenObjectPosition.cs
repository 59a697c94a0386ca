/*
 * Abstract subclass of TweenObjectPositionBase that adds only empty Start and Update methods.
 */
using UnityEngine;
using DG.Tweening;
using Fungus;

public abstract class TweenObjectPosition : TweenObjectPositionBase
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
