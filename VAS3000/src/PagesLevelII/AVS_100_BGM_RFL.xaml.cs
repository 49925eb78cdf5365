using MahApps.Metro.Controls;
using System;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using VAS3000.Adapter;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// AVS_100_BGM_RFL.xaml 的交互逻辑
    /// </summary>
    public partial class AVS_100_BGM_RFL : MetroWindow
    {
        /// <summary>
        /// 文件
        /// </summary>
        ObservableCollection<ExpandoObject> filelist = new ObservableCollection<ExpandoObject>();
        /// <summary>
        /// 应用ID号和设备ID号
        /// </summary>
        public int appID, DeviceID;
        /// <summary>
        /// 页面切换重试次数计数器
        /// </summary>
        private int timer_RFL_Recall_count = 0;
        /// <summary>
        /// 播放命令重发计数器
        /// </summary>
        private int timer_RFL_Play_count = 0;
        /// <summary>
        /// 停止命令重发计数器
        /// </summary>
        private int timer_RFL_Stop_count = 0;
        /// <summary>
        /// 选择选项
        /// </summary>
        int selectitem = 0;
        /// <summary>
        /// 选择的index
        /// </summary>
        int selectindex = 1;
        private byte playtag;
        // The files the last play and stop were sent for; their resends go to the same file.
        private int playindex, stopindex;
        bool islock = false;
        /// <summary>
        /// 播放状态
        /// </summary>
        bool isplay = false;
        /// <summary>
        /// 页面切换重试机制
        /// </summary>
        public DispatcherTimer RFL_Recall; 
        /// <summary>
        /// 播放命令重发定时器
        /// </summary>
        public DispatcherTimer RFL_Play;
        /// <summary>
        /// 停止命令重发定时器
        /// </summary>
        public DispatcherTimer RFL_Stop;

        /// <summary>
        /// 初始化
        /// </summary>
        public AVS_100_BGM_RFL()
        {
            InitializeComponent();
            FileGrid.ItemsSource = filelist;
            PlayingSong.Content = "NONE";//赋值
            #region 切换重试机制
            if (RFL_Recall == null) RFL_Recall = new DispatcherTimer();
            RFL_Recall.Interval = new TimeSpan(0, 0, 0, 5);
            RFL_Recall.Tick += RFL_Recall_T;
            #endregion

            #region  播放命令重发机制
            if (RFL_Play == null) RFL_Play = new DispatcherTimer();
            RFL_Play.Interval = new TimeSpan(0, 0, 0, 3);
            RFL_Play.Tick += RFL_Play_T;
            #endregion

            #region 停止命令重发机制
            if (RFL_Stop == null) RFL_Stop = new DispatcherTimer();
            RFL_Stop.Interval = new TimeSpan(0, 0, 0, 3);
            RFL_Stop.Tick += RFL_Stop_T;
            #endregion
        }
        #region MainWindow界面
        /// <summary>
        /// 页面刷新重试机制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RFL_Recall_T(object sender, EventArgs e)
        {
            // First send happens in the click handler. This tick resends up to 4 more times, 5 s
            // apart, then resets the counter so the next page switch starts over and frees the
            // buttons disbtn locked.
            if (timer_RFL_Recall_count < 4)
            {
                timer_RFL_Recall_count++;
                CAVS100Data.mCAVS100Data.sendCMD_100RFLpageswitch(appID, DeviceID, CAVS100Data.mCAVS100Data.m_Avs_100BGM.RECFilePageIndex);
            }
            else
            {
                timer_RFL_Recall_count = 0;
                RFL_Recall.Stop();
                Undisbtn();
            }
        }
        /// <summary>
        /// 播放命令重发机制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RFL_Play_T(object sender, EventArgs e)
        {
            // Resends the last play or pause up to 4 times, 3 s apart, for the file it was sent for.
            if (timer_RFL_Play_count < 4)
            {
                timer_RFL_Play_count++;
                CAVS100Data.mCAVS100Data.sendCMD_RFLPlay(appID, DeviceID, playindex, playtag);
            }
            else
            {
                timer_RFL_Play_count = 0;
                RFL_Play.Stop();
            }
        }
        /// <summary>
        /// 停止命令重发机制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RFL_Stop_T(object sender, EventArgs e)
        {
            // Resends stop up to 4 times, 3 s apart, for the file it was sent for.
            if (timer_RFL_Stop_count < 4)
            {
                timer_RFL_Stop_count++;
                CAVS100Data.mCAVS100Data.sendCMD_RFLStop(appID, DeviceID, stopindex);
            }
            else
            {
                timer_RFL_Stop_count = 0;
                RFL_Stop.Stop();
            }
        }
        /// <summary>
        /// 刷新数据
        /// </summary>
        public void refresh()
        {
            // Any data arriving counts as the device's answer, so every pending resend timer is
            // stopped, its count reset, before the list is rebuilt.
            if (RFL_Recall.IsEnabled) RFL_Recall.Stop();
            if (RFL_Play.IsEnabled) RFL_Play.Stop();
            if (RFL_Stop.IsEnabled) RFL_Stop.Stop();
            timer_RFL_Recall_count = timer_RFL_Play_count = timer_RFL_Stop_count = 0;
            Undisbtn();
            CAVS100Data.mCAVS100Data.m_Avs_100BGM.resolvefile();//整理数据到类中
            filelist.Clear();
            foreach (var r in CAVS100Data.mCAVS100Data.m_Avs_100BGM.files)
            {
                dynamic s = new ExpandoObject();
                s.index = r.index;
                s.FileName = r.FileName;
                s.Date = r.Date;
                filelist.Add(s);
            }
            // Shown as current page / total pages, for example 2/3.
            page_tag.Content = CAVS100Data.mCAVS100Data.m_Avs_100BGM.RECFilePageIndex + "/" + CUpageNumber(CAVS100Data.mCAVS100Data.m_Avs_100BGM.AllRECCount);
            isplay = CAVS100Data.mCAVS100Data.m_Avs_100BGM.isRECplay == 1;
            // selectindex is 0 after a page switch until a row is picked, so the playing label
            // keeps its last text in that case.
            if (selectindex!=0)
                if (isplay)
                {
                    // Converts the global file number back to a row on the current page. Example:
                    // selectindex 10 on page 2 gives 10 - 7 - 1 = 2, the third row. The global
                    // number comes from FileGrid_SelectionChanged.
                    int showindex = (selectindex - (CAVS100Data.mCAVS100Data.m_Avs_100BGM.RECFilePageIndex - 1) * 7)-1;
                    PlayingSong.Content = "NO." + CAVS100Data.mCAVS100Data.m_Avs_100BGM.files[showindex].index.ToString() + "  " + CAVS100Data.mCAVS100Data.m_Avs_100BGM.files[showindex].FileName.ToString();
                }
                else
                {
                    PlayingSong.Content = "NONE";
                }
        }
        /// <summary>
        /// play按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Play_Click(object sender, RoutedEventArgs e)
        {
            // Ignores the click when the selected file lies on an earlier page than the one shown,
            // for example selectindex 0 after a page switch (0 - 7 - 1 < 0 on page 2).
            if (selectindex - ((CAVS100Data.mCAVS100Data.m_Avs_100BGM.RECFilePageIndex - 1) * 7) - 1 < 0) return;
            playindex = selectindex;
            if (!isplay)
            {
                isplay = true;
                // playtag is 1 for play and 0 for pause, and the tick handler resends this same
                // value.
                playtag = Convert.ToByte(isplay);
                CAVS100Data.mCAVS100Data.sendCMD_RFLPlay(appID, DeviceID, selectindex, playtag);
                RFL_Play.Start();
            }
            else
            {
                isplay = false;
                playtag = Convert.ToByte(isplay);
                CAVS100Data.mCAVS100Data.sendCMD_RFLPlay(appID, DeviceID, selectindex, playtag);
                RFL_Play.Start();
            }
         
        }
        /// <summary>
        /// Stop按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            // Same page guard as Play_Click, so no stop command goes out for a file on an earlier
            // page or with no row picked.
            if (selectindex - ((CAVS100Data.mCAVS100Data.m_Avs_100BGM.RECFilePageIndex - 1) * 7) - 1 < 0) return;
            stopindex = selectindex;
            CAVS100Data.mCAVS100Data.sendCMD_RFLStop(appID, DeviceID, selectindex);
            RFL_Stop.Start();
        }
        /// <summary>
        /// 下翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageDown_Click(object sender, RoutedEventArgs e)
        {
            if (CAVS100Data.mCAVS100Data.m_Avs_100BGM.RECFilePageIndex < CUpageNumber(CAVS100Data.mCAVS100Data.m_Avs_100BGM.AllRECCount))
            {
                // Paging and play buttons stay disabled until refresh() enables them again.
                disbtn();
                // isRECplay is cleared before the page changes, so the next refresh does not show
                // a file as playing on the new page from the old state.
                CAVS100Data.mCAVS100Data.m_Avs_100BGM.isRECplay = 0;//随便赋值，以免出现误发返回
                // The page index is changed locally before the device answers, and the recall
                // timer keeps sending this same index.
                CAVS100Data.mCAVS100Data.m_Avs_100BGM.RECFilePageIndex++;
                // Clears the selection so Play and Stop do nothing until a row on the new page is
                // picked.
                selectindex = 0;
                CAVS100Data.mCAVS100Data.sendCMD_100RFLpageswitch(appID, DeviceID, CAVS100Data.mCAVS100Data.m_Avs_100BGM.RECFilePageIndex);
                RFL_Recall.Start();
            }
        }
        /// <summary>
        /// 上翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageUp_Click(object sender, RoutedEventArgs e)
        {
            if (CAVS100Data.mCAVS100Data.m_Avs_100BGM.RECFilePageIndex > 1)
            {
                disbtn();
                CAVS100Data.mCAVS100Data.m_Avs_100BGM.isRECplay = 0;//随便赋值，以免出现误发返回
                CAVS100Data.mCAVS100Data.m_Avs_100BGM.RECFilePageIndex--;
                selectindex = 0;
                CAVS100Data.mCAVS100Data.sendCMD_100RFLpageswitch(appID, DeviceID,CAVS100Data.mCAVS100Data.m_Avs_100BGM.RECFilePageIndex);
                RFL_Recall.Start();
            }
        }
        /// <summary>
        /// 选项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            selectitem = FileGrid.SelectedIndex;
            if (selectitem == -1) return;
            // Global file number is 1-based and counts 7 per page. Example: third row
            // (SelectedIndex 2) on page 2 gives 1 * 7 + 2 + 1 = 10.
            selectindex = (CAVS100Data.mCAVS100Data.m_Avs_100BGM.RECFilePageIndex - 1) * 7 + selectitem+1;
            // A newly selected file counts as not playing, so the next Play click sends play (tag
            // 1) and not pause.
            isplay = false;
        }
        /// <summary>
        /// 数据表失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileGrid_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 数据表焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileGrid_GotFocus(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 禁用切换按钮
        /// </summary>
        private void disbtn()
        {
            PageDown.IsEnabled = false;
            PageUp.IsEnabled = false;
            play.IsEnabled = false;
            Stop.IsEnabled = false;
        }
        /// <summary>
        /// 取消禁用按钮
        /// </summary>
        private void Undisbtn()
        {
            PageDown.IsEnabled = true;
            PageUp.IsEnabled = true;
            play.IsEnabled = true;
            Stop.IsEnabled = true;
        }
        /// <summary>
        /// 计算页码
        /// </summary>
        /// <param name="fileCount"></param>
        /// <returns></returns>
        private int CUpageNumber(int fileCount)
        {
            // Page count is rounded up. Example: 15 files give 3 pages, 14 give 2, and 0 give 0.
            return fileCount % 7 == 0 ? fileCount / 7 : (fileCount / 7) + 1;
        }
        /// <summary>
        /// 设置返回值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MetroWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing always reports true to the caller that opened the window as a dialog.
            this.DialogResult = true;
        }
        #endregion
    }
}
