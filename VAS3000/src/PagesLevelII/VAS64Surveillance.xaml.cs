/*
 * Edits a device's four surveillance flags as checkboxes, backed by the shared m_vas64RPM buffer
 * on Adapter.CVASData.mCVASData. Page_Loaded calls RELoaded, which uses isRFM to choose which
 * label and rows are visible, fills the header, shows the loading indicator and sends a recall;
 * LoadfromD_senderTimer then repeats that recall every 5 s for a bounded count.
 * loadCheckedfromData copies buffer bytes 0 to 3 into both the checkboxes and the private flags
 * and marks the load finished. For saving, CheckBox_Checked keeps the flags current, and
 * SaveBtn_Click writes them into the buffer after a confirmation, sends it and lets
 * SavetoD_senderTimer resend it. isRFM, DeviceID, AppID and deviceName all need setting before the
 * page loads.
 */
using System.Windows.Threading;
using VAS3000.Language;

namespace VAS3000.PagesLevelII
{
    /// <summary>VAS64Surveillance.xaml 的互動邏輯</summary>
    public partial class VAS64Surveillance
    {
        public bool isRFM = false;
        /// <summary>
        /// Retry count for the recall. LoadBtn_Click and RELoaded reset it to 0, and Load_Tick
        /// reads it to decide when to stop.
        /// </summary>
        public int timer_count = 0;
        /// <summary>
        /// Retry count for the save; only SaveBtn_Click resets it.
        /// </summary>
        private int save_count = 0;
        public DispatcherTimer SavetoD_senderTimer = new DispatcherTimer();
        public DispatcherTimer LoadfromD_senderTimer = new DispatcherTimer();
        /// <summary>
        /// Hides the progress panel 4 s after setProgress shows the finished state.
        /// </summary>
        private DispatcherTimer progressTimer = new DispatcherTimer();
        public int DeviceID = 0;
        /// <summary>
        /// Passed along with DeviceID in every recall and save command.
        /// </summary>
        public int AppID = 0;
        public string deviceName = "";

        /// <summary>
        /// Each of these flags mirrors one checkbox and maps to one byte of m_vas64RPM, with the
        /// same index used for writing and reading.
        /// </summary>
        private bool isMIC;
        private bool isSpeaker;
        private bool isEmcEV;
        private bool isFaultEnable;
        public VAS64Surveillance()
        {
            InitializeComponent();
            initalData();
        }

        /// <summary>
        /// Runs once from the constructor, so each Tick handler is attached a single time. No timer
        /// starts until a load or save begins.
        /// </summary>
        private void initalData()
        {
            if (progressTimer == null) progressTimer = new DispatcherTimer();
            progressTimer.Interval = new System.TimeSpan(0, 0, 4);
            progressTimer.Tick += progressTimer_Tick;

            if (SavetoD_senderTimer == null) SavetoD_senderTimer = new DispatcherTimer();
            SavetoD_senderTimer.Interval = new System.TimeSpan(0, 0, 5);
            SavetoD_senderTimer.Tick += Save_Tick;

            if (LoadfromD_senderTimer == null) LoadfromD_senderTimer = new DispatcherTimer();
            LoadfromD_senderTimer.Interval = new System.TimeSpan(0, 0, 5);
            LoadfromD_senderTimer.Tick += Load_Tick;
        }

        /// <summary>
        /// Resends the recall every 5 s, counting in timer_count. From a count of 0 it
        /// sends on ticks 1 to 7 and stops when the count has reached 6. With the caller's first
        /// send, that is 8 requests over about 35 s.
        /// </summary>
        private void Load_Tick(object sender, System.EventArgs e)
        {
            Adapter.CVASData.mCVASData.sendCMD_recall64RPMSurveilance(AppID, DeviceID);
            if (timer_count > 5)
            {
                LoadfromD_senderTimer.Stop();
            }
            else
            {
                ++timer_count;
            }
        }

        /// <summary>
        /// Same retry rule as Load_Tick on its own count, resending the whole m_vas64RPM buffer each
        /// time.
        /// </summary>
        private void Save_Tick(object sender, System.EventArgs e)
        {
            Adapter.CVASData.mCVASData.sendCMD_LoadtoVas64_Surveilance(Adapter.CVASData.mCVASData.m_vas64RPM, AppID, DeviceID);
            if (save_count > 5)
            {
                SavetoD_senderTimer.Stop();
            }
            else
            {
                ++save_count;
            }
        }

