/*
 * Shows the device's error log as a paged grid. Page_Loaded and the Refresh button ask for the log
 * through CVASData. Each record then arrives through iread_newErrorData, which runs on the UI
 * thread, decodes the record into an ErrorMessage kept in errors, and adds a display row to
 * ErrorCollection. After each change, updateTheStatusOfFootBart makes the pager raise its page
 * event, and Query copies the chosen page of ErrorCollection into ErrorsReulst.DevPageResultList,
 * which is what the grid shows. A language change rebuilds every row from errors, and saveError
 * writes all rows, not only the visible page, to a tab-separated text file.
 */
using Lib.Controls;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using VAS3000.Adapter;
using VAS3000.Language;
using VAS3000.myClass;
using VAS3000.myClass.ViewModel;
using VAS3000.common;
using MaterialDesignThemes.Wpf;



namespace VAS3000.MyPages
{
    /// <summary>
    /// ErrorListPage.xaml 的交互逻辑
    /// </summary>
    public partial class ErrorListPage : Page
    {
        /// <summary>
        /// Device id sent with every get and clear request from this page.
        /// </summary>
        public const int deviceId = 256;

        /// <summary>
        /// Decoded records in arrival order. Unlike the grid rows, they keep position and appid, so
        /// the rows can be rebuilt when the language changes. They are cleared only through
        /// resetData.
        /// </summary>
        private readonly Collection<ErrorMessage> errors = new Collection<ErrorMessage>();

        /// <summary>
        /// Static, so one map is shared by all instances of this page. It is cleared on Refresh and
        /// after a clear finishes.
        /// </summary>
        private static Dictionary<string, ErrorMessage> keyValuePairs = new Dictionary<string, ErrorMessage>();

        /// <summary>
        /// Its change event hides the loading spinner; the watcher runs only between startRoteSpin
        /// and that event.
        /// </summary>
        private CUDPWatcher ledWatcher = new CUDPWatcher(20);

        public delegate void exportFinished();

        /// <summary>
        /// Rows per grid page, and also the row count above which the pager is shown.
        /// </summary>
        private const int MaxListNum = 8;
        public event exportFinished OnExportFinished;
        /// <summary>
        /// One-shot timer that re-enables the Refresh button seven seconds after a request; the
        /// tick handler stops it.
        /// </summary>
        public DispatcherTimer disable = new DispatcherTimer();
        /// <summary>
        /// App id sent with the requests. setBytetoErrorData fills Note only for records whose app
        /// id byte equals this same constant.
        /// </summary>
        public int appid = CommandID.CMD_CODE_APP_VAS3606_R_CONT;

        public ErrorListResult ErrorsReulst { get; set; }

        /// <summary>
        /// pageIndex is 1-based: with size 8 and pageIndex 3 it skips 16 rows and takes rows 17 to
        /// 24, and a last page may hold fewer. Total is set to the full row count so the pager can
        /// work out the number of pages.
        /// </summary>
        public void Query(int size, int pageIndex)
        {
            ErrorsReulst.Total = ErrorCollection.Count;
            List<ExpandoObject> list = ErrorCollection.Skip((pageIndex - 1) * size).Take(size).ToList<ExpandoObject>();
            ErrorsReulst.setSourceWithListAray(list);

        }
        /// <summary>
        /// All display rows, one per record. The grid never binds to it directly, only to the page
        /// that Query copies out of it.
        /// </summary>
        public ObservableCollection<ExpandoObject> ErrorCollection { get; set; }

        public MainWindow _parentWin { get; set; }

