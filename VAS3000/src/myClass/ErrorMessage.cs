/*
 * Decodes one error record from the device's byte layout into display strings, and looks up
 * localized fault-type and note texts. setBytetoErrorData reads fixed offsets: the year at 0 to 1,
 * month to minute at 2 to 5, the device id at 16 to 17, the fault type at 18, the app id at 21 and
 * the position at 22. The static lookups return the same resource strings again from stored codes,
 * so the list page can rebuild texts after a language change. The errorPage and errstr fields are
 * set only by getStrNoteByPosAndReturnId and serve as its result.
 */
using DanteLib;
using SerializeLib;
using VAS3000.Language;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace VAS3000.myClass
{
    /// <summary>
    /// Values 0 to 7 in declaration order; getStrNoteByPosAndReturnId compares a record's position
    /// byte against them.
    /// </summary>
    public enum ErrorPage
    {
        AVS906_1_1 = 0, //'/ / / スピーカラインでのショート故障
        AVS906_1_2,     //'/ / / SP電源電圧異常
        AVS906_1_3,     //'/ / / SP電源電流異常
        AVS906_1_4,     //'/ / / SP電源モジュール失陥

        AVS906_2_1,     //'/ / / AC入力系統
        AVS906_2_2,     //'/ / / AC電源電流過電流
        AVS906_2_3,     //'/ / / AC温度異常
        AVS906_2_4,     //'/ / / AC電源異常
    }

    /// <summary>
    /// Serves both as a decoded record, holding display strings plus position and appid, and as the
    /// result of the position lookups, which fill only errorPage and errstr.
    /// </summary>
    public class ErrorMessage
    {
        /// <summary>
        /// appid and position are raw bytes 21 and 22 of the record, kept so that texts can be
        /// looked up again later.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public int appid;      //'/ / / APP ID識別
        [MarshalAs(UnmanagedType.U4)]
        public int position;
        public string Number { get; set; }

        public string Date { get; set; }

        public string Time { get; set; }

        public string DeviceName { get; set; }

        public string DeviceID { get; set; }

        public string FaultType { get; set; }

        public string Note { get; set; }


        public void setBytetoErrorData(byte[] data, int number)
        {
            // number is zero-based and padded to four digits: 0 gives 0001 and 41 gives 0042,
            // while 10000 and above keep all their digits.
            this.Number = (number+1).ToString().PadLeft(4, '0');
            int year = CDataChanger.BytesToInt16(data, 0);
            int mon = data[2];
            int day = data[3];
            int hour = data[4];
            int min = data[5];
            this.Date =" "+ year +"/" + mon + "/" + day;
            // The parts are not zero-padded and each string starts with a space. Seconds are not
            // in the record, so Time always ends in :00; for example, hour 9 and minute 5 give "
            // 9:5:00".
            this.Time =" "+ hour + ":" + min + ":" + "00";

            // The device name is the same fixed text for every record.
            this.DeviceName ="AVS-906";

            int id = CDataChanger.BytesToInt16(data, 16);

            this.DeviceID = id.ToString();

            // Fault codes 1 to 4 map to their own texts; any other byte, including 0, gives the
            // EF_ERROR_NOTTING text.
            switch (data[18])
            {
                case 0x01:
                    this.FaultType = ErrorControlResource.getString("EF_ERROR1");
                    break;
                case 0x02:
                    this.FaultType = ErrorControlResource.getString("EF_ERROR2");
                    break;
                case 0x03:
                    this.FaultType = ErrorControlResource.getString("EF_ERROR3");
                    break;
                case 0x04:
                    this.FaultType = ErrorControlResource.getString("EF_ERROR4");
                    break;
                default:
                    this.FaultType = ErrorControlResource.getString("EF_ERROR_NOTTING");
                    break;
            }

            this.position = data[22];
            this.appid = data[21];
            // Note is filled only for this app id; for any other app id it stays null.
            if (data[21] == CommandID.CMD_CODE_APP_VAS3606_R_CONT)
            {
                // The position byte is cast to AVS906_ERRPAGEPOS, and a value outside the listed
                // cases falls through to the SPPowerVal text.
                switch ((AVS906_ERRPAGEPOS)this.position)
                {
                    case AVS906_ERRPAGEPOS.AVS906_SPLineShort_POS:
                        this.Note = ErrorControlResource.getString("EN_AVS906_SPLineShort");
                        break;
                    case AVS906_ERRPAGEPOS.AVS906_SPPowerVal_POS:
                        this.Note = ErrorControlResource.getString("EN_AVS906_SPPowerVal");
                        break;
                    case AVS906_ERRPAGEPOS.AVS906_SPPowerCurrent_POS:
                        this.Note = ErrorControlResource.getString("EN_AVS906_SPPowerCurrent");
                        break;
                    case AVS906_ERRPAGEPOS.AVS906_SPPowerProblem_POS:
                        this.Note = ErrorControlResource.getString("EN_AVS906_SPPowerProblem");
                        break;
                    case AVS906_ERRPAGEPOS.AVS906_ACInputSystem_POS:
                        this.Note = ErrorControlResource.getString("EN_AVS906_ACInputSystem");
                        break;
                    case AVS906_ERRPAGEPOS.AVS906_ACPowerOL_POS:
                        this.Note = ErrorControlResource.getString("EN_AVS906_ACPowerOL");
                        break;
                    case AVS906_ERRPAGEPOS.AVS906_ACTemperature_POS:
                        this.Note = ErrorControlResource.getString("EN_AVS906_ACTemperature");
                        break;
                    case AVS906_ERRPAGEPOS.AVS906_ACPowerVal_POS:
                        this.Note = ErrorControlResource.getString("EN_AVS906_ACPowerVal");
                        break;
                    default:
                        this.Note = ErrorControlResource.getString("EN_AVS906_SPPowerVal");
                        break;

                }
            }
        }

        /// <summary>
        /// Same code-to-text mapping as the data[18] switch in setBytetoErrorData, but it takes the
        /// code as an argument.
        /// </summary>
        internal static string getSterErrorFaultTypeByPos(int faultType)
        {
            switch (faultType)
            {
                case 0x01:
                    return ErrorControlResource.getString("EF_ERROR1");
                case 0x02:
                    return ErrorControlResource.getString("EF_ERROR2");
                case 0x03:
                    return ErrorControlResource.getString("EF_ERROR3");
                case 0x04:
                    return ErrorControlResource.getString("EF_ERROR4");
                default:
                    return ErrorControlResource.getString("EF_ERROR_NOTTING");
            }
        }

        /// <summary>
        /// Returns only the text half of the lookup result.
        /// </summary>
        internal static string getStrNoteByPosx(int position, int appid)
        {

            return getStrNoteByPosAndReturnId(position, appid).errstr;
        }

        internal static ErrorMessage getErroInfoObjByPosx(int position, int appid)
        {
            return getStrNoteByPosAndReturnId(position, appid);
        }

        /// <summary>
        /// A position of 0 to 7 selects the ErrorPage value of that number and its note text; for
        /// example, 5 gives AVS906_2_2 and the ACPowerOL text. Any other position gives the
        /// SPPowerVal text together with AVS906_2_4. appid is not used in the switch.
        /// </summary>
        internal static ErrorMessage getStrNoteByPosAndReturnId(int position, int appid)
        {
            // A fresh ErrorMessage serves as a carrier, and only its errstr and errorPage are set.
            ErrorMessage message = new ErrorMessage();
            switch (position)
            {
                case (int)ErrorPage.AVS906_1_1:
                    message.errstr = ErrorControlResource.getString("EN_AVS906_SPLineShort");
                    message.errorPage = ErrorPage.AVS906_1_1;
                    break;
                case (int)ErrorPage.AVS906_1_2:
                    message.errstr = ErrorControlResource.getString("EN_AVS906_SPPowerVal");
                    message.errorPage = ErrorPage.AVS906_1_2;
                    break;
                case (int)ErrorPage.AVS906_1_3:
                    message.errstr = ErrorControlResource.getString("EN_AVS906_SPPowerCurrent");
                    message.errorPage = ErrorPage.AVS906_1_3;
                    break;
                case (int)ErrorPage.AVS906_1_4:
                    message.errstr = ErrorControlResource.getString("EN_AVS906_SPPowerProblem");
                    message.errorPage = ErrorPage.AVS906_1_4;
                    break;

                case (int)ErrorPage.AVS906_2_1:
                    message.errstr = ErrorControlResource.getString("EN_AVS906_ACInputSystem");
                    message.errorPage = ErrorPage.AVS906_2_1;
                    break;
                case (int)ErrorPage.AVS906_2_2:
                    message.errstr = ErrorControlResource.getString("EN_AVS906_ACPowerOL");
                    message.errorPage = ErrorPage.AVS906_2_2;
                    break;
                case (int)ErrorPage.AVS906_2_3:
                    message.errstr = ErrorControlResource.getString("EN_AVS906_ACTemperature");
                    message.errorPage = ErrorPage.AVS906_2_3;
                    break;
                case (int)ErrorPage.AVS906_2_4:
                    message.errstr = ErrorControlResource.getString("EN_AVS906_ACPowerVal");
                    message.errorPage = ErrorPage.AVS906_2_4;
                    break;
                default:
                    message.errstr = ErrorControlResource.getString("EN_AVS906_SPPowerVal");
                    message.errorPage = ErrorPage.AVS906_2_4;
                    break;

            }
            return message;
        }

        public ErrorPage errorPage;
        public string errstr;
    }
}
