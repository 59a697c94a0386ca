/*
 * Pairs the chromatic effect, held in stay mode, with a glitch filter: Show enables both, and Hide
 * disables the glitch and fades the effect out by default.
 */
using com.alvaren.asftu;
using InControl;
using UnityEngine;

public class RiftDetectedCameraEffect:MonoBehaviour
{
	public RayaSpellCameraEffect rayaSpellCameraEffect;
	public CameraFilterPack_FX_Glitch1 glitch;

	public void Show(bool transition)
	{
		rayaSpellCameraEffect.ShowEffect(transition, true);
		glitch.enabled = true;
	}

	public void Hide(bool transition = true)
	{
		glitch.enabled = false;
		rayaSpellCameraEffect.Hide(transition);
	}
}
