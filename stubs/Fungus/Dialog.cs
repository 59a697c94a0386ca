// Stand-in for Fungus (not rebuilt): the dialogue side. Say (a line of story text), SayDialog (the box that
// shows it), Writer (types the text over unscaled time and waits for input), CustomTag and the text tag parser.
// Nothing is drawn: the writer keeps the text it has typed so far.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Fungus
{
    public class Say : Command, ILocalizable
    {
        [TextArea(5, 10)] [SerializeField] protected string storyText = "";
        [SerializeField] protected string description = "";
        [SerializeField] protected AudioClip voiceOverClip;
        [SerializeField] protected bool showAlways = true;
        [SerializeField] protected int showCount = 1;
        [SerializeField] protected bool extendPrevious;
        [SerializeField] protected bool fadeWhenDone = true;
        [SerializeField] protected bool waitForClick = true;
        protected internal int executionCount;

        public string GetStandardText() => storyText;
        public void SetStandardText(string standardText) => storyText = standardText;
        public virtual string GetDescription() => description;
        public string GetStringId() => "SAY." + GetFlowchartLocalizationId() + "." + itemId;
    }

    /// <summary>
    /// The box a line is said in. It fades in (CanvasGroup alpha, over fadeDuration seconds) while a line is
    /// written and, for a line said with fadeWhenDone, fades out after it and then deactivates.
    /// </summary>
    public class SayDialog : MonoBehaviour
    {
        [SerializeField] protected Text nameText;
        [SerializeField] protected float fadeDuration = 0.25f;
        Writer writer;
        CanvasGroup canvasGroup;
        float targetAlpha;

        public static SayDialog ActiveSayDialog { get; set; }

        protected virtual void Awake() => GetWriter();

        public Writer GetWriter()
        {
            if (writer == null) writer = GetComponent<Writer>() ?? gameObject.AddComponent<Writer>();
            return writer;
        }

        protected CanvasGroup GetCanvasGroup()
        {
            if (canvasGroup == null) canvasGroup = GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>();
            return canvasGroup;
        }

        void LateUpdate() => UpdateAlpha();

        protected virtual void UpdateAlpha()
        {
            var group = GetCanvasGroup();
            group.alpha = fadeDuration <= 0 ? targetAlpha : Mathf.MoveTowards(group.alpha, targetAlpha, Time.unscaledDeltaTime / fadeDuration);
            if (group.alpha <= 0 && targetAlpha <= 0) SetActive(false);
        }

        public void SetActive(bool state) => gameObject.SetActive(state);

        /// <summary>Stops the line being written and hides the box: at once, or by fading out.</summary>
        public void ForceHide(bool immediately = false)
        {
            GetWriter().Stop();
            targetAlpha = 0;
            if (immediately) { GetCanvasGroup().alpha = 0; SetActive(false); }
        }

        /// <summary>Writes the text (after any line still being written is stopped), then calls onComplete.</summary>
        public IEnumerator DoSay(string text, bool clearPrevious, bool waitForInput, bool fadeWhenDone, bool stopVoiceover, bool waitForVO, AudioClip voiceOverClip, Action onComplete)
        {
            var w = GetWriter();
            w.Stop();
            targetAlpha = 1;
            yield return w.Write(text, clearPrevious, waitForInput, waitForVO ? voiceOverClip : null, onComplete);
            if (fadeWhenDone) targetAlpha = 0;
        }
    }

    public class Writer : MonoBehaviour, IDialogInputListener
    {
        [SerializeField] protected float writingSpeed = 60f;
        int line;
        bool input;

        /// <summary>Holds every writer: typing and waiting for input stop while it is set.</summary>
        public static bool Paused { get; set; }
        internal string Text { get; private set; } = "";

        /// <summary>The player asks for more: completes a line being typed, or ends the wait after it.</summary>
        public void OnNextLineEvent() => input = true;

        internal void Stop() => line++;

        /// <summary>Types the words one character at a time (tags appear whole), then waits for input and for the voice-over.</summary>
        internal IEnumerator Write(string content, bool clear, bool waitForInput, AudioClip voiceOver, Action onComplete)
        {
            int thisLine = ++line;
            input = false;
            if (clear) Text = "";
            var pieces = new List<string>();
            foreach (var token in TextTagParser.Tokenize(content))
            {
                if (token.type == TokenType.Words) foreach (var ch in token.paramList[0]) pieces.Add(ch.ToString());
                else pieces.Add(TextTagParser.RichText(token.type));
            }
            float started = Time.unscaledTime, budget = 0f;
            int shown = 0;
            while (shown < pieces.Count)
            {
                yield return null;
                if (thisLine != line) yield break;
                if (Paused) continue;
                Poll();
                budget = input ? float.MaxValue : budget + Time.unscaledDeltaTime * writingSpeed;
                input = false;
                for (; shown < pieces.Count && (pieces[shown].Length != 1 || budget >= 1f); shown++)
                {
                    if (pieces[shown].Length == 1) budget--;
                    Text += pieces[shown];
                }
            }
            while (waitForInput && !input || voiceOver != null && Time.unscaledTime < started + voiceOver.length)
            {
                yield return null;
                if (thisLine != line) yield break;
                if (!Paused) Poll(); else input = false;
            }
            onComplete?.Invoke();
        }

        static readonly KeyCode[] nextLineKeys = { KeyCode.Z, KeyCode.Space, KeyCode.Return, KeyCode.Mouse0 };
        void Poll()
        {
            foreach (var key in nextLineKeys) if (Input.GetKeyDown(key)) input = true;
        }
    }

    public class CustomTag : MonoBehaviour
    {
        [SerializeField] protected string tagStartSymbol = "";
        [SerializeField] protected string tagEndSymbol = "";
        [SerializeField] protected string replaceTagStartWith = "";
        [SerializeField] protected string replaceTagEndWith = "";

        public static List<CustomTag> activeCustomTags = new List<CustomTag>();
        public string TagStartSymbol => tagStartSymbol;
        public string TagEndSymbol => tagEndSymbol;
        public string ReplaceTagStartWith => replaceTagStartWith;
        public string ReplaceTagEndWith => replaceTagEndWith;

        void OnEnable() { if (!activeCustomTags.Contains(this)) activeCustomTags.Add(this); }
        void OnDisable() => activeCustomTags.Remove(this);
    }

    public enum TokenType { Invalid, Words, BoldStart, BoldEnd, ItalicStart, ItalicEnd }

    public class TextTagToken
    {
        public TokenType type;
        public List<string> paramList = new List<string>();
    }

    /// <summary>Splits text into runs of words and {tags}: {b}…{/b} bold, {i}…{/i} italic; other tags are Invalid.</summary>
    public static class TextTagParser
    {
        static readonly Regex tag = new Regex(@"\{[^{}]*\}");
        static readonly Dictionary<string, TokenType> tags = new Dictionary<string, TokenType>
        {
            ["{b}"] = TokenType.BoldStart, ["{/b}"] = TokenType.BoldEnd, ["{i}"] = TokenType.ItalicStart, ["{/i}"] = TokenType.ItalicEnd,
        };

        public static List<TextTagToken> Tokenize(string storyText)
        {
            var tokens = new List<TextTagToken>();
            int at = 0;
            foreach (Match m in tag.Matches(storyText))
            {
                AddWords(tokens, storyText.Substring(at, m.Index - at));
                tokens.Add(new TextTagToken { type = tags.TryGetValue(m.Value, out var t) ? t : TokenType.Invalid });
                at = m.Index + m.Length;
            }
            AddWords(tokens, storyText.Substring(at));
            return tokens;
        }

        static void AddWords(List<TextTagToken> tokens, string words)
        {
            if (words.Length > 0) tokens.Add(new TextTagToken { type = TokenType.Words, paramList = { words } });
        }

        internal static string RichText(TokenType type)
        {
            switch (type)
            {
                case TokenType.BoldStart: return "<b>";
                case TokenType.BoldEnd: return "</b>";
                case TokenType.ItalicStart: return "<i>";
                case TokenType.ItalicEnd: return "</i>";
                default: return "";
            }
        }
    }
}
