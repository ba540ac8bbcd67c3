// Stand-in for the I2 Localization plug-in (I2.Loc): only the members the game calls. Languages
// and terms come from Application.dataPath/Resources/I2Languages.json:
// { "languages": [names], "terms": { term: [one text per language] } }.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private class Source
        {
            public List<string> languages = new List<string>();
            public Dictionary<string, List<string>> terms = new Dictionary<string, List<string>>();
        }

        private static Source source;

        public static string CurrentLanguage { get; set; }

        public static List<string> GetAllLanguages()
        {
            var asset = Resources.Load<TextAsset>("I2Languages");
            source = JsonSerializer.Deserialize<Source>(asset.text, new JsonSerializerOptions { IncludeFields = true });
            return new List<string>(source.languages);
        }

        /// <summary>The term's text in the current language; null when there is none.</summary>
        public static string GetTermTranslation(string term)
        {
            if (source == null) GetAllLanguages();
            List<string> texts;
            var index = source.languages.IndexOf(CurrentLanguage ?? "");
            return source.terms.TryGetValue(term, out texts) && index >= 0 && index < texts.Count ? texts[index] : null;
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string term) { return LocalizationManager.GetTermTranslation(term); }
    }
}
