using Fungus;
using UnityEngine;
using Xunit;

// J (flow conditions): a block branches on a global story variable with the game's GlobalIf/GlobalElseIf.
public class FlowConditionTests : GameTest
{
    [Fact]
    public void AGlobalIfElseIfElseRunsTheBranchOfTheChapter()
    {
        Flowchart flowchart = null;
        Scene("Story", () =>
        {
            var go = new GameObject("Flowchart");
            flowchart = go.AddComponent<Flowchart>();
            var block = go.AddComponent<Block>();
            block.BlockName = "Chapter";
            T Add<T>(string json = "{}") where T : Command
            {
                var c = go.AddComponent<T>();
                JsonUtility.FromJsonOverwrite(json, c);
                block.CommandList.Add(c);
                return c;
            }
            var chapter = Resources.Load<VariableScriptableObject>("GlobalVariable/general_chapter");
            Add<GlobalIf>("{\"integerData\":{\"integerVal\":1}}").varSO = chapter;
            Add<SetSecondaryTimeScaleMultiplier>("{\"timeScaleMultiplier\":0.25}");
            Add<GlobalElseIf>("{\"integerData\":{\"integerVal\":2}}").varSO = chapter;
            Add<SetSecondaryTimeScaleMultiplier>("{\"timeScaleMultiplier\":0.5}");
            Add<Else>();
            Add<SetSecondaryTimeScaleMultiplier>("{\"timeScaleMultiplier\":2}");
            Add<End>();
        });

        foreach (var (chapter, timeScale) in new[] { (1, 0.25f), (2, 0.5f), (3, 2f) })
        {
            GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = chapter;
            flowchart.ExecuteBlock("Chapter");
            Frames(1);
            Assert.Equal(timeScale, Time.timeScale);
        }
    }
}
