// Stand-in for I2.Loc.LanguageSource (I2 Localization, not available here): languages and terms
// loaded from I2's CSV export ("Key,Type,Desc,<Language>,<Language>..." first row).
using System;
using System.Collections.Generic;
using System.Text;

namespace I2.Loc
{
    public class LanguageSource
    {
        /// <summary>Languages and terms of one import; swapped in whole so readers on other
        /// threads never see half an import.</summary>
        internal sealed class Data
        {
            public readonly List<string> Languages = new List<string>();
            public readonly Dictionary<string, string[]> Terms = new Dictionary<string, string[]>();
        }

        volatile Data m_data = new Data();

        internal Data Current
        {
            get { return m_data; }
        }

        /// <summary>
        /// Loads the CSV text; with Replace every earlier language and term is dropped. A category
        /// other than empty is put in front of each key ("Category/Key"). Returns an empty string,
        /// or the reason the text could not be read.
        /// </summary>
        public string Import_CSV(string Category, string CSVstring, eSpreadsheetUpdateMode UpdateMode = eSpreadsheetUpdateMode.Replace, char Separator = ',')
        {
            List<string[]> rows = ReadCSV((CSVstring ?? string.Empty).TrimStart('\uFEFF'), Separator);
            if (rows.Count == 0 || rows[0].Length < 2)
            {
                return "Bad Spreadsheet Format";
            }

            string[] header = rows[0];
            int firstLanguage = 1;
            if (header.Length > firstLanguage && string.Equals(header[firstLanguage].Trim(), "Type", StringComparison.OrdinalIgnoreCase))
            {
                firstLanguage++;
            }
            if (header.Length > firstLanguage && string.Equals(header[firstLanguage].Trim(), "Desc", StringComparison.OrdinalIgnoreCase))
            {
                firstLanguage++;
            }

            var data = new Data();
            for (int i = firstLanguage; i < header.Length; ++i)
            {
                data.Languages.Add(LanguageName(header[i]));
            }

            for (int r = 1; r < rows.Count; ++r)
            {
                string[] row = rows[r];
                if (row.Length == 0 || string.IsNullOrEmpty(row[0]))
                {
                    continue;
                }

                string key = row[0].Trim();
                if (!string.IsNullOrEmpty(Category))
                {
                    key = Category + "/" + key;
                }

                var translations = new string[data.Languages.Count];
                for (int l = 0; l < translations.Length; ++l)
                {
                    int column = firstLanguage + l;
                    translations[l] = column < row.Length ? row[column] : string.Empty;
                }
                data.Terms[key] = translations;
            }

            m_data = data;
            return string.Empty;
        }

        /// <summary>The translation of a term in a language, or false when this source has neither.</summary>
        internal bool TryGetTranslation(string term, string language, out string translation)
        {
            Data data = m_data;
            translation = null;
            string[] translations;
            if (term == null || !data.Terms.TryGetValue(term, out translations))
            {
                return false;
            }

            int index = data.Languages.IndexOf(language);
            if (index < 0)
            {
                if (data.Languages.Count == 0)
                {
                    return false;
                }
                index = 0;
            }
            translation = translations[index];
            // A term with no text in that language shows the first language's, as I2 falls back by default.
            if (string.IsNullOrEmpty(translation))
            {
                translation = translations[0];
            }
            return true;
        }

        /// <summary>"English [en]" names the language English; a bare name stays as it is.</summary>
        static string LanguageName(string header)
        {
            string name = header.Trim();
            int bracket = name.IndexOf('[');
            if (bracket > 0 && name.EndsWith("]", StringComparison.Ordinal))
            {
                name = name.Substring(0, bracket).Trim();
            }
            return name;
        }

        /// <summary>Splits CSV text into rows of fields: quoted fields may hold the separator,
        /// line breaks and doubled quotes.</summary>
        static List<string[]> ReadCSV(string text, char separator)
        {
            var rows = new List<string[]>();
            var fields = new List<string>();
            var field = new StringBuilder();
            bool inQuotes = false;
            bool rowHasContent = false;

            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];
                if (inQuotes)
                {
                    if (c == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            field.Append('"');
                            ++i;
                        }
                        else
                        {
                            inQuotes = false;
                        }
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    inQuotes = true;
                    rowHasContent = true;
                }
                else if (c == separator)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                    rowHasContent = true;
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        ++i;
                    }
                    if (rowHasContent || field.Length > 0)
                    {
                        fields.Add(field.ToString());
                        rows.Add(fields.ToArray());
                    }
                    fields.Clear();
                    field.Clear();
                    rowHasContent = false;
                }
                else
                {
                    field.Append(c);
                    rowHasContent = true;
                }
            }

            if (rowHasContent || field.Length > 0)
            {
                fields.Add(field.ToString());
                rows.Add(fields.ToArray());
            }
            return rows;
        }
    }
}
