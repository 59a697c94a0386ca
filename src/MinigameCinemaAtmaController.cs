/*
 * Drives Atma's animation by state name and counts down a timer that moves the state on. One
 * second of takeIdle leads to eat, which reports success, while one second of touch reports
 * failure. Every change stops the current FMOD sound first.
 */
using FMOD;
using UnityEngine;

using FMOD.Studio;
using FMODUnity;

public class MinigameCinemaAtmaController : MonoBehaviour
{
    public State state;
    public Animator animator;

    public float timer;

    private MinigameCinema minigame;

    public enum State
    {
        normal,
        take,
        takeIdle,
        eat,
        touch,
        shy
    }

    [EventRef]
    public string sfxEat;
    [EventRef]
    public string sfxTake;

    public FMOD.Studio.EventInstance soundEvent;

    public void Init(MinigameCinema minigame)
    {
        this.minigame = minigame;
    }

    /// <summary>
    /// animator.Play receives the enum name, so each value needs an animator state with exactly
    /// that name. For eat, Success is called before the new state is stored.
    /// </summary>
    public void ChangeState(State state)
    {
        soundEvent.stop(STOP_MODE.IMMEDIATE);
        switch (state)
        {
            case State.normal:
                break;

            case State.take:
                break;

            case State.takeIdle:
                timer = 1f;
                soundEvent = AudioManager.Instance.PlaySFX(sfxTake);
                break;

            case State.eat:
                minigame.Success();
                break;

            case State.touch:
                // A range with equal bounds yields exactly 1 second.
                timer = Random.Range(1f, 1f);
                break;

            case State.shy:
                timer = Random.Range(1f, 1f);
                break;
        }

        animator.Play(state.ToString());
        this.state = state;
    }

    public void UpdateDefault(float deltaTime)
    {
        if (timer > 0)
        {
            timer -= deltaTime;
        }

        // This also fires while the timer already sits at zero; states other than takeIdle and
        // touch simply wait.
        if (timer <= 0)
        {
            if (state == State.takeIdle)
            {
                ChangeState(State.eat);
            }
            else if (state == State.touch)
            {
                minigame.Failed();
            }
        }
    }

    public void PlaySoundEat()
    {
        soundEvent.stop(STOP_MODE.IMMEDIATE);
        soundEvent = AudioManager.Instance.PlaySFX(sfxEat);
    }
}
