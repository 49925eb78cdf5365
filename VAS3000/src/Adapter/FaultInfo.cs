/*
 * Turns raw status packets from several device models into per-device fault fields and a localized
 * list of readable fault messages. Each iReadFaultInfo_* parser copies bytes at fixed offsets into
 * the f_* fields and then calls one getFaultStringList* builder, which clears and refills the
 * shared strList from those fields. The builders differ in which fields they report and how they
 * word them, so the parser used decides which faults appear. The constructor has to run before any
 * parser, since it allocates the per-line arrays the parsers write into; gDescpript rebuilds
 * strList with the general builder and returns a copy.
 */
using System.Collections.Generic;
using System.Text;
using VAS3000.Adapter;
using System.Collections.ObjectModel;
using VAS3000.Language;

namespace VAS3000.Adapter
{
    /// <summary>
    /// Fixed tables of integer input codes, 12 for control inputs and 15 for emergency inputs;
    /// entries are read by position, so reordering them changes what each position maps to.
    /// </summary>
    public static class ZFunIOSelect
    {
        public static int[] ControlInput = new int[12] {
			0,10,11,12,13,14,15,16,17,18,19,0x1a
        };

        public static int[] EmergencyInput = new int[15] {
			0,10,11,12,13,14,15,16,17,18,22,23,24,25,19
        };


    }

    /// <summary>
    /// Fault state of one device plus the message list built from it. A zero byte means no fault;
    /// most single faults count when above zero, while the per-line arrays and a few fields carry
    /// distinct codes such as 1 for open and 2 for close.
    /// </summary>
    public class FaultInfo
    {
        /// <summary>
        /// Read big-endian from two packet bytes by the 3606 and RPM-series parsers; gMachinType
        /// maps it to a model name.
        /// </summary>
        public int appID;
        /// <summary>
        /// Big-endian device number: bytes 0x01 then 0x02 give 1 * 256 + 2 = 258.
        /// </summary>
        public int devID;
        public static int FLATG = 128;
        /// <summary>
        /// Activity byte from the record header; the 3606 and RPM-series parsers read the fault
        /// block only when it is above zero.
        /// </summary>
        public byte devMsgActiveFlag;
        public byte f_spLineToEFault;
        /// <summary>
        /// Six per-speaker-line codes: 1 open, 2 close, 3 speaker count; any other value produces
        /// no message. Allocated by initalData.
        /// </summary>
        public byte[] f_splineNFault;
        /// <summary>
        /// Six per-EOL-line codes: 1 open, 2 close, 3 connect fault; allocated by initalData.
        /// </summary>
        public byte[] f_eolModeNFault;
        public byte f_testAmpFault;
        public byte f_mainAmpFault;
        public byte f_subAmpFault;

        /// <summary>
        /// 1 means open and 2 means close; any other nonzero value passes the builders' outer check
        /// but adds no message.
        /// </summary>
        public byte f_emcMicFault;
        public byte f_monitorSp_Fault;
        public byte f_msg_fault;
        public byte f_acInputFault;
        public byte f_dcInputFault;
        public byte f_comFault;
        public byte f_dspFault;
        /// <summary>
        /// Only 1 (sub power) and 2 (sub fan) produce a message, because the builders test these
        /// with equality.
        /// </summary>
        public byte f_extInputFault;
        /// <summary>
        /// Per GPI line: 1 open, 2 close; there is no code 3 for these lines. Replaced by
        /// initalData.
        /// </summary>
        public byte[] f_normalGPILineFault = new byte[6];
        public byte[] f_emcGPILineNFault = new byte[6];

        public byte f_fanFault;
        public byte f_dcsupplyFault;
        public byte f_batteryFault;
        /// <summary>
        /// Derived rather than copied: 1 when the low nibble of the packed full-flags byte is
        /// nonzero, otherwise 0.
        /// </summary>
        public byte f_lognumFullFault;
        /// <summary>
        /// 1 when the high nibble of the packed full-flags byte is nonzero, otherwise 0.
        /// </summary>
        public byte f_errorNumFullFault;

        public byte f_avs64ExNumFault;
        public byte f_pagemicFault;


        /// <summary>
        /// Ten PXE fault slots, each reported only when exactly 1; slot order matches the message
        /// keys in getFaultStringList3. initalData does not reset it.
        /// </summary>
        public byte[] f_PXE_Fault_line = new byte[10];

        public byte nc;

        public static string strTailFault = "Fault";
        /// <summary>
        /// Shared output of every builder; each getFaultStringList* clears and refills it, so the
        /// most recent builder call decides its contents.
        /// </summary>
        public List<string> strList;

