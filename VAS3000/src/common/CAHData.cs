using System;
using System.Collections.Generic;
using CommLibrary;
using VAS3000.Adapter;

namespace VAS3000.common
{
    /// <summary>
    /// Settings of the AH-1504 (app 44): its name.
    /// </summary>
    [Serializable]
    public class IOAH1504
    {
        public byte[] m_DeviceName_AH = new byte[IOCommon.LEN_DEVN];
    }

    /// <summary>
    /// Store of the AH-1504 (app 44) and DSS-202 (DS02, app 48) covers, shared through mCAHData
    /// like CVASData. Recall and default use the generic 0x5B and 0xB4 requests; the settings go
    /// out as one 0x5A frame (checksum at len-5, 55 40 end) in the layout iRead_recallAH1504 reads
    /// back from offset 11:
    /// DS02: name 16, working mode, priority, 2 input priorities, 2 input names 16, 2 net audio
    /// names 16, 2 BGM-bus enables, 50 zone-select bytes, zone pair, power-on mode, Dante control.
    /// AH-1504: name 16.
    /// </summary>
    public class CAHData
    {
        public const int APPID_AH1504 = 44;
        public const int APPID_DS02 = 48;
        private const int DS02_END = 150;

        public static Cilent client;
        public static CAHData mCAHData;

        public IODSS202 m_DSS202Cover = new IODSS202();
        public IOAH1504 m_AH1504Cover = new IOAH1504();
        /// <summary>
        /// Characters a device name may hold.
        /// </summary>
        public char[] ValidChar = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789- ".ToCharArray();

        public static void ShareData()
        {
            if (mCAHData == null)
                mCAHData = new CAHData();
            client = NetUdpClient.netUdpClient;
        }

        /// <summary>
        /// The name is kept in 16 bytes before the cover goes to a file.
        /// </summary>
        public void putDevNameToAH1504Cover()
        {
            m_DSS202Cover.setDevName_withByte(m_DSS202Cover.m_DeviceName);
        }

        /// <summary>
        /// The name a file brought is cut or padded to the 16 bytes the frame carries.
        /// </summary>
        public void getDevNameFromAH1504Cover()
        {
            m_DSS202Cover.setDevName_withByte(m_DSS202Cover.m_DeviceName);
        }

        public void sendCMD_recallAH1504(int appID, int deviceID)
        {
            CMDSender.sendCMD_RecallVAS3606(client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
        }

        public void sendCMD_DefaultSet1504_series(int appID, int devID)
        {
            CMDSender.sendCMD_DefaultSet3606_series(client, appID, devID);
        }

        public void send_DSS_202_Data(int AppID, int deviceID, int index)
        {
            IODSS202 c = m_DSS202Cover;
            List<byte> body = new List<byte>();
            body.AddRange(IOCommon.fixName(c.m_DeviceName));
            body.Add(c.SystemWorkingMode);
            body.Add(c.SystemPriority);
            foreach (var ac in c.AudioInputControlDatas_AH)
                body.Add(ac.Priority);
            foreach (var ac in c.AudioInputControlDatas_AH)
                body.AddRange(IOCommon.fixName(ac.Name));
            foreach (var na in c.NetAudioDatas_AH)
                body.AddRange(IOCommon.fixName(na.Name));
            body.AddRange(c.BGMBusSaveEnable);
            body.AddRange(c.ZoneSelectData);
            body.Add(c.ZoneSelectIndex75);
            body.Add(c.SystemPowerOnMode);
            body.Add(c.IsDanteControl);
            sendFrame(body, AppID, deviceID, index);
        }

        /// <summary>
        /// Sends the cover of the device given: the DS02 one for app 48, else the AH-1504 one.
        /// </summary>
        public void send_AH_1504_Data(int AppID, int deviceID, int index)
        {
            if (AppID == APPID_DS02)
            {
                send_DSS_202_Data(AppID, deviceID, index);
                return;
            }
            List<byte> body = new List<byte>();
            body.AddRange(IOCommon.fixName(m_AH1504Cover.m_DeviceName_AH));
            sendFrame(body, AppID, deviceID, index);
        }

        /// <summary>
        /// Reply to the recall (whole frame, app ID at 5-6). A reply too short for its layout
        /// changes nothing.
        /// </summary>
        public void iRead_recallAH1504(byte[] data)
        {
            if (data.Length < 27)
                return;
            int j = 11;
            if (data[5] * 256 + data[6] != APPID_DS02)
            {
                Array.Copy(data, j, m_AH1504Cover.m_DeviceName_AH, 0, 16);
                return;
            }
            if (data.Length < DS02_END)
                return;
            IODSS202 c = m_DSS202Cover;
            c.setDevName_withByte(take(data, ref j, 16));
            c.SystemWorkingMode = data[j++];
            c.SystemPriority = data[j++];
            foreach (var ac in c.AudioInputControlDatas_AH)
                ac.Priority = data[j++];
            foreach (var ac in c.AudioInputControlDatas_AH)
                ac.Name = take(data, ref j, 16);
            foreach (var na in c.NetAudioDatas_AH)
                na.Name = take(data, ref j, 16);
            c.BGMBusSaveEnable = take(data, ref j, c.BGMBusSaveEnable.Length);
            c.ZoneSelectData = take(data, ref j, c.ZoneSelectData.Length);
            c.ZoneSelectIndex75 = data[j++];
            c.SystemPowerOnMode = data[j++];
            c.IsDanteControl = data[j++];
        }

        private static byte[] take(byte[] data, ref int j, int count)
        {
            byte[] part = new byte[count];
            Array.Copy(data, j, part, 0, count);
            j += count;
            return part;
        }

        /// <summary>
        /// Wraps body in the 0x5A frame (header, checksum, device ID, 55 40) and sends it.
        /// </summary>
        private static void sendFrame(List<byte> body, int AppID, int deviceID, int index)
        {
            if (index < 0)
                return;
            byte[] stream = new LCommand(body.Count + 16, 0x5A) { ID_Machine = AppID, Device_ID = deviceID }.getPackage_withDataArray(body.ToArray(), true);
            CMDSender.sendCMD_LoadtoAH(stream, client, index);
        }
    }
}
