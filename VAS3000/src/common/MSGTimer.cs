using System.Diagnostics;
using VAS3000.Adapter;

namespace VAS3000.common
{
    /// <summary>
    /// One message timer of a VAS3606: the combo indexes the timer window edits (SecondIndex is
    /// the second itself) and the strings its grid shows. CVASData turns the timers into the
    /// device's 13-byte rows and back.
    /// </summary>
    public class MSGTimer
    {
        /// <summary>
        /// A row counts on the device only while this is 0xAA.
        /// </summary>
        public byte validFlag = 0xAA;
        public int TimerNoIndex;
        public int TimerModeIndex;
        public int YearIndex;
        public int MonthIndex;
        public int DayIndex;
        public int WeekIndex;
        public int HourIndex;
        public int MinuteIndex;
        public int SecondIndex;
        public int MessageNoIndex;
        public int PlayStatusIndex;
        public int PlayModeIndex;
        public int ZoneSelectIndex;

        public string TimerNo { get { return (TimerNoIndex + 1).ToString(); } }
        public string TimerMode { get { return CDefine.TimerModeArray[TimerModeIndex]; } }
        public string DateStr { get { return string.Format("{0}/{1}/{2}", YearIndex + 2000, MonthIndex + 1, DayIndex + 1); } }
        public string Week { get { return CDefine.WeekArray[WeekIndex]; } }
        public string Time { get { return string.Format("{0:D2}:{1:D2}:{2:D2}", HourIndex, MinuteIndex, SecondIndex); } }
        public virtual string MessageNo { get { return "User Message " + (MessageNoIndex + 1); } }
        public string PlayStatus { get { return CDefine.PlayStatusArray[PlayStatusIndex]; } }
        public string PlayMode { get { return CDefine.PlayModeArray[PlayModeIndex]; } }
        public virtual string ZoneSelectStr { get { return zoneName(CVASData.mCVASData.nameofSubZones(true)); } }

        protected string zoneName(System.Collections.Generic.List<string> zones)
        {
            // The last entry of the list stands for no zone.
            return zones[ZoneSelectIndex < zones.Count ? ZoneSelectIndex : zones.Count - 1];
        }

        public void printZonstr()
        {
            Debug.WriteLine("timer " + TimerNo + " zone: " + ZoneSelectStr);
        }

        /// <summary>
        /// A separate timer with the same values.
        /// </summary>
        public MSGTimer Copy()
        {
            return (MSGTimer)MemberwiseClone();
        }
    }

    /// <summary>
    /// One timer of an AVS-100 BGM (15-byte rows): a message, a song or cancelling the BGM, with a
    /// GPIO output (0-5).
    /// </summary>
    public class MSGTimer_100BGM : MSGTimer
    {
        public int SongNoIndex;
        public int FunctionIndex;
        public int GPIO;

        public override string MessageNo { get { return (MessageNoIndex + 1).ToString(); } }
        public string SongNo { get { return (SongNoIndex + 1).ToString(); } }
        public string Functions { get { return CDefine.MSGFunctionArray_BGM[FunctionIndex]; } }
        public override string ZoneSelectStr { get { return zoneName(CAVS100Data.mCAVS100Data.nameofSubZones(true)); } }
    }

    /// <summary>
    /// One background-music file on an AVS-100 BGM.
    /// </summary>
    public class BGMFile
    {
        public int SongIndex;
        public string BGMFileName;
    }
}