        private void hideProgress()
        {
            // Queued on the UI thread through BeginInvoke, so a caller on any thread returns
            // before the panel is hidden.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                progresses.Visibility = System.Windows.Visibility.Hidden;

            }));
        }

        /// <summary>
        /// Stops itself after its first tick, so the finished message stays up for about 4 s.
        /// </summary>
        private void progressTimer_Tick(object sender, System.EventArgs e)
        {
            hideProgress();
            progressTimer.Stop();
        }

        private void CheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Switches on the control's XAML Name; names not listed leave every flag unchanged. It
            // stores the current state rather than true, so an unchecked box is also recorded
            // whenever this handler runs.
            var thisCheckbox = sender as System.Windows.Controls.CheckBox;
            bool isChecked = thisCheckbox.IsChecked.Value;
            switch (thisCheckbox.Name)
            {
                case "VASRChecked":
                    isMIC = isChecked;
                    break;
                case "CommunicationChecked":
                    isSpeaker = isChecked;
                    break;
                case "EmergencyEV":
                    isEmcEV = isChecked;
                    break;
                case "FaultChecked":
                    isFaultEnable = isChecked;
                    break;
            }
        }

        private void SaveBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reset before the prompt, so every confirmed save gets the full run of timed resends.
            save_count = 0;
            if (System.Windows.MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_STD_C"),
            LocalizationXamlManager.GetString("MSGBOX_STD_T"), System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
                return;

            // Writes 1 or 0 into bytes 0 to 3 in the order isMIC, isSpeaker, isEmcEV,
            // isFaultEnable. loadCheckedfromData reads back the same indices.
            Adapter.CVASData.mCVASData.m_vas64RPM[0] = (byte)(isMIC ? 1 : 0);
            Adapter.CVASData.mCVASData.m_vas64RPM[1] = (byte)(isSpeaker ? 1 : 0);
            Adapter.CVASData.mCVASData.m_vas64RPM[2] = (byte)(isEmcEV ? 1 : 0);
            Adapter.CVASData.mCVASData.m_vas64RPM[3] = (byte)(isFaultEnable ? 1 : 0);

            // Shows the saving text before the first send.
            setProgress(true, false);

            // The first send goes out at once; the timer's first resend follows 5 s later.
            Adapter.CVASData.mCVASData.sendCMD_LoadtoVas64_Surveilance(Adapter.CVASData.mCVASData.m_vas64RPM, AppID, DeviceID);

            //save to device id 
            SavetoD_senderTimer.Start();
        }

        private void LoadBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            timer_count = 0;
            if (System.Windows.MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_LFD_C"),
                LocalizationXamlManager.GetString("MSGBOX_LFD_T"), System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
                return;

            // Passing false, false shows the in-progress loading text.
            setProgress(false, false);
            Adapter.CVASData.mCVASData.sendCMD_recall64RPMSurveilance(AppID, DeviceID);

            LoadfromD_senderTimer.Start();
        }

        /// <summary>
        /// isSaveMode picks the save or load wording, and isFinished picks the panel. True shows
        /// finished and starts the 4 s hide timer, false shows in progress, and null changes
        /// nothing.
        /// </summary>
        public void setProgress(bool isSaveMode, bool? isFinished)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                if (isFinished == true)
                {
                    progresses.Visibility = System.Windows.Visibility.Visible;
                    finished.Visibility = System.Windows.Visibility.Visible;
                    progressing.Visibility = System.Windows.Visibility.Hidden;
                    WarningMSG.Text = isSaveMode ? LocalizationXamlManager.GetString("Page_SE") : LocalizationXamlManager.GetString("Page_LE");
                    progressTimer.Start();
                }
                else if (isFinished == false)
                {
                    progresses.Visibility = System.Windows.Visibility.Visible;
                    progressing.Visibility = System.Windows.Visibility.Visible;
                    finished.Visibility = System.Windows.Visibility.Hidden;
                    WarningMSG.Text = isSaveMode ? LocalizationXamlManager.GetString("Page_save") : LocalizationXamlManager.GetString("Page_load");
                }

            }));
        }

        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            RELoaded();
        }

        public void RELoaded()
        {
            timer_count = 0;
            // isRFM must be set before the page loads. An RFM has no speaker row; the RPM shows it.
            if (isRFM)
            {
                // The two mic labels use Hidden, so they keep their layout space and can swap in
                // place. The Communication row is Collapsed instead, which removes its space
                // entirely.
                MicName_RPM.Visibility = System.Windows.Visibility.Hidden;
                MicName_RFM.Visibility = System.Windows.Visibility.Visible;
                Communication.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                MicName_RPM.Visibility = System.Windows.Visibility.Visible;
                MicName_RFM.Visibility = System.Windows.Visibility.Hidden;
                Communication.Visibility = System.Windows.Visibility.Visible;
            }
            // The x2 format gives lowercase hex of at least two digits: a DeviceID of 10 shows as
            // 0a.
            showName.Text = " Device Name :" + deviceName.Trim() + "        Device ID :" + DeviceID.ToString("x2");
            Title_Name.Text = deviceName.Trim();
            Title_ID.Text = DeviceID.ToString("x2");
            setProgress(false, false);
            Adapter.CVASData.mCVASData.sendCMD_recall64RPMSurveilance(AppID, DeviceID);
            LoadfromD_senderTimer.Start();
        }

        public void loadCheckedfromData()
        {
            // Any nonzero byte counts as checked. The line order differs from the save order, but
            // the indices are the same: 0 mic, 1 speaker, 2 emergency, 3 fault. Each field is set
            // here too, so a later save matches the boxes.
            VASRChecked.IsChecked = (isMIC = Adapter.CVASData.mCVASData.m_vas64RPM[0] > 0);
            EmergencyEV.IsChecked = (isEmcEV = Adapter.CVASData.mCVASData.m_vas64RPM[2] > 0);
            CommunicationChecked.IsChecked = (isSpeaker = Adapter.CVASData.mCVASData.m_vas64RPM[1] > 0);
            FaultChecked.IsChecked = (isFaultEnable = Adapter.CVASData.mCVASData.m_vas64RPM[3] > 0);
            // Shows the load-finished message, which progressTimer hides after 4 s.
            setProgress(false, true);
        }

        private void setDefault_click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_C"),
                LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_T"), System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
            {
            }
        }
    }
}
