using UnityEngine;

/// <summary>
/// Reveals text over time by hiding the unrevealed tail with a TextMeshPro alpha tag, so the layout
/// does not reflow as characters appear.
/// </summary>
public abstract class TypeWriter : MonoBehaviour
{
	private string targetString;

	private float timer;

	private int index;

	/// <summary>
	/// This value is overwritten by StartAnimate (default 0.06 s), so the inspector value only
	/// matters if the component is enabled some other way.
	/// </summary>
	public float delayPerChar = 140f;

	/// <summary>
	/// Writing state is the component's enabled flag, because Update only runs while it is enabled.
	/// </summary>
	public bool IsWriting
	{
		get
		{
			return base.enabled;
		}
	}

	private void Awake()
	{
		base.enabled = false;
	}

	/// <summary>
	/// A delayPerChar of zero or less makes the division in Update unbounded.
	/// </summary>
	public void StartAnimate(string targetString, float delayPerChar = 0.06f)
	{
		this.targetString = targetString;
		this.delayPerChar = delayPerChar;
		this.timer = 0f;
		this.index = 0;
		this.SetText(string.Empty);
		base.enabled = true;
	}

	private void Update()
	{
		this.timer += Time.deltaTime;
		if (this.timer > this.delayPerChar)
		{
			// Several characters can be revealed in one long frame; for example, a 0.2 s frame at
			// 0.06 s per character reveals 3 and carries 0.02 s forward.
			int revealCount = Mathf.FloorToInt(this.timer / this.delayPerChar);
			this.timer -= revealCount * this.delayPerChar;
			this.index += revealCount;
			// The count advances by revealCount, capped at the string length.
			this.index = Mathf.Min(this.index, this.targetString.Length);
			this.SetText(this.targetString.Substring(0, this.index) + "<alpha=#00>" + this.targetString.Substring(this.index, this.targetString.Length - this.index));
			if (this.index >= this.targetString.Length)
			{
				base.enabled = false;
			}
		}
	}

	public void CompleteImmediately()
	{
		this.SetText(this.targetString);
		base.enabled = false;
	}

	public abstract void SetText(string text);
}
