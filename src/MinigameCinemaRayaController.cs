/*
 * Drives Raya's animation by state name with its own timer chain. A normal wait of 1 to 2 s plus
 * the minigame's durationIncrease leads to take, 0.2 to 1 s of takeIdle leads to eat, and one
 * second of touch leads to shy. Every change stops the current FMOD sound.
 */
using FMOD;
using UnityEngine;

using FMOD.Studio;
using FMODUnity;

public class MinigameCinemaRayaController : MonoBehaviour
{
    public State state;
    public Animator animator;

    private float timer;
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
    /// The normal state reads minigame.durationIncrease, so Init must run before the first
    /// ChangeState.
    /// </summary>
    public void ChangeState(State state)
    {
        this.state = state;
        animator.Play(state.ToString());

        soundEvent.stop(STOP_MODE.IMMEDIATE);
        switch (state)
        {
            case State.normal:
                // Example: after two failures the wait falls between 3 and 4 seconds.
                timer = Random.Range(1f, 2f) + minigame.durationIncrease;
                break;

            case State.take:
                break;

            case State.takeIdle:
                timer = Random.Range(0.2f, 1f);
                soundEvent = AudioManager.Instance.PlaySFX(sfxTake);
                break;

            case State.eat:
                break;

            case State.touch:
                timer = Random.Range(1f, 1f);
                break;

            case State.shy:
                timer = Random.Range(1f, 1f);
                break;
        }
    }

    public void UpdateDefault(float deltaTime)
    {
        if (timer > 0)
        {
            timer -= deltaTime;
        }

        if (timer <= 0)
        {
            if (state == State.normal)
            {
                // Raya only starts a take while the minigame is in Play; after success its timer
                // stays expired and it remains normal.
                if (minigame.state == MinigameCinema.State.Play)
                {
                    ChangeState(State.take);
                }
            }
            else if (state == State.takeIdle)
            {
                ChangeState(State.eat);
            }
            else if (state == State.touch)
            {
                ChangeState(State.shy);
            }
        }
    }

    public void PlaySoundEat()
    {
        soundEvent.stop(STOP_MODE.IMMEDIATE);
        soundEvent = AudioManager.Instance.PlaySFX(sfxEat);
    }
}
