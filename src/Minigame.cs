/*
 * Base for minigames that start hidden. Awake disables and deactivates the object and then calls
 * Init. StartMinigame reactivates it before the start hook, and StopMinigame disables it before
 * the stop hook. Frame work reaches UpdateDefault with the frame's delta time only while the game
 * is not paused.
 */
using UnityEngine;

public abstract class Minigame : MonoBehaviour
{
    public void Awake()
    {
        enabled = false;
        gameObject.SetActive(false);
        Init();
    }

    protected virtual void Init()
    {
    }

    public void StartMinigame()
    {
        gameObject.SetActive(true);
        enabled = true;
        StartMinigameOverride();
    }

    protected virtual void StartMinigameOverride()
    {
    }

    public void StopMinigame()
    {
        enabled = false;
        StopMinigameOverride();
    }

    protected virtual void StopMinigameOverride()
    {
    }

    public void Update()
    {
        if (!AsftuMainManager.NeedToPauseGame)
        {
            UpdateDefault(Time.deltaTime);
        }
    }

    protected virtual void UpdateDefault(float deltaTime)
    {

    }

    /// <summary>
    /// Disabling the component or deactivating the object also runs StopMinigame and its override.
    /// </summary>
    private void OnDisable()
    {
        StopMinigame();
    }

    public virtual void Hide()
    {
        enabled = false;
        gameObject.SetActive(false);
    }
}
