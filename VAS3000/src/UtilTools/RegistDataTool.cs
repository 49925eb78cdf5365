/*
 * Reads and writes string values under HKLM\SOFTWARE\CSPRO\language in the registry. GetRegistData
 * returns null when any key on that path or the named value is absent, while WTRegedit creates
 * absent keys before setting the value.
 */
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
            RegistryKey hkml = Registry.LocalMachine;
            // Opened read-only: write access to HKLM keys needs administrator rights.
            RegistryKey software = hkml.OpenSubKey("SOFTWARE", false);
            // A missing CSPRO or language key returns null instead of throwing, and each level is
            // checked before it is opened.
            RegistryKey aimdir = software.OpenSubKey("CSPRO", false);
            if (aimdir == null)
                return null;
            RegistryKey language = aimdir.OpenSubKey("language", false);
            if (language == null)
                return null;
            object value = language.GetValue(name);
            if (value == null)
                return null;
            // ToString turns non-string registry values, such as DWORDs, into text.
            return value.ToString();
        }
        public static void WTRegedit(string name, string tovalue)
        {                 
            RegistryKey hkml = Registry.LocalMachine;
            // Opened writable so CreateSubKey can add CSPRO. CreateSubKey opens a key that already
            // exists, so repeated calls overwrite the value.
            RegistryKey software = hkml.OpenSubKey("SOFTWARE", true);
            RegistryKey csproKey = software.CreateSubKey("CSPRO");
            RegistryKey languageKey = csproKey.CreateSubKey("language");
            languageKey.SetValue(name, tovalue);
        }

    }
}
