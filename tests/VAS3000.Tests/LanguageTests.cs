using VAS3000.Language;
using Xunit;

namespace VAS3000.Tests
{
    [Collection("Language")]
    public class LanguageTests
    {
        [Fact]
        public void KeysAnswerInTheLanguageInForce()
        {
            string raised = null;
            LocalizationXamlManager.LanguageChangedHandler h = l => raised = l;
            LocalizationXamlManager.LanguageChangedEvent += h;
            try
            {
                LocalizationXamlManager.ChangeLanguage("zh-CN");
                Assert.Equal("zh-CN", raised);
                Assert.Equal("扬声器线路3开路故障", string.Format(LocalizationXamlManager.GetString("SP Line {0} Open Fault"), 3));
                Assert.Equal("未知", WPFLocalization.LocalizationManager.ResourceManager.GetString("Unkown"));
                Assert.Equal("无", ErrorControlResource.getString("EF_ERROR_NOTTING"));
                LocalizationXamlManager.ChangeLanguage("en");
                Assert.Equal("en", raised);
                Assert.Equal("SP Line 3 Open Fault", string.Format(LocalizationXamlManager.GetString("SP Line {0} Open Fault"), 3));
                Assert.Equal("Unknown", WPFLocalization.LocalizationManager.ResourceManager.GetString("Unkown"));
            }
            finally
            {
                LocalizationXamlManager.LanguageChangedEvent -= h;
            }
        }

        [Fact]
        public void AKeyNotInTheTablesAnswersItself()
        {
            Assert.Equal("No such key {0}", LocalizationXamlManager.GetString("No such key {0}"));
        }
    }
}
