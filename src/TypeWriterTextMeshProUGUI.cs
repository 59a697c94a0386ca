using TMPro;

public class TypeWriterTextMeshProUGUI : TypeWriter
{
	public TextMeshProUGUI targetText;

	/// <summary>
	/// Writes to a canvas TextMeshProUGUI.
	/// </summary>
	public override void SetText(string text)
	{
		this.targetText.text = text;
	}
}
