/*
 * Base patroller for the stealth minigame. It tracks whether the character is inside its trigger,
 * through active and the character's inPatrollerArea link, and whether it is aware, which
 * MinigameStealth checks to decide a loss. Subclasses supply behaviour through AwakeOverride,
 * UpdateDefault, Reset and PlayCatchAnimation, which do nothing here.
 */
using UnityEngine;
using com.alvaren.asftu;

public class MinigameStealthPatroller : MonoBehaviour
{
    public Animator animator;
    public bool active;
    public bool isAware;

    private FMODUnity.StudioEventEmitter eventEmitter;
    private void Awake()
    {
        // Fetched once from the same object; PlaySfxAware depends on it.
        eventEmitter = GetComponent<FMODUnity.StudioEventEmitter>();
        AwakeOverride();
    }

    protected virtual void AwakeOverride()
    {
    }
    
    public virtual void UpdateDefault(float deltaTime)
    {
    }

    public void PlaySfxAware()
    {
        eventEmitter.Play();
    }

    public void SetAware(bool isAware)
    {
        this.isAware = isAware;
    }

    public void SetActive(bool active)
    {
        this.active = active;
    }

    public virtual void Reset()
    {
    }

    public virtual void PlayCatchAnimation()
    {
    }

    /// <summary>
    /// The link is set on every physics step while overlapping. Exit clears it even if another
    /// patroller set it, so with overlapping patrollers the link stays empty until that patroller's
    /// next Stay call.
    /// </summary>
    public void OnTriggerStay2D(Collider2D collider)
    {
        MinigameStealthAtmaController ac = collider.GetComponent<MinigameStealthAtmaController>();
        if (ac != null)
        {
            SetActive(true);
            ac.inPatrollerArea = this;
        }
    }
    
    public void OnTriggerExit2D(Collider2D collider)
    {
        MinigameStealthAtmaController ac = collider.GetComponent<MinigameStealthAtmaController>();
        if (ac != null)
        {
            SetActive(false);
            ac.inPatrollerArea = null;
        }
    }
}
