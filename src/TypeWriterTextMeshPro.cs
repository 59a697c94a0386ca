using TMPro;

public class TypeWriterTextMeshPro : TypeWriter
{
	public TextMeshPro targetText;

	/// <summary>
	/// Writes to a world-space TextMeshPro.
	/// </summary>
	public override void SetText(string text)
	{
		this.targetText.text = text;
	}
}
