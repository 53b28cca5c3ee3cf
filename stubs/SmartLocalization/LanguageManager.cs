// Stand-in for Smart Localization (SmartLocalization): the game's English texts by key, read from Resources/Language.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager
    {
        private static LanguageManager _instance;
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        public ChangeLanguageEventHandler OnChangeLanguage;

        /// <summary>Lines are key=value (split at the first '='); blank lines and lines starting with '#' are skipped.</summary>
        private LanguageManager()
        {
            foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Language.txt"), Encoding.UTF8))
            {
                int split = line.IndexOf('=');
                if (split > 0 && line[0] != '#')
                    _texts[line.Substring(0, split)] = line.Substring(split + 1);
            }
        }

        public static LanguageManager Instance => _instance ?? (_instance = new LanguageManager());

        /// <summary>Null for a missing key, as the library does.</summary>
        public string GetTextValue(string key) => _texts.TryGetValue(key, out var text) ? text : null;
    }
}
