/*
 * Decodes fault records from raw device bytes into display text and holds one decoded record for
 * listing. setBytetoErrorData reads the device id, application id, timestamp and a position byte
 * from a buffer. It then passes the position to getSterErrorFaultTypeByPos for a short fault label
 * and to getStrNoteByPosx for a longer note. The decoders handle position codes 1 to 44, where
 * adding FLATG (0x80) marks a fault and the plain code marks a reset. Templates and labels are
 * passed through LocalizationXamlManager.GetString, and the device name is filled in from
 * CDefine.DefaultDevNameByAPID.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using VAS3000.Adapter;
using VAS3000.Language;


namespace VAS3000.MyPages
{
    [Serializable]
    public class ErrorMessage
    {
        private string number;
        private string date;
        private string time;
        private string deviceName;
        private string deviceID;
        private string note;
        private string faultType;
        /// <summary>
        /// Raw position byte of the last decoded record, including the 0x80 fault flag when it is
        /// set.
        /// </summary>
        public int position;
        /// <summary>
        /// Application id read from bytes 2 and 3 of the record; it selects the device name used in
        /// notes.
        /// </summary>
        public int appid;
        public string Number
        {
            get { return number; }
            set { number = value; }
        }

        public string FaultType
        {
            get { return faultType; }
            set { faultType = value; }
        }
        

        public string Date
        {
            get { return date; }
            set { date = value; }
        }

        public string Time
        {
            get { return time; }
            set { time = value; }
        }

        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        public string DeviceID
        {
            get { return deviceID; }
            set { deviceID = value; }
        }

        public string Note
        {
            get { return note; }
            set { note = value; }
        }
        
        /// <summary>
        /// Note templates read by gStrNoteByValue with a 1-based value; some entries carry a {0}
        /// placeholder for a line number.
        /// </summary>
        public List<string> m_noteList = new List<string>();
        /// <summary>
        /// These templates are passed to LocalizationXamlManager.GetString before formatting, so
        /// their exact text is the lookup key and changing the wording changes the lookup.
        /// </summary>
        public static string note_SpiLineToEarth = "Ground fault caused in a speaker connected to the {0}.";
        public static string note_SpiLineFault = "Speaker Line {0} of the {1} is short-circuited or Open circuit.";
        public static string note_EOLModuleNFault = "Failure detected in the speaker line {0} connected to the {1}.";
        public static string note_mainAMPFault = "The main Amplifier has blown";
        public static string note_messgFault = "The message memory IC has blown";
        public static string note_acinputFault = "Failure detected in AC power supply";
        public static string note_dcinputFault = "Failure detected in DC power supply";
        public static string note_extinputFault = "Failure detected in External input.";

        /// <summary>
        /// Unlike the speaker-line templates, these take the device name as {0} and the terminal
        /// number as {1}.
        /// </summary>
        public static string note_normalGPILineNFault = "Failure detected in the{0}'s normal control input Terminal {1}.";
        public static string note_emcGPILineNFault = "Failure detected in the {0}'s emergency control input Terminal {1}.";

        public static string note_dcsupplyFault = "Failure detected in Power manager.";
        public static string note_batteryFault = "Failure detected in the battery.";
        public static string note_lognumFullFault = "The number of logs reaches the upper limit.";
        public static string note_errornumFullFault = "The list of recorded errors reaches the upper limit";
        public static string note_avs64exNumFault = "The number of AVS - 64EX does not match the number of system initializations.";
        public static string note_pagemicFault = "Failure detected in the microphone of AVS - 64RPM";
        public string M_DevName = ("AVS-906");
        /// <summary>
        /// STR_NoteII reads this array for indexes 1 to 6, in the same order as strError_ListII.
        /// Slot 0 is never read because index 0 is the fan note, which is built separately with the
        /// device name.
        /// </summary>
        public static string[] STR_NoteIIex = { "", note_dcsupplyFault, note_batteryFault, note_lognumFullFault, note_errornumFullFault, note_avs64exNumFault, note_pagemicFault };

        /// <summary>
        /// Fills the device name for appid into the translated template; STR_NoteI uses it for
        /// index 0.
        /// </summary>
        public static string note_testAMPFault(int appid)
        {
            return string.Format(LocalizationXamlManager.GetString("The test Amplifier module has blown(The test amplifier is fixed inside the {0} for monitoring the output speaker line when the output is turned off) "), CDefine.DefaultDevNameByAPID(appid));
        }
        public static string note_subAMPFault(int appid)
        {
            return string.Format(LocalizationXamlManager.GetString("The Standby Amplifier has blown or the audio line between {0} and AVS - 906SA disconnected"), CDefine.DefaultDevNameByAPID(appid));
        }
        /// <summary>
        /// Returns a device-specific microphone note for the three checked appid values and an
        /// empty string for any other appid.
        /// </summary>
        public static string note_emcMicFault(int appid)
        {
            if (appid == 0x25)
            {
                return LocalizationXamlManager.GetString("Failure detected in the AVS-906 front panel-mounted emergency microphone");
            }
            else if(appid == 0x27)
            {
                return LocalizationXamlManager.GetString("Failure detected in the AVS-64RFM's front panel-mounted emergency microphone");
            }
            else if (appid == 0x28)
            {
                return LocalizationXamlManager.GetString("Failure detected the microphone of AVS-64RPM");
            }
            else
            {
                return string.Empty;
            }
        }
        public static string note_monitorSPFault(int appid) { return string.Format(LocalizationXamlManager.GetString("Failure detected in the monitor speaker of the {0}"), CDefine.DefaultDevNameByAPID(appid)); }
        public static string note_commFault(int appid) { return string.Format(LocalizationXamlManager.GetString("Failure detected in communications in the {0}"), CDefine.DefaultDevNameByAPID(appid)); }
        public static string note_dspFault(int appid) { return string.Format(LocalizationXamlManager.GetString("DSP Failure detected in the {0}"), CDefine.DefaultDevNameByAPID(appid)); }
        public static string note_fanFault(int appid) { return string.Format(LocalizationXamlManager.GetString("Fan Failure detected in the {0}."), CDefine.DefaultDevNameByAPID(appid)); }
        /// <summary>
        /// Maps an index 0..10, which is the position minus 14 with any flag removed, to a note in
        /// the same order as strError_ListI. For example, position 0x80+22 = 150 gives index 8, the
        /// communications note. Device-dependent entries use appid, others translate a fixed
        /// string, and indexes outside 0..10 give an empty string.
        /// </summary>
        public static string STR_NoteI(int index, int appid)
        {
            switch (index)
            {
                case 0:
                    {
                        return note_testAMPFault(appid);
                    }
                case 1:
                    {
                        return LocalizationXamlManager.GetString(note_mainAMPFault);
                    }
                case 2:
                    {
                        return note_subAMPFault(appid);
                    }
                case 3:
                    {
                        return note_emcMicFault(appid);
                    }
                case 4:
                    {
                        return note_monitorSPFault(appid);
                    }
                case 5:
                    {
                        return LocalizationXamlManager.GetString(note_messgFault);
                    }
                case 6:
                    {
                        return LocalizationXamlManager.GetString(note_acinputFault);
                    }
                case 7:
                    {
                        return LocalizationXamlManager.GetString(note_dcinputFault);
                    }
                case 8:
                    {
                        return note_commFault(appid);
                    }
                case 9:
                    {
                        return note_dspFault(appid);
                    }
                case 10:
                    {
                        return LocalizationXamlManager.GetString(note_extinputFault);
                    }
                default:
                    {
                        return string.Empty;
                    }
            }
        }
        /// <summary>
        /// Maps an index 0..6 (position minus 37) to a note: 0 is the fan note with the device
        /// name, 1..6 come from STR_NoteIIex, and any other index gives an empty string. The upper
        /// bound uses strError_ListII.Length, so both arrays must keep the same length and order.
        /// </summary>
        public static string STR_NoteII(int index, int appid)
        {
            if (index == 0)
            {
                return note_fanFault(appid);
            }
            else if (index > 0 && index < strError_ListII.Length)
            {
                return LocalizationXamlManager.GetString(ErrorMessage.STR_NoteIIex[index]);
            }
            else
            {
                return string.Empty;
            }
        }
       
        /// <summary>
        /// Note text that getStrNoteByPosx uses for every unflagged position 1..43.
        /// </summary>
        public static readonly string StreReset = "The failure has been reset ";
        public static int FLATG = 0x80;
        public static string strTailFault = "Fault"; 
        public static string strTailReset = "Reset";
       
        public static string SpLineToEarth = "SP Line To Earth ";
        public static string SpLine = "SP Line  ";
        public static string SOLMode = "EOL Module ";
        public static string NormalGPILine = "Normal GPI Line ";
        public static string EMCGPILine = "EMC GPI Line ";
        /// <summary>
        /// Fault labels for positions 14..24, indexed by position minus 14; the order must match
        /// the STR_NoteI cases.
        /// </summary>
        public static string[] strError_ListI = {
                                                  "Test AMP ",
                                                  "Main AMP ",
                                                  "Sub AMP ",
                                                  "EMC Mic ",
                                                  "Monitor SP ",
                                                  "Message ",
                                                  "AC Input ",
                                                  "DC Input ",
                                                  "Comm ",
                                                  "DSP ",
                                                  "EXT. Input ",
                                                 
                                              };

        /// <summary>
        /// Fault labels for positions 37..43, indexed by position minus 37; the order must match
        /// STR_NoteII and STR_NoteIIex.
        /// </summary>
        public static string[] strError_ListII = {
                                                  "Fan ",
                                                  "DC Supplies ",
                                                  "Battery ",
                                                  "LOG NUM FULL ",
                                                  "ERROR NUM FULL ",
                                                  "AVS-64EX Num ",
                                                  "Paging Mic ",
                                              };
                                               


        /// <summary>
        /// Decodes one record. Bytes 0-1 hold the device id and 2-3 the appid, both high byte
        /// first. Byte 4 is the year offset from 2000, bytes 5-9 are month, day, hour, minute and
        /// second, and byte 10 is the position code. Buffers shorter than 20 bytes leave the object
        /// unchanged, and number is zero-based but shown one-based.
        /// </summary>
        public void setBytetoErrorData(byte[] data, int number)
        {
            if (data.Length < 20)
                return;
            int index = 0;

            Number = (number + 1).ToString();
            // Bytes 0x01,0x2A give 298, which x2 prints as lowercase hex "12a"; x2 only sets a
            // minimum of two digits.
            int devid = data[index++] * 256 + data[index++];
            this.DeviceID = devid.ToString("x2");

            int appid = data[index++] * 256 + data[index++];
            this.appid = appid;
            this.DeviceName = CDefine.DefaultDevNameByAPID(appid);
            Debug.WriteLine("app detected appid is  " + appid + "  devicid is " + deviceID);
            byte tempyear = data[index++];
            int year = 2000 + tempyear;
            int month = data[index++];
            int day = data[index++];
            int hour = data[index++];
            int minute = data[index++];
            int second = data[index++];
            // Parts are not zero-padded, so a minute byte of 5 prints as 5, not 05.
            this.Date = year + "/" + month + "/" + day;
            this.Time = hour + ":" + minute + ":" + second;
            int errorInfo = data[index++];

            this.position = errorInfo;
            // Both the label and the note come from the same raw position byte; the flag decides
            // between Reset and Fault wording.
            this.FaultType = getSterErrorFaultTypeByPos(errorInfo);
            Note = getStrNoteByPosx(errorInfo, appid);
            
            Debug.WriteLine("position number is "+number+" position is "+errorInfo+" strError note is   "+note);

        }

        public static string getStrNoteByPos(int mpos, int apid)
        {
            string str = string.Empty; ;
            if (mpos == 1 || mpos == FLATG + 1)
            {
                str = string.Format(LocalizationXamlManager.GetString(note_SpiLineToEarth) , CDefine.DefaultDevNameByAPID(apid));
            }
            else if ((mpos >= 2 && mpos < 8) || (mpos >= FLATG + 2 && mpos < FLATG + 8)) 
            {
                str = string.Format(LocalizationXamlManager.GetString(note_SpiLineFault), mpos < FLATG ? mpos - 1 : mpos - FLATG - 1, CDefine.DefaultDevNameByAPID(apid));
            }
            else if ((mpos >= 8 && mpos < 14) || (mpos >= FLATG + 8 && mpos < FLATG + 14)) 
            {
                str = string.Format(LocalizationXamlManager.GetString(note_EOLModuleNFault), mpos < FLATG ? mpos - 7 : mpos - FLATG - 7, CDefine.DefaultDevNameByAPID(apid));
            }
            
            else if ((mpos >= 14 && mpos <= 24) || (mpos >= FLATG + 14 && mpos <= FLATG + 24)) 
            {
                // The check mpos <= 24 picks the unflagged range; for example, 0x80+17 = 145 gives
                // index 3, the microphone note.
                int index =  mpos <= 24 ?  mpos - 14 : mpos - 14 - FLATG ;
                    str = string.Format("{0}" , STR_NoteI(index, apid));
            }
            
            else if ((mpos >= 25 && mpos <= 30) || (mpos >= FLATG + 25 && mpos <= FLATG + 30))
            {
                str = string.Format(LocalizationXamlManager.GetString(note_normalGPILineNFault), CDefine.DefaultDevNameByAPID(apid), mpos < FLATG ? mpos - 24 : mpos - FLATG - 24);
            }
            else if ((mpos >= 31 && mpos <= 36) || (mpos >= FLATG + 31 && mpos <= FLATG + 36)) 
            {
                str = string.Format(LocalizationXamlManager.GetString(note_emcGPILineNFault), CDefine.DefaultDevNameByAPID(apid), mpos < FLATG ? mpos - 30 : mpos - FLATG - 30);
            }
            
            else if ((mpos >= 37 && mpos <= 43) || (mpos >= FLATG + 37 && mpos <= FLATG + 43))
            {
                int index = mpos <= 43  ? mpos - 37 : mpos - 37 - FLATG;
                    str = string.Format("{0}", STR_NoteII(index, apid));
            }
            else if (mpos == 44 || mpos == FLATG + 44) 
            {
                str = LocalizationXamlManager.GetString("MSG_SysReboot");//Device is restarted
            }
            return str;
        }
        
        /// <summary>
        /// setBytetoErrorData uses this method. Any unflagged position 1..43 yields the generic
        /// reset note, while flagged positions get the same detailed notes as getStrNoteByPos.
        /// Position 44 yields the reboot message with or without the flag, and values outside these
        /// ranges give an empty string.
        /// </summary>
        public static string getStrNoteByPosx(int mpos, int apid)
        {
            string str = string.Empty; ;

            if (mpos >= 1 && mpos <= 43)
            {
                str = LocalizationXamlManager.GetString(StreReset);
            }
            else if (mpos == FLATG + 1)
            {
                str = string.Format(LocalizationXamlManager.GetString(note_SpiLineToEarth) , CDefine.DefaultDevNameByAPID(apid));
            }
            else if (mpos >= FLATG + 2 && mpos < FLATG + 8)
            {
                str = string.Format(LocalizationXamlManager.GetString(note_SpiLineFault), mpos - FLATG - 1, CDefine.DefaultDevNameByAPID(apid));
            }
            else if (mpos >= FLATG + 8 && mpos < FLATG + 14)
            {
                str = string.Format(LocalizationXamlManager.GetString(note_EOLModuleNFault), mpos - FLATG - 7, CDefine.DefaultDevNameByAPID(apid));
            }
            
            else if (mpos >= FLATG + 14 && mpos <= FLATG+ 24)
            {
                int index =   mpos - 14 - FLATG;
                str = string.Format("{0}" , STR_NoteI(index, apid));
                Debug.WriteLine("comfatl stre is {0}" , str);
            }

            else if (mpos >= FLATG + 25 && mpos <= FLATG + 30)
            {
                str = string.Format(LocalizationXamlManager.GetString(note_normalGPILineNFault), CDefine.DefaultDevNameByAPID(apid), mpos < FLATG ? mpos - 24 : mpos - FLATG - 24);
            }
            else if (mpos >= FLATG + 31 && mpos <= FLATG + 36)
            {
                str = string.Format(LocalizationXamlManager.GetString(note_emcGPILineNFault), CDefine.DefaultDevNameByAPID(apid), mpos < FLATG ? mpos - 30 : mpos - FLATG - 30);
            }

            else if (mpos >= FLATG + 37 && mpos <= FLATG + 43)
            {
                int index = mpos <= 43 ? mpos - 37 : mpos - 37 - FLATG;
              
                str = string.Format("{0}", STR_NoteII(index, apid));
            }
            else if (mpos == 44 || mpos == FLATG + 44)
            {
                // MSG_SysReboot is passed as a lookup key and not formatted.
                str = LocalizationXamlManager.GetString("MSG_SysReboot");//Device is restarted
            }
            return str;
        }


       /// <summary>
       /// Builds the short label from a translated prefix, a line or terminal number where the
       /// range has one, and a translated tail. The tail is Reset for unflagged codes and Fault for
       /// flagged ones. For example, 0x80+26 = 154 gives the normal control line prefix, 2 and
       /// Fault, while 26 gives the same with Reset.
       /// </summary>
       public static string getSterErrorFaultTypeByPos(int mpos)
       {
            string str = string.Empty;
            if ( mpos == 1 || mpos == FLATG + 1)
            {
                str = string.Format("{0}{1}" , LocalizationXamlManager.GetString(SpLineToEarth), mpos == 1 ? LocalizationXamlManager.GetString(strTailReset) : LocalizationXamlManager.GetString(strTailFault));
            }
          
            else if ((mpos >= 2 && mpos < 8) || (mpos >= FLATG+ 2 && mpos < FLATG+8))
            {
                str = string.Format("{0}{1}{2}" , LocalizationXamlManager.GetString(SpLine) ,  mpos < FLATG? mpos - 1 : mpos - FLATG - 1, mpos < FLATG ? LocalizationXamlManager.GetString(strTailReset) : LocalizationXamlManager.GetString(strTailFault));
            }
            else if ((mpos >= 8 && mpos < 14) || (mpos >= FLATG+ 8 && mpos < FLATG+14))
            {
                str = string.Format("{0}{1}{2}", LocalizationXamlManager.GetString(SOLMode), mpos < FLATG ?mpos - 7 :  mpos - FLATG - 7, mpos < FLATG ? LocalizationXamlManager.GetString(strTailReset) : LocalizationXamlManager.GetString(strTailFault));
            }
            else if ((mpos >= 14 && mpos <= 24) || (mpos >= FLATG+ 14 && mpos <= FLATG+24))
            {
                int index = mpos <= 24 ? mpos - 14 : mpos - 14 - FLATG;
                // The label list index is the position minus 14, with the flag removed first when
                // it is set.
                str = string.Format("{0}{1}", LocalizationXamlManager.GetString(strError_ListI[index]), (mpos < FLATG ? LocalizationXamlManager.GetString(strTailReset) : LocalizationXamlManager.GetString(strTailFault)));
            }
            else if ((mpos >= 25 && mpos <= 30) || (mpos >= FLATG+25 && mpos <= FLATG+30))
            {
                str = string.Format("{0}{1}{2}", LocalizationXamlManager.GetString(NormalGPILine), (mpos < FLATG ? mpos - 24 : mpos - FLATG - 24), (mpos < FLATG ? LocalizationXamlManager.GetString(strTailReset) : LocalizationXamlManager.GetString(strTailFault)));
            }
            else if ((mpos >= 31 && mpos <= 36) || (mpos >= FLATG+31 && mpos <= FLATG+36))
            {
                str = string.Format("{0}{1}{2}", LocalizationXamlManager.GetString(EMCGPILine) ,(mpos < FLATG ? mpos - 30 : mpos - FLATG - 30), (mpos < FLATG ? LocalizationXamlManager.GetString(strTailReset) : LocalizationXamlManager.GetString(strTailFault)));
            }
            else if ((mpos >= 37 && mpos <= 43) || (mpos >= FLATG+37 && mpos <= FLATG+43))
            {
                int index = mpos <= 43  ? mpos - 37 : mpos - 37 - FLATG;
                str = string.Format("{0}{1}" , LocalizationXamlManager.GetString(strError_ListII[index]), (mpos < FLATG ? LocalizationXamlManager.GetString(strTailReset) : LocalizationXamlManager.GetString(strTailFault)));
            }
            else if (mpos == 44 || mpos == 44 + FLATG)
            {
                // Position 44 has no Reset or Fault tail in either form.
                str = LocalizationXamlManager.GetString("MSG_SysReboot");//Device is restarted
            }
            return str;
       }

        /// <summary>
        /// Returns the m_noteList template at mv-1, so mv is 1-based and the list must hold at
        /// least mv entries or the indexer throws. For mv 2..13 and 17..28 it fills {0} with a line
        /// number, and other values return the template unformatted. Each six-value block restarts
        /// numbering at 1: 2..7, 8..13, 17..22 and 23..28 map to 1..6, so mv 20 gives 4.
        /// </summary>
        public string gStrNoteByValue(int mv)
        {
             string strErrNote = m_noteList[mv - 1];

            if ((mv >= 2 && mv <= 13) || (mv >= 16+ 1 && mv <= 28))
            {
                int lineNumber = 0;
                if (mv >= 2 && mv <= 7)
                {
                    lineNumber = mv - 1;
                }
                    
                else if (mv >= 8 && mv <= 13)
                {
                    lineNumber = mv - 7;
                }
                    
                else if (mv >= 16+1 && mv <= 22)
                {
                    lineNumber = mv - 16;
                }
                    
                else if (mv >= 23 && mv <= 28)
                {
                    lineNumber = mv - 22;
                }
                    
                strErrNote = string.Format(strErrNote, lineNumber);
            }
               
            return strErrNote;
        }

        public ErrorMessage()
        {
            caculateNoteDisplay();
        }
        
        public void caculateNoteDisplay()
        {
        }
        
        

    }

   
}