        /// <summary>
        /// Maps appID 37 to 40 onto model names; any other value, including 0 when no header was
        /// parsed, yields an empty string.
        /// </summary>
        public string gMachinType()
        {
            string mType = string.Empty;
            switch (appID)
            {
                case 37:
                    mType = "AVS-906";
                    break;
                case 38:
                    mType = "AVS-906EX";
                    break;
                case 39: 
                    mType = "VAS-64RFM";
                    break;
                case 40: 
                    mType = "VAS-64RPM";
                    break;
                default:
                    break;
            }
            return mType;
        }

        /// <summary>
        /// Zeroes the scalar fault fields and swaps in fresh six-element zero arrays, so a
        /// reference kept to an old array no longer tracks this object. appID, devID,
        /// devMsgActiveFlag and f_PXE_Fault_line keep their values.
        /// </summary>
        public void initalData()
        {
            f_spLineToEFault = 0;
            f_splineNFault = new byte[6];
            f_eolModeNFault = new byte[6];
            f_testAmpFault = 0;
            f_mainAmpFault = 0;
            f_subAmpFault = 0;

            f_emcMicFault = 0;
            f_monitorSp_Fault = 0;
            f_msg_fault = 0;
            f_acInputFault = 0;
            f_dcInputFault = 0;
            f_comFault = 0;
            f_dspFault = 0;
            f_extInputFault = 0;
            f_normalGPILineFault = new byte[6];
            f_emcGPILineNFault = new byte[6];

            f_fanFault = 0;
            f_dcsupplyFault = 0;
            f_batteryFault = 0;
            f_lognumFullFault = 0;
            f_errorNumFullFault = 0;

            f_avs64ExNumFault = 0;
            f_pagemicFault = 0;

        }

        /// <summary>
        /// Earth-fault text handed to LocalizationXamlManager.GetString by every builder that
        /// reports that fault.
        /// </summary>
        public static string SpLineToEarth = "SP Line To Earth Fault";
        public static string SpLine = "SP Line ";
        public static string SOLMode = "EOL Module ";
        public static string NormalGPILine = "Normal GPI Line ";
        public static string EMCGPILine = "EMC GPI Line ";
        /// <summary>
        /// Loop bound for all six-element per-line arrays; a value above 6 would index past the end
        /// of f_splineNFault and the GPI arrays.
        /// </summary>
        public static int MaxNum = 6;

        /// <summary>
        /// Read by position: index 0 test, 1 main and 2 sub amplifier; the builders read only these
        /// three positions.
        /// </summary>
        public static string[] strError_ListI = {
                                                  "Test AMP Fault ",
                                                  "Main AMP Fault ",
                                                  "Sub AMP Fault ",
                                                     "EMC Mic Fault ",
                                                     "Monitor SP Fault ",
                                                     "Message Fault ",
                                                     "AC Input Fault ",
                                                     "DC Input Fault ",
                                                     "Comm Fault ",
                                                     "DSP Fault ",
                                                 "EXT. Input Fault "
                                                 };
        /// <summary>
        /// Position is the contract: builders read index 0 (fan) through 6 (paging mic), so
        /// inserting an entry shifts every later message.
        /// </summary>
        public static string[] strError_ListII = {
            "Fan Fault ", //0
            "DC Supplies Fault ",
            "Battery Fault ",
            "LOG NUM FULL Fault ",
            "ERROR NUM FULL Fault ",
            "AVS-64EX Num Fault ",//5
            "Paging Mic Fault " };//6

        /// <summary>
        /// initalData runs first so the six-element arrays exist before a parser writes into them;
        /// strList starts empty.
        /// </summary>
        public FaultInfo()
        {
            initalData();
            strList = new List<string>();
        }

        /// <summary>
        /// 直接获取故障码
        /// </summary>

        public ObservableCollection<string> gDescpript()
        {
            // Always the general builder, so a list made by getFaultStringList3, the RPM builder
            // or the RFM builder is replaced by the full layout before copying.
            getFaultStringList();
            // The collection is filled from strList's items, so a later rebuild of strList does
            // not change what the caller holds.
            ObservableCollection<string> infoData = new ObservableCollection<string>(strList);

            return infoData;
        }

