using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using CommLibrary;

namespace VAS3000.Scanner
{
    public enum Device_AccesType
    {
        Device_Lan
    }

    /// <summary>
    /// LAN discovery: sends a discovery datagram to the scan port of every target address
    /// (CommSettings) and reports each address that answers, once per scan, until the scan time
    /// is over. The reply port is bound at construction; isLoadedFailure tells that it was taken.
    /// </summary>
    public class DeviceScaner
    {
        public delegate void onDeviceBeginScan(object sender, EventArgs e);
        public delegate void onDeviceScanChanged(object sender, RouterInfo rpinfo, EventArgs e);
        public delegate void onDeviceStopScan(object sender, EventArgs e);
        public event onDeviceBeginScan onUDPBeinScanEvent;
        public event onDeviceScanChanged onScanChangedEvent;
        public event onDeviceStopScan onUDPStopScanEvent;
        public bool isLoadedFailure;
        public bool hasStopScan = true;
        private UdpClient m_udp;
        private Timer m_timer;
        private HashSet<string> m_found = new HashSet<string>();

        public DeviceScaner()
        {
            try
            {
                // Exclusive, so a port another program holds counts as taken (Mono reuses by default).
                UdpClient udp = new UdpClient(AddressFamily.InterNetwork) { ExclusiveAddressUse = true, EnableBroadcast = true };
                m_udp = udp;
                udp.Client.Bind(new IPEndPoint(IPAddress.Any, CommSettings.ScanReplyPort));
                new Thread(() => receive(udp)) { IsBackground = true }.Start();
            }
            catch (SocketException ex)
            {
                isLoadedFailure = true;
                Debug.WriteLine("scan port not bound: " + ex.Message);
            }
        }

        public void startScan()
        {
            lock (m_found)
                m_found.Clear();
            hasStopScan = false;
            onUDPBeinScanEvent?.Invoke(this, EventArgs.Empty);
            // An empty broadcast "online devices" frame (wildcard IDs) is the discovery datagram.
            byte[] probe = new LCommand(18, 0x03) { ID_Machine = 0xFFFF, Device_ID = 0xFFEE }.getPackage_withoutDataArray();
            foreach (IPAddress target in CommSettings.ScanAddresses ?? broadcastAddresses())
            {
                try
                {
                    m_udp.Send(probe, probe.Length, new IPEndPoint(target, CommSettings.ScanPort));
                }
                catch (SocketException ex)
                {
                    Debug.WriteLine("scan to " + target + " failed: " + ex.Message);
                }
            }
            m_timer = new Timer(_ => stopScan(), null, CommSettings.ScanTime, Timeout.Infinite);
        }

        // Ends the scan and raises onUDPStopScanEvent, once per scan.
        public void stopScan()
        {
            if (hasStopScan)
                return;
            hasStopScan = true;
            onUDPStopScanEvent?.Invoke(this, EventArgs.Empty);
        }

        public void clearSocket()
        {
            hasStopScan = true;
            if (m_udp != null)
                m_udp.Close();
        }

        private static IEnumerable<IPAddress> broadcastAddresses()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork && a.IPv4Mask != null)
                .Select(a => a.Address.GetBroadcastAddress(a.IPv4Mask)).Distinct();
        }

        private void receive(UdpClient udp)
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    udp.Receive(ref from);
                    string addr = from.Address.ToString();
                    bool isNew;
                    lock (m_found)
                        isNew = !hasStopScan && m_found.Add(addr);
                    if (isNew)
                        onScanChangedEvent?.Invoke(this, new RouterInfo { RouterAddr = addr }, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                // The socket was closed by clearSocket.
                Debug.WriteLine("scan receive ended: " + ex.Message);
            }
        }
    }
}
