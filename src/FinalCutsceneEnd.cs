using Fungus;
using UnityEngine;

/// <summary>
/// Hands off to Fungus by broadcasting the configured message, typically from an animation or
/// UnityEvent.
/// </summary>
public class FinalCutsceneEnd : MonoBehaviour
{
	[SerializeField]
	private string fungusMessage;

	public void MoveScene()
	{
		Flowchart.BroadcastFungusMessage(this.fungusMessage);
	}
}
