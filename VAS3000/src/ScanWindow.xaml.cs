/*
 * Discovers devices on the network and lets the user pick one to connect to. A DeviceScaner raises
 * begin, change and stop events. For each address it reports, other than the local one, a
 * NetCilent connects, and the bytes it receives are built into frames in one shared buffer. A
 * frame with opcode 6, state 0 and length 0x58 carries an 8-byte name, which is stored in
 * deviceNames under that IP. Handlers reach the controls only through dtInvoke on the dispatcher.
 * Connect checks the typed IP, clears the scanner socket and connects the shared
 * NetCilent.netCilent before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using CommLibrary;
using VAS3000.Scanner;
using WPFLocalization;
using System.Windows.Threading;
using MahApps.Metro.Controls;

namespace VAS3000
{
    /// <summary>
    /// ScanWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ScanWindow : MetroWindow
    {
        public delegate void updateDo();
        private DeviceScaner udpScan = new DeviceScaner();
        /// <summary>
        /// Set from the IP box when Connect succeeds, and set back to null in WindowClose.
        /// </summary>
        public static string connectIP = null;
        /// <summary>
        /// Maps IP to device name. It is locked because client receive threads and the UI refresh
        /// both touch it.
        /// </summary>
        private Dictionary<string, string> deviceNames = new Dictionary<string, string>();
        /// <summary>
        /// One client per reported IP. If the same address is reported again, its entry is
        /// replaced.
        /// </summary>
        Dictionary<string, NetCilent> clients = new Dictionary<string, NetCilent>();
        /// <summary>
        /// A single frame buffer shared by all clients, so bytes are only added under its lock.
        /// </summary>
        private List<byte> m_receiveData = new List<byte>();

        public ScanWindow()
        {
            // Handlers are wired before the controls are built. They only reach controls through
            // dtInvoke, which queues the work on the dispatcher.
            initialSocket_and_Data() ;
            InitializeComponent();
        }

        private void scanBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void initialSocket_and_Data()
        {
            if(udpScan == null)
            {
                udpScan = new DeviceScaner();
                Debug.WriteLine("nvscan is null");
            }
            // All three scanner events end in a dispatcher refresh of the lists or the progress
            // state.
            udpScan.onUDPBeinScanEvent += new DeviceScaner.onDeviceBeginScan(onScanBegin);
            udpScan.onScanChangedEvent += new DeviceScaner.onDeviceScanChanged(onScanChanged);
            udpScan.onUDPStopScanEvent += new DeviceScaner.onDeviceStopScan(onScanStop);
            Debug.WriteLine("nvscan load status result is : {0}", udpScan.isLoadedFailure);
        }


        //扫描
        private void receiveInfo(string Info,string ip, NetCilent cilent)
        {           
            // Replaces the "Unkown" placeholder set in onScanChanged once the real name arrives.
            deviceNames[ip] = Info;
            cilent.disConnect();
            // Refreshes the lists each time a name arrives, not only when the scan stops.
            dtInvoke(stopScanUpdateRefresh);
            Debug.WriteLine("udp scanList add.......ip is : " + ip);
        }  
                
        private void onScanBegin(object sender, EventArgs e)
        {
            Debug.WriteLine("udp scan  begin now...");
            dtInvoke(startScanUpdateRefresh);                      
        }

        private void onScanChanged(object sender,RouterInfo rpinfo,EventArgs e)
        {
            // Skips the machine's own address so it is never queried as a device.
            if(!rpinfo.RouterAddr.Equals(IPProces.getIPAddress()))
            {
                Debug.WriteLine("udp scan change now...");
                // 查询设备 
                NetCilent newCilent = new NetCilent();
                lock (deviceNames)
                {
                    // Adds a placeholder so the device is listed even if no name frame ever
                    // arrives.
                    deviceNames[rpinfo.RouterAddr] = LocalizationManager.ResourceManager.GetString("Unkown");
                    clients[rpinfo.RouterAddr] = newCilent;
                }
                newCilent.checkSwitch = true;
                newCilent.ConnectExceptionEvent += new NetCilent.onConnectException(Cilent_ConnectExceptionEvent);
                newCilent.ReceiveByteEvent += new Cilent.onByteReceive(ReceiveDeviceByte);
                newCilent.connect(rpinfo.RouterAddr);
            }
        }

        private void Cilent_ConnectExceptionEvent(string MSG, EventArgs e)
        {
            
        }

        private void ReceiveDeviceByte(string addr, byte[] m_rData, int dlen, EventArgs e)
        {
            // Each device's client calls this on its own thread; one read is parsed before the next.
            lock (m_receiveData)
            {
                for (int iData = 0; iData < dlen; iData++)
                {
                    recByte(m_rData[iData], addr);
                }
            }
        }

        private void recByte(byte ch, string ip)
        {
            // The first three bytes must be 0x01, 0x20, 0x03. A byte that does not match its
            // position empties the buffer and is itself dropped, not taken as a new first byte.
            if (m_receiveData.Count() == 0  && ch != 0x01)
            {
                m_receiveData.Clear();
            }
            else if (m_receiveData.Count() == 1 &&  ch != 0x20)
            {
                m_receiveData.Clear();
            }
            else if (m_receiveData.Count() == 2 && ch != 0x03)
            {
                m_receiveData.Clear();
            }
            else
            {
                m_receiveData.Add(ch);
                // Bytes 3 and 4 give the total frame length, high byte first. For example, 0x00
                // and 0x64 give a count of 100. The length is read only once 18 bytes are held.
                if (m_receiveData.Count() >= 18)
                {
                    int count = m_receiveData[3] * 256 + m_receiveData[4];
                    // A frame is complete only when the buffer reaches the declared length and its
                    // last byte is 0x40. Until that length bytes keep collecting.
                    if (m_receiveData.Count() == count && m_receiveData[count - 1] == 0x40)
                    {
                        convertData(m_receiveData, ip);
                        m_receiveData.Clear();
                    }
                    // A length under 18, or no 0x40 at that length: not a frame, start again.
                    else if (m_receiveData.Count() >= count)
                    {
                        m_receiveData.Clear();
                    }
                }
            }
        }

        private void convertData(List<byte> Package, string ip)
        {
            // Frames under 13 bytes cannot hold the header fields read below.
            if (Package.Count < 13) { return; }

            // Opcode, state and payload length are each two bytes, high byte first, at offsets 5,
            // 7 and 9.
            int Opcode = Package[5] * 256 + Package[6];
            int State = Package[7] * 256 + Package[8];
            int length = Package[9] * 256 + Package[10];
            byte[] data = Package.ToArray();

            // Only a successful opcode-6 reply with length 0x58 (88) is treated as a name reply.
            if (Opcode == 6 && State == 0 && length.Equals(0x58))
            {
                // The name is the 8 bytes from offset 11, decoded as UTF-8 as they stand, with no
                // trimming.
                string devicename = Encoding.UTF8.GetString(data, 11, 8);
                lock (deviceNames)
                    receiveInfo(devicename, ip,clients[ip]);
            }  
        }
        
        private void onScanStop(object sender, EventArgs e)
        {
            Debug.WriteLine("udp scan  stop now...");
            dtInvoke(stopScanUpdateRefresh);
        }

        public void stopScanUpdateRefresh()
        {
            // Both boxes are rebuilt in the same order, so a given index refers to the same device
            // in each. The selection handlers depend on this.
            NameBox.Items.Clear();
            IPBox.Items.Clear();

            lock (deviceNames)
            {
                foreach (KeyValuePair<string, string> kvp in deviceNames)
                {
                    // Entries with an empty IP or name are left out of both boxes, which keeps the
                    // boxes aligned.
                    if (!string.IsNullOrEmpty(kvp.Value) && !string.IsNullOrEmpty(kvp.Key))
                    {
                        NameBox.Items.Add(kvp.Value);
                        IPBox.Items.Add(kvp.Key);
                    }
                }
            }
            // Ends the busy state that startScanUpdateRefresh turned on.
            pbar.IsIndeterminate = false;
            beginScanBtn.IsEnabled = true;
            ConnectBtn.IsEnabled = true;
        }

        public void startScanUpdateRefresh()
        {
            IPBox.Items.Clear();
            NameBox.Items.Clear();
            pbar.IsIndeterminate = true;
            beginScanBtn.IsEnabled = false;
            ConnectBtn.IsEnabled = false;
        }

        public void dtInvoke(updateDo fdo)
        {
           // BeginInvoke queues the work and returns, so scanner and client threads do not wait
           // for the UI.
           Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    fdo();
                }));  
        }

        private void beginScanBtn_Click(object sender, RoutedEventArgs e)
        {
            Thread.Sleep(100);
            try
            {
                // Drops any current connection on the shared client before a new scan starts.
                NetCilent.netCilent.disConnect();
                // If the scanner failed to load, no scan is started. It is stopped instead and a
                // port-in-use message is shown.
                if (!udpScan.isLoadedFailure)
                    udpScan.startScan();
                else
                {
                    if (udpScan != null)
                    {
                        udpScan.hasStopScan = false;
                        udpScan.stopScan();
                        MessageBox.Show(LocalizationManager.ResourceManager.GetString("MSGPortOccupied"));
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
        }

        private void Connect_Click(object sender, RoutedEventArgs e)
        {
            connectIP = TargetIpBox.Text;
            IPAddress address;
            if (IPAddress.TryParse(connectIP, out address))
            {
                // Releases the scan socket before connecting the shared client to the chosen
                // address.
                udpScan.clearSocket();
                NetCilent.netCilent.connect(connectIP);
                this.Close();
            }
            else
            {
                // On text that does not parse as an IP, the box is filled with a localized prompt
                // and the window stays open.
                TargetIpBox.Text = LocalizationManager.ResourceManager.GetString("MSGSelectIP");
            }
        }

        private void beginClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch(Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
        }
        
        private void WindowClose(object sender, EventArgs e)
        {
            connectIP = null;
            // Runs on close, whether or not a connection was made, so the scan socket is released
            // either way.
            udpScan.clearSocket();
        }

        private void NameBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox tempbox = (ListBox)sender;
            // Selects the same index in the other box, then copies the IP into the target box.
            IPBox.SelectedIndex = tempbox.SelectedIndex;
            if (IPBox.SelectedItem != null)
                TargetIpBox.Text = IPBox.SelectedItem.ToString();
        }

        private void IPBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox tempbox = (ListBox)sender;
            // Mirrors NameBox_SelectionChanged in the other direction. The IP text is always taken
            // from IPBox.
            NameBox.SelectedIndex = tempbox.SelectedIndex;
            if (IPBox.SelectedItem != null)
                TargetIpBox.Text = IPBox.SelectedItem.ToString();
            
        }
    }
}
