using System.Collections.Generic;
using UnityEngine;
using Fungus;

public class SceneRandomEventManager : MonoBehaviour
{
    public Flowchart flowchart;

    public List<string> eventList;

    [SerializeField]
    private float maxWaitTimer = 2;
    [SerializeField]
    private float minWaitTimer;

    /// <summary>
    /// A negative value means idle. Zero or more is a countdown in seconds.
    /// </summary>
    private float waitTimer = -1;

    Block[] eventBlocks;
    List<Block> availableEventBlocks;
    List<string> availableEventList = new List<string>();

    void Awake()
    {
        availableEventList = new List<string>();
        flowchart = GetComponent<Flowchart>();
        // Blocks are components on the flowchart object. The pool is refilled from this array.
        eventBlocks = flowchart.GetComponents<Block>();
        availableEventBlocks = new List<Block>();
    }

    /// <summary>
    /// Prepare the event child to start a random event in the chapter, wait until the timer is up
    /// </summary>
    public void SetReadyToCallRandomEvent(float waitTimer) {
        this.waitTimer = waitTimer;
    }
    
    /// <summary>
    /// Prepare the event child to start a random event in the chapter, randomize the timer
    /// </summary>
    public void SetReadyToCallRandomEvent() {
        // Float Random.Range includes both min and max.
        this.waitTimer = Random.Range(minWaitTimer, maxWaitTimer);
    }


    public void Update()
    {
        //if the counter is going, and reach zero
        if(waitTimer >= 0)
        {
            waitTimer -= Time.deltaTime;
            // Fires once. Afterwards the timer stays below 0 and idle until it is set again.
            if(waitTimer < 0)
            {
                //start a random event
                StartRandomEvent();
            }
        }
    }

    private void StartRandomEvent()
    {
        string chosenEventString = GetAndRemoveRandomEvent();
        // Stopping first lets a block that is still running be executed again from the start.
        flowchart.StopBlock(chosenEventString);
        flowchart.ExecuteBlock(chosenEventString);
    }

    /// <summary>
    /// Draws without replacement, so every block runs once before any repeats. After a refill, the
    /// block that just ran can be picked again.
    /// </summary>
    private string GetAndRemoveRandomEvent()
    {
        if(availableEventBlocks.Count <= 0)
        {
            availableEventBlocks = new List<Block>(eventBlocks);
        }

        int randomIndex = Random.Range(0, availableEventBlocks.Count);

        //return string and remove the selected event
        string result = availableEventBlocks[randomIndex].BlockName;
        availableEventBlocks.RemoveAt(randomIndex);

        return result;
    }
}
