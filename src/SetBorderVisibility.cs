/*
 * Shows or hides the border held by the SceneLoad singleton together with its top and bottom
 * pieces, setting all three to the same visible flag, then continues.
 */
using Fungus;
using com.alvaren.asftu;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[CommandInfo("Space Singleton","SetBorderVisibility", "SetBorderVisibility")]
public class SetBorderVisibility : Command
{
    [SerializeField]
    private bool visible = true;
    
    public override void OnEnter()
    {
        SceneLoad.Instance.border.gameObject.SetActive(visible);
        SceneLoad.Instance.borderTop.gameObject.SetActive(visible);
        SceneLoad.Instance.borderBot.gameObject.SetActive(visible);
        Continue();
    }
}
