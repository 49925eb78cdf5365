/*
 * Holds the PXE settings as public bytes and two-entry port arrays. The class is serializable, so
 * a whole instance can be written to or read from a .PXE file. copy takes over another instance's
 * values through the inherited copyFields.
 */
using System;
using VAS3000.Protocol.SYSTEM;

namespace VAS3000.Adapter
{
    /// <summary>
    /// Settings of the PXE: the unit layout of send_PXE_Data / iRead_recallPXE and the DSP state
    /// of iRead_PXEDspCurrentScene.
    /// </summary>
    [Serializable]
    public class IOPXE : IOCommon
    {
        /// <summary>
        /// This is a file dialog filter in the usual "description|pattern" form, so dialogs list
        /// only *.PXE files.
        /// </summary>
        public static string fileFilter = "PXE File(*.PXE)|*.PXE";
        public static string fileExeName = "PXE";

        public byte SystemWorkingMode;
        public byte SystemPriority;
        public byte SystemPowerOnMode;
        public byte IsDanteControl;
        public byte zoneMapIndex;
        public AudioControlData[] ControlInputDatas = newPorts<AudioControlData>(2);
        public AudioControlData[] ControlOutputDatas = newPorts<AudioControlData>(2);
        /// <summary>
        /// This array has one byte per input. The AD-40 and DS-08 pages treat 1 as enabled and 0 as
        /// disabled for the matching byte of their own covers.
        /// </summary>
        public byte[] BGMBusSaveEnable = new byte[2];

        public byte chGain;
        public byte[] PXE_Gain = new byte[2];
        public byte isMute_pxe;
        public byte MeterNum;

        public void copy(IOPXE src)
        {
            copyFields(src);
        }
    }
}
