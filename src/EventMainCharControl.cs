/*
 * Base behaviour for the main character in scripted scenes. Holding the space button plays a press
 * animation and fades every collected UI Text in. Releasing it plays a release animation, calls
 * the pauseDialog hook and fades the texts out. Subclasses override the virtual hooks and call
 * callDialog to fire Fungus messages. The methods also fade two black overlay sprites and load the
 * next scene. control() only reacts to input, so a subclass has to call it each frame, usually
 * after checking isControllable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class EventMainCharControl : MonoBehaviour
{
    [HideInInspector]
    public Animator anim;
    [HideInInspector]
    public UnityEngine.UI.Text[] sayDialog;
    [HideInInspector]
    public int dialogNo;
    public float 
    customFadeTime = 2f,
    customDialogFadeTime = 1f;
    public string OnPressAnimation, OnReleaseAnimation;

    [HideInInspector]
    public bool isControllable;
    [HideInInspector]
    public bool isTalking;
    [HideInInspector]
    public bool isPeeping;
    public SpriteRenderer backFader, fronFader;
    public string nextScene;

    /// <summary>
    /// A zero fade time from the inspector falls back to 2 seconds for faders and 1 second for
    /// dialog. The dialog texts are gathered once here, so Text objects added to the scene later
    /// are never faded.
    /// </summary>
    public virtual void Awake()
    {
        anim = GetComponent<Animator>();
        if (customFadeTime == 0)
            customFadeTime = 2;
        if (customDialogFadeTime == 0)
            customDialogFadeTime = 1;
        sayDialog = FindObjectsOfType<UnityEngine.UI.Text>();
    }

    public virtual void onPressAnim() {anim.Play(OnPressAnimation);}
    public virtual void onReleaseAnim() {anim.Play(OnReleaseAnimation);}

    public virtual void pauseDialog(){}
    public virtual void resumeDialog(){}
    
    public virtual void toggleControl()
    {
        if (isControllable)
        {
            isControllable = false;
        }
        else
        {
            isControllable = true;
        }
    }
    public void disableControl() {isControllable = false;}
    public void enableControl() {isControllable = true;}
    /// <summary>
    /// Both branches test the same button, so a single frame either starts the press sequence or
    /// the release sequence, never both.
    /// </summary>
    public virtual void control()
    {
        if(Input.GetButtonDown(Control.space))
        {
            onPressAnim();
            showDialog();
        }
        else if (Input.GetButtonUp(Control.space))
        {
            onReleaseAnim();
            pauseDialog();
            hideDialog();
            
        }
    }
    /// <summary>
    /// The string is sent as a Fungus message, so any Flowchart block listening for that exact
    /// message name starts.
    /// </summary>
    public virtual void callDialog(string dialog)
    {
        Fungus.Flowchart.BroadcastFungusMessage(dialog);
    }
    public virtual void dialogIncrement(){dialogNo++;}
    public virtual void hideDialog()
    {
        foreach(UnityEngine.UI.Text text in sayDialog)
        {
            // The colour is pure white, so any tint a Text had is replaced and only the alpha
            // tween is visible, from 0 when hidden to 1 when shown.
            text.DOColor(new Color(1, 1, 1, 0), customDialogFadeTime);
        }
    }
    public virtual void showDialog()
    {
        foreach(UnityEngine.UI.Text text in sayDialog)
        {
            text.DOColor(new Color(1, 1, 1, 1), customDialogFadeTime);
        }
    }

    public virtual void playDefaultSFX()
    {
        GetComponent<AudioSource>().Play();
    }
    /// <summary>
    /// backFader and fronFader tween to opaque black for a fade out and to transparent black for a
    /// fade in, each over customFadeTime seconds.
    /// </summary>
    public virtual void backFadeOut()
    {
        backFader.DOColor(new Color(0, 0, 0, 1), customFadeTime);
    }
    public virtual void backFadeIn()
    {
        backFader.DOColor(new Color(0, 0, 0, 0), customFadeTime);
    }
    public virtual void frontFadeOut()
    {
        fronFader.DOColor(new Color(0, 0, 0, 1), customFadeTime);
    }
    public virtual void frontFadeIn()
    {
        fronFader.DOColor(new Color(0, 0, 0, 0), customFadeTime);
    }
    public virtual void endScene()
    {
        SceneManager.LoadScene(nextScene);
    }
}
