/*
 * Backs a WPF page that edits one PXE device's settings, kept in the shared
 * CVASData.mCVASData.miOPXECover object. It moves those settings between the page, the device and
 * binary files. The Save, Load and Default handlers copy control values into the cover and send
 * them, ask the device for its data, or ask for factory defaults. The file handlers serialize or
 * deserialize the cover, and loadFromData copies the cover back into the controls. Each device
 * command is sent once, then repeated by a 3-second DispatcherTimer, and all three repeat timers
 * share timercount. Controls are paired with data slots by the number after the underscore in
 * their XAML names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Win32;
using VAS3000.Language;
using VAS3000.Adapter;
using CSFileIO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using VAS3000.Controls;
using CommLibrary;
using VAS3000.MyPages.FactoryPages;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using System.Threading;
using MahApps.Metro.Controls;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// PXEConfigPage.xaml 的互動邏輯
    /// </summary>
    public partial class PXEConfigPage : Page
    {
        public int AppID;                       // APP ID
        /// <summary>
        /// Target of every device command; reload sends nothing while it is 0. The title shows it
        /// as two lowercase hex digits, so 26 appears as 1a.
        /// </summary>
        public int DeviceID;                   //Device ID
        /// <summary>
        /// Labels Zone 0 to Zone 255 for the zone combo box, whose selected index is stored as
        /// zoneMapIndex.
        /// </summary>
        string[] ZoneSelect;
        /// <summary>
        /// Filled by InitData with 50 repeats of the pattern 0..5.
        /// </summary>
        byte[] ZoneIndex;
        private SubZoneSettingWindow subZonWin = null;
        public byte EOL_BT = 24;
        /// <summary>
        /// Holds the AudioInputCheck_N checkboxes found in InitData; each maps to a
        /// BGMBusSaveEnable slot.
        /// </summary>
        List<CheckBox> AudioInputCheckBoxControlList = new List<CheckBox>();
        /// <summary>
        /// Holds the AudioInput_N port controls; their names and priority selections fill
        /// ControlInputDatas.
        /// </summary>
        List<PortControl> AudioInputControlList = new List<PortControl>();
        List<int> list = new List<int>();
        /// <summary>
        /// Holds the NetAudio_N port controls, which map to ControlOutputDatas by name only.
        /// </summary>
        List<PortControl> AudioOutputControlList = new List<PortControl>();
        /// <summary>
        /// Fires once, two seconds after a finished message, to hide the progress overlay.
        /// </summary>
        DispatcherTimer progressTimer = new DispatcherTimer();
        List<string> SystemPriorityList = new List<string>();
        /// <summary>
        /// Resends the PXE data every 3 seconds after a save, until timercount passes 5.
        /// </summary>
        public DispatcherTimer SavetoD_senderTimer = new DispatcherTimer();
        public DispatcherTimer LoadfromD_senderTimer = new DispatcherTimer();
        public DispatcherTimer Default_senderTimer = new DispatcherTimer();
        /// <summary>
        /// Set by getBytesFromControl when a port name is blank. SaveBtn_Click clears it before
        /// gathering and aborts the save if it is set afterward.
        /// </summary>
        bool isNeedStop = false;
        /// <summary>
        /// Tick counter shared by all three resend timers. Each timer stops on the tick that raises
        /// the counter above 5. Starting from 0 that is the sixth tick, about 18 seconds after the
        /// start.
        /// </summary>
        int timercount = 0;
        public PXEConfigPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because InitData looks up named XAML controls with
            // FindName and fills their item sources.
            InitData();

            initalUpdateZoneData();
        }

        /// <summary>
        /// Load Page
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every load of the page, so returning to it asks the device for fresh data.
            reload();
        }

        /// <summary>
        /// Does nothing while DeviceID is 0. Otherwise, on a worker task, it shows the loading
        /// overlay, sends the recall command and starts the load resend timer; setProgress queues
        /// its UI work on the dispatcher.
        /// </summary>
        public void reload()
        {
            if (DeviceID != 0)
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    setProgress(false, false);
                    CVASData.mCVASData.sendCMD_recallAD40(AppID, DeviceID);
                    LoadfromD_senderTimer.Start();
                });
            }
        }

        /// <summary>
        /// isSaveMode picks the save or load wording. isFinished true shows the finished state and
        /// starts the two-second hide timer, false shows the in-progress state, and null only
        /// refreshes the device name and title.
        /// </summary>
        public void setProgress(bool isSaveMode, bool? isFinished)
        {
            // Queued at Send priority so callers on worker threads, such as reload, can use this
            // method.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new ThreadStart(() => {

                DeviceName.Text = UtilCover.bytesToString(CVASData.mCVASData.miOPXECover.m_DeviceName, 32).Trim();
                Title.Text = " Device Name :" + DeviceName.Text + "  Device ID :" + DeviceID.ToString("x2");

                if (isFinished == true)
                {
                    Debug.WriteLine("Finish WarningMSG");
                    progresses.Visibility = Visibility.Visible;
                    finished.Visibility = Visibility.Visible;
                    progressing.Visibility = Visibility.Collapsed;
                    WarningMSG.Text = isSaveMode ? LocalizationXamlManager.GetString("Page_SE") : LocalizationXamlManager.GetString("Page_LE");
                    progressTimer.Start();
                }
                else if (isFinished == false)
                {
                    Debug.WriteLine("Show WarningMSG");
                    progresses.Visibility = Visibility.Visible;
                    progressing.Visibility = Visibility.Visible;
                    finished.Visibility = Visibility.Collapsed;
                    WarningMSG.Text = isSaveMode ? LocalizationXamlManager.GetString("Page_save") : LocalizationXamlManager.GetString("Page_load");
                }
                refreshZones();
            }));
        }

        /// <summary>
        /// Derives a six-zone range from DeviceID divided by 256. For DeviceID 512, fristindex is
        /// 2, firstzone is 2 + 5*1 = 7 and lastzone is 12, giving Zone 7-12.
        /// </summary>
        public void refreshZones()
        {
            int fristindex = DeviceID / 256;
            int firstzone = (fristindex + (5 * (fristindex - 1)));
            int lastzone = firstzone + 5;
            string Zones = String.Format("Zone {0}-{1}", firstzone, lastzone);
        }


        /// <summary>
        /// initial data
        /// </summary>
        private void InitData()
        {
            // Sized as 50 groups of six zones, 50*6 = 300.
            ZoneIndex = new byte[300];
            ZoneSelect = new string[256];

            // Update ZoneIndex
            int i = 0;
            for (int index = 0; index < 50; index++)
            {
                for (int subindex = 0; subindex < 6; subindex++)
                {
                    // i runs from 0 to 299, giving 0,1,2,3,4,5 at positions 0-5, again at 6-11,
                    // and so on.
                    ZoneIndex[i++] = (byte)(subindex);
                }
            }

            // Update ZoneSelect
            for (int index = 0; index < 256; index++)
            {
                // Labels start at Zone 0, so each list index equals the zone number stored in
                // zoneMapIndex.
                string zoneText = string.Format("Zone {0}", (index));
                this.ZoneSelect[index] = zoneText;
            }

            #region Init progress timer
            if (progressTimer == null)
                progressTimer = new DispatcherTimer();
            progressTimer.Interval = new TimeSpan(0, 0, 2);
            // Handlers are attached here once, and InitData runs only from the constructor, so
            // each timer has a single Tick handler.
            progressTimer.Tick += new EventHandler(progressTimer_Tick);
            #endregion

            if (SavetoD_senderTimer == null)
                SavetoD_senderTimer = new DispatcherTimer();
            SavetoD_senderTimer.Interval = new TimeSpan(0, 0, 3);
            SavetoD_senderTimer.Tick += new EventHandler(Save_Tick);

            if (LoadfromD_senderTimer == null)
                LoadfromD_senderTimer = new DispatcherTimer();
            LoadfromD_senderTimer.Interval = new TimeSpan(0, 0, 3);
            LoadfromD_senderTimer.Tick += new EventHandler(Load_Tick);

            if (Default_senderTimer == null)
                Default_senderTimer = new DispatcherTimer();
            Default_senderTimer.Interval = new TimeSpan(0, 0, 3);
            Default_senderTimer.Tick += new EventHandler(Default_Tick);

            #region Init Combobox items

            // Looks up AudioInput_0 and AudioInput_1. A name missing from the XAML is skipped, so
            // the lists hold only controls that exist.
            for (int index = 0; index < 2; index++)
            {
                string controlname = "AudioInput_" + index;
                PortControl pc = (PortControl)this.FindName(controlname);
                if (pc != null)
                {
                    // Each control gets its own copy of PriorityArray; the selected index is
                    // stored as the port's Priority byte.
                    pc.ComboBox1List = new List<string>(VAS3000.Adapter.CDefine.PriorityArray);
                    pc.ComboBox1SelectedIndex = 0;
                    AudioInputControlList.Add(pc);
                }
            }

            for (int index = 0; index < 2; index++)
            {
                string controlname = "AudioInputCheck_" + index;
                CheckBox checkbox = (CheckBox)this.FindName(controlname);
                if (checkbox != null)
                {
                    AudioInputCheckBoxControlList.Add(checkbox);
                }
            }
            for (int index = 0; index < 2; index++)
            {
                string controlname = "NetAudio_" + index;
                PortControl pc = (PortControl)this.FindName(controlname);
                if (pc != null)
                {
                    AudioOutputControlList.Add(pc);
                }
            }

            Debug.WriteLine("-------------------------------------------------------------------------------------------" + ZoneIndex);
            IPProces.printAryByte("write passwords is return   ---- ", ZoneIndex);

            tbZone_AH.ItemsSource = ZoneSelect;
            tbZone_AH.SelectedIndex = 0;

            StandBy.ItemsSource = new List<string>(VAS3000.Adapter.CDefine.StandByArray);
            StandBy.SelectedIndex = 0;

            PowerOnMode.ItemsSource = new List<string>(VAS3000.Adapter.CDefine.SystemPowerArray);
            PowerOnMode.SelectedIndex = 0;

            // Shows 1 to 128, but SystemPriority stores the zero-based index, so a shown 1 is
            // saved as 0 and 128 as 127.
            for (int index = 0; index < 128; index++)
            {
                SystemPriorityList.Add((index + 1).ToString());
            }
            SystemPriority.ItemsSource = SystemPriorityList;
            SystemPriority.SelectedIndex = 0;

            #endregion
        }

        #region 設計界面之timer事件
        /// <summary>
        /// Repeats the default command every 3 seconds; setDefault_click resets timercount first.
        /// </summary>
        private void Default_Tick(object sender, EventArgs e)
        {
            CVASData.mCVASData.sendCMD_DefaultSetAD40(AppID, DeviceID);
            timercount++;
            if (timercount > 5)
                Default_senderTimer.Stop();

        }

        /// <summary>
        /// Repeats the recall command until the sixth tick after timercount was last reset.
        /// </summary>
        private void Load_Tick(object sender, EventArgs e)
        {

            CVASData.mCVASData.sendCMD_recallAD40(AppID, DeviceID);
            timercount++;
            if (timercount > 5)
                LoadfromD_senderTimer.Stop();

        }
        /// <summary>
        /// Resends the data already in the cover; controls are not read again, so edits made during
        /// the retries are not sent.
        /// </summary>
        private void Save_Tick(object sender, EventArgs e)
        {
            CVASData.mCVASData.send_PXE_Data(AppID, DeviceID, 0);
            timercount++;
            if (timercount > 5)
                SavetoD_senderTimer.Stop();
        }
        #endregion


        /// <summary>
        /// initalUpdateZoneData
        /// </summary>
        public void initalUpdateZoneData()
        {
            // Builds Zone Select 1 to 24 followed by No Zone select, 25 entries in all.
            List<string> updateList = new List<string>();
            for (int i = 1; i < 25; i++)
                updateList.Add(string.Format("Zone Select {0}", i));
            updateList.Add("No Zone select");
        }

        /// <summary>
        /// Stops itself after one tick, so the next finished message starts a fresh two-second
        /// wait.
        /// </summary>
        private void progressTimer_Tick(object sender, EventArgs e)
        {
            hideProgress();
            progressTimer.Stop();
        }

        /// <summary>
        /// hide progress
        /// </summary>
        private void hideProgress()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    // Hidden, unlike Collapsed, keeps the overlay's layout space.
                    progresses.Visibility = Visibility.Hidden;
                }));
        }

        private void getAudioInputCheckBoxControlData(int index, CheckBox checkBox)
        {
            // Stores 1 for checked and 0 for unchecked or indeterminate. The checkbox number is
            // translated through IODSS202.BGMBusSaveEnableIndex.
            CVASData.mCVASData.miOPXECover.BGMBusSaveEnable[IODSS202.BGMBusSaveEnableIndex[index]] = (byte)(checkBox.IsChecked == true ? 1 : 0);
        }

        /// <summary>
        /// Trims the port name and pads it with nulls to 16 characters. With single-byte
        /// characters, Mic becomes 3 bytes plus 13 zero bytes. A longer name is not cut. A blank
        /// name sets isNeedStop but still returns 16 zero bytes.
        /// </summary>
        public byte[] getBytesFromControl(PortControl pctl)
        {
            string s = pctl.portname.Trim();   // see port name
            if (s.Length < 1)
                isNeedStop = true;
            return System.Text.Encoding.Default.GetBytes(s.PadRight(16, '\0'));
        }

        private void getAudioInputControlData(int index, PortControl portControl)
        {
            Debug.WriteLine(portControl.portname);
            CVASData.mCVASData.miOPXECover.ControlInputDatas[index].Name = getBytesFromControl(portControl);
            // The combo box index is stored as the priority byte.
            CVASData.mCVASData.miOPXECover.ControlInputDatas[index].Priority = (byte)portControl.ComboBox1SelectedIndex;
        }

        private void getNetAudioData(int index, PortControl portControl)
        {
            CVASData.mCVASData.miOPXECover.ControlOutputDatas[index].Name = getBytesFromControl(portControl);
        }

        private void setAudioInputControl_fromData(int index, PortControl portControl)
        {
            // Mirror of getAudioInputControlData: name and priority flow from the cover back into
            // the control.
            portControl.portname = CVASData.mCVASData.miOPXECover.ControlInputDatas[index].getStrName();
            portControl.ComboBox1SelectedIndex = CVASData.mCVASData.miOPXECover.ControlInputDatas[index].Priority;
        }

        private void setAudioInputCheckBoxData(int index, CheckBox checkBox)
        {
            // Checked only when the stored byte is exactly 1.
            checkBox.IsChecked = CVASData.mCVASData.miOPXECover.BGMBusSaveEnable[IOVAS3606.BGMBusSaveEnableIndex[index]] == 1;
        }
        private void setNetAudioData(int index, PortControl portControl)
        {
            portControl.portname = CVASData.mCVASData.miOPXECover.ControlOutputDatas[index].getStrName();
        }

        /// <summary>
        /// Refreshes the controls and then shows the load-finished message. It touches WPF controls
        /// directly, so it must run on the UI thread.
        /// </summary>
        public void updateFromData()
        {
            loadFromData();
            setProgress(false, true);
        }

        /// <summary>
        /// Copies the whole cover into the page: port names and priorities, bus checkboxes, output
        /// names, device name and title, and the combo and Dante settings.
        /// </summary>
        private void loadFromData()
        {
            Debug.WriteLine("load From Data");

            foreach (PortControl pc in AudioInputControlList)
            {
                string s = pc.Name;
                // Control names must have the form Prefix_N, so AudioInput_1 splits to index 1. A
                // name without an underscore would make [1] throw.
                int index = int.Parse(s.Split('_')[1]);
                setAudioInputControl_fromData(index, pc);
            }
            foreach (CheckBox cb in AudioInputCheckBoxControlList)
            {
                string s = cb.Name;
                int index = int.Parse(s.Split('_')[1]);
                setAudioInputCheckBoxData(index, cb);
            }
            foreach (PortControl pc in AudioOutputControlList)
            {
                string s = pc.Name;
                int index = int.Parse(s.Split('_')[1]);
                setNetAudioData(index, pc);
            }
            DeviceName.Text = UtilCover.bytesToString(CVASData.mCVASData.miOPXECover.m_DeviceName, 16).Trim();
            Title.Text = " Device Name :" + DeviceName.Text + "  Device ID :" + DeviceID.ToString("x2");

            #region Load other data
            // Combo indexes are taken straight from cover bytes, the reverse of the byte casts in
            // SaveBtn_Click.
            tbZone_AH.SelectedIndex = CVASData.mCVASData.miOPXECover.zoneMapIndex;
            PowerOnMode.SelectedIndex = CVASData.mCVASData.miOPXECover.SystemPowerOnMode;
            SystemPriority.SelectedIndex = CVASData.mCVASData.miOPXECover.SystemPriority;
            StandBy.SelectedIndex = CVASData.mCVASData.miOPXECover.SystemWorkingMode;
            // Only the value 1 counts as Dante control on.
            DanteControl_AH.IsChecked = CVASData.mCVASData.miOPXECover.IsDanteControl == 1;
            #endregion
        }

        /// <summary>
        /// Event: Port Name PreviewTextInput
        /// </summary>
        private void PortName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CDefine cd = new CDefine();
            // Text that CDefine.InputCheck rejects is blocked by marking the event handled, so it
            // never reaches the box.
            if (cd.InputCheck(e.Text))
            {
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Event: Port Name GotFocus
        /// </summary>
        private void PortName_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clears existing text that fails InputCheck and warns the user; LostFocus does the
            // same check but clears silently.
            TextBox sour = (TextBox)sender;
            CDefine cd = new CDefine();

            string text = sour.Text;

            if (cd.InputCheck(text))
            {
            }
            else
            {
                sour.Text = "";
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_IVC"));
            }
        }

        /// <summary>
        /// Event: Port Name LostFocus
        /// </summary>
        private void PortName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox sour = (TextBox)sender;
            CDefine cd = new CDefine();

            string text = sour.Text;

            if (cd.InputCheck(text))
            {
            }
            else
            {
                sour.Text = "";
            }
        }

        /// <summary>
        /// setDefault
        /// </summary>
        private void setDefault_click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_C"), LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_T"), MessageBoxButton.YesNo) == MessageBoxResult.No)
                return;

            // Reset first, so the default resend timer gets its full six ticks even if another
            // operation left the counter raised.
            timercount = 0;
            setProgress(false, false);
            CVASData.mCVASData.sendCMD_DefaultSetAD40(this.AppID, this.DeviceID);
            Default_senderTimer.Start();
        }
        /// <summary>
        /// Save to File
        /// </summary>
        private void SaveToFile(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            sfd.Filter = IOPXE.fileFilter;
            sfd.DefaultExt = IOPXE.fileExeName;
            sfd.RestoreDirectory = true;

            // Show save file dialog box
            Nullable<bool> result = sfd.ShowDialog();
            if (result == true)
            {
                // Save name
                string filename = sfd.FileName;
                CVASData.mCVASData.putDevNameToAD40Cover();
                
                // Saves the cover as it stands. Only SaveBtn_Click reads the controls, so edits
                // not yet saved to the device are not in the file.
                FileIOUtility.WriteToBinaryFile<IOPXE>(filename, CVASData.mCVASData.miOPXECover, false);

                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_STS"));

            }
        }
        /// <summary>
        /// Returns null for a missing file or a null path, and for any exception while opening or
        /// deserializing. This includes content that is not an IOPXE, because the cast throws
        /// inside the try. FileShare.None makes a file held open elsewhere fail, which also gives
        /// null.
        /// </summary>
        public IOPXE ReadFromBinary(string filePath = null)
        {
            if (File.Exists(filePath))
            {
                try
                {
                    IFormatter formatter = new BinaryFormatter();
                    // ConfigFileBinder is set as the binder before any data is read.
                    formatter.Binder = new ConfigFileBinder();
                    using (Stream stream = new FileStream(filePath, FileMode.Open,
                    FileAccess.Read, FileShare.None))
                    {
                        return (IOPXE)formatter.Deserialize(stream);
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                
                return null;
            }
        }

        /// <summary>
        /// Load from Device
        /// </summary>
        private void LoadBtn_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_LFD_C"), LocalizationXamlManager.GetString("MSGBOX_LFD_T"), MessageBoxButton.YesNo) == MessageBoxResult.No)
                return;
            // Reset so the load resend timer runs its full count.
            timercount = 0;
            setProgress(false, false);
            CVASData.mCVASData.sendCMD_recallAD40(AppID, DeviceID);
            LoadfromD_senderTimer.Start();

        }
        /// <summary>
        /// Load From File
        /// </summary>
        private void LoadFromFile(object sender, RoutedEventArgs e)
        {
            OpenFileDialog opfd = new OpenFileDialog();
            opfd.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            opfd.Filter = VAS3000.Adapter.IOPXE.fileFilter;
            opfd.DefaultExt = VAS3000.Adapter.IOPXE.fileExeName;
            opfd.RestoreDirectory = true;

            // Show open file dialog box
            Nullable<bool> result = opfd.ShowDialog();
            if (result == true)
            {
                // Open document 
                string filename = opfd.FileName;

                // A null result ends quietly, with no message and the cover unchanged.
                IOPXE cover = ReadFromBinary(filename);
                if (cover == null)
                    return;
                // File contents replace the shared cover; then the page and the device are updated
                // from it. This path sends once and starts no resend timer.
                CVASData.mCVASData.miOPXECover.copy(cover);
                CVASData.mCVASData.getDevNameFromPXECover();
                loadFromData();
                setProgress(true, false);
                CVASData.mCVASData.send_PXE_Data(this.AppID, this.DeviceID, 0);

            }
        }

        /// <summary>
        /// Save to Device
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            string deviceName = DeviceName.Text.ToString();

            // Allows only letters, digits, hyphen and whitespace. An empty name passes here and is
            // caught by the length check below.
            if (!Regex.IsMatch(deviceName, "^[a-zA-Z\\d-\\s]*$"))
            {
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_CCA"));
                return;
            }

            // Length checks use the trimmed name, so "  AB  " passes with length 2, and all-blank
            // text is rejected.
            if (DeviceName.Text.ToString().Trim().Length > 16)
            {
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_DNL"));
                return;
            }
            if (DeviceName.Text.ToString().Trim().Length < 1)
            {
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_EDN"));
                return;
            }

            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_STD_C"), LocalizationXamlManager.GetString("MSGBOX_STD_T"), MessageBoxButton.YesNo) == MessageBoxResult.No)
                return;

            // Both are reset before gathering, so a blank name from an earlier attempt cannot
            // block this save.
            isNeedStop = false;
            timercount = 0;

            /* Audio Port control */
            foreach (PortControl pc in AudioInputControlList)
            {
                string s = pc.Name;
                // Same Prefix_N naming rule as loadFromData.
                int index = int.Parse(s.Split('_')[1]);
                getAudioInputControlData(index, pc);
            }
            foreach (CheckBox cb in AudioInputCheckBoxControlList)
            {
                string s = cb.Name;
                int index = int.Parse(s.Split('_')[1]);
                getAudioInputCheckBoxControlData(index, cb);
            }
            foreach (PortControl pc in AudioOutputControlList)
            {
                string s = pc.Name;
                int index = int.Parse(s.Split('_')[1]);
                getNetAudioData(index, pc);
            }
            // Checked only after all ports are gathered, so every blank name has been seen. The
            // cover already holds the port values written so far when this returns.
            if (isNeedStop)
            {
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_EIN"));
                return;
            }

            /* set other data */
            CVASData.mCVASData.miOPXECover.setDevName(DeviceName.Text.Trim());
            // Combo indexes are stored as bytes without change; loadFromData reads them back as
            // the same indexes.
            CVASData.mCVASData.miOPXECover.SystemWorkingMode = (byte)StandBy.SelectedIndex;
            CVASData.mCVASData.miOPXECover.SystemPriority = (byte)SystemPriority.SelectedIndex;
            CVASData.mCVASData.miOPXECover.SystemPowerOnMode = (byte)PowerOnMode.SelectedIndex;
            CVASData.mCVASData.miOPXECover.zoneMapIndex = (byte)tbZone_AH.SelectedIndex;
            
            setProgress(true, false);
            // One send now; the save timer repeats it five more times, about every 3 seconds.
            CVASData.mCVASData.send_PXE_Data(AppID, DeviceID, 0);
            SavetoD_senderTimer.Start();

        }

        /// <summary>
        /// Handles both states, so the cover follows the checkbox whether it is being checked or
        /// cleared.
        /// </summary>
        private void DanteControl_AH_Checked(object sender, RoutedEventArgs e)
        {
            if (DanteControl_AH.IsChecked == true)
            {
                CVASData.mCVASData.miOPXECover.IsDanteControl = 1;
            }
            else
            {
                CVASData.mCVASData.miOPXECover.IsDanteControl = 0;
            }
        }
        /// <summary>
        /// Forwards to the DSP window only after DSPSet has created one.
        /// </summary>
        public void refreshDSPMeter()
        {
            if (this.dspwin != null)
            {
                this.dspwin.MeterChange();
            }
        }
        public PXEDSPWin dspwin;
        /// <summary>
        /// ShowDialog blocks until the DSP window closes; the app and device IDs must be set before
        /// it opens.
        /// </summary>
        private void DSPSet(object sender, RoutedEventArgs e)
        {
            dspwin = new PXEDSPWin();
            dspwin.appID = this.AppID;
            dspwin.devID = this.DeviceID;
            dspwin.ShowDialog();
        }

        /// <summary>
        /// Asks an open DSP window to redraw page 0 from its data.
        /// </summary>
        public void refreshDSPWinpage()
        {
            if (this.dspwin != null)
            {
                this.dspwin.updateDspPage(0);
            }
        }

        /// <summary>
        /// Passes the channel index on, so the DSP window reloads that channel's EQ controls from
        /// data.
        /// </summary>
        public void refreshDSPWin_EQFlatPart(int chindex)
        {
            if (this.dspwin != null)
            {
                this.dspwin.updateWholeEQControl_fromData(chindex);
            }
        }
    }
}
