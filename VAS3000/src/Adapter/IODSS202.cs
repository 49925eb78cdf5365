using System;
using VAS3000.Protocol.SYSTEM;

namespace VAS3000.Adapter
{
    /// <summary>
    /// Settings of the DSS-202 (DS02, app 48), sent and recalled by CAHData.
    /// </summary>
    [Serializable]
    public class IODSS202 : IOCommon
    {
        public static string fileFilter = "DS02 File(*.DS02)|*.DS02";
        public static string fileExeName = "DS02";
        public static int[] BGMBusSaveEnableIndex = IOVAS3606.BGMBusSaveEnableIndex;

        public byte SystemWorkingMode;
        public byte SystemPriority;
        public byte SystemPowerOnMode;
        public byte IsDanteControl;
        public AudioControlData[] AudioInputControlDatas_AH = newPorts<AudioControlData>(2);
        public NetAudioData[] NetAudioDatas_AH = newPorts<NetAudioData>(2);
        public byte[] BGMBusSaveEnable = new byte[2];

        /// <summary>
        /// The chosen zone pair: each zone's port (0-5) in ZoneIndex[0..1] and its device's
        /// position in ZoneSelectIndex / ZoneSelectIndex2; ZoneSelectIndex75 is the pair's number.
        /// </summary>
        public byte[] ZoneIndex = new byte[4];
        public byte ZoneSelectIndex;
        public byte ZoneSelectIndex2;
        public byte ZoneSelectIndex75;
        /// <summary>
        /// Zone selection as the device takes it: one byte per device, low 6 bits for its zones.
        /// </summary>
        public byte[] ZoneSelectData = new byte[50];

        public void getZoneSelectData()
        {
            Array.Clear(ZoneSelectData, 0, ZoneSelectData.Length);
            ZoneSelectData[ZoneSelectIndex] |= (byte)(1 << ZoneIndex[0]);
            ZoneSelectData[ZoneSelectIndex2] |= (byte)(1 << ZoneIndex[1]);
        }

        public void copy(IODSS202 src)
        {
            copyFields(src);
        }
    }
}
