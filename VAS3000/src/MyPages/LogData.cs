/*
 * Decodes one log entry from raw device bytes into strings for display. setBytetoLogData reads the
 * same header layout as the fault records, then uses a kind byte to pick a translated kind name
 * and note. The numeric kind and the appid are kept alongside the text.
 */
using System;
using VAS3000.Language;
using VAS3000.Adapter;

namespace VAS3000.MyPages
{
    [Serializable]
    public class LogData
    {
        //number
        public string Number
        {
            get;
            set;
        }

        //date
        public string Date
        {
            get;
            set;
        }

        //time
        public string Time
        {
            get;
            set;
        }

        //deviece name
        public string DeviceName
        {
            get;
            set;
        }

        public string DeviceID
        {
            get;
            set;
        }

        public string Kind
        {
            get;
            set;
        }

        public string Note
        {
            get;
            set;
        }
        /// <summary>
        /// Holds the kind clamped to 0..7, while Kind holds the translated text.
        /// </summary>
        public int kind { get; set; }
        public int appid { get; set; }
        int[] numberArray = new int[1000];

       
        /// <summary>
        /// Log notes indexed by the clamped kind 0..7; entries 1..4 describe types of emergency
        /// broadcast.
        /// </summary>
        public static string[] STR_LogNote = { "", 
                                                "Emergency microphone broadcast triggered by AVS-900 or AVS-64RFM",
                                                 "Emergency message broadcast triggered by AVS-900 or AVS-64RFM", 
                                                 "Emergency evacuation broadcast triggered by AVS-900 or AVS-64RFM", 
                                                 "Emergency alert broadcast triggered by AVS-900 or AVS-64RFM", 
                                                 "5", "5","5","5",
                                               };
        



        /// <summary>
        /// Bytes 0-1 hold the device id and 2-3 the appid, both high byte first. Byte 4 is the year
        /// offset from 2000, bytes 5-9 are month through second, and byte 10 is the kind. Buffers
        /// shorter than 16 bytes leave the object unchanged.
        /// </summary>
        public void setBytetoLogData(byte[] data, string index)
        {
            if (data.Length < 16)
                return;
            int j = 0;

            
            int devid = data[j++] * 256 + data[j++];
            this.DeviceID = devid.ToString("x2");
            int appid = data[j++] * 256 + data[j++];
            this.appid = appid;
            this.DeviceName = CDefine.DefaultDevNameByAPID(appid);

            byte tempyear = data[j++];
            int year = 2000 + tempyear;
            int month = data[j++];
            int day = data[j++];
            int hour = data[j++];
            int minute = data[j++];
            int second = data[j++];
            this.Date = year + "/" + month + "/" + day;
            this.Time = hour + ":" + minute + ":" + second;
            CommLibrary.IPProces.printAryByte("log data here print --  ",data);
            int Note_Value = data[j++];
            // Kinds above 7 fall back to 0, which keeps the STR_LogNote lookup within its nine
            // entries.
            if (Note_Value > 7)
                Note_Value = 0;
            this.kind = Note_Value;
            this.Kind = LocalizationXamlManager.GetString(CDefine.LogKinds[Note_Value]);

            this.Note = LocalizationXamlManager.GetString(STR_LogNote[Note_Value]);
        }
    }
}
