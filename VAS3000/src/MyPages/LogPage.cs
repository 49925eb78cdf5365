/*
 * Shows device logs in a paged grid and lets the user refresh, clear or save them as text. A log
 * request goes to the device, and each record arrives through iread_newLogData. That method parses
 * it on the UI thread and stores it twice: as LogData in logs, and as a display row in
 * LogCollection. The pager's page changes reach Query, which copies one slice of LogCollection
 * into LogsReulst, the object the grid is bound to. The Refresh button is locked for seven seconds
 * after each load or refresh, and the spinner is hidden when a record or a watcher event arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Text;
using System.Data;

using VAS3000.Language;
using VAS3000.Adapter;
using VAS3000.common;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Linq;
using System.Dynamic;

namespace VAS3000.MyPages
{
    /// <summary>
    /// Interaction logic for LogPage.xaml
    /// </summary>
    /// 
    public partial class LogPage : Page
    {
        // 测试的替代品
        public LogListResult LogsReulst { get; set; }
        /// <summary>
        /// Treats pageIndex as 1-based. For example, size 8 and pageIndex 3 skip 16 rows and take
        /// rows 17 to 24; the last page may hold fewer than size rows. Total is always the full
        /// count, not the page count.
        /// </summary>
        public void Query(int size, int pageIndex)
        {           
            // 总的日志条数：预警日志+事件日志+操作日志+通用日志
            LogsReulst.Total = LogCollection.Count;

            // 查看测试：List<ExpandoObject>
            List<ExpandoObject> data =
                LogCollection
                .Skip((pageIndex - 1) * size)
                .Take(size)
                .ToList();

            // The grid shows only this slice, because its ItemsSource is
            // LogsReulst.DevPageResultList and not LogCollection.
            LogsReulst.setSourceWithListAray(data);
        }

        private bool receiveOverCount = false;
        public MainWindow _parentWin { get; set; }
        public ObservableCollection<ExpandoObject> LogCollection { get; set; }
        /// <summary>
        /// Holds the parsed records in arrival order, so the display rows can be rebuilt with new
        /// text when the language changes.
        /// </summary>
        Collection<LogData> logs = new Collection<LogData>();
        /// <summary>
        /// Single-shot lock for the Refresh button: it is started on load and on refresh, and its
        /// Tick handler stops it.
        /// </summary>
        public DispatcherTimer disable = new DispatcherTimer();
        CUDPWatcher ledWatcher = new CUDPWatcher(20);

        Dictionary<string, LogData> keyValuePairs = new Dictionary<string, LogData>();

        /// <summary>
        /// Serves both as the pager's page size and as the row count above which the pager becomes
        /// visible.
        /// </summary>
        private const int MaxListNum = 8;

        /// <summary>
        /// Sent as the device id with every log request and with the clear request.
        /// </summary>
        public int deviceId = 256;

        private bool isFirstLoaded = true;
        SaveFileDialog dialog = new SaveFileDialog();
        SaveFileDialog savdlg = new SaveFileDialog();

        private object obj;

        public LogPage()
        {
            // Must exist before the grid is bound to its DevPageResultList below.
            LogsReulst = new LogListResult();
            InitializeComponent();
            // 替代品的初始化
            LogCollection = new ObservableCollection<ExpandoObject>();

            // Binds the grid to the paged result rather than to the full collection; Query fills
            // it.
            logDataGrid.ItemsSource = LogsReulst.DevPageResultList;
            // 底部列表：每页8条
            footDB.PageSize = MaxListNum;

            initSaveDlg();

            logDataGrid.SelectedCellsChanged += selectionChange;

            ledWatcher.onUDPWahterEventChange += LedWatcher_onUDPWahterEventChange;
            // The watcher is stopped here and only runs while a load, refresh or clear is in
            // progress.
            ledWatcher.stopWatcher();
            LocalizationXamlManager.LanguageChangedEvent += LocalizationXamlManager_LanguageChangedEvent;

            if (disable == null)
                disable = new DispatcherTimer();
            // Seven seconds is how long Refresh stays disabled once a request is sent.
            disable.Interval = new TimeSpan(0, 0, 7);
            disable.Tick += disableTimer_Tick;
        }

        /// <summary>
        /// 根据数据条数
        /// 更新分页组件的状态
        /// </summary>
        private void updateTheStatusOfFootBart()
        {
            // The pager is shown only when there is more than one page (MaxListNum entries).
            footDB.Visibility = 
                LogCollection.Count > MaxListNum ?
                Visibility.Visible : Visibility.Collapsed;
            // Called after every change to LogCollection so the pager can react to the new row
            // count.
            footDB.RaisePageChanged();
        }


        void LocalizationXamlManager_LanguageChangedEvent(string lanugage)
        {
            // Rebuilding from logs renumbers the rows from 1 in arrival order, because addNewLog
            // numbers by the current count.
            LogCollection.Clear();
            for (int i = 0; i < logs.Count; ++i)
            {
                LogData dat = logs[i];
                // dat.kind is clamped to 0..7 by LogData, so it indexes both lookup tables.
                dat.Kind = LocalizationXamlManager.GetString(CDefine.LogKinds[dat.kind]);
                dat.Note = LocalizationXamlManager.GetString(LogData.STR_LogNote[dat.kind]);

                addNewLog(dat);
            }

            updateTheStatusOfFootBart();
        }

        /// <summary>
        /// Undoes the lock set by Page_Loaded and Button_Click. It also re-enables the main
        /// window's page buttons, which only Button_Click disables. Stopping the timer makes it
        /// fire once per Start.
        /// </summary>
        void disableTimer_Tick(object sender, EventArgs e)
        {
            Refresh.IsEnabled = true;
            this.Refresh.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            MainWindow.able_pagebtn();
            disable.Stop();
        }

        /// <summary>
        /// Ends the busy state started by a load, refresh or clear: it hides the spinner and stops
        /// the watcher.
        /// </summary>
        void LedWatcher_onUDPWahterEventChange(int appid, int devid)
        {
            this.roteSpin.Visibility = System.Windows.Visibility.Hidden;
            this.ledWatcher.stopWatcher();

            updateTheStatusOfFootBart();
        }

        public void addNewLog(LogData log)
        {
            dynamic expandoObj = new ExpandoObject();
            // Numbers each row by its position. For example, with two rows already present, the
            // new row gets "3". The number is stored as a string, like the other fields.
            expandoObj.Number = (LogCollection.Count + 1).ToString();
            expandoObj.Date = log.Date;
            expandoObj.Time = log.Time;
            expandoObj.DeviceName = log.DeviceName;
            expandoObj.DeviceID = log.DeviceID;
            expandoObj.Kind = log.Kind;
            expandoObj.Note = log.Note;

            // 效果展示
            LogCollection.Add(expandoObj);
        }

        void selectionChange(object sender, SelectedCellsChangedEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("grid " + (sender as DataGrid).SelectedIndex + " Click");
        }

        private void logDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        /// <summary>
        /// Starts from an empty list and locks Refresh before sending the request, so records that
        /// arrive are not mixed with old ones. Unlike Button_Click, it does not disable the main
        /// window's page buttons.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            resetData();

            keyValuePairs.Clear();
            this.roteSpin.Visibility = System.Windows.Visibility.Visible;
            Refresh.IsEnabled = false;

            this.Refresh.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);

            disable.Start();

            CVASData.mCVASData.sendLogFromDevice(CommandID.CMD_CODE_APP_VAS3606_R_CONT, deviceId);

            if (isFirstLoaded)
            {
                isFirstLoaded = false;
            }

            ledWatcher.runWahter();

            // 底部列表：刷新第一页
            updateTheStatusOfFootBart();
        }

        /// <summary>
        /// May be called from outside the UI thread. The work is queued with BeginInvoke, so the
        /// caller returns before the record is added.
        /// </summary>
        public void iread_newLogData(byte[] data)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(
                delegate
                {
                    this.roteSpin.Visibility = System.Windows.Visibility.Hidden;
                    // The check runs before each add, so the list stops growing once it passes
                    // 1024 rows, at 1025. Later records are dropped without notice, but the
                    // spinner is still hidden.
                    if (LogCollection.Count > 1024)
                    {
                        return;
                    }
                    LogData logD = new LogData();
                    // 读到的log的格式是数组
                    logD.setBytetoLogData(data, (LogCollection.Count + 1).ToString());
                    // 设备上是存的，可用于备份
                    logs.Add(logD);
                    // logs and LogCollection receive each record in the same order, which keeps a
                    // language rebuild in the same sequence.
                    addNewLog(logD);

                    // 底部列表：刷新
                    updateTheStatusOfFootBart();
                }
            ));
        }

        /// <summary>
        /// Reads back from the display rows rather than from logs, so an export uses the current
        /// language and numbering.
        /// </summary>
        public List<LogData> getLogDataList()
        {
            List<LogData> list = new List<LogData>();

            foreach (dynamic log in LogCollection)
            {
                LogData dat = new LogData();
                dat.Number = log.Number;
                dat.Date = log.Date;
                dat.Time = log.Time;
                dat.DeviceName = log.DeviceName;
                dat.DeviceID = log.DeviceID;
                dat.Kind = log.Kind;
                dat.Note = log.Note;
                list.Add(dat);
            }
            return list;
        }

        public void exportToExcel(string strFileName)
        {
        }

        public void initSaveDlg()
        {
            // The New instance of the SaveFildDialog class
            if (savdlg == null)
            {
                savdlg = new SaveFileDialog();
            }
            // Configures the Excel save dialog; the text export in saveLog builds its own dialog
            // instead.
            savdlg.Filter = "Microsoft Excel|*.xlsx";
            // Determine whether the dialog box an existing file name
            savdlg.OverwritePrompt = true;
            savdlg.DefaultExt = "xlsx";
            savdlg.Title = "Save Excel";
            savdlg.InitialDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Only a confirmed dialog (ShowDialog returns true) writes a file; Cancel or closing the
        /// dialog does nothing.
        /// </summary>
        public void saveLog()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Text(*.txt)|*.txt";
            dialog.OverwritePrompt = true;
            dialog.InitialDirectory = System.AppDomain.CurrentDomain.BaseDirectory;

            // 点击保存按钮
            if (dialog.ShowDialog() == true)
            {
                ExportToTxtFile(GetDt(), dialog.FileName);
            }
        }

        public void ExportToTxtFile(System.Data.DataTable dt, string path)
        {
            StreamWriter sw = new StreamWriter(path);

            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Count - 2 is the Kind column, so the header puts three tabs after Kind and two
                // after every other name. Data rows always use two tabs, and each line ends with
                // trailing tabs.
                if (i != dt.Columns.Count - 2)
                    builder.Append(dt.Columns[i].ColumnName.ToString() + "\t\t");
                else
                {
                    builder.Append(dt.Columns[i].ColumnName.ToString() + "\t\t\t");
                }
            }
            builder.Append(Environment.NewLine);
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    builder.Append(dt.Rows[j][i].ToString() + "\t\t");
                }
                builder.Append(Environment.NewLine);
            }
            sw.Write(builder.ToString());
            sw.Flush();
            sw.Close();
            sw.Dispose();
            // The success message appears only after the file has been written and closed.
            MessageBox.Show(LocalizationXamlManager.GetString("DCMSG_Success"));
        }

        /// <summary>
        /// Builds seven string columns, in the order they appear in the text file. The rows follow
        /// the order of LogCollection.
        /// </summary>
        private System.Data.DataTable GetDt()
        {
            System.Data.DataTable table = new System.Data.DataTable();

            table.Columns.Add("Number", typeof(String));
            table.Columns.Add("Date", typeof(String));
            table.Columns.Add("Time", typeof(String));
            table.Columns.Add("DeviceName", typeof(String));
            table.Columns.Add("DeviceID", typeof(String));
            table.Columns.Add("Kind", typeof(String));
            table.Columns.Add("Note", typeof(String));

            DataRow row = table.NewRow();


            foreach (var log in getLogDataList())
            {
                row = table.NewRow();
                row["Number"] = log.Number;
                row["Date"] = log.Date;
                row["Time"] = log.Time;
                row["DeviceName"] = log.DeviceName;
                row["DeviceID"] = log.DeviceID;
                row["Kind"] = log.Kind;
                row["Note"] = log.Note;
                table.Rows.Add(row);
            }
            return table;
        }

        ///////////////////////  send out the request to device for read the log from the date, and clear  ///////////////////////////////////////
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Clears the old records before the new request, since records from the device are
            // appended as they arrive.
            resetData();

            keyValuePairs.Clear();
            Refresh.IsEnabled = false;

            this.Refresh.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);

            // Disables the main window's page buttons too; disableTimer_Tick re-enables them when
            // the seven seconds are up.
            MainWindow.Disable_pagebtn();

            disable.Start();


            CVASData.mCVASData.sendLogFromDevice(CommandID.CMD_CODE_APP_VAS3606_R_CONT, deviceId);
            this.roteSpin.Visibility = System.Windows.Visibility.Visible;
            ledWatcher.runWahter();
        }

        /// <summary>
        ///   删除log记录, 不用会话，
        ///   /////////////// 只在有监控设备中起作用
        /// </summary>
        private void ClearLog(object sender, RoutedEventArgs e)
        {
            // The clear request is sent only on OK. The page is not emptied here: clearFinished
            // does that when it is called afterwards.
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_LOGD_C"), LocalizationXamlManager.GetString("MSGBOX_LOGD_T"), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                CVASData.mCVASData.sendClearLog(CommandID.CMD_CODE_APP_VAS3606_R_CONT, deviceId);
                this.roteSpin.Visibility = System.Windows.Visibility.Visible;
                ledWatcher.runWahter();
            }
        }

        /// <summary>
        ///  删除记录回来后， 便清空， ///////////// 调用，外部调用
        /// </summary>
        public void clearFinished()
        {
            MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_LOGDF"));
            // After the clear is confirmed, the local lists are emptied and the logs are requested
            // again. Refresh is not locked this time, and the spinner is not shown.
            resetData();

            keyValuePairs.Clear();
            updateTheStatusOfFootBart();
            CVASData.mCVASData.sendLogFromDevice(CommandID.CMD_CODE_APP_VAS3606_R_CONT, deviceId);
        }

        public delegate void exportFinished();

        public event exportFinished OnExportFinished;

        public void resetData()
        {
            // The null check covers the public setter, which can replace LogCollection.
            if(LogCollection != null)
                LogCollection.Clear();
            // logs feeds the rebuild on a language change.
            logs.Clear();
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void save_logClick(object sender, RoutedEventArgs e)
        {
            saveLog();
        }

        /// <summary>
        /// 刷新页面：底部页码的单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void footDB_PageChanged(object sender, DataGridPageControl.PageChangedEventArgs args)
        {
            // Passes the pager's own page size and 1-based index straight to Query.
            Query(args.PageSize, args.PageIndex);
        }
    }
}
