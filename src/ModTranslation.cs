using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Mafi.Localization;

namespace GaspowerMOD
{
    /// <summary>
    /// Provides translation lookup for this mod.
    /// Loads translations from the mod's translations/&lt;lang&gt;.json (or en.json)
    /// and matches mod's English prototype strings against known translations.
    /// </summary>
    internal static class ModTranslation
    {
        private static readonly Dictionary<string, string> s_translations = new Dictionary<string, string>();
        private static string s_modRootPath = null;
        private static bool s_initialized = false;

        /// <summary>
        /// Sets the mod root path used to locate the translations folder.
        /// </summary>
        public static void SetModRootPath(string modRootPath)
        {
            s_modRootPath = modRootPath;
        }

        /// <summary>
        /// Initializes translations from JSON files in the mod's translations folder.
        /// Call once after SetModRootPath has been called.
        /// Uses the game's current language to select the right translation file.
        /// </summary>
        public static void Initialize(string modRootPath = null)
        {
            // Once a file has loaded, later calls never reload it, even if the game language has
            // changed since.
            if (s_initialized)
                return;

            if (modRootPath != null)
                s_modRootPath = modRootPath;

            if (s_modRootPath == null)
                return;

            try
            {
                // Determine language: check game setting first, then fall back to English
                string langCode = LocalizationManager.CurrentLangInfo.CultureInfoId;
                // The culture id is cut to its two-letter prefix, so "de-DE" selects "de.json". An
                // id shorter than two characters falls back to "en".
                string shortLang = langCode.Length >= 2 ? langCode.Substring(0, 2) : "en";

                // Try translation files in order of priority
                string translationsDir = Path.Combine(s_modRootPath, "translations");
                string langFile = Path.Combine(translationsDir, shortLang + ".json");
                if (!File.Exists(langFile))
                    langFile = Path.Combine(translationsDir, "en.json");

                // If neither the language file nor en.json exists, s_initialized stays false, and
                // the next Get call will retry.
                if (File.Exists(langFile))
                {
                    // Clear runs only when a file exists, so a failed lookup never wipes
                    // translations that were already loaded.
                    s_translations.Clear();
                    Dictionary<string, string> parsed = ParseJson(File.ReadAllText(langFile));
                    foreach (var kvp in parsed)
                        s_translations[kvp.Key] = kvp.Value;
                    s_initialized = true;
                    Mafi.Log.Info("[GaspowerMOD] ModTranslation: loaded " + s_translations.Count + " entries from " + Path.GetFileName(langFile));
                }
            }
            catch (Exception ex)
            {
                // Any read or parse error is only logged. Get then returns the English text
                // unchanged.
                Mafi.Log.Warning("[GaspowerMOD] ModTranslation: failed to load translations: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the translated string for the given English text.
        /// If no translation is found, returns the original English text.
        /// </summary>
        public static string Get(string englishText)
        {
            if (!s_initialized)
                TryInitialize();

            // Lookup is keyed by the English text, not by the id, so changing the English string
            // in code breaks the match with the JSON keys.
            if (s_translations.TryGetValue(englishText, out string translated))
                return translated;

            return englishText;
        }

        /// <summary>
        /// Returns a LocStr (localized string) for use in Proto.Str fields.
        /// </summary>
        public static LocStr Str(string id, string enUs, string comment = "")
        {
            string translated = Get(enUs);
            return LocalizationManager.GetLocalizedString0Arg(id, translated, comment, false, false);
        }

        private static void TryInitialize()
        {
            if (s_modRootPath != null)
                Initialize();
        }

        private static Dictionary<string, string> ParseJson(string json)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // This is not a full JSON parser. It only matches flat "string": "string" pairs, skips
            // non-string values, and lets a repeated key overwrite the earlier one.
            foreach (Match match in Regex.Matches(json, "\"((?:[^\"\\\\]|\\\\.)*)\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\""))
            {
                string key = Unescape(match.Groups[1].Value);
                string val = Unescape(match.Groups[2].Value);
                result[key] = val;
            }
            return result;
        }

        private static string Unescape(string s)
        {
            // One pass over the escapes, so an escaped backslash stays a backslash, and \uXXXX is decoded.
            return Regex.Unescape(s);
        }
    }
}
