/*
 * LocalizedText for a legacy TextMesh: on update it sets the text, the language's font and that
 * font's material on the MeshRenderer, and scales the font size recorded on first use.
 */
using UnityEngine;

public class LocalizedTextMesh : LocalizedText
{
    public override void UpdateText()
    {
        TextMesh txt = GetComponent<TextMesh>();

        if (autoUpdateText)
        {
            txt.text = GetText();
        }

        var languageData = LocalizationManager.GetActiveLanguageData();

        txt.font = languageData.font;
        txt.GetComponent<MeshRenderer>().material = languageData.font.material;
        // Rounded because TextMesh sizes are integers; a multiplier of 1.2 on size 14 gives 16.8,
        // which becomes 17.
        txt.fontSize = Mathf.RoundToInt(languageData.fontSizeMultiplier * InitialFontSize);
    }

    protected override void SetInitialFontSize()
    {
        TextMesh txt = GetComponent<TextMesh>();
        initialFontSize = txt.fontSize;
    }

    public override void SetText(string text)
    {
        GetComponent<TextMesh>().text = text;
        UpdateText();
    }
}
