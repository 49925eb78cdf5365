using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;

namespace CommLibrary
{
    /// <summary>
    /// TCP client to one device (CommSettings.NamePort). connect returns at once; the connection is
    /// made and read on a background thread, and a failed connect raises ConnectExceptionEvent.
    /// </summary>
    public class NetCilent : Cilent
    {
        public static NetCilent netCilent = new NetCilent();
        public delegate void onConnectException(string MSG, EventArgs e);
        public event onConnectException ConnectExceptionEvent;
        // When set, the device is asked for its name as soon as the connection stands.
        public bool checkSwitch;
        private TcpClient m_tcp;

        public override void connect(string ip)
        {
            disConnect();
            TcpClient tcp = new TcpClient();
            m_tcp = tcp;
            new Thread(() => run(tcp, ip)) { IsBackground = true }.Start();
        }

        private void run(TcpClient tcp, string ip)
        {
            try
            {
                tcp.Connect(ip, CommSettings.NamePort);
            }
            catch (Exception ex)
            {
                ConnectExceptionEvent?.Invoke(ex.Message, EventArgs.Empty);
                return;
            }
            try
            {
                NetworkStream stream = tcp.GetStream();
                if (checkSwitch)
                {
                    // Name query from the host (app 6); the reply carries command 0x58 too.
                    byte[] query = new LCommand(18, 0x58) { ID_Machine = 6, Device_ID = 0 }.getPackage_withoutDataArray();
                    stream.Write(query, 0, query.Length);
                }
                byte[] buffer = new byte[4096];
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    onReceive(ip, buffer, n);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("tcp link to " + ip + " ended: " + ex.Message);
            }
        }

        public override void disConnect()
        {
            TcpClient tcp = m_tcp;
            m_tcp = null;
            if (tcp != null)
                tcp.Close();
        }

        public override bool isConnected()
        {
            TcpClient tcp = m_tcp;
            return tcp != null && tcp.Connected;
        }

        public override void sendByte(byte[] data)
        {
            try
            {
                if (isConnected())
                    m_tcp.GetStream().Write(data, 0, data.Length);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("tcp send failed: " + ex.Message);
            }
        }
    }
}
