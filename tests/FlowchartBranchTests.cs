using Fungus;
using UnityEngine;
using Xunit;

// Fungus flow: a scene's random event starts a block that draws a quiz question into a flowchart variable and
// branches on it with If/ElseIf/Else/End. No src condition is in the build yet (they wait on GlobalFlowchart,
// the session data or the input manager), so the condition here is the smallest If on a flowchart variable.
public class FlowchartBranchTests : GameTest
{
    class QuestionIs : Condition
    {
        public IntegerVariable question;
        public int value;
        protected override bool EvaluateCondition() => question.Evaluate(CompareOperator.Equals, value);
    }

    class ElseQuestionIs : QuestionIs
    {
        protected override bool IsElseIf => true;
        public override bool CloseBlock() => true;
    }

    [Fact]
    public void ARandomEventRunsTheBranchOfTheDrawnQuestion()
    {
        Flowchart flowchart = null;
        SceneRandomEventManager events = null;
        Transform ball = null;
        Scene("Quiz", () =>
        {
            var go = new GameObject("Flowchart");
            flowchart = go.AddComponent<Flowchart>();
            var question = go.AddComponent<IntegerVariable>();
            question.Key = "question";
            var block = go.AddComponent<Block>();
            block.BlockName = "Quiz";
            T Add<T>(string json = "{}") where T : Command
            {
                var c = go.AddComponent<T>();
                JsonUtility.FromJsonOverwrite(json, c);
                block.CommandList.Add(c);
                return c;
            }
            Add<QuizRandomizer>("{\"minInclusive\":2,\"maxExclusive\":3,\"resultVariablesName\":[\"question\"]}");
            Add<QuestionIs>().question = question;
            Add<SetSecondaryTimeScaleMultiplier>("{\"timeScaleMultiplier\":0.25}");
            var second = Add<ElseQuestionIs>();
            second.question = question;
            second.value = 2;
            var throwBall = Add<AnimateParabolicMovement>();
            ball = throwBall.obj = new GameObject("Ball").transform;
            ball.localPosition = new Vector3(0, 0.5f, 0);
            throwBall.initialXSpeed = throwBall.initialYSpeed = 1;
            Add<SetSecondaryTimeScaleMultiplier>("{\"timeScaleMultiplier\":0.5}");
            Add<Else>();
            Add<SetSecondaryTimeScaleMultiplier>("{\"timeScaleMultiplier\":2}");
            Add<End>();
            events = go.AddComponent<SceneRandomEventManager>();
        });

        events.SetReadyToCallRandomEvent(0.25f);
        Frames(30); // the event starts at 0.25 s; the ball is in the air
        Assert.Equal(2, flowchart.GetIntegerVariable("question"));
        Assert.True(ball.localPosition.y > 0);
        Assert.Equal(1f, Time.timeScale);

        Frames(90); // y = 0.5 + t - t² lands after about 1.37 s
        Assert.True(ball.localPosition.y <= 0 && ball.localPosition.x > 1.3f);
        Assert.Equal(0.5f, Time.timeScale);
    }
}
