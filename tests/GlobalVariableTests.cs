/*
 * Checks the global story variables. Every VariableScriptableObject under Resources/GlobalVariable
 * has one public variable on the GlobalFlowchart, and the typed handles in GlobalVariableLibrary
 * read and write those variables. Further tests run SetGlobalVariable,
 * SetLocalVariableFromGlobalVariable and SetVariableFromPosition in a block and check the values
 * they leave behind. The last test shows universal variables, saved in MainData, surviving a plain
 * ResetGame and being cleared only by a reset that also resets universals.
 */
using System.Linq;
using Fungus;
using UnityEngine;
using Xunit;

// The global story variables (one Fungus variable per Resources/GlobalVariable asset on the GlobalFlowchart),
// their typed handles, the universal ones kept in MainData, and the commands that set and copy them.
public class GlobalVariableTests : GameTest
{
    static GlobalVariableLibrary Library => GlobalVariableLibrary.Instance;
    /// <summary>
    /// Loads from the same Resources folder that the first test enumerates, so a name that has no
    /// asset gives null.
    /// </summary>
    static VariableScriptableObject Asset(string name) => Resources.Load<VariableScriptableObject>("GlobalVariable/" + name);

    [Fact]
    public void TheGlobalFlowchartHoldsOneVariablePerAssetWhichTheLibraryHandlesReadAndWrite()
    {
        var flowchart = GlobalFlowchart.GetFlowchart();
        var assets = Resources.LoadAll<VariableScriptableObject>("GlobalVariable/");
        // Both key lists are sorted before the comparison, so component order does not matter, and
        // a missing or extra variable fails the test.
        Assert.Equal(assets.Select(a => a.Key).OrderBy(k => k), flowchart.GetComponents<Variable>().Select(v => v.Key).OrderBy(k => k));
        Assert.All(flowchart.GetComponents<Variable>(), v => Assert.Equal(VariableScope.Public, v.Scope));
        Assert.True(flowchart.GetBooleanVariable("general_enableLocalization"));
        Assert.IsType<FloatVariable>(flowchart.GetVariable("ch5_nirmalaSequence"));

        Library.general_chapter.RuntimeValue = 4;
        Assert.Equal(4, flowchart.GetIntegerVariable("general_chapter"));
        // A write made on the flowchart is seen through the library handle, just as a handle write
        // is seen on the flowchart.
        flowchart.SetBooleanVariable("General_HasMagicRedBook", true);
        Assert.True(Library.general_hasMagicRedBook.RuntimeValue);

        // A constant reads its asset's own value; a write still goes to the flowchart.
        var constant = ScriptableObject.CreateInstance<VariableIntScriptableObject>();
        // The constant shares the key general_chapter but reads 7 from its own JSON value, while
        // its write of 5 lands on the flowchart's general_chapter.
        JsonUtility.FromJsonOverwrite("{\"key\":\"general_chapter\",\"isConst\":true,\"value\":7}", constant);
        constant.RuntimeValue = 5;
        Assert.Equal(7, constant.RuntimeValue);
        Assert.Equal(5, Library.general_chapter.RuntimeValue);
    }

    [Fact]
    public void SetGlobalVariableAppliesEachOperatorOfTheVariablesTypeAndGoesOnWithoutAVariable()
    {
        FlowBlock story = null;
        Scene("Story", () =>
        {
            story = new FlowBlock("Set");
            // This first command has no varSO; the block still reaches the commands after it,
            // whose results are asserted below.
            story.Add<SetGlobalVariable>("{\"integerData\":{\"integerVal\":9}}");
            // Each helper builds the JSON with the operator as its int value and the value field
            // of that type, then points varSO at one global asset.
            void Int(SetOperator op, int value) =>
                story.Add<SetGlobalVariable>("{\"setOperator\":" + (int)op + ",\"integerData\":{\"integerVal\":" + value + "}}").varSO = Asset("general_chapter");
            void Float(SetOperator op, float value) =>
                story.Add<SetGlobalVariable>("{\"setOperator\":" + (int)op + ",\"floatData\":{\"floatVal\":" + value + "}}").varSO = Asset("general_chapterState");
            void Bool(SetOperator op, bool value) =>
                story.Add<SetGlobalVariable>("{\"setOperator\":" + (int)op + ",\"booleanData\":{\"booleanVal\":" + (value ? "true" : "false") + "}}").varSO = Asset("general_hasMagicRedBook");
            // Integer trace: assign 2, add 3 gives 5, subtract 1 gives 4, multiply 4 gives 16,
            // divide 2 gives 8.
            Int(SetOperator.Assign, 2);
            Int(SetOperator.Add, 3);
            Int(SetOperator.Subtract, 1);
            Int(SetOperator.Multiply, 4);
            Int(SetOperator.Divide, 2);
            // Float trace: 1.5, plus 1 gives 2.5, minus 0.5 gives 2, times 3 gives 6, divided by 4
            // gives 1.5.
            Float(SetOperator.Assign, 1.5f);
            Float(SetOperator.Add, 1f);
            Float(SetOperator.Subtract, 0.5f);
            Float(SetOperator.Multiply, 3f);
            Float(SetOperator.Divide, 4f);
            // Assign true, then Negate gives false; the true passed to Negate does not decide the
            // result.
            Bool(SetOperator.Assign, true);
            Bool(SetOperator.Negate, true);
        });
        story.Run();

        Assert.Equal(8, Library.general_chapter.RuntimeValue);
        Assert.Equal(1.5f, Library.general_chapterState.RuntimeValue);
        Assert.False(Library.general_hasMagicRedBook.RuntimeValue);
    }

