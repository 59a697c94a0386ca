/*
 * Turns the base timing bar's success and failure into runs of the given Fungus flowchart blocks.
 */
using Fungus;

public class MinigameTimingBar : MinigameTimingBarBase
{
    public Flowchart flowchart;
    public string blockSuccess;
    public string blockFail;

    protected override void Success()
    {
        flowchart.ExecuteBlock(blockSuccess);
    }
    protected override void Fail()
    {
        flowchart.ExecuteBlock(blockFail);
    }
}
