/*
 * Edits the shared list of message timers in CAVS100Data.mCAVS100Data.m_MSGTimerList, shows it in
 * TimerDataGrid through gridTimers, and exchanges it and the BGM file list with a device. Timers
 * are always added, copied and deleted as pairs: the entry at an even index is the first of a pair
 * and the next odd index is its partner, which carries the opposite play status. A selected row
 * and its partner are edited as copies in editingTimer and editingTimercoop, and they only reach
 * the list when saveMSGTimer accepts their times. Each device request is sent once and then resent
 * by a DispatcherTimer up to four times, and refreshDataGrid stops those resends and rebuilds the
 * grid and file rows from the shared data. gridTimers and m_MSGTimerList must stay the same length
 * and in the same order, because every method addresses both by the same index.
 */
namespace VAS3000.PagesLevelII
{
    public partial class AVS_100_MsgTimerSetting : MahApps.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Backing value for isSaved; the status label is driven from it.
        /// </summary>
        private bool _isSaved;
        /// <summary>
        /// Each set updates the status label, even when the value does not change; add, delete,
        /// copy and save_tolist set it to false and refreshDataGrid sets it to true.
        /// </summary>
        public bool isSaved
        {
            get { return _isSaved; }
            set
            {
                _isSaved = value;
                OnSavechange();
            }
        }

