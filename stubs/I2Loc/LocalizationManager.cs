// Stand-in for I2.Loc.LocalizationManager (I2 Localization, not available here): the list of
// language sources and the term lookup in the current language.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        /// <summary>Resources path of the CSV text that fills the first source, as I2 loads its
        /// global source from Resources.</summary>
        const string GlobalSourceName = "I2Languages";

        static readonly object s_lock = new object();
        static volatile bool s_isInitialized;
        static string s_currentLanguage;

        public static List<LanguageSource> Sources = new List<LanguageSource>();

        /// <summary>
        /// The language that terms are looked up in: the one last set while the sources know it,
        /// otherwise the first language of the sources ("" when none is loaded).
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                List<string> languages = GetAllLanguages(true);
                if (s_currentLanguage != null && languages.Contains(s_currentLanguage))
                {
                    return s_currentLanguage;
                }
                return languages.Count > 0 ? languages[0] : string.Empty;
            }
            set
            {
                s_currentLanguage = value;
            }
        }

        /// <summary>Makes sure there is a source to import into; the first one is filled from the
        /// Resources text "I2Languages" when there is one.</summary>
        public static void InitializeIfNeeded()
        {
            if (s_isInitialized)
            {
                return;
            }

            var source = new LanguageSource();
            TextAsset asset = Resources.Load(GlobalSourceName) as TextAsset;
            if (asset != null)
            {
                source.Import_CSV(string.Empty, asset.text, eSpreadsheetUpdateMode.Replace, ',');
            }

            lock (s_lock)
            {
                if (!s_isInitialized)
                {
                    if (Sources.Count == 0)
                    {
                        Sources.Add(source);
                    }
                    s_isInitialized = true;
                }
            }
        }

        /// <summary>Names of the languages of all sources, each once, in source order.</summary>
        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            InitializeIfNeeded();
            var languages = new List<string>();
            foreach (LanguageSource source in SourcesSnapshot())
            {
                foreach (string language in source.Current.Languages)
                {
                    if (!languages.Contains(language))
                    {
                        languages.Add(language);
                    }
                }
            }
            return languages;
        }

        /// <summary>The term's text in the current language (the source's first language when it
        /// lacks that one); null when no source has the term.</summary>
        public static string GetTermTranslation(string Term)
        {
            InitializeIfNeeded();

            string language = CurrentLanguage;
            foreach (LanguageSource source in SourcesSnapshot())
            {
                string translation;
                if (source.TryGetTranslation(Term, language, out translation))
                {
                    return translation;
                }
            }
            return null;
        }

        static LanguageSource[] SourcesSnapshot()
        {
            lock (s_lock)
            {
                return Sources.ToArray();
            }
        }
    }
}
