/*
 * Base component that fills a text with the localized value of its key asset and applies the
 * active language's font. Setting Key, or enabling the component after LocalizationManager.Init,
 * refreshes it through UpdateText, which subclasses override for their own text type. GetText
 * applies the chosen letter case.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public abstract class LocalizedText : MonoBehaviour
{
    public enum LeterCase
    {
        DontChange = 0,
        Uppercase = 1,
        Lowercase = 2,
        Capitalisation = 3,
    }

    /// <summary>
    /// When false, UpdateText leaves the text alone and only updates the font.
    /// </summary>
    public bool autoUpdateText = true;

    [SerializeField]
    LocalizationKey key;

    [SerializeField]
    [FormerlySerializedAs("key")]
    public string keyString;

    public LeterCase letterCase;

    bool hasInitialized;

    protected float initialFontSize;

    public LocalizationKey Key
    {
        set
        {
            key = value;
            UpdateText();
        }
    }

    protected float InitialFontSize
    {
        get
        {
            // Zero means not yet captured, so the first read records the component's own size;
            // later reads keep it, so repeated updates scale from the original size instead of
            // compounding.
            if (initialFontSize == 0)
            {
                SetInitialFontSize();
            }
            return initialFontSize;
        }
    }

    protected void OnEnable()
    {
        if (LocalizationManager.HasInitialized)
        {
            UpdateText();
        }
    }

    protected abstract void SetInitialFontSize();

    protected string GetText()
    {
        string text = LocalizationManager.GetLocalizedValue(key);
        if (letterCase == LeterCase.Uppercase)
        {
            text = text.ToUpper();
        }
        else if (letterCase == LeterCase.Lowercase)
        {
            text = text.ToLower();
        }
        else if (letterCase == LeterCase.Capitalisation && text.Length > 0)
        {
            // Capitalisation upper-cases only the first character, so hello world becomes Hello
            // world.
            text = char.ToUpper(text[0]) + text.Substring(1);
        }
        return text;
    }

    public virtual void UpdateText()
    {
        Text txt = GetComponent<Text>();

        if (autoUpdateText)
        {
            txt.text = GetText();
        }

        txt.font = LocalizationManager.GetActiveLanguageData().font;
    }

    public abstract void SetText(string text);
}