    [Fact]
    public void SetLocalVariableFromGlobalVariableAppliesTheGlobalValueOnlyToALocalOfTheSameType()
    {
        FlowBlock story = null;
        IntegerVariable steps = null;
        FloatVariable state = null;
        Scene("Story", () =>
        {
            story = new FlowBlock("Copy");
            steps = story.Flowchart.gameObject.AddComponent<IntegerVariable>();
            steps.Key = "steps";
            steps.Value = 1;
            state = story.Flowchart.gameObject.AddComponent<FloatVariable>();
            state.Key = "state";
            // Add copies general_chapter (3) onto steps (1) and gives 4; the second command
            // targets a float local from an integer global and leaves it at 0.
            var add = story.Add<SetLocalVariableFromGlobalVariable>("{\"setOperator\":" + (int)SetOperator.Add + "}");
            add.Set("localVariable", steps).globalVariableSO = Asset("general_chapter");
            var mismatch = story.Add<SetLocalVariableFromGlobalVariable>();
            mismatch.Set("localVariable", state).globalVariableSO = Asset("general_chapter");
        });
        Library.general_chapter.RuntimeValue = 3;
        story.Run();

        Assert.Equal(4, steps.Value);
        Assert.Equal(0f, state.Value);
    }

    [Fact]
    public void SetVariableFromPositionCopiesTheChosenAxisOfAnObjectThePlayerOrTheCamera()
    {
        // Boot and two frames bring up the player and the main camera that two of the measurements
        // read.
        Boot();
        Frames(2);
        FlowBlock story = null;
        FloatVariable world = null, local = null, player = null, camera = null;
        Scene("Story", () =>
        {
            story = new FlowBlock("Measure");
            var parent = new GameObject("Parent").transform;
            // The parent is at x = 10 and the target at local (1, 2, 3), so the world x is 11 and
            // the local x is 1.
            parent.position = new Vector3(10, 0, 0);
            var target = new GameObject("Target").transform;
            target.SetParent(parent, false);
            target.localPosition = new Vector3(1, 2, 3);
            FloatVariable Measure(string name, SetVariableFromPosition.TargetObject of, SetVariableFromPosition.TargetPlane plane, bool isLocal = false)
            {
                var v = story.Flowchart.gameObject.AddComponent<FloatVariable>();
                v.Key = name;
                story.Add<SetVariableFromPosition>("{\"targetObject\":" + (int)of + ",\"targetPlane\":" + (int)plane + ",\"isLocal\":" + (isLocal ? "true" : "false") + "}")
                    .Set("variable", v).Set("targetTransform", target);
                return v;
            }
            world = Measure("world", SetVariableFromPosition.TargetObject.Object, SetVariableFromPosition.TargetPlane.x);
            local = Measure("local", SetVariableFromPosition.TargetObject.Object, SetVariableFromPosition.TargetPlane.x, true);
            player = Measure("player", SetVariableFromPosition.TargetObject.Player, SetVariableFromPosition.TargetPlane.y);
            camera = Measure("camera", SetVariableFromPosition.TargetObject.Camera, SetVariableFromPosition.TargetPlane.z);
        });
        // The player's y of -2.5 and the camera's z of -10 are what the Player and Camera
        // measurements should copy.
        com.alvaren.asftu.PlayerController.Instance.transform.position = new Vector3(0, -2.5f, 0);
        AsftuMainCamera.Instance.GetCamera(AsftuMainCamera.CameraType.Main).transform.position = new Vector3(0, 0, -10);
        story.Run();

        Assert.Equal(new[] { 11f, 1f, -2.5f, -10f }, new[] { world.Value, local.Value, player.Value, camera.Value });
    }

    [Fact]
    public void AUniversalVariableKeepsItsSavedValueThroughANewGameUntilUniversalVariablesAreReset()
    {
        // The main data holds a universal variable's value as an earlier run saved it.
        AsftuSaveManager.Instance.mainData.UniversalVariables.Add(new StringVar { Key = "MinigameArcade_SQArcadeDone", Value = "True" });
        // Booting with the saved language reads the universal value saved as "True" into its
        // handle.
        BootWithSavedLanguage();
        Frames(2);

        Assert.True(Library.MinigameArcade_SQArcadeDone.RuntimeValue);
        Library.general_chapter.RuntimeValue = 2;
        // A reset that keeps universals puts general_chapter back to 0 but leaves the arcade flag
        // set.
        AsftuMainManager.ResetGame(true, false);
        Assert.True(Library.MinigameArcade_SQArcadeDone.RuntimeValue);
        Assert.Equal(0, Library.general_chapter.RuntimeValue);

        // A reset of universals clears the flag and also writes "False" back into the stored
        // MainData entry.
        AsftuMainManager.ResetGame(true, true);
        Assert.False(Library.MinigameArcade_SQArcadeDone.RuntimeValue);
        Assert.Equal("False", AsftuSaveManager.Instance.mainData.UniversalVariables[0].Value);
    }
}
