using UnityEngine;

/// <summary>
/// This class only purpose is to receive animation events without doing anything
/// </summary>
public class AnimationEventEmptyFunction : MonoBehaviour
{
    public void DestroyObject()
    {

    }

    public void PlaySound_Purr()
    {

    }

    public void StartIdle()
    {

    }

    public void StartWalk()
    {

    }

    public void SetReadyToMove()
    {

    }

    public void FinishTurn()
    {

    }

    public void RunSound()
    {}
}
