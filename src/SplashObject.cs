using UnityEngine;

/// <summary>
/// One card in the splash sequence; its duration is the hold time at full alpha, in seconds.
/// </summary>
public class SplashObject : MonoBehaviour
{
	/// <summary>
	/// Looked up on every access, so callers should cache it inside a loop.
	/// </summary>
	public CanvasGroup canvasGroup
	{
		get
		{
			return base.gameObject.GetComponent<CanvasGroup>();
		}
	}

	public float duration = 2f;

	public bool skipable;
}
