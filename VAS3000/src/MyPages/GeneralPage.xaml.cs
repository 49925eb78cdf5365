/*
 * Keeps a scanned device list on the left and shows one settings page in a frame, picked by the
 * selected entry's appID. The constructor builds one page per model and reuses it; a click sets
 * that page's AppID and DeviceID, puts it in the frame and starts a reload. Replies come in
 * through refreshCurrentPage, which runs on the dispatcher and routes each command to the page on
 * show. That handler stops the page's sender timers, sets its progress display and unlocks the
 * list. selectedIndex ties all of this together: every method that reads Children[selectedIndex]
 * needs it to be inside the list. notePopPwd opens and closes an unlock prompt that follows
 * CVASData.mCVASData.loackFlag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Collections.Concurrent;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.IO.Ports;
using CommLibrary;
using VAS3000.Controls;
using VAS3000.PagesLevelII;
using VAS3000.Adapter;
using VAS3000.MyPages;
using VAS3000;
using VAS3000.common;


namespace VAS3000.MyPages
{
    /// <summary>
    /// GeneralPage.xaml 的交互逻辑
    /// </summary>
    public partial class GeneralPage : Page
    {
        /// <summary>
        /// Written by deviceClick, refreshPage and switch_toSelectModuleindex with the appID and
        /// devID of the entry being shown. Within this class they are only written, never compared.
        /// </summary>
        public static int CURAppID;
        public static int CURDeviceID;
        /// <summary>
        /// The device that switch_toSelectModuleindex searches for when the page loads. An entry is
        /// chosen only when both its appID and its devID equal these values.
        /// </summary>
        public static int clickAppID = 0;
        public static int clickDeviceID = 0;
        /// <summary>
        /// rpmSettingPage and rfmSettingPage are two separate VAS64RFMSettingPage objects, used for
        /// appIDs 40 and 39. Each keeps its own AppID, DeviceID and sender timers.
        /// </summary>
        public VAS64RFMSettingPage rpmSettingPage;
        public AHConfigPage AHConfigPage;
        /// <summary>
        /// Page for appID 41. It is the only page here that is reloaded through ReLoad and redrawn
        /// through RefreshPage.
        /// </summary>
        public RVC100D RVC100D;
        /// <summary>
        /// Page for appID 45. Its timers are named Configure_Recall, Configure_Default,
        /// Configure_Save and similar, not the sender-timer names the other pages use.
        /// </summary>
        public AVS_100_BGM_page _BGM_Page;
        public VAS64RFMSettingPage rfmSettingPage;
        /// <summary>
        /// vasPage and vasExPage are the same page type. They are built with false and true
        /// respectively and serve appIDs 37 and 38.
        /// </summary>
        public VASConfigPage vasPage;
        public VASConfigPage vasExPage;
        public DS08ConfigPage DS08ConfigPage;
        public DS02ConfigPage DS02ConfigPage;
        public AD40ConfigPage AD40ConfigPage;
        /// <summary>
        /// Page for appID 54. Like AD40ConfigPage, it also takes meter refreshes and the flat-EQ
        /// redraw.
        /// </summary>
        public PXEConfigPage pxeConfigPage;
        /// <summary>
        /// Built in the constructor, but none of the switches in this file put it in the frame.
        /// </summary>
        public NoneDeviceConfigure NoneDeviceConfigure;
        /// <summary>
        /// Holds the unlock prompt opened by notePopPwd. It is null whenever no prompt is open.
        /// </summary>
        private PasswordWindow passwordWindow;
        private bool isFirstLoad = true;
        /// <summary>
        /// Every settings page is created here, before any entry can be clicked. Switching between
        /// devices of one model therefore reuses the same page object and only changes its AppID
        /// and DeviceID.
        /// </summary>
        public GeneralPage()
        {
            // Loads the XAML that defines DevListPanel and DeviceFrame. Every other method here
            // uses those two controls.
            InitializeComponent();
            // The constructor flag is the only difference between the two VAS pages. false goes
            // with appID 37 and true with appID 38 (EX mic).
            vasPage = new VASConfigPage(false);
            vasExPage = new VASConfigPage(true);
            AHConfigPage = new AHConfigPage();
            RVC100D = new RVC100D();
            // A second instance of the same type as rfmSettingPage, so an RPM device and an RFM
            // device never share page state.
            rpmSettingPage=new VAS64RFMSettingPage();
            rfmSettingPage = new VAS64RFMSettingPage();
            _BGM_Page = new AVS_100_BGM_page();
            DS08ConfigPage = new DS08ConfigPage();
            DS02ConfigPage = new DS02ConfigPage();
            AD40ConfigPage = new AD40ConfigPage();
            pxeConfigPage= new PXEConfigPage();
            NoneDeviceConfigure = new NoneDeviceConfigure();
        }

        /// <summary>
        /// Position in DevListPanel.Children of the entry whose page is shown. With three entries
        /// only 0, 1 and 2 are valid, and several methods index the list with it without checking.
        /// </summary>
        public int selectedIndex = 0;
        /// <summary>
        /// Clears every entry's selection mark and disables it, leaving no entry marked. The
        /// matching unlock is enableSelectionChange, which refreshCurrentPage calls when a load or
        /// default finishes.
        /// </summary>
        public void disableSelectionChange() {
            // BeginInvoke returns at once and the loop runs later on the UI thread. Callers on
            // other threads may use this method, but the entries are not yet disabled when it
            // returns.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                delegate
                {
                    // The loop casts every child to NewDeviceModule. That holds because
                    // addNewDevList clears the panel and adds nothing but NewDeviceModule entries.
                    foreach (NewDeviceModule dm in DevListPanel.Children)
                    {
                        dm.isSelected = false;
                        dm.disableDevice();
                    }
                }
           ));
        }
        /// <summary>
        /// Asks the page of the selected entry to redraw the flat EQ section of a channel. Only
        /// appIDs 37, 38, 49 and 54 respond. Unlike refreshCurrentPage, this does not compare
        /// against MainWindow's current page IDs.
        /// </summary>
        public void update_dspWinIOEQPart(int chindex)
        {
            // The redraw is queued on the dispatcher, so a caller on a communication thread does
            // not touch page controls directly.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                delegate
                {
                    // With an empty list, Children[selectedIndex] would throw even for index 0, so
                    // the whole redraw is skipped.
                    if (DevListPanel.Children.Count>0)
                    {
                        // addNewDevList and Page_Loaded keep selectedIndex below the child count.
                        NewDeviceModule pageDevice = (NewDeviceModule)DevListPanel.Children[selectedIndex];
                        // The page is chosen from the selected entry's appID, not from whatever
                        // DeviceFrame holds. If selectedIndex points at an appID 37 entry, vasPage
                        // redraws.
                        switch (pageDevice.appID)
                        {
                            case 37:
                                if (vasPage != null)
                                    vasPage.refreshDSPWin_EQFlatPart(chindex);
                                break;
                            case 38:
                                if (vasExPage != null)
                                    vasExPage.refreshDSPWin_EQFlatPart(chindex);
                                break;
                            // For appIDs 49 and 54 the call passes 0, not chindex.
                            case 49:
                                if(AD40ConfigPage!=null)
                                    AD40ConfigPage.refreshDSPWin_EQFlatPart(0);
                                break;
                        case 54:
                            if (pxeConfigPage != null)
                                    pxeConfigPage.refreshDSPWin_EQFlatPart(0);
                                break;
                        }                       
                    }                   
                }
           ));
        }
        /// <summary>
        /// Overload for a single EQ element. Only the two VAS pages (37 and 38) respond; every
        /// other appID does nothing.
        /// </summary>
        public void update_dspWinIOEQPart(int chindex, int eindex)
        {
            // Uses the same queued dispatch and empty-list guard as the one-argument overload.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                delegate
                {
                    if (DevListPanel.Children.Count > 0)
                    {
                        // Like the other indexers in this file, this relies on selectedIndex
                        // staying within the current list.
                        NewDeviceModule pageDevice = (NewDeviceModule)DevListPanel.Children[selectedIndex];
                        switch (pageDevice.appID)
                        {
                            case 37:
                                if (vasPage != null)
                                    vasPage.refreshDSPWin_EQPart(chindex, eindex);
                                break;
                            case 38:
                                if (vasExPage != null)
                                    vasExPage.refreshDSPWin_EQPart(chindex, eindex);
                                break;
                        }                        
                    }                   
                }
            ));
        }
        /// <summary>
        /// Shows the unlock prompt while CVASData.mCVASData.loackFlag is set, and closes it once
        /// the flag clears. Callers may come from any thread, so the window work is marshalled onto
        /// the dispatcher.
        /// </summary>
        public void notePopPwd()
        {
            // While the window is in change-password mode it is left alone, so a lock-state
            // message cannot close or replace it mid-edit.
            if (passwordWindow != null && passwordWindow.IsChangePSWMode1)
                return;
            // The mode check above runs on the caller's thread. Creating, closing and clearing the
            // window all happen below on the UI thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                delegate
                {
                    // ShowDialog blocks this delegate until the window closes. The field therefore
                    // points at the open window the whole time, and later calls take the close or
                    // activate branches below instead of opening a second prompt.
                    if (CVASData.mCVASData.loackFlag && passwordWindow == null)
                    {
                        // A new window is built for each lock episode, because the field is
                        // cleared when a prompt closes.
                        passwordWindow = new PasswordWindow();
                        passwordWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        // Set to false explicitly so the window opens as an unlock prompt. The
                        // early return at the top of this method tests this same flag to tell the
                        // two modes apart.
                        passwordWindow.IsChangePSWMode1 = false;
                        // The prompt is given the stored password when it opens, so it has a value
                        // to check the entry against.
                        passwordWindow.password = CVASData.mCVASData.password;
                        passwordWindow.ShowDialog();
                        // The field is cleared only after the modal returns. A later call that
                        // closed the window in the branch below will already have set it to null.
                        passwordWindow = null;
                    }
                    else if (passwordWindow != null && !CVASData.mCVASData.loackFlag)
                    {
                        // pswConfirm is set before Close so the window sees the close as an unlock
                        // and not a cancel.
                        passwordWindow.pswConfirm = true;
                        passwordWindow.Close();
                        passwordWindow = null;
                    }
                    // Runs on every call, after the two branches above. A locked system with an
                    // open but unfocused prompt gets that prompt brought back to the front.
                    if (CVASData.mCVASData.loackFlag && passwordWindow != null)
                    {
                        if (passwordWindow.IsActive == false)
                        {
                            passwordWindow.Activate();
                        }
                    }
                }
            ));
        }
        /// <summary>
        /// Re-enables every device entry after a load, save or default finishes, and re-marks the
        /// one at selectedIndex. The list must not be empty here, or the indexer throws.
        /// </summary>
        public void enableSelectionChange()
        {
            // Queued like the other list updates. It usually runs after the reply handler that
            // called it has finished.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                delegate
                {                   
                    // Every entry is re-enabled and unmarked first, so exactly one entry ends up
                    // marked after the line below.
                    foreach (NewDeviceModule dm in DevListPanel.Children)
                    {
                        dm.isSelected = false;
                        dm.enableDevice();
                    }
                    // If a rescan shortened the list, addNewDevList has already reset
                    // selectedIndex to 0 when the old value fell past the new end.
                    NewDeviceModule pageDevice = (NewDeviceModule)DevListPanel.Children[selectedIndex];
                    pageDevice.isSelected = true;
                }
            ));
        }
        /// <summary>
        /// Click handler for a device entry. It shows the matching settings page for the entry's
        /// appID and tells that page to reload from the device.
        /// </summary>
        private void deviceClick(object sender, RoutedEventArgs e)
        {
            // The handler is wired in addNewDevList, and pageDevice is used below without a null
            // check. sender must therefore be the clicked NewDeviceModule.
            NewDeviceModule pageDevice = sender as NewDeviceModule;
            // This block is queued, so it runs after the synchronous code below. The list is
            // therefore locked only after the new page has started its reload. The entry stays
            // disabled until enableSelectionChange runs on a load-finished message.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                delegate
                {
                     // Locks every entry, including the clicked one, so no second device can be
                     // chosen while this one is reloading.
                     foreach (NewDeviceModule dm in DevListPanel.Children)
                    {
                        dm.isSelected = false;
                        dm.disableDevice();
                        // Turns on each entry's stopTimer; what it does lives in NewDeviceModule.
                        dm.stopTimer.IsEnabled = true;
                    }
                    pageDevice.isSelected = true;
                }
           ));
           // selectedIndex has not been updated yet, so this prints the previous selection next to
           // the clicked entry's iTag.
           System.Diagnostics.Debug.WriteLine("module tag and select index is {0}  {1}",pageDevice.iTag,selectedIndex);           
            // Each case must set AppID and DeviceID before reload, because reload reads them to
            // address the device. An appID with no case leaves the previous page in the frame.
            switch (pageDevice.appID)
            {
                // Every case takes the same steps: set the IDs, put the page in DeviceFrame, then
                // reload. The page is therefore on screen before its reload starts.
                case 37: //appVAS3606
                    vasPage.AppID = 37;
                    vasPage.DeviceID = pageDevice.devID;
                    DeviceFrame.Content = vasPage;
                    vasPage.reload();
                    break;

                // The EX mic device uses vasExPage, the instance built with true, so its data
                // stays apart from the appID 37 page.
                case 38://appVAS3606 EX Mic page
                    vasExPage.AppID = 38;
                    vasExPage.DeviceID = pageDevice.devID;
                    DeviceFrame.Content = vasExPage;
                    vasExPage.reload();
                    break;
                // appIDs 39 and 40 go to different VAS64RFMSettingPage instances. A click on one
                // leaves the other's IDs and timers untouched.
                case 39: //appVAS64RFM
                    rfmSettingPage.AppID = 39;
                    rfmSettingPage.DeviceID = pageDevice.devID;
                    DeviceFrame.Content = rfmSettingPage;
                    rfmSettingPage.reload();
                    break;

                case 40://appRPM_64
                    rpmSettingPage.AppID = 40;
                    rpmSettingPage.DeviceID = pageDevice.devID;
                    DeviceFrame.Content = rpmSettingPage;
                    rpmSettingPage.reload();
                    break;
                // appID 44 uses AHConfigPage. Its replies are handled in the appID 44 branch of
                // refreshCurrentPage.
                case 44://RCP_112D
                    AHConfigPage.AppID = 44;
                    AHConfigPage.DeviceID = pageDevice.devID;
                    DeviceFrame.Content = AHConfigPage;
                    AHConfigPage.reload();
                    break;
                case 46://DS08
                    DS08ConfigPage.AppID = 46;
                    DS08ConfigPage.DeviceID = pageDevice.devID;
                    DeviceFrame.Content = DS08ConfigPage;
                    DS08ConfigPage.reload();
                    break;
                case 48://DS02
                    DS02ConfigPage.AppID = 48;
                    DS02ConfigPage.DeviceID = pageDevice.devID;
                    DeviceFrame.Content = DS02ConfigPage;
                    DS02ConfigPage.reload();
                    break;
                case 41:  //RVC_100D G3
                    RVC100D.AppID = 41;
                    RVC100D.DeviceID = pageDevice.devID;
                    DeviceFrame.Content = RVC100D;
                    // RVC100D exposes ReLoad, not reload like the other pages.
                    RVC100D.ReLoad();
                    break;
                // The BGM page takes the same four steps. Its finish messages stop its own
                // Configure_* timers in refreshCurrentPage.
                case 45:  //AVS-100/BGM G3
                    _BGM_Page.AppID=45;
                    _BGM_Page.DeviceID=pageDevice.devID;
                    DeviceFrame.Content = _BGM_Page;
                    _BGM_Page.reload();
                    break;
                // AD40 and PXE pages are reloaded here, and later also take DSP window and meter
                // refreshes through refreshCurrentPage.
                case 49:   //AD40
                    AD40ConfigPage.AppID=49;
                    AD40ConfigPage.DeviceID = pageDevice.devID;
                    DeviceFrame.Content = AD40ConfigPage;
                    AD40ConfigPage.reload();
                    break;
                case 54:   //PXE
                    pxeConfigPage.AppID = 54;
                    pxeConfigPage.DeviceID = pageDevice.devID;
                    DeviceFrame.Content = pxeConfigPage;
                    pxeConfigPage.reload();
                    break;
            }
            // Selection is applied here synchronously and applied again by the queued block above.
            // Both set the same state, so the order between them does not matter.
            foreach (NewDeviceModule dm in DevListPanel.Children)
            {
                // Clears every mark, then marks the clicked entry, so a highlight left from the
                // previous selection does not stay.
                dm.isSelected = false;
            }
            pageDevice.isSelected = true;
            // iTag is the entry's position in DevListPanel, assigned in addNewDevList. That is why
            // it can be used directly as selectedIndex.
            selectedIndex = pageDevice.iTag;
            // CURAppID and CURDeviceID are static, so every GeneralPage instance shares one
            // current device.
            CURAppID = pageDevice.appID;
            CURDeviceID = pageDevice.devID;
        }
        /// <summary>
        /// switch_toSelectModuleindex may change CDefine.modelSelindex (the double-clicked device),
        /// so selectedIndex is copied from it afterwards.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The lookup must run before the copy on the next line, because it may change
            // CDefine.modelSelindex.
            switch_toSelectModuleindex();
            selectedIndex = CDefine.modelSelindex;
            // Covers a stored index left from a longer list, or a negative one. For example,
            // modelSelindex 5 with 3 entries becomes 0.
            if (selectedIndex < 0 || selectedIndex >= DevListPanel.Children.Count)
                selectedIndex = 0;
            // isFirstLoad is only ever set to false here.
            isFirstLoad = false;
            // refreshPage does not call reload. The chosen page shows whatever data it already
            // holds until a click or a reply updates it.
            refreshPage();
        }

        /// <summary>
        /// Rebuilds the device list from a scan. A null list keeps the current entries. Offline
        /// devices are skipped, so iTag counts only online devices: for three devices where the
        /// second is offline, the tags are 0 and 1.
        /// </summary>
        public void addNewDevList(List<ScanDeviceInfo> devs) {
            // Returning here also leaves selectedIndex unchanged.
            if (devs == null)
                return;
            // Counts only online devices. It becomes each entry's iTag and, at the end, the number
            // of entries built.
            int index = 0;
            // Clearing discards the old entries along with their click handlers, so each scan
            // builds a fresh set.
            DevListPanel.Children.Clear();
            foreach (ScanDeviceInfo info in devs) {
                // Offline devices get no entry at all, so they cannot be clicked or selected.
                if (info.isOnLine) {
                    NewDeviceModule module = new NewDeviceModule();
                    module.DeviceName = info.Name;
                    // The device ID is shown as at least two lowercase hex digits, so ID 10 is
                    // shown as "0a".
                    module.DevId = info.DeviceID.ToString("x2");
                    // The scan's MachineID becomes appID. That is the key deviceClick,
                    // refreshPage, refreshCurrentPage and refreshLeftModule_DeviceName switch on.
                    module.appID = info.MachineID;
                    module.devID = info.DeviceID;
                    module.iTag = index;
                    // The address shown is the same two-digit lowercase hex text as DevId. For
                    // example, ID 10 gives "0a" for both.
                    module.DevAddr = info.DeviceID.ToString("x2");
                    // Every entry sends its clicks to deviceClick, which is how the frame and
                    // selection follow the user.
                    module.onclickEvent += new NewDeviceModule.onClick(deviceClick);
                    // Entries are added in scan order, so an entry's position in Children equals
                    // its iTag.
                    DevListPanel.Children.Add(module);
                    index ++;
                }
            }
            // A shorter list moves a selection past its end to the first entry.
            if (selectedIndex >= index)
                selectedIndex = 0;
        }
        /// <summary>
        /// Puts the page for the selected entry into the frame without calling reload. An empty
        /// list falls back to the VAS page, which then keeps whatever IDs it had before.
        /// </summary>
        private void refreshPage() {
            // For an empty list the VAS page is shown and neither the selection nor CURAppID and
            // CURDeviceID is changed.
            if (DevListPanel.Children.Count <= 0)
            {
                DeviceFrame.Content = vasPage;
            }
            else
            {
                // selectedIndex comes from CDefine.modelSelindex on load, kept within the list.
                NewDeviceModule module = (NewDeviceModule)DevListPanel.Children[selectedIndex];
                // Clears every mark before setting one, so only the entry at selectedIndex is
                // highlighted.
                foreach (NewDeviceModule dm in DevListPanel.Children)
                {
                    dm.isSelected = false;
                }
                module.isSelected = true;
                // The entry shown is the current device: only its replies refresh the page.
                CURAppID = module.appID;
                CURDeviceID = module.devID;
                // appIDs with no case leave the frame's previous content in place.
                switch (module.appID)
                {
                    // Each case only sets the page's IDs and puts it in the frame. The device is
                    // not contacted here.
                    case 37:
                        vasPage.DeviceID = module.devID;
                        vasPage.AppID = 37;
                        DeviceFrame.Content = vasPage;
                        break;
                    case 38:
                        vasExPage.DeviceID = module.devID;
                        vasExPage.AppID = 38;
                        DeviceFrame.Content = vasExPage;
                        break;
                    case 39:
                        rfmSettingPage.AppID = 39;
                        rfmSettingPage.DeviceID = module.devID;
                        DeviceFrame.Content = rfmSettingPage;
                        break;
                    case 40:
                        rpmSettingPage.AppID = 40;
                        rpmSettingPage.DeviceID = module.devID;
                        DeviceFrame.Content = rpmSettingPage;
                        break;
                    case 44:
                        AHConfigPage.DeviceID = module.devID;
                        AHConfigPage.AppID = 44;
                        DeviceFrame.Content = AHConfigPage;
                        break;
                    case 41:  //RVC100Dg3 
                        RVC100D.DeviceID = module.devID;
                        RVC100D.AppID = 41;
                        DeviceFrame.Content = RVC100D;
                        break;
                    case 45:  //AVS-100/BGM
                        _BGM_Page.AppID=45;
                        _BGM_Page.DeviceID=module.devID;
                        DeviceFrame.Content= _BGM_Page;
                        break;
                    case 46:   //DS08
                        DS08ConfigPage.AppID = 46;
                        DS08ConfigPage.DeviceID = module.devID;
                        DeviceFrame.Content = DS08ConfigPage;
                        break;
                    case 48:   //DS02
                        DS02ConfigPage.AppID = 48;
                        DS02ConfigPage.DeviceID = module.devID;
                        DeviceFrame.Content = DS02ConfigPage;
                        break;
                    case 49:   //AD40
                        AD40ConfigPage.AppID = 49;
                        AD40ConfigPage.DeviceID = module.devID;
                        DeviceFrame.Content = AD40ConfigPage;
                        break;
                    case 54:   //PXE
                        pxeConfigPage.AppID = 54;
                        pxeConfigPage.DeviceID = module.devID;
                        DeviceFrame.Content = pxeConfigPage;
                        break;
                }
            }
        }
        /// <summary>
        /// Looks up the entry matching clickAppID and clickDeviceID and stores its position in
        /// CDefine.modelSelindex. If none matches, the stored index is left as it was.
        /// </summary>
        public void switch_toSelectModuleindex(){
            // With an empty list, neither CDefine.modelSelindex nor CURAppID and CURDeviceID is
            // changed.
            if (DevListPanel.Children.Count > 0)
            {
                
                // clickAppID of 0 means nothing was requested. In that case the first entry
                // becomes the current device, but modelSelindex is not touched.
                if (clickAppID != 0)
                {
                    // A linear search that stops at the first match. With clickAppID 37,
                    // clickDeviceID 2 and entries (37,1),(37,2), modelSelindex becomes 1. If two
                    // entries have the same pair, the earlier one wins.
                    for (int i = 0; i < DevListPanel.Children.Count; i++)
                    {
                        NewDeviceModule dm = (NewDeviceModule)DevListPanel.Children[i];
                        // Prints one pair of lines for each entry compared, up to the match.
                        System.Diagnostics.Debug.WriteLine(clickAppID + " : " + dm.appID);
                        System.Diagnostics.Debug.WriteLine(clickDeviceID + " : " + dm.devID);
                        if (clickAppID == dm.appID && clickDeviceID == dm.devID)
                        {
                            CDefine.modelSelindex = i;
                            break;
                        }
                    }
                }
                else {
                    // Only the current IDs are set here. When this is called from Page_Loaded,
                    // refreshPage then overwrites them with the entry at selectedIndex.
                    NewDeviceModule dm = (NewDeviceModule)DevListPanel.Children[0];
                    CURAppID = dm.appID;
                    CURDeviceID = dm.devID;
                }
            }
        }
        /// <summary>
        /// Writes the name decoded from device data into the title of the selected entry, and
        /// records which device to refresh in m_appidRefresh and m_devidRefresh.
        /// </summary>
        public void refreshLeftModule_DeviceName()
        {
                // Name buffers differ per model, 32 or 16 bytes. Only some of them are trimmed, so
                // the untrimmed ones may keep trailing padding in the title.
                string DeviceNameVAS = UtilCover.bytesToString(CVASData.mCVASData.m_Vas3606Cover.m_DeviceName, 32).Trim();
                // All ten names are decoded on every call, even though only the one matching the
                // selected appID is written.
                string DeviceNameVASEx = UtilCover.bytesToString(CVASData.mCVASData.m_Vas3606Cover.m_DeviceName_EX, 32).Trim();
                string DeviceNameAH = UtilCover.bytesToString(CAHData.mCAHData.m_AH1504Cover.m_DeviceName_AH, 32).Trim();
                // The RPM name also serves as the fallback title. Any appID not matched below,
                // such as 39 or 40, gets it.
                string DeviceNameRPM = UtilCover.bytesToString(CVASData.mCVASData.m_RPMCover.m_DeviceName, 16);
                string DeviceNameRVC = UtilCover.bytesToString(CVASData.mCVASData.m_RVC100D.m_DeviceName, 16);
                string DeviceNameDS08 = UtilCover.bytesToString(CVASData.mCVASData.m_DSS808Cover.m_DeviceName, 16);
                string DeviceNameDS02 = UtilCover.bytesToString(CAHData.mCAHData.m_DSS202Cover.m_DeviceName, 32).Trim();
                // bytesToString is given the buffer and a length, 16 bytes here and for the other
                // untrimmed names.
                string DeviceNameBGM= UtilCover.bytesToString(CAVS100Data.mCAVS100Data.m_Avs_100BGM.m_DeviceName,16);
                string DeviceNameAD40 = UtilCover.bytesToString(CVASData.mCVASData.miO40DCover.m_DeviceName, 16);
                string DeviceNamePXE = UtilCover.bytesToString(CVASData.mCVASData.miOPXECover.m_DeviceName, 16);
           
            // Here, unlike elsewhere, an out-of-range selectedIndex is checked and the update is
            // skipped.
            if (selectedIndex >= 0 && selectedIndex < DevListPanel.Children.Count)
                {
                    // The name buffers are global device data, so the decoded name is simply
                    // written into whichever entry is selected.
                    NewDeviceModule dc = (NewDeviceModule)DevListPanel.Children[selectedIndex];
                    // Both refresh IDs are written on every call that passes the range check,
                    // before the title, naming the selected entry.
                    CVASData.mCVASData.m_appidRefresh = dc.appID;
                    CVASData.mCVASData.m_devidRefresh = dc.devID;
                    // The first matching appID picks the name. Some are compared with named
                    // constants, while 41 and 46 are compared as literals.
                    if (dc.appID == CommandID.CMD_CODE_APP_VAS3606_R_CONT) { dc.edTitle.Text = DeviceNameVAS; }
                    else if (dc.appID == CommandID.CMD_CODE_APP_VAS3606_R_EX) { dc.edTitle.Text = DeviceNameVASEx; }
                    else if (dc.appID == CAHData.APPID_AH1504) { dc.edTitle.Text = DeviceNameAH; }
                    else if (dc.appID == 41) { dc.edTitle.Text = DeviceNameRVC; }
                    else if (dc.appID == CommandID.CMD_CODE_APP_AVS_100BGM) { dc.edTitle.Text = DeviceNameBGM; }
                    else if (dc.appID == 46) { dc.edTitle.Text = DeviceNameDS08; }
                    else if (dc.appID == CAHData.APPID_DS02) { dc.edTitle.Text = DeviceNameDS02; }
                    else if (dc.appID == CommandID.CMD_CODE_APP_AD40) { dc.edTitle.Text = DeviceNameAD40; }
                    else if (dc.appID == CommandID.CMD_CODE_APP_PXE) { dc.edTitle.Text = DeviceNamePXE; }
                    else { dc.edTitle.Text = DeviceNameRPM; }
                }              
        }

        /// <summary>
        /// Routes a device status or data command to the settings page on screen. Commands for a
        /// device that is not currently displayed are dropped.
        /// </summary>
        public void refreshCurrentPage(int cmd)
        {
            // May be called from any thread with a command code. All of the routing below runs
            // later on the UI thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                  new ThreadStart(delegate
                                  {
                                      // A non-empty list still relies on selectedIndex being
                                      // within range for the indexer below.
                                      if (DevListPanel.Children.Count <= 0)
                                          return;
                                      NewDeviceModule pageDevice = (NewDeviceModule)DevListPanel.Children[selectedIndex];
                                      // IDs are printed as two lowercase hex digits and the
                                      // command as uppercase hex. For example, appID 37 prints as
                                      // "25".
                                      System.Diagnostics.Debug.WriteLine("dispatch refresh current page now.......generalpage ..here ..appid {0} ,devid {1}  command {2}",
                                          pageDevice.appID.ToString("x2"), pageDevice.devID.ToString("x2"),cmd.ToString("X2"));
                                      // Only the device that MainWindow currently shows is
                                      // refreshed. This prevents a late reply from another device
                                      // from overwriting the visible page.
                                      if (pageDevice.appID != MainWindow.CurrentPageAppID || pageDevice.devID != MainWindow.CurrentPageDevID)
                                          return;
                                      // The outer switch picks the model and the inner switch the
                                      // command. A command a model does not list changes no page,
                                      // but still reaches the reselect step at the end.
                                      switch (pageDevice.appID)
                                      {
                                          case 37:  //Vas3606 ID=37
                                              switch (cmd)
                                              {
                                                  // A status change redraws the zones and clears the
                                                  // busy display. The second argument to setProgress
                                                  // is true in every call in this method.
                                                  case (int)enumCommand.DATA_STATUS_CHANGE:
                                                      vasPage.refreshZonePage();
                                                      vasPage.setProgress(false, true);
                                                      break;
                                                  // Communication start turns the busy display on and
                                                  // changes nothing else.
                                                  case (int)enumCommand.DATA_COMM_START:
                                                      vasPage.setProgress(true, true);
                                                      break;
                                                  // Redraws the DSP window part of the VAS page only.
                                                  case (int)enumCommand.DATA_REFRESH_AUDIOPAGE://dsp win paeg
                                                      vasPage.refreshDSPWinpage();
                                                      break;
                                                  // Load and default finish the same way. The page is
                                                  // filled from data, the sender timers are stopped so
                                                  // they do not resend, and the device list is
                                                  // unlocked again.
                                                  case (int)enumCommand.DATA_ALL_LOAD:
                                                  case (int)enumCommand.DATA_ALL_DEFAULT:
                                                      // The page is filled from data before its timers
                                                      // stop and the list unlocks, so the user sees the
                                                      // loaded values when selection comes back.
                                                      vasPage.updateFromData();//update UI data
                                                      #region
                                                      vasPage.LoadfromD_senderTimer.Stop();
                                                      vasPage.Default_senderTimer.Stop();
                                                      vasPage.setProgress(false, true);
                                                      enableSelectionChange();
                                                      #endregion
                                                      break;
                                                  // A save-finished message stops only the save timer
                                                  // and leaves the list locked. Unlocking happens on
                                                  // DATA_ALL_LOAD or DATA_ALL_DEFAULT.
                                                  case (int)enumCommand.DATA_ALL_SAVE:
                                                      #region
                                                      vasPage.SavetoD_senderTimer.Stop();
                                                      // Save-finished calls setProgress with true as the
                                                      // first argument. For a save on appIDs 39 and 40,
                                                      // showsaveOk gives the same value.
                                                      vasPage.setProgress(true, true);
                                                      #endregion
                                                      break;
                                                  // Action-finished clears the busy display and
                                                  // redraws the message-timer grid. Action-start only
                                                  // turns the busy display on.
                                                  case (int)enumCommand.DATA_ACTION_FINSIHED:
                                                      vasPage.setProgress(false, true);
                                                      vasPage.refreshMSGTimerGrid();
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_Start:
                                                      vasPage.setProgress(true, true);
                                                      break;
                                              }
                                              break;
                                          // Handles the same commands as appID 37.
                                          // enableSelectionChange comes before setProgress here,
                                          // but since it only queues work, the list is re-enabled
                                          // after setProgress in both branches.
                                          case 38://Vas3606 EX mic   ID=38
                                              switch (cmd)
                                              {
                                                  case (int)enumCommand.DATA_REFRESH_AUDIOPAGE://dsp win paeg
                                                      vasExPage.refreshDSPWinpage();
                                                      break;
                                                  case (int)enumCommand.DATA_STATUS_CHANGE://sector type ui display
                                                      vasExPage.refreshZonePage();
                                                      vasExPage.setProgress(false, true);
                                                      break;
                                                  case (int)enumCommand.DATA_COMM_START:
                                                      vasExPage.setProgress(true, true);
                                                      break;
                                                  case (int)enumCommand.DATA_ALL_LOAD:
                                                  case (int)enumCommand.DATA_ALL_DEFAULT:
                                                      vasExPage.updateFromData();
                                                      #region
                                                      // Both the load and default timers are stopped
                                                      // whichever of the two finished, so neither keeps
                                                      // resending.
                                                      vasExPage.LoadfromD_senderTimer.Stop();
                                                      vasExPage.Default_senderTimer.Stop();
                                                      enableSelectionChange();
                                                      vasExPage.setProgress(false, true);
                                                      #endregion
                                                      break;
                                                  case (int)enumCommand.DATA_ALL_SAVE:
                                                      #region
                                                      vasExPage.SavetoD_senderTimer.Stop();
                                                      vasExPage.setProgress(true, true);
                                                      #endregion
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_FINSIHED:
                                                      vasExPage.setProgress(false, true);
                                                      vasExPage.refreshMSGTimerGrid();
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_Start:
                                                      vasExPage.setProgress(true, true);
                                                      break;
                                              }
                                              break;
                                          // For this model a save also ends with
                                          // enableSelectionChange. For 37 and 38, a save leaves
                                          // the list locked.
                                          case 39://VAS64RFM ID-39
                                              switch (cmd)
                                              {
                                                  // Only the three RFM completion commands are
                                                  // handled. Every other command for this appID just
                                                  // reaches the reselect step.
                                                  case (int)enumCommand.DATA_RFM_ALL_SAVE:
                                                  case (int)enumCommand.DATA_RFM_ALL_LOAD:
                                                  case (int)enumCommand.DATA_RFM_ALL_DEFAULT:
                                                      rfmSettingPage.SavetoD_senderTimer.Stop();
                                                      rfmSettingPage.LoadfromD_senderTimer.Stop();
                                                      rfmSettingPage.Default_senderTimer.Stop();
                                                      // Save, load and default share one handler for this
                                                      // model. The first argument of setProgress is true
                                                      // only for a save.
                                                      bool showsaveOk = cmd == (int)enumCommand.DATA_RFM_ALL_SAVE;
                                                      rfmSettingPage.updateAllZoneData();
                                                      rfmSettingPage.setProgress(showsaveOk, true);
                                                      // The "{x2}" text is printed literally. The command
                                                      // is appended in decimal.
                                                      System.Diagnostics.Debug.WriteLine("vas 64rfm  setting loaded over......{x2}" + cmd);
                                                      enableSelectionChange();
                                                      break;
                                              }
                                              break;
                                          // Handles the same three commands as appID 39, on the
                                          // separate rpmSettingPage instance.
                                          case 40://RPM64 ID-40
                                              switch (cmd)
                                              {
                                                  case (int)enumCommand.DATA_RFM_ALL_SAVE:
                                                  case (int)enumCommand.DATA_RFM_ALL_LOAD:
                                                  case (int)enumCommand.DATA_RFM_ALL_DEFAULT:
                                                      // Unlike appID 39, this model updates its zone data
                                                      // before the timers are stopped.
                                                      rpmSettingPage.updateAllZoneData();
                                                      rpmSettingPage.SavetoD_senderTimer.Stop();
                                                      rpmSettingPage.LoadfromD_senderTimer.Stop();
                                                      rpmSettingPage.Default_senderTimer.Stop();
                                                      bool showsaveOk = cmd == (int)enumCommand.DATA_RFM_ALL_SAVE;
                                                      rpmSettingPage.setProgress(showsaveOk, true);
                                                      System.Diagnostics.Debug.WriteLine("vas 64rpm  setting loaded over......{x2}" + cmd);
                                                      enableSelectionChange();
                                                      break;
                                              }
                                              break;
                                          // Status change and communication start are listed but
                                          // do nothing for appID 44. The same is true for 48, 46,
                                          // 54 and 49.
                                          case 44://RCP_112D ID-44
                                              switch (cmd)
                                              {
                                                  case (int)enumCommand.DATA_STATUS_CHANGE:
                                                      break;
                                                  case (int)enumCommand.DATA_COMM_START:
                                                      break;
                                                  case (int)enumCommand.DATA_ALL_LOAD:
                                                  case (int)enumCommand.DATA_ALL_DEFAULT:
                                                      // The IsEnabled checks only skip redundant Stop
                                                      // calls; stopping a timer that is already stopped
                                                      // has the same effect.
                                                      if (AHConfigPage.Default_senderTimer.IsEnabled)
                                                          AHConfigPage.Default_senderTimer.Stop();
                                                      if (AHConfigPage.LoadfromD_senderTimer.IsEnabled)
                                                          AHConfigPage.LoadfromD_senderTimer.Stop();
                                                      // setProgress runs before updateFromData here, the
                                                      // reverse of the order used for appID 37.
                                                      AHConfigPage.setProgress(false, true);
                                                      AHConfigPage.updateFromData();
                                                      enableSelectionChange();
                                                      break;
                                                  case (int)enumCommand.DATA_ALL_SAVE:
                                                      if (AHConfigPage.SavetoD_senderTimer.IsEnabled)
                                                          AHConfigPage.SavetoD_senderTimer.Stop();
                                                      AHConfigPage.setProgress(true, true);
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_FINSIHED:
                                                      AHConfigPage.setProgress(false, true);
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_Start:
                                                      AHConfigPage.setProgress(true, true);
                                                      break;
                                              }
                                              break;
                                          // DS02 follows the same steps as appID 44, on
                                          // DS02ConfigPage.
                                          case 48://DS02 ID-48
                                              switch (cmd)
                                              {
                                                  case (int)enumCommand.DATA_STATUS_CHANGE:
                                                      break;
                                                  case (int)enumCommand.DATA_COMM_START:
                                                      break;
                                                  case (int)enumCommand.DATA_ALL_LOAD:
                                                  case (int)enumCommand.DATA_ALL_DEFAULT:
                                                      if (DS02ConfigPage.Default_senderTimer.IsEnabled)
                                                          DS02ConfigPage.Default_senderTimer.Stop();
                                                      if (DS02ConfigPage.LoadfromD_senderTimer.IsEnabled)
                                                          DS02ConfigPage.LoadfromD_senderTimer.Stop();
                                                      // The busy display is cleared before the page is
                                                      // filled from data, and the list is unlocked last.
                                                      DS02ConfigPage.setProgress(false, true);
                                                      DS02ConfigPage.updateFromData();
                                                      enableSelectionChange();
                                                      break;
                                                  case (int)enumCommand.DATA_ALL_SAVE:
                                                      if (DS02ConfigPage.SavetoD_senderTimer.IsEnabled)
                                                          DS02ConfigPage.SavetoD_senderTimer.Stop();
                                                      DS02ConfigPage.setProgress(true, true);
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_FINSIHED:
                                                      DS02ConfigPage.setProgress(false, true);
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_Start:
                                                      DS02ConfigPage.setProgress(true, true);
                                                      break;
                                              }
                                              break;
                                          // DS08 follows the same steps as appIDs 44 and 48, on
                                          // DS08ConfigPage.
                                          case 46://DS08 ID-46
                                              switch (cmd)
                                              {
                                                  case (int)enumCommand.DATA_STATUS_CHANGE:
                                                      
                                                      break;
                                                  case (int)enumCommand.DATA_COMM_START:                                                   
                                                      break;
                                                  case (int)enumCommand.DATA_ALL_LOAD:
                                                  case (int)enumCommand.DATA_ALL_DEFAULT:
                                                      if (DS08ConfigPage.Default_senderTimer.IsEnabled)
                                                          DS08ConfigPage.Default_senderTimer.Stop();
                                                      if (DS08ConfigPage.LoadfromD_senderTimer.IsEnabled)
                                                          DS08ConfigPage.LoadfromD_senderTimer.Stop();
                                                      DS08ConfigPage.setProgress(false, true);
                                                      DS08ConfigPage.updateFromData();
                                                      enableSelectionChange();
                                                      break;
                                                  case (int)enumCommand.DATA_ALL_SAVE:
                                                      if (DS08ConfigPage.SavetoD_senderTimer.IsEnabled)
                                                          DS08ConfigPage.SavetoD_senderTimer.Stop();
                                                      DS08ConfigPage.setProgress(true, true);
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_FINSIHED:                                                      
                                                      DS08ConfigPage.setProgress(false, true);
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_Start:
                                                      DS08ConfigPage.setProgress(true, true);
                                                      break;
                                              }
                                              break;    
                                          // The BGM page handles more commands than the others:
                                          // item-list, record-status, audio-file and delete
                                          // replies, each ending its own request timer.
                                          case 45://ID-45  
                                              switch (cmd)
                                              {
                                                  // A status change redraws the zones and clears the
                                                  // busy display, as for appIDs 37 and 38.
                                                  case (int)enumCommand.DATA_STATUS_CHANGE:
                                                      _BGM_Page.refreshZonePage();
                                                      _BGM_Page.setProgress(false, true);
                                                      break;
                                                  case (int)enumCommand.DATA_COMM_START:
                                                      _BGM_Page.setProgress(true, true);
                                                      break;
                                                  // The audio-page refresh is accepted but does
                                                  // nothing for this model.
                                                  case (int)enumCommand.DATA_REFRESH_AUDIOPAGE:
                                                      break;
                                                  case (int)enumCommand.DATA_ALL_LOAD:
                                                  case (int)enumCommand.DATA_ALL_DEFAULT:
                                                      // The BGM page uses its own timer names. Recall and
                                                      // Default are the load and default timers whose
                                                      // finish messages arrive here.
                                                      if (_BGM_Page.Configure_Recall.IsEnabled)
                                                          _BGM_Page.Configure_Recall.Stop();
                                                      if (_BGM_Page.Configure_Default.IsEnabled)
                                                          _BGM_Page.Configure_Default.Stop();
                                                      // This page fills itself through LoadFromData, not
                                                      // updateFromData.
                                                      _BGM_Page.LoadFromData();
                                                      _BGM_Page.setProgress(false, true);
                                                      enableSelectionChange();
                                                      break;
                                                  case (int)enumCommand.DATA_ALL_SAVE:
                                                      if (_BGM_Page.Configure_Save.IsEnabled)
                                                          _BGM_Page.Configure_Save.Stop();
                                                      _BGM_Page.setProgress(true, true);
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_FINSIHED:
                                                      // Action-finished also stops Timer_Recall before
                                                      // clearing the busy display and redrawing the
                                                      // message-timer grid.
                                                      if (_BGM_Page.Timer_Recall.IsEnabled)
                                                          _BGM_Page.Timer_Recall.Stop();
                                                      _BGM_Page.setProgress(false, true);
                                                      _BGM_Page.refreshMSGTimerGrid();
                                                      break;
                                                  // Item-list finished stops BGMList_Recall and
                                                  // redraws the same message-timer grid.
                                                  case (int)enumCommand.DATA_ITEMLIST_FINSIHED:
                                                      if (_BGM_Page.BGMList_Recall.IsEnabled)
                                                          _BGM_Page.BGMList_Recall.Stop();
                                                      _BGM_Page.setProgress(false, true);
                                                      _BGM_Page.refreshMSGTimerGrid();
                                                      break;
                                                  // Action-start both turns the busy display on and
                                                  // redraws the message-timer grid.
                                                  case (int)enumCommand.DATA_ACTION_Start:
                                                      _BGM_Page.setProgress(true, true);
                                                      _BGM_Page.refreshMSGTimerGrid();
                                                      break;
                                                  // Record-status, audio-file and delete replies all
                                                  // end the RFL request and redraw its grid.
                                                  case (int)enumCommand.DATA_RECORDSTATUS_FINSIHED:
                                                  case (int)enumCommand.DATA_AUDIOFILE_FINSIHED:
                                                  case (int)enumCommand.DATA_DELETE_FINSIHED:
                                                      if (_BGM_Page.RFL_Recall.IsEnabled)
                                                          _BGM_Page.RFL_Recall.Stop();
                                                      _BGM_Page.refreshRFLGrid();
                                                      _BGM_Page.setProgress(false, true);  
                                                      break;
                                                  case (int)enumCommand.DATA_REFRESH_ReCHCURVE:
                                                      // Unlike the other timers here, RFL_SD is stopped
                                                      // without an IsEnabled check.
                                                      _BGM_Page.RFL_SD.Stop();
                                                      break;
                                              }
                                              break;
                                          // PXE adds a DSP window refresh and a meter refresh to
                                          // the load, default and save handling the other models
                                          // share.
                                          case 54://PXE-P40 ID-54
                                              switch (cmd)
                                              {
                                                  case (int)enumCommand.DATA_STATUS_CHANGE:
                                                      break;
                                                  case (int)enumCommand.DATA_COMM_START:
                                                      break;
                                                  case (int)enumCommand.DATA_REFRESH_AUDIOPAGE://dsp win paeg
                                                      pxeConfigPage.refreshDSPWinpage();
                                                      break;
                                                  // Load or default stops both timers, clears the busy
                                                  // display, fills the page from data and unlocks the
                                                  // list.
                                                  case (int)enumCommand.DATA_ALL_LOAD:
                                                  case (int)enumCommand.DATA_ALL_DEFAULT:
                                                      if (pxeConfigPage.Default_senderTimer.IsEnabled)
                                                          pxeConfigPage.Default_senderTimer.Stop();
                                                      if (pxeConfigPage.LoadfromD_senderTimer.IsEnabled)
                                                          pxeConfigPage.LoadfromD_senderTimer.Stop();
                                                      pxeConfigPage.setProgress(false, true);
                                                      pxeConfigPage.updateFromData();//update UI data
                                                      enableSelectionChange();
                                                      break;
                                                  case (int)enumCommand.DATA_ALL_SAVE:
                                                      if (pxeConfigPage.SavetoD_senderTimer.IsEnabled)
                                                          pxeConfigPage.SavetoD_senderTimer.Stop();
                                                      pxeConfigPage.setProgress(true, true);
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_FINSIHED:
                                                      pxeConfigPage.setProgress(false, true);
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_Start:
                                                      pxeConfigPage.setProgress(true, true);
                                                      break;
                                                  // A meter refresh redraws only the meters. No timer,
                                                  // progress display or list lock changes.
                                                  case (int)enumCommand.DATA_CURRENT_METER_DATA_REFRESH://dsp Meter pak
                                                      pxeConfigPage.refreshDSPMeter();
                                                      break;
                                              }
                                              break;
                                          // AD40 is handled exactly like PXE, including the meter
                                          // refresh, on AD40ConfigPage.
                                          case 49://AD40 ID-49
                                              switch (cmd)
                                              {
                                                  case (int)enumCommand.DATA_STATUS_CHANGE:
                                                      break;
                                                  case (int)enumCommand.DATA_COMM_START:
                                                      break;
                                                  case (int)enumCommand.DATA_REFRESH_AUDIOPAGE://dsp win paeg
                                                      AD40ConfigPage.refreshDSPWinpage();
                                                      break;
                                                  case (int)enumCommand.DATA_ALL_LOAD:
                                                  case (int)enumCommand.DATA_ALL_DEFAULT:
                                                      if (AD40ConfigPage.Default_senderTimer.IsEnabled)
                                                          AD40ConfigPage.Default_senderTimer.Stop();
                                                      if (AD40ConfigPage.LoadfromD_senderTimer.IsEnabled)
                                                          AD40ConfigPage.LoadfromD_senderTimer.Stop();
                                                      AD40ConfigPage.setProgress(false, true);
                                                      AD40ConfigPage.updateFromData();//update UI data
                                                      enableSelectionChange();
                                                      break;
                                                  case (int)enumCommand.DATA_ALL_SAVE:
                                                      if (AD40ConfigPage.SavetoD_senderTimer.IsEnabled)
                                                          AD40ConfigPage.SavetoD_senderTimer.Stop();
                                                      AD40ConfigPage.setProgress(true, true);
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_FINSIHED:
                                                      AD40ConfigPage.setProgress(false, true);
                                                      break;
                                                  case (int)enumCommand.DATA_ACTION_Start:
                                                      AD40ConfigPage.setProgress(true, true);
                                                      break;
                                                  // Redraws only the AD40 meters, like the PXE meter
                                                  // case.
                                                  case (int)enumCommand.DATA_CURRENT_METER_DATA_REFRESH://dsp Meter pak
                                                      AD40ConfigPage.refreshDSPMeter();
                                                      break;
                                              }
                                              break;
                                          case 41:  //RVC100D G3 ID-41
                                          // This model reacts only to its mode and kind status
                                          // changes. Every other command still reaches the
                                          // reselect step below.
                                          switch (cmd)
                                          {                                              
                                                case (int)enumCommand.DATA_STATUS_CHANGEmode:  
                                                case (int)enumCommand.DATA_STATUS_CHANGEkind:    
                                                    // The page redraws itself from current data. No
                                                    // timers are stopped and the list is not unlocked
                                                    // here.
                                                    RVC100D.RefreshPage();
                                                    break;
                                          }
                                          break;                                    
                                      }
                                      // Every routed command ends by re-marking the displayed
                                      // entry as selected. This undoes any deselection made by the
                                      // queued click handler.
                                      foreach (NewDeviceModule dm2 in DevListPanel.Children)
                                      {
                                          dm2.isSelected = false;
                                      }
                                      pageDevice.isSelected = true;
                                  }));
        }
        /// <summary>
        /// Currently only refreshes the selected entry's title; the list itself is not rebuilt.
        /// </summary>
        public void refreshDevList()
        {
            // Only the selected entry's title and the refresh IDs change. Entries and selection
            // stay as they are.
            refreshLeftModule_DeviceName();
        }
    }
}
