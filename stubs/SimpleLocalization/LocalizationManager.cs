// Replacement for Assets.SimpleLocalization's LocalizationManager (CSV localization from Resources), written from its callers in src/.
using System.Collections.Generic;
using System.Text;
using Sigtrap.Relays;
using UnityEngine;

namespace Assets.SimpleLocalization {
    /// <summary>
    /// Loads one CSV text asset from Resources into a table of texts for each language, then looks
    /// keys up in the current language and formats them with any arguments. A key or language that
    /// is missing logs a warning and returns the key itself. Setting Language dispatches
    /// changeEvent, and Read clears every table before it loads.
    /// </summary>
    public static class LocalizationManager {
        public static readonly Relay changeEvent = new Relay();

        static readonly Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
        static string language = "English";

        public static string Language {
            get { return language; }
            set {
                language = value;
                changeEvent.Dispatch();
            }
        }

        // The CSV's first row is "Key" then one language name per column; each later row is a key
        // and its text in each language.
        public static void Read(string path) {
            dictionary.Clear();
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null) {
                Debug.LogWarning("Localization file not found in Resources: " + path);
                return;
            }
            List<List<string>> rows = ParseCsv(asset.text);
            if (rows.Count == 0) return;
            List<string> header = rows[0];
            for (int c = 1; c < header.Count; c++) {
                if (!dictionary.ContainsKey(header[c])) dictionary[header[c]] = new Dictionary<string, string>();
            }
            for (int r = 1; r < rows.Count; r++) {
                List<string> row = rows[r];
                if (row[0].Length == 0) continue;
                for (int c = 1; c < header.Count && c < row.Count; c++) {
                    dictionary[header[c]][row[0]] = row[c];
                }
            }
        }

        public static string Localize(string localizationKey, params object[] args) {
            Dictionary<string, string> texts;
            string text;
            if (!dictionary.TryGetValue(language, out texts) || !texts.TryGetValue(localizationKey, out text)) {
                Debug.LogWarning("Localization key not found: " + localizationKey + " (" + language + ")");
                return localizationKey;
            }
            return args != null && args.Length > 0 ? string.Format(text, args) : text;
        }

        // Comma-separated fields; a quoted field may hold commas and line breaks, with "" for a quote.
        static List<List<string>> ParseCsv(string csv) {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < csv.Length; i++) {
                char ch = csv[i];
                if (quoted) {
                    if (ch != '"') field.Append(ch);
                    else if (i + 1 < csv.Length && csv[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                } else if (ch == '"') {
                    quoted = true;
                } else if (ch == ',') {
                    row.Add(field.ToString());
                    field.Length = 0;
                } else if (ch == '\n' || ch == '\r') {
                    if (ch == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n') i++;
                    row.Add(field.ToString());
                    field.Length = 0;
                    rows.Add(row);
                    row = new List<string>();
                } else {
                    field.Append(ch);
                }
            }
            if (field.Length > 0 || row.Count > 0) {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
