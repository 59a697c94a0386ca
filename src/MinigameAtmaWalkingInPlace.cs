/*
 * Holds the player at a fixed x position while locked and runs a timer that advances only while
 * left or right is held. When the held time reaches the limit picked by StartDialogueTimer, it
 * broadcasts a Fungus message once.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

public class MinigameAtmaWalkingInPlace : MonoBehaviour
{
    PlayerController player;
    Transform playerT;

    [SerializeField] float[] timers;

    [SerializeField] float timer;
    [SerializeField] float curMaxTimer;

    [SerializeField] float fixedXPos;
    [SerializeField] bool lockActive;

    [SerializeField] bool timerActive;

    [SerializeField] string fungusMessage;

    // Start is called before the first frame update
    void Start()
    {
        // The player instance is fetched in Start, so Update depends on it being present by then.
        player = PlayerController.Instance;
        playerT = player.GetComponent<Transform>();
    }

    public void LockAtmaPos(bool locked)
    {
        lockActive = locked;
    }

    /// <summary>
    /// i indexes the timers array, and elapsed time restarts at zero.
    /// </summary>
    public void StartDialogueTimer(int i)
    {
        timerActive = true;
        timer = 0;
        curMaxTimer = timers[i];
    }

    // Update is called once per frame
    void Update()
    {
        if (lockActive)
        {
            // Only x is overwritten each frame, so y and z movement still apply.
            playerT.position = new Vector3(fixedXPos, playerT.position.y, playerT.position.z);
        }

        if (timerActive)
        {
            // Releasing both directions pauses progress without resetting it.
            if (InputManager.Instance.CheckIfInputLeftIsPressed() || InputManager.Instance.CheckIfInputRightIsPressed())
            {
                timer += Time.deltaTime;
            }
            

            if (timer >= curMaxTimer)
            {
                // Cleared before broadcasting, so each StartDialogueTimer call sends the message
                // at most once.
                timerActive = false;
                Flowchart.BroadcastFungusMessage(fungusMessage);
            }
        }
    }
}
