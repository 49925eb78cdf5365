using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CommLibrary;
using MahApps.Metro.Controls;
using UIControlLib;
using VAS3000.Adapter;
using VAS3000.Language;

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
        public static int CurrentPageAppID;
        public static int CurrentPageDevID;

        private static MainWindow s_main;
        private readonly NoticeWindow notice;
        private readonly DispatcherTimer comTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300) };

        // Temporary: the parts that need the pages (MainWindow.Pages.cs, out of the build until they compile).
        partial void joinPages();
        partial void selectPage(int index);
        partial void refreshDevices();
        partial void openDeviceIds();
        partial void exportFaults();
        partial void exportLog();

        public MainWindow()
        {
            InitializeComponent();
            s_main = this;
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
            joinPages();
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

        public void showPage(int index)
        {
            selectPage(index);
        }

        public void setRoteSpin(bool on)
        {
            roteSpin.Visibility = on ? Visibility.Visible : Visibility.Collapsed;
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

        private void deviceId_Click(object sender, RoutedEventArgs e)
        {
            openDeviceIds();
        }

        private void exportFaults_Click(object sender, RoutedEventArgs e)
        {
            exportFaults();
        }

        private void exportLog_Click(object sender, RoutedEventArgs e)
        {
            exportLog();
        }

        private void langBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string language = LocalizationXamlManager.Languages[langBox.SelectedIndex];
            if (language != LocalizationXamlManager.CurrentLanguage)
                LocalizationXamlManager.ChangeLanguage(language);
        }
    }
}
