/*
 * A WPF page that lists the online devices on the left and shows a surveillance page for the
 * selected one in DeviceFrame. refreshDevList rebuilds the list from scan results, and
 * refreshPage, deviceClick and the other public methods then act on the module at
 * CDefine.modelSelindex. That shared index is the only link between the list and the detail view,
 * so each method checks its range before indexing devListPanel.Children. The detail pages are
 * built once in the constructor and reused. Each time one is shown, its AppID, DeviceID and
 * deviceName are set first, and deviceClick then calls RELoaded on it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Threading;

using CommLibrary;
using VAS3000.common;
using VAS3000.Controls;
using VAS3000.Adapter;
using System.Diagnostics;
using VAS3000.PagesLevelII;
using System.Windows.Media.Animation;

namespace VAS3000.MyPages
{
    /// <summary>
    /// Interaction logic for SurveillancePage.xaml
    /// </summary>
    /// 
    public partial class SurveillancePage : Page
    {        
        /// <summary>
        /// Static, so every instance of this page shares it. It is set together with CURDeviceID by
        /// deviceClick and refreshPage, but refreshDevList does not set it.
        /// </summary>
        public static int CURAppID;

        private GeneralPage _parentWin;
        public static int CURDeviceID;

        /// <summary>
        /// One instance per device kind, all created in the constructor. They are reused on every
        /// switch, so whatever state a page holds carries over between devices of the same kind.
        /// </summary>
        private VAS3000.PagesLevelII.VASSurveillancePage mSurveillancePage;
        private VAS3000.PagesLevelII.VASSurveillancePage mExSurveillancePage;
        private VAS3000.PagesLevelII.VAS64Surveillance m64Rfm_SurveillancePage;
        private VAS3000.PagesLevelII.VAS64Surveillance m64Rpm_SurveillancePage;
        /// <summary>
        /// This is the fallback page for any appID the switches do not list. It is shown without
        /// its AppID or DeviceID being set.
        /// </summary>
        private VAS3000.PagesLevelII.AH1504Surveillance AH1504Surveillance;
        private VAS3000.PagesLevelII.AVS100BGMSurveillance AVS100BGMSurveillance;
        private VAS3000.PagesLevelII.AD40SurPage AD40;
        private VAS3000.PagesLevelII.PXESurPage PXE60;
        public SurveillancePage()
        {
            InitializeComponent();

            // The pages are created before any device is chosen, so the switches below only have
            // to set IDs and swap DeviceFrame.Content.
            mSurveillancePage = new VAS3000.PagesLevelII.VASSurveillancePage();

            // The two VASSurveillancePage instances differ only in IsExMode: false serves
            // CMD_CODE_APP_VAS3606_R_CONT and true serves CMD_CODE_APP_VAS3606_R_EX.
            mSurveillancePage.IsExMode = false;
            mExSurveillancePage = new VAS3000.PagesLevelII.VASSurveillancePage();
            mExSurveillancePage.IsExMode = true;
            // The two VAS64Surveillance instances differ only in isRFM: true serves
            // CMD_CODE_APP_64_R2_RFM and false serves CMD_CODE_APP_64_R2_RPM.
            m64Rfm_SurveillancePage = new VAS3000.PagesLevelII.VAS64Surveillance();
            m64Rfm_SurveillancePage.isRFM = true;
            m64Rpm_SurveillancePage = new VAS3000.PagesLevelII.VAS64Surveillance();
            m64Rpm_SurveillancePage.isRFM = false;

            AH1504Surveillance = new VAS3000.PagesLevelII.AH1504Surveillance();
            AVS100BGMSurveillance = new VAS3000.PagesLevelII.AVS100BGMSurveillance();
            AD40 = new VAS3000.PagesLevelII.AD40SurPage();
            PXE60 = new VAS3000.PagesLevelII.PXESurPage();
        }

        /// <summary>
        /// Click handler that refreshDevList attaches to every module it creates. It shows the page
        /// for the module's appID, marks that module as selected, and records its list position and
        /// IDs in CDefine.modelSelindex, CURAppID and CURDeviceID.
        /// </summary>
        private void deviceClick(object sender, RoutedEventArgs e)
        {
            NewDeviceModule deviceModule = sender as NewDeviceModule;

            #region Bind
            // The block is queued, not run inline. When the click comes in on the UI thread, it
            // runs only after this handler returns, and so after the switch and the selection loop
            // below. It clears every module's selection, calls disableDevice on every module
            // including the clicked one, and then selects the clicked module again.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                foreach (NewDeviceModule item in this.devListPanel.Children)
                {
                    item.isSelected = false;
                    item.disableDevice();
                    //try to stop the Refresh  Timers;
                    item.stopTimer.IsEnabled = true;
                }
                deviceModule.isSelected = true;
            }));
            #endregion

            // On a click, each listed case calls RELoaded after the page is placed in DeviceFrame.
            // refreshPage uses the same switch but does not call RELoaded.
            switch (deviceModule.appID)
            {
                case CommandID.CMD_CODE_APP_VAS3606_R_CONT:
                        {

                            mSurveillancePage.AppID = CommandID.CMD_CODE_APP_VAS3606_R_CONT;
                            mSurveillancePage.deviceName = deviceModule.DeviceName;
                            mSurveillancePage.DeviceID = deviceModule.devID;
                            DeviceFrame.Content = mSurveillancePage;
                            mSurveillancePage.RELoaded();
                        }
                        break;
                case CommandID.CMD_CODE_APP_VAS3606_R_EX:
                        {
                            mExSurveillancePage.AppID = CommandID.CMD_CODE_APP_VAS3606_R_EX;
                            mExSurveillancePage.DeviceID = deviceModule.devID;
                            mExSurveillancePage.deviceName = deviceModule.DeviceName;
                            DeviceFrame.Content = mExSurveillancePage;
                            mExSurveillancePage.RELoaded();
                        }
                        break;

                case CommandID.CMD_CODE_APP_64_R2_RFM:
                        {
                            m64Rfm_SurveillancePage.AppID = CommandID.CMD_CODE_APP_64_R2_RFM;
                            m64Rfm_SurveillancePage.DeviceID = deviceModule.devID;
                            m64Rfm_SurveillancePage.deviceName = deviceModule.DeviceName;
                            DeviceFrame.Content = m64Rfm_SurveillancePage;
                            m64Rfm_SurveillancePage.RELoaded();
                        }
                        break;

                case CommandID.CMD_CODE_APP_64_R2_RPM:
                        {
                            m64Rpm_SurveillancePage.AppID = CommandID.CMD_CODE_APP_64_R2_RPM;
                            m64Rpm_SurveillancePage.DeviceID = deviceModule.devID;
                            m64Rpm_SurveillancePage.deviceName = deviceModule.DeviceName;
                            DeviceFrame.Content = m64Rpm_SurveillancePage;
                            m64Rpm_SurveillancePage.RELoaded();
                        }
                        break;

                case CommandID.CMD_CODE_APP_AVS_100BGM:
                        {
                            AVS100BGMSurveillance.AppID = CommandID.CMD_CODE_APP_AVS_100BGM;
                            AVS100BGMSurveillance.DeviceID = deviceModule.devID;
                                AVS100BGMSurveillance.deviceName = deviceModule.DeviceName;
                            DeviceFrame.Content = AVS100BGMSurveillance;
                            AVS100BGMSurveillance.RELoaded();
                        }
                        break;
                case CommandID.CMD_CODE_APP_AD40:
                        {
                            AD40.AppID = CommandID.CMD_CODE_APP_AD40;
                            AD40.DeviceID = deviceModule.devID;
                            AD40.deviceName = deviceModule.DeviceName;
                            DeviceFrame.Content = AD40;
                            AD40.RELoaded();
                        }
                        break;
                case CommandID.CMD_CODE_APP_PXE:
                    {
                        PXE60.AppID = CommandID.CMD_CODE_APP_PXE;
                        PXE60.DeviceID = deviceModule.devID;
                        PXE60.deviceName = deviceModule.DeviceName;
                        DeviceFrame.Content = PXE60;
                        PXE60.RELoaded();
                    }
                    break;


                // For any unlisted appID, the AH1504 page is shown as it stands. No IDs are set
                // and RELoaded is not called.
                default:
                    DeviceFrame.Content = AH1504Surveillance;
                        break;
            }

            // This selection is applied at once, so the list shows the new choice before the
            // queued block above runs.
            foreach (NewDeviceModule deviceModuleItem in this.devListPanel.Children)
            {
                deviceModuleItem.isSelected = false;
            }
            deviceModule.isSelected = true;

            // modelSelindex stores the module's list position (iTag), not a device ID.
            // refreshDevList moves it to the device's position in the rebuilt list.
            CDefine.modelSelindex = deviceModule.iTag;
            // These mirror the module's IDs for the rest of the program. They stay valid only
            // until the next refreshDevList rebuilds the list.
            CURAppID = deviceModule.appID;
            CURDeviceID = deviceModule.devID;
        }

        /// <summary>
        /// Sets the title of the selected module only, from the name held in the shared device data
        /// for its appID. It also copies that module's IDs into CVASData.mCVASData.m_appidRefresh
        /// and m_devidRefresh. If modelSelindex is out of range, nothing changes.
        /// </summary>
        public void refreshLeftModule_DeviceName()
        {
            // Each name is decoded from a fixed byte buffer of 32 or 16 bytes. Only the 32-byte
            // ones are trimmed. Every name is decoded on each call, even though at most one is
            // used.
            String str_vas3606 = UtilCover.bytesToString(CVASData.mCVASData.m_Vas3606Cover.m_DeviceName, 32).Trim();
            String str_ex = UtilCover.bytesToString(CVASData.mCVASData.m_Vas3606Cover.m_DeviceName_EX, 32).Trim();
            String str_control2 = UtilCover.bytesToString(CAHData.mCAHData.m_AH1504Cover.m_DeviceName_AH, 32).Trim();
            String str_re64rpm = UtilCover.bytesToString(CVASData.mCVASData.m_RPMCover.m_DeviceName, 16);

            //RVC100D
            String str_rvc100d = UtilCover.bytesToString(CVASData.mCVASData.m_RVC100D.m_DeviceName, 16);
            String str_dss808 = UtilCover.bytesToString(CVASData.mCVASData.m_DSS808Cover.m_DeviceName, 16);
            String str_audiocont = UtilCover.bytesToString(CAHData.mCAHData.m_DSS202Cover.m_DeviceName, 32).Trim();
            String str_bgmstation = UtilCover.bytesToString(CAVS100Data.mCAVS100Data.m_Avs_100BGM.m_DeviceName, 16);
            String str_ad40 = UtilCover.bytesToString(CVASData.mCVASData.miO40DCover.m_DeviceName, 16);
            String str_pxe = UtilCover.bytesToString(CVASData.mCVASData.miOPXECover.m_DeviceName, 16);

            // A value of -1, which refreshDevList sets when the earlier selection is not in the
            // new list, stops here. In that case m_appidRefresh and m_devidRefresh keep their
            // previous values.
            if (CDefine.modelSelindex >= 0 && CDefine.modelSelindex < this.devListPanel.Children.Count)
            {
                NewDeviceModule deviceModule = (NewDeviceModule)this.devListPanel.Children[CDefine.modelSelindex];

                // These are updated before the title. They hold the IDs of the selected module
                // even when none of the branches below matches its appID.
                CVASData.mCVASData.m_appidRefresh = deviceModule.appID;
                CVASData.mCVASData.m_devidRefresh = deviceModule.devID;

                // The appIDs are compared in order, and the first match picks the name. Any appID
                // not listed falls to the final else and gets the m_RPMCover name, including
                // CMD_CODE_APP_64_R2_RFM and CMD_CODE_APP_64_R2_RPM.
                if (deviceModule.appID == CommandID.CMD_CODE_APP_VAS3606_R_CONT)
                    deviceModule.edTitle.Text = str_vas3606;

                else if (deviceModule.appID == CommandID.CMD_CODE_APP_VAS3606_R_EX)
                    deviceModule.edTitle.Text = str_ex;

                else if (deviceModule.appID == CAHData.APPID_AH1504)//For AH1504
                    deviceModule.edTitle.Text = str_control2;
                else if (deviceModule.appID == 41)//For RVC100D
                    deviceModule.edTitle.Text = str_rvc100d;
                else if (deviceModule.appID == CommandID.CMD_CODE_APP_AVS_100BGM)//For BGM station
                    deviceModule.edTitle.Text = str_bgmstation;
                else if (deviceModule.appID == 46)//For DSS808
                    deviceModule.edTitle.Text = str_dss808;
                else if (deviceModule.appID == CAHData.APPID_DS02)//For Audio Controller
                    deviceModule.edTitle.Text = str_audiocont;
                else if (deviceModule.appID == CommandID.CMD_CODE_APP_AD40)
                    deviceModule.edTitle.Text = str_ad40;
                else if (deviceModule.appID == CommandID.CMD_CODE_APP_PXE)
                    deviceModule.edTitle.Text = str_pxe;

                else
                    deviceModule.edTitle.Text = str_re64rpm;
            }
        }

        /// <summary>
        /// Replaces every module in devListPanel with new ones built from devs. It keeps the
        /// selection on the same device, matched by appID and devID, not by position. Finally it
        /// refreshes the selected module's title.
        /// </summary>
        public void refreshDevList(List<ScanDeviceInfo> devs)
        {
            int index = 0;
            // The device at the stored position keeps its selection; gone, nothing is selected.
            NewDeviceModule selected = CDefine.modelSelindex >= 0 && CDefine.modelSelindex < this.devListPanel.Children.Count ? (NewDeviceModule)this.devListPanel.Children[CDefine.modelSelindex] : null;
            // modelSelindex is reset only when the old index pointed at a module. If it was
            // already out of range, it is left as it was and may point at a new module after the
            // rebuild.
            if (selected != null)
                CDefine.modelSelindex = -1;
            // The old modules are dropped here. `selected` still refers to one of them and is used
            // below only for its appID and devID.
            this.devListPanel.Children.Clear();
            foreach (ScanDeviceInfo info in devs)
            {
                // Offline devices get no module and do not advance index, so iTag counts online
                // devices only. For example, with devs [A offline, B online, C online], B gets
                // iTag 0 and C gets iTag 1. If C was selected before, modelSelindex becomes 1.
                if (info.isOnLine)
                {
                    NewDeviceModule device = new NewDeviceModule
                    {
                        DeviceName = info.Name,
                        DevId = info.DeviceID.ToString("x2"),
                        appID = info.MachineID,
                        devID = info.DeviceID
                    };

                    // iTag equals the module's position in devListPanel.Children, which is what
                    // deviceClick stores in modelSelindex.
                    device.iTag = index;
                    // If two online entries share the same appID and devID, the later one wins,
                    // because each match overwrites modelSelindex.
                    if (selected != null && selected.appID == info.MachineID && selected.devID == info.DeviceID)
                        CDefine.modelSelindex = index;
                    // "x2" gives at least two lowercase hex digits, so DeviceID 10 becomes "0a".
                    // DevId above uses the same format.
                    device.DevAddr = info.DeviceID.ToString("x2");

                    // Every module is wired to deviceClick. This is how a click reaches the switch
                    // that picks the detail page.
                    device.onclickEvent += new NewDeviceModule.onClick(this.deviceClick);
                    this.devListPanel.Children.Add(device);
                    index++;
                }
            }
            // Called last, so the title it sets overrides the info.Name given to the re-selected
            // module above.
            refreshLeftModule_DeviceName();
        }

        /// <summary>
        /// Shows the page for whatever selection survives in CDefine.modelSelindex when this page
        /// is loaded.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //刷新第一页
            refreshPage();
        }

        /// <summary>
        /// Shows the page and highlight for the module at modelSelindex, using the same mapping as
        /// deviceClick. Unlike deviceClick, it does not call RELoaded, queue the disable step, or
        /// change modelSelindex.
        /// </summary>
        private void refreshPage()
        {
            // This is true only when the list is empty. The range check below would also return in
            // that case.
            if (this.devListPanel.Children.Count > 0 == false)
                return;
            if (CDefine.modelSelindex < 0 || CDefine.modelSelindex >= this.devListPanel.Children.Count)
                return;

            NewDeviceModule deviceModule = (NewDeviceModule)(devListPanel.Children[CDefine.modelSelindex]);

            CURAppID = deviceModule.appID;
            CURDeviceID = deviceModule.devID;

            // The IDs are set before the page is placed in DeviceFrame, so the page never shows
            // with the previous device's IDs.
            switch (deviceModule.appID)
            {
                case CommandID.CMD_CODE_APP_VAS3606_R_CONT:
                    {
                        mSurveillancePage.AppID = CommandID.CMD_CODE_APP_VAS3606_R_CONT;
                        mSurveillancePage.DeviceID = deviceModule.devID;
                        mSurveillancePage.deviceName = deviceModule.DeviceName;
                        DeviceFrame.Content = mSurveillancePage;
                    }
                    break;

                case CommandID.CMD_CODE_APP_VAS3606_R_EX:
                    {
                        mExSurveillancePage.AppID = CommandID.CMD_CODE_APP_VAS3606_R_EX;
                        mExSurveillancePage.DeviceID = deviceModule.devID;
                        mExSurveillancePage.deviceName = deviceModule.DeviceName;
                        DeviceFrame.Content = mExSurveillancePage;
                    }
                    break;
                case CommandID.CMD_CODE_APP_64_R2_RFM:
                    {
                        m64Rfm_SurveillancePage.AppID = CommandID.CMD_CODE_APP_64_R2_RFM;
                        m64Rfm_SurveillancePage.DeviceID = deviceModule.devID;
                        m64Rfm_SurveillancePage.deviceName = deviceModule.DeviceName;
                        DeviceFrame.Content = m64Rfm_SurveillancePage;
                    }
                    break;
                case CommandID.CMD_CODE_APP_64_R2_RPM:
                    {
                        m64Rpm_SurveillancePage.AppID = CommandID.CMD_CODE_APP_64_R2_RPM;
                        m64Rpm_SurveillancePage.DeviceID = deviceModule.devID;
                        m64Rpm_SurveillancePage.deviceName = deviceModule.DeviceName;
                        DeviceFrame.Content = m64Rpm_SurveillancePage;
                    }
                    break;
                case CommandID.CMD_CODE_APP_AVS_100BGM:
                    {
                        AVS100BGMSurveillance.AppID = CommandID.CMD_CODE_APP_AVS_100BGM;
                        AVS100BGMSurveillance.DeviceID = deviceModule.devID;
                        AVS100BGMSurveillance.deviceName = deviceModule.DeviceName;
                        DeviceFrame.Content = AVS100BGMSurveillance;
                    }
                    break;
                case CommandID.CMD_CODE_APP_AD40:
                    {
                        AD40.AppID = CommandID.CMD_CODE_APP_AD40;
                        AD40.DeviceID = deviceModule.devID;
                        AD40.deviceName = deviceModule.DeviceName;
                        DeviceFrame.Content = AD40;
                    }
                    break;
                case CommandID.CMD_CODE_APP_PXE:
                    {
                        PXE60.AppID = CommandID.CMD_CODE_APP_PXE;
                        PXE60.DeviceID = deviceModule.devID;
                        PXE60.deviceName = deviceModule.DeviceName;
                        DeviceFrame.Content = PXE60;
                    }
                    break;


                default:
                    DeviceFrame.Content = AH1504Surveillance;
                    break;
            }

            // Only the selection flag is changed here; no module is disabled.
            foreach (NewDeviceModule deviceModuleItem in this.devListPanel.Children)
            {
                deviceModuleItem.isSelected = false;
            }
            deviceModule.isSelected = true;
        }

        /// <summary>
        /// 根据mode刷新的progress进度条
        /// </summary>
        /// <param name="isMode"></param>
        public void setSurveilanceProgress(bool isMode)
        {
            // Does nothing when no module is selected or the index is past the end of the list,
            // for example after refreshDevList reset it to -1.
            if (CDefine.modelSelindex < 0)
            {
                return;
            }
            if (CDefine.modelSelindex >= this.devListPanel.Children.Count)
            {
                return;
            }
            NewDeviceModule deviceModule = (NewDeviceModule)(devListPanel.Children[CDefine.modelSelindex]);
            // Writes the appID in hex for debugging only; it has no effect on which branch runs.
            Debug.WriteLine(" deviceModule.appID is : {0}", deviceModule.appID.ToString("x2"));

            // For each listed kind, SavetoD_senderTimer is stopped before setProgress runs. Any
            // other appID, including the AH1504 fallback, gets no progress update.
            switch (deviceModule.appID)
            {
                case CommandID.CMD_CODE_APP_VAS3606_R_CONT:
                    {
                        //Refresh Center.
                        if (mSurveillancePage.SavetoD_senderTimer.IsEnabled)
                        {
                            mSurveillancePage.SavetoD_senderTimer.Stop();
                        }
                        // Only the two VAS3606 pages receive isMode. The other kinds below always
                        // pass true, whatever the argument is.
                        mSurveillancePage.setProgress(isMode, true);
                    }
                    break;

                case CommandID.CMD_CODE_APP_VAS3606_R_EX:
                    {
                        if (mExSurveillancePage.SavetoD_senderTimer.IsEnabled)
                        {
                            mExSurveillancePage.SavetoD_senderTimer.Stop();
                        }
                        //Refresh Center
                        mExSurveillancePage.setProgress(isMode, true);
                    }
                    break;
                case CommandID.CMD_CODE_APP_64_R2_RFM:
                    {
                        if (m64Rfm_SurveillancePage.SavetoD_senderTimer.IsEnabled)
                        {
                            m64Rfm_SurveillancePage.SavetoD_senderTimer.Stop();
                        }
                        // The argument is ignored here: the first setProgress argument is true, as
                        // in the cases that follow.
                        m64Rfm_SurveillancePage.setProgress(true, true);
                    }
                    break;
                case CommandID.CMD_CODE_APP_64_R2_RPM:
                    {
                        if (m64Rpm_SurveillancePage.SavetoD_senderTimer.IsEnabled)
                        {
                            m64Rpm_SurveillancePage.SavetoD_senderTimer.Stop();
                        }
                        m64Rpm_SurveillancePage.setProgress(true, true);
                    }
                    break;
                case CommandID.CMD_CODE_APP_AVS_100BGM:
                    {
                        if (AVS100BGMSurveillance.SavetoD_senderTimer.IsEnabled)
                        {
                            AVS100BGMSurveillance.SavetoD_senderTimer.Stop();
                        }
                        AVS100BGMSurveillance.setProgress(true, true);
                    }
                    break;
                case CommandID.CMD_CODE_APP_AD40:
                    {
                        if (AD40.SavetoD_senderTimer.IsEnabled)
                        {
                            AD40.SavetoD_senderTimer.Stop();
                        }
                        AD40.setProgress(true, true);
                    }
                    break;
                case CommandID.CMD_CODE_APP_PXE:
                    {
                        if (PXE60.SavetoD_senderTimer.IsEnabled)
                        {
                            PXE60.SavetoD_senderTimer.Stop();
                        }
                        PXE60.setProgress(true, true);
                    }
                    break;
            }
        }
        /// <summary>
        /// 直接刷新当前页面的选择模式
        /// </summary>
        public void refreshCurrentPage()
        {
            // Same range guard as setSurveilanceProgress. With no valid selection, even the
            // highlight below is skipped.
            if (CDefine.modelSelindex < 0)
            {
                return;
            }
            if (CDefine.modelSelindex >= this.devListPanel.Children.Count)
            {
                return;
            }
            NewDeviceModule deviceModule = (NewDeviceModule)(devListPanel.Children[CDefine.modelSelindex]);

            switch (deviceModule.appID)
            {
                case CommandID.CMD_CODE_APP_VAS3606_R_CONT:
                    {
                        // For the two VAS3606 pages, loadCheckedfromData runs before
                        // LoadfromD_senderTimer is stopped. The other kinds below stop the timer
                        // first and then load.
                        mSurveillancePage.loadCheckedfromData();
                        if (mSurveillancePage.LoadfromD_senderTimer.IsEnabled)
                        {
                            mSurveillancePage.LoadfromD_senderTimer.Stop();
                        }
                    }
                    break;

                case CommandID.CMD_CODE_APP_VAS3606_R_EX:
                    {
                        mExSurveillancePage.loadCheckedfromData();
                        if (mExSurveillancePage.LoadfromD_senderTimer.IsEnabled)
                        {
                            mExSurveillancePage.LoadfromD_senderTimer.Stop();
                        }
                    }
                    break;
                case CommandID.CMD_CODE_APP_64_R2_RFM:
                    {
                        // Stopping the timer first means loadCheckedfromData runs with
                        // LoadfromD_senderTimer already disabled.
                        if (m64Rfm_SurveillancePage.LoadfromD_senderTimer.IsEnabled)
                        {
                            m64Rfm_SurveillancePage.LoadfromD_senderTimer.Stop();
                        }
                        m64Rfm_SurveillancePage.loadCheckedfromData();
                    }
                    break;
                case CommandID.CMD_CODE_APP_64_R2_RPM:
                    {
                        if (m64Rpm_SurveillancePage.LoadfromD_senderTimer.IsEnabled)
                        {
                            m64Rpm_SurveillancePage.LoadfromD_senderTimer.Stop();
                        }
                        m64Rpm_SurveillancePage.loadCheckedfromData();
                    }
                    break;
                case CommandID.CMD_CODE_APP_AVS_100BGM:
                    {
                        if (AVS100BGMSurveillance.LoadfromD_senderTimer.IsEnabled)
                        {
                            AVS100BGMSurveillance.LoadfromD_senderTimer.Stop();
                        }
                        AVS100BGMSurveillance.loadCheckedfromData();
                    }
                    break;
                case CommandID.CMD_CODE_APP_AD40:
                    {
                        if (AD40.LoadfromD_senderTimer.IsEnabled)
                        {
                            AD40.LoadfromD_senderTimer.Stop();
                        }
                        AD40.loadCheckedfromData();
                    }
                    break;
                case CommandID.CMD_CODE_APP_PXE:
                    {
                        if (PXE60.LoadfromD_senderTimer.IsEnabled)
                        {
                            PXE60.LoadfromD_senderTimer.Stop();
                        }
                        PXE60.loadCheckedfromData();
                    }
                    break;
            }

            // The highlight is reapplied for every appID, including those the switch does not
            // list.
            foreach (NewDeviceModule deviceModuleItem in this.devListPanel.Children)
            {
                deviceModuleItem.isSelected = false;
            }
            deviceModule.isSelected = true;
        }
    }
}
