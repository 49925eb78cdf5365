using System;
using System.Reflection;
using CommLibrary;

namespace VAS3000.Adapter
{
    /// <summary>
    /// Base of the device settings covers: the device's IDs and its 16-byte name. The covers are
    /// saved to files with BinaryFormatter. Covers whose wire layout CVASData / CAVS100Data /
    /// CAHData build themselves keep the empty package methods.
    /// </summary>
    [Serializable]
    public class IOCommon
    {
        public const int LEN_DEVN = 16;

        public int AppID;
        public int DevID;
        public byte[] m_DeviceName = new byte[LEN_DEVN];
        public byte[] m_McuVer;
        /// <summary>
        /// Length of the scene block a cover sends (RVC-100D).
        /// </summary>
        public int len_sence;
        public string sFileFilter;
        public string sFileName;

        public virtual void loadPacakge(byte[] m_data, bool isRecall = false)
        {
        }

        public virtual byte[] getPacakgeOfData()
        {
            return new byte[0];
        }

        /// <summary>
        /// The name padded with zeros to LEN_DEVN bytes; an empty name clears it.
        /// </summary>
        public void setDevName(string name)
        {
            m_DeviceName = nameBytes(name);
        }

        /// <summary>
        /// Takes at most LEN_DEVN bytes of name into a new buffer, so name may be m_DeviceName.
        /// </summary>
        public void setDevName_withByte(byte[] name)
        {
            m_DeviceName = fixName(name);
        }

        protected static byte[] nameBytes(string name)
        {
            return UtilCover.stringToBytes(name, LEN_DEVN) ?? new byte[LEN_DEVN];
        }

        public static byte[] fixName(byte[] name)
        {
            byte[] buf = new byte[LEN_DEVN];
            Array.Copy(name, buf, Math.Min(name.Length, LEN_DEVN));
            return buf;
        }

        public string nameofDevice()
        {
            return UtilCover.bytesToString(m_DeviceName, LEN_DEVN).Trim();
        }

        protected static T[] newPorts<T>(int count) where T : new()
        {
            T[] ports = new T[count];
            for (int i = 0; i < count; i++)
                ports[i] = new T();
            return ports;
        }

        /// <summary>
        /// Takes over every public field of a cover read from a file; null (an unreadable file)
        /// leaves this cover as it is.
        /// </summary>
        protected void copyFields(IOCommon src)
        {
            if (src == null)
                return;
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                f.SetValue(this, f.GetValue(src));
        }
    }
}
