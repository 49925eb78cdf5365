using System;
using VAS3000.Protocol.SYSTEM;

namespace VAS3000.Adapter
{
    /// <summary>
    /// Settings of the AD-40 (AVS-40D): the unit layout of send_AD40_Data / iRead_recallAD40 and
    /// the DSP state of iRead_AD40DspCurrentScene.
    /// </summary>
    [Serializable]
    public class IO40D : IOCommon
    {
        public byte SystemWorkingMode;
        public byte SystemPriority;
        public byte ZoneSelectIndex75;
        public AudioControlData[] ControlInputDatas = newPorts<AudioControlData>(3);
        public AudioControlData[] ControlOutputDatas = newPorts<AudioControlData>(3);
        public byte[] BGMBusSaveEnable = new byte[3];

        /// <summary>
        /// Gains as sent (one above the slider value); index 0 is unused.
        /// </summary>
        public int[] AVS40D_Gain = new int[4];
        public byte isMute_40;
        public byte[] isDC48V = new byte[2];
        public byte[] S_MicSelect = new byte[2];
        public byte MeterNum;
    }
}
