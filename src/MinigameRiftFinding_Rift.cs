/*
 * Represents one hidden rift. Its trigger detects the rift when targetCollider enters, which
 * restarts the detection and crack animations and opens a two-second window that the rift minigame
 * ticks through UpdateRift. If the player stays inside during that window and can interact, the
 * rift hands itself to the minigame, which calls TakeDamage for each completed sequence and Open
 * at the end. activatedVariable keeps the opened state, and an opened rift falls back to the base
 * interaction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using com.alvaren.asftu;

public class MinigameRiftFinding_Rift : InteractableObject_FungusMessage 
{
    public Collider2D targetCollider;
    public Animator riftSpot;

    [SerializeField]
    private Animator riftDetect;
    private float timer;

    public int levelMax;
    public int level;

    public VariableBoolScriptableObject activatedVariable;

    [EventRef]
    [SerializeField] private string crackSFX;

    [EventRef]
    [SerializeField] private string openingSFX;

    void OnEnable()
    {
        // Init runs one frame after enabling rather than inside OnEnable.
        StartCoroutine(DelayedOnEnable());
    }

    IEnumerator DelayedOnEnable()
    {
        yield return null;
        Init();
    }

    void Init()
    {
        riftDetect.gameObject.SetActive(false);

        if (!activatedVariable.RuntimeValue)
        {
            riftSpot.gameObject.SetActive(false);
        }
        else
        {

            riftSpot.gameObject.SetActive(true);
            // An already opened rift shows its final idle crack instead of staying hidden.
            riftSpot.Play("riftDiveCrack_lv4_idle");

        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (!activatedVariable.RuntimeValue)
        {
            if (col == targetCollider)
            {
                Activate();
            }
        }
        
    }

    public override void OnTriggerStay2D(Collider2D collision)
    {
        if (!activatedVariable.RuntimeValue)
        {
            if (collision.gameObject==PlayerController.Instance.gameObject && timer > 0f && PlayerController.Instance.IsReadyToInteract)
            {
                FindObjectOfType<MinigameRiftFinding>().TryToStartMinigameActivatingRift(this);
            }
        }
        else
        {
            base.OnTriggerStay2D(collision);
        }
    }

    public void UpdateRift(float deltaTime)
    {
        if (timer > 0f)
        {
            timer -= deltaTime;

            if (timer <= 0f)
            {
                Deactivate();
            }
        }
    }

    public void Activate()
    {

        riftDetect.gameObject.SetActive(true);
        riftDetect.Play("RiftDetect", 0, 0f);
        // Update(0f) applies the restarted animation's first frame immediately.
        riftDetect.Update(0f);

        riftSpot.gameObject.SetActive(true);
        riftSpot.Play("riftDiveCrack_01", 0, 0f);

        // Gives the player 2 seconds to step in before UpdateRift deactivates the rift.
        timer = 2f;
        level = 0;
    }

    public void Deactivate()
    {
        if (!activatedVariable.RuntimeValue)
        {
            // Opened rifts are never deactivated; others play the closing crack and drop their
            // timer to 0.
            riftSpot.Play("riftDiveCrack_10", 0, 0f);

            riftDetect.gameObject.SetActive(false);
            timer = 0f;
        }
    }

    public string GetRiftActivatedFungusMessage()
    {
        return "RiftActivated_" + GetInstanceID().ToString();
    }

    public string GetRiftFoundFungusMessage()
    {
        return "RiftFound_" + GetInstanceID().ToString();
    }

    public void TakeDamage()
    {
        level++;

        if  (level >= levelMax)
        {
            // PLAY FMOD SFX 
            AudioManager.Instance.PlaySFX(openingSFX);

        }
        else
        {
            // PLAY FMOD SFX 
            AudioManager.Instance.PlaySFX(crackSFX);

        }

        // Builds the clip name from the level and the next level, e.g. level 1 plays
        // riftDiveCrack_12 and level 2 plays riftDiveCrack_23.
        riftSpot.Play("riftDiveCrack_" + level + (level + 1));
    }

    public void Open()
    {
        activatedVariable.RuntimeValue = true;
        riftSpot.Play("RiftSpot_Trigger");
    }
}
