/*
 * Edits the list of scheduled message timers of one device through a window of combo boxes and a
 * data grid. The timers live in CVASData.mCVASData.m_MSGTimerList, and gridTimers holds one
 * display row per timer at the same index, so every add, copy, delete and save changes both at
 * matching positions. Selecting a grid row sets editingIndex and loads that timer's stored combo
 * indexes into the editor. Saving writes the combo indexes back into the timer and replaces its
 * grid row. When the window loads, and on request, it asks the device for its timer settings. A
 * save to the device first commits any pending edit, then validates and converts the list, then
 * sends it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using VAS3000.Adapter;
using System.Diagnostics;
using VAS3000;
using System.Collections.ObjectModel;
using System.Dynamic;
using VAS3000.Language;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// msgTimerSetting.xaml 的交互逻辑
    /// </summary>
    public partial class MsgTimerSetting : MahApps.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// These combo lists are static, so initData builds them once and every instance of the
        /// window shares them; caculateDay also rebuilds DayList in place.
        /// </summary>
        private static List<String> TimerNoList;
        private static List<String> YearList;
        private static List<String> MonthList;
        private static List<String> DayList;
        private static List<String> HourList;
        private static List<String> MinuteList;
        private static List<String> SecondList;
        /// <summary>
        /// Zone names are read from CVASData only the first time initData runs, and the same list
        /// is kept for the rest of the process.
        /// </summary>
        private static List<String> ZoneList;
        /// <summary>
        /// Unlike the static lists, this one belongs to the instance, so each window builds its own
        /// 100 entries.
        /// </summary>
        private List<String> MessageNOList;
        /// <summary>
        /// Holds one row per timer at the same index as m_MSGTimerList; ExpandoObject rows let the
        /// grid columns bind to the property names set in addNewMSGTimer_toShow.
        /// </summary>
        private ObservableCollection<ExpandoObject> gridTimers = new ObservableCollection<ExpandoObject>();//dynamic for data grid 
        public VASConfigPage _parentWin;
        /// <summary>
        /// Holds the timer whose values the combo boxes currently show; null means no timer is
        /// loaded, and saveMSGTimer refuses to save then.
        /// </summary>
        private common.MSGTimer editingTimer=null;
        /// <summary>
        /// Grid position of the selected timer, shared by save, edit, delete and copy; it starts at
        /// 0, so those buttons act on the first timer before any row is chosen.
        /// </summary>
        private int editingIndex;
        /// <summary>
        /// The caller sets these before the window loads; MetroWindow_Loaded uses them for the
        /// title and the device request.
        /// </summary>
        public string DeviceName;
        public int DeviceID;
        public int appID;


        public MsgTimerSetting()
        {
            InitializeComponent();

            // The static lists must exist before they are bound below, so initData runs first.
            initData();


            TimerNo.ItemsSource = TimerNoList;
            TimerNo.SelectedIndex = 0;

            TimerMode.ItemsSource = new List<string>(CDefine.TimerModeArray);
            TimerMode.SelectedIndex = 0;

            YearCbx.ItemsSource = YearList;
            YearCbx.SelectedIndex = 0;
            // The day handlers are attached after the initial selections are made, so building the
            // window does not rebuild DayList.
            YearCbx.SelectionChanged += YearCbx_SelectionChanged;
            MonthCbx.ItemsSource = MonthList;
            MonthCbx.SelectedIndex = 0;
            MonthCbx.SelectionChanged += YearCbx_SelectionChanged;
            DayCbx.ItemsSource = DayList;
            DayCbx.SelectedIndex = 0;

            Hour.ItemsSource = HourList;
            Hour.SelectedIndex = 0;
            Minute.ItemsSource = MinuteList;
            Minute.SelectedIndex = 0;
            Second.ItemsSource = SecondList;
            Second.SelectedIndex = 0;

            MessageNo.ItemsSource = MessageNOList;
            MessageNo.SelectedIndex = 0;
            ZoneSelect.ItemsSource = ZoneList;
            ZoneSelect.SelectedIndex = 0;

            PlayStatus.ItemsSource = new List<string>(CDefine.PlayStatusArray);
            PlayStatus.SelectedIndex = 0;
            PlayMode.ItemsSource = new List<string>(CDefine.PlayModeArray);
            PlayMode.SelectedIndex = 0;

            Week.ItemsSource = new List<string>(CDefine.WeekArray);
            Week.SelectedIndex = 0;

            TimerDataGrid.ItemsSource = gridTimers;
        }

        private void YearCbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new year or month can change how many days the month has.
            caculateDay();
        }

        void initData()
        {
            if (TimerNoList == null)
            {
                TimerNoList = new List<string>();
                for (int i = 0; i < CVASData.Max_MSGTimerRow; i++)
                {
                    TimerNoList.Add((i + 1).ToString());
                }
            }

            if (YearList == null)
            {
                YearList = new List<string>();
                for (int i = 0; i < 100; i++)
                {
                    // Index i stands for the year 2000 + i, covering 2000 to 2099; caculateDay
                    // passes this index, not the full year.
                    YearList.Add((i + 2000).ToString());
                }
            }
            if (MonthList == null)
            {
                MonthList = new List<string>();
                for (int i = 0; i < 12; i++)
                {
                    MonthList.Add((i + 1).ToString());
                }
            }
            if (DayList == null)
            {
                DayList = new List<string>();
                for (int i = 0; i < 31; i++)
                {
                    DayList.Add((i + 1).ToString());
                }
            }

            if (HourList == null)
            {
                HourList = new List<string>();
                for (int i = 0; i < 24; i++)
                {
                    HourList.Add(i.ToString());
                }
            }
            if (MinuteList == null)
            {
                MinuteList = new List<string>();
                for (int i = 0; i < 60; i++)
                {
                    MinuteList.Add(i.ToString());
                }
            }
            if (SecondList == null)
            {
                SecondList = new List<string>();
                for (int i = 0; i < 60; i++)
                {
                    SecondList.Add(i.ToString());
                }
            }
            if (MessageNOList == null)
            {
                MessageNOList = new List<string>();
                for (int i = 0; i < 100; i++)      
                {
                    MessageNOList.Add("User Message " +(i + 1));
                }
            }
            if (ZoneList == null)
            {
                ZoneList = CVASData.mCVASData.nameofSubZones(false);
            }
        }

        /// <summary>
        /// Appends a timer built from the current combo selections to both the list and the grid.
        /// </summary>
        private void addNewMSGTimer(object sender, RoutedEventArgs e)
        {
            int timerlength = CVASData.mCVASData.m_MSGTimerList.Count;
            // The list is capped at Max_MSGTimerRow, the rows CVASData sends. Add is refused at the cap.
            if (timerlength >= CVASData.Max_MSGTimerRow)
            {
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_Timer_limt"));
                return;
            }
            common.MSGTimer msgTimer = new common.MSGTimer();
            // The TimerNo combo is moved to index Count, the next free number, before it is read;
            // with 3 timers it shows "4".
            setTheTimerNoToLast();
            msgTimer.TimerNoIndex = TimerNo.SelectedIndex;
            msgTimer.TimerModeIndex = TimerMode.SelectedIndex;
            msgTimer.YearIndex = YearCbx.SelectedIndex;
            msgTimer.MonthIndex = MonthCbx.SelectedIndex;
            msgTimer.DayIndex = DayCbx.SelectedIndex;
            msgTimer.WeekIndex = Week.SelectedIndex;
            msgTimer.HourIndex = Hour.SelectedIndex;
            msgTimer.MinuteIndex = Minute.SelectedIndex;
            msgTimer.SecondIndex = Second.SelectedIndex;
            msgTimer.MessageNoIndex = MessageNo.SelectedIndex;
            msgTimer.PlayStatusIndex = PlayStatus.SelectedIndex;
            msgTimer.PlayModeIndex = PlayMode.SelectedIndex;
            msgTimer.ZoneSelectIndex = ZoneSelect.SelectedIndex;

            CVASData.mCVASData.m_MSGTimerList.Add(msgTimer);
            addNewMSGTimer_toShow(msgTimer);
            // After the add, the combo moves on to the number after the new timer.
            setTheTimerNoToLast();
        }


        private void TimerDataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // The grid index maps straight into m_MSGTimerList because both collections are kept
            // parallel.
            editingIndex = TimerDataGrid.SelectedIndex;
            if (editingIndex > CVASData.mCVASData.m_MSGTimerList.Count - 1 || editingIndex < 0)
                return;
            beginEditMSGTimer(CVASData.mCVASData.m_MSGTimerList[editingIndex]);
        }

        private void addNewMSGTimer_toShow(common.MSGTimer mSGTimer)
        {
            // Each display row takes the timer's text properties, so the grid shows strings while
            // the timer itself stores combo indexes.
            dynamic row = new ExpandoObject();
            row.TimerNo =   mSGTimer.TimerNo;
            row.TimerMode = mSGTimer.TimerMode;
            row.DateStr =   mSGTimer.DateStr;
            row.Week =     mSGTimer.Week;
            row.Time =      mSGTimer.Time;
            row.MessageNo = mSGTimer.MessageNo;
            row.PlayStatus = mSGTimer.PlayStatus;
            row.PlayMode = mSGTimer.PlayMode;
            row.ZoneSelectStr = mSGTimer.ZoneSelectStr;
            mSGTimer.printZonstr();
            gridTimers.Add(row);
        }

        private void beginEditMSGTimer(common.MSGTimer msgTimer)
        {
            editingTimer = msgTimer;
            // Year and month are set before the day because their change handlers rebuild DayList
            // and clamp the day index; if the day were set first, it could be lost.
            TimerNo.SelectedIndex = msgTimer.TimerNoIndex;
            TimerMode.SelectedIndex = msgTimer.TimerModeIndex;
            YearCbx.SelectedIndex = msgTimer.YearIndex;
            MonthCbx.SelectedIndex = msgTimer.MonthIndex;
            DayCbx.SelectedIndex = msgTimer.DayIndex;
            Week.SelectedIndex = msgTimer.WeekIndex;
            Hour.SelectedIndex = msgTimer.HourIndex;
            Minute.SelectedIndex = msgTimer.MinuteIndex;
            Second.SelectedIndex = msgTimer.SecondIndex;
            MessageNo.SelectedIndex = msgTimer.MessageNoIndex;
            PlayStatus.SelectedIndex = msgTimer.PlayStatusIndex;
            PlayMode.SelectedIndex = msgTimer.PlayModeIndex;
            ZoneSelect.SelectedIndex = msgTimer.ZoneSelectIndex;
        }

        /// <summary>
        /// 保存到列表
        /// </summary>
        private void saveMSGTimer()
        {
            // A save needs a timer loaded by a row selection or by the edit button, and each
            // successful save clears it again.
            if (editingTimer == null)
            {
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_Timer_Choose"));
                return;
            }
            if (editingIndex < 0) return;
            if (!(editingIndex < CVASData.mCVASData.m_MSGTimerList.Count)) return;
            editingTimer.TimerNoIndex = TimerNo.SelectedIndex;
            editingTimer.TimerModeIndex = TimerMode.SelectedIndex;
            editingTimer.YearIndex = YearCbx.SelectedIndex;
            editingTimer.MonthIndex = MonthCbx.SelectedIndex;
            editingTimer.DayIndex = DayCbx.SelectedIndex;
            editingTimer.WeekIndex = Week.SelectedIndex;
            editingTimer.HourIndex = Hour.SelectedIndex;
            editingTimer.MinuteIndex = Minute.SelectedIndex;
            editingTimer.SecondIndex = Second.SelectedIndex;
            editingTimer.MessageNoIndex = MessageNo.SelectedIndex;
            editingTimer.PlayStatusIndex = PlayStatus.SelectedIndex;
            editingTimer.PlayModeIndex = PlayMode.SelectedIndex;
            editingTimer.ZoneSelectIndex = ZoneSelect.SelectedIndex;
            CVASData.mCVASData.m_MSGTimerList[editingIndex] = editingTimer;

            dynamic row = new ExpandoObject();
            row.TimerNo = editingTimer.TimerNo;
            row.TimerMode = editingTimer.TimerMode;
            row.DateStr = editingTimer.DateStr;
            row.Week = editingTimer.Week;
            row.Time = editingTimer.Time;
            row.MessageNo = editingTimer.MessageNo;
            row.PlayStatus = editingTimer.PlayStatus;
            row.PlayMode = editingTimer.PlayMode;
            row.ZoneSelectStr = editingTimer.ZoneSelectStr;
            Debug.WriteLine("zone item strign is----- " + editingTimer.ZoneSelectStr);
            // Replacing the row in the ObservableCollection makes the grid redraw it with the new
            // text.
            gridTimers[editingIndex] = row;
            editingTimer = null;
        }

        private void editBtn_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the selected timer into the combo boxes, which drops unsaved changes and
            // loads the timer again after a save has cleared editingTimer.
            if (editingIndex > CVASData.mCVASData.m_MSGTimerList.Count - 1 || editingIndex < 0)
                return;
            beginEditMSGTimer(CVASData.mCVASData.m_MSGTimerList[editingIndex]);
        }

        private void save_tolocalClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the day choices for the selected year and month and keeps the chosen day in
        /// range.
        /// </summary>
        public void caculateDay()
        {
            // The year index is passed (0 for 2000), and it fits in a byte because YearList has
            // 100 entries; the month is passed as 1 to 12.
            byte year = (byte)YearCbx.SelectedIndex;
            byte monty = (byte)(MonthCbx.SelectedIndex + 1);
            byte mDays = CDefine.getMDay_byMon(year, monty);
            Debug.WriteLine("caculate days is " + mDays);
            // DayList is a plain List, so the combo box does not see these changes until
            // ItemsSource is reset below.
            DayList.Clear();
            for (int i = 0; i < mDays; i++)
            {
                DayList.Add((i + 1).ToString());
            }
            // The index is read before the reset, because the reset drops the combo's selection.
            int selectIndex = DayCbx.SelectedIndex;//store the index
            DayCbx.ItemsSource = null;
            DayCbx.ItemsSource = DayList;
            // A day past the new month's end is clamped to the last day; for example, index 30
            // (day 31) becomes index 29 when the month has 30 days.
            if (!(selectIndex < mDays))
            {
                selectIndex = mDays - 1;
            }
            DayCbx.SelectedIndex = selectIndex;//set the index
        }

        private void deleteBtn_Click(object sender, RoutedEventArgs e)
        {
            if (editingIndex > CVASData.mCVASData.m_MSGTimerList.Count - 1 || editingIndex < 0)
                return;
            // Both collections lose the same index, so they stay parallel.
            CVASData.mCVASData.m_MSGTimerList.RemoveAt(editingIndex);
            gridTimers.RemoveAt(editingIndex);
            // The deleted timer is no longer edited, so a later save cannot write it back.
            editingTimer = null;
            // With the timer gone, Count is again the index of the next free number.
            TimerNo.SelectedIndex = CVASData.mCVASData.m_MSGTimerList.Count;
            resortFromIndex(editingIndex);
        }

        private void resortFromIndex(int index)
        {
            // Every row is renumbered from 1 and every TimerNoIndex from 0, regardless of the
            // index passed in.
            for (int i = 0; i < gridTimers.Count; i++)
            {
                // ExpandoObject raises property change notices, so the grid shows the new number
                // without the row being replaced.
                dynamic row = gridTimers[i];
                row.TimerNo = (i + 1).ToString();
                // The loop indexes m_MSGTimerList by grid position, so both collections must have
                // the same length.
                CVASData.mCVASData.m_MSGTimerList[i].TimerNoIndex = i;
            }
        }

        private void copyBtn_Click(object sender, RoutedEventArgs e)
        {
            // A copy is a new timer, so the cap of addNewMSGTimer holds for it too.
            if (editingIndex > CVASData.mCVASData.m_MSGTimerList.Count - 1 || editingIndex < 0 || CVASData.mCVASData.m_MSGTimerList.Count >= CVASData.Max_MSGTimerRow)
                return;
            // The copy is taken from the selected timer and appended after the last one; with 5
            // timers the copy gets index 5 (number 6), and the combo moves to index 6, the next
            // free number.
            common.MSGTimer copytimer = CVASData.mCVASData.m_MSGTimerList[editingIndex].Copy();
            int newIndex = CVASData.mCVASData.m_MSGTimerList.Count;
            copytimer.TimerNoIndex = newIndex;
            CVASData.mCVASData.m_MSGTimerList.Add(copytimer);
            addNewMSGTimer_toShow(copytimer);
            TimerNo.SelectedIndex = newIndex + 1;
            resortFromIndex(editingIndex);
        }

        private void TimerMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Mode index 0 enables only the weekday box; any other mode enables only the year,
            // month and day boxes.
            if (TimerMode.SelectedIndex == 0)
            {
                YearCbx.IsEnabled = MonthCbx.IsEnabled = DayCbx.IsEnabled = false;
                Week.IsEnabled = true;
            }
            else
            {
                Week.IsEnabled = false;
                YearCbx.IsEnabled = MonthCbx.IsEnabled = DayCbx.IsEnabled = true;
            }
        }

        void setTheTimerNoToLast()
        {
            // Index Count in TimerNoList is timer number Count + 1.
            TimerNo.SelectedIndex = CVASData.mCVASData.m_MSGTimerList.Count;
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The device ID is shown as lowercase hex with at least two digits; for example, 10
            // becomes 0a.
            Title.Text = " Device Name :" + DeviceName + "  Device ID :" + DeviceID.ToString("x2");
            Debug.WriteLine("using msg timer set begin.....");
            // Asks the device for its timer settings as soon as the window opens.
            CVASData.mCVASData.sendCMD_recal3606MSTimerSet(appID, DeviceID);
        }

        private void dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is 0-based, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;//set row header 
        }

        private void dataGrid_unLoadingRow(object sender, DataGridRowEventArgs e)
        {

        }
        private void load_from_deviceClick(object sender, RoutedEventArgs e)
        {
            // Answering No leaves the list unchanged and sends nothing.
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_LFD_C"), LocalizationXamlManager.GetString("MSGBOX_LFD_T"), MessageBoxButton.YesNo) == MessageBoxResult.No) return;
            // _parentWin must have been set by the caller, because both device buttons call into
            // it.
            _parentWin.setProgress(false, false);
            CVASData.mCVASData.sendCMD_recal3606MSTimerSet(appID, DeviceID);
        }
        private void load_fromlocal_Click(object sender, RoutedEventArgs e)//no use
        {
        }
        //for data grid message show;
        public void refreshDataGrid()
        {
            // The grid is rebuilt from scratch in list order, which restores the index match with
            // m_MSGTimerList.
            int length = CVASData.mCVASData.m_MSGTimerList.Count;
            gridTimers.Clear();
            for (int i = 0; i < length; i++)
            {
                addNewMSGTimer_toShow(CVASData.mCVASData.m_MSGTimerList[i]);
                Debug.WriteLine("refresh msgtimer data grid now...." + i.ToString());
            }
        }
        private void save_todevice_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_STD_C"), LocalizationXamlManager.GetString("MSGBOX_STD_T"), MessageBoxButton.YesNo) == MessageBoxResult.No)
                return;
            // A pending edit is committed first, so the values in the combo boxes are part of what
            // is sent.
            if (editingTimer != null)
                saveMSGTimer();
            // If validation fails, nothing is converted or sent.
            if (!CVASData.mCVASData.isValidSave())
            {
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_Timer_PScheck"));
                return;
            }
            // The list is converted into its array form before the send command runs.
            CVASData.mCVASData.convertMSGTimer_toArray();
            CVASData.mCVASData.sendCMD_LoadtoVas3606_MSTimerSet(appID, DeviceID,0);
            _parentWin.setProgress(true,false);
        }

        private void save_tolist_click(object sender, RoutedEventArgs e)
        {
            // Commits the editor to the list and the grid only; nothing is sent to the device.
            saveMSGTimer();
        }

        private void setDefault_click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_C"),
                LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_T"), MessageBoxButton.YesNo) == MessageBoxResult.No)
                return;
        }

    }
}
