using System;
using System.IO;
using VAS3000.Adapter;
using VAS3000.Language;
using VAS3000.UtilTools;
using Xunit;

// The language is process-wide: tests that switch it must not run beside tests that read texts.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VAS3000.Tests
{
    public class LanguageTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public LanguageTests()
        {
            Directory.CreateDirectory(dir);
            // Mono keeps HKLM in files: the registry write of a switch goes to the temp dir.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void IniToolWritesItsDefaultsAndKeepsSetValues()
        {
            string ini = Path.Combine(dir, "VAS3000.ini");
            var tool = new INITool(ini);
            Assert.Equal(new[] { CDefine.Name_APP, CDefine.Ver_AP, "0" }, new[] { tool.IniReadvalue(CDefine.INI_sec, "WindowTitle"),
                tool.IniReadvalue(CDefine.INI_sec, "Version"), tool.IniReadvalue(CDefine.INI_sec, "Lang") });
            tool.IniWritevalue(CDefine.INI_sec, "Lang", "1");
            Assert.Equal("1", new INITool(ini).IniReadvalue(CDefine.INI_sec, "Lang"));
        }

        [Fact]
        public void SwitchingTranslatesStoresTheLanguageAndTellsThePages()
        {
            string ini = Path.Combine(dir, "VAS3000.ini"), raised = null;
            LocalizationXamlManager.LanguageChangedHandler h = l => raised = l;
            LocalizationXamlManager.LanguageChangedEvent += h;
            try
            {
                LocalizationXamlManager.LoadLanguage(ini);
                Assert.Equal("SP Line 3 Open Fault", string.Format(LocalizationXamlManager.GetString("SP Line {0} Open Fault"), 3));
                LocalizationXamlManager.ChangeLanguage("zh-CN");
                Assert.Equal("zh-CN", raised);
                Assert.Equal("1", LocalizationXamlManager.Ini.IniReadvalue(CDefine.INI_sec, "Lang"));
                Assert.Equal("扬声器线路3开路故障", string.Format(LocalizationXamlManager.GetString("SP Line {0} Open Fault"), 3));
                Assert.Equal("未知", WPFLocalization.LocalizationManager.ResourceManager.GetString("Unkown"));
                Assert.Equal("无", ErrorControlResource.getString("EF_ERROR_NOTTING"));

                // The next start takes the stored language.
                LocalizationXamlManager.ChangeLanguage("en");
                Assert.Equal("Unknown", WPFLocalization.LocalizationManager.ResourceManager.GetString("Unkown"));
                LocalizationXamlManager.Ini.IniWritevalue(CDefine.INI_sec, "Lang", "1");
                LocalizationXamlManager.LoadLanguage(ini);
                Assert.Equal("zh-CN", LocalizationXamlManager.CurrentLanguage);
            }
            finally
            {
                LocalizationXamlManager.ChangeLanguage("en");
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
