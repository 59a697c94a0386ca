/*
 * Per-language settings: the code, fonts for Text and TextMeshPro, and a font-size multiplier.
 */
using System;
using UnityEngine;

[Serializable]
public class LocalizationLanguageData
{
    public string code;
    [HideInInspector]
    public Font font;
    public TMPro.TMP_FontAsset textMeshProFont;
    public float fontSizeMultiplier = 1;
}
