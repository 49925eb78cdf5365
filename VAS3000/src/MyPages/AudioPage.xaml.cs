/*
 * Shows Dante audio routing between device channels as a grid, and sends the user's routing
 * changes to the devices. Opening the page or pressing refresh clears all device state and asks
 * CVASData for a recall. Once enough device reports arrive, refreshPage sorts the devices by
 * DeviceID and rebuilds the grid from a square connection matrix made by getDeviceByte. Each
 * change the user makes in the grid is sent at once and also kept as one pending action that a
 * one-second timer resends until setSingleStatus gets a matching report and removes it. Load and
 * save move a fixed 45×45 byte table between the grid and a .DANTE binary file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;
using DanteLib;
using Lib.Controls;
using Microsoft.Win32;
using VAS3000.Adapter;
using VAS3000.common;
using VersionLib;
using Application = System.Windows.Application;
using Timer = System.Threading.Timer;
using static VAS3000.Adapter.CVASData;

namespace VAS3000.MyPages
{
    /// <summary>
    /// AudioPage.xaml 的互動邏輯
    /// </summary>
    public partial class AudioPage : Page 
    {
       
        /// <summary>
        /// refreshPage does nothing until DanteDeviceList holds at least this many entries.
        /// </summary>
        public static int DanteDeviceCount = 0;
        /// <summary>
        /// Bound as the grid's ItemsSource in the constructor, so clearing and refilling it changes
        /// the grid's device rows directly.
        /// </summary>
        ObservableCollection<DanteDeviceInfo> _nDeviceCollection = new ObservableCollection<DanteDeviceInfo>();
        /// <summary>
        /// After refreshPage this is the same List object as mCVASData.m_DanteDeviceInfos, so
        /// sorting it in place also reorders that list.
        /// </summary>
        List<DanteDeviceInfo> devices=new List<DanteDeviceInfo>();
        /// <summary>
        /// Its event triggers refreshPage; Page_Loaded and refreshBtn_Click start it, and the
        /// handler stops it again on the first event.
        /// </summary>
        CUDPWatcher ledWatcher = new CUDPWatcher(20);
        /// <summary>
        /// Resends the first pending routing action once a second while it runs; the constructor
        /// sets the interval and leaves it stopped.
        /// </summary>
        DispatcherTimer NetworkRoutingTimer = new DispatcherTimer();
        /// <summary>
        /// Working buffer of DanteDataLength rows for load and reset, allocated in the constructor.
        /// </summary>
        private byte[][] tempData = null;
        /// <summary>
        /// Pending-send keys are the column then the row, each left-padded to Len_Key digits:
        /// column 7, row 4 gives "0000700004".
        /// </summary>
        const char KeyPadChar = '0';
    
        SaveFileDialog saveDialog = new SaveFileDialog();
        OpenFileDialog openDialog = new OpenFileDialog();
        /// <summary>
        /// Size of the square table in a .DANTE file: 45 rows of 45 bytes, 2025 bytes in all.
        /// </summary>
        int DanteDataLength = 45;
        /// <summary>
        /// Makes SendRecall send only once until one of the page's handlers sets it back to false.
        /// </summary>
        bool isAutoRecall = false;
        public int Len_Key = 5;
        /// <summary>
        /// Wires the messenger, watcher, grid and timer handlers, but leaves the watcher and the
        /// timer stopped until Page_Loaded runs.
        /// </summary>
        public AudioPage()
        {
            InitializeComponent();
            ViewModelMessenger.Messenger.Register(ViewModelMessenger.RefreshDante, refreshDante);
            ledWatcher.onUDPWahterEventChange += LedWatcher_onUDPWahterEventChange;
            ledWatcher.stopWatcher();
            tempData = new byte[DanteDataLength][];
            for (int i = 0; i < tempData.Length; i++)
            {
                tempData[i] = new byte[DanteDataLength];
            }
            if(_nDeviceCollection==null)
                this._nDeviceCollection = new ObservableCollection<DanteLib.DanteDeviceInfo>();
            if(deviceViewGrid ==null)
                Debug.WriteLine("deviceViewGrid  is null");
            else
                Debug.WriteLine("deviceViewGrid  is not null");
            
            this.deviceViewGrid.ItemsSource = _nDeviceCollection;
            Debug.WriteLine("deviceViewGrid is loaded {0}", this.deviceViewGrid.IsLoaded);

            foreach (var s in devices)
            {

                _nDeviceCollection.Add(s);
            }
            deviceViewGrid.OnDataChangeEvent += DataChanged;
            if (NetworkRoutingTimer == null)
                NetworkRoutingTimer = new DispatcherTimer();

            NetworkRoutingTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            NetworkRoutingTimer.Tick += NetworkRouting_Tick;
            NetworkRoutingTimer.Stop();
    }

        /// <summary>
        /// Acts only while MainWindow.pagetag is 4, and queues refreshPage on the page's dispatcher
        /// so it runs on the UI thread whichever thread sends the message.
        /// </summary>
        public void refreshDante()
        {
            if (MainWindow.pagetag == 4)
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                refreshPage();
            }));
        }
    private void RecallTimer_Tick(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Stops watching before refreshing, so later watcher events do not start another refresh
        /// until the watcher is run again.
        /// </summary>
        private void LedWatcher_onUDPWahterEventChange(int appid, int devid)
        {
                ledWatcher.stopWatcher();
            refreshPage();
        }

        /// <summary>
        /// Returns the row index it is given, unchanged.
        /// </summary>
        public int getBigRowindex_subRowindex(int rowindex)
        {

            return rowindex;
        }
        
        /// <summary>
        /// Reads a VersionInformation from the chosen file, asks the user to confirm with OK, then
        /// pushes its bytes to the grid as 45 rows.
        /// </summary>
        public void loadBtn_Click(object sender, RoutedEventArgs e)
        {
            openDialog.InitialDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
            String filter = "DanteData File|*.DANTE";

            openDialog.Filter = filter;
            openDialog.CheckFileExists = true;
            bool? ret=openDialog.ShowDialog();
            if (ret == true)
            {
                String filename = openDialog.FileName;
                VersionInformation vi =Serializer.ReadFromBinary(filename);
                // A file that cannot be read as a VersionInformation leaves the grid as it is.
                if (vi == null)
                    return;
                if (System.Windows.MessageBox.Show(WPFLocalization.LocalizationManager.ResourceManager.GetString("MSGDanteData"), "Warning",MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                    return;

                byte[] routingData = vi.ByteArrayData;
      
                // Row j is copied from offset j*45, so row 2 takes bytes 90 to 134; ByteArrayData
                // needs at least 2025 bytes, or Array.Copy throws.
                for (int j = 0; j < tempData[0].Length; j++)
                {
                    Array.Copy(routingData, j * DanteDataLength, tempData[j], 0, DanteDataLength);
                }
                // The grid is a WPF control, so the loaded layout is applied on the page's dispatcher.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    deviceViewGrid.updateDanteWithData(tempData);
                }));
            }
        }

        /// <summary>
        /// Writes the routing the grid currently shows to a .DANTE file; if the grid has no
        /// DataArray, no dialog opens.
        /// </summary>
        public void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            byte[][] shown = deviceViewGrid.DataArray;
            if (shown == null)
                return;
            saveDialog.InitialDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
            saveDialog.Filter = "DanteData File|*.DANTE";
            saveDialog.OverwritePrompt = true;
            bool? ret =saveDialog.ShowDialog();
          
            if (ret == true)
            {
                String filename = saveDialog.FileName;
                String justFileName = System.IO.Path.GetFileNameWithoutExtension(filename);
          
                // Flattens the routing the grid shows row by row into the 45×45 table of 2025
                // bytes, in the same layout that loadBtn_Click reads back.
                byte[] routingData = new byte[DanteDataLength* DanteDataLength];
                // Rows past 45 and bytes past 45 in a row are dropped, and short rows leave zeros:
                // a 10×10 grid fills only the first 10 bytes of each of the first 10 rows.
                for (int i = 0; i < shown.Length && i < DanteDataLength; i++)
                {
                    Array.Copy(shown[i], 0, routingData, i * DanteDataLength, Math.Min(shown[i].Length, DanteDataLength));
                }
                VersionInformation vi = new VersionInformation();
                vi.ByteArrayData = routingData;

                // Tells the user whether SaveToBinary succeeded, using localized success or
                // failure text.
                System.Windows.MessageBox.Show(Serializer.SaveToBinary(vi, filename) ? WPFLocalization.LocalizationManager.ResourceManager.GetString("SaveSuccess") : WPFLocalization.LocalizationManager.ResourceManager.GetString("SaveFail"));
            }

        }

        /// <summary>
        /// Zeroes the load buffer, then clears the grid's selection on a new thread.
        /// </summary>
        private void resetBtn_Click(object sender, RoutedEventArgs e)
        {

            for (int j = 0; j < tempData.Length; j++)
            {
                Array.Clear(tempData[j], 0, tempData[j].Length);
                
            }

            new Thread(() =>
            {
                deviceViewGrid.clearSelected();
            }).Start();
        }
        /// <summary>
        /// Acts only on changes made through the grid control, not on updates the page applies from
        /// device reports.
        /// </summary>
        private void DataChanged(int roindex, int colindex, bool status, bool isControlStatus)
        {
            if (isControlStatus)
            {
                Debug.WriteLine("constrolstatus is {0}", isControlStatus);
                Action action;
                // The send is run once here and also kept as the pending action that the timer
                // repeats.
                action = new Action(() => CVASData.mCVASData.sendNetworkRouting(roindex, colindex, status));
                action.Invoke();
                String key = colindex.ToString().PadLeft(Len_Key, KeyPadChar) + roindex.ToString().PadLeft(Len_Key, KeyPadChar);
                Debug.WriteLine("send dante first with key is {0}", key);

                // Clearing first keeps only the latest change pending, and also keeps Add from
                // throwing when the same cell is changed twice in a row.
                sendNetworkRoutingList.Clear();
                sendNetworkRoutingList.Add(key, action);
                // The action is sent again every second until setSingleStatus removes its key, or
                // refreshPage or Page_unLoaded clears the list.
                NetworkRoutingTimer.Start();
            }
        }

        /// <summary>
        /// Applies one reported subscription of a receive channel: with no device name or not
        /// connected it clears that grid column, otherwise it marks the matching transmit channel
        /// as connected.
        /// </summary>
        public void setSingleStatus(int devID, string devName,string channelName,int inputRowindex, bool isConnected)
        { 
            int outputRowIndex = -1;
            int returnRowindex = inputRowindex;
            // clearIndex adds channels plus one for each device before the reporting one: earlier
            // devices with 2 and 4 channels give 3 + 5 = 8, so input row 1 gives column 10.
            if (String.IsNullOrEmpty(devName) || !isConnected)
            {
                int notUseIndex = 0;
                foreach (DanteDeviceInfo d in devices)
                {
                   
                    if (d.DeviceID == devID)
                    {
                        int clearIndex = returnRowindex + notUseIndex + 1;
                        deviceViewGrid.clearColumn(clearIndex);
                        for (int i=0;i< deviceViewGrid.DataArray.Length; i++)
                        {
                            // Works out a column number for row i from GetDeviceCountByData(i)
                            // plus one, and drops any pending send keyed by that column and
                            // clearIndex.
                            int candidateColindex = i + CVASData.mCVASData.GetDeviceCountByData(i)  + 1;
                            String key =  candidateColindex.ToString().PadLeft(Len_Key, KeyPadChar) + clearIndex.ToString().PadLeft(Len_Key, KeyPadChar);
                            Debug.WriteLine("receive first with key is {0}", key);
                            lock (sendNetworkRoutingList)
                            {
                                Action g;
                                if (sendNetworkRoutingList.TryGetValue(key, out g))
                                {
                                    sendNetworkRoutingList.Remove(key);
                                }
                            }
                        }
                        // Stopping here means notUseIndex counts only the devices listed before
                        // the reporting one.
                        break;
                    }
                       
                    notUseIndex += CDefine.GetDeviceChannel(d.APPID) + 1;
                }
            }
            else
            {
                // Finds the transmit device named devName and its output named channelName, and
                // turns that output into both a grid row and a key column.
                int outputTotleIndex=0;
              
                int notUseIndex = 0;
                int realIndex = 0;
                int colindex = 0;
                int rowIndex = 0;
                foreach (DanteDeviceInfo d in devices)
                {
                    if (d.DeviceID == devID)
                    {
                        Debug.WriteLine(d.deviceName.Trim()+ "---------:---------" + devName.Trim());
                        // A receive device reported as subscribed to its own name is ignored.
                        if (d.deviceName.Trim() == devName.Trim())
                        {
                            Debug.WriteLine(d.deviceName.Trim() + "————————————————————————————————————————————————:————————————————————————————————————————————" + devName.Trim());
                            return;
                        }
                        int channelIndex = 0;
                        foreach (DanteDeviceInfo d2 in devices)
                        {
                            
                            for (int i2 = 0; i2 < d2.OutputArray.Length; i2++)
                            {
                                if (d2.OutputArray[i2].deviceName.Trim() == channelName.Trim() && d2.deviceName.Trim() == devName.Trim())
                                {
                                    
                                    // colindex adds one slot per earlier device and realIndex does
                                    // not: with the transmit device third in the list, earlier
                                    // outputs 2 + 4 = 6 and channel 1, colindex is 1 + 2 + 6 + 1 =
                                    // 10 and realIndex is 7.
                                    colindex = i2 + channelIndex + outputTotleIndex + 1;

                                    realIndex = i2 + outputTotleIndex;
                                    outputRowIndex = realIndex;
                                    break;
                                }
                            }
                            channelIndex++;
                            outputTotleIndex += CDefine.GetDeviceChannel(d2.APPID);
                            
                        }
                        
                    }
                    
                }
            
                notUseIndex = 0;
                int deviceNumber = 0;
                // Locates the receive device's rows: as the second device after one with 4
                // channels and with input 1, rowIndex is 1 + 4 + 2 = 7 and returnRowindex is 5.
                foreach (DanteDeviceInfo d in devices)
                {
                    deviceNumber += 1;
                    if (d.DeviceID == devID)
                    {
                        
                        // rowIndex adds one slot per device up to and including this one (deviceNumber is
                        // 1-based), while returnRowindex leaves out these slots for the grid
                        // update.
                        rowIndex = inputRowindex + notUseIndex + deviceNumber;
                        returnRowindex = inputRowindex + notUseIndex;
                        break;
                    }
                    notUseIndex += CDefine.GetDeviceChannel(d.APPID);
                }
                // Built in the same column-then-row format as DataChanged, so a report that
                // confirms a pending change removes it and the timer stops resending it.
                String key = colindex.ToString().PadLeft(Len_Key, KeyPadChar) + rowIndex.ToString().PadLeft(Len_Key, KeyPadChar);

                Debug.WriteLine("receive second with key is {0}", key);
                lock (sendNetworkRoutingList)
                {
                    Action g;
                    if (sendNetworkRoutingList.TryGetValue(key, out g))
                    {
                        sendNetworkRoutingList.Remove(key);
                    }
                }
                // If no transmit output matched, the grid is left unchanged, though any matching
                // pending send has already been removed.
                if (outputRowIndex == -1)
                    return;
                deviceViewGrid.update(outputRowIndex, returnRowindex, isConnected);
            }
        }
        bool firstLoaded = true;

        public void enableFirstLoaded()
        {
            firstLoaded = true;
        }
        /// <summary>
        /// Empties every device collection, the grid and the pending sends before asking for a
        /// recall, so the reports that come back fill empty collections.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {

            isAutoRecall = false;
            ledWatcher.runWahter();
            DanteDeviceList.Clear();
            devices.Clear();
            mCVASData.m_DanteDeviceInfos.Clear();
            deviceViewGrid.removeAll();
            _nDeviceCollection.Clear();
            sendNetworkRoutingList.Clear();
          
            roteSpin.IsIndeterminate = true;
            mCVASData.sendDanteRecall();
            // isAutoRecall was just set to false, so SendRecall clears m_DanteDeviceInfos again
            // and sends a second recall.
            SendRecall();
           firstLoaded = false;
            // Starts the resend timer; refreshPage stops it again when the device data is
            // complete.
            NetworkRoutingTimer.Start();
        }

    

        /// <summary>
        /// Passed to getInfoFromNdevices once it holds at least DanteDeviceCount entries.
        /// </summary>
        public Dictionary<String,DanteDeviceInfo> DanteDeviceList = new Dictionary<String, DanteDeviceInfo>();
        /// <summary>
        /// Pending routing sends by padded column-and-row key, locked by the timer tick and
        /// setSingleStatus; equal-length digit keys sort by column, then row.
        /// </summary>
        public SortedDictionary<string, System.Action> sendNetworkRoutingList = new SortedDictionary<string, System.Action>();
      
        /// <summary>
        /// Runs the pending action with the smallest key and leaves it in the list, so it repeats
        /// each tick until something removes it.
        /// </summary>
        private void NetworkRouting_Tick(object sender, EventArgs e)
        {
            lock (sendNetworkRoutingList)
            {
                if (sendNetworkRoutingList.Count > 0)
                {
                    sendNetworkRoutingList.First().Value();
                }
                
            }
           
        }
        /// <summary>
        /// Rebuilds the page from the collected device data: grid and collection are cleared first,
        /// then sortDeviceByDeviceId fills them again in DeviceID order.
        /// </summary>
        public void refreshPage()
        {
            
            if (DanteDeviceList.Count < DanteDeviceCount)
            {
                return;
            }

         
            mCVASData.getInfoFromNdevices(DanteDeviceList);
            deviceViewGrid.removeAll();
            _nDeviceCollection.Clear();
            roteSpin.Visibility = Visibility.Hidden;
            roteSpin.IsIndeterminate = false;
            devices = mCVASData.m_DanteDeviceInfos;
            sortDeviceByDeviceId();
            // Anything still pending is dropped with the timer stopped, since the grid now shows
            // the state the devices reported.
            NetworkRoutingTimer.Stop();
            sendNetworkRoutingList.Clear();
            isAutoRecall = false;
            deviceViewGrid.expandAll();
        }

        /// <summary>
        /// Insertion sort by ascending DeviceID that keeps the list order of equal IDs, then fills
        /// the bound collection and the grid matrix.
        /// </summary>
        private void sortDeviceByDeviceId()
        {
            for (int i = 1; i < devices.Count; i++)
            {
                for (int j = i; j > 0 && less(devices[j], devices[j - 1]); j--)
                    swap(devices, j, j - 1);
            }

      
            foreach (DanteDeviceInfo device in devices)
            {
                if (device == null)
                    continue;
                _nDeviceCollection.Add(device);
            }
            deviceViewGrid.updateDanteWithData(getDeviceByte(devices));
        }

        public static void printDoubleArray(byte[][] doubleBytes)
        {
            for (int i = 0; i < doubleBytes.Length; i++)
            {
                for (int j = 0; j < doubleBytes[i].Length; j++)
                {
                    Debug.Write(doubleBytes[i][j]);
                }
                Debug.WriteLine("");
            }
        }

        /// <summary>
        /// Strict less-than, so devices with the same DeviceID are never swapped.
        /// </summary>
        private bool less(DanteDeviceInfo info1, DanteDeviceInfo info2)
        {
            return info1.DeviceID < info2.DeviceID;
        }

        private void swap(List<DanteDeviceInfo> infos, int i, int j)
        {
            DanteDeviceInfo temp = infos[i];
            infos[i] = infos[j];
            infos[j] = temp;
        }

        /// <summary>
        /// Builds a square matrix whose side is the sum of InterfaceCount: rows are transmit
        /// channels grouped by device and columns are receive channels, with 1 marking a
        /// subscription.
        /// </summary>
        private byte[][] getDeviceByte(List<DanteDeviceInfo> deviceInfos)
        {
            int cIndex = 0;
            
            foreach (DanteDeviceInfo dev in deviceInfos)
            { 
                cIndex += dev.InterfaceCount;
               
            }
                byte[][] result = new byte[cIndex][];
            for (int i = 0; i < cIndex; i++)
            {    
                result[i] = new byte[cIndex];
            }

            int rowIndex = 0;
            int colIndex = 0;
            // rowIndex is the receive device's position in the list, and getTxIndex reads devices
            // at that position, so deviceInfos must be in the same order as devices.
            foreach (DanteDeviceInfo dev in deviceInfos)//rx
            {
               
                int txOffset = 0;
                foreach (DanteDeviceInfo dev2 in deviceInfos)//tx
                {
                  
                    // A device's own outputs are skipped, but txOffset still moves past its block
                    // so later devices land in their own rows.
                    if (dev == dev2)
                    {
                        txOffset += dev2.InterfaceCount;

                        continue;
                    }


          
                    for (int i = 0; i < dev.InputArray.Length; i++)
                    {
                        // input
                        for (int j = 0; j < dev2.OutputArray.Length; j++)
                        {
                            // For devices A with 2 channels and B with 3, A's input 0 paired to
                            // B's output 1 gives index 1 and txOffset 2, so result[3][0] is set.
                            int index = getTxIndex(rowIndex, i, dev2.deviceName, dev2.OutputArray[j].deviceName);
                            if (index >= 0)
                            {
                                // index is the tx channel's position within dev2, so txOffset moves
                                // it to dev2's block of rows. An index beyond dev2.InterfaceCount
                                // would spill into the next device's rows.
                                result[index + txOffset][i + colIndex] = 1;
                            }
                        }
                    }
                 
                    txOffset += dev2.InterfaceCount;

                }
               
                // Moves the column base past this receive device's channels before the next one.
                colIndex += dev.InterfaceCount;
                rowIndex++;
            }
            // Prints the matrix one row per line to the debug output.
            printDoubleArray(result);
          
            return result;
        }

        /// <summary>
        /// Returns where TxName sits in the transmit device's OutputArray when receive channel
        /// RxIndex of device RxDevIndex is paired with that device and channel, otherwise -1.
        /// </summary>
        private int getTxIndex(int RxDevIndex,int RxIndex, String TxDeviceName, String TxName)
        {
           Debug.WriteLine("{0} : {1}", devices[RxDevIndex].PairedRemoteDeviceName[RxIndex].Trim(), TxDeviceName.Trim());
           Debug.WriteLine(TxName.Trim());
            Debug.WriteLine(devices[RxDevIndex].PairedRemoteTxNames[RxIndex].Trim());

            if (devices[RxDevIndex].PairedRemoteDeviceName[RxIndex].Trim().Equals(TxDeviceName.Trim())
                && devices[RxDevIndex].PairedRemoteTxNames[RxIndex].Trim().Equals(TxName.Trim()))
            {
                // Only the first device with a matching name is searched; if it has no output
                // named TxName the result is -1.
                foreach (DanteDeviceInfo dev in devices)
                { 
                    if (dev.deviceName.Trim() == TxDeviceName.Trim())
                    {
                        int i = 0;
                        foreach (var deviceChannel in dev.OutputArray)
                        {
                            
                            if (deviceChannel.deviceName.Trim() == TxName.Trim())
                            {
                                return i;
                            }
                            i++;
                        }
                        break;
                    }
                    
                }
            }
                
            return -1;
        }

      

        /// <summary>
        /// Repeats the reset and recall of Page_Loaded and shows the spinner, but does not start
        /// the resend timer.
        /// </summary>
        public void refreshBtn_Click(object sender, RoutedEventArgs e)
        {
            isAutoRecall = false;
            roteSpin.Visibility = Visibility.Visible;
            ledWatcher.runWahter();
            DanteDeviceList.Clear();
            devices.Clear();
            mCVASData.m_DanteDeviceInfos.Clear();
            deviceViewGrid.removeAll();
            _nDeviceCollection.Clear();
            sendNetworkRoutingList.Clear();
            roteSpin.IsIndeterminate = true;
            mCVASData.sendDanteRecall();
            firstLoaded = false;
            SendRecall();
        }

        /// <summary>
        /// Pending sends are dropped and the timer stopped, so nothing is resent while the page is
        /// not shown.
        /// </summary>
        private void Page_unLoaded(object sender, RoutedEventArgs e)
        {

            isAutoRecall = false;
            sendNetworkRoutingList.Clear();
            
            NetworkRoutingTimer.Stop();
        }
        /// <summary>
        /// Clears the device infos and sends a recall only when no recall has been marked yet, then
        /// marks one.
        /// </summary>
        void SendRecall()
        {
            if (!isAutoRecall)
            {
                mCVASData.m_DanteDeviceInfos.Clear();
                mCVASData.sendDanteRecall();
                isAutoRecall = true;
            }

        }

       
    }
}
