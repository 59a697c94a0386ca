/*
 * Drives a catching minigame in which one of three character poses catches objects falling down
 * fixed lanes; the pose is chosen each frame by left, right or no input. UpdateDefault first moves
 * every falling object down by its own speed and settles any that were hit. Cherries count toward
 * kersenCounterTarget and other objects toward notKersenCounterMax. Then, only in the Play state,
 * it spawns new objects on a jittered timer and switches the pose. Reaching either count runs a
 * Fungus success or fail block and moves to StopPlay. The number of cherries still needed is kept
 * in a flowchart integer.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Fungus;
using FMODUnity;
using com.alvaren.asftu;

public class MinigameGrandpaKersen : Minigame {

    public Flowchart flowchart;

    [SerializeField]
    protected float dropPositionY;
    [SerializeField]
    protected List<float> dropPositionX;
    [SerializeField]
    protected float dropPositionYMin;
    [SerializeField]
    protected GameObject[] kersenPrefabs;
    [SerializeField]
    protected GameObject[] notKersenPrefab;

    [SerializeField]
    protected List<MinigameGrandpaKersen_DroppedObject> droppedObjectList = new List<MinigameGrandpaKersen_DroppedObject>();
    [SerializeField]
    protected MinigameGrandpaKersen_Atma[] atmaArr;

    public float timerForNextObjectMax = 1.5f;

    /// <summary>
    /// Seconds until the next spawn; it can go negative within a frame before the spawn loop
    /// refills it.
    /// </summary>
    protected float timerForNextObject;

    /// <summary>
    /// Index into atmaArr of the visible pose: 0 left, 1 centre, 2 right, as chosen by the input
    /// checks in UpdateDefault.
    /// </summary>
    protected int indexCurrentAtma;

    public int kersenCounter;
    public int kersenCounterTarget = 10;

    public int notKersenCounter;
    public int notKersenCounterMax = 1;

    public string cherryCountVariableName = "cherryCount";
    public string cherryCountDialogBlock = "CherryCount";


    //FMOD SFXs
    [EventRef]
    public string sfxCherryShake;
    [EventRef]
    public string sfxCherryCatch;
    [EventRef]
    public string sfxCherryMiss;
    [EventRef]
    public string sfxCherrySuccess;

    public enum State
    {
        Intro,
        Play,
        StopPlay
    }

    public State gameState;

    protected override void Init()
    {
        base.Init();
    }

    protected override void StartMinigameOverride()
    {
        gameObject.SetActive(true);

        PlayerController.Instance.SetActive(false);

        base.StartMinigameOverride();

        // Forced so the centre pose is shown and all others hidden, even when indexCurrentAtma is
        // already 1.
        SetCurrentAtma(1, true);

        droppedObjectList = new List<MinigameGrandpaKersen_DroppedObject>();

        // Nothing in this class moves from Intro to Play, so Play is set through the public
        // ChangeState.
        ChangeState(State.Intro);

        kersenCounter = 0;
        notKersenCounter = 0;
        // Starts the remaining-cherry variable at the full target, e.g. 10, before any catch.
        flowchart.SetIntegerVariable(cherryCountVariableName, kersenCounterTarget);
    }

    public void ChangeState(State state)
    {
        gameState = state;
    }

    protected override void UpdateDefault(float deltaTime)
    {
        base.UpdateDefault(deltaTime);

        //Apply the dropped item's movement.
        //Backwards iteration needs to be used because if there any droppedObjectList change.
        for (int i = droppedObjectList.Count - 1; i >= 0; i--) {

            MinigameGrandpaKersen_DroppedObject droppedObject = droppedObjectList[i];

            // Hits are settled in every state, but Success and Fail act only in Play. Catches
            // after the game stops therefore change counters and sounds, not the outcome.
            if (droppedObject.IsHit)
            {
                if (droppedObject.IsKersen)
                {
                    kersenCounter++;
                    atmaArr[indexCurrentAtma].PlayCorrectAnim();

                    // With a target of 10 the tenth cherry wins; earlier catches only update the
                    // remaining count.
                    if (kersenCounter >= kersenCounterTarget)
                    {
                        // PLAY FMOD SFX SUCCESS
                        AudioManager.Instance.PlaySFX(sfxCherrySuccess);
                        Success();
                    }
                    else {
                        AudioManager.Instance.PlaySFX(sfxCherryCatch);
                        PlayDialogCherryCount();
                    }

                } else {
                    notKersenCounter++;

                    // PLAY FMOD SFX FAIL HIT
                    AudioManager.Instance.PlaySFX(sfxCherryMiss);

                    // With the default maximum of 1, the first non-cherry caught fails the game.
                    if (notKersenCounter >= notKersenCounterMax)
                    {
                        Fail();
                    }
                }

                RemoveDroppedObject(i);
             
            } else {

                // Objects fall in the parent's local space at speed units per second.
                Vector3 pos = droppedObject.transform.localPosition;
                pos.y -= droppedObject.speed * deltaTime;

                //Remove dropped item if out of screen.
                if (pos.y <= dropPositionYMin)
                {
                    RemoveDroppedObject(i);
                }
                else {
                    droppedObject.transform.localPosition = pos;
                }
            }
        
        }

        if (gameState == State.Play)
        {
            timerForNextObject -= deltaTime;

            // A loop rather than an if, so one long frame can spawn several objects. With the
            // defaults each refill adds 1.5 ± 0.25 seconds, giving a spawn every 1.25 to 1.75
            // seconds. A timer at or below zero on entering Play spawns on the first frame.
            while (timerForNextObject <= 0f)
            {
                timerForNextObject += timerForNextObjectMax + UnityEngine.Random.Range(-0.25f, 0.25f);
                SpawnDroppedObject();
            }

            // Left takes priority over right, and with neither held the centre pose returns.
            if (InputManager.Instance.CheckIfInputLeftIsPressed())
            {
                SetCurrentAtma(0);
            }
            else if (InputManager.Instance.CheckIfInputRightIsPressed())
            {
                SetCurrentAtma(2);
            }
            else {
                SetCurrentAtma(1);
            }

        }

    }

    private void RemoveDroppedObject(int index) {

        MinigameGrandpaKersen_DroppedObject droppedObject = droppedObjectList[index];
        droppedObjectList.RemoveAt(index);
        Destroy(droppedObject.gameObject);
    }

    protected void Fail() {

        if (gameState == State.Play) {

            // Pose switching only runs in Play, so the panic animation set here stays shown after
            // the state becomes StopPlay.
            atmaArr[indexCurrentAtma].SetPanic(true);

            flowchart.ExecuteBlock("MinigameGrandpaKersen_Fail");

            ChangeState(State.StopPlay);
        }
    }

    protected void Success() {

        if (gameState == State.Play)
        {
            flowchart.ExecuteBlock("MinigameGrandpaKersen_Success");
            ChangeState(State.StopPlay);
        }

    }

    protected void PlayDialogCherryCount() {
        // Stores how many cherries remain, e.g. a target of 10 with 3 caught gives 7.
        flowchart.SetIntegerVariable(cherryCountVariableName, kersenCounterTarget - kersenCounter);
    }
  

    protected void SpawnDroppedObject()
    {
        // PLAY FMOD SFX
        AudioManager.Instance.PlaySFX(sfxCherryShake);

        Vector3 pos = new Vector3();
        pos.y = dropPositionY;
        // The int overload of Random.Range excludes its upper bound, so any lane in the list can
        // be picked.
        pos.x = dropPositionX[UnityEngine.Random.Range(0, dropPositionX.Count)];

        // About 40% of spawns are non-cherry objects, and within each group the prefab is picked
        // uniformly.
        GameObject prefab = UnityEngine.Random.value < 0.4f ? notKersenPrefab[UnityEngine.Random.Range(0, notKersenPrefab.Length)] : kersenPrefabs[UnityEngine.Random.Range(0, kersenPrefabs.Length)];

        MinigameGrandpaKersen_DroppedObject droppedObject = Instantiate(prefab,transform).GetComponent<MinigameGrandpaKersen_DroppedObject>();
        droppedObject.Init(pos);

        droppedObjectList.Add(droppedObject);
    }

    protected void SetCurrentAtma(int index, bool forceRefresh = false)
    {
        // Visibility is rebuilt only when the pose changes or is forced, so a held pose keeps its
        // current animation. SetVisibility also resets the pose to idle.
        if (indexCurrentAtma != index || forceRefresh)
        {
            for (int i = 0; i < atmaArr.Length; i++)
            {
                atmaArr[i].SetVisibility(false);
            }

            atmaArr[index].SetVisibility(true);
        }

        indexCurrentAtma = index;
    }

    protected override void StopMinigameOverride()
    {
        base.StopMinigameOverride();

        PlayerController.Instance.SetActive(true);

        Hide();
    }

    public override void Hide()
    {
        base.Hide();

        // Destroys every object still falling so none remain after the minigame is hidden.
        foreach (MinigameGrandpaKersen_DroppedObject droppedObject in droppedObjectList)
        {
            Destroy(droppedObject.gameObject);
        }
    }

}
