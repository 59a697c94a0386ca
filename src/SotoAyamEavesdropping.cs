using Fungus;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Eavesdropping scene in which holding Space reveals the talk. After each line the scene waits
/// until 3 seconds pass with Space released, then the next conversation turn can start.
/// </summary>
public class SotoAyamEavesdropping : EventMainCharControl
{
    #region VARIABLE
    [SerializeField] 
    string dialogKey;
    AudioSource audio;

    [SerializeField]
    AudioClip clip;
    [SerializeField]
    Animator luluAnim, friend1Anim, friend2Anim;
    bool startDialog; 
    float timer;
    #endregion
    #region ENGINE
    public override void Awake()
    {
        base.Awake();
        timer = 3;
        audio = GetComponent<AudioSource>();
        
        isTalking = true;
        // Control is granted one second after Awake, so a key already held when the scene loads is
        // not taken as the first press.
        StartCoroutine(init());
    }
    
    IEnumerator init()
    {
        luluAnim.Play("idle");
        friend1Anim.Play("watch");
        friend2Anim.Play("talk");
        isTalking = true;
        isPeeping = false;
        yield return new WaitForSeconds(1.0f);
        enableControl();
    }
    #endregion
    #region FUNGUS COMMAND
    void nextdialog()
    {
        print("panggil dialog " + dialogKey + dialogNo.ToString());
        dialogIncrement();
        // The message is dialogKey followed by the incremented counter. With key "soto" the first
        // call sends "soto1".
        callDialog(dialogKey + dialogNo.ToString());
        timer = 3; //reset timer for the dialog
    }
    #endregion
    #region TOGGLETALKING
    public void toggleTalking()                     //will be called once per conversation
    {
        if (isTalking)                          //make the main character stop talking
        {
            isTalking = false;
            timer = 3;
        }
        else
        {
            isTalking = true;
            luluAnim.Play("talk");
            friend1Anim.Play("watch");
            friend2Anim.Play("watch");
        }
    }
    #endregion
    #region UPDATE
    void Update()
    {
        if (isControllable)
        {
            // Only the first press of each turn fetches the next dialog. startDialog stays true
            // until the timer toggles talking back on.
            if (!startDialog && Input.GetButtonDown(Control.space))
            {
                nextdialog();
                onPressAnim();
                startDialog = true;
            }
            else if (!isTalking && Input.GetButtonUp(Control.space))
            {
                anim.Play("stirAuto");
            }
            else
            {
                control(); //play the corresponding animation and show the dialog based no the input
            }
            if(Input.GetButtonDown(Control.space))
                isPeeping = true;
            else if (Input.GetButtonUp(Control.space))
                isPeeping = false;
        }

        // The timer counts down only while Space is up. Each release resets it to 3 seconds, so
        // the player has to let go for a full 3 seconds.
        if (!(isTalking))
        {

            if (timer < 0) //toggle once the timer runs out
            {

                startDialog = false;
                // toggleTalking is called when isTalking is false, so this always switches back to
                // talking and restarts the idle animations.
                toggleTalking();
                
            }
            else if (isPeeping || Input.GetButtonUp(Control.space))
            {
                if (Input.GetButtonUp(Control.space))
                    timer = 3;
                //stop the timer until the user lets go of space again and reset the timer
            }
            else
            {
                
            timer -= Time.deltaTime;

            }
        }

        
    }
    #endregion
    #region SFX CALLERS
    public void standUp()
    {
        audio.clip = clip;
        audio.Play();
    } 
    
    public void checkPressedAnim()
    {
        if(Input.GetButton(Control.space))
        {
            onPressAnim();
        }
    }

    /// <summary>
    /// Skips the toListen transition when the animator is already in listenIdle, so the pose does
    /// not restart.
    /// </summary>
    public void lastAnimation()     //this is only called at the last part of the scene
    {
        if (!anim.GetCurrentAnimatorStateInfo(0).IsName("listenIdle"))
        {
            anim.Play("toListen");
        }
        resumeDialog();
    }

    public void resumeShowDialog()      //this is called at the final dialog in an effort to reveal everything to the player
    {
        resumeDialog();
        showDialog();
    }
    #endregion
}
