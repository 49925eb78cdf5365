/*
 * Edits the DSS-808 settings in the cover held by CVASData. updateFromData copies the eight
 * inputs, the eight network audio names and the system fields into the controls. SaveBtn_Click
 * writes them back, then starts the save through the base page. A file load swaps the cover object
 * and shows and sends it. Unlike the AD-40 page, this page has no BGM check boxes and no zone
 * list.
 */
using System.Collections.Generic;
using System.Windows;
using CommLibrary;
using VAS3000.Adapter;
using VAS3000.Controls;
using VAS3000.Language;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// Settings of the DSS-808 (app 46) in CVASData's DS08 cover: 8 audio inputs (name, priority),
    /// 8 network audio names, stand-by, system priority, Dante control and the name. The zone bytes
    /// are kept as the device or file gave them.
    /// </summary>
    public partial class DS08ConfigPage : DeviceConfigPage
    {
        private const string fileFilter = "DS08 File(*.DS08)|*.DS08";
        /// <summary>
        /// Entry i of each list matches index i of AudioInputControlDatas_DS08 and
        /// NetAudioDatas_DS08 in the cover.
        /// </summary>
        private List<PortControl> AudioInputControlList = new List<PortControl>();
        private List<PortControl> NetAudioList = new List<PortControl>();

        public DS08ConfigPage()
        {
            InitializeComponent();

            // The XAML must define AudioInput_0..7 and NetAudio_0..7. Each input's priority list
            // starts at the first entry of CDefine.PriorityArray.
            for (int i = 0; i < 8; i++)
            {
                PortControl pc = (PortControl)FindName("AudioInput_" + i);
                pc.ComboBox1List = new List<string>(CDefine.PriorityArray);
                pc.ComboBox1SelectedIndex = 0;
                AudioInputControlList.Add(pc);
                NetAudioList.Add((PortControl)FindName("NetAudio_" + i));
            }
            StandBy.ItemsSource = new List<string>(CDefine.StandByArray);
            StandBy.SelectedIndex = 0;
            // "1" to "128"; the stored byte is the index.
            List<string> priorities = new List<string>();
            for (int i = 0; i < 128; i++)
                priorities.Add((i + 1).ToString());
            SystemPriority.ItemsSource = priorities;
            SystemPriority.SelectedIndex = 0;
        }

        protected override void sendSave()
        {
            CVASData.mCVASData.send_DS08_Data(AppID, DeviceID, 0);
        }

        protected override void sendRecall()
        {
            CVASData.mCVASData.sendCMD_recallDS08(AppID, DeviceID);
        }

        protected override void sendDefault()
        {
            CVASData.mCVASData.sendCMD_DefaultSetDS08(AppID, DeviceID);
        }

        public override void updateFromData()
        {
            IODSS808 cover = CVASData.mCVASData.m_DSS808Cover;
            for (int i = 0; i < 8; i++)
            {
                AudioInputControlList[i].portname = cover.AudioInputControlDatas_DS08[i].getStrName();
                // The priority byte is the combo index, so a stored 0 selects the first priority
                // entry.
                AudioInputControlList[i].ComboBox1SelectedIndex = cover.AudioInputControlDatas_DS08[i].Priority;
                NetAudioList[i].portname = cover.NetAudioDatas_DS08[i].getStrName();
            }
            StandBy.SelectedIndex = cover.SystemWorkingMode;
            SystemPriority.SelectedIndex = cover.SystemPriority;
            // Only the value 1 checks the box. Any other byte, such as 2, shows as unchecked and
            // is saved back as 0.
            DanteControl.IsChecked = cover.IsDanteControl == 1;
            DeviceName.Text = UtilCover.bytesToString(cover.m_DeviceName, 16).Trim();
            // The device ID is printed as two lowercase hex digits, for example 46 as "2e".
            Title.Text = " Device Name :" + DeviceName.Text + "  Device ID :" + DeviceID.ToString("x2");
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // The confirmation box appears only after the name check passes.
            if (!PageUtil.checkDevName(DeviceName.Text) || !PageUtil.ask("MSGBOX_STD"))
                return;
            IODSS808 cover = CVASData.mCVASData.m_DSS808Cover;
            bool isNeedStop = false;
            // portName may set isNeedStop through ref for any of the 16 ports. The names and
            // priorities written before the check stay in the cover if the save is then abandoned.
            for (int i = 0; i < 8; i++)
            {
                cover.AudioInputControlDatas_DS08[i].Name = PageUtil.portName(AudioInputControlList[i], ref isNeedStop);
                cover.AudioInputControlDatas_DS08[i].Priority = (byte)AudioInputControlList[i].ComboBox1SelectedIndex;
                cover.NetAudioDatas_DS08[i].Name = PageUtil.portName(NetAudioList[i], ref isNeedStop);
            }
            if (isNeedStop)
            {
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_EIN"));
                return;
            }
            cover.SystemWorkingMode = (byte)StandBy.SelectedIndex;
            // Index 127, shown as "128", is stored as 127.
            cover.SystemPriority = (byte)SystemPriority.SelectedIndex;
            cover.IsDanteControl = (byte)(DanteControl.IsChecked == true ? 1 : 0);
            cover.setDevName(DeviceName.Text.Trim());
            // This starts the save through the base page with sendSave and the save-to-device
            // timer.
            start(true, sendSave, SavetoD_senderTimer);
        }

        private void SaveToFile(object sender, RoutedEventArgs e)
        {
            PageUtil.saveFile(fileFilter, CVASData.mCVASData.m_DSS808Cover);
        }

        private void LoadFromFile(object sender, RoutedEventArgs e)
        {
            // If the result is null, the current cover is kept.
            IODSS808 cover = PageUtil.loadFile<IODSS808>(fileFilter);
            if (cover == null)
                return;
            // The whole object is replaced, including the zone bytes this page never edits.
            CVASData.mCVASData.m_DSS808Cover = cover;
            showAndSend();
        }
    }
}
