// The program's string tables (Strings.resx English, Strings.zh-CN.resx Simplified Chinese)
// and the language in force, kept in the INI file (key Lang) and the registry.
using System;
using System.Globalization;
using System.IO;
using System.Resources;
using VAS3000.Adapter;
using VAS3000.UtilTools;

namespace VAS3000.Language
{
    public static class LocalizationXamlManager
    {
        public delegate void LanguageChangedHandler(string language);

        /// <summary>Raised after the tables are switched; the argument is the new language.</summary>
        public static event LanguageChangedHandler LanguageChangedEvent;

        /// <summary>The languages by their INI value Lang: 0 English, 1 Simplified Chinese.</summary>
        public static readonly string[] Languages = { "en", "zh-CN" };

        public static string CurrentLanguage { get; private set; } = "en";

        /// <summary>The program's INI file (WindowTitle, Version, Lang), opened by LoadLanguage.</summary>
        public static INITool Ini;

        static CultureInfo culture = new CultureInfo("en");

        /// <summary>The tables; GetString(key) without a culture answers in the current language.</summary>
        internal static readonly ResourceManager Tables = new Strings();

        class Strings : ResourceManager
        {
            public Strings() : base("VAS3000.src.Language.Strings", typeof(Strings).Assembly) { }
            public override string GetString(string name) { return GetString(name, culture); }
        }

        /// <summary>A key not in the tables answers itself (many keys are the English text).</summary>
        public static string GetString(string key)
        {
            return Tables.GetString(key) ?? key;
        }

        /// <summary>
        /// At start: opens the INI file (default: VAS3000.ini in the program's folder; missing
        /// settings are written) and takes its language. No event: nothing is shown yet.
        /// </summary>
        public static void LoadLanguage(string iniPath = null)
        {
            Ini = new INITool(iniPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CDefine.Name_APP + ".ini"));
            setTables(Languages[Ini.IniReadvalue(CDefine.INI_sec, "Lang") == "1" ? 1 : 0]);
        }

        /// <summary>
        /// Switches to a language of Languages, stores it in the INI file and the registry and
        /// raises LanguageChangedEvent. LoadLanguage must have run.
        /// </summary>
        public static void ChangeLanguage(string language)
        {
            setTables(language);
            string lang = Array.IndexOf(Languages, language).ToString();
            Ini.IniWritevalue(CDefine.INI_sec, "Lang", lang);
            try
            {
                RegistDataTool.WTRegedit(CDefine.Name_APP, lang);
            }
            catch (Exception)
            {
                // HKLM needs administrator rights; the INI file keeps the language anyway.
            }
            LanguageChangedEvent?.Invoke(language);
        }

        static void setTables(string language)
        {
            CurrentLanguage = language;
            culture = new CultureInfo(language);
        }
    }
}
