using System.Collections;
using System.Globalization;
using System.Windows;

namespace VAS3000.Language
{
    /// <summary>
    /// The strings the XAML takes as DynamicResource (keys Str_...), in the language in force.
    /// Kept apart from LocalizationXamlManager because it needs PresentationFramework.
    /// </summary>
    public static class LocalizationXamlResources
    {
        /// <summary>
        /// Puts every Str_ key of the tables into resources (App: Application.Current.Resources)
        /// and puts them again on every language change.
        /// </summary>
        public static void Attach(ResourceDictionary resources)
        {
            fill(resources);
            LocalizationXamlManager.LanguageChangedEvent += language => fill(resources);
        }

        static void fill(ResourceDictionary resources)
        {
            foreach (DictionaryEntry entry in LocalizationXamlManager.Tables.GetResourceSet(CultureInfo.InvariantCulture, true, true))
            {
                string key = (string)entry.Key;
                if (key.StartsWith("Str_"))
                    resources[key] = LocalizationXamlManager.GetString(key);
            }
        }
    }
}
