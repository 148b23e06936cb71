// Stand-in for NGUI's Localization (NGUI widget library, not available here): string tables per
// language, loaded from text assets, and key look-up in the current language.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    // Language name -> (key -> value).
    static Dictionary<string, Dictionary<string, string>> mTables = new Dictionary<string, Dictionary<string, string>>();
    static List<string> mLanguages = new List<string>();
    static string mLanguage;

    public static string language
    {
        get
        {
            if (string.IsNullOrEmpty(mLanguage) && mLanguages.Count > 0) return mLanguages[0];
            return mLanguage;
        }
        set { mLanguage = value; }
    }

    /// <summary>
    /// Loads a table. A text whose first line starts with "KEY," is NGUI's CSV: the header names
    /// the languages and each row is a key with one value per language. Any other text is the
    /// older form for one language, named after the asset: "key = value" lines.
    /// </summary>
    public static void Load(TextAsset asset)
    {
        if (asset == null) return;
        string text = asset.text;
        if (string.IsNullOrEmpty(text)) return;
        if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);

        if (text.StartsWith("KEY,") || text.StartsWith("\"KEY\","))
        {
            LoadCSV(text);
        }
        else
        {
            LoadPairs(asset.name, text);
        }
    }

    public static string Get(string key, bool warnIfMissing)
    {
        if (string.IsNullOrEmpty(key)) return null;
        string lang = language;
        Dictionary<string, string> table;
        string val;
        if (lang != null && mTables.TryGetValue(lang, out table) && table.TryGetValue(key, out val))
        {
            return val;
        }
        // A missing key reads as the key itself (NGUI warns only inside its editor).
        return key;
    }

    /// <summary>The value for the key in the current language, formatted with the arguments.</summary>
    public static string Get(string key, params object[] parameters)
    {
        string val = Get(key, true);
        if (val == null || parameters == null || parameters.Length == 0) return val;
        try
        {
            return string.Format(val, parameters);
        }
        catch (System.FormatException)
        {
            // A value whose placeholders do not match the arguments is shown unformatted.
            return val;
        }
    }

    static Dictionary<string, string> Table(string lang)
    {
        Dictionary<string, string> table;
        if (!mTables.TryGetValue(lang, out table))
        {
            table = new Dictionary<string, string>();
            mTables[lang] = table;
            mLanguages.Add(lang);
        }
        return table;
    }

    static void LoadPairs(string lang, string text)
    {
        Dictionary<string, string> table = Table(lang);
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; ++i)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.Length == 0 || line.StartsWith("//")) continue;
            int eq = line.IndexOf('=');
            if (eq <= 0) continue;
            string key = line.Substring(0, eq).Trim();
            string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
            table[key] = val;
        }
    }

    static void LoadCSV(string text)
    {
        int pos = 0;
        List<string> header = ReadCSVRow(text, ref pos);
        if (header == null || header.Count < 2) return;

        List<Dictionary<string, string>> columns = new List<Dictionary<string, string>>();
        for (int i = 1; i < header.Count; ++i)
        {
            columns.Add(Table(header[i].Trim()));
        }

        List<string> row;
        while ((row = ReadCSVRow(text, ref pos)) != null)
        {
            if (row.Count < 2 || string.IsNullOrEmpty(row[0])) continue;
            string key = row[0];
            for (int i = 1; i < header.Count; ++i)
            {
                string val = (i < row.Count) ? row[i] : "";
                columns[i - 1][key] = val.Replace("\\n", "\n");
            }
        }
    }

    /// <summary>One CSV record: commas separate fields, quoted fields may hold commas, "" and line breaks.</summary>
    static List<string> ReadCSVRow(string text, ref int pos)
    {
        if (pos >= text.Length) return null;
        List<string> fields = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool inQuotes = false;
        while (pos < text.Length)
        {
            char ch = text[pos++];
            if (inQuotes)
            {
                if (ch == '"')
                {
                    if (pos < text.Length && text[pos] == '"')
                    {
                        sb.Append('"');
                        ++pos;
                    }
                    else
                    {
                        inQuotes = false;
                    }
                }
                else
                {
                    sb.Append(ch);
                }
            }
            else if (ch == '"')
            {
                inQuotes = true;
            }
            else if (ch == ',')
            {
                fields.Add(sb.ToString());
                sb.Length = 0;
            }
            else if (ch == '\n')
            {
                break;
            }
            else if (ch != '\r')
            {
                sb.Append(ch);
            }
        }
        fields.Add(sb.ToString());
        return fields;
    }
}
