using System;
using VAS3000.Protocol.SYSTEM;

namespace VAS3000.Adapter
{
    /// <summary>
    /// Settings of the VAS3606 (AVS-906 / AVS-906EX) main unit, in the layout of its 0x5A write
    /// and 0x5B recall (CVASData.send_VAS_3606_Data / iRead_recallVAS3606).
    /// </summary>
    [Serializable]
    public class IOVAS3606 : IOCommon
    {
        public static string fileFilter = "VAS3606 File(*.VAS)|*.VAS";
        public static string fileExeName = "VAS";
        /// <summary>
        /// Position in BGMBusSaveEnable of each page's BGM-bus check box.
        /// </summary>
        public static int[] BGMBusSaveEnableIndex = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };

        public byte[] m_DeviceName_EX = new byte[LEN_DEVN];
        public byte SystemWorkingMode;
        public byte SystemPriority;
        public byte SystemPowerOnMode;
        public AudioControlData[] AudioInputControlDatas = newPorts<AudioControlData>(8);
        public AudioControlData[] AudioOutputControlDatas = newPorts<AudioControlData>(6);
        public ControlData[] ControlInputDatas = newPorts<ControlData>(6);
        public ControlData[] ControlOutputDatas = newPorts<ControlData>(6);
        public ControlData[] EmergencyDatas = newPorts<ControlData>(6);
        public byte[] BGMBusSaveEnable = new byte[12];
        public NetAudioData[] NetAudioDatas = newPorts<NetAudioData>(3);
        /// <summary>
        /// The 38 supervision flags of the 0x62 recall / 0x63 write.
        /// </summary>
        public byte[] surveilanceData = new byte[38];

        /// <summary>
        /// Name of the AVS-906EX (app 38), kept apart from m_DeviceName.
        /// </summary>
        public void setDevName_EX(string name)
        {
            m_DeviceName_EX = nameBytes(name);
        }

        public void copySurveilanceData(byte[] data)
        {
            Array.Copy(data, surveilanceData, surveilanceData.Length);
        }

        public void copy(IOVAS3606 src)
        {
            copyFields(src);
        }
    }
}
