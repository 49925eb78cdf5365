using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CommLibrary;
using VAS3000.Language;
using VAS3000.common;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// Settings of the AH-1504 (app 44): its name in CAHData's AH-1504 cover, loaded, saved and
    /// reset through CAHData, with the retry timers GeneralPage stops when the reply comes.
    /// </summary>
    public partial class AHConfigPage : Page
    {
        public int AppID;
        public int DeviceID;
        public DispatcherTimer SavetoD_senderTimer = new DispatcherTimer();
        public DispatcherTimer LoadfromD_senderTimer = new DispatcherTimer();
        public DispatcherTimer Default_senderTimer = new DispatcherTimer();
        private DispatcherTimer progressTimer = new DispatcherTimer();
        private int timercount = 0;
        private const string fileFilter = "AH1504 File(*.AH)|*.AH";

        public AHConfigPage()
        {
            InitializeComponent();
            progressTimer.Interval = new TimeSpan(0, 0, 2);
            progressTimer.Tick += (s, e) => { progresses.Visibility = Visibility.Hidden; progressTimer.Stop(); };
            SavetoD_senderTimer.Interval = LoadfromD_senderTimer.Interval = Default_senderTimer.Interval = new TimeSpan(0, 0, 3);
            SavetoD_senderTimer.Tick += (s, e) => resend(SavetoD_senderTimer, () => CAHData.mCAHData.send_AH_1504_Data(AppID, DeviceID, 0));
            LoadfromD_senderTimer.Tick += (s, e) => resend(LoadfromD_senderTimer, () => CAHData.mCAHData.sendCMD_recallAH1504(AppID, DeviceID));
            Default_senderTimer.Tick += (s, e) => resend(Default_senderTimer, () => CAHData.mCAHData.sendCMD_DefaultSet1504_series(AppID, DeviceID));
        }

        // Sends again on each tick, six times at most.
        private void resend(DispatcherTimer timer, Action send)
        {
            send();
            if (++timercount > 5)
                timer.Stop();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            reload();
        }

        public void reload()
        {
            if (DeviceID != 0)
            {
                timercount = 0;
                setProgress(false, false);
                CAHData.mCAHData.sendCMD_recallAH1504(AppID, DeviceID);
                LoadfromD_senderTimer.Start();
            }
        }

        public void setProgress(bool isSaveMode, bool isFinished)
        {
            progresses.Visibility = Visibility.Visible;
            finished.Visibility = isFinished ? Visibility.Visible : Visibility.Collapsed;
            progressing.Visibility = isFinished ? Visibility.Collapsed : Visibility.Visible;
            WarningMSG.Text = LocalizationXamlManager.GetString(isFinished ? (isSaveMode ? "Page_SE" : "Page_LE") : (isSaveMode ? "Page_save" : "Page_load"));
            if (isFinished)
                progressTimer.Start();
        }

        public void updateFromData()
        {
            DeviceName.Text = UtilCover.bytesToString(CAHData.mCAHData.m_AH1504Cover.m_DeviceName_AH, 16).Trim();
            Title.Text = " Device Name :" + DeviceName.Text + "  Device ID :" + DeviceID.ToString("x2");
        }

        private void setDefault_click(object sender, RoutedEventArgs e)
        {
            if (!PageUtil.ask("MSGBOX_PAGE_RESET"))
                return;
            timercount = 0;
            setProgress(false, false);
            CAHData.mCAHData.sendCMD_DefaultSet1504_series(AppID, DeviceID);
            Default_senderTimer.Start();
        }

        private void LoadBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!PageUtil.ask("MSGBOX_LFD"))
                return;
            timercount = 0;
            setProgress(false, false);
            CAHData.mCAHData.sendCMD_recallAH1504(AppID, DeviceID);
            LoadfromD_senderTimer.Start();
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!PageUtil.checkDevName(DeviceName.Text) || !PageUtil.ask("MSGBOX_STD"))
                return;
            CAHData.mCAHData.m_AH1504Cover.m_DeviceName_AH = UtilCover.stringToBytes(DeviceName.Text.Trim(), 16);
            timercount = 0;
            setProgress(true, false);
            CAHData.mCAHData.send_AH_1504_Data(AppID, DeviceID, 0);
            SavetoD_senderTimer.Start();
        }

        private void SaveToFile(object sender, RoutedEventArgs e)
        {
            PageUtil.saveFile(fileFilter, CAHData.mCAHData.m_AH1504Cover);
        }

        // As the sibling pages: the file's settings are shown and sent to the device at once.
        private void LoadFromFile(object sender, RoutedEventArgs e)
        {
            IOAH1504 cover = PageUtil.loadFile<IOAH1504>(fileFilter);
            if (cover == null)
                return;
            CAHData.mCAHData.m_AH1504Cover = cover;
            updateFromData();
            setProgress(true, false);
            CAHData.mCAHData.send_AH_1504_Data(AppID, DeviceID, 0);
        }
    }
}
