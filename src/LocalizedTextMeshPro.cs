/*
 * LocalizedText for TextMeshPro. The text passes through ButtonLegendManager's tag replacement,
 * then the font asset and the normal, maximum and minimum font sizes are set from the active
 * language. Each size is scaled from the value recorded on first use.
 */
using UnityEngine;
using TMPro;

public class LocalizedTextMeshPro : LocalizedText
{
    /// <summary>
    /// Filled by SetInitialFontSize, which the InitialFontSize read in UpdateText triggers before
    /// these two are used.
    /// </summary>
    protected float initialFontSizeMax;
    protected float initialFontSizeMin;

    public override void UpdateText()
    {
        TMP_Text txt = GetComponent<TMP_Text>();

        if (autoUpdateText)
        {
            txt.text = ButtonLegendManager.Instance.ReplaceButtonTagInString(GetText());
        }

        Transform parentTransform = transform;
        Canvas parentCanvas = null;
        while (parentTransform && !parentCanvas)
        {
            parentCanvas = parentTransform.GetComponent<Canvas>();
            parentTransform = parentTransform.parent;
        }

        var languageData = LocalizationManager.GetActiveLanguageData();
        txt.font = languageData.textMeshProFont;
        txt.fontSize = languageData.fontSizeMultiplier * InitialFontSize;
        txt.fontSizeMax = languageData.fontSizeMultiplier * initialFontSizeMax;
        txt.fontSizeMin = languageData.fontSizeMultiplier * initialFontSizeMin;
    }

    protected override void SetInitialFontSize()
    {
        TMP_Text txt = GetComponent<TMP_Text>();
        initialFontSize = txt.fontSize;
        initialFontSizeMax = txt.fontSizeMax;
        initialFontSizeMin = txt.fontSizeMin;
    }

    public override void SetText(string text)
    {
        GetComponent<TMP_Text>().text = text;
        UpdateText();
    }
}