        /// <summary>
        /// Builds the general list in a fixed order: earth fault, speaker lines, EOL lines,
        /// amplifiers, EMC mic, monitor speaker, message, AC and DC power, comm, DSP, external
        /// input, GPI lines, then fan through paging mic. With every field zero the list ends up
        /// empty.
        /// </summary>
        public  void getFaultStringList()
        {
            int i = 0;
            // Clearing first makes each call a full rebuild instead of appending to the previous
            // result.
            strList.Clear();
            if (f_spLineToEFault > 0) strList.Add(LocalizationXamlManager.GetString(SpLineToEarth));

            for (i = 0; i < MaxNum; i++)
            {
                byte kTp = f_splineNFault[i];
                if (kTp == 1) //open
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("SP Line {0} Open Fault"), i + 1));
                }
                else if (kTp == 2) //close
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("SP Line {0} Close Fault"), i + 1));
                }
                else if (kTp == 3) //num
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("SP Line {0} SP NUM Fault"), i + 1));
                }
            }

            for (i = 0; i < MaxNum; i++)
            {
                // Same codes as the speaker lines, except that 3 reports a connect fault.
                byte kTp = f_eolModeNFault[i];

                if (kTp == 1) //open
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("EOL Line {0} Open Fault"), i + 1));
                }
                else if (kTp == 2) //close
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("EOL Line {0} Close Fault"), i + 1));
                }
                else if (kTp == 3) //connecting fault
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("EOL Line {0} Connect Fault"), i + 1));
                }
            }
            if (f_testAmpFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListI[0]));

            }
            if (f_mainAmpFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListI[1]));

            }
            if (f_subAmpFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListI[2]));

            }
            // Outer test above zero, then exact codes: a value of 3 passes the outer test but adds
            // nothing.
            if (f_emcMicFault > 0)
            {
                if (f_emcMicFault == 1)
                {
                    strList.Add(LocalizationXamlManager.GetString("EMC Mic Open Fault"));

                }
                else if (f_emcMicFault == 2)
                {
                    strList.Add(LocalizationXamlManager.GetString("EMC Mic Close Fault"));

                }
            }
            if (f_monitorSp_Fault > 0)
            {
                if (f_monitorSp_Fault == 1)
                {
                    strList.Add(LocalizationXamlManager.GetString("Monitor SP Open Fault"));

                }
                else if (f_monitorSp_Fault == 2)
                {
                    strList.Add(LocalizationXamlManager.GetString("Monitor SP Close Fault"));

                }
            }
            if (f_msg_fault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("Message Num Fault"));

            }
            if (f_acInputFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("AC Power Fault"));
            }
            if (f_dcInputFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("DC Power Fault"));
            }
            if (f_comFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("COMM Fault"));
            }

            if (f_dspFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("DSP Fault"));
            }

            // Equality tests, so a value of 3 adds neither message.
            if (f_extInputFault == 1)
                strList.Add(LocalizationXamlManager.GetString("Sub power fault"));

            if (f_extInputFault == 2)
                strList.Add(LocalizationXamlManager.GetString("Sub fan fault"));

            for (i = 0; i < MaxNum; i++)
            {
                // GPI lines have only open and close codes; any other value is skipped.
                byte kTp = f_normalGPILineFault[i];

                if (kTp == 1) //open
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("Normal GPI Line {0} Open Fault"), i + 1));
                }
                else if (kTp == 2) //close
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("Normal GPI Line {0} Close Fault"), i + 1));
                }
            }
            for (i = 0; i < MaxNum; i++)
            {
                byte kTp = f_emcGPILineNFault[i];

                if (kTp == 1) //open
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("EMC GPI Line {0} Open Fault"), i + 1));
                }
                else if (kTp == 2) //close
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("EMC GPI Line {0} Close Fault"), i + 1));
                }
            }

            // Second group, each read from strError_ListII at a fixed index.
            if (f_fanFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[0]));
            }

            if (f_dcsupplyFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[1]));
            }

            if (f_batteryFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[2]));
            }

            if (f_lognumFullFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[3]));
            }
            if (f_errorNumFullFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[4]));
            }
            if (f_avs64ExNumFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[5]));
            }
            if (f_pagemicFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[6]));
            }
        }

        /// <summary>
        /// Same order and checks as getFaultStringList, except that speaker-line messages carry no
        /// line number; two lines both with code 1 therefore add two identical entries.
        /// iReadFaultInfo_40D ends with this builder.
        /// </summary>
        public  void getFaultStringList2()
        {
            int i = 0;
            strList.Clear();
            if (f_spLineToEFault > 0) strList.Add(LocalizationXamlManager.GetString(SpLineToEarth));

            for (i = 0; i < MaxNum; i++)
            {
                byte kTp = f_splineNFault[i];

                if (kTp == 1) //open
                {
                    // Unformatted key, so the line index i does not appear in the message.
                    strList.Add(LocalizationXamlManager.GetString("SP Line Open Fault"));
                }
                else if (kTp == 2) //close
                {
                    strList.Add(LocalizationXamlManager.GetString("SP Line Close Fault"));
                }
                else if (kTp == 3) //num
                {
                    strList.Add(LocalizationXamlManager.GetString("SP Line SP NUM Fault"));
                } 
            }
            for (i = 0; i < MaxNum; i++)
            {
                byte kTp = f_eolModeNFault[i];

                if (kTp == 1) //open
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("EOL Line {0} Open Fault"), i + 1));
                }
                else if (kTp == 2) //close
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("EOL Line {0} Close Fault"), i + 1));
                }
                else if (kTp == 3) //connecting fault
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("EOL Line {0} Connect Fault"), i + 1));
                }
            }
            if (f_testAmpFault > 0)
            {

                strList.Add(LocalizationXamlManager.GetString(strError_ListI[0]));
            }
            if (f_mainAmpFault > 0)
            {

                strList.Add(LocalizationXamlManager.GetString(strError_ListI[1]));
            }
            if (f_subAmpFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListI[2]));
            }
            if (f_emcMicFault > 0)
            {
                if (f_emcMicFault == 1)
                {
                    strList.Add(LocalizationXamlManager.GetString("EMC Mic Open Fault"));
                }
                else if (f_emcMicFault == 2)
                {
                    strList.Add(LocalizationXamlManager.GetString("EMC Mic Close Fault"));
                }
            }
            if (f_monitorSp_Fault > 0)
            {
                if (f_monitorSp_Fault == 1)
                {
                    strList.Add(LocalizationXamlManager.GetString("Monitor SP Open Fault"));
                }
                else if (f_monitorSp_Fault == 2)
                {
                    strList.Add(LocalizationXamlManager.GetString("Monitor SP Close Fault"));
                }
            }
            if (f_msg_fault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("Message Num Fault"));
            }
            if (f_acInputFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("AC Power Fault"));
            }
            if (f_dcInputFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("DC Power Fault"));
            }
            if (f_comFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("COMM Fault"));
            }

            if (f_dspFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("DSP Fault"));
            }

            if (f_extInputFault == 1)
                strList.Add(LocalizationXamlManager.GetString("Sub power fault"));

            if (f_extInputFault == 2)
                strList.Add(LocalizationXamlManager.GetString("Sub fan fault"));

            for (i = 0; i < MaxNum; i++)
            {
                byte kTp = f_normalGPILineFault[i];

                if (kTp == 1) //open
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("Normal GPI Line {0} Open Fault"), i + 1));
                }
                else if (kTp == 2) //close
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("Normal GPI Line {0} Close Fault"), i + 1));
                }
            }

            for (i = 0; i < MaxNum; i++)
            {
                byte kTp = f_emcGPILineNFault[i];

                if (kTp == 1) //open
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("EMC GPI Line {0} Open Fault"), i + 1));
                }
                else if (kTp == 2) //close
                {
                    strList.Add(string.Format(LocalizationXamlManager.GetString("EMC GPI Line {0} Close Fault"), i + 1));
                }
            }

            if (f_fanFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[0]));
            }

            if (f_dcsupplyFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[1]));
            }

            if (f_batteryFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[2]));
            }

            if (f_lognumFullFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[3]));
            }
            if (f_errorNumFullFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[4]));
            }
            if (f_avs64ExNumFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[5]));
            }
            if (f_pagemicFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[6]));
            }

        }

        /// <summary>
        /// PXE list: earth fault, then one message per PXE slot equal to 1, in slot order 0 to 9.
        /// iReadFaultInfo_PXE never writes f_spLineToEFault, so that entry reflects whatever an
        /// earlier reader or initalData left.
        /// </summary>
        public  void getFaultStringList3()
        {
            strList.Clear();
            if (f_spLineToEFault > 0) strList.Add(LocalizationXamlManager.GetString(SpLineToEarth));

            // Equality test, so a slot value of 2 or more is not reported.
            if (f_PXE_Fault_line[0] == 1)
            {
                strList.Add(LocalizationXamlManager.GetString("Str_PXE_Suv_DC24VP"));
            }
            if (f_PXE_Fault_line[1] == 1)
            {
                strList.Add(LocalizationXamlManager.GetString("Str_PXE_Suv_BackupAC"));
            }
            if (f_PXE_Fault_line[2] == 1)
            {
                strList.Add(LocalizationXamlManager.GetString("Str_PXE_Suv_DCFUSE"));
            }
            if (f_PXE_Fault_line[3] == 1)
            {
                strList.Add(LocalizationXamlManager.GetString("Str_PXE_Suv_EOL1"));
            }
            if (f_PXE_Fault_line[4] == 1)
            {
                strList.Add(LocalizationXamlManager.GetString("Str_PXE_Suv_EOL2"));
            }
            if (f_PXE_Fault_line[5] == 1)
            {
                strList.Add(LocalizationXamlManager.GetString("Str_PXE_Suv_PRO"));
            }
            if (f_PXE_Fault_line[6] == 1)
            {
                strList.Add(LocalizationXamlManager.GetString("Str_PXE_Suv_MainAC"));
            }
            if (f_PXE_Fault_line[7] == 1)
            {
                strList.Add(LocalizationXamlManager.GetString("Str_PXE_Suv_Fan"));
            }
            if (f_PXE_Fault_line[8] == 1)
            {
                strList.Add(LocalizationXamlManager.GetString("Str_PXE_Suv_Ground"));
            }
            if (f_PXE_Fault_line[9] == 1)
            {
                strList.Add(LocalizationXamlManager.GetString("Str_PXE_Suv_AMPOutput"));
            }
        }

        /// <summary>
        /// RPM list reports only message count, DSP, AVS-64EX count and paging mic; every other
        /// field is ignored even when set.
        /// </summary>
        public  void getFaultStringListRPM()
        {
            strList.Clear();
            if (f_msg_fault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("Message Num Fault"));
            }

            if (f_dspFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("DSP Fault"));
            }


            if (f_avs64ExNumFault > 0)
            {
                // Index 5 is the AVS-64EX count text in strError_ListII.
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[5]));
            }


            if (f_pagemicFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[6]));
            }

        }

        /// <summary>
        /// RFM list: earth fault, EMC mic, monitor speaker, message count, DSP and AVS-64EX count,
        /// using the same codes as the general builder.
        /// </summary>
        public  void getFaultStringListRFM()
        {
            strList.Clear();
            if (f_spLineToEFault > 0) strList.Add(LocalizationXamlManager.GetString(SpLineToEarth));

            if (f_emcMicFault > 0)
            {
                if (f_emcMicFault == 1)
                {
                    strList.Add(LocalizationXamlManager.GetString("EMC Mic Open Fault"));
                }
                else if (f_emcMicFault == 2)
                {
                    strList.Add(LocalizationXamlManager.GetString("EMC Mic Close Fault"));
                }
            }
            if (f_monitorSp_Fault > 0)
            {
                if (f_monitorSp_Fault == 1)
                {
                    strList.Add(LocalizationXamlManager.GetString("Monitor SP Open Fault"));
                }
                else if (f_monitorSp_Fault == 2)
                {
                    strList.Add(LocalizationXamlManager.GetString("Monitor SP Close Fault"));
                }
            }
            if (f_msg_fault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("Message Num Fault"));
            }

            if (f_dspFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString("DSP Fault"));
            }


            if (f_avs64ExNumFault > 0)
            {
                strList.Add(LocalizationXamlManager.GetString(strError_ListII[5]));
            }
        }

        /// <summary>
        /// Parses a multi-device packet into a new object. Byte 42 holds the record count and
        /// records start at 43, each a five-byte header (flag, devID, appID) optionally followed by
        /// a 42-byte fault block. A packet of 93 bytes or fewer returns an object with all faults
        /// clear and an empty message list.
        /// </summary>
        public static FaultInfo iReadFaultInfo_3606(List<byte> Pack)
        {
            int i = 0;
            FaultInfo faultInfo = new FaultInfo();
            if (Pack.Count > 93)
            {
                // k is the declared record count; the loop also stops once fewer than five bytes
                // remain, so a count larger than the packet cannot read past it.
                int n, k = Pack[42];
                int index = 43;
                for (n = 0; n < k && index + 5 <= Pack.Count; n++)
                {
                    faultInfo.devMsgActiveFlag = Pack[index++];
                    // C# evaluates operands left to right, so the first byte read is the high
                    // byte: 0x00 then 0x25 gives 37.
                    faultInfo.devID = (Pack[index++]) * 256 + (Pack[index++]);
                    faultInfo.appID = (Pack[index++]) * 256 + (Pack[index++]);
                    // The fault block is read only for the VAS3606 application code with an active
                    // flag and at least 42 bytes left; otherwise only the five header bytes are
                    // consumed and the next header is read right after them. Each record
                    // overwrites devID and appID, so they end as the last record's, while the
                    // fault fields keep the values of the last record whose block was read.
                    if (faultInfo.appID == CommandID.CMD_CODE_APP_VAS3606_R_CONT && faultInfo.devMsgActiveFlag > 0 && index + 42 <= Pack.Count)
                    {
                        faultInfo.f_spLineToEFault = Pack[index++];
                        // Block layout: 1 earth byte, 6 speaker lines, 6 EOL lines, 11 single
                        // faults, 6 + 6 GPI lines, fan, DC supply, battery, full flags, AVS-64EX,
                        // paging mic, 42 bytes in all.
                        for (i = 0; i < 6; i++)
                        {
                            faultInfo.f_splineNFault[i] = Pack[index++];
                        }
                        for (i = 0; i < 6; i++)
                        {
                            faultInfo.f_eolModeNFault[i] = Pack[index++];
                        }
                        faultInfo.f_testAmpFault = Pack[index++];
                        faultInfo.f_mainAmpFault = Pack[index++];
                        faultInfo.f_subAmpFault = Pack[index++];
                        faultInfo.f_emcMicFault = Pack[index++];
                        faultInfo.f_monitorSp_Fault = Pack[index++];
                        faultInfo.f_msg_fault = Pack[index++];
                        faultInfo.f_acInputFault = Pack[index++];
                        faultInfo.f_dcInputFault = Pack[index++];
                        faultInfo.f_comFault = Pack[index++];
                        faultInfo.f_dspFault = Pack[index++];
                        faultInfo.f_extInputFault = Pack[index++];
                        for (i = 0; i < 6; i++)
                        {
                            faultInfo.f_normalGPILineFault[i] = Pack[index++];
                        }
                        for (i = 0; i < 6; i++)
                        {
                            faultInfo.f_emcGPILineNFault[i] = Pack[index++];
                        }
                        faultInfo.f_fanFault = Pack[index++];
                        faultInfo.f_dcsupplyFault = Pack[index++];
                        faultInfo.f_batteryFault = Pack[index++];
                        // One byte packs two flags: 0x30 has low nibble 0 and high nibble 3,
                        // giving log-full 0 and error-full 1.
                        byte fullFlags = Pack[index++];
                        if ((fullFlags & 0x0F) != 0)
                        {
                            faultInfo.f_lognumFullFault = 1;
                        }
                        else
                        {
                            faultInfo.f_lognumFullFault = 0;
                        }
                        if ((fullFlags & 0xF0) != 0)
                        {
                            faultInfo.f_errorNumFullFault = 1;
                        }
                        else
                        {
                            faultInfo.f_errorNumFullFault = 0;
                        }
                        faultInfo.f_avs64ExNumFault = Pack[index++];
                        faultInfo.f_pagemicFault = Pack[index++];
                    }
                }
            }
            // Runs even when no record matched, so the returned object always carries a list
            // consistent with its fields.
            faultInfo.getFaultStringList();
            return faultInfo;
        }

        /// <summary>
        /// Fills this object in place from a single-device packet: flag at byte 27, then the
        /// 42-byte fault block at bytes 32 to 73, with bytes 28 to 31 not read. Requires more than
        /// 80 bytes; a shorter packet leaves the fields as they were and the list is still rebuilt
        /// from them.
        /// </summary>
        public  void iReadFaultInfo_BGM(List<byte> Pack)
        {
            int i = 0;
            //MEntityPackage
            if (Pack.Count > 80)
            {
                int index = 27;
                devMsgActiveFlag = Pack[index++];
                if (index > 0)
                {
                    // Jumping to 32 skips the four bytes after the flag.
                    index = 32;
                    f_spLineToEFault = Pack[index++];
                    for (i = 0; i < 6; i++)
                    {
                        f_splineNFault[i] = Pack[index++];
                    }
                    for (i = 0; i < 6; i++)
                    {
                        f_eolModeNFault[i] = Pack[index++];
                    }
                    f_testAmpFault = Pack[index++];
                    f_mainAmpFault = Pack[index++];
                    f_subAmpFault = Pack[index++];
                    f_emcMicFault = Pack[index++];
                    f_monitorSp_Fault = Pack[index++];
                    f_msg_fault = Pack[index++];
                    f_acInputFault = Pack[index++];
                    f_dcInputFault = Pack[index++];
                    f_comFault = Pack[index++];
                    f_dspFault = Pack[index++];
                    f_extInputFault = Pack[index++];
                    for (i = 0; i < 6; i++)
                    {
                        f_normalGPILineFault[i] = Pack[index++];
                    }
                    for (i = 0; i < 6; i++)
                    {
                        f_emcGPILineNFault[i] = Pack[index++];
                    }
                    f_fanFault = Pack[index++];
                    f_dcsupplyFault = Pack[index++];
                    f_batteryFault = Pack[index++];
                    // Same nibble split as in iReadFaultInfo_3606.
                    byte fullFlags = Pack[index++];
                    if ((fullFlags & 0x0F) != 0)
                    {
                        f_lognumFullFault = 1;
                    }
                    else
                    {
                        f_lognumFullFault = 0;
                    }
                    if ((fullFlags & 0xF0) != 0)
                    {
                        f_errorNumFullFault = 1;
                    }
                    else
                    {
                        f_errorNumFullFault = 0;
                    }

                    f_avs64ExNumFault = Pack[index++];
                    f_pagemicFault = Pack[index++];

                }
            }
            // General builder, so speaker-line messages include their line number.
            getFaultStringList();
        }

        /// <summary>
        /// Same offsets and length check as iReadFaultInfo_BGM; it differs only in finishing with
        /// getFaultStringList2, whose speaker-line messages omit the line number.
        /// </summary>
        public  void iReadFaultInfo_40D(List<byte> Pack)
        {
            int i = 0;
            //MEntityPackage
            if (Pack.Count > 80)
            {
                int index = 27;
                devMsgActiveFlag = Pack[index++];
                if (index > 0)
                {
                    index = 32;
                    f_spLineToEFault = Pack[index++];
                    for (i = 0; i < 6; i++)
                    {
                        f_splineNFault[i] = Pack[index++];
                    }
                    for (i = 0; i < 6; i++)
                    {
                        f_eolModeNFault[i] = Pack[index++];
                    }
                    f_testAmpFault = Pack[index++];
                    f_mainAmpFault = Pack[index++];
                    f_subAmpFault = Pack[index++];
                    f_emcMicFault = Pack[index++];
                    f_monitorSp_Fault = Pack[index++];
                    f_msg_fault = Pack[index++];
                    f_acInputFault = Pack[index++];
                    f_dcInputFault = Pack[index++];
                    f_comFault = Pack[index++];
                    f_dspFault = Pack[index++];
                    f_extInputFault = Pack[index++];
                    for (i = 0; i < 6; i++)
                    {
                        f_normalGPILineFault[i] = Pack[index++];
                    }
                    for (i = 0; i < 6; i++)
                    {
                        f_emcGPILineNFault[i] = Pack[index++];
                    }
                    f_fanFault = Pack[index++];
                    f_dcsupplyFault = Pack[index++];
                    f_batteryFault = Pack[index++];
                    byte fullFlags = Pack[index++];
                    if ((fullFlags & 0x0F) != 0)
                    {
                        f_lognumFullFault = 1;
                    }
                    else
                    {
                        f_lognumFullFault = 0;
                    }
                    if ((fullFlags & 0xF0) != 0)
                    {
                        f_errorNumFullFault = 1;
                    }
                    else
                    {
                        f_errorNumFullFault = 0;
                    }

                    f_avs64ExNumFault = Pack[index++];
                    f_pagemicFault = Pack[index++];

                }
            }
            getFaultStringList2();
        }

        /// <summary>
        /// Reads the flag at byte 27 and ten PXE slot bytes at 32 to 41, leaving every other fault
        /// field unchanged, then rebuilds the list with the PXE builder. Packets of 80 bytes or
        /// fewer change nothing but the list rebuild.
        /// </summary>
        public  void iReadFaultInfo_PXE(List<byte> Pack)
        {
            int i = 0;
            //MEntityPackage
            if (Pack.Count > 80)
            {
                int index = 27;
                devMsgActiveFlag = Pack[index++];
                if (index > 0)
                {
                    index = 32;
                    for (i = 0; i < 10; i++)
                    {
                        f_PXE_Fault_line[i] = Pack[index++];

                    }

                }
            }
            getFaultStringList3();
        }

        /// <summary>
        /// Same offsets, length check and byte layout as iReadFaultInfo_BGM, finishing with the
        /// general builder.
        /// </summary>
        public  void iReadFaultInfo_3606EX(List<byte> Pack)
        {
            int i = 0;
            //MEntityPackage
            if (Pack.Count > 80)
            {
                int index = 27;
                devMsgActiveFlag = Pack[index++];
                if (index > 0)
                {
                    index = 32;
                    f_spLineToEFault = Pack[index++];
                    for (i = 0; i < 6; i++)
                    {
                        f_splineNFault[i] = Pack[index++];
                    }
                    for (i = 0; i < 6; i++)
                    {
                        f_eolModeNFault[i] = Pack[index++];
                    }
                    f_testAmpFault = Pack[index++];
                    f_mainAmpFault = Pack[index++];
                    f_subAmpFault = Pack[index++];
                    f_emcMicFault = Pack[index++];
                    f_monitorSp_Fault = Pack[index++];
                    f_msg_fault = Pack[index++];
                    f_acInputFault = Pack[index++];
                    f_dcInputFault = Pack[index++];
                    f_comFault = Pack[index++];
                    f_dspFault = Pack[index++];
                    f_extInputFault = Pack[index++];
                    for (i = 0; i < 6; i++)
                    {
                        f_normalGPILineFault[i] = Pack[index++];
                    }
                    for (i = 0; i < 6; i++)
                    {
                        f_emcGPILineNFault[i] = Pack[index++];
                    }
                    f_fanFault = Pack[index++];
                    f_dcsupplyFault = Pack[index++];
                    f_batteryFault = Pack[index++];
                    byte fullFlags = Pack[index++];
                    if ((fullFlags & 0x0F) != 0)
                    {
                        f_lognumFullFault = 1;
                    }
                    else
                    {
                        f_lognumFullFault = 0;
                    }
                    if ((fullFlags & 0xF0) != 0)
                    {
                        f_errorNumFullFault = 1;
                    }
                    else
                    {
                        f_errorNumFullFault = 0;
                    }

                    f_avs64ExNumFault = Pack[index++];
                    f_pagemicFault = Pack[index++];

                }
            }
            getFaultStringList();
        }

        /// <summary>
        /// Header at byte 27: flag, then devID at 28 to 29 and appID at 30 to 31, both big-endian.
        /// The 42-byte fault block at 32 is read only when the flag is above zero; an inactive or
        /// short packet leaves the fault fields unchanged, and the general builder then rebuilds
        /// the list from them.
        /// </summary>
        public  void iReadFaultInfo_RPMSeries(List<byte> Pack)
        {
            int i = 0;
            //MEntityPackage+faultStates 最少42字节   11+31
            // 42 bytes is the minimum packet, so the 5 header bytes ending at 31 are in range.
            if (Pack.Count >= (11 + 31))
            {
                int index = 11 + 16;
                devMsgActiveFlag = Pack[index++];
                devID = (Pack[index++]) * 256 + (Pack[index++]);
                appID = (Pack[index++]) * 256 + (Pack[index++]);
                // 32 + 42 = 74 bytes reach exactly index 73, the paging-mic byte.
                if (devMsgActiveFlag > 0 && Pack.Count >= 32 + 42)
                {
                    index = 32;
                    f_spLineToEFault = Pack[index++];
                    for (i = 0; i < 6; i++)
                    {
                        f_splineNFault[i] = Pack[index++];
                    }
                    for (i = 0; i < 6; i++)
                    {
                        f_eolModeNFault[i] = Pack[index++];
                    }
                    f_testAmpFault = Pack[index++];
                    f_mainAmpFault = Pack[index++];
                    f_subAmpFault = Pack[index++];
                    f_emcMicFault = Pack[index++];
                    f_monitorSp_Fault = Pack[index++];
                    f_msg_fault = Pack[index++];
                    f_acInputFault = Pack[index++];
                    f_dcInputFault = Pack[index++];
                    f_comFault = Pack[index++];
                    f_dspFault = Pack[index++];
                    f_extInputFault = Pack[index++];
                    for (i = 0; i < 6; i++)
                    {
                        f_normalGPILineFault[i] = Pack[index++];
                    }
                    for (i = 0; i < 6; i++)
                    {
                        f_emcGPILineNFault[i] = Pack[index++];
                    }
                    f_fanFault = Pack[index++];
                    f_dcsupplyFault = Pack[index++];
                    f_batteryFault = Pack[index++];
                    byte fullFlags = Pack[index++];
                    if ((fullFlags & 0x0F) != 0)
                    {
                        f_lognumFullFault = 1;
                    }
                    else
                    {
                        f_lognumFullFault = 0;
                    }
                    if ((fullFlags & 0xF0) != 0)
                    {
                        f_errorNumFullFault = 1;
                    }
                    else
                    {
                        f_errorNumFullFault = 0;
                    }

                    f_avs64ExNumFault = Pack[index++];
                    f_pagemicFault = Pack[index++];

                }
            }
            getFaultStringList();
        }

        /// <summary>
        /// Numbers entries by position: into an empty collection "text" goes in as "1. text", and
        /// the next as "2. ...".
        /// </summary>
        private static void AddString(ObservableCollection<string> resList, string str)
        {
            
            resList.Add(string.Format("{0}. {1}", resList.Count+1, str));
        }



    }

}
