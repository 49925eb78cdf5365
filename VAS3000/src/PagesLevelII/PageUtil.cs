using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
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

    /// <summary>
    /// Base of the AH, DS08 and AD40 settings pages: the ids GeneralPage sets, the load/save/default
    /// retry timers it stops when the reply comes, the progress row and the device buttons.
    /// </summary>
    public abstract class DeviceConfigPage : Page
    {
        public int AppID;
        public int DeviceID;
        public DispatcherTimer SavetoD_senderTimer = new DispatcherTimer();
        public DispatcherTimer LoadfromD_senderTimer = new DispatcherTimer();
        public DispatcherTimer Default_senderTimer = new DispatcherTimer();
        private DispatcherTimer progressTimer = new DispatcherTimer();
        private int timercount = 0;

        protected DeviceConfigPage()
        {
            progressTimer.Interval = new TimeSpan(0, 0, 2);
            progressTimer.Tick += (s, e) => { element("progresses").Visibility = Visibility.Hidden; progressTimer.Stop(); };
            SavetoD_senderTimer.Interval = LoadfromD_senderTimer.Interval = Default_senderTimer.Interval = new TimeSpan(0, 0, 3);
            SavetoD_senderTimer.Tick += (s, e) => resend(SavetoD_senderTimer, sendSave);
            LoadfromD_senderTimer.Tick += (s, e) => resend(LoadfromD_senderTimer, sendRecall);
            Default_senderTimer.Tick += (s, e) => resend(Default_senderTimer, sendDefault);
        }

        protected abstract void sendSave();
        protected abstract void sendRecall();
        protected abstract void sendDefault();
        public abstract void updateFromData();

        private UIElement element(string name)
        {
            return (UIElement)FindName(name);
        }

        // Sends again on each tick, six times at most.
        private void resend(DispatcherTimer timer, Action send)
        {
            send();
            if (++timercount > 5)
                timer.Stop();
        }

        // Shows the progress, sends once and starts the timer that sends again.
        protected void start(bool isSaveMode, Action send, DispatcherTimer timer)
        {
            timercount = 0;
            setProgress(isSaveMode, false);
            send();
            timer.Start();
        }

        protected void Page_Loaded(object sender, RoutedEventArgs e)
        {
            reload();
        }

        public void reload()
        {
            if (DeviceID != 0)
                start(false, sendRecall, LoadfromD_senderTimer);
        }

        public void setProgress(bool isSaveMode, bool isFinished)
        {
            element("progresses").Visibility = Visibility.Visible;
            element("finished").Visibility = isFinished ? Visibility.Visible : Visibility.Collapsed;
            element("progressing").Visibility = isFinished ? Visibility.Collapsed : Visibility.Visible;
            ((TextBlock)FindName("WarningMSG")).Text = LocalizationXamlManager.GetString(isFinished ? (isSaveMode ? "Page_SE" : "Page_LE") : (isSaveMode ? "Page_save" : "Page_load"));
            if (isFinished)
                progressTimer.Start();
        }

        protected void setDefault_click(object sender, RoutedEventArgs e)
        {
            if (PageUtil.ask("MSGBOX_PAGE_RESET"))
                start(false, sendDefault, Default_senderTimer);
        }

        protected void LoadBtn_Click(object sender, RoutedEventArgs e)
        {
            if (PageUtil.ask("MSGBOX_LFD"))
                start(false, sendRecall, LoadfromD_senderTimer);
        }

        // As the sibling pages: a file's settings are shown and sent to the device at once.
        protected void showAndSend()
        {
            updateFromData();
            setProgress(true, false);
            sendSave();
        }
    }
}
