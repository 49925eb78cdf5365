using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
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
    public partial class DS08ConfigPage : Page
    {
        public int AppID;
        public int DeviceID;
        public DispatcherTimer SavetoD_senderTimer = new DispatcherTimer();
        public DispatcherTimer LoadfromD_senderTimer = new DispatcherTimer();
        public DispatcherTimer Default_senderTimer = new DispatcherTimer();
        private DispatcherTimer progressTimer = new DispatcherTimer();
        private int timercount = 0;
        private const string fileFilter = "DS08 File(*.DS08)|*.DS08";
        private List<PortControl> AudioInputControlList = new List<PortControl>();
        private List<PortControl> NetAudioList = new List<PortControl>();

        public DS08ConfigPage()
        {
            InitializeComponent();
            progressTimer.Interval = new TimeSpan(0, 0, 2);
            progressTimer.Tick += (s, e) => { progresses.Visibility = Visibility.Hidden; progressTimer.Stop(); };
            SavetoD_senderTimer.Interval = LoadfromD_senderTimer.Interval = Default_senderTimer.Interval = new TimeSpan(0, 0, 3);
            SavetoD_senderTimer.Tick += (s, e) => resend(SavetoD_senderTimer, () => CVASData.mCVASData.send_DS08_Data(AppID, DeviceID, 0));
            LoadfromD_senderTimer.Tick += (s, e) => resend(LoadfromD_senderTimer, () => CVASData.mCVASData.sendCMD_recallDS08(AppID, DeviceID));
            Default_senderTimer.Tick += (s, e) => resend(Default_senderTimer, () => CVASData.mCVASData.sendCMD_DefaultSetDS08(AppID, DeviceID));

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

        // Sends again on each tick, six times at most.
        private void resend(DispatcherTimer timer, Action send)
        {
            send();
            if (++timercount > 5)
                timer.Stop();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            reload();
        }

        public void reload()
        {
            if (DeviceID != 0)
            {
                timercount = 0;
                setProgress(false, false);
                CVASData.mCVASData.sendCMD_recallDS08(AppID, DeviceID);
                LoadfromD_senderTimer.Start();
            }
        }

        public void setProgress(bool isSaveMode, bool isFinished)
        {
            progresses.Visibility = Visibility.Visible;
            finished.Visibility = isFinished ? Visibility.Visible : Visibility.Collapsed;
            progressing.Visibility = isFinished ? Visibility.Collapsed : Visibility.Visible;
            WarningMSG.Text = LocalizationXamlManager.GetString(isFinished ? (isSaveMode ? "Page_SE" : "Page_LE") : (isSaveMode ? "Page_save" : "Page_load"));
            if (isFinished)
                progressTimer.Start();
        }

        public void updateFromData()
        {
            IODSS808 cover = CVASData.mCVASData.m_DSS808Cover;
            for (int i = 0; i < 8; i++)
            {
                AudioInputControlList[i].portname = cover.AudioInputControlDatas_DS08[i].getStrName();
                AudioInputControlList[i].ComboBox1SelectedIndex = cover.AudioInputControlDatas_DS08[i].Priority;
                NetAudioList[i].portname = cover.NetAudioDatas_DS08[i].getStrName();
            }
            StandBy.SelectedIndex = cover.SystemWorkingMode;
            SystemPriority.SelectedIndex = cover.SystemPriority;
            DanteControl.IsChecked = cover.IsDanteControl == 1;
            DeviceName.Text = UtilCover.bytesToString(cover.m_DeviceName, 16).Trim();
            Title.Text = " Device Name :" + DeviceName.Text + "  Device ID :" + DeviceID.ToString("x2");
        }

        private void setDefault_click(object sender, RoutedEventArgs e)
        {
            if (!PageUtil.ask("MSGBOX_PAGE_RESET"))
                return;
            timercount = 0;
            setProgress(false, false);
            CVASData.mCVASData.sendCMD_DefaultSetDS08(AppID, DeviceID);
            Default_senderTimer.Start();
        }

        private void LoadBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!PageUtil.ask("MSGBOX_LFD"))
                return;
            timercount = 0;
            setProgress(false, false);
            CVASData.mCVASData.sendCMD_recallDS08(AppID, DeviceID);
            LoadfromD_senderTimer.Start();
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!PageUtil.checkDevName(DeviceName.Text) || !PageUtil.ask("MSGBOX_STD"))
                return;
            IODSS808 cover = CVASData.mCVASData.m_DSS808Cover;
            bool isNeedStop = false;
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
            cover.SystemPriority = (byte)SystemPriority.SelectedIndex;
            cover.IsDanteControl = (byte)(DanteControl.IsChecked == true ? 1 : 0);
            cover.setDevName(DeviceName.Text.Trim());
            timercount = 0;
            setProgress(true, false);
            CVASData.mCVASData.send_DS08_Data(AppID, DeviceID, 0);
            SavetoD_senderTimer.Start();
        }

        private void SaveToFile(object sender, RoutedEventArgs e)
        {
            PageUtil.saveFile(fileFilter, CVASData.mCVASData.m_DSS808Cover);
        }

        // As the sibling pages: the file's settings are shown and sent to the device at once.
        private void LoadFromFile(object sender, RoutedEventArgs e)
        {
            IODSS808 cover = PageUtil.loadFile<IODSS808>(fileFilter);
            if (cover == null)
                return;
            CVASData.mCVASData.m_DSS808Cover = cover;
            updateFromData();
            setProgress(true, false);
            CVASData.mCVASData.send_DS08_Data(AppID, DeviceID, 0);
        }
    }
}
