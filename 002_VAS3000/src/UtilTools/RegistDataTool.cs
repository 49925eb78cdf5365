using System.Windows;
using Microsoft.Win32;
using System.Management;

namespace VAS3000.UtilTools
{
    class RegistDataTool
    {
        //获取注册表中的语言
        public static string GetRegistData(string name)
        {
            string registData;
            RegistryKey hkml = Registry.LocalMachine;
            // Opening HKLM keys with write access needs administrator rights, even when only
            // reading.
            RegistryKey software = hkml.OpenSubKey("SOFTWARE", true);
            RegistryKey aimdir = software.OpenSubKey("CSPRO", true);
            // Returns null when the CSPRO key, its language subkey or the named value is absent.
            if (aimdir == null)
                return null;
            RegistryKey language = aimdir.OpenSubKey("language", true);
            if (language == null)
                return null;
            object value = language.GetValue(name);
            if (value == null)
                return null;
            registData = value.ToString();
            return registData;
        }
        public static void WTRegedit(string name, string tovalue)
        {                 
            RegistryKey hkml = Registry.LocalMachine;
            RegistryKey software = hkml.OpenSubKey("SOFTWARE", true);
            // CreateSubKey opens existing keys, so repeated calls just overwrite the value.
            RegistryKey csproKey = software.CreateSubKey("CSPRO");
            RegistryKey languageKey = csproKey.CreateSubKey("language");
            languageKey.SetValue(name, tovalue);
        }

    }
}
