/*
 * Keeps the player's running score and a ranked high-score table whose names and scores live in
 * Fungus global variables. AddScore and ResetScore change the score and refresh its label.
 * ScoreCompare inserts the player into the table, pushes lower rows down one place and writes the
 * table back. With doPositioning set, it then runs ScorePositioning to show the table and blink
 * the new row. InputConfirm returns to MainMenu only after that animation sets canExit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Fungus;
using DG.Tweening;
using AYellowpaper;
using System;
using CustomCut;

public class BattleHighscore : PauseMenuChild
{
    int playerRank;

    [SerializeField] int playerScore;

    [SerializeField] GameObject MainMenu;
    [SerializeField] GameObject HighScoreUI;

    [SerializeField] TextMeshProUGUI playerScoreDisplay;
    [SerializeField] TextMeshProUGUI[] nameTexts;
    [SerializeField] TextMeshProUGUI[] scoreTexts;
    [VariableScriptableObjectProperty(new Type[] { typeof(VariableStringScriptableObject) })]
    [SerializeField] public VariableScriptableObject[] nameGlobalVar;
    [VariableScriptableObjectProperty(new Type[] { typeof(VariableIntScriptableObject) })]
    [SerializeField] public VariableScriptableObject[] scoreGlobalVar;

    string[] tempNewRankName;
    int[] tempNewRankScore;

    [SerializeField] bool canExit;

    /// <summary>
    /// Name written into the player's row when ScoreCompare places them.
    /// </summary>
    const string playerName = "ATM";
    /// <summary>
    /// Points added by each AddScore call.
    /// </summary>
    const int scoreAdd = 100;

    [SerializeField] TextMeshProUGUI topLeftScoreText;

    void Awake()
    {

    }
    
    void Start()
    {
        UpdateScoreText();

        UpdateHighScoreText();
    }
    
    void Update()
    {
        UpdateDefault();
    }

    /// <summary>
    /// Acts only while the table is showing and the blink animation has finished.
    /// </summary>
    public override void InputConfirm()
    {
        if (HighScoreUI.activeSelf && canExit)
        {
            MainMenu.SetActive(true);
            HighScoreUI.SetActive(false);
        }
    }

    public void AddScore()
    {
        playerScore += scoreAdd;
        UpdateScoreText();
    }

    public void UpdateScoreText()
    {
        playerScoreDisplay.text = "Score : " + playerScore;
    }

    /// <summary>
    /// Reads rank i from the global flowchart, so nameGlobalVar and scoreGlobalVar need at least as
    /// many entries as nameTexts.
    /// </summary>
    void UpdateHighScoreText()
    {
        for (int i = 0; i < nameTexts.Length; i++)
        {
            Variable nameVariable = GlobalFlowchart.GetFlowchart().GetVariable(nameGlobalVar[i].Key);
            nameTexts[i].text = nameVariable.GetValue() as string;

            Variable scoreVariable = GlobalFlowchart.GetFlowchart().GetVariable(scoreGlobalVar[i].Key);
            scoreTexts[i].text = scoreVariable.GetValue().ToString();
        }
    }

    public void ScoreCompare(bool doPositioning)
    {
        // Starts as nameTexts.Length, which means "not on the table" if no stored score is beaten
        // or equalled.
        playerRank = nameTexts.Length;

        // One slot longer than the table, so the row pushed off the bottom still has a place.
        tempNewRankName = new string[nameGlobalVar.Length + 1];
        tempNewRankScore = new int[scoreGlobalVar.Length + 1];

        // The table is read top down and the first stored score at or below the player's sets the
        // rank, so a tie puts the player above the existing entry. Example: stored 500, 300, 100
        // and player 300 give rank 1.
        for (int j = 0; j < nameTexts.Length; j++)
        {
            //Comparing player score with high score
            if (GlobalFlowchart.GetFlowchart().GetIntegerVariable(scoreGlobalVar[j].Key) <= playerScore)
            {
                playerRank = j;
                break;
            }
        }

        // Rows above the rank keep their index and the rest shift down one. Continuing the
        // example, this gives 500, empty, 300, 100, and the player then fills index 1.
        for (int x = 0; x < nameTexts.Length; x++)
        {
            if (x < playerRank)
            {
                tempNewRankName[x] = GlobalFlowchart.GetFlowchart().GetVariable(nameGlobalVar[x].Key).GetValue() as string;
                tempNewRankScore[x] = GlobalFlowchart.GetFlowchart().GetIntegerVariable(scoreGlobalVar[x].Key);
            }
            else
            {
                tempNewRankName[x + 1] = GlobalFlowchart.GetFlowchart().GetVariable(nameGlobalVar[x].Key).GetValue() as string;
                tempNewRankScore[x + 1] = GlobalFlowchart.GetFlowchart().GetIntegerVariable(scoreGlobalVar[x].Key);
            }  
        }

        tempNewRankName[playerRank] = playerName;
        tempNewRankScore[playerRank] = playerScore;

        // Only the first nameGlobalVar.Length rows are saved, so the last shifted row is dropped
        // (100 in the example). An unranked player sits in the extra slot and is dropped too.
        for (int i = 0; i < nameGlobalVar.Length; i++)
        {
            GlobalFlowchart.GetFlowchart().SetStringVariable(nameGlobalVar[i].Key, tempNewRankName[i]);
            GlobalFlowchart.GetFlowchart().SetIntegerVariable(scoreGlobalVar[i].Key, tempNewRankScore[i]);
        }

        if (doPositioning)
        {
            StartCoroutine(ScorePositioning());
        }
    }

    IEnumerator ScorePositioning()
    {
        canExit = false;

        HighScoreUI.SetActive(true);

        // Only ranks below 5 get the reveal; an unranked player skips straight to canExit.
        if (playerRank < 5)
        {
            

            // The old table shows for 2 seconds. The new row is then hidden while the texts
            // refresh and blinks three times, 0.5 seconds off and 0.5 seconds on each.
            yield return new WaitForSeconds(2f);

            nameTexts[playerRank].gameObject.SetActive(false);
            scoreTexts[playerRank].gameObject.SetActive(false);
            UpdateHighScoreText();

            int blink = 3;

            for (int i = 0; i < blink; i++)
            { 
                nameTexts[playerRank].gameObject.SetActive(false);
                scoreTexts[playerRank].gameObject.SetActive(false);

                yield return new WaitForSeconds(0.5f);

                nameTexts[playerRank].gameObject.SetActive(true);
                scoreTexts[playerRank].gameObject.SetActive(true);

                yield return new WaitForSeconds(0.5f);
            }
        }

        // Confirm stays blocked for the whole reveal, about 5 seconds for a ranked player.
        canExit = true;
    }

    public void ResetScore()
    {
        playerScore = 0;
        UpdateScoreText();
    }

    public void UpdateTopLeftHighScore()
    {
        // Index 0 is the top rank, so this shows the best stored score.
        var scoreString = GlobalFlowchart.GetFlowchart().GetVariable(scoreGlobalVar[0].Key).GetValue().ToString();
        topLeftScoreText.text = "HI-SCORE      : "+ scoreString;
    }
}
