/*
 * Edits one device's surveillance settings as a fixed 38-byte record, held in this page as boolean
 * flags and five six-entry byte arrays that mirror the checkboxes. Loading sends a recall command
 * for AppID/DeviceID and repeats it on a 5-second timer; loadCheckedfromData then unpacks the
 * shared surveilanceData buffer into the fields and refreshPage pushes them to the checkboxes.
 * Checkbox handlers write each change back into the fields. Saving packs the fields in the same
 * byte order, copies the record into m_Vas3606Cover and sends the save command, which its own
 * timer repeats. setProgress, hideProgress and progressTimer drive the progress overlay on the UI
 * thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using VAS3000.Adapter;
using VAS3000.Language;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// VASSurveillancePage.xaml 的交互逻辑
    /// </summary>
    public partial class VASSurveillancePage : Page
    {
        /// <summary>
        /// Repeats the save command every 5 seconds after SaveBtn_Click starts it;
        /// LoadfromD_senderTimer does the same for the recall command, and each stops only through
        /// its own count in the tick handler.
        /// </summary>
        public DispatcherTimer SavetoD_senderTimer = new DispatcherTimer();
        public DispatcherTimer LoadfromD_senderTimer = new DispatcherTimer();
        /// <summary>
        /// The load timer's count; the save timer counts in save_count. Each entry point resets its
        /// count to 0 before starting its timer.
        /// </summary>
        public int timer_count = 0;
        private int save_count = 0;
        /// <summary>
        /// In this mode the system-enable section is collapsed and DeviceName shows the localized
        /// "906EX" text, which is refreshed again on each language change.
        /// </summary>
        public bool IsExMode = false;
        /// <summary>
        /// AppID and DeviceID address every recall and save command this page sends, so they must
        /// be set before the page loads or a button is pressed.
        /// </summary>
        public  int AppID = 0;
        public int DeviceID = 0;
        public string deviceName = "";
        

        #region Layout
        private bool ACPowerConnect_Checked = false;
        private bool BatteryFault_Checked = false;
        private bool Communication_Checked = false;
        private bool DCPowerConnect_Checked = false;
        private bool  LoadFailure_Checked = false;
        private bool  SpeakertoEarth_Checked = false;
        private bool  SystemChecked_Checked = false;
        
        /// <summary>
        /// Each six-entry array holds one byte per numbered checkbox (suffix _1 to _6 maps to index
        /// 0 to 5), where 1 means checked and 0 unchecked.
        /// </summary>
        private byte[] emergencyData;
        private byte[] eolData;

        /// <summary>
        /// Last byte of the record (offset 37), bound to the cbxAmper checkbox.
        /// </summary>
        private bool subAmpFault = false;

        private ObservableCollection<string> IntervalArray;
        private byte[] normalData;
        private byte[] speakerData;
        private byte[] m_speakLineImpedance;
        private ObservableCollection<string> TimeArray;
        #endregion 
        /// <summary>
        /// InitData must follow InitializeComponent because it fills the ExternalTime and
        /// ExternalInterval controls that InitializeComponent creates.
        /// </summary>
        public VASSurveillancePage()
        {
            InitializeComponent();
            InitData();
           
            if (SavetoD_senderTimer == null) SavetoD_senderTimer = new DispatcherTimer();
            SavetoD_senderTimer.Interval = new TimeSpan(0, 0, 5);
            SavetoD_senderTimer.Tick += Save_Tick;

            if (LoadfromD_senderTimer == null) LoadfromD_senderTimer = new DispatcherTimer();
            LoadfromD_senderTimer.Interval = new TimeSpan(0, 0, 5);
            LoadfromD_senderTimer.Tick += Load_Tick;

            // The handler is attached to a static event, so it runs on every language change even
            // while another page is shown.
            LocalizationXamlManager.LanguageChangedEvent += LocalizationXamlManager_LanguageChangedEvent;

        }

        private void LocalizationXamlManager_LanguageChangedEvent(string lanugage)
        {
            if(IsExMode)
            {
                DeviceName.Text =  LocalizationXamlManager.GetString("906EX");
            }
        }

        private void Load_Tick(object sender, EventArgs e)
        {
            CVASData.mCVASData.sendCMD_recall3606Surveilance(AppID, DeviceID);
            // With timer_count starting at 0, ticks raise it to 6 and the seventh tick sends once
            // more and stops, so one load makes eight sends in all (one immediate plus seven
            // timed) over about 35 seconds.
            if (timer_count > 5) { LoadfromD_senderTimer.Stop(); }
            else timer_count += 1;
        }

        /// <summary>
        /// Same retry count as Load_Tick on its own count, but it resends the save command.
        /// </summary>
        private void Save_Tick(object sender, EventArgs e)
        {
             
            CVASData.mCVASData.sendCMD_LoadtoSurveilance(AppID, DeviceID);
            if (save_count > 5) { SavetoD_senderTimer.Stop(); }
            else save_count += 1;
        }

        /// <summary>
        /// Reads a record of at least 38 bytes in this order: offset 0 system check, 1-6 speaker,
        /// 7-12 EOL, 13 AC, 14 DC, 15 communication, 16 load failure, 17-22 normal, 23-28
        /// emergency, 29 speaker-to-earth, 30 battery fault, 31-36 impedance, 37 sub-amp fault.
        /// SaveBtn_Click writes the same order, so the two must change together.
        /// </summary>
        public void loadCheckedfromData()
        {
            byte[] data = CVASData.mCVASData.m_Vas3606Cover.surveilanceData;
            int i = 0;
            // Only a byte equal to 1 counts as set; 0, 2 or any other value reads as false.
            SystemChecked_Checked = (data[i++] == 1) ? true : false;
            // Array.Copy fills the arrays created in InitData in place, so their references stay
            // the same and the checkbox handlers keep writing into the arrays that refreshPage
            // reads.
            Array.Copy(data, i, speakerData, 0, 6); i += 6;
            Array.Copy(data, i, eolData, 0, 6); i += 6;
            ACPowerConnect_Checked = (data[i++] == 1) ? true : false;
            DCPowerConnect_Checked = (data[i++] == 1) ? true : false;
            Communication_Checked = (data[i++] == 1) ? true : false;
            LoadFailure_Checked = (data[i++] == 1) ? true : false;
            Array.Copy(data, i, normalData, 0, 6); i += 6;
            Array.Copy(data, i, emergencyData, 0, 6); i += 6;
            SpeakertoEarth_Checked = (data[i++] == 1) ? true : false;
            BatteryFault_Checked = (data[i++] == 1) ? true : false;
            Array.Copy(data, i, m_speakLineImpedance, 0, 6); i += 6;
            subAmpFault = (data[i++] == 1) ? true : false;
            // Shows the "load finished" banner, which progressTimer hides after 3 seconds.
            setProgress(false, true);
            refreshPage();
        }

        /// <summary>
        /// Shared handler for the single-flag checkboxes: the sender's Name selects the field, and
        /// a name not listed leaves every field unchanged.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            string name = checkbox.Name;
            bool isChecked = checkbox.IsChecked.Value;
            switch (name)
            {
                case "cbxAmper":
                    subAmpFault = isChecked;
                    break;
                case "SystemChecked":
                    SystemChecked_Checked = isChecked;
                    break;
                case "Communication":
                    Communication_Checked = isChecked;
                    break;
                case "LoadFailure":
                    LoadFailure_Checked = isChecked;
                    break;
                case "ACPowerConnect":
                    ACPowerConnect_Checked = isChecked;
                    break;
                case "DCPowerConnect":
                    DCPowerConnect_Checked = isChecked;
                    break;
                case "SpeakertoEarth":
                    SpeakertoEarth_Checked = isChecked;
                    break;
                case "BatteryFault":
                    BatteryFault_Checked = isChecked;
                    Debug.WriteLine("baterfault checkbox is click now");
                    break;

            }
        }

       

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing the first entry hides IntervalPart; any other entry shows it.
            if ((sender as ComboBox).SelectedIndex == 0) IntervalPart.Visibility = Visibility.Hidden;
            else IntervalPart.Visibility = Visibility.Visible;
        }


        private void comboBoxSelectChange(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            Debug.WriteLine(cb.Name + " - " + cb.SelectedValue);

        }

        
        /// <summary>
        /// The number after the underscore in the checkbox name is 1-based, e.g. "Emegency_3" sets
        /// emergencyData[2]; a suffix outside 1-6 would index past the six-entry array.
        /// </summary>
        private void Emegency_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            string name = checkbox.Name;//Emegency_1
            bool isChecked = checkbox.IsChecked.Value;
            int index = int.Parse(name.Split('_')[1]);
            emergencyData[index - 1] = (byte)((isChecked == true) ? 1 : 0);
        }

        private void Eol_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            string name = checkbox.Name;//EOL_1
            bool isChecked = checkbox.IsChecked.Value;
            int index = int.Parse(name.Split('_')[1]);
            eolData[index - 1] = (byte)((isChecked == true) ? 1 : 0);
        }


        /// <summary>
        /// Builds the combo box lists and allocates the five six-entry arrays that
        /// loadCheckedfromData and the checkbox handlers later share.
        /// </summary>
        private void InitData()
        {
            if (progressTimer == null) progressTimer = new DispatcherTimer();
            progressTimer.Interval = new TimeSpan(0, 0, 3);
            progressTimer.Tick += new EventHandler(progressTimer_Tick);

            TimeArray = new ObservableCollection<string>();
            // Index 0 is "Disable" and index n is hour n-1, e.g. index 9 is "8:00", giving 25
            // entries in all.
            TimeArray.Add("Disable");
            for (int i = 0; i < 24; i++)
            {
                TimeArray.Add(i + ":00");
            }
            ExternalTime.ItemsSource = TimeArray;
            ExternalTime.SelectedIndex = 0;

            speakerData = new byte[6];
            emergencyData = new byte[6];
            normalData = new byte[6];
            eolData = new byte[6];
            m_speakLineImpedance = new byte[6];
            Array.Clear(m_speakLineImpedance, 0, 6);
            IntervalArray = new ObservableCollection<string>();
            // Three interval choices; index 0 ("100sec") is the selection made here.
            IntervalArray.Add("100sec");
            IntervalArray.Add("4h");
            IntervalArray.Add("24h");
            ExternalInterval.ItemsSource = IntervalArray;
            ExternalInterval.SelectedIndex = 0;
          
        }

        private void LoadBtn_Click(object sender, RoutedEventArgs e)
        {
            // The count is reset before the confirmation prompt, so answering No also leaves it at
            // 0.
            timer_count = 0;
            if(MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_LFD_C"),LocalizationXamlManager.GetString("MSGBOX_LFD_T"), MessageBoxButton.YesNo) == MessageBoxResult.No)  return;

            // Shows the loading state; loadCheckedfromData later switches it to the finished
            // state.
            setProgress(false, false);
            CVASData.mCVASData.sendCMD_recall3606Surveilance(AppID, DeviceID);
            LoadfromD_senderTimer.Start();
        }

       

        private void Normal_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            string name = checkbox.Name;
            bool isChecked = checkbox.IsChecked.Value;
            int index = int.Parse(name.Split('_')[1]);
            normalData[index - 1] = (byte)((isChecked == true) ? 1 : 0);
        }


        /// <summary>
        /// Every load of the page starts a fresh read from the device through RELoaded.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            RELoaded();
        }


       
        public void RELoaded()
        {
            timer_count = 0;
            if (IsExMode)
            {
                SystemEnable.Visibility = Visibility.Collapsed;
                DeviceName.Text = LocalizationXamlManager.GetString("906EX");
            }
            else
            {
              
            }

            // Device ID is shown as two lowercase hex digits, e.g. DeviceID 10 gives "0a".
            Title.Text = " Device Name :" + deviceName.Trim() + "        Device ID :" + DeviceID.ToString("x2");
            Title_Name.Text = deviceName.Trim();
            Title_ID.Text = DeviceID.ToString("x2");
            Debug.WriteLine("-----device app id : {0}   device id : {1}", AppID.ToString("x2"), DeviceID.ToString("x2"));
            setProgress(false, false);
            // Sends once now and starts the retry timer, the same sequence LoadBtn_Click uses
            // after its confirmation.
            CVASData.mCVASData.sendCMD_recall3606Surveilance(AppID, DeviceID);
            LoadfromD_senderTimer.Start();
        }

        /// <summary>
        /// Copies every field onto its checkbox; the numbered groups are found by building names
        /// such as "EOL_1" to "EOL_6", and a name with no matching control is skipped.
        /// </summary>
        private void refreshPage()
        {
            SystemChecked.IsChecked = SystemChecked_Checked;
            LoadFailure.IsChecked = LoadFailure_Checked;
            cbxAmper.IsChecked = subAmpFault;
            for (int i = 0; i < 6; i++)
            {
                string controlName = "impedance_" + (i + 1);
                CheckBox cbx = this.FindName(controlName) as CheckBox;
                if (cbx != null)
                {
                    cbx.IsChecked = (m_speakLineImpedance[i] == 1) ? true : false;
                }
            }
            for (int i = 0; i < 6; i++)
            {
                string controlName = "EOL_" + (i + 1);
                CheckBox cbx = this.FindName(controlName) as CheckBox;
                if (cbx != null)
                {
                    cbx.IsChecked = (eolData[i] == 1) ? true : false;
                }
            }
            for (int i = 0; i < 6; i++)
            {
                string controlName = "Speaker_" + (i + 1);
                CheckBox cbx = this.FindName(controlName) as CheckBox;
                if (cbx != null)
                {
                    cbx.IsChecked = (speakerData[i] == 1) ? true : false;
                }
            }
            ACPowerConnect.IsChecked = ACPowerConnect_Checked;
            DCPowerConnect.IsChecked = DCPowerConnect_Checked;
            for (int i = 0; i < 6; i++)
            {
                string controlName = "Emegency_" + (i + 1);
                CheckBox cbx = this.FindName(controlName) as CheckBox;
                if (cbx != null)
                {
                    cbx.IsChecked = (emergencyData[i] == 1) ? true : false;
                }
            }
            for (int i = 0; i < 6; i++)
            {
                string controlName = "Normal_" + (i + 1);
                CheckBox cbx = this.FindName(controlName) as CheckBox;
                if (cbx != null)
                {
                    cbx.IsChecked = (normalData[i] == 1) ? true : false;
                }
            
            }
            SpeakertoEarth.IsChecked = SpeakertoEarth_Checked;
            BatteryFault.IsChecked = BatteryFault_Checked;
        }



        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            save_count = 0;
            // save_count is reset before the prompt, so a No answer still clears it.
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_STD_C"), LocalizationXamlManager.GetString("MSGBOX_STD_T"), MessageBoxButton.YesNo) == MessageBoxResult.No) return;

            // Packed in the same offset order that loadCheckedfromData reads; i ends at 38, so
            // every byte of retData is written.
            byte[] retData = new byte[38];
            int i = 0;
            retData[i++] = (byte)((SystemChecked_Checked == true) ? 1:0);
           //Speaker
            Array.Copy(speakerData, 0, retData, i, 6); i += 6;
            Array.Copy(eolData, 0, retData, i, 6); i += 6;
            retData[i++] = (byte)((ACPowerConnect_Checked == true) ? 1 : 0);
            retData[i++] = (byte)((DCPowerConnect_Checked == true) ? 1 : 0);
            retData[i++] = (byte)((Communication_Checked == true) ? 1 : 0);
            retData[i++] = (byte)((LoadFailure_Checked == true) ? 1 : 0);
            Array.Copy(normalData, 0, retData, i, 6); i += 6;
            Array.Copy(emergencyData, 0, retData, i, 6); i += 6;
            retData[i++] = (byte)((SpeakertoEarth_Checked == true) ? 1 : 0);
            retData[i++] = (byte)((BatteryFault_Checked == true) ? 1 : 0);
            Array.Copy(m_speakLineImpedance, 0, retData, i, 6); i += 6;
            retData[i++] = (byte)((subAmpFault == true) ? 1 : 0);
           
            // The record is stored in the shared cover object before the command is sent, so the
            // save command goes out with the new values.
            CVASData.mCVASData.m_Vas3606Cover.copySurveilanceData(retData);
            setProgress( true,false);
            // Sends once now; Save_Tick then repeats it up to seven more times.
            CVASData.mCVASData.sendCMD_LoadtoSurveilance(AppID,DeviceID);
            SavetoD_senderTimer.Start();
            
        }

        private void progressTimer_Tick(object sender, EventArgs e)
        {
            // Stopping here makes progressTimer one-shot: each finished banner is hidden once, 3
            // seconds after setProgress started the timer.
            hideProgress();
            progressTimer.Stop();
        }


        private void hideProgress()
        {
            // Queued through the Dispatcher, so this can be called from any thread; the overlay
            // changes when the UI thread reaches the queued work.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                progresses.Visibility = Visibility.Hidden;
            }));
        }
     

        /// <summary>
        /// Drives the 3-second auto-hide of the finished banner; InitData attaches
        /// progressTimer_Tick to it.
        /// </summary>
        private DispatcherTimer progressTimer = new DispatcherTimer();
        /// <summary>
        /// isSaveMode picks the save or load text. isFinished true shows the finished view and
        /// starts the hide timer, false shows the in-progress view, and null changes nothing.
        /// </summary>
        public void setProgress(bool isSaveMode, bool? isFinished)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                // In the finished view the overlay stays visible with the finished part shown and
                // the progressing part collapsed until progressTimer fires.
                if (isFinished == true)
                {
                    progresses.Visibility = Visibility.Visible;
                    finished.Visibility = System.Windows.Visibility.Visible;
                    progressing.Visibility = Visibility.Collapsed;
                    WarningMSG.Text = (isSaveMode)?LocalizationXamlManager.GetString("Page_SE"):LocalizationXamlManager.GetString("Page_LE");
                    progressTimer.Start();
                }
                else if (isFinished == false)
                {
                    progresses.Visibility = Visibility.Visible;
                    progressing.Visibility = Visibility.Visible;
                    finished.Visibility = System.Windows.Visibility.Collapsed;
                    // The in-progress view has no timer, so it stays visible until a later
                    // setProgress(…, true) call.
                    WarningMSG.Text = (isSaveMode) ? LocalizationXamlManager.GetString("Page_save") : LocalizationXamlManager.GetString("Page_load");
                }
            }));
        }

        /// <summary>
        /// "Speaker_1" to "Speaker_6" map to speakerData[0] to [5]; the value is stored as 1 or 0
        /// for SaveBtn_Click to pack at offsets 1-6.
        /// </summary>
        private void Speaker_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            string name = checkbox.Name;
            bool isChecked = checkbox.IsChecked.Value;
            int index = int.Parse(name.Split('_')[1]);
            speakerData[index - 1] = (byte)((isChecked == true) ? 1 : 0);
        }

        private void setDefault_click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_C"), LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_T"), MessageBoxButton.YesNo) == MessageBoxResult.No) return;
        
        }

        /// <summary>
        /// "impedance_1" to "impedance_6" map to m_speakLineImpedance[0] to [5], which
        /// SaveBtn_Click packs at offsets 31-36.
        /// </summary>
        private void impedance_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            string name = checkbox.Name;//impedance_1
            bool isChecked = checkbox.IsChecked.Value;
            int index = int.Parse(name.Split('_')[1]);
            m_speakLineImpedance[index - 1] = (byte)((isChecked == true) ? 1 : 0);
          

        }
    }
}
