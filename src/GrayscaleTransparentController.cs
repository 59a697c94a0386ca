/*
 * Gives an object its own copy of its material and drives the copy's _EffectAmount. It uses a
 * Renderer if there is one, otherwise a UI Graphic. Awake also moves the enclosing canvas to
 * camera space on the UI camera and puts it and its children on the UI layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrayscaleTransparentController : MonoBehaviour
{
    private void Awake()
    {
        var renderer = GetComponent<Renderer>();
        if (renderer != null)
        {
            // Copying the material means SetEffectAmount changes only this object, not others that
            // share the asset.
            renderer.material = new Material(renderer.material);
        }
        else
        {
            var graphic = GetComponent<Graphic>();
            graphic.material = new Material(graphic.material);
        }
        
        // UI
        // Change canvas Render Camera -> UI Camera
        var canvas = GetComponentInParent<Canvas>();
        // This changes the whole parent canvas, so every element on it is affected.
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = AsftuMainCamera.Instance.UICamera;
        
        // Layer -> UI
        var layer = LayerMask.NameToLayer(LayerName.UI.ToString());
        canvas.gameObject.layer = layer;
        foreach (var child in canvas.transform.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = layer;
        }
    }

    public void SetEffectAmount(float val)
    {
        var renderer = GetComponent<Renderer>();
        if (renderer != null)
        {
            renderer.material.SetFloat("_EffectAmount", val);
        }
        else
        {
            var graphic = GetComponent<Graphic>();
            graphic.material.SetFloat("_EffectAmount", val);
        }
    }
}
