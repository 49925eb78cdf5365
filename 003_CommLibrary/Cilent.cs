using System;

namespace CommLibrary
{
    /// <summary>
    /// Transport of the device protocol: sends raw frames and reports every block of bytes received.
    /// </summary>
    public abstract class Cilent
    {
        public delegate void onByteReceive(string addr, byte[] data, int len, EventArgs e);
        public event onByteReceive ReceiveByteEvent;

        public abstract void sendByte(byte[] data);
        public abstract bool isConnected();
        public abstract void connect(string ip);
        public abstract void disConnect();

        protected void onReceive(string addr, byte[] data, int len)
        {
            ReceiveByteEvent?.Invoke(addr, data, len, EventArgs.Empty);
        }
    }
}
