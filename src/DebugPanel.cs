/*
 * In-game debug overlay, toggled with F1 in development builds and drawn with immediate-mode GUI
 * over a dark full-screen backdrop. A row of tabs switches between four panels: jumping to any
 * build scene, viewing and editing global flowchart variables, adding or removing inventory items,
 * and running blocks of a flowchart loaded from Resources at startup. The panel keeps one static
 * instance across scene loads. Its search strings, toggles and scroll positions are fields, so the
 * panel keeps its state between GUI calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugPanel : MonoBehaviour
{
    /// <summary>
    /// Set by the latest Awake; a second panel replaces the reference rather than destroying
    /// itself.
    /// </summary>
    private static DebugPanel instance;

    public enum State 
    {
        Scene,
        Variable,
        Inventory,
        Misc,
    };

    public bool hideConstant = true;
    public bool searchIncludePath = true;
    /// <summary>
    /// True makes inventory buttons add items; false makes them remove items.
    /// </summary>
    public bool addItem = true;

    public State state;

    public Texture white;

    /// <summary>
    /// Overwritten in Awake by the DebugFlowchart prefab instance, so any inspector value is
    /// replaced.
    /// </summary>
    public Flowchart flowchart;
    /// <summary>
    /// Read only when usingListedVariables is on; otherwise every global variable asset is loaded
    /// from Resources on each draw.
    /// </summary>
    public VariableScriptableObject[] variables;
    public bool usingListedVariables = false;

    private Vector2 variableScrollPosition;
    private Vector2 sceneScrollPosition;
    private Vector2 miscScrollPosition;

    private bool active = false;

    /// <summary>
    /// Clipboard shared by all variable rows through their C and P buttons.
    /// </summary>
    string copiedValue = "";

    public static DebugPanel Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Only sets the filter to match full keys; it does not open the panel or switch to the
    /// Variable tab.
    /// </summary>
    public void SearchVariableByPath(string path)
    {
        searchIncludePath = true;
        variableSearch = path;
    }

    public void SearchVariableByPathShowConstant(string path)
    {
        SearchVariableByPath(path);
        hideConstant = false;
    }

    private string variableSearch = "";
    private string sceneSearch = "";
    private string miscSearch = "";

    private string itemSearch = "";

    public bool Active 
    {
        get 
        {
            return active;
        }
        set 
        {
            active = value;
        }
    }

    /// <summary>
    /// A second accessor on the same static field, whose setter can replace the shared instance.
    /// </summary>
    public DebugPanel Instance1 { get => instance; set => instance = value; }

    /// <summary>
    /// The debug flowchart is parented to this object, so it survives scene loads along with the
    /// panel.
    /// </summary>
    public void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        flowchart = Instantiate(Resources.Load<GameObject>("DebugFlowchart"), transform).GetComponent<Flowchart>();
    }

    public void Update()
    {
        // Debug.isDebugBuild is true in the editor and development builds only, so release builds
        // never open the panel from here.
        if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.F1))
        {
            if(!active) Show();
            else Close();
        }
    }

    public void OnGUI()
    {
        if(active)
        {
            // The backdrop is 95% opaque dark grey, so the game behind stays faintly visible.
            GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), white, ScaleMode.StretchToFill, true, 1.0f, new Color(0.1f, 0.1f, 0.1f, 0.95f), 0, 0);
            GUILayout.BeginHorizontal();
            if(GUILayout.Button("Close")) Close();
            if(GUILayout.Button("Scene")) state = State.Scene;
            if(GUILayout.Button("Variable")) state = State.Variable;
            if(GUILayout.Button("Inventory")) state = State.Inventory;
            if(GUILayout.Button("Misc")) state = State.Misc;
            GUILayout.EndHorizontal();
            // Each panel's area starts at y 25, just below the tab row.
            switch(state)
            {
                case State.Scene: DrawScenePanel(); break;
                case State.Variable: DrawVariablePanel(); break;
                case State.Inventory: DrawInventoryPanel(); break;
                case State.Misc: DrawMiscPanel(); break;
            }
        }
    }

    private void DrawScenePanel()
    {
        GUILayout.BeginArea(new Rect(0,25,300,Screen.height - 30));

        if(GUILayout.Button("Reload Scene"))
        {
            // Reload sends the active scene's name through the same scene-load call and flag as
            // the scene buttons.
            SceneLoad.MoveScene(new SceneLoadSetting() {sceneName = SceneManager.GetActiveScene().name}, false);
        }

        GUILayout.BeginHorizontal();
        GUILayout.Label("Search", GUILayout.Width(50));
        sceneSearch = GUILayout.TextField(sceneSearch);
        GUILayout.EndHorizontal();

        sceneScrollPosition = GUILayout.BeginScrollView(sceneScrollPosition, false, true);

        // The list is rebuilt from build settings on every GUI call, showing file names without
        // folder or extension.
        int sceneCount = SceneManager.sceneCountInBuildSettings;
        string[] scenes = new string[sceneCount];
        for (int i = 0; i < sceneCount; i++)
        {
            scenes[i] = Path.GetFileNameWithoutExtension(UnityEngine.SceneManagement.SceneUtility.GetScenePathByBuildIndex(i));
        }

        foreach(string name in scenes)
        {
            // Case-insensitive substring match; an empty search shows every scene.
            if(name.ToLower().Contains(sceneSearch.ToLower()))
            {
                if(GUILayout.Button(name))
                {
                    com.alvaren.asftu.SceneLoad.MoveScene(new SceneLoadSetting() { sceneName = name }, false);
                }
            }
        }

        GUILayout.EndScrollView();

        GUILayout.EndArea();
    }

    private void DrawVariablePanel()
    {
        GUILayout.BeginArea(new Rect(0,25,325,Screen.height - 30));

        GUILayout.BeginHorizontal();
        usingListedVariables = GUILayout.Toggle(usingListedVariables, new GUIContent("usingListedVariables"));
        hideConstant = GUILayout.Toggle(hideConstant, new GUIContent("hideConstant"));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Search", GUILayout.Width(50));
        variableSearch = GUILayout.TextField(variableSearch);
        searchIncludePath = GUILayout.Toggle(searchIncludePath, "includePath", GUILayout.Width(90));
        GUILayout.EndHorizontal();

        variableScrollPosition = GUILayout.BeginScrollView(variableScrollPosition, false, true);

        VariableScriptableObject[] allVariables;
        if (usingListedVariables) allVariables = variables;
        else allVariables = Resources.LoadAll<VariableScriptableObject>(GlobalFlowchart.GLOBAL_VARIABLE_RESOURCE_FOLDER_PATH);

        foreach(VariableScriptableObject variable in allVariables)
        {
            // With includePath on, the filter tests the full key, otherwise only the asset name;
            // the label always shows the key.
            var name = searchIncludePath ? variable.Key : variable.name;

            if(name.ToLower().Contains(variableSearch.ToLower()))
            {
                GUILayout.BeginHorizontal();

                GUILayout.Label(variable.Key, GUILayout.Width(220));
                // Reads and writes the global flowchart's live variable, so edits take effect at
                // once.
                Variable variableValue = GlobalFlowchart.GetFlowchart().GetVariable(variable.Key);

                if(variableValue is BooleanVariable)
                {
                    var blValue = variableValue as BooleanVariable;
                    // Booleans get a toggle; every other type is edited as text.
                    blValue.Value = GUILayout.Toggle(blValue.Value, "");
                }
                else
                {
                    // The field is refilled from the variable on every draw, so text that fails to
                    // parse shows the old value again on the next draw.
                    string newValue = GUILayout.TextField(variableValue.GetValue().ToString(), GUILayout.Width(25));

                    if (GUILayout.Button("C"))
                    {
                        // C stores the field's text as it is at the moment of the click.
                        copiedValue = newValue;
                    }

                    if (GUILayout.Button("P"))
                    {
                        // P replaces this call's text with the clipboard, which then goes through
                        // the same typed write below.
                        newValue = copiedValue;
                    }

                    // Types other than string, integer and float are displayed, but the edited
                    // text is discarded.
                    if(variableValue is StringVariable)
                    {
                        var stValue = variableValue as StringVariable;
                        stValue.Value = newValue;
                    }
                    else if(variableValue is IntegerVariable)
                    {
                        var intValue = variableValue as IntegerVariable;
                        // A partial value like "-" is not a number yet and leaves the variable as it is.
                        if (Int32.TryParse(newValue, out int parsedInt))
                            intValue.Value = parsedInt;
                    }
                    else if(variableValue is FloatVariable)
                    {
                        var fltValue = variableValue as FloatVariable;
                        // float.TryParse uses the current culture, so the accepted decimal
                        // separator depends on the machine's locale.
                        if (float.TryParse(newValue, out float parsedFloat))
                            fltValue.Value = parsedFloat;
                    }
                }

                GUILayout.EndHorizontal();
            }
        }

        GUILayout.EndScrollView();

        GUILayout.EndArea();
    }

    private void DrawMiscPanel()
    {
        GUILayout.BeginArea(new Rect(0,25,300,Screen.height - 30));

        GUILayout.BeginHorizontal();
        GUILayout.Label("Search", GUILayout.Width(50));
        miscSearch = GUILayout.TextField(miscSearch);
        GUILayout.EndHorizontal();

        miscScrollPosition = GUILayout.BeginScrollView(miscScrollPosition, false, true);

        // Blocks are components on the debug flowchart and are re-sorted by name on every draw, so
        // the buttons stay alphabetical.
        var blocks = new List<Block>(flowchart.GetComponents<Block>());
        blocks.Sort((Block x, Block y) => { return x.BlockName.CompareTo(y.BlockName); });

        foreach (Block block in blocks)
        {
            if(block.BlockName.ToLower().Contains(miscSearch.ToLower()))
            {
                if(GUILayout.Button(block.BlockName))
                {
                    // Runs the block by name on the debug flowchart, not the global one.
                    flowchart.ExecuteBlock(block.BlockName);
                }
            }
        }

        GUILayout.EndScrollView();

        GUILayout.EndArea();
    }

    private void DrawInventoryPanel()
    {
        GUILayout.BeginArea(new Rect(0,25,300,Screen.height - 30));

        GUILayout.BeginHorizontal();
        // The two toggles form a radio pair: Remove shows the inverse of addItem, so clicking
        // either one flips it; for example, with addItem true, clicking Remove returns true and
        // sets addItem to false.
        addItem = GUILayout.Toggle(addItem, new GUIContent("Add"));
        addItem = !GUILayout.Toggle(!addItem, new GUIContent("Remove"));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Search", GUILayout.Width(50));
        itemSearch = GUILayout.TextField(itemSearch);
        GUILayout.EndHorizontal();

        // This tab uses miscScrollPosition, the same scroll position as the Misc tab, so scrolling
        // one moves the other.
        miscScrollPosition = GUILayout.BeginScrollView(miscScrollPosition, false, true);

        // Every known item is listed, and a button either adds or removes the item depending on
        // addItem.
        foreach (InteractionItemObject item in InventoryManager.items)
        {
            if(item.name.ToLower().Contains(itemSearch.ToLower()))
            {
                if(GUILayout.Button(item.name))
                {
                    if(addItem)
                    {
                        InventoryManager.AddItem(item);
                    }
                    else
                    {
                        InventoryManager.RemoveItem(item);
                    }
                }
            }
        }

        GUILayout.EndScrollView();

        GUILayout.EndArea();
    }

    public void Show()
    {
        active = true;
        Cursor.visible = true;
    }

    /// <summary>
    /// Close hides the cursor whatever its state was before Show.
    /// </summary>
    public void Close()
    {
        active = false;
        Cursor.visible = false;
    }
}
