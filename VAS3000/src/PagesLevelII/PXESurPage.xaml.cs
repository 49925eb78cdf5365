/*
 * Edits ten surveillance on/off flags for one device, chosen by AppID and DeviceID, on a WPF page.
 * The check boxes set private bool fields. Save copies those fields as 0/1 bytes into the shared
 * CVASData.mCVASData.m_vaspxe buffer and sends it. Load, and each page load, send a recall command
 * instead. Each send repeats on a 5-second DispatcherTimer until its counter passes 5.
 * loadCheckedfromData reads m_vaspxe back into the fields and boxes and shows a finished panel,
 * which progressTimer hides 4 seconds later.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using VAS3000.Adapter;


namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// PXESurPage.xaml 的互動邏輯
    /// </summary>
    public partial class PXESurPage : Page
    {
        #region alarm flag
        public bool isRFM = false;
        #endregion alarm flag

        #region flags
        /// <summary>
        /// Retry counters of the load and the save sender timers. A Load or page reload resets
        /// the first, which also lengthens a run already in progress; a Save resets the second.
        /// </summary>
        public int timer_count = 0;
        private int save_count = 0;
        /// <summary>
        /// Sent with AppID in every command and shown as two lowercase hex digits, so 10 displays
        /// as "0a".
        /// </summary>
        public int DeviceID = 0;
        public int AppID = 0;
        /// <summary>
        /// RELoaded calls Trim on this, so it must be set before the page loads or RELoaded throws
        /// a NullReferenceException.
        /// </summary>
        public string deviceName;
        /// <summary>
        /// The ten flags below map, in declaration order, to m_vaspxe indices 0 to 9, both when
        /// saving and when loading.
        /// </summary>
        private bool localFaultDetect = false;
        private bool mainAmp = false;
        private bool SubAmp = false;
        private bool EOL1 = false;
        private bool EOL2 = false;
        private bool SPLF = false;
        private bool MainPower = false;
        private bool ACBackupPower = false;
        private bool SpeakerEarth = false;
        private bool FanC = false;
        #endregion end
        public System.Windows.Threading.DispatcherTimer SavetoD_senderTimer = new System.Windows.Threading.DispatcherTimer();
        public System.Windows.Threading.DispatcherTimer LoadfromD_senderTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Hides the finished panel once, 4 seconds after setProgress reports completion.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer progressTimer = new System.Windows.Threading.DispatcherTimer();
        public PXESurPage()
        {
           
            InitializeComponent();
            initalData();
        }
        private void initalData()
        {
            if (progressTimer == null) progressTimer = new System.Windows.Threading.DispatcherTimer();
            progressTimer.Interval = new TimeSpan(0, 0, 4);
            // Handlers are added only here, once per instance from the constructor; a second call
            // would attach each handler twice and double every tick's sends.
            progressTimer.Tick += new EventHandler(progressTimer_Tick);
            if (SavetoD_senderTimer == null) SavetoD_senderTimer = new System.Windows.Threading.DispatcherTimer();
            SavetoD_senderTimer.Interval = new TimeSpan(0, 0, 5);
            SavetoD_senderTimer.Tick += new EventHandler(Save_Tick);
            if (LoadfromD_senderTimer == null) LoadfromD_senderTimer = new System.Windows.Threading.DispatcherTimer();
            LoadfromD_senderTimer.Interval = new TimeSpan(0, 0, 5);
            LoadfromD_senderTimer.Tick += new EventHandler(Load_Tick);
        }

        void Load_Tick(object sender, EventArgs e)
        {
            // The command is resent on every tick, the stopping tick included. After a Load the
            // immediate send plus ticks at counts 0 to 6 make 8 sends over about 35 seconds.
            Adapter.CVASData.mCVASData.sendCMD_recall3606Surveilance(AppID, DeviceID);
            if (timer_count > 5)
            {
                LoadfromD_senderTimer.Stop();
            }
            else
            { timer_count++; }
        }

        void Save_Tick(object sender, EventArgs e)
        {
            // Resends the current m_vaspxe contents each tick, so changes other code makes to the
            // buffer mid-run go out too; it runs for the same 7 ticks as a load.
            Adapter.CVASData.mCVASData.sendCMD_LoadtoVasPXE_Surveilance(CVASData.mCVASData.m_vaspxe, AppID, DeviceID);
            if (save_count > 5)
            {
                SavetoD_senderTimer.Stop();
            }
            else
            { save_count++; }
        }

        #region 
        private void hideProgress()
        {
            // Queued through the Dispatcher so the change runs on the UI thread that owns the
            // progresses element.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(
            () =>
            {
                progresses.Visibility = Visibility.Hidden;
            }));
        }
        private void progressTimer_Tick(object sender, EventArgs e)
        {
            hideProgress();
            // Stopping here makes the timer one-shot; setProgress restarts it on the next
            // completion.
            progressTimer.Stop();
        }
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            // IsChecked.Value throws on a null (indeterminate) state, so these boxes must be
            // two-state.
            bool isCheck = cb.IsChecked.Value;

            // Matches on the XAML x:Name; a box whose name is not listed here changes no flag, so
            // renaming one in XAML silently unlinks it.
            switch (cb.Name)
            {
                case "localFaultDt_CB": localFaultDetect = isCheck;
                    break;
                case "mainAmp_CB": mainAmp = isCheck; 
                    break;
                case "subAmp_CB": SubAmp = isCheck;
                    break;
                case "EOL1_CB": EOL1 = isCheck;
                    break;
                case "EOL2_CB": EOL2 = isCheck;
                    break;
                case "speaker_CB": SPLF = isCheck;
                    break;
                case "ACPower_CB": MainPower = isCheck;
                    break;
                case "backupPower_CB": ACBackupPower = isCheck;
                    break;
                case "fan_CB": FanC =isCheck;
                    break;
                case "SpeakerEarth_CB": SpeakerEarth = isCheck;
                    break;
            }
        }
        #endregion
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Reset before the confirmation, so even answering No restarts the count of a save
            // already running.
            save_count = 0;
            if (MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_STD_C"), VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_STD_T"), MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
                return;
            // Overwrites the first ten bytes of the shared buffer, which must hold at least ten;
            // any other bytes are sent unchanged.
            CVASData.mCVASData.m_vaspxe[0] = localFaultDetect  ? (byte)0x01 : (byte)0x00;
            CVASData.mCVASData.m_vaspxe[1] = mainAmp == true ? (byte)0x01 : (byte)0x00;
            CVASData.mCVASData.m_vaspxe[2] = SubAmp == true ? (byte)0x01 : (byte)0x00;
            CVASData.mCVASData.m_vaspxe[3] = EOL1 == true ? (byte)0x01 : (byte)0x00;
            CVASData.mCVASData.m_vaspxe[4] = EOL2 == true ? (byte)0x01 : (byte)0x00;
            CVASData.mCVASData.m_vaspxe[5] = SPLF == true ? (byte)0x01 : (byte)0x00;
            CVASData.mCVASData.m_vaspxe[6] = MainPower == true ? (byte)0x01 : (byte)0x00;
            CVASData.mCVASData.m_vaspxe[7] = ACBackupPower == true ? (byte)0x01 : (byte)0x00;
            CVASData.mCVASData.m_vaspxe[8] = SpeakerEarth == true ? (byte)0x01 : (byte)0x00;
            CVASData.mCVASData.m_vaspxe[9] = FanC == true ? (byte)0x01 : (byte)0x00;

            setProgress(true, false);
            // The first send goes out at once; the timer then repeats it every 5 seconds.
            Adapter.CVASData.mCVASData.sendCMD_LoadtoVasPXE_Surveilance(CVASData.mCVASData.m_vaspxe, AppID, DeviceID);
            SavetoD_senderTimer.Start();
        }

        private void LoadBtn_Click(object sender, RoutedEventArgs e)
        {
            // As with save_count, this reset happens before the dialog, so No still lengthens a
            // load in progress.
            timer_count = 0;
            if (MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_LFD_C"), VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_LFD_T"), MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
                return;
            setProgress(false, false);
            Adapter.CVASData.mCVASData.sendCMD_recall3606Surveilance(AppID, DeviceID);
            LoadfromD_senderTimer.Start();
        }
        /// <summary>
        /// isFinished true shows the finished state and starts the hide timer, false shows the
        /// in-progress state, and null changes nothing. isSaveMode picks the save or load text.
        /// </summary>
        public void setProgress(bool isSaveMode, bool? isFinished)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(
            () =>
            {
                if (isFinished == true)
                {
                    progresses.Visibility = Visibility.Visible;
                    finished.Visibility = Visibility.Visible;
                    progressing.Visibility = Visibility.Collapsed;
                    WarningMSG.Text = isSaveMode == true ? VAS3000.Language.LocalizationXamlManager.GetString("Page_SE") : VAS3000.Language.LocalizationXamlManager.GetString("Page_LE");
                    // Starting the timer here means the finished panel stays 4 seconds before
                    // hideProgress hides the whole progress area.
                    progressTimer.Start();
                }
                else if (isFinished == false)
                {
                    progresses.Visibility = Visibility.Visible;
                    progressing.Visibility = Visibility.Visible;
                    finished.Visibility = Visibility.Collapsed;
                    WarningMSG.Text = isSaveMode == true ? VAS3000.Language.LocalizationXamlManager.GetString("Page_save") : VAS3000.Language.LocalizationXamlManager.GetString("Page_load");
                }
            }));       
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            RELoaded();
        }
        /// <summary>
        /// Public so a caller can refresh the page for a new device after changing deviceName,
        /// DeviceID or AppID, without a new Loaded event.
        /// </summary>
        public void RELoaded()
        {
            timer_count = 0;
            // For deviceName "  Zone A " and DeviceID 26 this shows " Device Name :Zone A
            // Device ID :1a".
            showName.Text = " Device Name :" + deviceName.Trim() + "        Device ID :" + DeviceID.ToString("x2");
            Title_Name.Text = deviceName.Trim();
            Title_ID.Text = DeviceID.ToString("x2");
            setProgress(false, false);
            Adapter.CVASData.mCVASData.sendCMD_recall3606Surveilance(AppID, DeviceID);
            LoadfromD_senderTimer.Start();
        }

        public void loadCheckedfromData()
        {
            // Any non-zero byte counts as on, so 0x02 checks the box as well as 0x01. Each line
            // sets the field and the box from the same value, keeping the two in step.
            localFaultDt_CB.IsChecked = localFaultDetect = (CVASData.mCVASData.m_vaspxe[0] > 0x00);
            mainAmp_CB.IsChecked = mainAmp = (CVASData.mCVASData.m_vaspxe[1] > 0x00);
            subAmp_CB.IsChecked = SubAmp = (CVASData.mCVASData.m_vaspxe[2] > 0x00);
            EOL1_CB.IsChecked = EOL1 = (CVASData.mCVASData.m_vaspxe[3] > 0x00);
            EOL2_CB.IsChecked = EOL2 = (CVASData.mCVASData.m_vaspxe[4] > 0x00);
            speaker_CB.IsChecked = SPLF = (CVASData.mCVASData.m_vaspxe[5] > 0x00);
            ACPower_CB.IsChecked = MainPower = (CVASData.mCVASData.m_vaspxe[6] > 0x00);
            backupPower_CB.IsChecked = ACBackupPower = (CVASData.mCVASData.m_vaspxe[7] > 0x00);
            SpeakerEarth_CB.IsChecked = SpeakerEarth = (CVASData.mCVASData.m_vaspxe[8] > 0x00);
            fan_CB.IsChecked = FanC = (CVASData.mCVASData.m_vaspxe[9] > 0x00);
            // Reports a finished load; the load sender timer is not stopped here and keeps
            // resending until its count runs out.
            setProgress(false, true);
        }

        private void setDefault_click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_C"), VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_T"), MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
            { }
        }
    }
}