        public ErrorListPage()
        {
            // The grid is bound to this result object's page list, so it holds at most one page of
            // rows.
            ErrorsReulst = new ErrorListResult();
            InitializeComponent();
            
            this.ErrorCollection = new ObservableCollection<ExpandoObject>();
            dataGrid.ItemsSource = this.ErrorsReulst.DevPageResultList;
            
            footDB.PageSize = MaxListNum;

            ledWatcher.onUDPWahterEventChange += LedWatcher_onUDPWahterEventChange;
            // Stopped right after subscribing, so the spinner is not watched until startRoteSpin
            // runs the watcher.
            ledWatcher.stopWatcher();
            LocalizationXamlManager.LanguageChangedEvent += LocalizationXamlManager_LanguageChangedEvent;
            if (disable == null)
                disable = new DispatcherTimer();
            disable.Interval = new TimeSpan(0, 0, 7);
            disable.Tick += new EventHandler(disableTimer_Tick);

        }
        private void LocalizationXamlManager_LanguageChangedEvent(string lanugage)
        {
            // Rows are rebuilt in the order of errors, so their numbers and order stay as they
            // arrived.
            clearErrorListData();
            for (int i = 0; i < errors.Count; i++)
            {
                ErrorMessage message =  errors[i];
                int position = message.position;
                int appid = message.appid;
                // The same lookups as in setBytetoErrorData, now in the new language.
                message.FaultType = ErrorMessage.getSterErrorFaultTypeByPos(position);
                message.Note = ErrorMessage.getStrNoteByPosx(position,appid);

                addNewError(message);
            }
            updateTheStatusOfFootBart();
        }
        private void disableTimer_Tick(object sender, EventArgs e)
        {
            // Fires once, seven seconds after a request started, whether or not the data has
            // arrived.
            Refresh.IsEnabled = true;
            Refresh.Foreground = new SolidColorBrush(Colors.White);
            MainWindow.able_pagebtn();
            disable.Stop();
        }

        private void LedWatcher_onUDPWahterEventChange(int appid, int devid)
        {
            // Hides the spinner and stops the watcher, then lets the pager reload the current
            // page.
            roteSpin.Visibility = Visibility.Collapsed;
            ledWatcher.stopWatcher();
            updateTheStatusOfFootBart();
        }

        public void resetData()
        {
            // Empties both the display rows and the decoded records; keyValuePairs is left to the
            // callers.
            clearErrorListData();
            errors.Clear();
        }

