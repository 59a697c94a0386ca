/*
 * After StartCredit sets the flag, every frame reads the background music timeline position,
 * divides it by 1000, raises it as a Fungus CreditSongTime event and logs it.
 */
using Fungus;
using UnityEngine;
using UnityEngine.UI;

public class CreditManager : MonoBehaviour
{
    private bool start;

    public void StartCredit()
    {
        start = true;
    }

    private void Update()
    {
        if (start)
        {
            float timelinePosition = AudioManager.Instance.GetBGMTimelinePosition();

            FungusManager.Instance.EventDispatcher.Raise(new CreditSongTime.Event(timelinePosition / 1000));

            Debug.Log(timelinePosition / 1000);
        }
    }
}
