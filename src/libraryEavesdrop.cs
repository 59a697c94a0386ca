/*
 * Scripted eavesdropping scene built on the main character base. The first space press after each
 * pause broadcasts the next numbered Fungus dialog message. After that, the inherited control()
 * shows and hides the dialog while space is held. When toggleTalking ends a conversation, a
 * 3-second timer counts down, but only while space is not held. Once it runs out, the next press
 * starts the following dialog. Control is enabled one second after Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class libraryEavesdrop : EventMainCharControl
{
    #region VARIABLE
    [SerializeField] 
    string dialogKey;
    AudioSource audio;

    [SerializeField]
    AudioClip clip;
    [SerializeField]
    Animator guruAnim, marinAnim;
    /// <summary>
    /// This class declares its own isTalking, which is separate from the inherited field that the
    /// base class exposes. firstDialog marks that the current conversation's message has already
    /// been sent.
    /// </summary>
    bool ispeeping, firstDialog, isTalking;
    float timerRead;
    #endregion
    #region ENGINE
    public override void Awake()
    {
        base.Awake();
        timerRead = 3;

        guruAnim.Play("talk");

        StartCoroutine(initialize());
    }

    /// <summary>
    /// The AudioSource is fetched here rather than in Awake. Until the one-second wait ends,
    /// isControllable stays false and space presses are ignored.
    /// </summary>
    IEnumerator initialize()
    {
        audio = GetComponent<AudioSource>();
        
        isTalking = true; 
        ispeeping = false;
        yield return new WaitForSeconds(1.0f);
        enableControl();
    }
    #endregion
    #region FUNGUS COMMAND
    /// <summary>
    /// dialogNo is incremented before the message is built, so with dialogKey "talk" the first
    /// message is "talk1", then "talk2", and so on. Each call also resets the read timer to 3
    /// seconds.
    /// </summary>
    void nextdialog()
    {
        print("panggil dialog");
        dialogIncrement();
        callDialog(dialogKey + dialogNo.ToString());
        timerRead = 3; //reset timer for the dialog
    }
    #endregion
    #region TOGGLETALKING
    /// <summary>
    /// Ending a conversation starts the 3-second wait. Starting one plays the talk and listen
    /// animations on the other characters.
    /// </summary>
    public void toggleTalking()                     //will be called once per conversation
    {
        if (isTalking)                          //make the main character stop talking
        {
            isTalking = false;
            timerRead = 3;
        }
        else
        {
            isTalking = true;
            
            guruAnim.Play("toTalk");
            marinAnim.Play("toListen");
        }
    }
    #endregion
    public void disableControl(){isControllable = false;}
    public void enableControl() {isControllable = true;}

    #region UPDATE
    /// <summary>
    /// Only one of the three branches runs each frame. The first press sends a dialog. A release
    /// while nobody talks plays "listenGasp" instead of the release animation and dialog hide.
    /// Every other frame goes to control().
    /// </summary>
    void Update()
    {
        if (isControllable)
        {
            if (!firstDialog && Input.GetButtonDown(Control.space))
            {
                nextdialog();
                onPressAnim();
                firstDialog = true;
            }
            else if (!isTalking && Input.GetButtonUp(Control.space))
            {
                anim.Play("listenGasp");
            }
            else
            {
                control(); //play the corresponding animation and show the dialog based no the input
            }
            if(Input.GetButtonDown(Control.space))
                ispeeping = true;
            else if (Input.GetButtonUp(Control.space))
                ispeeping = false;
        }

        // While not talking, the timer decreases only on frames where space is not held. A release
        // resets it to 3. Once it drops below zero, firstDialog is cleared and talking resumes, so
        // the next press sends the next message.
        if (!(isTalking))
        {

            if (timerRead < 0) //toggle once the timer runs out
            {

                firstDialog = false;
                toggleTalking();
                
            }
            else if (ispeeping || Input.GetButtonUp(Control.space))
            {
                if (Input.GetButtonUp(Control.space))
                    timerRead = 3;
                //stop the timer until the user lets go of space again and reset the timer
            }
            else
            {
                
            timerRead -= Time.deltaTime;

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
    /// Switches the character to "toListen" unless the base layer is already in "listenIdle", which
    /// avoids restarting the listening pose. It then calls the resumeDialog hook.
    /// </summary>
    public void lastAnimation()     //this is only called at the last part of the scene
    {
        if (!anim.GetCurrentAnimatorStateInfo(0).IsName("listenIdle"))
        {
            anim.Play("toListen");
        }
        resumeDialog();
    }
    #endregion
}
