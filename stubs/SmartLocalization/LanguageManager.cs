// Replacement for SmartLocalization's LanguageManager, written from its callers. The one language
// that ships with the game is English: Localization/English.txt beside the game's assembly, one
// "key=value" line a text. As the library does, a key missing from the language gives null (and
// an error in the log).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager _instance;

        readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
        readonly SmartCultureInfo _culture = new SmartCultureInfo("en", "English");

        public static LanguageManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new LanguageManager();
                return _instance;
            }
        }

        LanguageManager()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Localization", _culture.englishName + ".txt");
            if (!File.Exists(path))
            {
                Debug.LogError("LanguageManager: no language file at " + path);
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    _texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
            }
        }

        public SmartCultureInfo CurrentlyLoadedCulture
        {
            get { return _culture; }
        }

        public string GetTextValue(string key)
        {
            string value;
            if (key != null && _texts.TryGetValue(key, out value))
                return value;
            Debug.LogError("Could not get key: " + key + " for current language: " + _culture.englishName);
            return null;
        }

        /// <summary>The game's own addition: true for Japanese or Korean.</summary>
        public bool IsJapanOrKoreanLanguage()
        {
            return _culture.languageCode == "ja" || _culture.languageCode == "ko";
        }
    }

    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;

        public SmartCultureInfo(string languageCode, string englishName)
        {
            this.languageCode = languageCode;
            this.englishName = englishName;
        }
    }
}
