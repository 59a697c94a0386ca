/*
 * Points this object's Canvas at a camera chosen from AsftuMainCamera by cameraType and switches
 * it to Screen Space - Camera. This happens on enable and whenever CameraType is set.
 */
using UnityEngine;

public class SetCanvasToCamera : MonoBehaviour {

    [SerializeField]
    AsftuMainCamera.CameraType cameraType;

    public AsftuMainCamera.CameraType CameraType {
        get {
            return cameraType;
        }
        set {
            cameraType = value;
            UpdateCanvas();
        }
    }

    private void OnEnable() {
        UpdateCanvas();
    }

    /// <summary>
    /// ContextMenu lets this be run from the component's menu in the editor.
    /// </summary>
    [ContextMenu("UpdateCanvas")]
    private void UpdateCanvas() {
        Canvas canvas = GetComponent<Canvas>();
        canvas.worldCamera = AsftuMainCamera.Instance.GetCamera(cameraType);
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        Canvas.ForceUpdateCanvases();
    }
}
