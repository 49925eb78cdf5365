/*
 * Edits the AD-40 settings that live in the single cover object held by CVASData. The constructor
 * looks up the per-port controls by name and fills the choice lists. updateFromData copies the
 * cover into the controls, and SaveBtn_Click copies the controls back before the save is sent.
 * sendSave, sendRecall and sendDefault are the hooks the base page calls to reach the device.
 * Loading a file swaps the cover object itself.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CommLibrary;
using VAS3000.Adapter;
using VAS3000.Controls;
using VAS3000.Language;
using VAS3000.MyPages.FactoryPages;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// Settings of the AD-40 (app 49) in CVASData's AD40 cover, as PXEConfigPage does for the PXE:
    /// 3 audio inputs (name, priority, BGM bus), 3 network audio names, stand-by, system priority,
    /// zone and name; the DSP button opens AD40DSPWin, which GeneralPage refreshes through here.
    /// </summary>
    public partial class AD40ConfigPage : DeviceConfigPage
    {
        /// <summary>
        /// DSPSet sets this field and clears it when the dialog closes. While no DSP window is
        /// open, the three refresh methods therefore do nothing.
        /// </summary>
        public AD40DSPWin dspwin;
        private const string fileFilter = "AD40 File(*.AD40)|*.AD40";
        /// <summary>
        /// In these three lists, entry i belongs to input or network port i of the cover's arrays.
        /// updateFromData and SaveBtn_Click both depend on that matching order.
        /// </summary>
        private List<PortControl> AudioInputControlList = new List<PortControl>();
        private List<CheckBox> AudioInputCheckBoxControlList = new List<CheckBox>();
        private List<PortControl> NetAudioList = new List<PortControl>();

        public AD40ConfigPage()
        {
            InitializeComponent();

            // The XAML must define AudioInput_0..2, AudioInputCheck_0..2 and NetAudio_0..2. A
            // missing name makes FindName return null, and the setter on the next line then
            // throws.
            for (int i = 0; i < 3; i++)
            {
                PortControl pc = (PortControl)FindName("AudioInput_" + i);
                pc.ComboBox1List = new List<string>(CDefine.PriorityArray);
                pc.ComboBox1SelectedIndex = 0;
                AudioInputControlList.Add(pc);
                AudioInputCheckBoxControlList.Add((CheckBox)FindName("AudioInputCheck_" + i));
                NetAudioList.Add((PortControl)FindName("NetAudio_" + i));
            }
            StandBy.ItemsSource = new List<string>(CDefine.StandByArray);
            StandBy.SelectedIndex = 0;
            // "1" to "128"; the stored byte is the index.
            List<string> priorities = new List<string>();
            List<string> zones = new List<string>();
            // A single loop fills both lists. The priorities stop at 128 entries, while the zones
            // run from "Zone 0" to "Zone 255", so the selected index equals the zone byte (for
            // example "Zone 5" is 5).
            for (int i = 0; i < 256; i++)
            {
                if (i < 128)
                    priorities.Add((i + 1).ToString());
                zones.Add(string.Format("Zone {0}", i));
            }
            SystemPriority.ItemsSource = priorities;
            SystemPriority.SelectedIndex = 0;
            tbZone.ItemsSource = zones;
            tbZone.SelectedIndex = 0;
        }

        protected override void sendSave()
        {
            CVASData.mCVASData.send_AD40_Data(AppID, DeviceID, 0);
        }

        protected override void sendRecall()
        {
            CVASData.mCVASData.sendCMD_recallAD40(AppID, DeviceID);
        }

        protected override void sendDefault()
        {
            CVASData.mCVASData.sendCMD_DefaultSetAD40(AppID, DeviceID);
        }

        public override void updateFromData()
        {
            IO40D cover = CVASData.mCVASData.miO40DCover;
            for (int i = 0; i < 3; i++)
            {
                AudioInputControlList[i].portname = cover.ControlInputDatas[i].getStrName();
                // Stored bytes are used directly as list indexes. A priority byte of 0 therefore
                // selects the first entry of CDefine.PriorityArray.
                AudioInputControlList[i].ComboBox1SelectedIndex = cover.ControlInputDatas[i].Priority;
                AudioInputCheckBoxControlList[i].IsChecked = cover.BGMBusSaveEnable[i] == 1;
                NetAudioList[i].portname = cover.ControlOutputDatas[i].getStrName();
            }
            StandBy.SelectedIndex = cover.SystemWorkingMode;
            // For example, a stored SystemPriority of 9 shows the entry "10".
            SystemPriority.SelectedIndex = cover.SystemPriority;
            tbZone.SelectedIndex = cover.ZoneSelectIndex75;
            DeviceName.Text = UtilCover.bytesToString(cover.m_DeviceName, 16).Trim();
            // The device ID is printed as two lowercase hex digits, so 10 appears as "0a".
            Title.Text = " Device Name :" + DeviceName.Text + "  Device ID :" + DeviceID.ToString("x2");
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // The name is checked first, and the confirmation box is shown only when the name
            // passes, because || short-circuits.
            if (!PageUtil.checkDevName(DeviceName.Text) || !PageUtil.ask("MSGBOX_STD"))
                return;
            IO40D cover = CVASData.mCVASData.miO40DCover;
            bool isNeedStop = false;
            // isNeedStop is passed by ref to each portName call, and any call can set it. Names
            // and priorities are written into the cover before the check below. On a stop, those
            // port values stay changed while stand-by, priority, zone and name keep their old
            // values.
            for (int i = 0; i < 3; i++)
            {
                cover.ControlInputDatas[i].Name = PageUtil.portName(AudioInputControlList[i], ref isNeedStop);
                cover.ControlInputDatas[i].Priority = (byte)AudioInputControlList[i].ComboBox1SelectedIndex;
                cover.BGMBusSaveEnable[i] = (byte)(AudioInputCheckBoxControlList[i].IsChecked == true ? 1 : 0);
                cover.ControlOutputDatas[i].Name = PageUtil.portName(NetAudioList[i], ref isNeedStop);
            }
            if (isNeedStop)
            {
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_EIN"));
                return;
            }
            // The combo indexes are cast to bytes unchanged. A zone index of 255 is still 255,
            // since the zone list has 256 entries.
            cover.SystemWorkingMode = (byte)StandBy.SelectedIndex;
            cover.SystemPriority = (byte)SystemPriority.SelectedIndex;
            cover.ZoneSelectIndex75 = (byte)tbZone.SelectedIndex;
            cover.setDevName(DeviceName.Text.Trim());
            // The save is started through the base page with sendSave and the save-to-device
            // timer.
            start(true, sendSave, SavetoD_senderTimer);
        }

        private void SaveToFile(object sender, RoutedEventArgs e)
        {
            PageUtil.saveFile(fileFilter, CVASData.mCVASData.miO40DCover);
        }

        private void LoadFromFile(object sender, RoutedEventArgs e)
        {
            // A null result leaves the current cover and the controls as they were.
            IO40D cover = PageUtil.loadFile<IO40D>(fileFilter);
            if (cover == null)
                return;
            // The reference is replaced, not copied into, so anything still holding the old cover
            // keeps the old values.
            CVASData.mCVASData.miO40DCover = cover;
            showAndSend();
        }

        private void DSPSet(object sender, RoutedEventArgs e)
        {
            // A new window is made each time. ShowDialog blocks until it closes, so dspwin is
            // non-null only during that time.
            dspwin = new AD40DSPWin();
            dspwin.appID = AppID;
            dspwin.devID = DeviceID;
            dspwin.ShowDialog();
            dspwin = null;
        }

        public void refreshDSPMeter()
        {
            if (dspwin != null)
                dspwin.MeterChange();
        }

        public void refreshDSPWinpage()
        {
            if (dspwin != null)
                dspwin.updateDspPage(0);
        }

        /// <summary>
        /// chindex is handed on unchanged to the window's EQ update.
        /// </summary>
        public void refreshDSPWin_EQFlatPart(int chindex)
        {
            if (dspwin != null)
                dspwin.updateWholeEQControl_fromData(chindex);
        }
    }
}
