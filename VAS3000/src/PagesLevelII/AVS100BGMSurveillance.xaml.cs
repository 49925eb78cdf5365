/*
 * Edits a device's surveillance flags through checkboxes and moves them to and from the device by
 * repeated commands. Each checkbox change sets a matching private flag. Save copies the flags into
 * bytes 0 to 8 of the shared CAVS100Data.m_100BGM buffer, sends them and starts a timer that
 * resends them; Load and page load send a recall command and start a matching resend timer.
 * loadCheckedfromData copies the shared m_vas64RPM and m_100BGM buffers back into the flags and
 * checkboxes and marks the progress panel finished, and a 4 second timer then hides that panel.
 * AppID and DeviceID address every command, so they must be set before the page acts.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using VAS3000.Adapter;
using VAS3000.Language;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// AVS100BGMSurveillance.xaml 的交互逻辑
    /// </summary>
    public partial class AVS100BGMSurveillance : Page
    {
        public bool isRFM = false;
        /// <summary>
        /// The load resend timer's count (the save timer's is save_count), reset when it starts.
        /// A run sends once at once and then on seven ticks, stopping when the count passes 5.
        /// That is eight sends over about 35 seconds.
        /// </summary>
        public int timer_count;
        /// <summary>
        /// Resend counter for the save timer. SaveBtn_Click resets it to 0 at the start of each
        /// click, even when the prompt is then declined.
        /// </summary>
        private int save_count;
        /// <summary>
        /// Sent with AppID on every save and recall command, and also shown in hex in the page
        /// header.
        /// </summary>
        public int DeviceID;
        public int AppID;
        /// <summary>
        /// Trimmed into the header on each reload, so it must be set before the page loads.
        /// </summary>
        public string deviceName;
        /// <summary>
        /// Resends the save command every 5 seconds after a Save click until Save_Tick stops it.
        /// </summary>
        public DispatcherTimer SavetoD_senderTimer = new DispatcherTimer();
        /// <summary>
        /// Resends the recall command every 5 seconds after a load until Load_Tick stops it.
        /// </summary>
        public DispatcherTimer LoadfromD_senderTimer = new DispatcherTimer();
        /// <summary>
        /// Hides the progress panel 4 seconds after setProgress marks an operation finished, then
        /// stops itself after that one tick.
        /// </summary>
        DispatcherTimer progressTimer = new DispatcherTimer();

        #region Status
        /// <summary>
        /// Each flag mirrors one checkbox. CheckBox_Checked and loadCheckedfromData keep the flags
        /// in step with the screen, and SaveBtn_Click reads them into the buffer.
        /// </summary>
        private bool isMIC = false;
        private bool isSpeaker = false;
        private bool isEmcEV = false;
        private bool isFaultEnable = false;
        private bool isAC = false;
        private bool isDC = false;
        private bool GPI1 = false;
        private bool GPI2 = false;
        private bool GPI3 = false;
        private bool GPI4 = false;
        private bool GPI5 = false;
        private bool GPI6 = false;
        #endregion Status

        public AVS100BGMSurveillance()
        {
            InitializeComponent();
            initalData();
        }

        /// <summary>
        /// Sets the intervals and attaches the tick handlers, and the constructor calls it once.
        /// Calling it again would attach each handler a second time, so one tick would run the
        /// handler twice.
        /// </summary>
        private void initalData()
        {
            if (progressTimer == null)
                progressTimer = new DispatcherTimer();

            progressTimer.Interval = new TimeSpan(0, 0, 4);
            progressTimer.Tick += progressTimer_Tick;

            if (SavetoD_senderTimer == null)
                SavetoD_senderTimer = new DispatcherTimer();

            SavetoD_senderTimer.Interval = new TimeSpan(0, 0, 5);
            SavetoD_senderTimer.Tick += Save_Tick;

            if (LoadfromD_senderTimer == null)
                LoadfromD_senderTimer = new DispatcherTimer();

            LoadfromD_senderTimer.Interval = new TimeSpan(0, 0, 5);
            LoadfromD_senderTimer.Tick += Load_Tick;
        }

        /// <summary>
        /// Sends the recall command on every tick, including the tick that stops the timer. The
        /// first six ticks raise timer_count from 1 to 6, and the seventh tick sees 6 and stops the
        /// timer.
        /// </summary>
        private void Load_Tick(object sender, EventArgs e)
        {
            CVASData.mCVASData.sendCMD_recall3606Surveilance(AppID, DeviceID);
            if (timer_count > 5)
            {
                LoadfromD_senderTimer.Stop();
            }
            else
            {
                timer_count++;
            }
        }

        /// <summary>
        /// Resends the shared m_100BGM buffer as it stands at each tick, not the page's flags. It
        /// stops by the same count rule as Load_Tick, using save_count.
        /// </summary>
        private void Save_Tick(object sender, EventArgs e)
        {
            CAVS100Data.mCAVS100Data.sendCMD_Loadto100BGM_Surveilance(CAVS100Data.mCAVS100Data.m_100BGM, AppID, DeviceID);
            if (save_count > 5)
            {
                SavetoD_senderTimer.Stop();
            }
            else
            {
                save_count++;
            }
        }

        #region Progress panel control
        /// <summary>
        /// Marshals the change to the UI thread, so it can be called from any thread.
        /// </summary>
        private void hideProgress()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    progresses.Visibility = Visibility.Hidden;
                }));
        }

        private void progressTimer_Tick(object sender, EventArgs e)
        {
            hideProgress();
            progressTimer.Stop();
        }
        #endregion Progress panel control

        #region CheckBox Changed event
        /// <summary>
        /// Routes by the checkbox's Name to the matching flag, and names not listed are ignored. It
        /// takes the current IsChecked value rather than assuming the box was checked.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            bool ischecked = checkbox.IsChecked.Value;

            switch (checkbox.Name)
            {
                case "VASRChecked":
                    isMIC = ischecked;
                    break;
                case "CommunicationChecked":
                    isSpeaker = ischecked;
                    break;

                case "ACPowerConnect":
                    isAC = ischecked;
                    break;
                case "DCPowerConnect":
                    isDC = ischecked;
                    break;

                case "EmergencyEV":
                    isEmcEV = ischecked;
                    break;
                case "FaultChecked":
                    isFaultEnable = ischecked;
                    break;
                case "GPI_1":
                    GPI1 = ischecked;
                    break;
                case "GPI_2":
                    GPI2 = ischecked;
                    break;
                case "GPI_3":
                    GPI3 = ischecked;
                    break;
                case "GPI_4":
                    GPI4 = ischecked;
                    break;
                case "GPI_5":
                    GPI5 = ischecked;
                    break;
                case "GPI_6":
                    GPI6 = ischecked;
                    break;
                default:
                    break;
            }
        }
        #endregion CheckBox Changed event

        #region Button Click
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            save_count = 0;
            // Prmpot MessageBox
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_STD_C"), LocalizationXamlManager.GetString("MSGBOX_STD_T"), MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            // Byte layout: 0 is isEmcEV, 1 to 6 are GPI1 to GPI6, 7 is isAC and 8 is isDC, and
            // loadCheckedfromData reads the same indexes back. The MIC, speaker and fault flags
            // are not written here.
            CAVS100Data.mCAVS100Data.m_100BGM[0] = (byte)(isEmcEV ? 1 : 0);
            CAVS100Data.mCAVS100Data.m_100BGM[1] = (byte)(GPI1 ? 1 : 0);
            CAVS100Data.mCAVS100Data.m_100BGM[2] = (byte)(GPI2 ? 1 : 0);
            CAVS100Data.mCAVS100Data.m_100BGM[3] = (byte)(GPI3 ? 1 : 0);
            CAVS100Data.mCAVS100Data.m_100BGM[4] = (byte)(GPI4 ? 1 : 0);
            CAVS100Data.mCAVS100Data.m_100BGM[5] = (byte)(GPI5 ? 1 : 0);
            CAVS100Data.mCAVS100Data.m_100BGM[6] = (byte)(GPI6 ? 1 : 0);

            CAVS100Data.mCAVS100Data.m_100BGM[7] = (byte)(isAC ? 1 : 0);
            CAVS100Data.mCAVS100Data.m_100BGM[8] = (byte)(isDC ? 1 : 0);

            // Shows the saving message before the first send. The timer then resends, which gives
            // eight sends in all per click, as with loading.
            setProgress(true, false);
            CAVS100Data.mCAVS100Data.sendCMD_Loadto100BGM_Surveilance(CAVS100Data.mCAVS100Data.m_100BGM, AppID, DeviceID);
            SavetoD_senderTimer.Start();
        }

        private void LoadBtn_Click(object sender, RoutedEventArgs e)
        {
            timer_count = 0;
            // Prmpot MessageBox
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_LFD_C"), LocalizationXamlManager.GetString("MSGBOX_LFD_T"), MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }
            // Follows the same pattern as page load: the first recall goes out now and the timer
            // resends it. The panel stays on the loading view until loadCheckedfromData marks it
            // finished.
            setProgress(false, false);
            CVASData.mCVASData.sendCMD_recall3606Surveilance(AppID, DeviceID);
            LoadfromD_senderTimer.Start();
        }

        #endregion Button Click

        #region Progress Control
        /// <summary>
        /// isSaveMode picks the save or load text. isFinished true shows the done view and starts
        /// the 4 second hide timer, false shows the in-progress view, and null changes nothing. The
        /// work runs through BeginInvoke, so callers on other threads do not wait for it.
        /// </summary>
        public void setProgress(bool isSaveMode, bool? isFinished)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
            new ThreadStart(() =>
            {
                if (isFinished == true)
                {
                    progresses.Visibility = Visibility.Visible;
                    finished.Visibility = Visibility.Visible;
                    progressing.Visibility = Visibility.Collapsed;
                    WarningMSG.Text = (isSaveMode ? LocalizationXamlManager.GetString("Page_SE") : LocalizationXamlManager.GetString("Page_LE"));
                    progressTimer.Start();
                }
                else if (isFinished == false)
                {
                    progresses.Visibility = Visibility.Visible;
                    progressing.Visibility = Visibility.Visible;
                    finished.Visibility = Visibility.Collapsed;
                    WarningMSG.Text = isSaveMode ? LocalizationXamlManager.GetString("Page_save") : LocalizationXamlManager.GetString("Page_load");
                }
            }));
        }

        #endregion Progress Control

        #region Load function
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            RELoaded();
        }

        public void RELoaded()
        {
            timer_count = 0;
            // The x2 format gives lowercase hex of at least two digits: DeviceID 10 shows as 0a
            // and 300 as 12c.
            showName.Text = " Device Name :" + deviceName.Trim() + "        Device ID :" + DeviceID.ToString("x2");
            setProgress(false, false);
            CVASData.mCVASData.sendCMD_recall3606Surveilance(AppID, DeviceID);
            LoadfromD_senderTimer.Start();
        }

        /// <summary>
        /// Reads the buffers after a recall has filled them, and any nonzero byte counts as
        /// checked, so a 2 gives true. MIC, speaker and fault come from m_vas64RPM indexes 0, 1 and
        /// 3; the rest come from m_100BGM indexes 0 to 8.
        /// </summary>
        public void loadCheckedfromData()
        {
            VASRChecked.IsChecked = (isMIC = (CVASData.mCVASData.m_vas64RPM[0] > 0 ? true : false));
            CommunicationChecked.IsChecked = (isSpeaker = (CVASData.mCVASData.m_vas64RPM[1] > 0 ? true : false));
            FaultChecked.IsChecked = (isFaultEnable = (CVASData.mCVASData.m_vas64RPM[3] > 0 ? true : false));

            EmergencyEV.IsChecked = (isEmcEV = (CAVS100Data.mCAVS100Data.m_100BGM[0] > 0 ? true : false));
            GPI_1.IsChecked = (GPI1 = (CAVS100Data.mCAVS100Data.m_100BGM[1] > 0 ? true : false));
            GPI_2.IsChecked = (GPI2 = (CAVS100Data.mCAVS100Data.m_100BGM[2] > 0 ? true : false));
            GPI_3.IsChecked = (GPI3 = (CAVS100Data.mCAVS100Data.m_100BGM[3] > 0 ? true : false));
            GPI_4.IsChecked = (GPI4 = (CAVS100Data.mCAVS100Data.m_100BGM[4] > 0 ? true : false));
            GPI_5.IsChecked = (GPI5 = (CAVS100Data.mCAVS100Data.m_100BGM[5] > 0 ? true : false));
            GPI_6.IsChecked = (GPI6 = (CAVS100Data.mCAVS100Data.m_100BGM[6] > 0 ? true : false));

            ACPowerConnect.IsChecked = (isAC = (CAVS100Data.mCAVS100Data.m_100BGM[7] > 0 ? true : false));
            DCPowerConnect.IsChecked = (isDC = (CAVS100Data.mCAVS100Data.m_100BGM[8] > 0 ? true : false));
            // Marks loading finished, after which the panel hides in 4 seconds. The load resend
            // timer is not stopped here and keeps to its own count.
            setProgress(false, true);
        }
        #endregion Load function

        /// <summary>
        /// Only asks for confirmation. After either answer the method returns, and no setting
        /// changes here.
        /// </summary>
        private void setDefault_click(object sender, RoutedEventArgs e)
        {
            // Prmpot MessageBox
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_C"), LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_T"), MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }
        }
    }
}
