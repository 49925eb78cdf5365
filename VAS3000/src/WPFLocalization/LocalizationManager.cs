// Stand-in for the maker's WPFLocalization library: its resource manager over the program's
// string tables, answering in the language of VAS3000.Language.LocalizationXamlManager.
using System.Resources;

namespace WPFLocalization
{
    public static class LocalizationManager
    {
        public static ResourceManager ResourceManager = VAS3000.Language.LocalizationXamlManager.Tables;
    }
}
