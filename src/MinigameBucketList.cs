/*
 * Runs a bucket list minigame. On start it fills a pool with option numbers 0 to numAtmaOption-1
 * and draws two at random into the current set. ShowAtmaOption runs one Fungus block per current
 * option and then draws one more, or runs blockCompleted once the set is empty. AddQuest registers
 * a quest and types it out as a new line under the last one.
 */
using DG.Tweening;
using Fungus;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MinigameBucketList : Minigame
{
    int indexList;
    public TypeWriterTextMeshPro textPrefab;

    List<TypeWriterTextMeshPro> texts;

    public int numAtmaOption = 5;

    List<int> options;
    List<int> currentOptions;

    public Flowchart flowchart;
    public string blockCompleted;
    public string blockShowAtmaOption;

    [FMODUnity.EventRef]
    public string sfxWrite;

    protected override void StartMinigameOverride()
    {
        texts = new List<TypeWriterTextMeshPro>();

        // The template object only sets position and parent, and its text is blanked.
        textPrefab.SetText("");

        options = new List<int>();
        for (int i = 0; i < numAtmaOption; i++)
        {
            options.Add(i);
        }
        currentOptions = new List<int>();
        PopulateCurrentOptions();
        PopulateCurrentOptions();
    }
    
    public void PopulateCurrentOptions()
    {
        if (options.Count > 0)
        {
            // The int form of Random.Range excludes the upper bound, and the drawn number leaves
            // the pool, so each option appears at most once. Once the pool is empty, calls do
            // nothing.
            int rand = Random.Range(0, options.Count);
            currentOptions.Add(options[rand]);
            options.RemoveAt(rand);
        }        
    }

    public void AddQuest(QuestData quest)
    {
        QuestManager.AddQuestIntoBucketList(quest);

        TypeWriterTextMeshPro line;
        Vector3 pos;
        if (texts.Count > 0)
        {
            pos = texts[texts.Count-1].transform.localPosition;
            // Each new line sits 0.24 below the previous one, and the first uses the template's
            // position. Example: a template at y 1 puts the third line at y 0.52.
            pos.y -= 0.24f;
        }
        else
        {
            pos = textPrefab.transform.localPosition;
        }

        line = Instantiate(textPrefab.gameObject, textPrefab.transform.parent).GetComponent<TypeWriterTextMeshPro>();
        line.gameObject.SetActive(true);
        line.transform.localPosition = pos;
        line.SetText("");
        texts.Add(line);
        line.StartAnimate("- "+quest.GetText(), 0.06f);

        //SFX
        AudioManager.Instance.PlaySFX(sfxWrite, 0);

        indexList++;
    }

    public void ShowAtmaOption()
    {
        if (currentOptions.Count > 0)
        {
            for (int i = 0; i < currentOptions.Count; i++)
            {
                // The block name is the prefix followed by the option number: prefix P and option
                // 3 give block P3.
                flowchart.ExecuteBlock(blockShowAtmaOption + currentOptions[i]);
            }

            PopulateCurrentOptions();
        }
        else
        {
            flowchart.ExecuteBlock(blockCompleted);
        }
    }

    public void RemoveCurrentOption(int option)
    {
        // The option must be in the current set, otherwise IndexOf returns -1 and RemoveAt throws.
        currentOptions.RemoveAt(currentOptions.IndexOf(option));
    }
}
