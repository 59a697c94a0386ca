/*
 * A patroller that holds a search pose for a random time and then plays an alert animation; its
 * state decides which timer UpdateDefault advances. Only Search and SuspiciousIn count down. The
 * other states stay as they are until ChangeState, ChangeStateToSearch or ChangeStateToWalk is
 * called. Awareness is switched off whenever search restarts or it stops searching, and switched
 * on only by SetLookBehind.
 */
using UnityEngine;

public class MinigameStealthPatroller_LookBehind : MinigameStealthPatroller
{
    public State state;

    public float defaultTimerMin = 2;
    public float defaultTimerMax = 5;

    private float timer;

    protected override void AwakeOverride()
    {
        // Set in Awake so that state, timer and animation are ready before the first
        // UpdateDefault.
        ChangeState(State.Search);
    }

    public enum State
    {
        Search,
        Alert,
        SuspiciousIn,
        SuspiciousOut,
        Catch,
        Walk,
        None
    }

    public override void UpdateDefault(float deltaTime)
    {
        switch (state)
        {
            case State.Search:
                UpdateSearch(deltaTime);
                break;
            case State.SuspiciousIn:
                UpdateSuspiciousIn(deltaTime);
                break;
        }
    }

    public void UpdateSearch(float deltaTime)
    {
        if (state != State.Walk || state != State.None)
        {
            timer -= deltaTime;
        }

        // Reaching zero only plays the alert animation; awareness is not changed here.
        if (timer <= 0)
        {
            ChangeState(State.Alert);
        }
    }

    public void UpdateSuspiciousIn(float deltaTime)
    {
        timer -= deltaTime;

        if (timer <= 0)
        {
            ChangeState(State.SuspiciousOut);
        }
    }

    public void ChangeState(State targetState)
    {
        switch (targetState)
        {
            case State.Search:
                // With min 2 and max 5 the search lasts a random float between 2 and 5 seconds.
                ChangeStateToSearch(Random.Range(defaultTimerMin, defaultTimerMax));
                break;
            case State.Alert:
                animator.Play("alert");
                break;
            case State.SuspiciousIn:
                // The integer overload of Random.Range excludes the upper bound, so this gives 1,
                // 2, 3 or 4 seconds.
                timer = Random.Range(1, 5);
                animator.Play("suspiciousIn");
                break;
            case State.SuspiciousOut:
                animator.Play("suspiciousOut");
                break;
            case State.Catch:
                animator.Play("catch");
                break;
            case State.None:
                CheckStateBeforeStopSearching();
                break;
        }

        // Assigned after the switch, so it also covers states whose branch sets nothing, and it
        // writes the same value again after ChangeStateToSearch or CheckStateBeforeStopSearching.
        state = targetState;
    }

    public void ChangeStateToSearch(float targetTimer)
    {
        state = State.Search;
        animator.Play("searchA");
        timer = targetTimer;

        SetNotLookBehind();
    }

    public void SetLookBehind()
    {
        SetAware(true);
    }

    public void SetNotLookBehind()
    {
        SetAware(false);
    }

    /// <summary>
    /// Reset restarts search with a fixed 3.5 seconds instead of a random time, and clears
    /// awareness.
    /// </summary>
    public override void Reset()
    {
        ChangeStateToSearch(3.5f);
    }

    public override void PlayCatchAnimation()
    {
        ChangeState(State.Catch);
    }

    public void ChangeStateToWalk()
    {
        animator.Play("walk");
        state = State.Walk;
    }

    public bool CheckIfStillSearching()
    {
        return state == State.Search;
    }

    private void CheckStateBeforeStopSearching()
    {
        SetAware(false);
        state = State.None;
        animator.Play("idle 0");
    }
}
