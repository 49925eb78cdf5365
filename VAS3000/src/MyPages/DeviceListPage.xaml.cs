/*
 * Keeps the list of scanned audio devices and shows it page by page in a WPF data grid.
 * DeviceCollection holds every entry; Query copies one page of it into
 * DevsReulst.DevPageResultList, which the grid is bound to, and the footer's PageChanged event
 * drives Query. addDevInfoTo_DbGridList merges each scanned device into the collection and sorts
 * it by DeviceID. It then appends offline placeholders for configured devices that were not seen,
 * sends the fault and connection indicators to the main window and refreshes the footer.
 * Double-clicking a row records its IDs in shared static fields and asks the parent window to show
 * another page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using UIControlLib;
using Lib.Controls;
using VAS3000.Controls;
using VAS3000.Adapter;
using VAS3000.common;
using DataGridPageControl;
using CommLibrary;
using static CommLibrary.NetCilent;
using System.Windows.Threading;
using UILib;


namespace VAS3000.MyPages
{
    public partial class DeviceListPage : Page
    {
        /// <summary>
        /// Rows per page, and the count above which the paging footer is shown.
        /// </summary>
        const int MaxListNum = 8;
        public DevListResult DevsReulst
        {
            get;
            set;
        }
        /// <summary>
        /// pageIndex is 1-based: with size 8 and pageIndex 3 it skips 16 entries and takes up to 8,
        /// that is entries 17 to 24. Total always reports the full collection size, not the page
        /// length.
        /// </summary>
        public void Query(int size, int pageIndex)
        {
            DevsReulst.Total = DeviceCollection.Count;
            List<ScanDeviceInfo> tmplist = DeviceCollection.Skip((pageIndex - 1) * size).Take(size).ToList();
            DevsReulst.setSourceWithListAray(tmplist);
        }

        public MainWindow _parentWin
        {
            get;
            set;
        }
        public int countR3 = 0;
        /// <summary>
        /// Emptied by startScanUpdate together with DeviceCollection.
        /// </summary>
        private List<ScanDeviceInfo> verifyDevList = new List<ScanDeviceInfo>();
        /// <summary>
        /// Set when an offline placeholder is added or when a merge involves an entry labelled "New
        /// Device"; only clearSource resets it.
        /// </summary>
        private bool isOffLineExist = false;
        /// <summary>
        /// DevsReulst is created before InitializeComponent so the grid can be bound right after.
        /// DeviceCollection is created only after InitializeComponent and InitData, so neither of
        /// them may use it.
        /// </summary>
        public DeviceListPage()
        {
            DevsReulst = new DevListResult();
            InitializeComponent();
            InitData();
            dataGrid.ItemsSource = DevsReulst.DevPageResultList;
            DeviceCollection = new ObservableCollection<ScanDeviceInfo>();
            footDB.PageSize = MaxListNum;
        }
        /// <summary>
        /// Holds every device, not just the visible page; changes reach the grid only when Query
        /// copies a page out of it.
        /// </summary>
        public ObservableCollection<ScanDeviceInfo> DeviceCollection{get;set;}

        private void updateTheStatusOfFootBart()
        {
            // The footer shows only when there is more than
            // one page. RaisePageChanged re-runs Query even when the footer is hidden, so the
            // visible page follows the collection.
            footDB.Visibility = DeviceCollection.Count > MaxListNum ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            footDB.RaisePageChanged();
            
        }
        /// <summary>
        /// Refreshing the footer after Clear makes Query publish an empty page.
        /// </summary>
        public void clearSource()
        {
            DeviceCollection.Clear();
            updateTheStatusOfFootBart();
            isOffLineExist = false;
        }
        public void InitData()
        {
        }

        #region invoke to request update gui
        public delegate void updateDo();
        /// <summary>
        /// Queues fdo on the page's dispatcher with BeginInvoke and returns at once. Code on
        /// another thread can use this to get UI work done on the UI thread; fdo runs later, in
        /// queue order at Normal priority.
        /// </summary>
        public void dtInvoke(updateDo fdo)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate()
            {
                fdo.Invoke();
            }
            ));
        }

        #endregion
        #region device manager handle event

        private void onScanBegin(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Disables the grid and empties both device lists before a new scan.
        /// </summary>
        private void startScanUpdate()
        {
            dataGrid.IsEnabled = false;
            DeviceCollection.Clear();
            verifyDevList.Clear();

        }
        private bool isThisDeviceExist(int apid, int devid)
        {
            bool isBelong = false;
            foreach (ScanDeviceInfo info in verifyDevList)
            {

            }

            return isBelong;
        }
        /// <summary>
        /// check the offline status of device
        /// </summary>
        private void checkOnline(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Sends two indicator messages to the main window. The fault indicator is 1 when any
        /// device has a non-empty FaultStringList. The connection indicator is 1 when any device's
        /// lamp is Light_fault, which includes every offline placeholder from
        /// check_onOffLineDevice_byDevice.
        /// </summary>
        public void refresh_bottom_generalFaultMsg()
        {
            
            bool isFaultExist = false;
            foreach (ScanDeviceInfo info in DeviceCollection)
            {
                if (info.FaultStringList != null && info.FaultStringList.Count > 0)
                {
                    isFaultExist = true;
                    break;
                }
            }
            CMDSender.sendMSG_WithoutData_toMainWin((int)WinCMD.EVENT_FAULT_INDICATOR,isFaultExist?1:0);

            bool isDisConid = false;
            // The connection indicator is sent as 0 first and then with the computed value, so
            // each call ends with a clear followed by the real state.
            CMDSender.sendMSG_WithoutData_toMainWin((int)WinCMD.EVENT_CON_STATUS_INDICAROR, 0);
            foreach (ScanDeviceInfo info in DeviceCollection)
            {
                if (info.statusControl.Status == StatusControl.Light_fault)
                {
                    isDisConid = true;
                    break;
                
                }
            }
            CMDSender.sendMSG_WithoutData_toMainWin((int)WinCMD.EVENT_CON_STATUS_INDICAROR, isDisConid?1:0);

        }

        
        /// <summary>
        /// Matches with isSameDeviceWithOther, not with the MachineID and DeviceID pair that the
        /// merge methods below compare.
        /// </summary>
        public bool isExistInDevCollection(ScanDeviceInfo sinfo)
        {
            bool isExist = false;
            foreach (ScanDeviceInfo info in DeviceCollection)
            {
                if (sinfo.isSameDeviceWithOther(info))
                {
                    isExist = true;
                    break;
                }
            }

            return isExist;
        }
        /// <summary>
        /// Returns true at the first ID problem: two online devices sharing a DeviceID whatever
        /// their MachineID, or a MachineID 0x26 device outside 512 to 20736. It also returns true
        /// for a 0x2d device outside 32768 to 34048, or for any device that
        /// AppIDList.isBelongToPXESeriesII rejects. The range checks apply to offline entries as
        /// well.
        /// </summary>
        public bool CheckSameDID()
        {
            bool isWrongID = false;
            AudioPage.DanteDeviceCount = 0;
            for (int i = 0; i < DeviceCollection.Count; i++)
            {
                // && binds tighter than ||, so each term reads as online AND that MachineID.
                // AudioPage.DanteDeviceCount counts every matching device visited before an
                // early return; each call counts afresh.
                if (DeviceCollection[i].isOnLine && DeviceCollection[i].MachineID == 0x25 || DeviceCollection[i].isOnLine && DeviceCollection[i].MachineID == 0x26 || DeviceCollection[i].isOnLine && DeviceCollection[i].MachineID == 0x2e || DeviceCollection[i].isOnLine && DeviceCollection[i].MachineID == 0x30 || DeviceCollection[i].isOnLine && DeviceCollection[i].MachineID == 0x2f || DeviceCollection[i].isOnLine && DeviceCollection[i].MachineID == 0x2c || DeviceCollection[i].isOnLine && DeviceCollection[i].MachineID == 0x2d || DeviceCollection[i].isOnLine && DeviceCollection[i].MachineID == 0x31 || DeviceCollection[i].isOnLine && DeviceCollection[i].MachineID == 0x36 || DeviceCollection[i].isOnLine && DeviceCollection[i].MachineID == 0x38)
                    AudioPage.DanteDeviceCount++;
                // Together the two pair checks compare every pair. With 4 entries, i=0 and i=1
                // scan all later j, i=2 (where i+2 equals Count) compares only with entry 3, and
                // the last entry needs no scan of its own.
                if (i + 2 < DeviceCollection.Count)
                {
                    for (int j = i + 1; j < DeviceCollection.Count; j++)
                    {
                        if (DeviceCollection[i].isOnLine&&DeviceCollection[j].isOnLine && DeviceCollection[i].DeviceID == DeviceCollection[j].DeviceID)
                        {
                            isWrongID = true;
                            return isWrongID;
                        }
                    }
                }
                if (i + 2 == DeviceCollection.Count)
                {
                    if (DeviceCollection[i].isOnLine && DeviceCollection[i+1].isOnLine && DeviceCollection[i].DeviceID == DeviceCollection[i+1].DeviceID)
                    { 
                                isWrongID = true;
                                return isWrongID;
                    }
                }
                if (DeviceCollection[i].MachineID == 0x26 && (DeviceCollection[i].DeviceID < 512 || DeviceCollection[i].DeviceID > 20736))
                {
                    isWrongID = true;
                    return isWrongID;
                }
                if (DeviceCollection[i].MachineID == 0x2d && (DeviceCollection[i].DeviceID < 32768 || DeviceCollection[i].DeviceID > 34048))
                {
                    isWrongID = true;
                    return isWrongID;
                }
                if (!AppIDList.isBelongToPXESeriesII(DeviceCollection[i].MachineID, DeviceCollection[i].DeviceID))
                {
                    isWrongID = true;
                    return isWrongID;
                }
            }
            return isWrongID;
        }
        /// <summary>
        /// Merges one scanned device into the list, matching entries on MachineID and DeviceID;
        /// null input and MachineID 0 are ignored. After the merge the list is sorted, offline
        /// placeholders are appended, indicators are sent and the visible page is refreshed, in
        /// that order.
        /// </summary>
        public void addDevInfoTo_DbGridList(ScanDeviceInfo deviceInfo)
        {
            bool isFound = false;
            if (deviceInfo == null || deviceInfo.MachineID == 0)
                return;
            for (int i = 0; i < DeviceCollection.Count; i++)
            {
                ScanDeviceInfo devTmp = DeviceCollection[i];
                if (devTmp.MachineID == deviceInfo.MachineID && devTmp.DeviceID == deviceInfo.DeviceID)
                {
                    isFound = true;
                    //未知设备的显示位置
                    if (Adapter.CVASData.mCVASData == null)
                        Adapter.CVASData.ShareData();
                    if (common.CAHData.mCAHData == null)
                        common.CAHData.ShareData();
                    if (Adapter.CAVS100Data.mCAVS100Data == null)
                        Adapter.CAVS100Data.ShareData();
                    // isInSet tells whether the device is in the configured list
                    // m_DevBiaozhunList; a device that is not gets the "New Device" label.
                    bool isInSet = VAS3000.common.XCID.isDevInSet(deviceInfo, Adapter.CVASData.mCVASData.m_DevBiaozhunList);

                    // The chained assignment writes the same label to the listed entry and to the
                    // incoming object.
                    DeviceCollection[i].PositionInfo = devTmp.PositionInfo = deviceInfo.PositionInfo = (isInSet ? "" : "New Device");
                    DeviceCollection[i].Name = deviceInfo.Name;
                    // Counts one more handshake for this entry each time the same device is
                    // scanned.
                    DeviceCollection[i].mAckTimer.handshakeTime++;

                    // An offline entry is replaced: it is removed and the scanned object is
                    // appended, and i points at it again. isFound is cleared, so the not-found
                    // branch below also runs.
                    if (!devTmp.isOnLine)
                    {
                        Debug.WriteLine("revmove appid {0} device id {1} ", devTmp.MachineID.ToString("X2"), devTmp.DeviceID.ToString("X2"));
                        DeviceCollection.RemoveAt(i);

                        devTmp.isOnLine = true;
                        devTmp.statusControl.ConStauts = "";
                        devTmp.PositionInfo = "";
                        devTmp.DeviceStatus = ScanDeviceInfo.newDevice;
                        devTmp.Status.Status = StatusControl.Light_on;
                        addDevInfoToCollection(deviceInfo);
                        i = DeviceCollection.IndexOf(deviceInfo);
                        isFound = false;
                    }
                    // i now names either the listed entry or, after the offline branch, the
                    // scanned object itself.
                    DeviceCollection[i].isOnLine = true;
                    if (!isInSet)
                    {
                        deviceInfo.DeviceStatus = ScanDeviceInfo.newDevice;
                        DeviceCollection[i].DeviceStatus = ScanDeviceInfo.newDevice;
                        deviceInfo.printScanDevInfo();
                    }
                    else
                    {
                        DeviceCollection[i].Status.Status = StatusControl.Light_on;
                    }

                    break;
                }
            }
            // A device not yet listed is added online; one missing from m_DevBiaozhunList is
            // marked new.
            if (!isFound)
            {
                //未知设备的显示位置
                if (Adapter.CVASData.mCVASData == null)
                    Adapter.CVASData.ShareData();
                if (common.CAHData.mCAHData == null)
                    common.CAHData.ShareData();
                if (Adapter.CAVS100Data.mCAVS100Data == null)
                    Adapter.CAVS100Data.ShareData();
                bool isInSet = VAS3000.common.XCID.isDevInSet(deviceInfo, Adapter.CVASData.mCVASData.m_DevBiaozhunList);
                
                deviceInfo.PositionInfo = isInSet ? "" : "New Device";
                if (!isInSet)
                {
                    // Index is the 1-based position at the end of the list, for example 6 when
                    // five entries exist. It is assigned only to devices outside the configured
                    // list.
                    deviceInfo.Index = DeviceCollection.Count + 1;
                    deviceInfo.DeviceStatus = ScanDeviceInfo.newDevice;
                }
                else
                    deviceInfo.Status.Status = StatusControl.Light_on;
                addDevInfoToCollection(deviceInfo);
                deviceInfo.isOnLine = true;

            }
            else
            {
                // A known online device is passed on to addDevInfoToCollection. That method finds
                // the listed entry by its IDs and copies the scanned values into it, so the
                // instance in the list stays the same.
                deviceInfo.Status.Status = StatusControl.Light_on;
                deviceInfo.isOnLine = true;
                addDevInfoToCollection(deviceInfo);
            }
            // Placeholders are appended after the sort, so they stay at the end until the next
            // merge sorts them in. The indicators are computed after the placeholders so that
            // their Light_fault lamps count, and the footer is refreshed last so Query shows the
            // final list.
            sortDeviceByDeviceId(DeviceCollection);
            check_onOffLineDevice_byDevice();
            refresh_bottom_generalFaultMsg();
            updateTheStatusOfFootBart();
        }

        /// <summary>
        /// Walks each configured device in m_DevBiaozhunList. When isCIDInSet finds it in the list,
        /// setindex points at that entry and its "New Device" label is cleared. When it is not
        /// found and isOffLineDevOpen is set, an offline placeholder is added with an error status,
        /// a fault lamp and the default name for its appID.
        /// </summary>
        public void check_onOffLineDevice_byDevice()
        {
            List<int> onLineIndexList = new List<int>();
            int setindex = -1;
            for (int i = 0; i < Adapter.CVASData.mCVASData.m_DevBiaozhunList.Count; i++)
            {
                if (Adapter.CVASData.mCVASData.m_DevBiaozhunList[i].isCIDInSet(DeviceCollection,out setindex))
                {
                    DeviceCollection[setindex].PositionInfo = "";// clear the "new device" flag message;
                }

                if (!Adapter.CVASData.mCVASData.m_DevBiaozhunList[i].isCIDInSet(DeviceCollection, out setindex) && Adapter.CVASData.mCVASData.isOffLineDevOpen)
                {
                    ScanDeviceInfo info = new ScanDeviceInfo();
                    info.isOnLine = false;
                    info.MachineID = Adapter.CVASData.mCVASData.m_DevBiaozhunList[i].appID;
                    info.DeviceID = Adapter.CVASData.mCVASData.m_DevBiaozhunList[i].devID;
                    info.isOnLine = false;
                    // 1-based position after the current last entry.
                    info.Index = DeviceCollection.Count + 1;
                    info.PositionInfo = "Offline Device";
                    info.DeviceStatus = ScanDeviceInfo.errorDevice;
                    info.Status.Status = StatusControl.Light_fault;
                    info.Name = getDefaultDevName(Adapter.CVASData.mCVASData.m_DevBiaozhunList[i].appID);
                    info.offLineFlag = 1;
                    onLineIndexList.Add(setindex);
                    // Goes through addDevInfoToCollection, so a placeholder whose IDs are already
                    // listed is merged, not duplicated.
                    addDevInfoToCollection(info);
                    isOffLineExist = true;
                    Debug.WriteLine("xxx check off line id {0},devid {1}", info.MachineID.ToString("X2"), info.DeviceID.ToString("X2"));
                }
                
            }

        }

        /// <summary>
        /// Maps an appID to its default model name; any appID without a case, such as 0x30, gives
        /// an empty string.
        /// </summary>
        public string getDefaultDevName(int appid)
        {
            string defaultName = string.Empty;
            switch(appid)
            {
                case 0x26:
                    defaultName = CDefine.AVS906EX;
                    break;
                case 0x25:
                    defaultName = CDefine.AVS906;
                    break;
                case 0x27:
                    defaultName = CDefine.AVS64RFM;
                    break;
                case 0x28:
                    defaultName = CDefine.AVS64RPM;
                    break;
                case 0x29:
                    defaultName = CDefine.AVS100RVC;
                    break;
                case 0x2e:
                    defaultName = CDefine.DSS808;
                    break;
                case 0x2c:
                    defaultName = CDefine.AH1504;
                    break;
                case 0x2d:
                    defaultName = CDefine.AVS100BGM;
                    break;
                case 0x31:
                    defaultName = CDefine.AVS40D;
                    break;
                case 0x36:
                    defaultName = CDefine.PXE;
                    break;
            }
            return defaultName;
        }

        /// <summary>
        /// Renames the entry whose MachineID and DeviceID equal m_appidRefresh and m_devidRefresh,
        /// using the name held in that device type's cover buffer. Only the first match is renamed.
        /// </summary>
        public void refreshDeviceNameList()
        {
            foreach (ScanDeviceInfo info in DeviceCollection)
            {
                if (CVASData.mCVASData.m_appidRefresh == info.MachineID && CVASData.mCVASData.m_devidRefresh == info.DeviceID)
                {
                    // Every buffer is decoded before the type is chosen, so CAHData.mCAHData and
                    // CAVS100Data.mCAVS100Data must already exist even when the device uses
                    // neither. The 32-byte names are trimmed, except the DSS202 one; the 16-byte
                    // names are used as decoded.
                    string vastmp = UtilCover.bytesToString(CVASData.mCVASData.m_Vas3606Cover.m_DeviceName, 32).Trim();
                    string extmp = UtilCover.bytesToString(CVASData.mCVASData.m_Vas3606Cover.m_DeviceName_EX, 32).Trim();
                    string aptmps = UtilCover.bytesToString(CAHData.mCAHData.m_AH1504Cover.m_DeviceName_AH, 32).Trim();
                    string rpmtmp = UtilCover.bytesToString(CVASData.mCVASData.m_RPMCover.m_DeviceName, 16);
                    string rvctmp = UtilCover.bytesToString(CVASData.mCVASData.m_RVC100D.m_DeviceName, 16);
                    string dstmp = UtilCover.bytesToString(CVASData.mCVASData.m_DSS808Cover.m_DeviceName, 16);
                    string dssr3 = UtilCover.bytesToString(CAHData.mCAHData.m_DSS202Cover.m_DeviceName, 32);
                    string bgmtmp = UtilCover.bytesToString(CAVS100Data.mCAVS100Data.m_Avs_100BGM.m_DeviceName, 16);
                    string ad40tmp = UtilCover.bytesToString(CVASData.mCVASData.miO40DCover.m_DeviceName, 16);
                    string pxetmp = UtilCover.bytesToString(CVASData.mCVASData.miOPXECover.m_DeviceName, 16);
                    
                    // Any MachineID not listed here, including 0x27 and 0x28, takes the RPM name.
                    if (info.MachineID == 0x25)
                        info.Name = vastmp;
                    else if (info.MachineID == 0x26)
                        info.Name = extmp;
                    else if (info.MachineID == 0x2c)
                        info.Name = aptmps;
                    else if (info.MachineID == 0x29)
                        info.Name = rvctmp;
                    else if (info.MachineID == 0x2d)
                        info.Name = bgmtmp;
                    else if (info.MachineID == 0x2e)
                        info.Name = dstmp;
                    else if (info.MachineID == 0x30)
                        info.Name = dssr3;
                    else if (info.MachineID == 0x31)
                        info.Name = ad40tmp;
                    else if (info.MachineID == 0x36)
                        info.Name = pxetmp;
                    else
                        info.Name = rpmtmp;
                    break;
                }
            }

        }
        #endregion 
        #region other 
        /// <summary>
        /// Adds devinfo unless it is null or carries the power-center or Android appID. A device
        /// already listed under the same MachineID and DeviceID is not added again; copyFromSrc
        /// fills the existing entry instead, which keeps its place in the list.
        /// </summary>
        public void addDevInfoToCollection(ScanDeviceInfo devinfo)
        {
            if (devinfo != null && devinfo.MachineID != METERAPP_PROTOMSG.APPID_POWERCENTER && devinfo.MachineID != METERAPP_PROTOMSG.APPID_ANDROID)
            {
                // The image is attached before the duplicate check, so a device that only gets
                // merged still receives a fresh button.
                setDeviceImage(devinfo);
                bool isFound = false;
                foreach (ScanDeviceInfo info in DeviceCollection)
                {
                    if (devinfo.MachineID == info.MachineID && devinfo.DeviceID == info.DeviceID)
                    {
                        isFound = true;
                        if (devinfo.PositionInfo == "New Device")
                            isOffLineExist = true;
                        if (info.PositionInfo == "New Device")
                            isOffLineExist = true;

                        info.copyFromSrc(devinfo);
                        break;
                    }
                }
                if (!isFound)
                {
                    DeviceCollection.Add(devinfo);
                }
            }
        }

        /// <summary>
        /// Gives the row a NavigationButton showing the image resource for its MachineID.
        /// FindResource throws when a key cannot be found, and unknown MachineIDs leave Device
        /// unchanged.
        /// </summary>
        private void setDeviceImage(ScanDeviceInfo deviceInfo)
        {
            UIControlLib.NavigationButton btn;
            switch (deviceInfo.MachineID)
            {
                case 0x25:
                    btn = new UIControlLib.NavigationButton();
                    btn.ImgBrush = (ImageBrush)this.FindResource("DevImg_3606");
                    deviceInfo.Device = btn;
                    break;
                case 0x26:
                    btn = new UIControlLib.NavigationButton();
                    btn.ImgBrush = (ImageBrush)this.FindResource("DevImg_3606ex");
                    deviceInfo.Device = btn;
                    break;
                case 0x27:
                    btn = new UIControlLib.NavigationButton();
                    btn.ImgBrush = (ImageBrush)this.FindResource("DevImg_rfm");
                    deviceInfo.Device = btn;
                    break;
                case 0x28:
                    btn = new UIControlLib.NavigationButton();
                    btn.ImgBrush = (ImageBrush)this.FindResource("DevImg_rpm");
                    deviceInfo.Device = btn;
                    break;
                case 0x2c:
                    btn = new UIControlLib.NavigationButton();
                    btn.ImgBrush = (ImageBrush)this.FindResource("DevImg_AH");
                    deviceInfo.Device = btn;
                    break;
                case 0x2e:
                    btn = new UIControlLib.NavigationButton();
                    btn.ImgBrush = (ImageBrush)this.FindResource("DevImg_DS08");
                    deviceInfo.Device = btn;
                    break;
                case 0x2d:
                    btn = new UIControlLib.NavigationButton();
                    btn.ImgBrush = (ImageBrush)this.FindResource("DevImg_BGM");
                    deviceInfo.Device = btn;
                    break;
                case 0x29:
                    btn = new UIControlLib.NavigationButton();
                    btn.ImgBrush = (ImageBrush)this.FindResource("DevImg_RVC");
                    deviceInfo.Device = btn;
                    break;
                case 0x30:
                    btn = new UIControlLib.NavigationButton();
                    btn.ImgBrush = (ImageBrush)this.FindResource("DevImg_DS02");
                    deviceInfo.Device = btn;
                    break;
                case 0x31:
                    btn = new UIControlLib.NavigationButton();
                    btn.ImgBrush = (ImageBrush)this.FindResource("DevImg_AD40");
                    deviceInfo.Device = btn;
                    break;
                case 0x36:
                    btn = new UIControlLib.NavigationButton();
                    btn.ImgBrush = (ImageBrush)this.FindResource("DevImg_PXE");
                    deviceInfo.Device = btn;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Insertion sort in place by DeviceID. Items are moved with the indexer, so each swap
        /// raises Replace notifications instead of rebuilding the collection. Because less is
        /// strict, equal IDs keep their order: [5, 2, 9, 2] becomes [2, 2, 5, 9] with the first 2
        /// still first. Afterwards every entry, offline ones included, is passed to
        /// AddToVASDevList.
        /// </summary>
        private void sortDeviceByDeviceId(ObservableCollection<ScanDeviceInfo> devices)
        {
            for (int i = 1; i < devices.Count; i++)
            {
                for (int j = i; j > 0 && less(devices[j], devices[j - 1]); j--)
                    swap(devices, j, j - 1);
            }

            foreach(ScanDeviceInfo info in devices)
            {
                if (info != null)
                {
                    VAS3000.Adapter.CVASData.mCVASData.AddToVASDevList(info.Name, info.MachineID, info.DeviceID, info.IP);
                }
            }

        }

        /// <summary>
        /// Strict comparison; returning true for equal IDs would make the sort swap equal
        /// neighbours.
        /// </summary>
        private bool less(ScanDeviceInfo info1, ScanDeviceInfo info2)
        {
            return info1.DeviceID < info2.DeviceID;

        }

        private void swap(ObservableCollection<ScanDeviceInfo> infos, int i, int j)
        {
            ScanDeviceInfo tmp = infos[i];
            infos[i] = infos[j];
            infos[j] = tmp;
        }

        #endregion

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            

        }

        #region event click
        #region button pm


        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            Debug.WriteLine("button " + btn.Tag + " Click");

        }
        #endregion

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// SelectedIndex counts rows on the current page and is -1 with no selection, hence the
        /// bounds check against DevPageResultList.
        /// </summary>
        private void selectedChange(object sender, SelectionChangedEventArgs e)
        {
            int index = dataGrid.SelectedIndex;
            if (index >= 0 && index < DevsReulst.DevPageResultList.Count)
            {
                String strNewConIP = DevsReulst.DevPageResultList[index].IP;
            }
        }
        /// <summary>
        /// Asks for confirmation only when netCilent reports no connection.
        /// </summary>
        public void switchConnection_caseClick(string strNewConIP, int selindex)
        {
            if (!netCilent.isConnected())
            {
                if (MessageBox.Show("Are you sure to prepare to connect?", "Warning!", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    Debug.WriteLine("Current Noconnection ");
            }
            else
            {
            }
        }

        /// <summary>
        /// SelectedValue is null when no row is selected, and then nothing happens. The IDs are
        /// written to static fields of CDefine and GeneralPage. _parentWin must be set before a
        /// double-click arrives.
        /// </summary>
        private void dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ScanDeviceInfo info = (sender as DataGrid).SelectedValue as ScanDeviceInfo;
            if (info == null)
                return;
            CDefine.ClickAppID = GeneralPage.clickAppID=info.MachineID;
            CDefine.ClickDevID = GeneralPage.clickDeviceID=info.DeviceID;
            GeneralPage.CURAppID = info.MachineID;
            GeneralPage.CURDeviceID = info.DeviceID;
            _parentWin.showPage(1);
            
        }

        #endregion

        private void dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            
            // Headers number rows within the current page, starting at 1, since the grid holds
            // only that page: the first row of page 2 is also 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void dataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Device (picture) and Status (lamp) are controls: show them, not their ToString().
            if (typeof(UIElement).IsAssignableFrom(e.PropertyType))
            {
                FrameworkElementFactory cell = new FrameworkElementFactory(typeof(ContentPresenter));
                cell.SetBinding(ContentPresenter.ContentProperty, new System.Windows.Data.Binding(e.PropertyName));
                // The template column keeps the generated header, and each cell's ContentPresenter
                // binds to the same property of the row item.
                e.Column = new DataGridTemplateColumn { Header = e.Column.Header, CellTemplate = new DataTemplate { VisualTree = cell } };
            }
        }

        /// <summary>
        /// Runs for every page change the footer raises, including those from RaisePageChanged in
        /// updateTheStatusOfFootBart.
        /// </summary>
        private void footDB_PageChanged(object sender, PageChangedEventArgs args)
        {
            Query(args.PageSize, args.PageIndex);
        }

    }
}
