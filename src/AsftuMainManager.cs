/*
 * Holds static game-wide state and reset logic, plus one persistent behaviour for per-frame work.
 * SetInitialized marks the game as initialized and creates a DontDestroyOnLoad object that carries
 * this component. Its Update adds to the current session's play time while nothing pauses the
 * game. In debug builds it also lets F2 cycle the platform override and F3 toggle the trailer
 * flag. ResetGame can replace the session data and the universal variables, and it resets
 * flowcharts, the camera, followers, navigator, time and open dialogs.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;

public class AsftuMainManager : MonoBehaviour
{
    private static AsftuMainManager instance;

    #region Outside Scene Accessible Variables

    public static bool IsPrologue => GlobalVariableLibrary.Instance.general_isPrologue.RuntimeValue;
    public static bool IsChorusDemo => GlobalVariableLibrary.Instance.general_isChorusDemo.RuntimeValue;

    private static bool hasInitialized;

    public static bool HasInitialized => hasInitialized;


    /// <summary>
    /// This is true by default, so play time counts from the start until other code sets it to
    /// false.
    /// </summary>
    private static bool isIngame = true;

    public static bool IsIngame
    {
        get => isIngame;
        set => isIngame = value;
    }

    public enum Platform
    {
        Pc,
        Playstation,
        Xbox,
        NintendoSwitch
    }
    private static SessionData currentSessionData;
    
    public static void SetInitialized()
    {
        Debug.Log("Initialized");

        hasInitialized = true;

        instance = (new GameObject("AsftuMainManager")).AddComponent<AsftuMainManager>();
        DontDestroyOnLoad(instance.gameObject);
    }

    /// <summary>
    /// This reads four singletons, so each must exist when it is evaluated. Any one of them being
    /// open or loading stops the play-time clock.
    /// </summary>
    public static bool NeedToPauseGame => PauseMenu.Instance.isOpen || InteractionMenu.Instance.IsOpen || BookMenuUI.Instance.IsOpen || SceneLoad.Instance.IsLoading;
    public static SessionData CurrentSessionData
    {
        get
        {
            return currentSessionData;
        }
        set => currentSessionData = value;
    }

    public static Platform? overridePlatform;
    #endregion

    public static void SetPlayerControl(bool enable)
    {
        if (PlayerController.Instance != null)
        {
            PlayerController.Instance.SetControllable(enable, true);
        }
    }
    
    public static void ResetGame(bool resetSessionData = true, bool resetUniversalVariable = false)
    {
        
        
        if (resetSessionData)
        {
            currentSessionData = new SessionData();
            InventoryManager.InitStartingItem();
        }

        if (resetUniversalVariable)
        {
            UniversalVariableManager.Reset();
        }
        
        foreach (var flowchart in FindObjectsOfType<Fungus.Flowchart>())
        {
            // The debug panel's flowchart is left running through the reset.
            if (flowchart != DebugPanel.Instance.flowchart)
            {
                flowchart.StopAllBlocks();
            }
        }

        GlobalFlowchart.GetFlowchart().Reset(true, true);

        AsftuMainCamera.Instance.Reset();
        
        MapNodeCanvas.ResetBlockedGates();
        
        FollowerManager.Instance.Reset();
        NavigatorManager.Instance.Reset();
        TimeManager.Instance.Reset();

        PasswordDialogBox.Instance.Hide();

        SpaceDialogMenuBox.Instance.Hide();

        InteractionMenu.Instance.Close();
    }



    public static Platform GetCurrentPlatform()
    {
        if (overridePlatform == null)
        {
            // With no override set, the platform is reported as PC.
            return Platform.Pc;
        }

        return overridePlatform.Value;
    }

    public static void SwitchPlatformType()
    {
        if (overridePlatform == null)
        {
            // The first switch goes from no override to Playstation. After that the values cycle
            // Playstation, Xbox, NintendoSwitch, Pc (index 4 wraps to 0), then Playstation again.
            // The override never returns to null.
            overridePlatform = Platform.Playstation;
        }
        else
        {
            int platformVal = (int) overridePlatform;
            platformVal++;

            if (platformVal >= System.Enum.GetNames(typeof(Platform)).Length)
                platformVal = 0;
            
            overridePlatform = (Platform) platformVal;
        }
    }

    
    
    private void Update()
    {
        if (!NeedToPauseGame && IsIngame && currentSessionData != null)
        {
            // Using unscaledDeltaTime keeps play time counting even when Time.timeScale is
            // changed.
            currentSessionData.playTime += Time.unscaledDeltaTime;
        }

        if (Debug.isDebugBuild)
        {
            if (Input.GetKeyDown(KeyCode.F2))
            {
                SwitchPlatformType();
            }
            
            if (Input.GetKeyDown(KeyCode.F3))
            {
                GlobalVariableLibrary.Instance.general_isTrailerBuild.RuntimeValue = !GlobalVariableLibrary.Instance.general_isTrailerBuild.RuntimeValue;
            }
        }
    }

    public const int LOG_DIALOG_LIMIT = 50;
}
