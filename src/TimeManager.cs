using UnityEngine;

/// <summary>
/// Game speed is the product of two independent multipliers, so one system can pause or slow the
/// game without overwriting the other's value.
/// </summary>
public class TimeManager : MonoBehaviour
{
    private static TimeManager instance;
    public static TimeManager Instance
    {
        get
        {
            // Created on first access and kept across scene loads, so callers never need one
            // placed in a scene.
            if (instance == null)
            {
                instance = new GameObject("TimeManager", typeof(TimeManager)).GetComponent<TimeManager>();
                DontDestroyOnLoad(Instance.gameObject);
            }

            return instance;
        }
    }

    public float mainTimeScaleMultiplier = 1f;
    public float secondaryTimeScaleMultiplier = 1f;

    /// <summary>
    /// Set the value of the main time scale and update the gameSpeed
    /// </summary>
    /// <param name="val">main time scale value</param>
    public void SetMainTimeScaleMultiplier(float val)
    {
        mainTimeScaleMultiplier = val;
        UpdateTimeScale();
    }

    /// <summary>
    /// Set the value of the secondary time scale and update the gameSpeed
    /// </summary>
    /// <param name="val">secondary time scale value</param>
    public void SetSecondaryTimeScaleMultiplier(float val)
    {
        secondaryTimeScaleMultiplier = val;
        UpdateTimeScale();
    }

    public void Update()
    {
    }

    /// <summary>
    /// Update time scale to new value
    /// </summary>
    [ContextMenu("UpdateTimeScale")]
    private void UpdateTimeScale()
    {
        // For example, a main multiplier of 0.5 and a secondary of 0 give a scale of 0, which
        // stays paused until both multipliers are non-zero.
        Time.timeScale = mainTimeScaleMultiplier * secondaryTimeScaleMultiplier;
    }

    /// <summary>
    /// Reset gameSpeed to default value
    /// </summary>
    public void Reset()
    {
        mainTimeScaleMultiplier = 1;
        secondaryTimeScaleMultiplier = 1;

        UpdateTimeScale();
    }
}
