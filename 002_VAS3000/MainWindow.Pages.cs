using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using VAS3000.Adapter;
using VAS3000.ConfigWindows;
using VAS3000.Language;
using VAS3000.MyPages;
using VAS3000.MyPages.FactoryPages;

namespace VAS3000
{
    // Temporary: MainWindow's parts that need the pages; folded into MainWindow.xaml.cs once they compile.
    public partial class MainWindow
    {
        private DeviceListPage devListPage;
        private GeneralPage generalPage;
        private SurveillancePage survPage;
        private ErrorListPage errorPage;
        private AudioPage audioPage;
        private LogPage logPage;
        private Page[] pages;
        private DeviceIdConfigWindow idWindow;

        partial void joinPages()
        {
            pages = new Page[] { devListPage = new DeviceListPage(), generalPage = new GeneralPage(), survPage = new SurveillancePage(),
                errorPage = new ErrorListPage(), audioPage = new AudioPage(), logPage = new LogPage() };
            devListPage._parentWin = errorPage._parentWin = logPage._parentWin = this;
            join(App.Router);
            showPage(0);
            refreshDevices();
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

        /// <summary>
        /// The settings and supervision pages build their device lists from the online devices
        /// when shown; the settings page also asks the main unit whether it is locked (the
        /// password prompt, GeneralPage.notePopPwd).
        /// </summary>
        partial void selectPage(int index)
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

        public void clearSource()
        {
            devListPage.clearSource();
        }

        /// <summary>
        /// Asks the main unit for its device list and the network for the devices online; the
        /// replies fill DeviceListPage (ReplyRouter.DeviceFound).
        /// </summary>
        partial void refreshDevices()
        {
            clearSource();
            CVASData.mCVASData.sendCMD_readVAS3606InitialDevList();
            CVASData.mCVASData.sendCMD_ScanSystemDevices();
            CVASData.mCVASData.sendCMD_ScanOnlineDevices();
        }

        // One window: it hides when closed.
        partial void openDeviceIds()
        {
            if (idWindow == null)
                idWindow = new DeviceIdConfigWindow { Owner = this, _parentWin = this };
            idWindow.ShowDialog();
        }

        partial void exportFaults()
        {
            errorPage.saveError();
        }

        partial void exportLog()
        {
            logPage.saveLog();
        }
    }
}
