/*
 * Edits a device's surveillance flags as checkboxes, backed by the shared m_vas40d buffer on
 * Adapter.CVASData.mCVASData. Page_Loaded calls RELoaded, which fills the header, shows the
 * loading indicator and sends a recall, and LoadfromD_senderTimer then repeats that recall every 5
 * s for a bounded count. loadCheckedfromData copies buffer bytes 0 to 4 into both the checkboxes
 * and the private flags, then switches the indicator to finished. Saving runs the other way:
 * CheckBox_Checked keeps the flags current, and SaveBtn_Click writes them into the buffer after a
 * confirmation, sends it and lets SavetoD_senderTimer resend it. DeviceID, AppID and deviceName
 * must be set before the page loads, because every send and the header read them.
 */
using System.Windows.Threading;
using VAS3000.Language;

namespace VAS3000.PagesLevelII
{
    /// <summary>AD40SurPage.xaml 的互動邏輯</summary>
    public partial class AD40SurPage
    {
        public bool isRFM = false;
        /// <summary>
        /// Retry count for the recall. LoadBtn_Click and RELoaded reset it to 0 before each new
        /// round, and Load_Tick reads it to decide when to stop.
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
        /// <summary>
        /// Target of every recall and save, and shown in the header as hex.
        /// </summary>
        public int DeviceID = 0;
        public int AppID = 0;
        public string deviceName = "";

        /// <summary>
        /// Each of these flags mirrors one checkbox and maps to one byte of m_vas40d in
        /// SaveBtn_Click and loadCheckedfromData.
        /// </summary>
        private bool Comm;
        private bool LocalD;
        private bool DCF;
        private bool Speaker;
        private bool ACF;
        private bool LocalA;
        public AD40SurPage()
        {
            InitializeComponent();
            initalData();
        }

        /// <summary>
        /// Runs once from the constructor, so each Tick handler is attached a single time. It only
        /// sets intervals and handlers; no timer starts until a load or save begins.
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
        /// sends on ticks 1 to 7 and stops on the seventh, when the count is 6. Adding the caller's
        /// first send, that is 8 requests over about 35 s.
        /// </summary>
        private void Load_Tick(object sender, System.EventArgs e)
        {
            Adapter.CVASData.mCVASData.sendCMD_recall3606Surveilance(AppID, DeviceID);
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
        /// Same retry rule as Load_Tick on its own count, resending the whole m_vas40d buffer each
        /// time.
        /// </summary>
        private void Save_Tick(object sender, System.EventArgs e)
        {
            Adapter.CVASData.mCVASData.sendCMD_LoadtoVas40D_Surveilance(Adapter.CVASData.mCVASData.m_vas40d, AppID, DeviceID);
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
            // BeginInvoke queues the change on the UI thread. The method can therefore be called
            // from any thread, and it returns before the panel is actually hidden.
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
            // Switches on the control's XAML Name; a name not listed leaves every flag unchanged.
            // It stores the box's current state rather than true, so it records an unchecked box
            // correctly whenever this handler runs.
            var thisCheckbox = sender as System.Windows.Controls.CheckBox;
            bool isChecked = thisCheckbox.IsChecked.Value;
            switch (thisCheckbox.Name)
            {
                case "Commun":
                    Comm = isChecked;
                    break;
                case "ACPower":
                    ACF = isChecked;
                    break;
                case "DCPower":
                    DCF = isChecked;
                    break;
                case "SpeakerC":
                    Speaker = isChecked;
                    break;
                case "LocalDSP":
                    LocalD = isChecked;
                    break;
                case "LocalAMP":
                    LocalA = isChecked;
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

            // Writes 1 or 0 into bytes 0 to 4 in the order Comm, ACF, DCF, Speaker, LocalD.
            // loadCheckedfromData reads them back in the same order.
            Adapter.CVASData.mCVASData.m_vas40d[0] = (byte)(Comm ? 1 : 0);
            Adapter.CVASData.mCVASData.m_vas40d[1] = (byte)(ACF ? 1 : 0);
            Adapter.CVASData.mCVASData.m_vas40d[2] = (byte)(DCF ? 1 : 0);
            Adapter.CVASData.mCVASData.m_vas40d[3] = (byte)(Speaker ? 1 : 0);
            Adapter.CVASData.mCVASData.m_vas40d[4] = (byte)(LocalD ? 1 : 0);

            // Shows the saving text before the first send goes out.
            setProgress(true, false);

            // The first send goes out at once; the timer's first resend follows 5 s later.
            Adapter.CVASData.mCVASData.sendCMD_LoadtoVas40D_Surveilance(Adapter.CVASData.mCVASData.m_vas40d, AppID, DeviceID);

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
            Adapter.CVASData.mCVASData.sendCMD_recall3606Surveilance(AppID, DeviceID);

            LoadfromD_senderTimer.Start();
        }

        /// <summary>
        /// isSaveMode picks the save or load wording, and isFinished picks the panel. True shows
        /// finished and starts the 4 s hide timer, false shows in progress, and null changes
        /// nothing. All of this is queued on the UI thread.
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

        public void RELoaded()
        {
            timer_count = 0;
            // The x2 format gives lowercase hex of at least two digits: a DeviceID of 10 shows as
            // 0a, and 300 shows as 12c.
            showName.Text = " Device Name :" + deviceName.Trim() + "        Device ID :" + DeviceID.ToString("x2");
            Title_Name.Text = deviceName.Trim();
            Title_ID.Text = DeviceID.ToString("x2");
            setProgress(false, false);
            Adapter.CVASData.mCVASData.sendCMD_recall3606Surveilance(AppID, DeviceID);
            LoadfromD_senderTimer.Start();
        }

        public void loadCheckedfromData()
        {
            // Any nonzero byte counts as checked; a byte of 2, for example, gives true. Each line
            // sets the field as well, so a later save sends what the boxes show even if no box was
            // clicked.
            Commun.IsChecked = (Comm = Adapter.CVASData.mCVASData.m_vas40d[0] > 0);
            ACPower.IsChecked = (ACF = Adapter.CVASData.mCVASData.m_vas40d[1] > 0);
            DCPower.IsChecked = (DCF = Adapter.CVASData.mCVASData.m_vas40d[2] > 0);
            SpeakerC.IsChecked = (Speaker = Adapter.CVASData.mCVASData.m_vas40d[3] > 0);
            LocalDSP.IsChecked = (LocalD = Adapter.CVASData.mCVASData.m_vas40d[4] > 0);
            // Shows the load-finished message, which progressTimer hides after 4 s.
            setProgress(false, true);
        }

        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            RELoaded();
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