        /// <summary>
        /// The work is posted to the Dispatcher so isSaved can be set from another thread; the
        /// lambda reads _isSaved when it runs, not when it is posted, so two quick sets both show
        /// the latest value.
        /// </summary>
        private void OnSavechange(){
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                if (_isSaved)
                {
                    Saved_Status.Content = VAS3000.Language.LocalizationXamlManager.GetString("MSG_SST");
                }
                else
                {
                    Saved_Status.Content = VAS3000.Language.LocalizationXamlManager.GetString("MSG_SSF");
                }
            }));
        }
        /// <summary>
        /// Resends the timer-set recall every 5 s; created and hooked up in initData.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer MSGTimer_Recall;
        /// <summary>
        /// Resends the save command every 15 s, so its four resends span 60 s before the fifth tick
        /// gives up.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer MSGTimer_Save;
        /// <summary>
        /// Resends the BGM file page request every 5 s.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer BGMList_Recall;
        public int BGMFilePageIndex = 1;
        /// <summary>
        /// Resends already made by each timer, from 0 up to 4; reset to 0 when a timer gives up or
        /// in refreshDataGrid.
        /// </summary>
        private int timer_MSG_recall_count = 0;
        private int timer_MSG_save_count = 0;
        private int timer_BGM_recall_count = 0;
        /// <summary>
        /// The static lists are shared by every window of this type and are built only when still
        /// null, so later windows reuse them as they are.
        /// </summary>
        private static System.Collections.Generic.List<string> TimerNoList;
        private static System.Collections.Generic.List<string> YearList;
        private static System.Collections.Generic.List<string> MonthList;
        private static System.Collections.Generic.List<string> DayList;
        private static System.Collections.Generic.List<string> HourList;
        private static System.Collections.Generic.List<string> MinuteList;
        private static System.Collections.Generic.List<string> SecondList;
        private static System.Collections.Generic.List<string> ZoneList;
        private static System.Collections.Generic.List<string> GPIOList;
        /// <summary>
        /// An instance list, so each window builds 1 to 100 in initData; refreshDataGrid replaces
        /// it with 1 to AllBGMCount.
        /// </summary>
        private System.Collections.Generic.List<string> SongIndexList;
        private System.Collections.Generic.List<string> MSGIndexList;
        /// <summary>
        /// One display row per entry of m_MSGTimerList, kept at the same index; an
        /// ObservableCollection, so adds, removals and replacements show in the grid at once.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<System.Dynamic.ExpandoObject> gridTimers = new System.Collections.ObjectModel.ObservableCollection<System.Dynamic.ExpandoObject>();
        /// <summary>
        /// Rows for FileList, rebuilt by refreshDataGrid from m_BGMFileList.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<System.Dynamic.ExpandoObject> filelist = new System.Collections.ObjectModel.ObservableCollection<System.Dynamic.ExpandoObject>();
        public AVS_100_BGM_page _parentWin;
        /// <summary>
        /// Created empty for each window and filled with 1 to 128 by initData.
        /// </summary>
        private System.Collections.Generic.List<string> SystemPriorityList = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Copy of the selected timer being edited; null when nothing is being edited, which makes
        /// saveMSGTimer show a "choose" message and save_todevice_Click skip the commit.
        /// </summary>
        private VAS3000.common.MSGTimer_100BGM editingTimer;
        /// <summary>
        /// Copy of the partner of the selected timer; saveMSGTimer copies the shared settings into
        /// it and writes it back beside editingTimer.
        /// </summary>
        private VAS3000.common.MSGTimer_100BGM editingTimercoop;
        /// <summary>
        /// Index of the selected grid row; its parity picks the partner: an odd index pairs with
        /// the one before, an even index with the one after.
        /// </summary>
        private int editingIndex;
        /// <summary>
        /// Shown in the window title and the device_name box; initData turns a null into an empty
        /// string.
        /// </summary>
        public string DeviceName;
        /// <summary>
        /// Passed with appID to every send command and shown in the title as hex.
        /// </summary>
        public int DeviceID;
        public int appID;

        /// <summary>
        /// initData must run first so the lists exist before they are bound and the retry timers
        /// exist before any button can start them.
        /// </summary>
        public AVS_100_MsgTimerSetting()
        {
            InitializeComponent();
            initData();

            // Offers timer numbers 1 to 200; the selected index is the zero-based number stored as
            // TimerNoIndex.
            TimerNO.ItemsSource = TimerNoList;
            TimerNO.SelectedIndex = 0;

            // The arrays from CDefine are copied into new lists before binding.
            TimerMode.ItemsSource = new System.Collections.Generic.List<string>(VAS3000.Adapter.CDefine.TimerModeArray);
            TimerMode.SelectedIndex = 0;

            Year.ItemsSource = YearList;
            Year.SelectedIndex = 0;
            // Year and Month share one handler because the number of days depends on both; it is
            // attached after SelectedIndex is set, so construction itself does not run
            // caculateDay.
            Year.SelectionChanged += YearCbx_SelectionChanged;

            Month.ItemsSource = MonthList;
            Month.SelectedIndex = 0;
            Month.SelectionChanged += YearCbx_SelectionChanged;

            Day.ItemsSource = DayList;
            Day.SelectedIndex = 0;

            Hour.ItemsSource = HourList;
            Hour.SelectedIndex = 0;

            Minute.ItemsSource = MinuteList;
            Minute.SelectedIndex = 0;

            Second.ItemsSource = SecondList;
            Second.SelectedIndex = 0;

            SongIndex.ItemsSource = SongIndexList;
            SongIndex.SelectedIndex = 0;

            MSGIndex.ItemsSource = MSGIndexList;
            MSGIndex.SelectedIndex = 0;

            ZoneSelect.ItemsSource = ZoneList;
            ZoneSelect.SelectedIndex = 0;

            PlayStop.ItemsSource = new System.Collections.Generic.List<string>(VAS3000.Adapter.CDefine.PlayStatusArray);
            PlayStop.SelectedIndex = 0;

            PlayMode.ItemsSource = new System.Collections.Generic.List<string>(VAS3000.Adapter.CDefine.PlayModeArray);
            PlayMode.SelectedIndex = 0;

            Week.ItemsSource = new System.Collections.Generic.List<string>(VAS3000.Adapter.CDefine.WeekArray);
            Week.SelectedIndex = 0;

            Function.ItemsSource = new System.Collections.Generic.List<string>(VAS3000.Adapter.CDefine.MSGFunctionArray_BGM);
            Function.SelectedIndex = 0;


            // GPIO offers 1 to 6; timers store the zero-based index 0 to 5, and the grid shows it
            // plus one.
            GPIO.ItemsSource = GPIOList;
            GPIO.SelectedIndex = 0;

            // Both grids are bound to collections owned by this window, so refreshDataGrid can
            // clear and refill them in place.
            TimerDataGrid.ItemsSource = gridTimers;
            FileList.ItemsSource = filelist;

            system_priority.ItemsSource = SystemPriorityList;
            system_priority.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the Day list whenever the year or month changes.
        /// </summary>
        private void YearCbx_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            caculateDay();
        }

        /// <summary>
        /// Static lists are built once per process because of the null checks; instance lists and
        /// the three retry timers are set up again for each window.
        /// </summary>
        private void initData()
        {
            if (this.DeviceName == null)
                this.DeviceName = "";
            if (TimerNoList == null)
            {
                TimerNoList = new System.Collections.Generic.List<string>();
                for (int i = 0; i < 200; i++)
                {
                    TimerNoList.Add((i + 1).ToString());
                }
            }

            if (YearList == null)
            {
                YearList = new System.Collections.Generic.List<string>();
                // Years 2000 to 2099, so index i stands for year 2000 + i, the same mapping
                // time_check uses.
                for (int i = 0; i < 100; i++)
                {
                    YearList.Add((i + 2000).ToString());
                }
            }

            if (MonthList == null)
            {
                MonthList = new System.Collections.Generic.List<string>();
                for (int i = 0; i < 12; i++)
                {
                    MonthList.Add((i + 1).ToString());
                }
            }

            if (DayList == null)
            {
                DayList = new System.Collections.Generic.List<string>();
                // Starts with 31 days; caculateDay later rebuilds this shared list for the chosen
                // month.
                for (int i = 0; i < 31; i++)
                {
                    DayList.Add((i + 1).ToString());
                }
            }

            if (HourList == null)
            {
                HourList = new System.Collections.Generic.List<string>();
                // Hours 0 to 23 and minutes 0 to 59, so for these two the index equals the value.
                for (int i = 0; i < 24; i++)
                {
                    HourList.Add(i.ToString());
                }
            }

            if (MinuteList == null)
            {
                MinuteList = new System.Collections.Generic.List<string>();
                for (int i = 0; i < 60; i++)
                {
                    MinuteList.Add(i.ToString());
                }
            }

            if (SecondList == null)
            {
                SecondList = new System.Collections.Generic.List<string>();
                // Seconds only in steps of ten: 0, 10, 20, 30, 40, 50; index 3 stands for 30 s,
                // and timers store the seconds value, not the index.
                for (int i = 0; i < 6; i++)
                {
                    SecondList.Add((i * 10).ToString());
                }
            }

            if (MSGIndexList == null)
            {
                MSGIndexList = new System.Collections.Generic.List<string>();
                for (int i = 0; i < 60; i++)
                {
                    MSGIndexList.Add((i + 1).ToString());
                }

            }

            if (GPIOList == null)
            {
                GPIOList = new System.Collections.Generic.List<string>();
                // Starts at 1 and stops before 7, giving the six entries 1 to 6.
                for (int i = 1; i < 7; i++)
                {
                    GPIOList.Add((i).ToString());
                }

            }

            if (SongIndexList == null)
            {
                SongIndexList = new System.Collections.Generic.List<string>();
                for (int i = 0; i < 100; i++)
                {
                    SongIndexList.Add((i + 1).ToString());
                }

            }

            if (ZoneList == null)
            {
                // Zone names are taken once from nameofSubZones(false); windows opened later reuse
                // the same list.
                ZoneList = VAS3000.Adapter.CAVS100Data.mCAVS100Data.nameofSubZones(false);
            }

            //System Priority list
            for (int i = 0; i < 128; i++)
            {
                SystemPriorityList.Add((i + 1).ToString());
            }


            // The fields are still null while the constructor runs, so each window gets its own
            // timers; each Tick handler is attached exactly once here.
            if (MSGTimer_Recall == null)
                MSGTimer_Recall = new System.Windows.Threading.DispatcherTimer();
            MSGTimer_Recall.Interval = new System.TimeSpan(0, 0, 5);
            MSGTimer_Recall.Tick += MSGTimer_recallTimer_Tick;

            if (MSGTimer_Save == null)
                MSGTimer_Save = new System.Windows.Threading.DispatcherTimer();
            MSGTimer_Save.Interval = new System.TimeSpan(0, 0, 15);
            MSGTimer_Save.Tick += MSGTimer_saveTimer_Tick;

            if (BGMList_Recall == null)
                BGMList_Recall = new System.Windows.Threading.DispatcherTimer();
            BGMList_Recall.Interval = new System.TimeSpan(0, 0, 5);
            BGMList_Recall.Tick += BGMList_Recall_Tick;
        }

        /// <summary>
        /// This is MSGTimer_Recall's tick, and it resends the timer-set recall. The first request
        /// goes out from load_from_deviceClick. After that, up to four resends follow at 5 s
        /// intervals, and the fifth tick stops the timer, resets the count and frees the buttons.
        /// </summary>
        private void MSGTimer_recallTimer_Tick(object sender, System.EventArgs e)
        {
            if (timer_MSG_recall_count < 4)
            {
                timer_MSG_recall_count++;
                // Each resend repeats the same request and does not wait for a reply; apart from
                // giving up below, only refreshDataGrid stops this timer early.
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.sendCMD_recal3606MSTimerSet(appID, DeviceID);
            }
            else
            {

                timer_MSG_recall_count = 0;
                MSGTimer_Recall.Stop();
                Undisallbtn();
            }
        }

        /// <summary>
        /// This is MSGTimer_Save's tick. It resends the save command up to four times, 15 s apart,
        /// after the first send, then frees the buttons.
        /// </summary>
        private void MSGTimer_saveTimer_Tick(object sender, System.EventArgs e)
        {
            if (timer_MSG_save_count < 4)
            {
                timer_MSG_save_count++;
                // convertMSGTimer_toArray is not called again here; only the first send, in the
                // click handlers, is preceded by it.
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.sendCMD_LoadtoAVS100BGM_MSTimerSet(appID, DeviceID, 0);
            }
            else
            {

                timer_MSG_save_count = 0;
                MSGTimer_Save.Stop();
                Undisallbtn();
            }

        }
        /// <summary>
        /// Resends the BGM page request up to four times, at 5, 10, 15 and 20 s, and the tick at 25
        /// s stops the timer and resets the count; the paging buttons are not disabled, so nothing
        /// is re-enabled.
        /// </summary>
        private void BGMList_Recall_Tick(object sender, System.EventArgs e)
        {
            if (timer_BGM_recall_count < 4)
            {
                timer_BGM_recall_count++;
                // The page number is read from the shared m_Avs_100BGM at each tick, so if the
                // user pages again during the resends they ask for the newer page.
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.sendCMD_recalBGMFileList_page(appID, DeviceID, VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_Avs_100BGM.BGMFilePageIndex);
            }
            else
            {

                timer_BGM_recall_count = 0;
                BGMList_Recall.Stop();
            }



        }

        /// <summary>
        /// Appends a new pair built from the current form: the first entry with the chosen play
        /// status, then a second one identical except for its number and its opposite play status.
        /// </summary>
        private void addNewMSGTimer(object sender, System.Windows.RoutedEventArgs e)
        {
            int index = VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Count;
            // With 200 entries (100 pairs) already in the list, no pair is added.
            if (index == 200)
            {
                System.Windows.MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_Timer_limt"));
                return;
            }
            VAS3000.common.MSGTimer_100BGM _timer_front = new VAS3000.common.MSGTimer_100BGM();
            VAS3000.common.MSGTimer_100BGM _timer_behind = new VAS3000.common.MSGTimer_100BGM();

            // Points TimerNO at Count, so the new entry's TimerNoIndex equals the list index it is
            // about to take; with 4 entries the front gets index 4, shown as 5.
            setTheTimerNoToLast();
            _timer_front.TimerNoIndex = TimerNO.SelectedIndex;

            _timer_front.TimerModeIndex = TimerMode.SelectedIndex;
            _timer_front.YearIndex = Year.SelectedIndex;
            _timer_front.MonthIndex = Month.SelectedIndex;
            _timer_front.DayIndex = Day.SelectedIndex;
            _timer_front.WeekIndex = Week.SelectedIndex;
            _timer_front.HourIndex = Hour.SelectedIndex;
            _timer_front.MinuteIndex = Minute.SelectedIndex;
            // The Second box holds tens of seconds, so index 2 is stored as 20.
            _timer_front.SecondIndex = Second.SelectedIndex * 10;
            // Function 0 keeps only the message number, 1 keeps only the song number, 2 keeps
            // neither; the unused number is stored as 0.
            switch (Function.SelectedIndex)
            {
                case 0:
                    _timer_front.MessageNoIndex = MSGIndex.SelectedIndex;
                    _timer_front.SongNoIndex = 0;
                    break;
                case 1:
                    _timer_front.SongNoIndex = SongIndex.SelectedIndex;
                    _timer_front.MessageNoIndex = 0;
                    break;
                case 2:
                    _timer_front.MessageNoIndex = 0;
                    _timer_front.SongNoIndex = 0;
                    break;
                default:
                    break;
            }
            _timer_front.PlayStatusIndex = PlayStop.SelectedIndex;
            _timer_front.PlayModeIndex = PlayMode.SelectedIndex;
            _timer_front.GPIO = GPIO.SelectedIndex;
            _timer_front.FunctionIndex = Function.SelectedIndex;
            _timer_front.ZoneSelectIndex = ZoneSelect.SelectedIndex;


            // The list entry is added before the grid row so both land at the same index.
            VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Add(_timer_front);
            addNewMSGTimer_toShow(_timer_front);

            //recount the Timer property
            setTheTimerNoToLast();

            _timer_behind.TimerNoIndex = TimerNO.SelectedIndex;
            _timer_behind.TimerModeIndex = TimerMode.SelectedIndex;
            _timer_behind.YearIndex = Year.SelectedIndex;
            _timer_behind.MonthIndex = Month.SelectedIndex;
            _timer_behind.DayIndex = Day.SelectedIndex;
            _timer_behind.WeekIndex = Week.SelectedIndex;
            _timer_behind.HourIndex = Hour.SelectedIndex;
            _timer_behind.MinuteIndex = Minute.SelectedIndex;
            _timer_behind.SecondIndex = Second.SelectedIndex * 10;
            switch (Function.SelectedIndex)
            {
                case 0:
                    _timer_behind.MessageNoIndex = MSGIndex.SelectedIndex;
                    _timer_behind.SongNoIndex = 0;
                    break;
                case 1:
                    _timer_behind.SongNoIndex = SongIndex.SelectedIndex;
                    _timer_behind.MessageNoIndex = 0;
                    break;
                case 2:
                    _timer_behind.MessageNoIndex = 0;
                    _timer_behind.SongNoIndex = 0;
                    break;
                default:
                    break;
            }
            _timer_behind.PlayStatusIndex = PlayStop.SelectedIndex;
            // The second entry takes the opposite play status: index 0 becomes 1, and any other
            // index becomes 0.
            if (_timer_behind.PlayStatusIndex == 0)
            {
                _timer_behind.PlayStatusIndex = 1;
            }
            else
            {
                _timer_behind.PlayStatusIndex = 0;
            }
            _timer_behind.PlayModeIndex = PlayMode.SelectedIndex;
            _timer_behind.GPIO = GPIO.SelectedIndex;
            _timer_behind.FunctionIndex = Function.SelectedIndex;
            _timer_behind.ZoneSelectIndex = ZoneSelect.SelectedIndex;
            // Both entries get the same date and time from the form; saveMSGTimer later only
            // requires that the first is not later than the second.
            VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Add(_timer_behind);
            addNewMSGTimer_toShow(_timer_behind);

            //recount the Timer property
            setTheTimerNoToLast();

            // Marks the list as changed since the last device exchange.
            isSaved = false;
        }

        private void TimerDataGrid_SelectedCellsChanged(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
            // The non-short-circuit | tests both bounds; -1 means no selection, and a row past the
            // list has no entry to edit.
            if (this.TimerDataGrid.SelectedIndex > VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Count - 1 | this.TimerDataGrid.SelectedIndex < 0)
                return;

            this.editingIndex = this.TimerDataGrid.SelectedIndex;

            // The pair is edited in copies; saveMSGTimer puts them in the list once the times pass.
            beginEditMSGTimer(CopyTimer(VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList[this.editingIndex]));
            // An odd index is the second entry, so its partner is the one before; row 3 pairs with
            // row 2 and row 4 pairs with row 5. This relies on the list holding only complete
            // pairs, as add, copy and delete keep it.
            if ((editingIndex + 1) % 2 == 0)
            {
                editingTimercoop = CopyTimer(VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList[this.editingIndex - 1]);
            }
            else
            {
                editingTimercoop = CopyTimer(VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList[this.editingIndex + 1]);
            }
            
        }

        /// <summary>
        /// Builds a display row from the timer's text properties and appends it, so callers must
        /// add the timer to m_MSGTimerList at the matching position.
        /// </summary>
        private void addNewMSGTimer_toShow(VAS3000.common.MSGTimer_100BGM mSGTimer)
        {
            dynamic new_timer = new System.Dynamic.ExpandoObject();

            new_timer.TimerNo = mSGTimer.TimerNo;
            new_timer.TimerMode = mSGTimer.TimerMode;
            new_timer.DateStr = mSGTimer.DateStr;
            new_timer.Week = mSGTimer.Week;
            new_timer.Time = mSGTimer.Time;

            // The column for the unused number shows "None"; a function index outside 0 to 2
            // leaves both properties unset on the row.
            switch (mSGTimer.FunctionIndex)
            {
                case 0:
                    new_timer.MessageNo = mSGTimer.MessageNo;
                    new_timer.SongNo = "None";
                    break;
                case 1:
                    new_timer.MessageNo = "None";
                    new_timer.SongNo = mSGTimer.SongNo;
                    break;
                case 2:
                    new_timer.MessageNo = "None";
                    new_timer.SongNo = "None";
                    break;
                default:
                    break;
            }
            new_timer.PlayStatus = mSGTimer.PlayStatus;
            new_timer.PlayMode = mSGTimer.PlayMode;
            new_timer.ZoneSelectStr = mSGTimer.ZoneSelectStr;
            // GPIO is stored zero-based and shown one-based.
            new_timer.GPIO = mSGTimer.GPIO + 1;
            // If reading Functions throws, the row is still added, without str_function, and a
            // debug line with the timer number is written.
            try
            {
                new_timer.str_function = mSGTimer.Functions;
            }
            catch (System.Exception)
            {

                System.Diagnostics.Debug.WriteLine("1111111111111111"+mSGTimer.TimerNo);
            }
            mSGTimer.printZonstr();
            gridTimers.Add(new_timer);
        }

        /// <summary>
        /// Builds one FileList row: the file name with surrounding spaces trimmed and the song
        /// index shown one-based.
        /// </summary>
        private void addNewBGMFile_toShow(VAS3000.common.BGMFile file)
        {
            dynamic new_bgmfile = new System.Dynamic.ExpandoObject();

            new_bgmfile.FileName = file.BGMFileName.Trim();
            new_bgmfile.index = file.SongIndex + 1;

            filelist.Add(new_bgmfile);
        }

        /// <summary>
        /// Stores msgTimer as editingTimer and loads its values into the form;
        /// TimerDataGrid_SelectedCellsChanged passes a copy, so the list entry stays untouched.
        /// </summary>
        private void beginEditMSGTimer(VAS3000.common.MSGTimer_100BGM msgTimer)
        {
            editingTimer = msgTimer;
            TimerNO.SelectedIndex = msgTimer.TimerNoIndex;

            TimerMode.SelectedIndex = msgTimer.TimerModeIndex;
            // Year and Month are set before Day because their handler runs caculateDay, which
            // rebuilds the Day list and clamps its selection; setting Day afterwards applies the
            // stored day to the rebuilt list.
            Year.SelectedIndex = msgTimer.YearIndex;
            Month.SelectedIndex = msgTimer.MonthIndex;
            Day.SelectedIndex = msgTimer.DayIndex;
            Week.SelectedIndex = msgTimer.WeekIndex;
            Hour.SelectedIndex = msgTimer.HourIndex;
            Minute.SelectedIndex = msgTimer.MinuteIndex;
            // SecondIndex holds seconds, so 40 becomes box index 4, which shows "40".
            Second.SelectedIndex = msgTimer.SecondIndex / 10;
            // Function first: its handler resets the song, message and GPIO boxes set below.
            Function.SelectedIndex = msgTimer.FunctionIndex;
            SongIndex.SelectedIndex = msgTimer.SongNoIndex;
            MSGIndex.SelectedIndex = msgTimer.MessageNoIndex;
            PlayStop.SelectedIndex = msgTimer.PlayStatusIndex;
            PlayMode.SelectedIndex = msgTimer.PlayModeIndex;
            GPIO.SelectedIndex = msgTimer.GPIO;
            ZoneSelect.SelectedIndex = msgTimer.ZoneSelectIndex;

        }

        /// <summary>
        /// Copies the form into the edited entry and the shared settings into its partner, checks
        /// the pair's times, then writes both into the list and replaces both grid rows.
        /// </summary>
        private void saveMSGTimer()
        {
            if (editingTimer == null)
            {
                System.Windows.MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_Timer_Choose"));
                return;
            }
            // Covers a stale index, for example after editBtn_Click cleared the list while a row
            // was still being edited.
            if (editingIndex < 0 | editingIndex >= VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Count)
                return;

            // Only the edited entry takes the date, time and number from the form; the partner
            // keeps its own, while mode, function, numbers, play mode, GPIO and zone are shared by
            // both.
            editingTimer.TimerNoIndex = TimerNO.SelectedIndex;

            editingTimer.TimerModeIndex = TimerMode.SelectedIndex;
            editingTimercoop.TimerModeIndex = TimerMode.SelectedIndex;
            editingTimer.YearIndex = Year.SelectedIndex;
            editingTimer.MonthIndex = Month.SelectedIndex;
            editingTimer.DayIndex = Day.SelectedIndex;
            editingTimer.WeekIndex = Week.SelectedIndex;
            editingTimer.HourIndex = Hour.SelectedIndex;
            editingTimer.MinuteIndex = Minute.SelectedIndex;
            editingTimer.SecondIndex = Second.SelectedIndex * 10;
            switch (Function.SelectedIndex)
            {
                case 0:
                    //message
                    editingTimer.MessageNoIndex = MSGIndex.SelectedIndex;
                    editingTimer.SongNoIndex = 0;
                    editingTimercoop.MessageNoIndex = MSGIndex.SelectedIndex;
                    editingTimercoop.SongNoIndex = 0;
                    break;
                case 1:
                    editingTimer.SongNoIndex = SongIndex.SelectedIndex;
                    editingTimer.MessageNoIndex = 0;
                    editingTimercoop.SongNoIndex = SongIndex.SelectedIndex;
                    editingTimercoop.MessageNoIndex = 0;
                    break;
                case 2:
                    editingTimer.MessageNoIndex = 0;
                    editingTimer.SongNoIndex = 0;
                    editingTimercoop.MessageNoIndex = 0;
                    editingTimercoop.SongNoIndex = 0;
                    break;
                default:
                    break;
            }
            editingTimer.PlayStatusIndex = PlayStop.SelectedIndex;
            // Same inversion as in addNewMSGTimer: the partner gets 1 when the form shows 0, and 0
            // otherwise.
            if (PlayStop.SelectedIndex == 0)
            {
                editingTimercoop.PlayStatusIndex = 1;
            }
            else
            {
                editingTimercoop.PlayStatusIndex = 0;
            }
            editingTimer.PlayModeIndex = PlayMode.SelectedIndex;
            editingTimercoop.PlayModeIndex = PlayMode.SelectedIndex;
            editingTimer.GPIO = GPIO.SelectedIndex;
            editingTimer.FunctionIndex = Function.SelectedIndex;
            editingTimercoop.GPIO = GPIO.SelectedIndex;
            editingTimercoop.FunctionIndex = Function.SelectedIndex;
            editingTimer.ZoneSelectIndex = ZoneSelect.SelectedIndex;
            editingTimercoop.ZoneSelectIndex = ZoneSelect.SelectedIndex;
            // The pair's first entry, the one at the even index, is always passed first; editing
            // row 1 checks (row 0, row 1), and editing row 0 checks (row 0, row 1) as well.
            if ((editingIndex + 1) % 2 == 0)
            {
                if (time_check(editingTimercoop,editingTimer))
                {
                    System.Windows.MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_TimeCheck"));
                    // On rejection the list and grid are unchanged, and editingTimer stays set so
                    // the user can correct the form and save again.
                    return;
                }
            }
            else
            {
                if (time_check(editingTimer, editingTimercoop))
                {
                    System.Windows.MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_TimeCheck"));
                    return;
                }
            }
            // The list entry is replaced only after the time check passes, and the partner is
            // replaced below at _index.
            VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList[editingIndex] = editingTimer;
            int _index = 0;
            dynamic new_timer = new System.Dynamic.ExpandoObject();

            new_timer.TimerNo = editingTimer.TimerNo;
            new_timer.TimerMode = editingTimer.TimerMode;
            new_timer.DateStr = editingTimer.DateStr;
            new_timer.Week = editingTimer.Week;
            new_timer.Time = editingTimer.Time;
            switch (editingTimer.FunctionIndex)
            {
                case 0:
                    new_timer.MessageNo = editingTimer.MessageNo;
                    new_timer.SongNo = "None";
                    break;
                case 1:
                    new_timer.MessageNo = "None";
                    new_timer.SongNo = editingTimer.SongNo;
                    break;
                case 2:
                    new_timer.MessageNo = "None";
                    new_timer.SongNo = "None";
                    break;
                default:
                    break;
            }
            new_timer.PlayStatus = editingTimer.PlayStatus;
            new_timer.PlayMode = editingTimer.PlayMode;
            new_timer.GPIO = editingTimer.GPIO + 1;
            new_timer.str_function = editingTimer.Functions;
            new_timer.ZoneSelectStr = editingTimer.ZoneSelectStr;

            dynamic new_timercoop = new System.Dynamic.ExpandoObject();


            new_timercoop.TimerNo = editingTimercoop.TimerNo;
            new_timercoop.TimerMode = editingTimercoop.TimerMode;
            new_timercoop.DateStr = editingTimercoop.DateStr;
            new_timercoop.Week = editingTimercoop.Week;
            new_timercoop.Time = editingTimercoop.Time;
            switch (editingTimercoop.FunctionIndex)
            {
                case 0:
                    new_timercoop.MessageNo = editingTimercoop.MessageNo;
                    new_timercoop.SongNo = "None";
                    break;
                case 1:
                    new_timercoop.MessageNo = "None";
                    new_timercoop.SongNo = editingTimercoop.SongNo;
                    break;
                case 2:
                    new_timercoop.MessageNo = "None";
                    new_timercoop.SongNo = "None";
                    break;
                default:
                    break;
            }
            new_timercoop.PlayStatus = editingTimercoop.PlayStatus;
            new_timercoop.PlayMode = editingTimercoop.PlayMode;
            new_timercoop.GPIO = editingTimercoop.GPIO + 1;
            new_timercoop.str_function = editingTimercoop.Functions;
            new_timercoop.ZoneSelectStr = editingTimercoop.ZoneSelectStr;
            System.Diagnostics.Debug.WriteLine("zone item strign is----- "+ editingTimer.ZoneSelectStr);
            // Assigning by index raises a replace event, so only that grid row is redrawn.
            gridTimers[editingIndex] = new_timer;
            // Same parity rule as TimerDataGrid_SelectedCellsChanged: the partner of an odd index
            // is index - 1, and of an even index it is index + 1.
            if ((editingIndex + 1) % 2 == 0)
            {
                _index = editingIndex - 1;
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList[_index] = editingTimercoop;
                gridTimers[_index] = new_timercoop;

            }
            else
            {
                _index = editingIndex + 1;
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList[_index] = editingTimercoop;
                gridTimers[_index] = new_timercoop;
            }
            // Clearing both copies ends the edit, so a later save without a new selection shows
            // the "choose" message.
            editingTimer = null;
            editingTimercoop = null;
        }

        /// <summary>
        /// After confirmation it empties the grid and the list, then sends the now empty set to the
        /// device and starts the save resends.
        /// </summary>
        private void editBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_BGMMSGC"), VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_LTD_T"), System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)
            {
                return;
            }
            // Clearing happens before the validity check, so a failed check still leaves the list
            // and grid empty.
            gridTimers.Clear();
            VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Clear();
            if (!VAS3000.Adapter.CAVS100Data.mCAVS100Data.isValidSave())
            {
                System.Windows.MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_Timer_PScheck"));
                return;
            }
            VAS3000.Adapter.CAVS100Data.mCAVS100Data.convertMSGTimer_toArray();
            VAS3000.Adapter.CAVS100Data.mCAVS100Data.sendCMD_LoadtoAVS100BGM_MSTimerSet(appID, DeviceID, 0x00);

            // Unlike save_todevice_Click, this does not call disallbtn, so the buttons stay
            // enabled during the resends.
            MSGTimer_Save.Start();
        }

        private void save_tolocalClick(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the shared DayList for the selected year and month, then restores the previous
        /// day or clamps it to the month's last day.
        /// </summary>
        public void caculateDay()
        {
            // Year index 0 to 99 fits in a byte; the month is passed one-based, so index 0 becomes
            // 1.
            byte _YearInex = (byte)Year.SelectedIndex;
            byte _MonthIndex = (byte)(Month.SelectedIndex + 1);
            byte _dt = VAS3000.Adapter.CDefine.getMDay_byMon(_YearInex, _MonthIndex);

            System.Diagnostics.Debug.WriteLine("caculate days is " + _dt);
            DayList.Clear();
            for (int i = 0; i < _dt; i++)
            {
                DayList.Add((i + 1).ToString());
            }

            int _LastDayIndex = Day.SelectedIndex;
            // List<string> raises no change events, so the source is detached and reattached to
            // make the combo box read the rebuilt list.
            Day.ItemsSource = null;
            Day.ItemsSource = DayList;
            // A day beyond the new count moves to the last day: if _dt is 30 and index 30 was
            // selected, it becomes 29.
            if (!(_LastDayIndex < _dt))
            {
                _LastDayIndex = _dt - 1;
            }
            Day.SelectedIndex = _LastDayIndex;
        }



        /// <summary>
        /// Removes the whole pair that contains the selected row, from both the list and the grid,
        /// and then renumbers the remaining rows.
        /// </summary>
        private void deleteBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (editingIndex > VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Count - 1 | editingIndex < 0)
                return;

            isSaved = false;

            // Keeps the number box pointing past the last entry while the pair is removed.
            TimerNO.SelectedIndex = VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Count;
            if ((editingIndex + 1) % 2 == 0)
            {
                // For an odd index the pair starts at index - 1; after the first removal the
                // partner slides down into that slot, so the same index is removed twice. Row 3
                // removes old rows 2 and 3.
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.RemoveAt(editingIndex - 1);
                gridTimers.RemoveAt(editingIndex - 1);

                VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.RemoveAt(editingIndex - 1);
                gridTimers.RemoveAt(editingIndex - 1);
                resortFromIndex(editingIndex - 1);
            }
            else
            {
                // For an even index the pair starts at the index itself, and the same double
                // removal takes both entries.
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.RemoveAt(editingIndex);
                gridTimers.RemoveAt(editingIndex);

                VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.RemoveAt(editingIndex);
                gridTimers.RemoveAt(editingIndex);
                resortFromIndex(editingIndex);
            }

            // After the removal Count points at the next free number again.
            TimerNO.SelectedIndex = VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Count;
            // The deleted pair is no longer edited, so a later save cannot write it back.
            editingTimer = null;
            editingTimercoop = null;
        }


        /// <summary>
        /// Renumbers every row from 0 onward: the grid text becomes i + 1 and the list's
        /// TimerNoIndex becomes i, so numbers always match positions.
        /// </summary>
        private void resortFromIndex(int index)
        {
            for (int i = 0; i < gridTimers.Count; i++)
            {
                dynamic _timer = gridTimers[i];
                // ExpandoObject raises PropertyChanged, so the grid cell shows the new number
                // without replacing the row.
                _timer.TimerNo = (i + 1).ToString();


                VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList[i].TimerNoIndex = i;
            }
        }
        /// <summary>
        /// Appends copies of the selected pair at the end of the list, the pair's first entry
        /// before its second, whichever half was selected.
        /// </summary>
        private void copyBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (editingIndex > VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Count - 1 | editingIndex < 0)
                return;

            isSaved = false;

            TimerNO.SelectedIndex = VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Count;
            VAS3000.common.MSGTimer_100BGM _timer;
            VAS3000.common.MSGTimer_100BGM _timercoop;
            // With 6 entries and row 3 selected, the copy of row 2 lands at index 6 and the copy
            // of row 3 at index 7.
            if ((editingIndex + 1) % 2 == 0)
            {
                _timer = CopyTimer(VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList[editingIndex]);
                _timercoop = CopyTimer(VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList[editingIndex - 1]);
                int _index = VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Count;
                // These numbers follow the selected row rather than the position; resortFromIndex
                // at the end renumbers everything by position.
                _timer.TimerNoIndex = _index;
                _timercoop.TimerNoIndex = _index + 1;
                // Points the number box past the two entries about to be added.
                TimerNO.SelectedIndex = _index + 2;
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Add(_timercoop);
                addNewMSGTimer_toShow(_timercoop);
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Add(_timer);
                addNewMSGTimer_toShow(_timer);
            }
            else
            {
                _timer = CopyTimer(VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList[editingIndex]);
                _timercoop = CopyTimer(VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList[editingIndex + 1]);
                int _index = VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Count;
                _timer.TimerNoIndex = _index;
                _timercoop.TimerNoIndex = _index + 1;
                TimerNO.SelectedIndex = _index + 2;
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Add(_timer);
                addNewMSGTimer_toShow(_timer);
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Add(_timercoop);
                addNewMSGTimer_toShow(_timercoop);
            }


            // Renumbers all rows, correcting the TimerNoIndex values set above.
            resortFromIndex(editingIndex);
        }
        /// <summary>
        /// Only switches which date inputs can be used: mode 0 enables Week and disables Year,
        /// Month and Day, and any other mode does the reverse; selections are not changed.
        /// </summary>
        private void TimerMode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

            if (TimerMode.SelectedIndex==0)
            {
                Year.IsEnabled = Month.IsEnabled = Day.IsEnabled = false;
                Week.IsEnabled = true;
            }
            else
            {
                Week.IsEnabled = false;
                Year.IsEnabled = Month.IsEnabled = Day.IsEnabled = true;
            }
        }

        /// <summary>
        /// The list count is the index of the next free number: with 10 entries, index 10 shows
        /// "11".
        /// </summary>
        private void setTheTimerNoToLast()
        {
            TimerNO.SelectedIndex = VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Count;
        }

        private void MetroWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The device ID is shown as at least two lowercase hex digits: 26 becomes "1a".
            Title.Text = " Device Name :" + DeviceName + "  Device ID :" + DeviceID.ToString("x2");

            System.Diagnostics.Debug.WriteLine("using msg timer set begin.....");
        }

        private void dataGrid_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            // Row headers count from 1, so the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        private void dataGrid_unLoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
        }

        private void load_from_deviceClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_LFD_C"), VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_LFD_T"), System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
            {
                return;
            }
            // The buttons are re-enabled by refreshDataGrid, or when the resends give up.
            disallbtn();
            // The first request goes out at once; MSGTimer_Recall's first tick, 5 s later, is the
            // first resend.
            VAS3000.Adapter.CAVS100Data.mCAVS100Data.sendCMD_recal3606MSTimerSet(appID, DeviceID);
            MSGTimer_Recall.Start();
        }

        private void load_fromlocal_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Stopping all three retry timers here ends any pending resends; their counters start
        /// again from 0.
        /// </summary>
        public void refreshDataGrid()
        {
            // Stops any running resends; the rest of the method touches controls directly, so it
            // has to run on the UI thread.
            if (MSGTimer_Recall.IsEnabled)
                MSGTimer_Recall.Stop();
            if (BGMList_Recall.IsEnabled)
                BGMList_Recall.Stop();

            if (MSGTimer_Save.IsEnabled)
                MSGTimer_Save.Stop();
            timer_MSG_recall_count = timer_BGM_recall_count = timer_MSG_save_count = 0;
            // Marks the window as matching the device and re-enables the buttons disabled by a
            // load or a save.
            isSaved = true;
            Undisallbtn();
            int msgtimer_count = 0;
            int bgmlist_count = 0;

            // A null list is treated as empty, so the loops below are skipped.
            if (VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList != null)
                msgtimer_count = VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList.Count;

            if (VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_BGMFileList != null)
                bgmlist_count = VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_BGMFileList.Count;

            gridTimers.Clear();
            filelist.Clear();
            // A new list replaces the old one; it is filled with 1 to AllBGMCount in the posted
            // callback, so the song box keeps its old source until that callback runs.
            SongIndexList = new System.Collections.Generic.List<string>();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                for (int i = 0; i < VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_Avs_100BGM.AllBGMCount; i++)
                {
                    SongIndexList.Add((i + 1).ToString());

                }
                SongIndex.ItemsSource = SongIndexList;
                SongIndex.SelectedIndex = 0;
            }));


            // Rows are added in list order, so row j of the grid matches entry j of
            // m_MSGTimerList.
            if (msgtimer_count > 0)
            {
                for (int j = 0; j < msgtimer_count; j++)
                {
                    addNewMSGTimer_toShow(VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_MSGTimerList[j]);


                    System.Diagnostics.Debug.WriteLine("refresh msgtimer data grid now...." + j);
                }
            }
            if (bgmlist_count > 0)
            {
                for (int k = 0; k < bgmlist_count; k++)
                {
                    addNewBGMFile_toShow(VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_BGMFileList[k]);


                    System.Diagnostics.Debug.WriteLine("refresh msgtimer data grid now...." + k);
                }
            }

            // Shows "current page/total pages" with 20 files per page: 45 files on page 2 show
            // "2/3".
            BGM_page_number.Content = VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_Avs_100BGM.BGMFilePageIndex + "/" + CUpageNumber(VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_Avs_100BGM.AllBGMCount);
            device_name.Text = DeviceName;
        }


        /// <summary>
        /// After confirmation it commits any pending edit, validates the list, converts it and
        /// sends it, then starts the save resends.
        /// </summary>
        private void save_todevice_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_STD_C"), VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_STD_T"), System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
            {
                return;
            }
            // saveMSGTimer returns nothing, so if its time check refuses the edit, the send still
            // goes ahead with the list as it stands.
            if (editingTimer != null)
                saveMSGTimer();
            if (!VAS3000.Adapter.CAVS100Data.mCAVS100Data.isValidSave())
            {
                System.Windows.MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_Timer_PScheck"));
                return;
            }
            // The buttons stay disabled until refreshDataGrid calls Undisallbtn, or the resends give up.
            disallbtn();

            // The list is converted before the first send; the resends in MSGTimer_saveTimer_Tick
            // do not convert it again.
            VAS3000.Adapter.CAVS100Data.mCAVS100Data.convertMSGTimer_toArray();
            VAS3000.Adapter.CAVS100Data.mCAVS100Data.sendCMD_LoadtoAVS100BGM_MSTimerSet(appID, DeviceID, 0x00);
            MSGTimer_Save.Start();
        }

        private void save_tolist_click(object sender, System.Windows.RoutedEventArgs e)
        {
            saveMSGTimer();
            // Set whether or not saveMSGTimer wrote anything.
            isSaved = false;
        }

        private void setDefault_click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show(VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_C"), VAS3000.Language.LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_T"), System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
            {
                return;
            }
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Each function resets the song, message and GPIO boxes to their first item and enables
        /// only the one it uses: 0 the message, 1 the song, 2 the GPIO.
        /// </summary>
        private void Function_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The cast means this handler is only for combo boxes; an index of -1 falls into
            // default and changes nothing.
            System.Windows.Controls.ComboBox _cbx = (System.Windows.Controls.ComboBox)sender;

            switch (_cbx.SelectedIndex)
            {
                case 0:
                    SongIndex.SelectedIndex = 0;
                    SongIndex.IsEnabled = false;

                    MSGIndex.SelectedIndex = 0;
                    MSGIndex.IsEnabled = true;

                    GPIO.SelectedIndex = 0;
                    GPIO.IsEnabled = false;

                    break;
                case 1:
                    SongIndex.SelectedIndex = 0;
                    SongIndex.IsEnabled = true;

                    MSGIndex.SelectedIndex = 0;
                    MSGIndex.IsEnabled = false;

                    GPIO.SelectedIndex = 0;
                    GPIO.IsEnabled = false;

                    break;
                case 2:
                    SongIndex.SelectedIndex = 0;
                    SongIndex.IsEnabled = false;

                    MSGIndex.SelectedIndex = 0;
                    MSGIndex.IsEnabled = false;

                    GPIO.SelectedIndex = 0;
                    GPIO.IsEnabled = true;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Mode 0 resets the date boxes and enables only Week; mode 1 resets them and enables Year,
        /// Month and Day; any other index changes nothing.
        /// </summary>
        private void TimeMode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox _cbx = (System.Windows.Controls.ComboBox)sender;

            switch (_cbx.SelectedIndex)
            {
                case 0:
                    // Setting Year and Month runs caculateDay through their handler, and Day is
                    // reset afterwards.
                    Year.SelectedIndex = 0;
                    Year.IsEnabled = false;

                    Month.SelectedIndex = 0;
                    Month.IsEnabled = false;

                    Day.SelectedIndex = 0;
                    Day.IsEnabled = false;

                    Week.SelectedIndex = 0;
                    Week.IsEnabled = true;
                    break;
                case 1:
                    Year.SelectedIndex = 0;
                    Year.IsEnabled = true;

                    Month.SelectedIndex = 0;
                    Month.IsEnabled = true;

                    Day.SelectedIndex = 0;
                    Day.IsEnabled = true;

                    Week.SelectedIndex = 0;
                    Week.IsEnabled = false;
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Moves to the next page only while the current page is below the total; with 45 files (3
        /// pages) nothing happens on page 3.
        /// </summary>
        private void BGM_pagedown_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_Avs_100BGM.BGMFilePageIndex < CUpageNumber(VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_Avs_100BGM.AllBGMCount))
            {
                // The shared page index is raised before the send, so the request and its resends
                // ask for the new page.
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_Avs_100BGM.BGMFilePageIndex++;
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.sendCMD_recalBGMFileList_page(appID, DeviceID, VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_Avs_100BGM.BGMFilePageIndex);


                BGMList_Recall.Start();
            }
        }

        /// <summary>
        /// Pages count from 1, so page 1 is the lowest.
        /// </summary>
        private void BGM_pageup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_Avs_100BGM.BGMFilePageIndex > 1)
            {
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_Avs_100BGM.BGMFilePageIndex--;
                VAS3000.Adapter.CAVS100Data.mCAVS100Data.sendCMD_recalBGMFileList_page(appID, DeviceID, VAS3000.Adapter.CAVS100Data.mCAVS100Data.m_Avs_100BGM.BGMFilePageIndex);


                BGMList_Recall.Start();
            }
        }
        /// <summary>
        /// Copies the sixteen index and setting values one by one into a new object, so edits to
        /// the copy do not reach the list until saveMSGTimer assigns it.
        /// </summary>
        private VAS3000.common.MSGTimer_100BGM CopyTimer(VAS3000.common.MSGTimer_100BGM mSGTimer_)
        {
            VAS3000.common.MSGTimer_100BGM _timer = new VAS3000.common.MSGTimer_100BGM();

            _timer.TimerNoIndex = mSGTimer_.TimerNoIndex;

            _timer.TimerModeIndex = mSGTimer_.TimerModeIndex;
            _timer.YearIndex = mSGTimer_.YearIndex;
            _timer.MonthIndex = mSGTimer_.MonthIndex;
            _timer.DayIndex = mSGTimer_.DayIndex;
            _timer.WeekIndex = mSGTimer_.WeekIndex;
            _timer.HourIndex = mSGTimer_.HourIndex;
            _timer.MinuteIndex = mSGTimer_.MinuteIndex;
            _timer.SecondIndex = mSGTimer_.SecondIndex;
            _timer.SongNoIndex = mSGTimer_.SongNoIndex;
            _timer.MessageNoIndex = mSGTimer_.MessageNoIndex;
            _timer.PlayStatusIndex = mSGTimer_.PlayStatusIndex;
            _timer.PlayModeIndex = mSGTimer_.PlayModeIndex;
            _timer.GPIO = mSGTimer_.GPIO;
            _timer.FunctionIndex = mSGTimer_.FunctionIndex;
            _timer.ZoneSelectIndex = mSGTimer_.ZoneSelectIndex;

            return _timer;
        }

        /// <summary>
        /// Disables the seven list and device buttons while a device exchange is pending;
        /// Undisallbtn re-enables them.
        /// </summary>
        public void disallbtn()
        {
            clear.IsEnabled = false;
            copy.IsEnabled = false;
            save.IsEnabled = false;
            dele.IsEnabled = false;
            add.IsEnabled = false;
            saveD.IsEnabled = false;
            loadD.IsEnabled = false;

        }
        public void Undisallbtn()
        {
            clear.IsEnabled = true;
            copy.IsEnabled = true;
            save.IsEnabled = true;
            dele.IsEnabled = true;
            add.IsEnabled = true;
            saveD.IsEnabled = true;
            loadD.IsEnabled = true;

        }

        /// <summary>
        /// Rounds bgm / 20 up: 40 files give 2 pages, 41 give 3, and 0 gives 0.
        /// </summary>
        private int CUpageNumber(int bgm)
        {
            if (bgm % 20 == 0)
            {
                return bgm / 20;
            }
            else
            {
                return bgm / 20 + 1;
            }

        }

        /// <summary>
        /// Returns true when the pair's first entry is later than its second, which makes
        /// saveMSGTimer refuse the edit; equal times are allowed, and mode 0 always passes.
        /// </summary>
        private bool time_check(VAS3000.common.MSGTimer_100BGM mSGTimer_E, VAS3000.common.MSGTimer_100BGM mSGTimer_L)
        {
            // Both dates are built before the mode test, so every call needs in-range indexes:
            // year 2000 + index, month and day plus one, and SecondIndex already in seconds.
            System.DateTime _time_first = new System.DateTime(2000 + mSGTimer_E.YearIndex, mSGTimer_E.MonthIndex + 1, mSGTimer_E.DayIndex + 1, mSGTimer_E.HourIndex, mSGTimer_E.MinuteIndex, mSGTimer_E.SecondIndex);
            System.DateTime _time_last = new System.DateTime(2000 + mSGTimer_L.YearIndex, mSGTimer_L.MonthIndex + 1, mSGTimer_L.DayIndex + 1, mSGTimer_L.HourIndex, mSGTimer_L.MinuteIndex, mSGTimer_L.SecondIndex);
            if (mSGTimer_E.TimerModeIndex == 0)
            {
                return false;
            }
            // Example: the first at 08:30:00 and the second at 08:00:00 on the same date gives
            // true, so the save is refused.
            if (_time_first > _time_last)
                return true;
            else
                return false;
        }
    }
}
