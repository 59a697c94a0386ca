// Stand-in for Fungus (not rebuilt): Localization, which swaps the text of the localizable commands (Say, menus)
// for a language column of its CSV string table (Key, Description, Standard, then one column a language code),
// and the SetLanguage command. On Start it applies the most recently chosen language.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Fungus
{
    public class Localization : MonoBehaviour
    {
        [SerializeField] protected TextAsset localizationFile;
        string activeLanguage = "";

        /// <summary>A scene loaded after a language was chosen shows its commands in that language.</summary>
        void Start()
        {
            if (SetLanguage.mostRecentLanguage != "") SetActiveLanguage(SetLanguage.mostRecentLanguage, true);
        }

        public void SetActiveLanguage(string languageCode, bool forceUpdate = false)
        {
            if (languageCode == activeLanguage && !forceUpdate) return;
            activeLanguage = languageCode;
            var rows = ReadCsv(localizationFile == null ? "" : localizationFile.text);
            if (rows.Count == 0) return;
            int column = rows[0].IndexOf(languageCode);
            if (column < 0) column = 2;
            var texts = new Dictionary<string, string>();
            foreach (var r in rows.Skip(1)) if (r.Count > column) texts[r[0]] = r[column];
            foreach (var flowchart in FindObjectsOfType<Flowchart>())
                foreach (var item in flowchart.GetComponents<ILocalizable>())
                    if (texts.TryGetValue(item.GetStringId(), out var text) && text != "") item.SetStandardText(text);
        }

        /// <summary>Rows of fields; a quoted field may hold commas, line breaks and doubled quotes.</summary>
        static List<List<string>> ReadCsv(string csv)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < csv.Length; i++)
            {
                char c = csv[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < csv.Length && csv[i + 1] == '"') field.Append(csv[++i]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
                else if (c == '\n')
                {
                    row.Add(field.ToString().TrimEnd('\r'));
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
            return rows;
        }
    }

    public class SetLanguage : Command
    {
        [SerializeField] protected string languageCode = "";

        public static string mostRecentLanguage = "";

        public override void OnEnter()
        {
            var localization = FindObjectOfType<Localization>();
            if (localization != null) localization.SetActiveLanguage(languageCode, true);
            mostRecentLanguage = languageCode;
            Continue();
        }
    }
}
