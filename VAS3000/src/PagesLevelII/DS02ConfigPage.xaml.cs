/*
 * Edits one device's configuration, which is held in the shared object
 * CAHData.mCAHData.m_DSS202Cover, and moves values between that object, the page's controls, the
 * device and binary files. Loading sends a recall command, shows a progress panel and starts a
 * 3-second timer that resends the command; updateFromData later copies the object into the
 * controls and marks the load finished. Saving checks the device name, copies the controls into
 * the object, sends it and resends it on its own timer; the default button does the same with a
 * reset command. All three resend timers share one timercount, which each button resets before
 * starting its timer. Port controls are found by the names AudioInput_n and NetAudio_n, and the
 * number after '_' indexes the object's arrays.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using CommLibrary;
using CSFileIO;
using Microsoft.Win32;
using VAS3000.Adapter;
using VAS3000.Controls;
using VAS3000.Language;
using VAS3000.common;


namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// DS02ConfigPage.xaml 的互動邏輯
    /// </summary>
    public partial class DS02ConfigPage : Page
    {
        /// <summary>
        /// Check boxes whose name suffix after '_' indexes the BGM bus enable table; loadFromData
        /// and SaveBtn_Click walk this list in step with the port control lists.
        /// </summary>
        private List<CheckBox> AudioInputCheckBoxControlList = new List<CheckBox>();
        /// <summary>
        /// Filled in InitData with the AudioInput_n controls that FindName locates; each control's
        /// name suffix is its slot in AudioInputControlDatas_AH.
        /// </summary>
        private List<PortControl> AudioInputControlList = new List<PortControl>();

        /// <summary>
        /// Passed with DeviceID to every command this page sends.
        /// </summary>
        public int AppID;

        /// <summary>
        /// Zero makes reload send nothing; otherwise it is shown in the title as lowercase hex.
        /// </summary>
        public int DeviceID;

        public byte EOL_BT = 0x18;

        private List<int> list = new List<int>();

        private List<PortControl> NetAudioList = new List<PortControl>();

        /// <summary>
        /// Hides the progress panel 2 seconds after a finished message is shown.
        /// </summary>
        private DispatcherTimer progressTimer = new DispatcherTimer();

        /// <summary>
        /// 128 labels for tbZone_AH: entry i names zones 2i+1 and 2i+2.
        /// </summary>
        private string[] ZoneSelect;

        /// <summary>
        /// 300 bytes where entry k holds k % 6; SaveBtn_Click reads two entries per selected zone
        /// pair.
        /// </summary>
        private byte[] ZoneIndex;

        private List<string> SystemPriorityList = new List<string>();

        /// <summary>
        /// These three timers resend their command every 3 seconds until timercount passes 5.
        /// </summary>
        public DispatcherTimer SavetoD_senderTimer = new DispatcherTimer();

        public DispatcherTimer LoadfromD_senderTimer = new DispatcherTimer();

        public DispatcherTimer Default_senderTimer = new DispatcherTimer();

        /// <summary>
        /// Set by getBytesFromControl when a port name is blank; SaveBtn_Click clears it before
        /// copying and aborts the send if it is set afterwards.
        /// </summary>
        private bool isNeedStop = false;

        private SubZoneSettingWindow subZonWin;

        public DS02ConfigPage()
        {
            // Must run before InitData, which looks up named controls with FindName and fills the
            // combo boxes.
            InitializeComponent();
            InitData();
            initalUpdateZoneData();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            reload();
        }

        public void reload()
        {
            if (DeviceID != 0)
            {
                Task.Factory.StartNew(() =>
                {
                    // setProgress marshals its work to the UI thread itself, so it can be called
                    // from this worker task.
                    setProgress(false, false);
                    CAHData.mCAHData.sendCMD_recallAH1504(AppID, DeviceID);
                    LoadfromD_senderTimer.Start();
                });
            }
        }

        /// <summary>
        /// Shared by the three tick handlers. After a button sets it to 0, ticks 1 to 6 each send
        /// once, and the sixth leaves it at 6 &gt; 5 and stops the timer, so with the button's
        /// direct send the command goes out seven times over about 18 seconds.
        /// </summary>
        private int timercount = 0;

        //
        // Summary:
        //     set progressbar status
        public void setProgress(bool isSaveMode, bool? isFinished)
        {
            // Posted at Send priority so worker threads can call it. The title is refreshed on
            // every call; true shows the finished view and starts the 2-second hide timer, false
            // shows the in-progress view.
            Dispatcher.BeginInvoke(DispatcherPriority.Send, new ThreadStart(delegate
            {
                // The name is decoded from the first 32 bytes of m_DeviceName and trimmed.
                DeviceName.Text = UtilCover.bytesToString(CAHData.mCAHData.m_DSS202Cover.m_DeviceName,32).Trim();

                // "x2" pads to at least two lowercase hex digits: 0x1A gives "1a", 256 gives
                // "100".
                Title.Text = " Device Name :" + DeviceName.Text + "  Device ID :" + DeviceID.ToString("x2");


                // if setProgress(true,null) mean do nothing.
                if (isFinished == true)
                {
                    
                    Debug.WriteLine("Finish WarningMSG");
                    progresses.Visibility = Visibility.Visible;
                    finished.Visibility = Visibility.Visible;
                    progressing.Visibility = Visibility.Hidden;
                    // isSaveMode picks the save or load wording for both the finished and
                    // in-progress messages.
                    WarningMSG.Text = (isSaveMode) ? LocalizationXamlManager.GetString("Page_SE") : LocalizationXamlManager.GetString("Page_LE");
                    progressTimer.Start();
                }
                else if (isFinished == false)
                {
                    Debug.WriteLine("Show WarningMSG");
                    progresses.Visibility = Visibility.Visible;
                    progressing.Visibility = Visibility.Visible;
                    finished.Visibility = Visibility.Hidden;
                    WarningMSG.Text = (isSaveMode) ? LocalizationXamlManager.GetString("Page_save") : LocalizationXamlManager.GetString("Page_load");
                }
                refreshZones();
            }));
        }

        public void refreshZones()
        {
            int deviceNum = DeviceID / 256;
            int startZoneNum = deviceNum + 5 * (deviceNum - 1);
            int endZoneNum = startZoneNum + 5;
            string text = string.Format("Zone {0}-{1}", startZoneNum, endZoneNum);
        }

        private void InitData()
        {
            // Fills 50 blocks of 0..5, so for example entry 13 holds 1 and entry 299 holds 5.
            ZoneIndex = new byte[300];
            ZoneSelect = new string[128];
            int index = 0;
            for (int i = 0; i < 50; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    ZoneIndex[index++] = (byte)j;
                }
            }
            // i = 0 gives "Zone 1-2" and i = 127 gives "Zone 255-256"; the combo index is what
            // gets saved.
            for (int i = 0; i < 128; i++)
            {
                string text = string.Format("Zone {0}-{1}", i * 2 + 1, i * 2 + 2);
                ZoneSelect[i] = text;
            }

            if (progressTimer == null)
                progressTimer = new DispatcherTimer();
            // Tick handlers are attached here once per page instance; the timers are started later
            // by the load, save and default paths.
            progressTimer.Interval = new TimeSpan(0, 0, 2);
            progressTimer.Tick += progressTimer_Tick;


            if (SavetoD_senderTimer == null)
                SavetoD_senderTimer = new DispatcherTimer();

            SavetoD_senderTimer.Interval = new TimeSpan(0, 0, 3);
            SavetoD_senderTimer.Tick += Save_Tick;


            if (LoadfromD_senderTimer == null)
                LoadfromD_senderTimer = new DispatcherTimer();

            LoadfromD_senderTimer.Interval = new TimeSpan(0, 0, 3);
            LoadfromD_senderTimer.Tick += Load_Tick;


            if (Default_senderTimer == null)
                Default_senderTimer = new DispatcherTimer();

            Default_senderTimer.Interval = new TimeSpan(0, 0, 3);
            Default_senderTimer.Tick += Default_Tick;


            // Two controls, AudioInput_0 and AudioInput_1, are looked up; names not found in the
            // XAML are skipped. Each gets a copy of the priority list, and its selected index is
            // later stored as the priority byte.
            for (int i = 0; i < 0x002;i++ ){
                string name = "AudioInput_" + i;
                PortControl ctl;
                ctl= (PortControl)FindName(name);
                if(ctl!=null){
                    ctl.ComboBox1List = new List<string>(CDefine.PriorityArray);
                    ctl.ComboBox1SelectedIndex = 0;
                    AudioInputControlList.Add(ctl);
                }


            }

            // Net audio controls carry only a name, so no combo list is set for them.
            for (int i = 0; i < 0x002; i++)
            {
                string name = "NetAudio_" + i;
                PortControl ctl;
                ctl = (PortControl)FindName(name);
                if (ctl != null)
                {
                    NetAudioList.Add(ctl);
                }
            }
            Debug.WriteLine("-------------------------------------------------------------------------------------------" + ZoneIndex);
            IPProces.printAryByte("write passwords is return   ---- ", ZoneIndex);
            tbZone_AH.ItemsSource = ZoneSelect;
            tbZone_AH.SelectedIndex = 0;

            // Each combo's selected index, not its text, is written into the device object on
            // save.
            StandBy.ItemsSource = new List<string>(CDefine.StandByArray);
            StandBy.SelectedIndex = 0;

            PowerOnMode.ItemsSource = new List<string>(CDefine.SystemPowerArray);
            PowerOnMode.SelectedIndex = 0;

            // Entries read "1" to "128", but the index is saved, so "1" is stored as 0.
            for (int i=0;i<128;i++){
                SystemPriorityList.Add((i+1).ToString());
            }
            SystemPriority.ItemsSource = SystemPriorityList;
            SystemPriority.SelectedIndex = 0;
        }

        /// <summary>
        /// Resends the reset command until timercount passes 5.
        /// </summary>
        private void Default_Tick(object sender, EventArgs e)
        {
            CAHData.mCAHData.sendCMD_DefaultSet1504_series(AppID, DeviceID);
            timercount++;
            if (timercount > 5)
                Default_senderTimer.Stop();
        }

        /// <summary>
        /// Resends the recall command until timercount passes 5.
        /// </summary>
        private void Load_Tick(object sender, EventArgs e)
        {
            CAHData.mCAHData.sendCMD_recallAH1504(AppID, DeviceID);
            timercount++;
            if (timercount > 5)
                LoadfromD_senderTimer.Stop();
        }

        /// <summary>
        /// Resends the device object until timercount passes 5.
        /// </summary>
        private void Save_Tick(object sender, EventArgs e)
        {
            CAHData.mCAHData.send_DSS_202_Data(AppID, DeviceID, 0);
            timercount++;
            if (timercount > 5)
                SavetoD_senderTimer.Stop();
        }

        public void initalUpdateZoneData()
        {
            List<string> list = new List<string>();
            for (int i = 1; i < 25; i++)
                list.Add(string.Format("Zone Select {0}", i));
            list.Add("No Zone select");
        }

        private void progressTimer_Tick(object sender, EventArgs e)
        {
            // Stopping after the hide makes each finished message hide exactly once.
            hideProgress();
            progressTimer.Stop();
        }

        private void hideProgress()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                progresses.Visibility = Visibility.Hidden;
            }));
        }


        private void getAudioInputCheckBoxControlData(int index, CheckBox checkBox)
        {
            // The control index is mapped through IODSS202.BGMBusSaveEnableIndex to a byte
            // position in the array returned by BGMBusSaveEnable, and 1 or 0 is written there.
            byte[] bgmBusEnable = CAHData.mCAHData.m_DSS202Cover.BGMBusSaveEnable;
            int enableIndex= IODSS202.BGMBusSaveEnableIndex[index];
            bgmBusEnable[enableIndex] = (checkBox.IsChecked == true) ? (byte)1 : (byte)0;
        }

        public byte[] getBytesFromControl(PortControl pctl)
        {
            // A blank or all-space name sets isNeedStop but is still encoded. The trimmed name is
            // padded with NULs to 16 characters and encoded with the system default code page:
            // "Mic" becomes "Mic" plus 13 NULs. Longer names are not cut.
            string name=pctl.portname.Trim();
            if (name.Length<1)
                isNeedStop = true;
            return Encoding.Default.GetBytes(name.PadRight(16, '\0'));
        }

        private void getAudioInputControlData(int index, PortControl portControl)
        {

            Debug.WriteLine(portControl.portname);
            // The priority byte is the combo's selected index into CDefine.PriorityArray.
            CAHData.mCAHData.m_DSS202Cover.AudioInputControlDatas_AH[index].Name = getBytesFromControl(portControl);
            CAHData.mCAHData.m_DSS202Cover.AudioInputControlDatas_AH[index].Priority =(byte)portControl.ComboBox1SelectedIndex;
        }
        private void getNetAudioData(int index, PortControl portControl)
        {
            CAHData.mCAHData.m_DSS202Cover.NetAudioDatas_AH[index].Name = getBytesFromControl(portControl);

        }

        private void setAudioInputControl_fromData(int index, PortControl portControl)
        {
            // The reverse of getAudioInputControlData: the stored name and priority index are put
            // back into the control.
            portControl.portname = CAHData.mCAHData.m_DSS202Cover.AudioInputControlDatas_AH[index].getStrName();
            portControl.ComboBox1SelectedIndex = CAHData.mCAHData.m_DSS202Cover.AudioInputControlDatas_AH[index].Priority;
        }
        private void setAudioInputCheckBoxData(int index, CheckBox checkBox)
        {

            // Here the byte position comes from IOVAS3606.BGMBusSaveEnableIndex; the box is
            // checked only when the stored byte equals 1.
            checkBox.IsChecked = (CAHData.mCAHData.m_DSS202Cover.BGMBusSaveEnable[IOVAS3606.BGMBusSaveEnableIndex[index]] == 1);
        }
        private void setNetAudioData(int index, PortControl portControl)
        {
            portControl.portname = CAHData.mCAHData.m_DSS202Cover.NetAudioDatas_AH[index].getStrName();

        }


        public void updateFromData()
        {
            // Controls are refreshed first, then the load is shown as finished, which starts the
            // 2-second hide.
            loadFromData();

            setProgress(false, true);
        }

        private void loadFromData()
        {
            Debug.WriteLine("load From Data");

            foreach (PortControl ctl in AudioInputControlList)
            {
                string name = ctl.Name;
                string[] parts = name.Split('_');
                // The index is the text after '_': "AudioInput_1" gives 1. A name without a
                // numeric suffix makes int.Parse or the array access throw.
                int index = int.Parse(parts[1]);
                setAudioInputControl_fromData(index, ctl);
            }

            foreach (CheckBox ctl in AudioInputCheckBoxControlList)
            {
                string name = ctl.Name;
                string[] parts = name.Split('_');
                int index = int.Parse(parts[1]);
                setAudioInputCheckBoxData(index, ctl);
            }

            foreach (PortControl ctl in NetAudioList)
            {
                string name = ctl.Name;
                string[] parts = name.Split('_');
                int index = int.Parse(parts[1]);
                setNetAudioData(index, ctl);
            }
                {
                    DeviceName.Text = UtilCover.bytesToString(CAHData.mCAHData.m_DSS202Cover.m_DeviceName,32).Trim();
                    Title.Text = " Device Name :" + DeviceName.Text + "  Device ID :" + DeviceID.ToString("x2");

                    // ZoneSelectIndex75 holds the raw combo index that SaveBtn_Click stored, so
                    // the same zone pair is reselected.
                    tbZone_AH.SelectedIndex = CAHData.mCAHData.m_DSS202Cover.ZoneSelectIndex75;
                    PowerOnMode.SelectedIndex = CAHData.mCAHData.m_DSS202Cover.SystemPowerOnMode;
                    SystemPriority.SelectedIndex = CAHData.mCAHData.m_DSS202Cover.SystemPriority;
                    StandBy.SelectedIndex = CAHData.mCAHData.m_DSS202Cover.SystemWorkingMode;
                    DanteControl_AH.IsChecked = (CAHData.mCAHData.m_DSS202Cover.IsDanteControl == 1);
                }


        }




        private void PortName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CDefine cdef = new CDefine();
            // Setting Handled drops the typed text, so characters that fail InputCheck never reach
            // the box.
            if (cdef.InputCheck(e.Text))
            {
            }
            else
            {
                e.Handled = true;
            }
        }

        private void PortName_GotFocus(object sender, RoutedEventArgs e)
        {
            // Text already in the box is checked as a whole; invalid text is cleared and a warning
            // is shown.
            TextBox ctl = (TextBox)sender;
            CDefine cdef = new CDefine();
            string text =ctl.Text;
            if (cdef.InputCheck(text))
            {
            }
            else
            {
                ctl.Text = "";
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_IVC"));
            }
        }

        private void PortName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same check on leaving the box, but invalid text is cleared silently.
            TextBox ctl = (TextBox)sender;
            CDefine cdef = new CDefine();
            string text = ctl.Text;
            if (cdef.InputCheck(text))
            {
            }
            else
            {
                ctl.Text = "";

            }
        }

        private void setDefault_click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxResult.No ==  MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_C"), LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_T"), MessageBoxButton.YesNo))
                return;

            // The counter is reset so Default_Tick resends six more times after this direct send.
            timercount = 0;
            setProgress(false, false);
            CAHData.mCAHData.sendCMD_DefaultSet1504_series(AppID, DeviceID);
            Default_senderTimer.Start();
        }

        private void SaveToFile(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            sfd.Filter = IODSS202.fileFilter;
            sfd.DefaultExt = IODSS202.fileExeName;
            sfd.RestoreDirectory = true;
            if (sfd.ShowDialog() == true)
            {
                string filePath = sfd.FileName;
                // The device name is copied into the object first, so the file carries it.
                CAHData.mCAHData.putDevNameToAH1504Cover();
                FileIOUtility.WriteToBinaryFile(filePath, CAHData.mCAHData.m_DSS202Cover, false);
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_STS"));
            }
        }

        public IODSS202 ReadFromBinary(string filePath = null)
        {
            // A null or missing path gives null, and so does any exception while opening or
            // deserializing; LoadFromFile treats null as nothing loaded.
            if (File.Exists(filePath))
            {
                try
                {
                    // FileShare.None opens the file exclusively while it is read.
                    using (Stream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        IFormatter formatter = new BinaryFormatter();
                        // Type resolution during deserialization goes through ConfigFileBinder,
                        // and the result is cast to IODSS202; a different root type throws and
                        // yields null.
                        formatter.Binder = new ConfigFileBinder();
                        return (IODSS202)formatter.Deserialize(fileStream);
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

        private void LoadBtn_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxResult.No ==  MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_LFD_C"), LocalizationXamlManager.GetString("MSGBOX_LFD_T"), MessageBoxButton.YesNo))
              return;

            // Unlike reload, this path resets timercount before starting the resend timer.
            timercount = 0;
            setProgress(false, false);
            CAHData.mCAHData.sendCMD_recallAH1504(AppID, DeviceID);
            LoadfromD_senderTimer.Start();
        }

        private void LoadFromFile(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            ofd.Filter = IODSS202.fileFilter;
            ofd.DefaultExt = IODSS202.fileExeName;
            ofd.RestoreDirectory = true;
            if (ofd.ShowDialog() == true)
            {
                string filePath = ofd.FileName;
                IODSS202 cover = ReadFromBinary(filePath);
                if (cover == null)
                    return;
                // The file's contents are copied into the shared object, the device name is taken
                // from it, and the controls are refreshed before anything is sent.
                CAHData.mCAHData.m_DSS202Cover.copy(cover);
                CAHData.mCAHData.getDevNameFromAH1504Cover();
                loadFromData();
                setProgress( true, false);
                // This path sends with send_AH_1504_Data once and starts no resend timer.
                CAHData.mCAHData.send_AH_1504_Data(AppID, DeviceID, 0);
            }
        }


        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            string deviceName = DeviceName.Text.ToString();

            char[] chararray = deviceName.ToCharArray();

            bool noresult = false;

            foreach (char cm in chararray)
            {
                foreach (char vc in CAHData.mCAHData.ValidChar)
                {
                    if (cm == vc)
                    {
                        noresult = false;
                        break;
                    }
                    else
                    {
                        noresult = true;

                    }


                }

                if (noresult == true)
                {

                    break;
                }


            }

            // The pattern allows an empty string, so blank names pass here and are caught by the
            // length checks. Anything outside the character class, such as '_' or '.', fails.
            if (!Regex.IsMatch(deviceName, @"^[a-zA-Z\d-\s]*$"))
            {
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_CCA"));
            }
            else if (DeviceName.Text.ToString().Trim().Length > 16)
            {
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_DNL"));
            }
            else if (DeviceName.Text.ToString().Trim().Length < 1)
            {
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_EDN"));
            }
            else
            {

                if (MessageBoxResult.No == MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_STD_C"), LocalizationXamlManager.GetString("MSGBOX_STD_T"), MessageBoxButton.YesNo))
                    return;

                // Both are reset before copying, so only blanks in this save stop it.
                isNeedStop = false;
                timercount = 0;
                foreach (PortControl ctl in AudioInputControlList)
                {
                    string name = ctl.Name;
                    string[] parts = name.Split('_');
                    int index = int.Parse(parts[1]);
                    getAudioInputControlData(index, ctl);
                }

                foreach (CheckBox ctl in AudioInputCheckBoxControlList)
                {
                    string name = ctl.Name;
                    string[] parts = name.Split('_');
                    int index = int.Parse(parts[1]);
                    getAudioInputCheckBoxControlData(index, ctl);
                }

                foreach (PortControl ctl in NetAudioList)
                {
                    string name = ctl.Name;
                    string[] parts = name.Split('_');
                    int index = int.Parse(parts[1]);
                    getNetAudioData(index, ctl);
                }


                // By this point the port names and priorities have already been written into the
                // shared object; only the zone fields and the send are skipped.
                if (isNeedStop)
                {
                    MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_EIN"));
                    return;
                }



                {
                    int selectIndex = tbZone_AH.SelectedIndex;
                    // Zone pair to device bytes: ZoneIndex holds k % 6 at entry k. Selecting entry
                    // 4 ("Zone 9-10") reads ZoneIndex[8] = 2 and ZoneIndex[9] = 3. It then stores
                    // ZoneSelectIndex = 8 / 6 = 1 and ZoneSelectIndex2 = 9 / 6 = 1.
                    CAHData.mCAHData.m_DSS202Cover.ZoneIndex[0] = ZoneIndex[selectIndex * 2];
                    CAHData.mCAHData.m_DSS202Cover.ZoneIndex[1] = ZoneIndex[selectIndex * 2 + 1];
                    // Bytes 2 and 3 are cleared, so only the selected pair is set.
                    CAHData.mCAHData.m_DSS202Cover.ZoneIndex[2] = 0x00;
                    CAHData.mCAHData.m_DSS202Cover.ZoneIndex[3] = 0x00;
                    // Integer division gives the six-entry block of each zone of the pair.
                    CAHData.mCAHData.m_DSS202Cover.ZoneSelectIndex = (byte)(selectIndex * 2 / 6);
                    CAHData.mCAHData.m_DSS202Cover.ZoneSelectIndex2 = (byte)((selectIndex * 2 + 1) / 6);
                    // Kept so loadFromData can restore the combo selection directly.
                    CAHData.mCAHData.m_DSS202Cover.ZoneSelectIndex75 = (byte)selectIndex;
                    // Called after the zone fields above are set and before the name and system
                    // fields.
                    CAHData.mCAHData.m_DSS202Cover.getZoneSelectData();
                    CAHData.mCAHData.m_DSS202Cover.setDevName(DeviceName.Text.Trim());
                    CAHData.mCAHData.m_DSS202Cover.SystemWorkingMode = (byte)StandBy.SelectedIndex;
                    CAHData.mCAHData.m_DSS202Cover.SystemPriority = (byte)SystemPriority.SelectedIndex;
                    CAHData.mCAHData.m_DSS202Cover.SystemPowerOnMode = (byte)PowerOnMode.SelectedIndex;

                    // The progress panel is shown before the first send; SavetoD_senderTimer then
                    // repeats the send while timercount counts from 0.
                    setProgress(  true,false);
                    CAHData.mCAHData.send_DSS_202_Data(AppID, DeviceID, 0);
                    SavetoD_senderTimer.Start();
                }
            }
            
        }



        private void DanteControl_AH_Checked(object sender, RoutedEventArgs e)
        {

            // Reading IsChecked lets one handler set the flag to 1 or 0. The change goes into the
            // shared object at once, without waiting for a save.
            if (DanteControl_AH.IsChecked == true)
            {
                CAHData.mCAHData.m_DSS202Cover.IsDanteControl = 1;
            }
            else
            {
                CAHData.mCAHData.m_DSS202Cover.IsDanteControl = 0;

            }
        }

    }
}
