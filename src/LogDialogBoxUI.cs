/*
 * Renders one dialog log line. It fetches the localized text for the logged scene and dialog ID,
 * splits off an optional speaker name and emote, and resolves the name. It then expands custom
 * tags, flowchart variables and button tags, and rebuilds the text keeping only words plus bold
 * and italic markers as rich-text tags. The name label is hidden when no name resolves.
 */
using System.Collections.Generic;
using UnityEngine;
using Fungus;
using TMPro;

public class LogDialogBoxUI : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI dialogText;

    public void Show(LogDialogData logDialog)
    {
        string localizedText = LocalizationManager.GetFungusLocalizedValue(logDialog.scene, logDialog.dID);

        string characterNameText;
        string dialogTextTemp;
        char[] delimiterArr = { '#' };

        // The '#'-separated forms are "name#emote#text", "emote#text" or plain text; any other
        // part count, such as four, shows the whole unsplit string. The emote part is dropped.
        string[] words = localizedText.Split(delimiterArr);
        if (words.Length == 3)
        {
            characterNameText = words[0];
            string charEmote = words[1];
            dialogTextTemp = words[2];
        }
        else if (words.Length == 2)
        {
            characterNameText = "";
            string charEmote = words[0];
           dialogTextTemp = words[1];
        }
        else
        {
            characterNameText = "";
            dialogTextTemp = localizedText;
        }

        // A name taken from the text takes priority and has flowchart variables substituted;
        // otherwise the logged character ID supplies the name, and an empty ID leaves it blank.
        if (characterNameText == "")
        {
            if (!string.IsNullOrEmpty(logDialog.cID))
            {
                characterNameText = AsftuCharacterName.GetName(logDialog.cID);
            }
        }
        else
        {
            characterNameText = GlobalFlowchart.GetFlowchart().SubstituteVariables(characterNameText);
        }


        // Custom tag symbols become their replacement strings before tokenizing; end symbols are
        // replaced only when both the end symbol and its replacement are non-empty.
        List<CustomTag> customTagsList = CustomTag.activeCustomTags;
        for (int i = 0; i < customTagsList.Count; i++)
        {
            CustomTag ct = customTagsList[i];
            dialogTextTemp = dialogTextTemp.Replace(ct.TagStartSymbol, ct.ReplaceTagStartWith);
            if (ct.TagEndSymbol != "" && ct.ReplaceTagEndWith != "")
            {
                dialogTextTemp = dialogTextTemp.Replace(ct.TagEndSymbol, ct.ReplaceTagEndWith);
            }
        }
        dialogTextTemp = GlobalFlowchart.GetFlowchart().SubstituteVariables(dialogTextTemp);
        dialogTextTemp = ButtonLegendManager.Instance.ReplaceButtonTagInString(dialogTextTemp);

        // Tokenizing and reassembling keeps only plain words and bold and italic markers; every
        // other token type is dropped.
        List<TextTagToken> tokenList = TextTagParser.Tokenize(dialogTextTemp);

        dialogTextTemp = "";

        for (int i = 0; i < tokenList.Count; i++)
        {
            var tag = tokenList[i];
            switch (tag.type)
            {
                case TokenType.Words:
                    dialogTextTemp += tag.paramList[0];
                    break;
                case TokenType.BoldStart: dialogTextTemp += "<b>"; break;
                case TokenType.BoldEnd: dialogTextTemp += "</b>"; break;
                case TokenType.ItalicStart: dialogTextTemp += "<i>"; break;
                case TokenType.ItalicEnd: dialogTextTemp += "</i>"; break;
                default: break;
            }
        }

        nameText.gameObject.SetActive(!string.IsNullOrEmpty(characterNameText));
        nameText.text = characterNameText;
        dialogText.text = dialogTextTemp;

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
