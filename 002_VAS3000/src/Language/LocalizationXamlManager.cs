// The program's string tables (Strings.resx English, Strings.zh-CN.resx Simplified Chinese)
// and the language in force.
using System.Globalization;
using System.Resources;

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

        /// <summary>Switches the tables to a language of Languages and raises LanguageChangedEvent.</summary>
        public static void ChangeLanguage(string language)
        {
            CurrentLanguage = language;
            culture = new CultureInfo(language);
            LanguageChangedEvent?.Invoke(language);
        }
    }
}
