/*
 * Resets game state on start and allows the pause menu to open. In expo builds it hides the hover
 * targets and marker; otherwise it places the marker at the first target. A confirm press loads
 * MainMenu with a 3-second black fade.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThankYouScreenManager : MonoBehaviour
{
    private int hoverIndex = 0;
    public List<GameObject> hoverTarget;
    public GameObject hoverObject;

    void Start()
    {
        AsftuMainManager.ResetGame(true, false);
        PauseMenu.enableToOpen = true;

		if (GlobalVariableLibrary.Instance.general_isExpoBuild.RuntimeValue)
		{
            foreach (GameObject go in hoverTarget)
            {
                go.gameObject.SetActive(false);
            }
			hoverObject.gameObject.SetActive(false);
		} else
		{
			UpdateHover();
		}
    }


    void Update()
    {
        // The IsLoading check stops repeated confirm presses from starting a second scene load.
        if (!com.alvaren.asftu.SceneLoad.Instance.IsLoading && InputManager.Instance.CheckIfInputConfirmWasPressed())
        {
            com.alvaren.asftu.SceneLoad.MoveScene(new SceneLoadSetting()
            {
                sceneName = "MainMenu",
                fadeType = com.alvaren.asftu.SceneLoad.SceneLoadFadeType.Fade,
                fadeColor = Color.black,
                waitTimer = 3
            });
        }
    }

    /// <summary>
    /// Copies only the target's y to the marker, so the marker keeps its own x and z.
    /// </summary>
    public void UpdateHover()
    {
        Vector3 position = hoverObject.transform.position;
        position.y = hoverTarget[hoverIndex].transform.position.y;
        hoverObject.transform.position = position;
    }
}
