using System;

namespace CommLibrary
{
    /// <summary>
    /// Builds one standard frame of exactly the given length: 01 20 03, length, app ID, FF FE,
    /// command, data from byte 11, XOR checksum at length-5 (the frame XORs to 0), device ID,
    /// AA (55 for a long frame) and 40. Two-byte fields are big-endian.
    /// </summary>
    public class LCommand
    {
        public int ID_Machine;
        public int Device_ID;
        private int m_length;
        private int m_cmd;

        public LCommand(int length, int cmd)
        {
            m_length = length;
            m_cmd = cmd;
        }

        public byte[] getPackage_withoutDataArray()
        {
            return getPackage_withDataArray(new byte[0], false);
        }

        // item is the one data byte, at 11.
        public byte[] getPackage_withoutDataArray(int item)
        {
            return getPackage_withDataArray(new byte[] { (byte)item }, false);
        }

        // isLong marks a long (split) frame: 55 instead of AA before the tail.
        public byte[] getPackage_withDataArray(byte[] data, bool isLong)
        {
            byte[] p = new byte[m_length];
            Array.Copy(data, 0, p, 11, data.Length);
            p[0] = 0x01;
            p[1] = 0x20;
            p[2] = 0x03;
            p[3] = (byte)(m_length >> 8);
            p[4] = (byte)m_length;
            p[5] = (byte)(ID_Machine >> 8);
            p[6] = (byte)ID_Machine;
            p[7] = 0xFF;
            p[8] = 0xFE;
            p[9] = (byte)(m_cmd >> 8);
            p[10] = (byte)m_cmd;
            p[m_length - 5] = 0;
            p[m_length - 4] = (byte)(Device_ID >> 8);
            p[m_length - 3] = (byte)Device_ID;
            p[m_length - 2] = isLong ? (byte)0x55 : (byte)0xAA;
            p[m_length - 1] = 0x40;
            byte x = 0;
            foreach (byte b in p)
                x ^= b;
            p[m_length - 5] = x;
            return p;
        }
    }

    /// <summary>
    /// Address of one device in a command: application (model) ID, device ID, IP and serial number.
    /// </summary>
    public class DeviceProvision
    {
        public ushort pAppID;
        public ushort pDeviceID;
        public byte[] pIP = new byte[4];
        public byte[] pDevSNONumber = new byte[5];
    }
}
