using System;
using VAS3000.Protocol.SYSTEM;

namespace VAS3000.Adapter
{
    /// <summary>
    /// Settings of the DSS-808 (DS08) as CVASData.send_DS08_Data / iRead_recallDS08 carry them.
    /// </summary>
    [Serializable]
    public class IODSS808 : IOCommon
    {
        public byte SystemWorkingMode;
        public byte SystemPriority;
        public byte IsDanteControl;
        public AudioControlData[] AudioInputControlDatas_DS08 = newPorts<AudioControlData>(8);
        public NetAudioData[] NetAudioDatas_DS08 = newPorts<NetAudioData>(8);
        public byte[] ZoneIndex = new byte[16];
    }
}
