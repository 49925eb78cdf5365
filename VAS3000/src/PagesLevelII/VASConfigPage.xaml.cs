/*
 * Edits the configuration of one device in a WPF page. The page covers audio inputs and outputs,
 * control inputs and outputs, emergency ports, network audio routing and system settings, and
 * keeps them in sync with the shared object Adapter.CVASData.mCVASData.m_Vas3606Cover. Port
 * controls are found by their XAML names in the form Prefix_N, and the number after the underscore
 * is the slot they read or write in that object. Saving runs the get* methods to copy the controls
 * into the object and then sends it to the device. Loading sends recall commands and later runs
 * the set* methods through loadFromData to copy the object back into the controls. Three
 * DispatcherTimers repeat the device commands every five seconds and share the static timercount,
 * which stops each of them after five ticks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace VAS3000.PagesLevelII
{
    public partial class VASConfigPage
    {
        /// <summary>
        /// Application identifier passed with every device command and handed to the child windows
        /// opened from this page.
        /// </summary>
        public int AppID;
        public byte EOL_BT = 24;
        /// <summary>
        /// Device identifier used for commands, shown as lowercase hex in the title, and used by
        /// refreshZones to work out the zone range; reload does nothing while it is 0.
        /// </summary>
        public int DeviceID;
        /// <summary>
        /// Set once by the constructor before InitData runs. It decides which function lists the
        /// emergency ports get, how their functions are encoded, and which device-name field is
        /// read and written.
        /// </summary>
        private bool isExVASDevice = false;
        /// <summary>
        /// Enable check boxes AudioInputCheck_0..6 that FindName located. Each index is mapped
        /// through IOVAS3606.BGMBusSaveEnableIndex into BGMBusSaveEnable.
        /// </summary>
        private List<CheckBox> AudioInputCheckBoxControlList = new List<CheckBox>();

        /// <summary>
        /// Port controls in the lists below are filled once by InitData, and only controls that
        /// FindName located are added, except for the output list. Every load and save loop walks
        /// these lists.
        /// </summary>
        private List<Controls.PortControl> AudioInputControlList = new List<Controls.PortControl>();
        private List<Controls.PortControl> AudioOutputControlList = new List<Controls.PortControl>();
        private List<Controls.PortControl> ControlInputList = new List<Controls.PortControl>();
        private List<Controls.PortControl> ControlOutputList = new List<Controls.PortControl>();
        private List<Controls.PortControl> EmergencyList = new List<Controls.PortControl>();

        /// <summary>
        /// Default audio input names, used by position in setDefaultConfig; its eight entries match
        /// the eight AudioInput_0..7 slots InitData searches for.
        /// </summary>
        private static string[] CInputStr =
        {
            "INPUT1", "INPUT2", "INPUT3", "BGM", "Network Audio1", "Network Audio2", "Network Audio3", "EV Message"
        };

        private List<int> list = new List<int>();
        private List<Controls.PortControl> NetAudioList = new List<Controls.PortControl>();
        /// <summary>
        /// Hides the progress banner five seconds after a finished state is shown; setProgress
        /// starts it and progressTimer_Tick stops it again.
        /// </summary>
        private DispatcherTimer progressTimer = new DispatcherTimer();


        /// <summary>
        /// Resends the configuration to the device every five seconds after a save, stopping once
        /// timercount reaches 5.
        /// </summary>
        public DispatcherTimer SavetoD_senderTimer = new DispatcherTimer();

        /// <summary>
        /// Repeats the three recall commands every five seconds after a load request, stopping once
        /// timercount reaches 5.
        /// </summary>
        public DispatcherTimer LoadfromD_senderTimer = new DispatcherTimer();

        /// <summary>
        /// Repeats the default-set command every five seconds, stopping once timercount reaches 5.
        /// </summary>
        public DispatcherTimer Default_senderTimer = new DispatcherTimer();
        /// <summary>
        /// Holds the strings "1" to "128" for the SystemPriority box, so the stored byte is the
        /// shown number minus one.
        /// </summary>
        private List<string> SystemPriorityList = new List<string>();
        /// <summary>
        /// Raised by getBytesFromControl when any port name is blank. The save and default handlers
        /// clear it before gathering data and check it afterwards to decide whether to send.
        /// </summary>
        private bool isNeedStop = false;
        /// <summary>
        /// Last zone window opened by ZoneSet; refreshZonePage updates it while it is set.
        /// </summary>
        private SubZoneSettingWindow subZonWin;
        /// <summary>
        /// Last DSP window opened by DSPSet. It stays assigned after the dialog closes, so the
        /// refreshDSPWin methods keep forwarding to it.
        /// </summary>
        public MyPages.FactoryPages.DSPWinPage dspwin;
        /// <summary>
        /// Last message timer window opened by MSGTimerSet; refreshMSGTimerGrid forwards to it.
        /// </summary>
        public MsgTimerSetting msgTimerWin;

        public VASConfigPage(bool IsExDevice)
        {
            // The named controls must exist before FindName runs in InitData. isExVASDevice must
            // be set before InitData because the emergency function lists depend on it.
            this.InitializeComponent();
            isExVASDevice = IsExDevice;
            InitData();
            initalUpdateZoneData();
        }

        /// <summary>
        /// Updates the device name, the title and the progress banner on the UI thread, so it can
        /// be called from a background task. isFinished true shows the finished state and starts
        /// the five-second hide timer, false shows the in-progress state, and null only refreshes
        /// names and the zone range.
        /// </summary>
        public void setProgress(bool isSaveMode, bool? isFinished)//isSaveMode :ture save false :load
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                if (isExVASDevice)
                {
                    // Reads the name from the extension-device field or the amplifier field, 32
                    // bytes in each case, so the title matches the device type.
                    DeviceName.Text = CommLibrary.UtilCover.bytesToString(Adapter.CVASData.mCVASData.m_Vas3606Cover.m_DeviceName_EX, 32).Trim();
                }
                else
                {
                    DeviceName.Text = CommLibrary.UtilCover.bytesToString(Adapter.CVASData.mCVASData.m_Vas3606Cover.m_DeviceName, 32).Trim();
                }
                // "x2" gives lowercase hex of at least two digits; for example a DeviceID of 515
                // shows as "203".
                Title.Text = " Device Name :" + DeviceName.Text + "  Device ID :" + DeviceID.ToString("x2");
                Title_Name.Text = DeviceName.Text;
                Title_ID.Text = DeviceID.ToString("x2");
                if (isFinished == true)
                {
                    progresses.Visibility = Visibility.Visible;
                    finished.Visibility = Visibility.Visible;
                    progressing.Visibility = Visibility.Collapsed;
                    WarningMSG.Text = isSaveMode ? VAS3000.Language.LocalizationXamlManager.GetString("Page_SE") : VAS3000.Language.LocalizationXamlManager.GetString("Page_LE");
                    // The timer fires once after five seconds, and progressTimer_Tick then
                    // collapses the banner and stops it.
                    progressTimer.Start();
                }
                else if (isFinished == false)
                {
                    progresses.Visibility = Visibility.Visible;
                    progressing.Visibility = Visibility.Visible;
                    finished.Visibility = Visibility.Collapsed;
                    WarningMSG.Text = isSaveMode ? VAS3000.Language.LocalizationXamlManager.GetString("Page_save") : VAS3000.Language.LocalizationXamlManager.GetString("Page_load");
                }
                refreshZones();
            }));
        }

        /// <summary>
        /// Resets every control on the page to factory values. It writes only to the controls;
        /// setDefault_click then copies them into the shared object. PowerOnMode is not touched, so
        /// it keeps its current selection.
        /// </summary>
        public void setDefaultConfig()
        {
            if (isExVASDevice)
                DeviceName.Text = "VELA-EXT";
            else
                DeviceName.Text = "VELA-AMP";
            foreach (var item in AudioInputCheckBoxControlList)
            {
                item.IsChecked = true;
            }
            var index = 0;
            // Names are taken from CInputStr by list position, which relies on
            // AudioInputControlList holding at most its eight entries.
            foreach (var item in AudioInputControlList)
            {
                item.portname = CInputStr[index];
                index++;
                item.ComboBox1.SelectedIndex = 0;
            }
            index = 0;
            foreach (var item in AudioOutputControlList)
            {
                // The index is raised before formatting, so numbering starts at 1, giving OUTPUT1,
                // OUTPUT2 and so on.
                index++;
                var str = string.Format("OUTPUT{0}", index);
                item.portname = str;
            }
            index = 0;
            foreach (var item in ControlInputList)
            {
                index++;
                var str = string.Format("GENERAL-CI{0}", index);
                item.portname = str;
                item.ComboBox1SelectedIndex = 0;
                // Selects the last zone entry. With the list built in initalUpdateZoneData that is
                // index 24, "No Zone select".
                var last = item.ComboBox3.Items.Count;
                item.ComboBox3SelectedIndex = last - 1;
            }
            index = 0;
            foreach (var item in ControlOutputList)
            {
                index++;
                var str = string.Format("GENERAL-CO{0}", index);
                item.portname = str;
                item.ComboBox1SelectedIndex = 0;
            }
            index = 0;
            foreach (var item in EmergencyList)
            {
                index++;
                var str = string.Format("GENERAL-CI{0}", index);
                item.portname = str;
                item.ComboBox1SelectedIndex = 0;
                var last = item.ComboBox3.Items.Count;
                item.ComboBox3SelectedIndex = last - 1;
            }
            index = 0;
            foreach (var item in NetAudioList)
            {
                index++;
                var str = string.Format("Network Audio {0}", index);
                item.portname = str;
            }
            // Routes each of the first three network audio channels to the matching input only;
            // the other routing boxes keep their current state.
            NetAudio0_Input1.IsChecked = true;
            NetAudio1_Input2.IsChecked = true;
            NetAudio2_Input3.IsChecked = true;
            StandBy.SelectedIndex = 0;
            SystemPriority.SelectedIndex = 0;
        }

        /// <summary>
        /// 讀取pagedata，並更新畫面
        /// </summary>
        public void updateFromData()
        {
            // setProgress is queued on the dispatcher while loadFromData runs right away, so the
            // controls are filled first and the queued title and banner update follows.
            setProgress(false, true);
            loadFromData();
        }

        /// <summary>
        /// Gives every zone box a starting list before any data arrives. Control inputs and
        /// emergency ports 4 and 5 share one 25-entry list, Zone Select 1 to 24 plus "No Zone
        /// select". Emergency ports 0 and 1 get a copy of List_AllZoneSel, and ports 2 and 3 a copy
        /// of List_NonZoneSel.
        /// </summary>
        public void initalUpdateZoneData()
        {
            var zonelist = new List<string>();
            for (var i = 1; i < 25; i++)
                zonelist.Add(string.Format("Zone Select {0}", i));
            zonelist.Add("No Zone select");

            for (var i = 0; i < 6; i++)
            {
                var str = "ControlInput_" + i;
                // The cast has no null check, so a missing ControlInput_N control makes this
                // throw.
                var portControl = (Controls.PortControl)FindName(str);
                portControl.ComboBox3List = zonelist;
                portControl.ComboBox3SelectedIndex = 0;
            }
            for (var i = 0; i < 6; i++)
            {
                var str = "Emergency_" + i;
                var portControl = (Controls.PortControl)FindName(str);
                if (i >= 0 && i < 2)
                {
                    portControl.ComboBox3List = new List<string>(Adapter.CDefine.List_AllZoneSel);
                    portControl.ComboBox3SelectedIndex = 0;
                    System.Diagnostics.Debug.WriteLine("emergency  {0}  list length is {1}", i, zonelist.Count);
                }
                else if (i >= 2 && i < 4)
                {
                    portControl.ComboBox3List = new List<string>(Adapter.CDefine.List_NonZoneSel);
                    portControl.ComboBox3SelectedIndex = 0;
                    System.Diagnostics.Debug.WriteLine("emergency  {0}  list length is {1}", i, zonelist.Count);
                }
                else
                {
                    portControl.ComboBox3List = zonelist;
                    portControl.ComboBox3SelectedIndex = 0;
                    System.Diagnostics.Debug.WriteLine("emergency  {0}  list length is {1}", i, zonelist.Count);
                }
            }
        }

        /// <summary>
        /// 更新zoneselect預設選項
        /// </summary>
        public void updateSubzoneZoneSelect()
        {
            foreach (var item in ControlInputList)
            {
                var name = item.Name;
                // Parses the number after the underscore in names such as "ControlInput_3" to
                // choose slot 3 in the data arrays.
                var index = int.Parse(name.Split('_')[1]);
                setControlInputZoneSelect_WithData(index, item);
            }
            foreach (var item in EmergencyList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                if (index < 4)
                {
                    continue;
                }
                setEmergencyZoneSelect_WithData(index, item);
            }
        }

        /// <summary>
        /// Queues the zone refresh on the UI thread so it can be triggered from outside it. It also
        /// redraws the open sub-zone window, if any.
        /// </summary>
        public void refreshZonePage()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                updateSubzoneZoneSelect();
                if (subZonWin != null)
                    subZonWin.updateSubZoneGUI();
            }));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 更新全部 dsp 介面
        /// </summary>
        public void refreshDSPWin_noiseGate(int chindex)
        {
            if (dspwin != null)
            {
                dspwin.updateAllNoiseControl(chindex);
            }
        }

        /// <summary>
        /// 更新eq 單一部分介面
        /// </summary>
        public void refreshDSPWin_EQPart(int chindex, int eqindex)
        {
            if (dspwin != null)
            {
                dspwin.updateSingleEQFFTControl_fromData(chindex, eqindex, true);
            }
        }

        /// <summary>
        /// 更新DSP介面光譜與啟動
        /// </summary>
        public void refreshDSPWin_EQFlatPart(int chindex)
        {
            if (dspwin != null)
            {
                dspwin.updateWholeEQControl_fromData(chindex);
            }
        }

        private void DSPSet(object sender, RoutedEventArgs e)
        {
            // A new window is created on every click and kept in dspwin, so the refresh methods
            // reach the most recent one.
            dspwin = new MyPages.FactoryPages.DSPWinPage();
            dspwin.appID = AppID;
            dspwin.devID = DeviceID;
            dspwin.ShowDialog();
        }

        public void refreshDSPWinpage()
        {
            if (dspwin != null)
            {
                dspwin.refreshDSPPage();
            }
        }

        /// <summary>
        /// Enables or disables an emergency port's zone box when its function changes. A selection
        /// of 0, or of 16 and above, has no zone: the box is disabled and set to Max_ZoneSel. Index
        /// 16 is where setEmergencyData places VEmg_FaultResult.
        /// </summary>
        private void EmergencyFunctionChanged(Controls.PortControl sender, int selectIndex, int iTag)
        {
            var portControl = sender;

            if (isExVASDevice)
            {
                if (selectIndex == 0 || selectIndex >= 16)
                {
                    portControl.ComboBox3.IsEnabled = false;
                    portControl.ComboBox3SelectedIndex = Adapter.CDefine.Max_ZoneSel;
                }
                else
                {
                    portControl.ComboBox3.IsEnabled = true;
                    // On extension devices, picking a zoned function restores the zone already
                    // stored for this port instead of keeping the placeholder.
                    portControl.ComboBox3SelectedIndex = Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[iTag].ZoneSelect;
                }
            }
            else
            {
                // On amplifier devices only ports 4 and 5 react, because ports 0 to 3 use fixed
                // short function lists and fixed zone lists.
                if (iTag >= 4)
                {
                    if (selectIndex == 0 || selectIndex >= 16)
                    {
                        portControl.ComboBox3.IsEnabled = false;
                        portControl.ComboBox3SelectedIndex = Adapter.CDefine.Max_ZoneSel;
                    }
                    else
                    {
                        portControl.ComboBox3.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same zone rule to control inputs: selection 0 or 16 and above disables the
        /// zone box and sets it to Max_ZoneSel. That matches the 16 and 17 that setControlInData
        /// uses for VEmg_FaultResult and VLevel_EOL.
        /// </summary>
        private void ControlInputFunctionChanged(object sender, int selectIndex, int tag)
        {
            var portControl = sender as Controls.PortControl;
            if (selectIndex == 0 || selectIndex >= 16)
            {
                portControl.ComboBox3.IsEnabled = false;
                portControl.ComboBox3SelectedIndex = Adapter.CDefine.Max_ZoneSel;
            }
            else
            {
                portControl.ComboBox3.IsEnabled = true;
            }
        }

        /// <summary>
        /// Stores the check state as 1 or 0. The page index is translated through
        /// BGMBusSaveEnableIndex, so check box N does not have to sit at position N in
        /// BGMBusSaveEnable.
        /// </summary>
        private void getAudioInputCheckBoxControlData(int index, CheckBox checkBox)
        {
            // PC Save
            Adapter.CVASData.mCVASData.m_Vas3606Cover.BGMBusSaveEnable[Adapter.IOVAS3606.BGMBusSaveEnableIndex[index]] =
                (checkBox.IsChecked == true ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// Turns a port name into bytes for the data object. A name that is blank after trimming
        /// sets isNeedStop. Otherwise the name is padded with NUL characters to 16 and encoded with
        /// Encoding.Default. PadRight only lengthens, so a name of 16 or more characters is encoded
        /// without padding.
        /// </summary>
        public byte[] getBytesFromControl(Controls.PortControl pctl)
        {
            var str = pctl.portname.Trim();
            if (str.Length < 1)
                isNeedStop = true;
            return System.Text.Encoding.Default.GetBytes(str.PadRight(16, '\0'));
        }

        private void getAudioInputControlData(int index, Controls.PortControl portControl)
        {
            Debug.WriteLine(portControl.portname);
            Adapter.CVASData.mCVASData.m_Vas3606Cover.AudioInputControlDatas[index].Name = getBytesFromControl(portControl);

            // The priority byte is the box index, and setAudioInputControl_fromData reads it back
            // as an index.
            Adapter.CVASData.mCVASData.m_Vas3606Cover.AudioInputControlDatas[index].Priority = (byte)portControl.ComboBox1SelectedIndex;
        }

        private void getAudioOutputControlData(int index, Controls.PortControl portControl)
        {
            Adapter.CVASData.mCVASData.m_Vas3606Cover.AudioOutputControlDatas[index].Name = getBytesFromControl(portControl);
        }

        public void setControlInputZoneSelectName(int index, Controls.PortControl portControl)
        {
        }

        /// <summary>
        /// Encodes a control input. The box index is mapped through V_EMGFun_Value to the stored
        /// function byte. The zone index is stored only while the zone box is enabled, otherwise
        /// NoZoneSelect.
        /// </summary>
        private void getControlInputData(int index, Controls.PortControl portControl)
        {
            Adapter.CVASData.mCVASData.m_Vas3606Cover.ControlInputDatas[index].Name = getBytesFromControl(portControl);
            var fun = (byte)portControl.ComboBox1SelectedIndex;

            //功能存入陣列

            Adapter.CVASData.mCVASData.m_Vas3606Cover.ControlInputDatas[index].Function = Adapter.CDefine.V_EMGFun_Value[fun];
            // The enabled state set by ControlInputFunctionChanged decides here whether a zone is
            // stored, so a disabled box always stores NoZoneSelect whatever it shows.
            if (portControl.ComboBox3.IsEnabled)
            {
                Adapter.CVASData.mCVASData.m_Vas3606Cover.ControlInputDatas[index].ZoneSelect = (byte)portControl.ComboBox3SelectedIndex;
            }
            else
            {
                Adapter.CVASData.mCVASData.m_Vas3606Cover.ControlInputDatas[index].ZoneSelect = Adapter.CDefine.NoZoneSelect;
            }
        }

        private void getControlOutputData(int index, Controls.PortControl portControl)
        {
            Adapter.CVASData.mCVASData.m_Vas3606Cover.ControlOutputDatas[index].Name = getBytesFromControl(portControl);
            Adapter.CVASData.mCVASData.m_Vas3606Cover.ControlOutputDatas[index].Function = (byte)portControl.ComboBox1SelectedIndex;
        }

        /// <summary>
        /// Encodes an emergency port. Extension devices and amplifier ports 4 and 5 map the box
        /// index through V_EMGFun_Value. Amplifier ports 0 and 1 use their short tables, and ports
        /// 2 and 3 always store fixed constants regardless of the selection.
        /// </summary>
        private void getEmergencyData(int index, Controls.PortControl portControl)
        {
            Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].Name = getBytesFromControl(portControl);
            var fun = (byte)portControl.ComboBox1SelectedIndex;
            byte Function = 0;
            if (!isExVASDevice)
            {
                if (index >= 4)
                {
                    Function = Adapter.CDefine.V_EMGFun_Value[fun];
                }
                //特殊功能存入陣列
                else
                {
                    switch (index)
                    {
                        case 0:
                            Function = Adapter.CDefine.VS_EMGEvcuateFun_ValueShort[fun];
                            break;

                        case 1:
                            Function = Adapter.CDefine.VS_EMGAlertFun_ValueShort[fun];
                            break;

                        case 2:
                            Function = Adapter.CDefine.VEmg_FaultResult;
                            break;

                        case 3:
                            Function = Adapter.CDefine.VEmg_SilencePulse;
                            break;

                        default:
                            Function = 0;
                            break;
                    }
                }
                Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].Function = Function;
            }
            else
            {
                Function = Adapter.CDefine.V_EMGFun_Value[fun];
                Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].Function = Function;
            }

            // A SelectedIndex of -1 casts to 255. Any index at or above Max_ZoneSel, including the
            // placeholder set when the box is disabled, is stored as NoZoneSelect.
            var zoneSelect = (byte)portControl.ComboBox3SelectedIndex;

            Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].ZoneSelect = zoneSelect < Adapter.CDefine.Max_ZoneSel ? zoneSelect : Adapter.CDefine.NoZoneSelect;
        }

        /// <summary>
        /// Writes the name and four routing flags of one network audio channel. The check boxes are
        /// found by names such as "NetAudio1_Input2", and an indeterminate (null) box leaves its
        /// stored flag unchanged.
        /// </summary>
        private void getNetAudioData(int index, Controls.PortControl portControl)
        {
            Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].Name = getBytesFromControl(portControl);
            var controlstring = "NetAudio" + index + "_Input1";
            var checkbox = FindName(controlstring) as CheckBox;
            if (checkbox.IsChecked != null)
                if (checkbox.IsChecked.Value)
                    Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].Input1 = 1;
                else
                    Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].Input1 = 0;
            controlstring = "NetAudio" + index + "_Input2";
            checkbox = FindName(controlstring) as CheckBox;
            if (checkbox.IsChecked != null)
                if (checkbox.IsChecked.Value)
                    Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].Input2 = 1;
                else
                    Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].Input2 = 0;
            controlstring = "NetAudio" + index + "_Input3";
            checkbox = FindName(controlstring) as CheckBox;
            if (checkbox.IsChecked != null)
                if (checkbox.IsChecked.Value)
                    Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].Input3 = 1;
                else
                    Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].Input3 = 0;
            controlstring = "NetAudio" + index + "_BGM";
            checkbox = FindName(controlstring) as CheckBox;
            if (checkbox.IsChecked != null)
                if (checkbox.IsChecked.Value)
                    Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].BGM = 1;
                else
                    Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].BGM = 0;
        }

        /// <summary>
        /// Uses Hidden rather than Collapsed, so the banner keeps its layout space after it
        /// disappears.
        /// </summary>
        private void hideProgress()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                progresses.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// Wires the timers and collects the port controls by name. Each ports list is filled in
        /// slot order 0..N, and the load and save loops rely on that order. Every timer ticks every
        /// five seconds.
        /// </summary>
        private void InitData()
        {
            if (progressTimer == null) progressTimer = new DispatcherTimer();
            progressTimer.Interval = new TimeSpan(0, 0, 5);
            progressTimer.Tick += progressTimer_Tick;

            if (SavetoD_senderTimer == null) SavetoD_senderTimer = new DispatcherTimer();
            SavetoD_senderTimer.Interval = new TimeSpan(0, 0, 5);
            SavetoD_senderTimer.Tick += Save_Tick;

            if (LoadfromD_senderTimer == null) LoadfromD_senderTimer = new DispatcherTimer();
            LoadfromD_senderTimer.Interval = new TimeSpan(0, 0, 5);
            LoadfromD_senderTimer.Tick += Load_Tick;

            if (Default_senderTimer == null) Default_senderTimer = new DispatcherTimer();
            Default_senderTimer.Interval = new TimeSpan(0, 0, 5);
            Default_senderTimer.Tick += Default_Tick;

            for (var i = 0; i < 8; i++)
            {
                var str = "AudioInput_" + i;
                var portControl = (Controls.PortControl)FindName(str);
                if (portControl != null)
                {
                    // Each port gets its own copy of the shared array so its list is independent
                    // of the other ports.
                    portControl.ComboBox1List = new List<string>(Adapter.CDefine.PriorityArray);
                    portControl.ComboBox1SelectedIndex = 0;
                    AudioInputControlList.Add(portControl);
                }
            }
            for (var i = 0; i < 7; i++)
            {
                var str = "AudioInputCheck_" + i;
                var enableCheck = (CheckBox)FindName(str);
                if (enableCheck != null)
                {
                    AudioInputCheckBoxControlList.Add(enableCheck);
                }
            }
            for (var i = 0; i < 6; i++)
            {
                var str = "AudioOutput_" + i;
                var portControl = (Controls.PortControl)FindName(str);
                // Unlike the other groups, output controls are added without a null check, so a
                // missing AudioOutput_N puts null into the list.
                AudioOutputControlList.Add(portControl);
            }

            for (var i = 0; i < 6; i++)
            {
                var str = "ControlInput_" + i;
                var portControl = (Controls.PortControl)FindName(str);
                if (portControl != null)
                {
                    portControl.ComboBox1List = new List<string>(Adapter.CDefine.FunctionArray);
                    portControl.ComboBox1SelectedIndex = 0;
                    // Starts disabled because function index 0 has no zone, matching
                    // ControlInputFunctionChanged.
                    portControl.ComboBox3.IsEnabled = false;
                    portControl.ComboBoxChangedEvent += ControlInputFunctionChanged;
                    ControlInputList.Add(portControl);
                }
            }
            for (var i = 0; i < 6; i++)
            {
                var str = "ControlOutput_" + i;
                var portControl = (Controls.PortControl)FindName(str);
                if (portControl != null)
                {
                    portControl.ComboBox1List = new List<string>(Adapter.CDefine.OutputFunctionArray);
                    portControl.ComboBox1SelectedIndex = 0;
                    ControlOutputList.Add(portControl);
                }
            }

            for (var i = 0; i < 6; i++)
            {
                var str = "Emergency_" + i;
                var portControl = (Controls.PortControl)FindName(str);
                if (portControl != null)
                {
                    portControl.ComboBox3.IsEnabled = false;
                    if (!isExVASDevice)
                    {
                        if (i > 3)
                        {
                            // Amplifier ports 4 and 5 get the full emergency function list. Ports
                            // 0 to 3 each get their own short list, matching the per-port encoding
                            // in getEmergencyData.
                            portControl.ComboBox1List = new List<string>(Adapter.CDefine.FunctionArray_Emg);
                        }
                        else
                        {
                            switch (i)
                            {
                                case 0:
                                    portControl.ComboBox1List = new List<string>(Adapter.CDefine.EmgFunArray_shortI);
                                    break;

                                case 1:
                                    portControl.ComboBox1List = new List<string>(Adapter.CDefine.EmgFunArray_shortII);
                                    break;

                                case 2:
                                    portControl.ComboBox1List = new List<string>(Adapter.CDefine.EmgFunArray_shortIII);
                                    break;

                                case 3:
                                    portControl.ComboBox1List = new List<string>(Adapter.CDefine.EmgFunArray_shortIV);
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                    else
                    {
                        portControl.ComboBox1List = new List<string>(Adapter.CDefine.FunctionArray_Emg);
                    }

                    // Selecting index 0 before subscribing means this initial selection does not
                    // run EmergencyFunctionChanged through this handler.
                    portControl.ComboBox1SelectedIndex = 0;
                    portControl.ComboBoxChangedEvent += EmergencyFunctionChanged;
                    EmergencyList.Add(portControl);
                }
            }
            for (var i = 0; i < 3; i++)
            {
                var str = "NetAudio_" + i;
                var portControl = (Controls.PortControl)FindName(str);
                if (portControl != null)
                {
                    NetAudioList.Add(portControl);
                }
            }
            StandBy.ItemsSource = new List<string>(Adapter.CDefine.StandByArray);
            StandBy.SelectedIndex = 0;
            PowerOnMode.ItemsSource = new List<string>(Adapter.CDefine.SystemPowerArray);
            PowerOnMode.SelectedIndex = 0;
            // Fills "1" to "128", so SelectedIndex 9 shows "10" and is saved as 9.
            for (int i = 0; i < 128; i++)
            {
                SystemPriorityList.Add((i + 1).ToString());
            }
            SystemPriority.ItemsSource = SystemPriorityList;
            SystemPriority.SelectedIndex = 0;
        }

        /// <summary>
        /// Static, so every instance of this page shares it. It counts ticks for whichever sender
        /// timer is running; LoadBtn_Click and reload reset it to 0, and each timer stops at 5.
        /// </summary>
        public static int timercount = 0;

        /// <summary>
        /// Asks for confirmation, shows the loading banner, and sends the message timer, zone
        /// preset and main data recalls in that order. The load timer then repeats them five more
        /// times at five-second intervals.
        /// </summary>
        private void LoadBtn_Click(object sender, RoutedEventArgs e)
        {
            timercount = 0;
            if (MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_LFD_C"), VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_LFD_T"), MessageBoxButton.YesNo) == MessageBoxResult.No)
                return;
            setProgress(false, false);
            Adapter.CVASData.mCVASData.sendCMD_recal3606MSTimerSet(AppID, DeviceID);

            // Runs on the UI thread, so the two 500 ms pauses between recalls hold the page for
            // about one second.
            System.Threading.Thread.Sleep(500);
            Adapter.CVASData.mCVASData.sendCMD_recall3606ZonePreset(AppID, DeviceID);
            System.Threading.Thread.Sleep(500);
            Adapter.CVASData.mCVASData.sendCMD_recallVAS3606(AppID, DeviceID);
            LoadfromD_senderTimer.Start();
        }

        /// <summary>
        /// Copies the shared data object back into every control, group by group, using the slot
        /// number in each control's name. It then updates the device name, the title and the three
        /// system boxes.
        /// </summary>
        private void loadFromData()
        {
            Debug.WriteLine("load From Data");
            foreach (var item in AudioInputControlList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                setAudioInputControl_fromData(index, item);
            }

            foreach (var item in AudioInputCheckBoxControlList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                setAudioInputCheckBoxData(index, item);
            }

            foreach (var item in AudioOutputControlList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                setAudioOutputControl_fromData(index, item);
            }

            foreach (var item in ControlInputList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                setControlInData(index, item);
            }

            foreach (var item in ControlOutputList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                setControlOutData(index, item);
            }

            foreach (var item in EmergencyList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                setEmergencyData(index, item);
            }

            foreach (var item in NetAudioList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                setNetAudioData(index, item);
            }
            if (isExVASDevice)
            {
                DeviceName.Text = CommLibrary.UtilCover.bytesToString(Adapter.CVASData.mCVASData.m_Vas3606Cover.m_DeviceName_EX, 32).Trim();
            }
            else
            {
                DeviceName.Text = CommLibrary.UtilCover.bytesToString(Adapter.CVASData.mCVASData.m_Vas3606Cover.m_DeviceName, 32).Trim();
            }
            Title.Text = " Device Name :" + DeviceName.Text + "  Device ID :" + DeviceID.ToString("x2");
            Title_Name.Text = DeviceName.Text;
            Title_ID.Text = DeviceID.ToString("x2");
            // The stored bytes are used directly as box indexes, the reverse of the casts in
            // SaveBtn_Click.
            PowerOnMode.SelectedIndex = Adapter.CVASData.mCVASData.m_Vas3606Cover.SystemPowerOnMode;
            SystemPriority.SelectedIndex = Adapter.CVASData.mCVASData.m_Vas3606Cover.SystemPriority;
            StandBy.SelectedIndex = Adapter.CVASData.mCVASData.m_Vas3606Cover.SystemWorkingMode;
        }

        /// <summary>
        /// Deserializes a saved configuration file with BinaryFormatter and ConfigFileBinder. A
        /// missing path, a null path, a read error or content that is not an IOVAS3606 all give
        /// null.
        /// </summary>
        public Adapter.IOVAS3606 ReadFromBinary(string filePath = null)
        {
            if (System.IO.File.Exists(filePath))
            {
                try
                {
                    // FileShare.None keeps other writers out while the stream is open.
                    using (System.IO.Stream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None))
                    {
                        System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        formatter.Binder = new CSFileIO.ConfigFileBinder();
                        return (Adapter.IOVAS3606)(formatter.Deserialize(stream));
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
        /// Opens a saved file, copies it into the shared data object, refreshes the device name and
        /// controls, and sends it to the device once. A file that cannot be read returns silently
        /// without changing anything.
        /// </summary>
        private void LoadFromFile(object sender, RoutedEventArgs e)
        {
            var _dialog = new Microsoft.Win32.OpenFileDialog();
            string sub_Directory = AppDomain.CurrentDomain.BaseDirectory;
            _dialog.InitialDirectory = sub_Directory;

            _dialog.Filter = Adapter.IOVAS3606.fileFilter;
            _dialog.DefaultExt = Adapter.IOVAS3606.fileExeName;
            _dialog.RestoreDirectory = true;
            if (_dialog.ShowDialog() == true)
            {
                string path = _dialog.FileName;
                var loadedCover = ReadFromBinary(path);
                if (loadedCover == null)
                    return;
                // The loaded object is copied into the existing shared instance rather than
                // replacing it, so other holders of m_Vas3606Cover see the new values.
                Adapter.CVASData.mCVASData.m_Vas3606Cover.copy(loadedCover);
                Adapter.CVASData.mCVASData.getDevNameFromVas3606Cover();
                loadFromData();
                // Shows the saving banner because the loaded data is sent to the device at once;
                // unlike SaveBtn_Click, no resend timer is started.
                setProgress(true, false);
                Adapter.CVASData.mCVASData.send_VAS_3606_Data(AppID, DeviceID, 0);
            }
        }

        /// <summary>
        /// Opens the message timer dialog modally and passes this page as its parent so it can call
        /// back into it.
        /// </summary>
        private void MSGTimerSet(object sender, RoutedEventArgs e)
        {
            msgTimerWin = new MsgTimerSetting();
            msgTimerWin.DeviceName = this.DeviceName.Text;
            msgTimerWin.appID = AppID;
            msgTimerWin.DeviceID = DeviceID;
            msgTimerWin._parentWin = this;
            msgTimerWin.ShowDialog();
        }

        public void refreshMSGTimerGrid()
        {
            if (msgTimerWin != null)
            {
                msgTimerWin.refreshDataGrid();
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            reload();
        }

        /// <summary>
        /// Recalls all data for the current device on a background task. setProgress marshals to
        /// the UI thread by itself. A DeviceID of 0 skips the recall entirely.
        /// </summary>
        public void reload()
        {
            timercount = 0;
            if (DeviceID != 0)
            {
                Task.Factory.StartNew(() =>
                {
                    setProgress(false, false);
                    Adapter.CVASData.mCVASData.sendCMD_recal3606MSTimerSet(AppID, DeviceID);

                    System.Threading.Thread.Sleep(500);
                    Adapter.CVASData.mCVASData.sendCMD_recall3606ZonePreset(AppID, DeviceID);
                    System.Threading.Thread.Sleep(500);
                    Adapter.CVASData.mCVASData.sendCMD_recallVAS3606(AppID, DeviceID);
                    LoadfromD_senderTimer.Start();
                });
            }
        }

        private void progressTimer_Tick(object sender, EventArgs e)
        {
            hideProgress();
            progressTimer.Stop();
        }

        /// <summary>
        /// Resends the whole configuration on each tick. timercount is shared, so the number of
        /// resends depends on its value when the timer was started.
        /// </summary>
        private void Save_Tick(object sender, EventArgs e)
        {
            Adapter.CVASData.mCVASData.send_VAS_3606_Data(AppID, DeviceID, 0);
            timercount++;
            if (timercount >= 5)
            {
                SavetoD_senderTimer.Stop();
            }
        }

        /// <summary>
        /// With timercount at 0 at start, ticks fall at 5, 10, 15, 20 and 25 seconds. Each sends
        /// the three recalls with 500 ms pauses, and the fifth tick stops the timer.
        /// </summary>
        private void Load_Tick(object sender, EventArgs e)
        {
            Adapter.CVASData.mCVASData.sendCMD_recal3606MSTimerSet(AppID, DeviceID);

            System.Threading.Thread.Sleep(500);
            Adapter.CVASData.mCVASData.sendCMD_recall3606ZonePreset(AppID, DeviceID);
            System.Threading.Thread.Sleep(500);
            Adapter.CVASData.mCVASData.sendCMD_recallVAS3606(AppID, DeviceID);
            timercount++;
            if (timercount >= 5)
            {
                LoadfromD_senderTimer.Stop();
            }
        }

        /// <summary>
        /// Sends the default-set command each tick until the shared counter reaches 5.
        /// </summary>
        private void Default_Tick(object sender, EventArgs e)
        {
            Adapter.CVASData.mCVASData.sendCMD_DefaultSet3606_series(AppID, DeviceID);
            timercount++;
            if (timercount >= 5)
            {
                Default_senderTimer.Stop();
            }
        }

        /// <summary>
        /// Validates the device name, asks for confirmation, then copies every control into the
        /// shared data object. It sends the data only when no port name is blank, and then resends
        /// it every five seconds through SavetoD_senderTimer.
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            if (DeviceName.Text.Trim().Length < 1)
            {
                MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_EDN"));
                return;
            }
            if (MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_STD_C"), VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_STD_T"), MessageBoxButton.YesNo) == MessageBoxResult.No)
                return;

            // Must be cleared before the loops below, because getBytesFromControl only ever sets
            // it.
            isNeedStop = false;
            foreach (var item in AudioInputControlList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getAudioInputControlData(index, item);
            }

            foreach (var item in AudioInputCheckBoxControlList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getAudioInputCheckBoxControlData(index, item);
            }

            foreach (var item in AudioOutputControlList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getAudioOutputControlData(index, item);
            }

            foreach (var item in ControlInputList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getControlInputData(index, item);
            }
            foreach (var item in ControlOutputList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getControlOutputData(index, item);
            }
            foreach (var item in EmergencyList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getEmergencyData(index, item);
            }
            foreach (var item in NetAudioList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getNetAudioData(index, item);
            }

            // By this point the get* methods have already written into the shared object; a blank
            // name only stops the device name, the system fields and the send.
            if (isNeedStop)
            {
                MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_EIN"));
            }
            else
            {
                if (isExVASDevice)
                {
                    Adapter.CVASData.mCVASData.m_Vas3606Cover.setDevName_EX(DeviceName.Text.Trim());
                }
                else
                {
                    Adapter.CVASData.mCVASData.m_Vas3606Cover.setDevName(DeviceName.Text.Trim());
                }
                // Logs the amplifier name bytes whichever device type is being saved.
                CommLibrary.IPProces.printAryByte("", (Adapter.CVASData.mCVASData.m_Vas3606Cover.m_DeviceName));
                // Each selected index is stored directly as a byte, and loadFromData restores it
                // as an index.
                Adapter.CVASData.mCVASData.m_Vas3606Cover.SystemWorkingMode = (byte)StandBy.SelectedIndex;
                Adapter.CVASData.mCVASData.m_Vas3606Cover.SystemPriority = (byte)SystemPriority.SelectedIndex;
                Adapter.CVASData.mCVASData.m_Vas3606Cover.SystemPowerOnMode = (byte)PowerOnMode.SelectedIndex;
                Adapter.CVASData.mCVASData.send_VAS_3606_Data(AppID, DeviceID, 0);


                setProgress(true, false);
                SavetoD_senderTimer.Start();
            }
        }

        /// <summary>
        /// Shows the zone range for this device's group. groupId is DeviceID / 256, and the range
        /// starts at 6 × groupId − 5 and spans six zones. For example DeviceID 515 gives group 2
        /// and "Zone 7-12".
        /// </summary>
        public void refreshZones()
        {
            int groupId = DeviceID / 256;
            int lowerLim = groupId + 5 * (groupId - 1);
            int upperLim = lowerLim + 5;

            string zoneLim = string.Format("Zone {0}-{1}", lowerLim, upperLim);

            tbZone.Text = zoneLim;
        }

        /// <summary>
        /// Writes the shared data object to a binary file chosen by the user. It saves the object
        /// as it stands, without copying edits that are still only in the controls.
        /// </summary>
        private void SaveToFile(object sender, RoutedEventArgs e)
        {
            var _dialog = new Microsoft.Win32.SaveFileDialog();
            string sub_Directory = AppDomain.CurrentDomain.BaseDirectory;
            _dialog.InitialDirectory = sub_Directory;
            _dialog.Filter = Adapter.IOVAS3606.fileFilter;
            _dialog.DefaultExt = Adapter.IOVAS3606.fileExeName;
            _dialog.RestoreDirectory = true;
            if (_dialog.ShowDialog() == true)
            {
                string path = _dialog.FileName;
                // Copies the current device name into the data object first, so the file carries
                // it.
                Adapter.CVASData.mCVASData.putDevNameToVas3606Cover();
                CSFileIO.FileIOUtility.WriteToBinaryFile(path, Adapter.CVASData.mCVASData.m_Vas3606Cover, false);
                MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_STS"));
                return;
            }
        }

        private void setAudioInputCheckBoxData(int index, CheckBox checkBox)
        {
            // Only a stored value of exactly 1 checks the box; any other byte leaves it unchecked.
            checkBox.IsChecked = (Adapter.CVASData.mCVASData.m_Vas3606Cover.BGMBusSaveEnable[Adapter.IOVAS3606.BGMBusSaveEnableIndex[index]] == 1 ? true : false);
        }

        private void setAudioInputControl_fromData(int index, Controls.PortControl portControl)
        {
            portControl.portname = Adapter.CVASData.mCVASData.m_Vas3606Cover.AudioInputControlDatas[index].getStrName();
            portControl.ComboBox1SelectedIndex = Adapter.CVASData.mCVASData.m_Vas3606Cover.AudioInputControlDatas[index].Priority;
        }

        private void setAudioOutputControl_fromData(int index, Controls.PortControl portControl)
        {
            portControl.portname = Adapter.CVASData.mCVASData.m_Vas3606Cover.AudioOutputControlDatas[index].getStrName();
        }

        /// <summary>
        /// Restores a control input's name, function and zone. The two special function bytes map
        /// back to list positions 16 and 17, and any other byte is used directly as the box index.
        /// </summary>
        private void setControlInData(int index, Controls.PortControl portControl)
        {
            portControl.portname = Adapter.CVASData.mCVASData.m_Vas3606Cover.ControlInputDatas[index].getStrName();

            var fun = Adapter.CVASData.mCVASData.m_Vas3606Cover.ControlInputDatas[index].Function;

            if (fun == Adapter.CDefine.VEmg_FaultResult)
                portControl.ComboBox1SelectedIndex = 16;
            else if (fun == Adapter.CDefine.VLevel_EOL)
                portControl.ComboBox1SelectedIndex = 17;
            else
                portControl.ComboBox1SelectedIndex = fun;

            setControlInputZoneSelect_WithData(index, portControl);
        }

        /// <summary>
        /// Replaces the zone list with the current sub-zone names and selects the stored zone.
        /// NoZoneSelect becomes the Max_ZoneSel placeholder, the same one the function-changed
        /// handler uses.
        /// </summary>
        private void setControlInputZoneSelect_WithData(int index, Controls.PortControl portControl)
        {
            var list = Adapter.CVASData.mCVASData.nameofSubZones(true);
            portControl.ComboBox3List = list;
            if (Adapter.CVASData.mCVASData.m_Vas3606Cover.ControlInputDatas[index].ZoneSelect != Adapter.CDefine.NoZoneSelect)
            {
                portControl.ComboBox3SelectedIndex = Adapter.CVASData.mCVASData.m_Vas3606Cover.ControlInputDatas[index].ZoneSelect;
            }
            else
            {
                portControl.ComboBox3SelectedIndex = Adapter.CDefine.Max_ZoneSel;
            }
        }

        private void setControlOutData(int index, Controls.PortControl portControl)
        {
            portControl.portname = Adapter.CVASData.mCVASData.m_Vas3606Cover.ControlOutputDatas[index].getStrName();
            portControl.ComboBox1SelectedIndex = Adapter.CVASData.mCVASData.m_Vas3606Cover.ControlOutputDatas[index].Function;
        }

        /// <summary>
        /// Also restores the port name. NoZoneSelect maps to Max_ZoneSel on extension devices and
        /// to Max_Zone on amplifier devices.
        /// </summary>
        private void setEmergencyZoneSelect_WithData(int index, Controls.PortControl portControl)
        {
            portControl.portname = Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].getStrName();
            var list = Adapter.CVASData.mCVASData.nameofSubZones(true);
            portControl.ComboBox3List = list;

            if (isExVASDevice)
            {
                if (Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].ZoneSelect != Adapter.CDefine.NoZoneSelect)
                {
                    portControl.ComboBox3SelectedIndex = Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].ZoneSelect;
                }
                else
                {
                    portControl.ComboBox3SelectedIndex = Adapter.CDefine.Max_ZoneSel;
                }
            }
            else
            {
                if (Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].ZoneSelect != Adapter.CDefine.NoZoneSelect)
                {
                    portControl.ComboBox3SelectedIndex = Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].ZoneSelect;
                }
                else
                {
                    portControl.ComboBox3SelectedIndex = Adapter.CDefine.Max_Zone;
                }
            }
        }

        /// <summary>
        /// Restores an emergency port. Extension devices and amplifier ports 4 and 5 use the
        /// sub-zone list and map VEmg_FaultResult to box index 16. Amplifier ports 0 to 3 use fixed
        /// zone lists and two-state or fixed function boxes, matching their encoding in
        /// getEmergencyData.
        /// </summary>
        private void setEmergencyData(int index, Controls.PortControl portControl)
        {
            portControl.portname = Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].getStrName();
            if (isExVASDevice)
            {
                var list = Adapter.CVASData.mCVASData.nameofSubZones(true);
                portControl.ComboBox3List = list;
                var stateOfExVAS = Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].Function;
                if (stateOfExVAS == Adapter.CDefine.VEmg_FaultResult)
                {
                    portControl.ComboBox1SelectedIndex = 16;
                }
                else
                {
                    portControl.ComboBox1SelectedIndex = stateOfExVAS;
                }
                setEmergencyZoneSelect_WithData(index, portControl);
            }
            else
            {
                if (index >= 4)
                {
                    var list = Adapter.CVASData.mCVASData.nameofSubZones(true);
                    portControl.ComboBox3List = list;

                    var emgFunction = Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].Function;
                    if (emgFunction == Adapter.CDefine.VEmg_FaultResult)
                    {
                        portControl.ComboBox1SelectedIndex = 16;
                    }
                    else
                    {
                        portControl.ComboBox1SelectedIndex = emgFunction;
                    }
                    setEmergencyZoneSelect_WithData(index, portControl);
                }
                else
                {
                    switch (index)
                    {
                        case 0:
                            var list_0 = new List<string>(Adapter.CDefine.List_AllZoneSel);
                            portControl.ComboBox3List = list_0;
                            portControl.ComboBox3SelectedIndex = 0;
                            var func_0 = Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].Function;
                            // Port 0 shows index 0 only when the stored function is VEvcuateLevel;
                            // any other byte selects index 1.
                            if (func_0 == Adapter.CDefine.VEvcuateLevel)
                                portControl.ComboBox1SelectedIndex = 0;
                            else
                                portControl.ComboBox1SelectedIndex = 1;

                            break;

                        case 1:
                            var list_1 = new List<string>(Adapter.CDefine.List_AllZoneSel);
                            portControl.ComboBox3List = list_1;
                            portControl.ComboBox3SelectedIndex = 0;

                            var func_1 = Adapter.CVASData.mCVASData.m_Vas3606Cover.EmergencyDatas[index].Function;
                            if (func_1 == Adapter.CDefine.VAlertLevel)
                                portControl.ComboBox1SelectedIndex = 0;
                            else
                                portControl.ComboBox1SelectedIndex = 1;
                            break;

                        case 2:
                            var list_2 = new List<string>(Adapter.CDefine.List_NonZoneSel);
                            portControl.ComboBox3List = list_2;
                            portControl.ComboBox3SelectedIndex = 0;
                            // Ports 2 and 3 store fixed constants on save, so their function boxes
                            // are simply reset to their short lists at index 0.
                            list_2 = new List<string>(Adapter.CDefine.EmgFunArray_shortIII); // 被移除 list.FunctionArray_Emg 兩筆選項， 所以在這邊的不要讓它顯示。
                            portControl.ComboBox1List = list_2;
                            portControl.ComboBox1SelectedIndex = 0;
                            break;

                        case 3:
                            var list_3 = new List<string>(Adapter.CDefine.List_NonZoneSel);
                            portControl.ComboBox3List = list_3;
                            portControl.ComboBox3SelectedIndex = 0;
                            list_3 = new List<string>(Adapter.CDefine.EmgFunArray_shortIV); // 被移除 list.FunctionArray_Emg 兩筆選項， 所以在這邊的不要讓它顯示。
                            portControl.ComboBox1List = list_3;
                            portControl.ComboBox1SelectedIndex = 0;
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets each routing box to the stored flag, where only 1 means checked. Boxes that
        /// FindName cannot locate are skipped.
        /// </summary>
        private void setNetAudioData(int index, Controls.PortControl portControl)
        {
            portControl.portname = Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].getStrName();
            var controlstring = "NetAudio" + index + "_Input1";
            var checkbox = FindName(controlstring) as CheckBox;
            if (checkbox != null)
            {
                checkbox.IsChecked = (Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].Input1 == 1 ? true : false);
            }
            controlstring = "NetAudio" + index + "_Input2";
            checkbox = FindName(controlstring) as CheckBox;
            if (checkbox != null)
            {
                checkbox.IsChecked = (Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].Input2 == 1 ? true : false);
            }
            controlstring = "NetAudio" + index + "_Input3";
            checkbox = FindName(controlstring) as CheckBox;
            if (checkbox != null)
            {
                checkbox.IsChecked = (Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].Input3 == 1 ? true : false);
            }
            controlstring = "NetAudio" + index + "_BGM";
            checkbox = FindName(controlstring) as CheckBox;
            if (checkbox != null)
            {
                checkbox.IsChecked = (Adapter.CVASData.mCVASData.m_Vas3606Cover.NetAudioDatas[index].BGM == 1 ? true : false);
            }
        }

        /// <summary>
        /// Opens the sub-zone dialog modally. Only when it closes with a true result is the zone
        /// preset load command sent to the device.
        /// </summary>
        private void ZoneSet(object sender, RoutedEventArgs e)
        {
            subZonWin = new SubZoneSettingWindow();
            subZonWin._parentWin = this;
            subZonWin.DeviceID = DeviceID;
            subZonWin.DeviceName = DeviceName.Text;
            subZonWin.AppID = AppID;

            var isLoad = subZonWin.ShowDialog();
            if (isLoad == true)
            {
                Debug.WriteLine("begin send cmd to load to 3606 zone preset ...");
                Adapter.CVASData.mCVASData.sendCMD_LoadtoVas3606_ZonePreset(AppID, DeviceID, 0);
            }
        }

        /// <summary>
        /// Resets the controls to defaults and then saves them the same way SaveBtn_Click does,
        /// except for the empty-name check. setDefaultConfig always fills in a device name.
        /// </summary>
        private void setDefault_click(object sender, RoutedEventArgs e)
        {
            var str = VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_C");
            var title = VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_T");
            if (MessageBox.Show(str, title, MessageBoxButton.YesNo) == MessageBoxResult.No)
                return;

            setDefaultConfig();
            isNeedStop = false;

            foreach (var item in AudioInputControlList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getAudioInputControlData(index, item);
            }

            foreach (var item in AudioInputCheckBoxControlList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getAudioInputCheckBoxControlData(index, item);
            }

            foreach (var item in AudioOutputControlList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getAudioOutputControlData(index, item);
            }

            foreach (var item in ControlInputList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getControlInputData(index, item);
            }
            foreach (var item in ControlOutputList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getControlOutputData(index, item);
            }
            foreach (var item in EmergencyList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getEmergencyData(index, item);
            }
            foreach (var item in NetAudioList)
            {
                var name = item.Name;
                var index = int.Parse(name.Split('_')[1]);
                getNetAudioData(index, item);
            }

            if (isNeedStop)
            {
                MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_EIN"));
            }
            else
            {
                if (isExVASDevice)
                {
                    Adapter.CVASData.mCVASData.m_Vas3606Cover.setDevName_EX(DeviceName.Text.Trim());
                }
                else
                {
                    Adapter.CVASData.mCVASData.m_Vas3606Cover.setDevName(DeviceName.Text.Trim());
                }
                CommLibrary.IPProces.printAryByte("", (Adapter.CVASData.mCVASData.m_Vas3606Cover.m_DeviceName));
                Adapter.CVASData.mCVASData.m_Vas3606Cover.SystemWorkingMode = (byte)StandBy.SelectedIndex;
                Adapter.CVASData.mCVASData.m_Vas3606Cover.SystemPriority = (byte)SystemPriority.SelectedIndex;
                Adapter.CVASData.mCVASData.m_Vas3606Cover.SystemPowerOnMode = (byte)PowerOnMode.SelectedIndex;
                Adapter.CVASData.mCVASData.send_VAS_3606_Data(AppID, DeviceID, 0);


                setProgress(true, false);
                SavetoD_senderTimer.Start();
            }
        }

        /// <summary>
        /// Rejects typed text that fails CDefine.InputCheck by marking the event handled, so the
        /// character never reaches the box.
        /// </summary>
        private void PortName_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            var p = new Adapter.CDefine();
            var str = e.Text;
            if (p.InputCheck(str))
            {
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clears a port name box that already holds text failing InputCheck when it gains focus,
        /// and tells the user why.
        /// </summary>
        private void PortName_GotFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox t = (System.Windows.Controls.TextBox)sender;
            var p = new Adapter.CDefine();
            var str = t.Text;
            if (p.InputCheck(str))
            {
            }
            else
            {
                t.Text = "";
                MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_IVC"));
            }
        }

        /// <summary>
        /// Clears failing text silently when focus leaves, so a blank name then trips isNeedStop on
        /// the next save.
        /// </summary>
        private void PortName_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox t = (System.Windows.Controls.TextBox)sender;
            var p = new Adapter.CDefine();
            var str = t.Text;
            if (p.InputCheck(str))
            {
            }
            else
            {
                t.Text = "";
                return;
            }
        }

        /// <summary>
        /// Restricts device name keys: any key pressed with Shift is dropped. Only digits, keypad
        /// digits, letters, Delete, Backspace, Tab and Enter pass, so space, punctuation and arrow
        /// keys are swallowed too.
        /// </summary>
        private void DeviceName_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            bool shift = (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0;
            if (shift)
            {
                e.Handled = true;
                return;
            }
            bool isLegal =  // 0~9 | 數字
                           (e.Key >= System.Windows.Input.Key.D0 && e.Key <= System.Windows.Input.Key.D9) ||
                           (e.Key >= System.Windows.Input.Key.NumPad0 && e.Key <= System.Windows.Input.Key.NumPad9) ||
                           (e.Key >= System.Windows.Input.Key.A && e.Key <= System.Windows.Input.Key.Z) ||
                           (e.Key == System.Windows.Input.Key.Delete || e.Key == System.Windows.Input.Key.Back ||
                            e.Key == System.Windows.Input.Key.Tab || e.Key == System.Windows.Input.Key.Enter);
            if (isLegal)
            {
            }
            else
            {
                e.Handled = true;
            }
        }
    }
}
