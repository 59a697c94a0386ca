/*
 * A timing-bar minigame used in battle: success calls the battle's DefenseSuccess and failure
 * calls its DoEnemyAttack. At start the bars are built from safeAreaPercentages and every child
 * canvas is set to the UI camera. AddDifficulty shrinks each percentage by 0.05, down to a floor
 * of 0.062.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class MinigameTimingBarBattle : MinigameTimingBarBase
{
    public float safeAreaPercentage = 0.4f;
    
    private float minSafeAreaPercentage = 0.062f;

    public MinigameButtonSequence_Battle minigameBattle;

    protected override void StartMinigameOverride()
    {
        InitBars(safeAreaPercentages);
        Canvas[] canvasList = GetComponentsInChildren<Canvas>();
        foreach(Canvas canvas in canvasList)
        {
            canvas.gameObject.AddComponent<SetCanvasToCamera>().CameraType = AsftuMainCamera.CameraType.UI;
        }
    }

    protected override void Success()
    {
        minigameBattle.DefenseSuccess();
    }

    protected override void Fail()
    {
        minigameBattle.DoEnemyAttack();
    }

    public void AddDifficulty()
    {
        for(int i = 0; i < safeAreaPercentages.Length; i++)
        {
            float percentage = safeAreaPercentages[i];
            percentage -= 0.05f;
            // For example, 0.1 becomes 0.05, which is below the floor, so 0.062 is stored instead.
            if(percentage <= minSafeAreaPercentage)
            {
                percentage = minSafeAreaPercentage;
            }
            safeAreaPercentages[i] = percentage;
        }
    }
}
