using Fungus;
using UnityEngine;
using UnityEngine.Events;

[CommandInfo("Minigame", "Quiz Randomizer", "Randomize Quiz Question")]
public class QuizRandomizer : Command
{
    [SerializeField] private Flowchart flowchart;

    private int[] selectedQuestions;
    [SerializeField] private int minInclusive = 0, maxExclusive = 0;
    [SerializeField] private string[] resultVariablesName;

    public override void OnEnter()
    {
        // One distinct question is drawn for each result variable name, as far as the range holds
        // distinct values (an empty range still gives minInclusive).
        selectedQuestions = new int[resultVariablesName.Length];

        int n = Mathf.Min(selectedQuestions.Length, Mathf.Max(maxExclusive - minInclusive, 1));
        int idx = 0;

        //Randomize n number of questions within list
        while (idx < n)
        {
            bool isAlreadyTaken = false;
            int rnd = Randomize();

            for (int i = 0; i < idx; i++)
            {
                if (selectedQuestions[i] == rnd)
                {
                    isAlreadyTaken = true;
                }
            }

            if (!isAlreadyTaken)
            {
                selectedQuestions[idx] = rnd;
                // The result variable is named by the string at the same index.
                flowchart.SetIntegerVariable(resultVariablesName[idx], selectedQuestions[idx]);
                idx++;
            }
        }

        Continue();
    }

    private void CheckSelectedQuestion()
    {
    }

    private int Randomize()
    {
        return Random.Range(minInclusive, maxExclusive);
    }

    public override string GetSummary()
    {
        return "Randomize Quiz Question";
    }
}
