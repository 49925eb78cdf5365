using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CommLibrary
{
    /// <summary>
    /// The UDP channel that carries every device command. The socket opens on connect or on the
    /// first send; each datagram received raises ReceiveByteEvent on a background thread.
    /// </summary>
    public class NetUdpClient : Cilent
    {
        public static NetUdpClient netUdpClient = new NetUdpClient();
        private UdpClient m_udp;
        private IPAddress m_remote;

        // Sends to this device from now on instead of CommSettings.CommandAddress.
        public override void connect(string ip)
        {
            m_remote = IPAddress.Parse(ip);
            open();
        }

        public override void disConnect()
        {
            UdpClient udp = m_udp;
            m_udp = null;
            m_remote = null;
            if (udp != null)
                udp.Close();
        }

        public override bool isConnected()
        {
            return m_udp != null;
        }

        public override void sendByte(byte[] data)
        {
            try
            {
                open().Send(data, data.Length, new IPEndPoint(m_remote ?? CommSettings.CommandAddress, CommSettings.CommandPort));
            }
            catch (SocketException ex)
            {
                Debug.WriteLine("udp send failed: " + ex.Message);
            }
        }

        private UdpClient open()
        {
            lock (this)
            {
                if (m_udp == null)
                {
                    UdpClient udp = new UdpClient(0) { EnableBroadcast = true };
                    m_udp = udp;
                    new Thread(() => receive(udp)) { IsBackground = true }.Start();
                }
                return m_udp;
            }
        }

        private void receive(UdpClient udp)
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    byte[] data;
                    try
                    {
                        data = udp.Receive(ref from);
                    }
                    catch (SocketException ex) when (ex.SocketErrorCode == SocketError.ConnectionReset)
                    {
                        // Windows reports here that an earlier datagram found no one: the channel goes on.
                        continue;
                    }
                    onReceive(from.Address.ToString(), data, data.Length);
                }
            }
            catch (Exception ex)
            {
                // The socket was closed by disConnect.
                Debug.WriteLine("udp receive ended: " + ex.Message);
            }
        }
    }
}
