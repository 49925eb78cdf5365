/*
 * Reads and writes a Windows INI file through the kernel32 profile-string functions, using the
 * single path given to the constructor. The constructor seeds WindowTitle, Version and Lang in
 * section CDefine.INI_sec whenever they read back empty, so later reads of those keys find a
 * value. Both reads use a 255-character buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace VAS3000.UtilTools
{
    public class INITool
    {
        public string path;

        [DllImport("kernel32")] //返回0表示失败，非0为成功 
        private extern static long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]//返回取得字符串缓冲区的长度 
        private extern static Int32 GetPrivateProfileString(string section, string key, string def, StringBuilder retVal,
        int size, string filePath);

        public INITool(string iniPath)
        {
            path = iniPath;
            StringBuilder temp = new StringBuilder(255);
            // GetPrivateProfileString returns how many characters it copied, so 0 means either a
            // missing key or an empty value, and both cases write the default.
            int i = GetPrivateProfileString(VAS3000.Adapter.CDefine.INI_sec, "WindowTitle", "", temp, 255, path);
            if(0== i)
            {
                this.IniWritevalue(VAS3000.Adapter.CDefine.INI_sec, "WindowTitle", VAS3000.Adapter.CDefine.Name_APP);
            }
            i = GetPrivateProfileString(VAS3000.Adapter.CDefine.INI_sec, "Version", "", temp, 255, path);
            if (0 == i)
            {
                this.IniWritevalue(VAS3000.Adapter.CDefine.INI_sec, "Version", VAS3000.Adapter.CDefine.Ver_AP);
            }
            i = GetPrivateProfileString(VAS3000.Adapter.CDefine.INI_sec, "Lang", "", temp, 255, path);
            if (0 == i)
            {
                // Lang is seeded as the string "0".
                this.IniWritevalue(VAS3000.Adapter.CDefine.INI_sec, "Lang", "0");
            }   
        }

        public void IniWritevalue(string Section, string Key, string value)
        {
            WritePrivateProfileString(Section, Key, value, path);
        }

        public string IniReadvalue(string Section, string Key)
        {
                StringBuilder temp = new StringBuilder(255);
                // The copied character count is not used, so a missing key and an empty value both
                // come back as an empty string.
                GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
                return temp.ToString();     
        }
    }
}
