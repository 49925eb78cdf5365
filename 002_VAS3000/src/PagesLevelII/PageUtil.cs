using System;
using System.Text.RegularExpressions;
using System.Windows;
using CommLibrary;
using CSFileIO;
using Microsoft.Win32;
using VAS3000.Controls;
using VAS3000.Language;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// What the AH, DS08, AD40 and RVC-100D pages share: the device-name rule and prompts of
    /// DS02ConfigPage / PXEConfigPage, port names, and saving a cover to a file and back.
    /// </summary>
    internal static class PageUtil
    {
        /// <summary>
        /// Letters, digits, '-' and spaces, 1 to 16 characters; otherwise says why and answers false.
        /// </summary>
        public static bool checkDevName(string name)
        {
            string key = null;
            if (!Regex.IsMatch(name, @"^[a-zA-Z\d-\s]*$"))
                key = "MSGBOX_CCA";
            else if (name.Trim().Length > 16)
                key = "MSGBOX_DNL";
            else if (name.Trim().Length < 1)
                key = "MSGBOX_EDN";
            if (key != null)
                MessageBox.Show(LocalizationXamlManager.GetString(key));
            return key == null;
        }

        /// <summary>
        /// Yes/No prompt with the texts key_C and key_T (e.g. MSGBOX_STD, MSGBOX_LFD).
        /// </summary>
        public static bool ask(string key)
        {
            return MessageBox.Show(LocalizationXamlManager.GetString(key + "_C"), LocalizationXamlManager.GetString(key + "_T"), MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// The port's name in 16 bytes; an empty name sets isEmpty.
        /// </summary>
        public static byte[] portName(PortControl pc, ref bool isEmpty)
        {
            string s = pc.portname.Trim();
            if (s.Length < 1)
                isEmpty = true;
            return UtilCover.stringToBytes(s, 16);
        }

        public static void saveFile<T>(string filter, T cover)
        {
            SaveFileDialog sfd = new SaveFileDialog { InitialDirectory = AppDomain.CurrentDomain.BaseDirectory, Filter = filter, RestoreDirectory = true };
            if (sfd.ShowDialog() == true)
            {
                FileIOUtility.WriteToBinaryFile(sfd.FileName, cover);
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_STS"));
            }
        }

        /// <summary>
        /// The cover in the file the user picks; null when none is picked or it cannot be read.
        /// </summary>
        public static T loadFile<T>(string filter) where T : class
        {
            OpenFileDialog ofd = new OpenFileDialog { InitialDirectory = AppDomain.CurrentDomain.BaseDirectory, Filter = filter, RestoreDirectory = true };
            return ofd.ShowDialog() == true ? FileIOUtility.ReadFromBinaryFile<T>(ofd.FileName) : null;
        }
    }
}
