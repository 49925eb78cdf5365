/*
 * A WPF page that edits the settings of one RFM or RPM device, all held in the shared
 * mCVASData.m_RPMCover object: per-zone key function, message choice and zone membership bytes,
 * plus priority, chime and mic volume, max zone count, talk key and names. Most control handlers
 * write straight into that shared object, and the device and file commands read or replace it as a
 * whole. Save, load and reset send one command at once and then start a DispatcherTimer that
 * resends it until the shared static timercount reaches 5. AppID and DeviceID must be set before
 * the Loaded event runs reload. The temp key-function and message arrays in mCVASData hold unsaved
 * per-zone edits, and refreshZonePage reads them when the user switches zones.
 */
using System;
using System.IO;
using System.Security.Authentication.ExtendedProtection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using VAS3000.Adapter;
using Lib.Controls;
using System.Collections.ObjectModel;
using CSFileIO;
using VAS3000.ZoneControl;
using VAS3000.Language;
using CommLibrary;
using System.Windows.Threading;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using static VAS3000.Adapter.CVASData;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// Interaction logic for VAS64RFMSettingPage.xaml
    /// </summary>
    public partial class VAS64RFMSettingPage : Page
    {
        /// <summary>
        /// Compared with AprotocolID.RFM and AprotocolID.WDRPM to pick the key function list, the
        /// file type and whether the talk key is used. It is also passed, with DeviceID, to every
        /// command sent.
        /// </summary>
        public int AppID = 0;
        public int DeviceID = 0;
        private ObservableCollection<IPort> _InputPorts = new ObservableCollection<IPort>();
        private ObservableCollection<IPort> _OutputPorts = new ObservableCollection<IPort>();
        /// <summary>
        /// Static, so it is shared by all three resend timers and every instance of the page. Each
        /// start path resets it to 0, and the running timer stops once it reaches 5.
        /// </summary>
        public static int timercount = 0;
        public DispatcherTimer SavetoD_senderTimer = new DispatcherTimer();
        public DispatcherTimer LoadfromD_senderTimer = new DispatcherTimer();
        public DispatcherTimer Default_senderTimer = new DispatcherTimer();
        /// <summary>
        /// Refreshed from getMainDeviceCount before each zone page redraw and passed to
        /// m_rowZone.setDeviceCount.
        /// </summary>
        private int currentMaxDevice;

        public bool res = false;
        /// <summary>
        /// The index into this list is the key function byte stored per zone: 0 Zone Select, 1
        /// Message Broadcast, 2 and 3 the failure keys. Only 0 and 1 allow zone editing, and only 1
        /// enables the message choice.
        /// </summary>
        public string[] Str_Key_FunRFM = new string[] { "Zone Select", "Message Broadcast", "Failure Reset", "Failure Acknowledgment" };
        public string[] Str_Key_FunRPM = new string[] { "Zone Select", "Message Broadcast" };
        SaveFileDialog saveDialog = new SaveFileDialog();
        OpenFileDialog openDialog = new OpenFileDialog();

        public VAS64RFMSettingPage()
        {
            // InitializeComponent has to run first because InitUI wires events on the named
            // controls it creates.
            InitializeComponent();
            InitUI();
        }

        public void InitUI()
        {
            // The spinner ranges from 1 to the number of zone rows in m_rpmData.
            // onSpinChangeHandle turns its value minus one into the selected zone index.
            this.MaxZoneSetSpin.Minimum = 1;
            this.MaxZoneSetSpin.Maximum = mCVASData.m_RPMCover.m_rpmData.Length;
            this.MaxZoneSetSpin.onSpinValueClickChangeEvent += new SpinnerControl.spinValueClickChange(onSpinChangeHandle);

            this.m_zonGroup.m_ZoneGroupClickEvent += new ZoneGroup.OnZoneGrupSelectEvent(m_zonGroup_m_ZoneGroupClickEvent);

            this.m_rowZone.m_OnPageZoneClickEvent += new RowZoneUnit.OnPageZoneClickEvent(m_rowZone_m_OnPageZoneClickEvent);
            this.KeyFunction.SelectionChanged += new SelectionChangedEventHandler(KeyFunction_SelectionChanged);
            this.MsgSelect.SelectionChanged += new SelectionChangedEventHandler(MsgSelect_SelectionChanged);

            // The timers only get their interval and handler here; reload and the button handlers
            // start them. For example, a save sends at once and then at 9, 18, 27, 36 and 45 s,
            // and stops when timercount hits 5.
            if (SavetoD_senderTimer == null) SavetoD_senderTimer = new DispatcherTimer();
            SavetoD_senderTimer.Interval = new System.TimeSpan(0, 0, 9);
            SavetoD_senderTimer.Tick += new System.EventHandler(Save_Tick);

            if (LoadfromD_senderTimer == null) LoadfromD_senderTimer = new DispatcherTimer();
            LoadfromD_senderTimer.Interval = new TimeSpan(0, 0, 3);
            LoadfromD_senderTimer.Tick += new EventHandler(Load_Tick);

            if (Default_senderTimer == null) Default_senderTimer = new DispatcherTimer();
            Default_senderTimer.Interval = new TimeSpan(0, 0, 3);
            Default_senderTimer.Tick += new EventHandler(Default_Tick);

            // Shows "1" to "128", but the selection index is what gets stored as m_priority, so
            // the displayed "1" is stored as 0.
            String[] priorityList = new String[128];
            for (int i = 0; i < 128; i++)
            {
                priorityList[i] = (i + 1).ToString();
            }
            this.Priority.ItemsSource = priorityList;
            Priority.SelectedIndex = 0;

            this.ChimeVol.onSpinValueClickChangeEvent += new SpinnerControl.spinValueClickChange(onMySpinChangeHandle);
            this.MicVol.onSpinValueClickChangeEvent += new SpinnerControl.spinValueClickChange(onMySpinChangeHandle);

            this.cbxTalk.SelectionChanged += new SelectionChangedEventHandler(talkKeyFun_selectionCHanged);
            this.Priority.SelectionChanged += new SelectionChangedEventHandler(priority_selectionChanged);
            //initialize other data

            string[] tonelist = new String[16];
            for (int i = 1; i <= 16; i++)
            {
                tonelist[i - 1] = "Tone" + i;
            }

            string[] chimefivelist = new String[71];
            for (int i = 0; i < chimefivelist.Length; i++)
            {
                chimefivelist[i] = (0.1 * i + 1).ToString() + "s";

            }


            // Holds "-10" to "10", the same offset of 10 that gFunVol applies to volume spinner
            // values.
            string[] voicelist = new String[21];
            for (int i = 0; i < voicelist.Length; i++)
            {
                voicelist[i] = (i - 10).ToString();
            }

            // 32 message names. The selected index is stored per zone in messageSelectIndex.
            string[] msgs = new String[32];
            for (int i = 0; i < 32; i++)
            {
                msgs[i] = "User Message " + (i + 1);
            }

            MsgSelect.ItemsSource = msgs;
            // The volume spinners show "0" until setOtherDatasfromDevice replaces the text with dB
            // values from the device data.
            ChimeVol.valueTxt = "0";
            MicVol.valueTxt = "0";
        }

        /// <summary>
        /// 发送数据超时控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Save_Tick(object sender, EventArgs e)
        {
            // Resends the whole RPM data block. Each tick counts toward the limit of 5 shared with
            // the other timers.
            mCVASData.send_RPM_Data_toDevice(AppID, DeviceID, 0);

            timercount++;
            if (timercount >= 5) SavetoD_senderTimer.Stop();

        }

        private void Load_Tick(object sender, EventArgs e)
        {
            // Repeats the recall request every 3 s until the shared count reaches 5.
            mCVASData.sendCMD_recallRPM_Data(AppID, DeviceID);
            timercount++;
            if (timercount >= 5) LoadfromD_senderTimer.Stop();

        }


        private void Default_Tick(object sender, EventArgs e)
        {
            // Repeats the default-settings command every 3 s until the shared count reaches 5.
            mCVASData.sendCMD_DefaultSetRPM(AppID, DeviceID);

            timercount++;
            if (timercount >= 5) Default_senderTimer.Stop();

        }


        /// <summary>
        /// 发送优先级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void priority_selectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo index is stored directly as the priority byte. This is the only handler
            // that checks m_RPMCover for null first.
            int cindex = (sender as TComboBox).SelectedIndex;

            if (mCVASData.m_RPMCover != null)
                mCVASData.m_RPMCover.m_priority = (byte)cindex;
        }

        private void talkKeyFun_selectionCHanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the talk key index as given. setOtherDatasfromDevice shows stored values of 2
            // or more as 0.
            int cindex = (sender as ComboBox).SelectedIndex;

            mCVASData.m_RPMCover.m_talkFunKey = (byte)cindex;
        }


        /// <summary>
        /// Dispatches on the spinner's iTag: 0 sets priority with plain text, and 1 and 2 set chime
        /// and mic volume. For volumes the raw value is stored and shown in dB, so a value of 7
        /// stores 7 and displays "-3dB".
        /// </summary>
        private void onMySpinChangeHandle(object sender, int cvalue, EQFragType etype, int itg, EventArgs e)
        {
            SpinnerControl spincontrol = (SpinnerControl)sender;
            string valueTxt = string.Empty;
            switch (spincontrol.iTag)
            {
                case 0:
                    valueTxt = cvalue.ToString();
                    mCVASData.m_RPMCover.m_priority = (byte)cvalue;
                    break;

                case 1:
                    valueTxt = gFunVol(cvalue);
                    mCVASData.m_RPMCover.m_chimeVolume = (byte)cvalue;
                    break;

                case 2:
                    valueTxt = gFunVol(cvalue);
                    mCVASData.m_RPMCover.m_micVolume = (byte)cvalue;
                    break;

            }

            spincontrol.valueTxt = valueTxt;
        }

        /// <summary>
        /// Offsets by 10 and adds "dB": 0 becomes "-10dB", 10 becomes "0dB" and 20 becomes "10dB".
        /// </summary>
        public string gFunVol(int index)
        {
            return (index - 10).ToString() + "dB";
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            reload();
        }

        /// <summary>
        /// Resets the shared count and shows the loading progress. It then rebuilds the key
        /// function list by protocol and sends a recall, and the load timer repeats it. Finally it
        /// redraws the selected zone from the saved data.
        /// </summary>
        public  void reload()
        {
            timercount = 0;
            setProgress(false, false);
            this.KeyFunction.Items.Clear();
            // RFM gets all four key functions and hides the talk panel. Any other AppID gets the
            // two RPM functions and shows the talk panel, defaulting to its first entry.
            if (AppID == (int)AprotocolID.RFM)
            {
                for (int i = 0; i < this.Str_Key_FunRFM.Length; i++)
                    this.KeyFunction.Items.Add(this.Str_Key_FunRFM[i]);
                this.stkpanTalk.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                for (int i = 0; i < 2; i++)
                    this.KeyFunction.Items.Add(this.Str_Key_FunRPM[i]);
                this.stkpanTalk.Visibility = System.Windows.Visibility.Visible;
                this.cbxTalk.SelectedIndex = 0;

            }

            // The first request goes out at once. The timer then repeats it every 3 s, stopping
            // after five ticks.
            mCVASData.sendCMD_recallRPM_Data(AppID, DeviceID);
            LoadfromD_senderTimer.Start();

            // False means the key function and message choice come from m_RPMCover rather than the
            // temp arrays.
            checkRowZoneTurn(false);
        }


        /// <summary>
        /// Stores the max zone count and also moves the selection to the last zone in range. For
        /// example, a value of 8 selects zone index 7, and the group and zone page are then
        /// redrawn.
        /// </summary>
        private void onSpinChangeHandle(object sender, int cvalue, EQFragType etype, int itg, EventArgs e)
        {
            mCVASData.m_RPMCover.m_maxZoneSetting = (byte)cvalue;
            MaxZoneSetSpin.valueTxt = cvalue.ToString();

            this.m_zonGroup.selZoneIndex = cvalue - 1;
            checkRowZoneTurn(false);
        }


        /// <summary>
        /// Tells the zone group how many zones to show from m_maxZoneSetting, then refreshes the
        /// device count and redraws the selected zone. isTempRefresh picks the temp arrays over the
        /// saved ones.
        /// </summary>
        public void checkRowZoneTurn(bool isTempRefresh)
        {

            this.m_zonGroup.setRowZoneShare(mCVASData.m_RPMCover.m_maxZoneSetting);

            currentMaxDevice = mCVASData.getMainDeviceCount();
            refreshZonePage(isTempRefresh);
        }

        /// <summary>
        /// Replaces the selected zone's stored bytes with the first 50 bytes sent by the row
        /// control. Array.Copy throws if mdata or the stored row is shorter than 50.
        /// </summary>
        void m_rowZone_m_OnPageZoneClickEvent(int devindex, byte[] mdata, RoutedEventArgs e)
        {
            int selindex = this.m_zonGroup.selZoneIndex;
            mCVASData.ClearZonedataWithIndex(selindex);
            IPProces.printAryByte("click first  " + mdata.Length + "  pagezoneindex " + selindex + "    --->" + mCVASData.m_RPMCover.m_rpmData[selindex].Length, mdata);
            Array.Copy(mdata, 0, mCVASData.m_RPMCover.m_rpmData[selindex], 0, 50);
            IPProces.printAryByte("click ", mCVASData.m_RPMCover.m_rpmData[selindex]);
        }

        /// <summary>
        /// Uses a temp refresh so unsaved key function and message choices made on other zones
        /// reappear when the user returns to them.
        /// </summary>
        void m_zonGroup_m_ZoneGroupClickEvent(int index, MouseButtonEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("mgroup outside clickzone item index is " + index);
            currentMaxDevice = mCVASData.getMainDeviceCount();
            refreshZonePage(true);
        }


        private void refreshZonePage(bool isTempRefresh = false)
        {
            int selindex = this.m_zonGroup.selZoneIndex;
            // Starts from the saved key function of the selected zone. A temp refresh overrides it
            // with the pending edit.
            byte functionIndex = mCVASData.m_RPMCover.keyFunction[selindex];
            if (isTempRefresh)
            {
                functionIndex = mCVASData.m_tempRPMKeyFun[selindex];
                // Temp values above 10 fall back to 0 (Zone Select), so setSelectindex always gets
                // an index in a usable range.
                if (functionIndex > 10) functionIndex = 0;
            }

            System.Diagnostics.Debug.WriteLine("keyfunction " + selindex + " is " + functionIndex);
            KeyFunction.setSelectindex(functionIndex);
            // Zone Select and Message Broadcast (0, 1) allow editing zone membership. The failure
            // keys (2, 3) lock the zone grid and the select/clear buttons.
            if (functionIndex < 2)
            {
                this.zonScrol.IsEnabled = true;
                this.btnClearAll.IsEnabled = true;
                this.btnSelAll.IsEnabled = true;
            }
            else
            {
                this.zonScrol.IsEnabled = false;
                this.btnClearAll.IsEnabled = false;
                this.btnSelAll.IsEnabled = false;
            }


            // Loads the selected zone's 50 membership bytes into the row control before it is
            // redrawn in the queued block.
            Array.Copy(mCVASData.m_RPMCover.m_rpmData[selindex], this.m_rowZone.m_singleZoneByte, 50);

            IPProces.printAryByte("Zone Data Click :", this.m_rowZone.m_singleZoneByte);
            // Copied into a local so the queued lambda uses this call's value.
            int cindex = functionIndex;

            // Queued on the dispatcher, so it runs after the current handler. upColor is hidden
            // only for Zone Select, and the message combo is enabled only for Message Broadcast.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                if (cindex == 0)
                    upColor.Visibility = System.Windows.Visibility.Collapsed;
                else
                    upColor.Visibility = System.Windows.Visibility.Visible;


                if (this.MsgSelect != null)
                    this.MsgSelect.IsEnabled = cindex == 1;

                // A temp refresh shows the pending message choice instead of the saved one,
                // matching the key function source above.
                int selectMsgindex = mCVASData.m_RPMCover.messageSelectIndex[selindex];
                if (isTempRefresh)
                {
                    selectMsgindex = mCVASData.m_tempMsgSelindex[selindex];
                }
                MsgSelect.setSelectindex(selectMsgindex);

                //initialize the rowZone pages with max Devices
                this.m_rowZone.setDeviceCount(currentMaxDevice);
                this.m_rowZone.refreshAllSingPorts();
            }
            ));
        }



        private void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            // Clears the stored row for the selected zone, then copies it into the row control and
            // redraws, so the screen matches the data.
            int selindex = this.m_zonGroup.selZoneIndex;
            System.Diagnostics.Debug.WriteLine("will refresh page tab is : " + selindex);
            mCVASData.ClearZonedataWithIndex(selindex);
            Array.Copy(mCVASData.m_RPMCover.m_rpmData[selindex], this.m_rowZone.m_singleZoneByte, 50);
            this.m_rowZone.refreshAllSingPorts();
        }

        private void btnSelAll_Click(object sender, RoutedEventArgs e)
        {
            // Sets every byte of the selected zone through mCVASData, then mirrors 50 bytes into
            // the row control and redraws.
            int selindex = this.m_zonGroup.selZoneIndex;
            System.Diagnostics.Debug.WriteLine("will refresh page tab is : " + selindex);
            mCVASData.SetAllZonedataWithIndex(selindex);

            System.Diagnostics.Debug.WriteLine("source Length: " + mCVASData.m_RPMCover.m_rpmData[selindex].Length);
            System.Diagnostics.Debug.WriteLine("target Length: " + this.m_rowZone.m_singleZoneByte.Length);
            Array.Copy(mCVASData.m_RPMCover.m_rpmData[selindex], this.m_rowZone.m_singleZoneByte,50);
            this.m_rowZone.refreshAllSingPorts();
        }

        private void loadBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Passing false for isFinished shows the in-progress view with save or load text. Passing
        /// true shows the finished view, then hides the whole panel after 2 s. isSaveMode only
        /// picks which text keys are used.
        /// </summary>
        public void setProgress(bool isSaveMode ,bool isFinished)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                if (isFinished)
                {
                    progresses.Visibility = System.Windows.Visibility.Visible;
                    finished.Visibility = System.Windows.Visibility.Visible;
                    progressing.Visibility = System.Windows.Visibility.Collapsed;
                    WarningMSG.Text = isSaveMode ? LocalizationXamlManager.GetString("Page_SE") : LocalizationXamlManager.GetString("Page_LE");
                    // progressTimer_Tick sets the field to null, so each later finish creates a
                    // fresh timer. Each timer therefore gets its Tick handler only once.
                    if (progressTimer == null)
                        progressTimer = new DispatcherTimer();
                    progressTimer.Interval = new System.TimeSpan(0, 0, 2);
                    progressTimer.Tick += new System.EventHandler(progressTimer_Tick);
                    progressTimer.Start();
                }
                else
                {
                    progresses.Visibility = System.Windows.Visibility.Visible;
                    progressing.Visibility = System.Windows.Visibility.Visible;
                    finished.Visibility = System.Windows.Visibility.Collapsed;
                  WarningMSG.Text = isSaveMode ? LocalizationXamlManager.GetString("Page_save") : LocalizationXamlManager.GetString("Page_load");
                }
            }));
        }

        DispatcherTimer progressTimer = new DispatcherTimer();
        /// <summary>
        /// Hides the progress panel once, then stops and drops the timer.
        /// </summary>
        private void progressTimer_Tick(object sender,EventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                progresses.Visibility = System.Windows.Visibility.Hidden;
            }));
            if (progressTimer != null) progressTimer.Stop();
            progressTimer = null;
        }



        /// <summary>
        /// udpate the rfm or rpm all zone names();
        /// </summary>

        public void updateAllZoneName()
        {
            // Decodes 16 bytes of the device name. The title shows DeviceID as two lowercase hex
            // digits, so 26 becomes "1a".
            string tname = UtilCover.bytesToString(mCVASData.m_RPMCover.m_DeviceName, 16);
            this.DeviceName.Text = tname;

            Title.Text = " Device Name :" + tname.Trim() + "  Device ID :" + DeviceID.ToString("x2");
            Title_Name.Text = DeviceName.Text;
            Title_ID.Text = DeviceID.ToString("x2");
            // Zone names are copied into the group control before it refreshes its labels.
            this.m_zonGroup.CopytoAllZoneName(mCVASData.m_RPMCover.m_zoneName);
            this.m_zonGroup.refreshAllZoneName();
        }


        /// <summary>
        /// update page all zone datas
        /// </summary>
        public void updateAllZoneData()
        {
            // Copies only 16 bytes of the selected zone into the row control, while the other
            // paths copy 50.
            int selindex = this.m_zonGroup.selZoneIndex;
            Array.Copy(mCVASData.m_RPMCover.m_rpmData[selindex], this.m_rowZone.m_singleZoneByte, 16);
            int cindex= mCVASData.m_RPMCover.keyFunction[selindex];
            // A key function above 10 is reset to 0 in the stored data as well as on screen.
            if (cindex > 10) { cindex = mCVASData.m_RPMCover.keyFunction[selindex] = 0;  }
            KeyFunction.setSelectindex(cindex);
            setOtherDatasfromDevice();
            updateAllZoneName();
            checkRowZoneTurn(false);
            this.m_rowZone.refreshAllSingPorts();
            // Copies the device's key functions and message choices into the temp arrays, so later
            // temp refreshes start from what the device holds.
            mCVASData.loadKeyFunc_MsgSel_toTempSave();
            if (cindex == 0)
                upColor.Visibility = System.Windows.Visibility.Collapsed;
            else
                upColor.Visibility = System.Windows.Visibility.Visible;
        }

        private void MsgSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writes the message choice to both the saved and the temp arrays for the selected
            // zone.
            int cindex = (sender as ComboBox).SelectedIndex;
            int selindex = this.m_zonGroup.selZoneIndex;
            mCVASData.m_RPMCover.messageSelectIndex[selindex] = (byte)cindex;
            mCVASData.m_tempMsgSelindex[selindex] = (byte)cindex;
        }

        /// <summary>
        /// Applies the same enable rules as refreshZonePage. It records the new function only in
        /// the temp array; the save handler calls saveKeyFunc_Msgsel before sending.
        /// </summary>
        void KeyFunction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int cindex = (sender as ComboBox).SelectedIndex;

            if (cindex < 2)
            {
                this.zonScrol.IsEnabled = true;
                this.btnClearAll.IsEnabled = true;
                this.btnSelAll.IsEnabled = true;
            }
            else
            {
                this.zonScrol.IsEnabled = false;
                this.btnClearAll.IsEnabled = false;
                this.btnSelAll.IsEnabled = false;
            }

            if (cindex == 0)
                upColor.Visibility = System.Windows.Visibility.Collapsed;
            else
                upColor.Visibility = System.Windows.Visibility.Visible;

            if (this.MsgSelect != null)
                this.MsgSelect.IsEnabled = cindex == 1;

            int selindex = this.m_zonGroup.selZoneIndex;
            System.Diagnostics.Debug.WriteLine("set " + selindex + " function to " + cindex);
            mCVASData.m_tempRPMKeyFun[selindex] = (byte)cindex;
            IPProces.printAryByte("key data ", mCVASData.m_RPMCover.keyFunction);
            // Resets the message combo to the selected zone's saved message index.
            int selectsmsindex = mCVASData.m_RPMCover.messageSelectIndex[selindex];
            MsgSelect.setSelectindex(selectsmsindex);
        }




        /// <summary>
        /// Copies the control values into m_RPMCover. The talk key is copied only for WDRPM.
        /// </summary>
        public void getOtherBytes_toData()
        {
            mCVASData.m_RPMCover.m_priority = (byte)this.Priority.SelectedIndex;
            mCVASData.m_RPMCover.m_chimeVolume = (byte)this.ChimeVol.Value;
            mCVASData.m_RPMCover.m_micVolume = (byte)this.MicVol.Value;
            mCVASData.m_RPMCover.m_maxZoneSetting = (byte)this.MaxZoneSetSpin.Value;
            if (AppID == (int)AprotocolID.WDRPM)
            {
                mCVASData.m_RPMCover.m_talkFunKey = (byte)this.cbxTalk.SelectedIndex;
            }
        }

        /// <summary>
        /// reload the other datas to rfm objects
        /// </summary>
        public void setOtherDatasfromDevice()
        {
            // The reverse of getOtherBytes_toData. Volumes are shown in dB through gFunVol, and a
            // stored talk key of 2 or more is shown as the first entry.
            this.Priority.SelectedIndex = mCVASData.m_RPMCover.m_priority;
            this.ChimeVol.Value = mCVASData.m_RPMCover.m_chimeVolume;
            this.ChimeVol.valueTxt = gFunVol(ChimeVol.Value);
            this.MicVol.Value = mCVASData.m_RPMCover.m_micVolume;
            this.MicVol.valueTxt = gFunVol(MicVol.Value);
            this.MaxZoneSetSpin.Value = mCVASData.m_RPMCover.m_maxZoneSetting;
            MaxZoneSetSpin.valueTxt = mCVASData.m_RPMCover.m_maxZoneSetting.ToString();
            this.DeviceName.Text = mCVASData.m_RPMCover.nameofDevice();
            if (AppID == (int)AprotocolID.WDRPM)
            {
                int tindex = mCVASData.m_RPMCover.m_talkFunKey;
                this.cbxTalk.SelectedIndex = tindex >= 2 ? 0 : tindex;
            }
        }
        /// <summary>
        /// 保存到设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveToDevBtn_Click(object sender, RoutedEventArgs e)
        {
            // Runs after the OK/Cancel confirmation. It pushes the name, zone names and pending
            // key and message choices into m_RPMCover, then sends at once. The 9 s timer resends
            // up to five more times.
            timercount = 0;
            if (MessageBox.Show(WPFLocalization.LocalizationManager.ResourceManager.GetString("MSGLoadData"), "Warning", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                setProgress(true, false);
                mCVASData.m_RPMCover.setDevName(DeviceName.Text);
                this.m_zonGroup.calcAllZoneNameB_ytes_fromAllItems_toGroups();
                // Must run before sending so the temp key function and message edits are part of
                // the data that goes out.
                mCVASData.saveKeyFunc_Msgsel();
                mCVASData.m_RPMCover.copyAllZoneName(this.m_zonGroup.m_ZoneName);
                mCVASData.send_RPM_Data_toDevice(AppID, DeviceID, 0);
                SavetoD_senderTimer.Start();
            }
        }
        private void saveToDev2Btn_Click(object sender, RoutedEventArgs e)
        {
            // Only shows the save progress view.
            setProgress(true, false);
        }

        /// <summary>
        /// 从设备读取
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void loadFromDevBtn_Click(object sender, RoutedEventArgs e)
        {
            // After confirmation, sends a recall at once, and the 3 s load timer repeats it until
            // the shared count reaches 5.
            timercount = 0;
            if (MessageBox.Show(WPFLocalization.LocalizationManager.ResourceManager.GetString("MSGDanteData"), "Warning", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                setProgress(false, false);
                mCVASData.sendCMD_recallRPM_Data(AppID, DeviceID);
                LoadfromD_senderTimer.Start();
            }
        }
        /// <summary>
        /// 保存到文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void savetoFileBtn_Click(object sender, RoutedEventArgs e)
        {
            // The filter and extension follow AppID. Any other AppID gets an empty filter and the
            // default "RFM" extension.
            string filter = string.Empty;
            string defaultExt = "RFM";
            if (AppID == (int)AprotocolID.RFM)
            {
                filter = "RFM File|*.RFM";
                defaultExt = "RFM";
            }
            else if (AppID == (int)AprotocolID.WDRPM)
            {
                filter = "RPM File|*.RPM";
                defaultExt = "RPM";
            }


            SaveFileDialog sfd = new SaveFileDialog();
            sfd.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            sfd.Filter = filter;
            sfd.DefaultExt = defaultExt;
            sfd.RestoreDirectory = true;
            if (sfd.ShowDialog() == true)
            {
                // Writes all of m_RPMCover to the chosen file as an IORFM binary object; the false
                // argument is passed as the append flag.
                FileIOUtility.WriteToBinaryFile<IORFM>(sfd.FileName, mCVASData.m_RPMCover, false);
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_STS"));
            }
        }

        private void defaultBtn_Click(object sender, RoutedEventArgs e)
        {
            timercount = 0;
            // Answering No leaves everything unchanged. Yes sends the default command at once, and
            // the 3 s timer repeats it.
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_C"),LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_T"), MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }
            setProgress(false, false);
            mCVASData.sendCMD_DefaultSetRPM(AppID, DeviceID);
            Default_senderTimer.Start();
        }


        private void loadfromFileBtn_Click(object sender, RoutedEventArgs e)
        {
            // Reuses the page's openDialog field, so its settings persist between calls.
            openDialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;

            string filter = "";
            if (AppID == (int)AprotocolID.RFM)
                filter = "RFM File|*.RFM";
            else if (AppID == (int)AprotocolID.WDRPM)
                filter = "RPM File|*.RPM";

            openDialog.Filter = filter;

            openDialog.CheckFileExists = true;
            openDialog.RestoreDirectory = true;
            if (openDialog.ShowDialog() == true)
            {
                string fileName = openDialog.FileName;

                if (MessageBox.Show(WPFLocalization.LocalizationManager.ResourceManager.GetString("MSGDanteData"), "Warning", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // A null result from the reader cancels the load. Otherwise the file replaces
                    // m_RPMCover and is sent to the device once, with no resend timer.
                    IORFM rfmobject = FileIOUtility.ReadFromBinaryFile<IORFM>(fileName);
                    if (rfmobject == null)
                        return;
                    mCVASData.m_RPMCover.copyFrom(rfmobject);
                    setProgress(true, false);
                    mCVASData.send_RPM_Data_toDevice(AppID, DeviceID, 0);
                }
            }


        }

        private void PortName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            CDefine devc = new CDefine();
            // Typed text that fails InputCheck is swallowed by marking the event handled.
            if (devc.InputCheck(e.Text))
            {
            }
            else
            {
                e.Handled = true;
            }
        }


        private void PortName_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox box = (TextBox)sender;
            CDefine devc = new CDefine();
            string str = box.Text;
            if (devc.InputCheck(str))
            {
            }
            else
            {
                // An invalid name already in the box is cleared on focus and the user is warned.
                box.Text = "";
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_IVC"));
            }

        }

        private void PortName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox box = (TextBox)sender;
            CDefine devc = new CDefine();
            string str = box.Text;
            if (devc.InputCheck(str))
            {
            }
            else
            {
                // Clears an invalid name on leaving the box, without a message.
                box.Text = "";
            }

        }

        private void DeviceName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A-Z , a-z, 0 -9
            bool mshift = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            // Any key pressed with Shift is blocked, including letters, so only unshifted keys
            // reach the check below.
            if (mshift)
            {
                e.Handled = true;
                return;
            }

            // Allows digit, keypad digit and letter keys plus Delete, Backspace, Tab and Enter.
            // All other keys, including space and the arrow keys, are blocked.
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.A && e.Key <= Key.Z)
                || e.Key == Key.Delete || e.Key == Key.Back ||  e.Key == Key.Tab || e.Key == Key.Return)
            {

            }
            else
            {
                e.Handled = true;
            }
        }
    }
}
