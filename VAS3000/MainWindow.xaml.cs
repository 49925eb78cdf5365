using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CommLibrary;
using MahApps.Metro.Controls;
using UIControlLib;
using VAS3000.Adapter;
using VAS3000.ConfigWindows;
using VAS3000.Language;
using VAS3000.MyPages;
using VAS3000.MyPages.FactoryPages;

namespace VAS3000
{
    /// <summary>
    /// The main window: page buttons over a frame, the busy spinner, the fault and connection
    /// lamps of the native notice window, and the hooks that join the reply path to the pages.
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        // The page on screen (showPage): 0 devices, 1 settings, 2 supervision, 3 faults, 4 Dante, 5 log.
        public static int pagetag;
        // The device GeneralPage shows: only its replies refresh the page.
        public static int CurrentPageAppID { get { return GeneralPage.CURAppID; } }
        public static int CurrentPageDevID { get { return GeneralPage.CURDeviceID; } }

        private static MainWindow s_main;
        private readonly DeviceListPage devListPage;
        private readonly GeneralPage generalPage;
        private readonly SurveillancePage survPage;
        private readonly ErrorListPage errorPage;
        private readonly AudioPage audioPage;
        private readonly LogPage logPage;
        private readonly Page[] pages;
        private DeviceIdConfigWindow idWindow;
        private readonly NoticeWindow notice;
        private readonly DispatcherTimer comTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300) };
        // A listed device shows online from its second answer (DeviceListPage), so the online scan goes on.
        private readonly DispatcherTimer scanTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };

        public MainWindow()
        {
            InitializeComponent();
            s_main = this;
            pages = new Page[] { devListPage = new DeviceListPage(), generalPage = new GeneralPage(), survPage = new SurveillancePage(),
                errorPage = new ErrorListPage(), audioPage = new AudioPage(), logPage = new LogPage() };
            devListPage._parentWin = errorPage._parentWin = logPage._parentWin = this;
            join(App.Router);
            Title = LocalizationXamlManager.Ini.IniReadvalue(CDefine.INI_sec, "WindowTitle") + " " + LocalizationXamlManager.Ini.IniReadvalue(CDefine.INI_sec, "Version");
            langBox.SelectedIndex = Array.IndexOf(LocalizationXamlManager.Languages, LocalizationXamlManager.CurrentLanguage);
            comTimer.Tick += (s, e) => { comLamp.Status = 0; comTimer.Stop(); };
            // The callbacks return at once: the senders wait in SendMessage.
            notice = new NoticeWindow
            {
                CommandSent = () => { comLamp.Status = StatusControl.Light_on; comTimer.Stop(); comTimer.Start(); },
                FaultIndicator = fault => faultLamp.Status = fault ? StatusControl.Light_fault : StatusControl.Light_on,
                ConnectionIndicator = lost => conLamp.Status = lost ? StatusControl.Light_fault : StatusControl.Light_on,
            };
            showPage(0);
            refreshDevices();
            scanTimer.Tick += (s, e) => CVASData.mCVASData.sendCMD_ScanOnlineDevices();
            scanTimer.Start();
        }

        /// <summary>
        /// The reply path reaches the pages through these hooks (ReplyRouter).
        /// </summary>
        private void join(ReplyRouter router)
        {
            router.PageRefresh = generalPage.refreshCurrentPage;
            router.EQFlatRead = (app, ch) =>
            {
                if (app == CommandID.CMD_CODE_APP_AD40)
                    AD40DSPWin.isFlat = true;
                else if (app == CommandID.CMD_CODE_APP_PXE)
                    PXEDSPWin.isFlat = true;
                else
                    DSPWinPage.isFlat = true;
                generalPage.update_dspWinIOEQPart(ch);
            };
            router.PasswordRead = generalPage.notePopPwd;
            router.DeviceNameRead = () => { generalPage.refreshDevList(); devListPage.refreshDeviceNameList(); };
            router.SurveillanceLoaded = survPage.refreshCurrentPage;
            router.SurveillanceSaved = survPage.setSurveilanceProgress;
            router.ErrorRecord = errorPage.iread_newErrorData;
            router.ErrorCleared = () => { setRoteSpin(false); errorPage.clearFinished(); };
            router.LogRecord = logPage.iread_newLogData;
            router.LogCleared = logPage.clearFinished;
            router.RoutingStatus = audioPage.setSingleStatus;
            router.DanteDeviceList = audioPage.DanteDeviceList;
            router.DeviceFound = (name, app, dev, ip, faults) =>
            {
                devListPage.addDevInfoTo_DbGridList(new ScanDeviceInfo { Name = name, MachineID = app, DeviceID = dev, IP = ip, FaultStringList = faults });
                idWarning.Text = devListPage.CheckSameDID() ? LocalizationXamlManager.GetString("MSGBOX_WID") : "";
            };
        }

        // Off while a fault or log read runs (ErrorListPage, LogPage).
        public static void able_pagebtn()
        {
            s_main.pageBtnPanel.IsEnabled = true;
        }

        public static void Disable_pagebtn()
        {
            s_main.pageBtnPanel.IsEnabled = false;
        }

        /// <summary>
        /// The settings and supervision pages build their device lists from the online devices
        /// when shown; the settings page also asks the main unit whether it is locked (the
        /// password prompt, GeneralPage.notePopPwd).
        /// </summary>
        public void showPage(int index)
        {
            if (mainFrame.Content == pages[index])
                return;
            List<ScanDeviceInfo> devs = devListPage.DeviceCollection.ToList();
            if (index == 1)
            {
                generalPage.addNewDevList(devs);
                CVASData.mCVASData.readPassword();
            }
            else if (index == 2)
                survPage.refreshDevList(devs);
            pagetag = index;
            mainFrame.Content = pages[index];
        }

        public void setRoteSpin(bool on)
        {
            roteSpin.Visibility = on ? Visibility.Visible : Visibility.Collapsed;
        }

        public void clearSource()
        {
            devListPage.clearSource();
            // The device-ID window and the AVS-100 sub-zone window read these lists: rebuilt from the answers.
            CVASData.mCVASData.m_DevList.Clear();
            CAVS100Data.mCAVS100Data.m_DevList.Clear();
        }

        /// <summary>
        /// Asks the main unit for its device list and the network for the devices online; the
        /// replies fill DeviceListPage (ReplyRouter.DeviceFound).
        /// </summary>
        private void refreshDevices()
        {
            clearSource();
            CVASData.mCVASData.sendCMD_readVAS3606InitialDevList();
            CVASData.mCVASData.sendCMD_ScanSystemDevices();
            CVASData.mCVASData.sendCMD_ScanOnlineDevices();
        }

        private void pageBtn_Click(object sender, RoutedEventArgs e)
        {
            showPage(int.Parse((string)((Button)sender).Tag));
        }

        private void refresh_Click(object sender, RoutedEventArgs e)
        {
            refreshDevices();
        }

        // ScanWindow finds the devices and connects to one; the commands then go to that one.
        private void scan_Click(object sender, RoutedEventArgs e)
        {
            ScanWindow scan = new ScanWindow { Owner = this };
            // connectIP holds the chosen address until the window has closed.
            scan.Closing += (s, a) =>
            {
                IPAddress ip;
                if (IPAddress.TryParse(ScanWindow.connectIP ?? "", out ip))
                {
                    NetUdpClient.netUdpClient.connect(ScanWindow.connectIP);
                    refreshDevices();
                }
            };
            scan.ShowDialog();
        }

        // One window: it hides when closed.
        private void deviceId_Click(object sender, RoutedEventArgs e)
        {
            if (idWindow == null)
                idWindow = new DeviceIdConfigWindow { Owner = this, _parentWin = this };
            idWindow.ShowDialog();
        }

        private void exportFaults_Click(object sender, RoutedEventArgs e)
        {
            errorPage.saveError();
        }

        private void exportLog_Click(object sender, RoutedEventArgs e)
        {
            logPage.saveLog();
        }

        private void langBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string language = LocalizationXamlManager.Languages[langBox.SelectedIndex];
            if (language != LocalizationXamlManager.CurrentLanguage)
                LocalizationXamlManager.ChangeLanguage(language);
        }
    }
}
