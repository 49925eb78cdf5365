using System;
using System.Collections.Generic;
using CommLibrary;

namespace VAS3000
{
    /// <summary>
    /// Cuts the bytes a transport receives into device frames: 01 20 03, the total length in
    /// bytes 3-4 (at least 18), the last byte 0x40. Bytes that break the header are dropped, as
    /// ScanWindow.recByte does. A frame may span datagrams and a datagram may hold several
    /// frames; each sender address keeps its own buffer.
    /// </summary>
    public class FrameReader
    {
        public delegate void onFrame(string addr, byte[] frame);
        public event onFrame FrameEvent;

        private static readonly byte[] Head = { 0x01, 0x20, 0x03 };
        private readonly Dictionary<string, List<byte>> m_buffers = new Dictionary<string, List<byte>>();

        public void Attach(Cilent client)
        {
            client.ReceiveByteEvent += receive;
        }

        private void receive(string addr, byte[] data, int len, EventArgs e)
        {
            List<byte> buf;
            lock (m_buffers)
            {
                if (!m_buffers.TryGetValue(addr, out buf))
                    m_buffers[addr] = buf = new List<byte>();
            }
            lock (buf)
            {
                for (int i = 0; i < len; i++)
                    recByte(buf, data[i], addr);
            }
        }

        private void recByte(List<byte> buf, byte ch, string addr)
        {
            if (buf.Count < 3 && ch != Head[buf.Count])
            {
                buf.Clear();
                if (ch == Head[0])
                    buf.Add(ch);
                return;
            }
            buf.Add(ch);
            if (buf.Count < 18)
                return;
            int count = buf[3] * 256 + buf[4];
            if (buf.Count < count)
                return;
            if (buf.Count == count && ch == 0x40)
            {
                FrameEvent?.Invoke(addr, buf.ToArray());
                buf.Clear();
                return;
            }
            // Not a frame: start again from the byte after this header's first byte.
            byte[] rest = buf.GetRange(1, buf.Count - 1).ToArray();
            buf.Clear();
            foreach (byte b in rest)
                recByte(buf, b, addr);
        }
    }
}
