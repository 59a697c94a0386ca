/*
 * Counts up to a given duration during a performance and then runs a named Flowchart block;
 * holding any input for maxHoldTimer (3 s) ends it early. While input is held, Update shows the
 * slider and text and feeds them the held time, and letting go hides them and resets the count.
 * The Timer coroutine and Update share isPerforming: clearing it stops the loop, which then still
 * runs the completion block.
 */
using System.Collections;
using System.Collections.Generic;
using Fungus;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class ConcertTimer : MonoBehaviour
{
    [SerializeField]
    private Flowchart flowchart;
    [SerializeField]
    private string completeBlockName;
    [SerializeField]
    private bool isPerforming;
    [SerializeField]
    private float holdTimer;
    private float maxHoldTimer = 3f;
    [SerializeField]
    private float timer;
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private Slider slider;
    
    public void Awake()
    {
        ShowUI(false);
    }
    public void StartTimer(float dur)
    {
        isPerforming = true;
        // Both counts start over, so a second concert runs its full duration.
        timer = 0;
        holdTimer = 0;
        StartCoroutine(Timer(dur));
    }
    IEnumerator Timer(float dur)
    {
        // After countdown has stopped, execute a block in the current Flowchart
        while (timer < dur)
        {
            // A skip leaves the loop before the duration is reached, and both ways lead to the
            // same completion block.
            if (!isPerforming) break;
            
            timer += Time.deltaTime;
            // Time is added from Time.deltaTime, so the count follows Time.timeScale.
            yield return new WaitForEndOfFrame();
        }
        isPerforming = false;

        ShowUI(false);
        flowchart.ExecuteBlock(completeBlockName);
    }

    // Update is called once per frame
    void Update()
    {
        if (isPerforming)
        {
            if (InputManager.Instance.CheckIfAnyInputIsPressed())
            {
                ShowUI(true);
                UIUpdate();
                // The slider is updated before the increment, so it shows the total from the
                // previous frame.
                holdTimer += Time.deltaTime;
                if (holdTimer >= maxHoldTimer)
                {
                    SkipConcert();
                    ShowUI(false);
                }
            }
            else
            {
                // Letting go for a single frame starts the 3 s hold over.
                holdTimer = 0;
                ShowUI(false);
            }
        }
    }
    void SkipConcert()
    {
        isPerforming = false;
    }

    void ShowUI(bool show)
    {
        slider.gameObject.SetActive(show);
        text.gameObject.SetActive(show);
    }

    void UIUpdate()
    {
        slider.value = holdTimer;
    }

}
