using Fungus;
using System;
using System.Collections.Generic;
using UnityEngine;

[CommandInfo("Minigame", "Pick Random Enemy", "Pick Random Enemy")]
public class PickRandomEnemyCommand : Command
{
    [SerializeField] private MinigameButtonSequence_Battle battleScript;
    [SerializeField] private List<EnemyID> enemies;
    [SerializeField] protected IntegerData selectedEnemyID;

    public override void OnEnter()
    {
        List<int> possibleEnemy = new List<int>();

        // If every enemy is inactive there is none to pick: the block goes on.
        if (CheckIfAllInactive())
        {
            return;
        }

        foreach (var item in enemies)
        {
            // Only active enemies can be picked.
            if(item.gameObject.activeSelf)
            {
                possibleEnemy.Add(item.GetEnemyID());
            }
        }

        int rnd = UnityEngine.Random.Range(0, possibleEnemy.Count);

        selectedEnemyID.Value = possibleEnemy[rnd];

        // rnd indexes the filtered list, so the animator is taken from the active enemies too.
        battleScript.ChangeEnemy(enemies.FindAll(item => item.gameObject.activeSelf)[rnd].GetComponent<Animator>());

        Continue();
    }

    private bool CheckIfAllInactive()
    {
        int inactiveCounter = 0;
        foreach (var item in enemies)
        {
            if (!item.gameObject.activeSelf)
            {
                inactiveCounter += 1;
            }
        }

        if(inactiveCounter >= enemies.Count)
        {
            Continue();
            return true;
        }
        return false;
    }
}
