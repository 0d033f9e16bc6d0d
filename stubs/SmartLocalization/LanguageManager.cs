// Stands in for Smart Localization's LanguageManager: reads Resources/Languages/cultures.json and one
// <code>.json of texts per language from the game's output folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    /// <summary>Made on demand with the default language; made again once its object is destroyed.</summary>
    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;

        List<SmartCultureInfo> cultures;
        Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public string defaultLanguage { get; private set; }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("LanguageManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<LanguageManager>();
                    var file = JsonSerializer.Deserialize<CultureFile>(File.ReadAllText(FilePath("cultures")),
                        new JsonSerializerOptions { IncludeFields = true });
                    instance.cultures = file.cultures;
                    instance.defaultLanguage = file.defaultLanguage;
                    instance.Load(file.defaultLanguage);
                }
                return instance;
            }
        }

        public void ChangeLanguage(string languageCode)
        {
            if (Load(languageCode))
                OnChangeLanguage?.Invoke(this);
        }

        /// <summary>The text for key in the loaded language, or null when it has none.</summary>
        public string GetTextValue(string key)
            => key != null && texts.TryGetValue(key, out string value) ? value : null;

        public List<SmartCultureInfo> GetSupportedLanguages() => new List<SmartCultureInfo>(cultures);

        /// <summary>The supported culture matching this machine's UI culture, or null.</summary>
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            CultureInfo device = CultureInfo.CurrentUICulture;
            return Find(device.Name) ?? Find(device.TwoLetterISOLanguageName);
        }

        public bool IsLanguageSupportedEnglishName(string englishName)
            => cultures.Exists(c => string.Equals(c.englishName, englishName, StringComparison.OrdinalIgnoreCase));

        SmartCultureInfo Find(string languageCode)
            => cultures.Find(c => string.Equals(c.languageCode, languageCode, StringComparison.OrdinalIgnoreCase));

        bool Load(string languageCode)
        {
            SmartCultureInfo culture = Find(languageCode);
            if (culture == null)
            {
                Debug.LogError("[SmartLocalization] Language not supported: " + languageCode);
                return false;
            }
            string json = File.ReadAllText(FilePath(culture.languageCode));
            texts = JsonSerializer.Deserialize<Dictionary<string, string>>(json);
            CurrentlyLoadedCulture = culture;
            return true;
        }

        static string FilePath(string name)
            => Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", name + ".json");

        class CultureFile
        {
            public string defaultLanguage;
            public List<SmartCultureInfo> cultures;
        }
    }
}