        public void iread_newErrorData(byte[] data,int number)
        {
            // Runs on the page's dispatcher because the rows feed data-bound collections, so calls
            // from other threads are queued there.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                () =>
                {
                    roteSpin.Visibility = Visibility.Collapsed;
                    // Records are dropped once more than 1024 rows are held. At 1024 rows one more
                    // is still added, making 1025, and later ones are ignored without being stored
                    // in errors either.
                    if ((ErrorCollection.Count > 1024))
                        return;
                    ErrorMessage message = new ErrorMessage();
                    // number is the record's zero-based index and becomes the displayed Number, so
                    // 0 shows as 0001.
                    message.setBytetoErrorData(data, number);
                    errors.Add(message);
                    addNewError(message);
                    updateTheStatusOfFootBart();
                }
                ));

        }

        public void clearErrorListData()
        {
            if (ErrorCollection != null)
            {
                ErrorCollection.Clear();
            }

        }

        public void addNewError(ErrorMessage message)
        {
            // Rows are ExpandoObjects whose first property is Number. ErrorListResult matches rows
            // by that first property, so Number must stay the first one set.
            dynamic row = new ExpandoObject();
            row.Number = message.Number;
            row.Date = message.Date;
            row.Time = message.Time;
            row.DeviceName = message.DeviceName;
            row.DeviceID = message.DeviceID;
            row.FaultType = message.FaultType;
            row.Note = message.Note;
            ErrorCollection.Add(row);
        }

        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clears rows left from an earlier visit before asking the device for the log again.
            resetData();
            startRoteSpin();
            Refresh.IsEnabled = false;
            Refresh.Foreground = new SolidColorBrush(Colors.Gray);
            disable.Start();
            // Records come back later through iread_newErrorData; the pager update here shows the
            // empty state in the meantime.
            CVASData.mCVASData.sendGetErrorFromDevice(appid, deviceId);
            updateTheStatusOfFootBart();
        }

        public void startRoteSpin()
        {            
            roteSpin.Visibility = Visibility.Visible ;
            ledWatcher.runWahter();
        }
        
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            startRoteSpin();
            // The spinner starts before the reset, and the page buttons stay disabled until the
            // timer's tick calls able_pagebtn.
            resetData();
            keyValuePairs.Clear();
            Refresh.IsEnabled = false;
            Refresh.Foreground = new SolidColorBrush(Colors.Gray);
            MainWindow.Disable_pagebtn();
            disable.Start();
            CVASData.mCVASData.sendGetErrorFromDevice(appid, deviceId);
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_ERRORD_C"), LocalizationXamlManager.GetString("MSGBOX_ERRORD_T"), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Shows the main window's spinner. Only the request is sent here; the list is
                // reset in clearFinished.
                _parentWin.setRoteSpin(true);
                CVASData.mCVASData.sendClearError(appid, deviceId);
            }
        }

        public void clearFinished()
        {
            // After the clear, the list is emptied and the log is requested again, so the grid
            // shows what the device now holds.
            MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_ERRORDF"));
            resetData();
            keyValuePairs.Clear();
            updateTheStatusOfFootBart();
            CVASData.mCVASData.sendGetErrorFromDevice(appid, deviceId);
        }

        public void saveError()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Text(*.txt)|*.txt";
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (saveFileDialog.ShowDialog() == true)
            {
                // Nothing is written if the dialog is cancelled.
                System.Data.DataTable dt = GetDt();
                ExportToTextFile(dt, saveFileDialog.FileName);
            }
        }
        public List<ErrorMessage> getErrorMsgList()
        {
            List<ErrorMessage> ErrorList = new List<ErrorMessage>();
            // Reads every row of ErrorCollection, not only the page in the grid, so exports hold
            // all records. position and appid are not carried over.
            foreach (dynamic item in ErrorCollection)
            {
                ErrorMessage messageItem = new ErrorMessage();
                messageItem.Number = item.Number;
                messageItem.Date = item.Date;
                messageItem.Time = item.Time;
                messageItem.DeviceName = item.DeviceName;
                messageItem.DeviceID = item.DeviceID;
                messageItem.FaultType = item.FaultType;
                messageItem.Note = item.Note;
                ErrorList.Add(messageItem);
            }
            return ErrorList;
            
        }
        private DataTable GetDt()
        {
            // Every column is a string, matching the row values copied in.
            DataTable dt = new DataTable();
            dt.Columns.Add("Number", typeof(string));
            dt.Columns.Add("Date", typeof(string));
            dt.Columns.Add("Time", typeof(string));
            dt.Columns.Add("DeviceName", typeof(string));
            dt.Columns.Add("DeviceID", typeof(string));
            dt.Columns.Add("FaultType", typeof(string));
            dt.Columns.Add("Note", typeof(string));
            DataRow dr = dt.NewRow();

            foreach (ErrorMessage item in getErrorMsgList())
            {
                dr = dt.NewRow();
                dr["Number"] = item.Number;
                dr["Date"] = item.Date;
                dr["Time"] = item.Time;
                dr["DeviceName"] = item.DeviceName;
                dr["DeviceID"] = item.DeviceID;
                dr["FaultType"] = item.FaultType;
                dr["Note"] = item.Note;
                dt.Rows.Add(dr);
            }
            return dt;

        }

        /// <summary>
        /// The pager is hidden for one page (MaxListNum rows) or fewer, but RaisePageChanged still runs so that Query
        /// loads the single page.
        /// </summary>
        private void updateTheStatusOfFootBart()
        {

            footDB.Visibility = ErrorCollection.Count > MaxListNum ? Visibility.Visible : Visibility.Collapsed;
            footDB.RaisePageChanged();
        }

        public void ExportExcel()
        {
            if (keyValuePairs.Values.Count == 0)
            {
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_NEM"));
            }

            List<ErrorMessage> errlist = new List<ErrorMessage>();

            foreach (ErrorMessage s in keyValuePairs.Values)
            {
                errlist.Add(s);
            }
        }

        public static void ExportToTextFile(System.Data.DataTable dt, string path)
        {
            // FileMode.Create replaces any existing file at path.
            FileStream fs = new FileStream(path, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            StringBuilder builder = new StringBuilder();
            // Each column name and each value is followed by two tabs, so every line ends with two
            // trailing tabs before the newline.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                //tab键为转移字符
                builder.Append(dt.Columns[i].ColumnName.ToString() + "\t\t");
            }
            builder.Append(Environment.NewLine);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    builder.Append(dt.Rows[i][j].ToString() + "\t\t");
                }
                builder.Append(Environment.NewLine);
            }
            sw.Write(builder.ToString());
            
            sw.Flush();
            sw.Close();
            // Closing the writer also closes the FileStream under it.
            sw.Dispose();
            // The success message shows once the text is written and the file is closed.
            MessageBox.Show(LocalizationXamlManager.GetString("DCMSG_Success"));
        }

        private void footDB_PageChanged(object sender, DataGridPageControl.PageChangedEventArgs args)
        {
            // The pager supplies the page size and a 1-based index, which Query turns into a slice
            // of ErrorCollection.
            this.Query(args.PageSize, args.PageIndex);
        }

    }

}
