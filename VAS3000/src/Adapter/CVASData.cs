/*
 * Keeps the in-memory model of each configurable device in the audio system and converts it to and
 * from the byte frames those devices exchange. Incoming replies reach the iRead_ methods, which
 * copy fields from fixed offsets, most starting at byte 11 after the frame header, into the cover
 * objects, channel-edit objects and arrays held here. The send_ and sendCMD_ methods read the same
 * fields back out in the same order and pass the bytes to CMDSender with the static client. Frames
 * too large for one datagram go through SendCutData, which splits them on the first call and
 * resends single stored parts on later calls; the RPM loader watcher asks for parts again. Many
 * sends are throttled by isReady, which the constructor's 90 ms timer sets and each gated send
 * clears, and ShareData must run first because it creates mCVASData and binds client.
 */
using CommLibrary;
using DanteLib;
using Lib.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using VAS3000.common;
using VAS3000.MyPages.FactoryPages;
using VAS3000.PagesLevelII;
using VAS3000.Protocol.SYSTEM;
using VAS3000.Scanner;
using static Lib.Controls.FFTConstaint;

namespace VAS3000.Adapter
{
    /// <summary>
    /// ShareData keeps one instance in mCVASData. getMainDeviceCount, getMainDevices and
    /// send_RPM_Data_toDevice read that static instance rather than this one, so they only see this
    /// object's data when it is the shared instance.
    /// </summary>
    internal class CVASData
    {
        #region fields

        public readonly IDConfigAdapter iDConfigAdapter = new IDConfigAdapter();

        #region MSGTimer parameter

        /// <summary>
        /// 100 rows of 13 bytes make the 1300-byte timer payload. iRead_3606MSGTimerSet reads it
        /// from offset 11, and sendCMD_LoadtoVas3606_MSTimerSet writes it back row by row.
        /// </summary>
        public const int Max_MSGTimerRow = 100;

        public const int Max_MSGTimerColumn = 13;
        /// <summary>
        /// Raw timer table, one row per timer. The columns are: 0 valid flag (170 marks a used
        /// row), 1 mode, 2 year, 3 month counted from 1, 4 day counted from 1, 5 hour, 6 week, 7
        /// minute, 8 second, 9 message number, 10 play-status code, 11 play-mode code, 12 zone
        /// select.
        /// </summary>
        public byte[][] m_msgTimerArray = new byte[Max_MSGTimerRow][];

        /// <summary>
        /// Editable form of m_msgTimerArray. convertArrayToMSGTimer rebuilds it from the raw rows
        /// and convertMSGTimer_toArray writes it back, so the list and the array only agree after
        /// one of those calls.
        /// </summary>
        public List<MSGTimer> m_MSGTimerList;
        #endregion

        #region FBC parameter

        public const int FBCParamLen = 6;

        /// <summary>
        /// 96 sets the size of the temporary key-function and message-selection buffers and of the
        /// message-selection block inside the RPM frame.
        /// </summary>
        public const int FBCQH = 96;

        public const int FBCQL = 48;

        /// <summary>
        /// Set by ShareData from NetUdpClient.netUdpClient. Most sends pass it to CMDSender, and
        /// isConnected reports false while it is null.
        /// </summary>
        public static Cilent client;

        /// <summary>
        /// Shared instance that ShareData creates on first use. Static members and several instance
        /// methods read device lists and the RPM cover through it.
        /// </summary>
        public static CVASData mCVASData;

        /// <summary>
        /// The constructor sets device 4096 and app 6. setCurrentDevId later copies devProvision's
        /// device ID here and puts app 6 back.
        /// </summary>
        public CommLibrary.DeviceProvision activeDevProvision = new CommLibrary.DeviceProvision();

        public int m_appidRefresh = 0;

        public int m_devidRefresh = 0;

        /// <summary>
        /// Filled in key order by getInfoFromNdevices. GetDeviceCountByData, getDeviceByIndex and
        /// getDifferenceValue walk it in list order, so that order decides which flat row or column
        /// index belongs to which device.
        /// </summary>
        public List<DanteLib.DanteDeviceInfo> m_DanteDeviceInfos;

        /// <summary>
        /// Devices seen on the network, one entry per appID/devID pair as AddToVASDevList keeps it.
        /// Entries with app 37 or 38 count as main devices in getMainDeviceCount and
        /// getMainDevices.
        /// </summary>
        public List<DevNamInfo> m_DevList;

        /// <summary>
        /// Its pDeviceID is the base for devIDDiffNum. From that value the reply counters in
        /// getNormalAckTimeNum and getSpecialRecall are derived.
        /// </summary>
        public DeviceProvision devProvision = new DeviceProvision();

        /// <summary>
        /// Send throttle shared by every gated command. A gated send goes out only while this is
        /// true and then clears it. scanIDtimer_Tick sets it again every 90 ms, so a second gated
        /// call inside the same tick window is dropped without notice.
        /// </summary>
        public bool isReady = true;

        public byte m_maxZoneSetting;

        /// <summary>
        /// Keyed by Dante DeviceID, each array holds one name per channel. getInfoFromNdevices and
        /// sendNetworkRouting index these dictionaries without checking for the key, so a missing
        /// device throws.
        /// </summary>
        public Dictionary<int, string[]> LocalRxNames = new Dictionary<int, string[]>();

        public Dictionary<int, string[]> LocalTxNames = new Dictionary<int, string[]>();

        /// <summary>
        /// Seven channels. Channels 0–4 travel as group 0 with their own index. Channels 5 and 6
        /// travel as group 1 with index 0 and 1, as sendCMD_ChannelEQ, sendCMD_Compressor and
        /// sendCMD_EQFlat show.
        /// </summary>
        public CHEdit[] m_ChanelEdit = new CHEdit[7];

        /// <summary>
        /// Single channel of bands for the 40D device. Its gain indexes are stored as 72 minus the
        /// wire value and converted back the same way when sent.
        /// </summary>
        public CHEdit m_40DChanelEdit = new CHEdit(10);

        public CHEdit m_PXEChanelEdit = new CHEdit(10);

        /// <summary>
        /// Holds a state flag and a reply counter. The Status methods below set both, and the
        /// counter values come from getNormalAckTimeNum or getSpecialRecall.
        /// </summary>
        public CommunicateStatus m_CommuStatus = new CommunicateStatus();

        public List<DevNamInfo> RVC_100DList = new List<DevNamInfo>();
        public VAS3000.PagesLevelII.IORVC100D m_RVC100D;

        public IORFM m_RPMCover;
        public IOVAS3606 m_Vas3606Cover;
        /// <summary>
        /// Written by iRead_PageZone from byte 11 of the reply.
        /// </summary>
        public byte m_pageZone = 0x0;

        /// <summary>
        /// Target of the password read/write and the system-initialize command.
        /// </summary>
        public DeviceProvision mainDevProvision = new DeviceProvision();


        public List<DeviceProvision> m_PDevList = new List<DeviceProvision>();

        public Dictionary<int, string[]> RemoteDeviceName = new Dictionary<int, string[]>();

        public Dictionary<int, string[]> RemoteTxNames = new Dictionary<int, string[]>();
        public IODSS808 m_DSS808Cover;
        /// <summary>
        /// 24 zone rows of 50 bytes each. A byte of 0x3f marks a row as fully selected
        /// (selectAllSubZones) and zero marks it as cleared.
        /// </summary>
        public byte[][] m_SubZonedata = new byte[24][];
        /// <summary>
        /// One 16-byte name per zone row, the second part of each 67-byte record in the zone-preset
        /// frame.
        /// </summary>
        public byte[][] SubZoneName = new byte[24][];

        /// <summary>
        /// Emptied by sendCMD_ScanSystemDevices before each scan request.
        /// </summary>
        public List<DeviceProvision> systemProvisions = new List<DeviceProvision>();


        /// <summary>
        /// Edit buffer for key functions. loadKeyFunc_MsgSel_toTempSave fills it from the RPM
        /// cover, setKeyFunction changes single entries, and saveKeyFunc_Msgsel copies all 96 bytes
        /// back.
        /// </summary>
        public byte[] m_tempRPMKeyFun = new byte[96];
        public byte[] m_tempMsgSelindex = new byte[96];

        /// <summary>
        /// Four status bytes copied by iRead_64Surveilance from offsets 11–14.
        /// </summary>
        public byte[] m_vas64RPM = new byte[4];

        /// <summary>
        /// Five status bytes copied by iRead_40dSurveilance from offsets 11–15.
        /// </summary>
        public byte[] m_vas40d = new byte[5];

        public IO40D miO40DCover;

        /// <summary>
        /// Ten status bytes copied by iRead_pxeSurveilance from offsets 11–20.
        /// </summary>
        public byte[] m_vaspxe = new byte[10];

        public IOPXE miOPXECover;

        private bool isLoadNow = false;

        /// <summary>
        /// Stored parts of split frames, keyed by command code. Resend requests for one command
        /// therefore reuse that command's parts and leave other commands' parts alone.
        /// </summary>
        private Dictionary<int, List<List<byte>>> CutDataPairs = new Dictionary<int, List<List<byte>>>();

        public bool isBeginReadInitalDevList = true;

        public bool isOffLineDevOpen = true;

        /// <summary>
        /// Maps a play-status index to its wire code: index 0 is sent as 2 and index 1 as 0.
        /// convertArrayToMSGTimer reads 2 back as index 0 and anything else as 1.
        /// </summary>
        public static int[] mV_PlayStus = new int[] { 2, 0 };

        /// <summary>
        /// Maps a play-mode index to its wire code: index 0 is sent as 1 and index 1 as 4. Reading
        /// maps 1 to index 0 and anything else to 1.
        /// </summary>
        public static int[] mV_playMode = new int[] { 1, 4 };

        /// <summary>
        /// addTo_systemDevList appends to this list, one entry per device that no existing entry's
        /// isSame matches.
        /// </summary>
        public List<CID> m_DevBiaozhunList = new List<CID>();

        /// <summary>
        /// 16-byte device name. It is filled from a cover by the getDevNameFrom methods or from a
        /// reply by iRead_MatrixA8DeviceInfo.
        /// </summary>
        public byte[] m_DeviceName = new byte[16];

        public byte m_MCUVer = 0x0;

        /// <summary>
        /// Four characters, as iread_Password decodes them from bytes 11–14. writePassword sends
        /// them back padded to four bytes, followed by loackFlag.
        /// </summary>
        public string password = "0000";   

        public bool isManualLock = false;        

        #endregion

        #region 数据处理类

        /// <summary>
        /// 60 entries, each filled by setRFMDefault with a 16-byte "Zone n" name.
        /// </summary>
        private static byte[][] defaulZonetName = new byte[60][];

        private const int MilliCycle = 80;

        public const byte HByte = 0xF0;

        public const byte LByte = 0x0F;

        public const byte SHIFT = 4;

        /// <summary>
        /// 256, the byte base. value / 256 and value % 256 give the high and low byte of app and
        /// device IDs, and hi * 256 + lo rebuilds two-byte command codes and the times in
        /// iRead_DspCurrentScene.
        /// </summary>
        public const int MAX_TIME = 256;

        public const int MAX_EQ = 7;

        /// <summary>
        /// Static, so every instance's constructor adds its own tick handler to this single timer.
        /// </summary>
        private static readonly DispatcherTimer scanIDtimer = new DispatcherTimer();

        /// <summary>
        /// Lock state read from byte 15 of the password reply and sent as the fifth password byte.
        /// </summary>
        public bool loackFlag;

        /// <summary>
        /// Tracks the parts of a split RPM load. send_RPM_Data_toDevice arms it with the device IDs
        /// and part count, and its change event asks for a part to be sent again.
        /// </summary>
        public VAS3000.common.CUDPWatcher m_rpmLoaderWahter = new common.CUDPWatcher(6, 3);
        /// <summary>
        /// Allocates all buffers before use: timer rows, zone rows and names, the device covers and
        /// seven channel edits. It then starts the throttle timer, sets default provisions,
        /// flattens every channel through resetData and subscribes to the RPM watcher.
        /// </summary>
        public CVASData()
        {

            if (m_tempMsgSelindex == null)
            {
                m_tempMsgSelindex = new byte[FBCQH];
            }

            if (m_tempRPMKeyFun == null)
                m_tempRPMKeyFun = new byte[FBCQH];

            if (m_vas64RPM == null)
                m_vas64RPM = new byte[3];
            Array.Clear(m_vas64RPM, 0, 3);

            if (m_MSGTimerList == null)
                m_MSGTimerList = new List<MSGTimer>();

            if (m_msgTimerArray == null)
                m_msgTimerArray = new byte[Max_MSGTimerRow][];
            // Each row gets its own 13-byte array, because the copy and clear loops index
            // m_msgTimerArray[i][j] directly.
            for (int i = 0; i < Max_MSGTimerRow; i++)
                m_msgTimerArray[i] = new byte[Max_MSGTimerColumn];

            if (m_DevBiaozhunList == null)
            {
                m_DevBiaozhunList = new List<CID>();
            }
            // The rows must exist before initalSubZoneData, which clears each one by index.
            for (int j = 0; j < 24; j++)
            {
                m_SubZonedata[j] = new byte[50];
            }
            initalSubZoneData();

            for (int k = 0; k < 24; k++)
            {
                SubZoneName[k] = new byte[16];
            }

            if (m_RPMCover == null)
                m_RPMCover = new IORFM();

            if (m_DSS808Cover == null)
                m_DSS808Cover = new IODSS808();

            if (miO40DCover == null)
                miO40DCover = new IO40D();

            if (miOPXECover == null)
                miOPXECover = new IOPXE();

            if (m_Vas3606Cover == null)
                m_Vas3606Cover = new IOVAS3606();

            if (m_RVC100D == null)
            {
                m_RVC100D = new IORVC100D();
            }

            // All seven channel edits must exist before resetData, which writes bands and limiter
            // values on every one of them.
            for (int index = 0; index < 7; index++)
            {
                m_ChanelEdit[index] = new CHEdit(10);
            }

            m_40DChanelEdit = new CHEdit(10);

            m_DevList = new List<DevNamInfo>();

            // Every 90 ms tick sets isReady, so gated sends are limited to about one per tick
            // across all gated methods.
            scanIDtimer.Tick += scanIDtimer_Tick;
            scanIDtimer.Interval = new TimeSpan(0, 0, 0, 0, 90);
            scanIDtimer.Start();

            // Default active target until setCurrentDevId picks a device from m_DevList.
            activeDevProvision.pDeviceID = 4096;
            activeDevProvision.pAppID = 6;

            m_DanteDeviceInfos = new List<DanteLib.DanteDeviceInfo>();

            resetData();
            if(m_rpmLoaderWahter==null)
                m_rpmLoaderWahter = new common.CUDPWatcher(6);
            // Lets the watcher ask this instance to resend RPM parts through
            // M_rpmLoaderWahter_onUDPWahterEventChange.
            m_rpmLoaderWahter.onUDPWahterEventChange += M_rpmLoaderWahter_onUDPWahterEventChange;
            
        }

        /// <summary>
        /// Called by the RPM watcher. On error the load restarts at part 0. Otherwise it sends the
        /// part index the watcher reports as needed, and a negative index means nothing is pending.
        /// </summary>
        private void M_rpmLoaderWahter_onUDPWahterEventChange(int appid, int devid)
        {
            if (m_rpmLoaderWahter.isError)
            {
                send_RPM_Data_toDevice(appid, devid, 0);
            }
            else
            {
                if (!(m_rpmLoaderWahter.gNeedProcesindex() < 0))
                {
                    int index = m_rpmLoaderWahter.gNeedProcesindex();
                    Debug.WriteLine("dispatch by wather timer send now....vaszone package load index is {0}",index);

                    send_RPM_Data_toDevice(appid, devid, index);
                }
            }
        }

        #endregion

        #region sence parameter

        #endregion

        #endregion

        /// <summary>
        /// Reports false until ShareData has bound client; after that the client decides.
        /// </summary>
        public static bool isConnected()
        {
            if (client != null)
                return client.isConnected();
            return false;
        }

        #region ZoneSetting Manage

        /// <summary>
        ///     zIndex > 0 to 23
        /// </summary>
        /// <param name="zindex"></param>
        public void clearCurrentSubZone(int zindex)
        {
            // Indexes outside 0–23 are ignored rather than thrown on.
            if ((zindex >= 0) && (zindex < 24))
                Array.Clear(m_SubZonedata[zindex], 0, 50);
        }

        /// <summary>
        ///     zIndex > 0 to 23
        /// </summary>
        /// <param name="zindex"></param>
        public void selectAllSubZones(int zindex)
        {
            if ((zindex >= 0) && (zindex < 24))
            {
                // Replaces the row with a new 50-byte array of 0x3f, so any earlier reference to
                // the old row array keeps its old contents.
                m_SubZonedata[zindex] = Enumerable.ToArray(Enumerable.Repeat((byte)0x3f, 50));
            }
        }

        /// <summary>
        ///     initial all subZonedata
        /// </summary>
        public void initalSubZoneData()
        {
            for (int i = 0; i < 24; i++)
            {
                clearCurrentSubZone(i);
            }
        }

        /// <summary>
        /// index must be 0–23, since SubZoneName has 24 rows and there is no guard here.
        /// </summary>
        public void clearSubZoneName(int index)
        {
            Array.Clear(SubZoneName[index], 0, 16);
        }

        /// <summary>
        /// Trims the 16 name bytes and adds a 1-based number. Row 2 named "Hall" becomes "3.Hall"
        /// before UtilCover.StringRemoveLine runs on it.
        /// </summary>
        public string nameofSubZone(int index)
        {
            string zoneName = UtilCover.bytesToString(SubZoneName[index], 16).Trim();
            zoneName = string.Format("{0}.{1}", index + 1, zoneName);
            return UtilCover.StringRemoveLine(zoneName);
        }

        /// <summary>
        /// Returns 24 numbered names, plus "No Zone Select" as a 25th entry when isAddLast is true.
        /// </summary>
        public List<string> nameofSubZones(bool isAddLast = true)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < 24; i++)
            {
                names.Add(nameofSubZone(i));
            }
            if (isAddLast)
                names.Add("No Zone Select");
            return names;
        }

        #endregion

        /// <summary>
        /// Hands the cover its own name bytes through setDevName_withByte, so the cover's
        /// name-setting logic runs on the stored name.
        /// </summary>
        public void putDevNameToVas3606Cover()
        {
            m_Vas3606Cover.setDevName_withByte(m_Vas3606Cover.m_DeviceName);
        }

        /// <summary>
        /// Copies 16 name bytes from the cover into m_DeviceName, which the four getDevNameFrom
        /// methods share.
        /// </summary>
        public void getDevNameFromVas3606Cover()
        {
            Array.Copy(m_Vas3606Cover.m_DeviceName, m_DeviceName, 16);
        }

        /// <summary>
        /// Rebuilds the raw timer table from the editable list. All 100 rows are cleared first,
        /// then list items fill rows from the top.
        /// </summary>
        public void convertMSGTimer_toArray()
        {
            int rows = m_MSGTimerList.Count;
            for (int i = 0; i < Max_MSGTimerRow; i++)
            {
                // Clearing every row means a row removed from the list does not survive in the
                // array and its valid byte goes back to 0.
                Array.Clear(m_msgTimerArray[i], 0, Max_MSGTimerColumn);
            }
            for (int i = 0; i < rows; i++)
            {
                m_msgTimerArray[i][0] = m_MSGTimerList[i].validFlag;
                m_msgTimerArray[i][1] = (byte)m_MSGTimerList[i].TimerModeIndex;
                m_msgTimerArray[i][2] = (byte)m_MSGTimerList[i].YearIndex;
                // Month and day are stored counted from 1 on the wire, so list index 0 (January)
                // becomes 1.
                m_msgTimerArray[i][3] = (byte)(m_MSGTimerList[i].MonthIndex + 1);
                m_msgTimerArray[i][4] = (byte)(m_MSGTimerList[i].DayIndex + 1);
                m_msgTimerArray[i][5] = (byte)m_MSGTimerList[i].HourIndex;
                m_msgTimerArray[i][6] = (byte)m_MSGTimerList[i].WeekIndex;
                m_msgTimerArray[i][7] = (byte)m_MSGTimerList[i].MinuteIndex;
                m_msgTimerArray[i][8] = (byte)m_MSGTimerList[i].SecondIndex;
                m_msgTimerArray[i][9] = (byte)m_MSGTimerList[i].MessageNoIndex;


                int ipalyStatus = m_MSGTimerList[i].PlayStatusIndex;
                int iplayMode = m_MSGTimerList[i].PlayModeIndex;

                // The list keeps indexes into mV_PlayStus and mV_playMode. A status index of 1
                // becomes wire code 0, and a mode index of 1 becomes 4.
                m_msgTimerArray[i][10] = (byte)mV_PlayStus[ipalyStatus];
                m_msgTimerArray[i][11] = (byte)mV_playMode[iplayMode];
                m_msgTimerArray[i][12] = (byte)m_MSGTimerList[i].ZoneSelectIndex;
            }
        }

        /// <summary>
        /// Accepts the timer list only when its count is nonzero and even and the items form
        /// start/stop pairs. Each even position must have play status 0 and the next one status 1,
        /// so [0,1,0,1] passes while [0,1,1,0] or three items fail.
        /// </summary>
        public bool isValidSave()
        {
            bool isValid = true;
            int rows = m_MSGTimerList.Count;
            if (rows == 0 || rows % 2 != 0)
            {
                isValid = false;
                return isValid;
            }
            else
            {
                int pairsCount = rows / 2;
                for (int i = 0; i < pairsCount; i++)
                {
                    if (!((m_MSGTimerList[2 * i].PlayStatusIndex == 0) && (m_MSGTimerList[2 * i + 1].PlayStatusIndex == 1)))
                    {
                        isValid = false;
                        break;
                    }
                }
                return isValid;
            }
        }

        /// <summary>
        /// Rebuilds m_MSGTimerList from the raw table, keeping only rows whose valid byte is 170
        /// and decoding the wire codes back to list indexes.
        /// </summary>
        public void convertArrayToMSGTimer()
        {
            int maxrows = Max_MSGTimerRow;
            m_MSGTimerList.Clear();
            int valindex = 0;
            for (int i = 0; i < maxrows; i++)
            {
                if (m_msgTimerArray[i][0] == 170)
                {
                    Debug.WriteLine("begin convert msgtimer array to arraylist " + i);
                    MSGTimer msgTimer = new MSGTimer();
                    // Numbers only the valid rows, so valid rows 0 and 5 become timers 0 and 1.
                    msgTimer.TimerNoIndex = valindex;
                    valindex++;
                    msgTimer.validFlag = m_msgTimerArray[i][0];
                    msgTimer.TimerModeIndex = m_msgTimerArray[i][1];
                    msgTimer.YearIndex = m_msgTimerArray[i][2];
                    // Month and day bytes of 0 leave the MSGTimer's own default in place instead
                    // of becoming -1.
                    if (m_msgTimerArray[i][3] > 0)
                        msgTimer.MonthIndex = (m_msgTimerArray[i][3] - 1);
                    if (m_msgTimerArray[i][4] > 0)
                        msgTimer.DayIndex = (m_msgTimerArray[i][4] - 1);
                    msgTimer.HourIndex = m_msgTimerArray[i][5];

                    msgTimer.WeekIndex = m_msgTimerArray[i][6];

                    msgTimer.MinuteIndex = m_msgTimerArray[i][7];

                    msgTimer.SecondIndex = m_msgTimerArray[i][8];
                    msgTimer.MessageNoIndex = m_msgTimerArray[i][9];

                    byte play_status = m_msgTimerArray[i][10];

                    // 2 decodes to status index 0 and any other byte to 1, which reverses
                    // mV_PlayStus.
                    if (play_status == 0x02)
                        msgTimer.PlayStatusIndex = 0;
                    else
                        msgTimer.PlayStatusIndex = 1;

                    byte play_mode = m_msgTimerArray[i][11];
                    // 1 decodes to mode index 0 and any other byte to 1, which reverses
                    // mV_playMode.
                    if (play_mode == 0x01)
                        msgTimer.PlayModeIndex = 0;
                    else
                        msgTimer.PlayModeIndex = 1;

                    msgTimer.ZoneSelectIndex = m_msgTimerArray[i][12];

                    m_MSGTimerList.Add(msgTimer);
                }
            }
        }

        /// <summary>
        /// Creates the shared instance on first call and rebinds client each time. It must run
        /// before any send, since most sends pass client to CMDSender.
        /// </summary>
        public static void ShareData()
        {
            if (mCVASData == null)
                mCVASData = new CVASData();

            client = NetUdpClient.netUdpClient;
        }

        /// <summary>
        /// Identifies a device by its appId and devId pair. A match gets its IP and name updated in
        /// place, and an unmatched pair is added as a new entry.
        /// </summary>
        public void AddToVASDevList(string name, int appId, int devId, string IP)
        {
            bool isAlreadyhas = false;

            for (int i = 0; i < m_DevList.Count; i++)
            {
                if (appId == m_DevList[i].appID && devId == m_DevList[i].devID)
                {
                    m_DevList[i].devIp = IP;
                    m_DevList[i].devName = name;
                    isAlreadyhas = true;
                    break;
                }
            }
            if (!isAlreadyhas)
            {
                DevNamInfo info = new DevNamInfo(name, appId, devId, IP);
                m_DevList.Add(info);
            }
        }

        public void ClearZonedataWithIndex(int zoneIndex)
        {
            m_RPMCover.clearRPMData_withZonindex(zoneIndex);
        }

        public void putDevNameToDS08Cover()
        {
            m_DSS808Cover.setDevName_withByte(m_DSS808Cover.m_DeviceName);
        }

        /// <summary>
        /// Copies the DS08 cover's 16 name bytes into the shared m_DeviceName.
        /// </summary>
        public void getDevNameFromDS08Cover()
        {
            Array.Copy(m_DSS808Cover.m_DeviceName, m_DeviceName, 16);
        }

        public void putDevNameToAD40Cover()
        {
            miO40DCover.setDevName_withByte(miO40DCover.m_DeviceName);
        }

        public void getDevNameFromAD40Cover()
        {
            Array.Copy(miO40DCover.m_DeviceName, m_DeviceName, 16);
        }

        public void putDevNameToPXECover()
        {
            miOPXECover.setDevName_withByte(miOPXECover.m_DeviceName);
        }

        public void getDevNameFromPXECover()
        {
            Array.Copy(miOPXECover.m_DeviceName, m_DeviceName, 16);
        }

        /// <summary>
        ///     获取当前设置的DevID和主机端的偏移值
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public int devIDDiffNum(out int num)
        {
            // With pDeviceID 4864 the offset is 768 and num is 768 / 256 = 3. With 4096 both are
            // 0. A pDeviceID below 4096 gives a negative offset.
            int idValue = devProvision.pDeviceID - 4096;
            num = idValue / 256;
            return idValue;
        }

        /// <summary>
        /// Returns null when count is past the end of m_DanteDeviceInfos.
        /// </summary>
        public DanteLib.DanteDeviceInfo getDeviceInfoByCount(int count)
        {
            Debug.WriteLine(count);
            Debug.WriteLine(m_DanteDeviceInfos.Count);
            if (count < m_DanteDeviceInfos.Count)
                return m_DanteDeviceInfos[count];
            return null;
        }

        /// <summary>
        /// Rebuilds m_DanteDeviceInfos from the discovered devices and attaches local and paired
        /// remote names. Every DeviceID needs entries in LocalRxNames, LocalTxNames, RemoteTxNames
        /// and RemoteDeviceName, each with at least as many names as the device has channels, or
        /// the lookup throws.
        /// </summary>
        public void getInfoFromNdevices(Dictionary<string, DanteDeviceInfo> ndevices)
        {
            m_DanteDeviceInfos.Clear();
            foreach (string key in ndevices.Keys.ToList())
            {
                DanteDeviceInfo info = ndevices[key];

                // The channel count comes from the device's app ID, so every name loop here covers
                // exactly that many channels.
                int channels = CDefine.GetDeviceChannel(info.APPID);

                for (int i = 0; i < channels; i++)
                {
                    info.setInputName(i, LocalRxNames[info.DeviceID][i]);
                    info.setOutputName(i, LocalTxNames[info.DeviceID][i]);
                }
                // Stores the dictionary's arrays themselves, so later changes to RemoteTxNames or
                // RemoteDeviceName entries show up on the device info too.
                info.PairedRemoteTxNames = RemoteTxNames[info.DeviceID];
                info.PairedRemoteDeviceName = RemoteDeviceName[info.DeviceID];

                Debug.WriteLine("Name " + info.deviceName + " IP " + info.IP + " ");

                for(int i = 0; i < channels;i++)
                {
                    Debug.WriteLine("RemoteTxName "+i+" : "+RemoteTxNames[info.DeviceID][i]);
                }
                for (int i = 0; i < channels; i++)
                {
                    Debug.WriteLine("RemoteDeviceName " + i + " : " + RemoteDeviceName[info.DeviceID][i]);
                }


                m_DanteDeviceInfos.Add(info);
            }
        }

        /// <summary>
        /// Counts main devices (app 37 or 38) in the shared instance's list, not in this object's.
        /// </summary>
        public int getMainDeviceCount()
        {
            int count = 0;
            for (int k = 0; k < mCVASData.m_DevList.Count; k++)
            {
                int appid = mCVASData.m_DevList[k].appID;
                if (appid == 37 || appid == 38)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Collects main-device IDs as lowercase hex of at least two digits and sorts them by an
        /// insertion sort. The sort compares parsed values, so "ff" comes before "100" and IDs
        /// 0x1a, 0x03, 0x10 come out as "03", "10", "1a".
        /// </summary>
        public List<string> getMainDevices()
        {
            List<string> mdevs = new List<string>();
            for (int k = 0; k < mCVASData.m_DevList.Count; k++)
            {
                int appid = mCVASData.m_DevList[k].appID;
                if (appid == 37 || appid == 38)
                    mdevs.Add(mCVASData.m_DevList[k].devID.ToString("x2"));
            }
            for (int i = 1; i < mdevs.Count; i++)
            {
                for (int j = i; j > 0 && less(mdevs[j], mdevs[j - 1]); j--)
                    swap(mdevs, j, j - 1);
            }
            return mdevs;
        }

        /// <summary>
        /// Reply counter for normal commands. With pDeviceID 4096 the offset is below 256 and fbNum
        /// is returned unchanged (4 stays 4). With 4864 the num is 3, giving fbNum + 1. A num of 9
        /// or more (pDeviceID 6400 and up) gives fbNum + 2.
        /// </summary>
        public int getNormalAckTimeNum(int fbNum)
        {
            int ackNum = fbNum;
            int diffValue = 0;
            int diffNum;
            int devIDOffset = devIDDiffNum(out diffNum);
            if (devIDOffset >= MAX_TIME)
            {
                diffValue = diffNum;
                if (diffValue < 9)
                    ackNum = fbNum + 1;
                else
                    ackNum = fbNum + 2;
            }
            Debug.WriteLine("-----------------------------------ack  " + ackNum);
            return ackNum;
        }

        /// <summary>
        /// Writes 77 bytes for each of channels 0–4, 385 in all. Each block is 9 header bytes, bands
        /// 8 and 9, bands 0–7 with the +1 mapping, then 8 limiter bytes. The rest of the
        /// 2432-byte package stays zero. Times and frequency indexes are split as value / 100 and
        /// value % 100, so 1250 goes out as 12 and 50.
        /// </summary>
        public byte[] getPackageOfCurrentScene()
        {
            int count = 0;
            byte kByte = 0;
            // Fixed 2432-byte buffer. The loop fills 385 bytes and leaves the rest zero.
            byte[] package = new byte[2432];
            for (int ss = 0; ss < 5; ss++)
            {
                package[count++] = m_ChanelEdit[ss].invert;
                package[count++] = m_ChanelEdit[ss].gateExpData.limit_threshold;
                package[count++] = (byte)(m_ChanelEdit[ss].gateExpData.limit_attack / 100);
                package[count++] = (byte)(m_ChanelEdit[ss].gateExpData.limit_attack % 100);
                package[count++] = (byte)(m_ChanelEdit[ss].gateExpData.limit_release / 100);
                package[count++] = (byte)(m_ChanelEdit[ss].gateExpData.limit_release % 100);
                package[count++] = m_ChanelEdit[ss].gateExpData.limit_ratio;
                package[count++] = m_ChanelEdit[ss].gateExpData.limit_bypas;

                package[count++] = m_ChanelEdit[ss].eqAll_bypas;

                Debug.WriteLine("data " + UtilCover.byteToHexStr(package, count - 7, count));
                for (int i = 8; i < 10; i++)
                {
                    kByte = m_ChanelEdit[ss].m_eqEdit[i].eq_Filterindex;
                    // Only filter indexes 1–20 move up by 3 on bands 8 and 9, so 5 is sent as 8
                    // while 0 and values of 21 or more go out unchanged. setPackageOfCurrentScene
                    // reverses this by subtracting 3 from values of 4 or more.
                    if ((kByte >= 1) && (kByte < 21))
                    {
                        kByte = (byte)(kByte + 3);
                    }
                    package[count++] = kByte;
                    package[count++] = m_ChanelEdit[ss].m_eqEdit[i].eq_gainindex;
                    package[count++] = m_ChanelEdit[ss].m_eqEdit[i].eq_qfactorindex;

                    var freqValue = m_ChanelEdit[ss].m_eqEdit[i].eq_freqindex / 100;
                    package[count++] = (byte)(freqValue);
                    freqValue = m_ChanelEdit[ss].m_eqEdit[i].eq_freqindex % 100;
                    package[count++] = (byte)(freqValue);

                    package[count++] = m_ChanelEdit[ss].m_eqEdit[i].eq_byPass;
                }

                // Bands 0–7 follow, each with its filter index plus 1.
                for (int i = 0; i < 8; i++)
                {
                    kByte = m_ChanelEdit[ss].m_eqEdit[i].eq_Filterindex;
                    kByte += 1;
                    package[count++] = kByte;

                    package[count++] = m_ChanelEdit[ss].m_eqEdit[i].eq_gainindex;
                    package[count++] = m_ChanelEdit[ss].m_eqEdit[i].eq_qfactorindex;

                    var freqValue = m_ChanelEdit[ss].m_eqEdit[i].eq_freqindex / 100;
                    package[count++] = (byte)(freqValue);
                    freqValue = m_ChanelEdit[ss].m_eqEdit[i].eq_freqindex % 100;
                    package[count++] = (byte)(freqValue);

                    package[count++] = m_ChanelEdit[ss].m_eqEdit[i].eq_byPass;
                }

                package[count++] = m_ChanelEdit[ss].dynLimitData.limit_threshold;
                package[count++] = (byte)(m_ChanelEdit[ss].dynLimitData.limit_attack / 100);
                package[count++] = (byte)(m_ChanelEdit[ss].dynLimitData.limit_attack % 100);
                package[count++] = (byte)(m_ChanelEdit[ss].dynLimitData.limit_release / 100);
                package[count++] = (byte)(m_ChanelEdit[ss].dynLimitData.limit_release % 100);
                package[count++] = m_ChanelEdit[ss].dynLimitData.limit_ratio;
                package[count++] = m_ChanelEdit[ss].dynLimitData.limit_gain;
                package[count++] = m_ChanelEdit[ss].dynLimitData.limit_bypas;
            }

            return package;
        }

        /// <summary>
        /// Reply counter for recall commands, which grows with the device offset. With fbNum 10:
        /// offset below 256 gives 11, num 3 gives 10 + 4 = 14, and num 12 gives 10 + 12 + 3 = 25.
        /// </summary>
        public int getSpecialRecall(int fbNum)
        {
            int ackNum = fbNum + 1;
            int diffValue = 0;
            int diffNum;
            int devIDOffset = devIDDiffNum(out diffNum);
            if (devIDOffset >= MAX_TIME)
            {
                diffValue = diffNum;
                if (diffValue < 9)
                    ackNum = fbNum + (diffValue + 1);
                else
                    ackNum = fbNum + diffValue + 3;
            }
            Debug.WriteLine("----------------------------------------get special ack timer number is  " + ackNum);
            return ackNum;
        }

        /// <summary>
        /// Uppercase hex of the list entry's device ID; index must be within m_DevList.
        /// </summary>
        public string getStrDevID(int index)
        {
            return m_DevList[index].getStrHexDeviceID();
        }

        /// <summary>
        /// Builds one "name - ID" label per listed device, for example "Hall - 0A", in list order.
        /// </summary>
        public string[] gStrA8DevList()
        {
            int devCount = m_DevList.Count;
            string[] strA8DevList = new string[devCount];
            for (int i = 0; i < devCount; i++)
            {
                strA8DevList[i] = m_DevList[i].getDevNamID();
            }

            return strA8DevList;
        }

        /// <summary>
        /// Copies the 38 surveillance bytes that begin at offset 11 into the 3606 cover.
        /// </summary>
        public void IRead_3606Surveilance(byte[] data)
        {
            byte[] stream = new byte[38];
            if (data.Length > 43)
            {
                Array.Copy(data, 11, stream, 0, stream.Length);

                m_Vas3606Cover.copySurveilanceData(stream);
                IPProces.printAryByte("3606 data read recall...", stream);
            }
        }

        /// <summary>
        /// Needs 11 + 100 * 13 = 1311 bytes. It fills the raw table row by row from offset 11 and
        /// then rebuilds the editable list, so callers see the new timers in m_MSGTimerList.
        /// </summary>
        public void iRead_3606MSGTimerSet(byte[] data)
        {
            if (data.Length < 11 + Max_MSGTimerRow * Max_MSGTimerColumn)
                return;
            int j = 0;
            int offset = 11;
            j = 0;
            for (; j < Max_MSGTimerRow; j++)
            {
                m_msgTimerArray[j][0] = data[offset++];
                m_msgTimerArray[j][1] = data[offset++];
                m_msgTimerArray[j][2] = data[offset++];
                m_msgTimerArray[j][3] = data[offset++];
                m_msgTimerArray[j][4] = data[offset++];
                m_msgTimerArray[j][5] = data[offset++];
                m_msgTimerArray[j][6] = data[offset++];
                m_msgTimerArray[j][7] = data[offset++];
                m_msgTimerArray[j][8] = data[offset++];
                m_msgTimerArray[j][9] = data[offset++];
                m_msgTimerArray[j][10] = data[offset++];
                m_msgTimerArray[j][11] = data[offset++];
                m_msgTimerArray[j][12] = data[offset++];
            }
            convertArrayToMSGTimer();
        }

        /// <summary>
        /// Needs 12 + 24 * 67 = 1620 bytes. The records start at 12, one byte later than the usual
        /// 11, which skips the count byte the load frame puts first. Each record is 50 zone bytes,
        /// 16 name bytes and one skipped byte.
        /// </summary>
        public void iRead_3606ZonePreset(byte[] data, bool isload)
        {
            if (data.Length < 12 + 24 * 67)
                return;
            int jindex = 12;   /* offset filed length*/

            for (int i = 0; i < 24; i++)
            {
                Array.Copy(data, jindex, m_SubZonedata[i], 0, 50);
                jindex += 50;
                Array.Copy(data, jindex, SubZoneName[i], 0, 16);
                jindex += 16;
                jindex++;   /*  this field is 0 */
            }
        }

        /// <summary>
        /// Four status bytes from offsets 11–14, so at least 15 bytes are needed.
        /// </summary>
        public void iRead_64Surveilance(byte[] data) // read remote data
        {
            if (data.Length < 15)
                return;
            int offset = 11;
            m_vas64RPM[0] = data[offset++];
            m_vas64RPM[1] = data[offset++];
            m_vas64RPM[2] = data[offset++];
            m_vas64RPM[3] = data[offset++];
        }

        /// <summary>
        /// Five status bytes from offsets 11–15, so at least 16 bytes are needed.
        /// </summary>
        public void iRead_40dSurveilance(byte[] data) // read remote data
        {
            if (data.Length < 16)
                return;
            int offset = 11;
            m_vas40d[0] = data[offset++];
            m_vas40d[1] = data[offset++];
            m_vas40d[2] = data[offset++];
            m_vas40d[3] = data[offset++];
            m_vas40d[4] = data[offset++];
        }

        /// <summary>
        /// Ten status bytes from offsets 11–20, so at least 21 bytes are needed.
        /// </summary>
        public void iRead_pxeSurveilance(byte[] data) // read remote data
        {
            if (data.Length < 21)
                return;
            int offset = 11;
            m_vaspxe[0] = data[offset++];
            m_vaspxe[1] = data[offset++];
            m_vaspxe[2] = data[offset++];
            m_vaspxe[3] = data[offset++];
            m_vaspxe[4] = data[offset++];
            m_vaspxe[5] = data[offset++];
            m_vaspxe[6] = data[offset++];
            m_vaspxe[7] = data[offset++];
            m_vaspxe[8] = data[offset++];
            m_vaspxe[9] = data[offset++];
        }

        /// <summary>
        /// Expects, from offset 11: 16 key-function bytes, 16 bytes for each m_rpmData row, 96
        /// message-selection bytes and 6 settings. The length check is that exact sum, so a short
        /// reply leaves the cover untouched.
        /// </summary>
        public void iRead_recallRPM_Data(byte[] data, bool isload) // read remote data
        {
            if (data.Length < 11 + 16 + m_RPMCover.m_rpmData.Length * 16 + FBCQH + 6)
                return;
            int jIndex = 11;


            Array.Copy(data, jIndex, m_RPMCover.keyFunction, 0, 16);

            jIndex += 16;

            IPProces.printAryByte("Receive Keyfunction ", m_RPMCover.keyFunction);

            for (int i = 0; i < m_RPMCover.m_rpmData.Length; i++)
            {
                Array.Copy(data, jIndex, m_RPMCover.m_rpmData[i], 0, 16);
                jIndex += 16;
            }
            Array.Copy(data, jIndex, m_RPMCover.messageSelectIndex, 0, FBCQH);
            jIndex += FBCQH;
            m_RPMCover.m_priority = data[jIndex++];
            m_RPMCover.m_chimeSelect = data[jIndex++];
            m_RPMCover.m_talkFunKey = data[jIndex++];
            m_RPMCover.m_chimeVolume = data[jIndex++];
            m_RPMCover.m_micVolume = data[jIndex++];
            m_RPMCover.m_maxZoneSetting = data[jIndex++];
            // A max-zone value of 0 is raised to 1, so the cover never holds 0 here.
            if (m_RPMCover.m_maxZoneSetting < 1)
                m_RPMCover.m_maxZoneSetting = 1;
        }

        /// <summary>
        /// Reads the VAS3606 settings frame in the same field order send_VAS_3606_Data writes. isEX
        /// picks which name buffer receives the 16 name bytes.
        /// </summary>
        public void iRead_recallVAS3606(byte[] data, bool isload, bool isEX)
        {
            if (data.Length < 676)
                return;
            int jIndex = 11;
            if (isEX)
                Array.Copy(data, jIndex, m_Vas3606Cover.m_DeviceName_EX, 0, 16);
            else
                Array.Copy(data, jIndex, m_Vas3606Cover.m_DeviceName, 0, 16);

            jIndex += 16;

            m_Vas3606Cover.SystemWorkingMode = data[jIndex++];
            m_Vas3606Cover.SystemPriority = data[jIndex++];

            for (int i = 0; i < 8; i++)
            {
                m_Vas3606Cover.AudioInputControlDatas[i].Priority = data[jIndex++];
            }

            for (int i = 0; i < 8; i++)
            {
                Array.Copy(data, jIndex, m_Vas3606Cover.AudioInputControlDatas[i].Name, 0, 16);
                jIndex += 16;
            }
            for (int i = 0; i < 6; i++)
            {
                Array.Copy(data, jIndex, m_Vas3606Cover.AudioOutputControlDatas[i].Name, 0, 16);
                jIndex += 16;
            }
            for (int i = 0; i < 6; i++)
            {
                m_Vas3606Cover.ControlInputDatas[i].Function = data[jIndex++];
            }
            for (int i = 0; i < 6; i++)
            {
                m_Vas3606Cover.ControlInputDatas[i].ZoneSelect = data[jIndex++];
            }
            for (int i = 0; i < 6; i++)
            {
                Array.Copy(data, jIndex, m_Vas3606Cover.ControlInputDatas[i].Name, 0, 16);
                jIndex += 16;
            }

            for (int i = 0; i < 6; i++)
            {
                m_Vas3606Cover.ControlOutputDatas[i].Function = data[jIndex++];
            }
            for (int i = 0; i < 6; i++)
            {
                Array.Copy(data, jIndex, m_Vas3606Cover.ControlOutputDatas[i].Name, 0, 16);
                jIndex += 16;
            }

            for (int i = 0; i < 6; i++)
            {
                m_Vas3606Cover.EmergencyDatas[i].Function = data[jIndex++];
            }
            for (int i = 0; i < 6; i++)
            {
                m_Vas3606Cover.EmergencyDatas[i].ZoneSelect = data[jIndex++];
            }
            for (int i = 0; i < 6; i++)
            {
                Array.Copy(data, jIndex, m_Vas3606Cover.EmergencyDatas[i].Name, 0, 16);
                jIndex += 16;
            }

            for (int i = 0; i < 12; i++)
            {
                m_Vas3606Cover.BGMBusSaveEnable[i] = data[jIndex++];
            }

            for (int i = 0; i < 3; i++)
            {
                m_Vas3606Cover.NetAudioDatas[i].Input1 = data[jIndex++];
                m_Vas3606Cover.NetAudioDatas[i].Input2 = data[jIndex++];
                m_Vas3606Cover.NetAudioDatas[i].Input3 = data[jIndex++];
                m_Vas3606Cover.NetAudioDatas[i].BGM = data[jIndex++];
                // The 8 bytes after each net-audio group's four fields are skipped, and
                // send_VAS_3606_Data leaves the same 8 bytes zero.
                jIndex += 8;
            }

            for (int i = 0; i < 3; i++)
            {
                Array.Copy(data, jIndex, m_Vas3606Cover.NetAudioDatas[i].Name, 0, 16);
                jIndex += 16;
            }

            // Tracing the fields from offset 11, the power-on mode sits at index 675, which is why
            // the length check asks for 676 bytes.
            m_Vas3606Cover.SystemPowerOnMode = data[jIndex++];
        }

        /// <summary>
        /// Puts the link into the computing state and expects replies counted by
        /// getSpecialRecall(10), which is 11 or more.
        /// </summary>
        public void procesRecallAckComStatus()
        {
            m_CommuStatus.commuteStatus = (int)CommLibrary.CommunicateStatus.CommuteFlag.enumCompute;
            m_CommuStatus.responseAckCounter = getSpecialRecall(10);
        }

        /// <summary>
        /// Returns to the working state with a fixed counter of 2.
        /// </summary>
        public void resetCommunicateStatus()
        {
            m_CommuStatus.responseAckCounter = 2;
            m_CommuStatus.commuteStatus = (int)CommLibrary.CommunicateStatus.CommuteFlag.enumWorking;
        }

        /// <summary>
        /// Sends one band of one channel as 9 bytes: channel in group, band, filter code, frequency
        /// as value / 100 and value % 100, Q, gain, band bypass and whole-EQ bypass. Channel 6,
        /// band 3 with filter 2 starts [1, 3, 3, ...] and goes out as group 1.
        /// </summary>
        public void sendCMD_ChannelEQ(int chindex, int eqindex, int appid, int devid)
        {
            byte[] bAry = new byte[9];
            int tempIndex = chindex >= 5 ? chindex - 5 : chindex;
            bAry[0] = (byte)(tempIndex);
            bAry[1] = (byte)(eqindex);
            // filter type  00 off   01 hp  02 lp  03 bp  04 bs
            byte fTypeIndex = m_ChanelEdit[chindex].m_eqEdit[eqindex].eq_Filterindex;
            // Bands 2–6 send filter index + 1. The other bands send index + 3 for 1–20 and send 0
            // or values of 21 or more unchanged, the coding iRead_DSPEQ reverses.
            if (eqindex >= 2 && eqindex < 7)
            {
                bAry[2] = (byte)(fTypeIndex + 1);
            }
            else
            {
                if ((fTypeIndex >= 1) && (fTypeIndex < 21))
                {
                    bAry[2] = (byte)(fTypeIndex + 3);
                }
                else
                    bAry[2] = fTypeIndex;
            }
            bAry[3] = (byte)(m_ChanelEdit[chindex].m_eqEdit[eqindex].eq_freqindex / 100);
            bAry[4] = (byte)(m_ChanelEdit[chindex].m_eqEdit[eqindex].eq_freqindex % 100);
            bAry[5] = m_ChanelEdit[chindex].m_eqEdit[eqindex].eq_qfactorindex;

            bAry[6] = m_ChanelEdit[chindex].m_eqEdit[eqindex].eq_gainindex;
            bAry[7] = m_ChanelEdit[chindex].m_eqEdit[eqindex].eq_byPass;
            bAry[8] = m_ChanelEdit[chindex].eqAll_bypas;

            CMDSender.sendCMD_ChanelEQ(bAry, chindex < 5 ? 0 : 1, client, appid, devid);
        }

        /// <summary>
        ///     PXE channel EQ setting
        /// </summary>
        /// <param name="chindex">
        ///     0
        /// </param>
        /// <param name="eqindex"></param>
        public void sendCMD_PXEChannelEQ(int chindex, int eqindex, int appid, int devid)
        {
            byte[] bAry = new byte[9];
            int tempIndex = 0;
            // Bands 2–9 go out as input 0 with index 0–7. Bands 0 and 1 go out as input 1 with
            // their order swapped (band 0 as 1, band 1 as 0), which matches the swap in
            // iRead_PXEDspCurrentScene.
            tempIndex = eqindex >= 2 && eqindex < 10 ? eqindex - 2 : 1 - eqindex;
            int isInput = eqindex >= 2 && eqindex < 10 ? 0 : 1;
            bAry[0] = (byte)(isInput);
            bAry[1] = (byte)(tempIndex);
            // filter type  00 off   01 hp  02 lp  03 bp  04 bs
            byte fTypeIndex = m_PXEChanelEdit.m_eqEdit[eqindex].eq_Filterindex;
            if (eqindex >= 2 && eqindex < 10)
            {
                bAry[2] = (byte)(fTypeIndex + 1);
            }
            else
            {
                // Unlike the 7-channel EQ, any nonzero filter index on bands 0 and 1 is raised by
                // 3, with no upper bound.
                if ((fTypeIndex >= 1))
                {
                    bAry[2] = (byte)(fTypeIndex + 3);
                }
                else
                    bAry[2] = fTypeIndex;
            }
            bAry[3] = (byte)(m_PXEChanelEdit.m_eqEdit[eqindex].eq_freqindex / 100);
            bAry[4] = (byte)(m_PXEChanelEdit.m_eqEdit[eqindex].eq_freqindex % 100);
            bAry[5] = m_PXEChanelEdit.m_eqEdit[eqindex].eq_qfactorindex;

            // The gain is sent as 72 minus the stored index, the inverse of the reply readers, so
            // the flat index 36 goes out as 36.
            bAry[6] = (byte)(72 - m_PXEChanelEdit.m_eqEdit[eqindex].eq_gainindex);

            bAry[7] = m_PXEChanelEdit.m_eqEdit[eqindex].eq_byPass;
            bAry[8] = m_PXEChanelEdit.eqAll_bypas;

            CMDSender.sendCMD_40DChanelEQ(bAry, client, appid, devid);
        }

        /// <summary>
        ///     40D channel EQ setting
        /// </summary>
        /// <param name="chindex">
        ///     0
        /// </param>
        /// <param name="eqindex"></param>
        public void sendCMD_40DChannelEQ(int chindex, int eqindex, int appid, int devid)
        {
            byte[] bAry = new byte[9];
            int tempIndex = 0;
            // Same band mapping as the PXE method: bands 2–9 become input 0 with index 0–7, and
            // bands 0 and 1 become input 1 swapped.
            tempIndex = eqindex >= 2 && eqindex < 10 ? eqindex - 2 : 1 - eqindex;
            int isInput = eqindex >= 2 && eqindex < 10 ? 0 : 1;
            bAry[0] = (byte)(isInput);
            bAry[1] = (byte)(tempIndex);
            // filter type  00 off   01 hp  02 lp  03 bp  04 bs
            byte fTypeIndex = m_40DChanelEdit.m_eqEdit[eqindex].eq_Filterindex;
            if (eqindex >= 2 && eqindex < 10)
            {
                bAry[2] = (byte)(fTypeIndex + 1);
            }
            else
            {
                if ((fTypeIndex >= 1))
                {
                    bAry[2] = (byte)(fTypeIndex + 3);
                }
                else
                    bAry[2] = fTypeIndex;
            }
            bAry[3] = (byte)(m_40DChanelEdit.m_eqEdit[eqindex].eq_freqindex / 100);
            bAry[4] = (byte)(m_40DChanelEdit.m_eqEdit[eqindex].eq_freqindex % 100);
            bAry[5] = m_40DChanelEdit.m_eqEdit[eqindex].eq_qfactorindex;

            // Gain is sent as 72 minus the stored index, mirroring iRead_AD40DspCurrentScene.
            bAry[6] = (byte)(72 - m_40DChanelEdit.m_eqEdit[eqindex].eq_gainindex);

            bAry[7] = m_40DChanelEdit.m_eqEdit[eqindex].eq_byPass;
            bAry[8] = m_40DChanelEdit.eqAll_bypas;

            CMDSender.sendCMD_40DChanelEQ(bAry, client, appid, devid);
        }

        /// <summary>
        /// Two-phase sender for split frames. Index 0 with data splits it into parts, stores them
        /// under cutInfo.CMD and sends part 0. A later index with null data waits 500 ms on the
        /// calling thread and sends that stored part. An index past the stored parts sends nothing.
        /// </summary>
        private void SendCutData(byte[] data, int index, CMDSender.CutInfo cutInfo)
        {

            // The first split for a command code creates its part list; later calls reuse it.
            if(!CutDataPairs.TryGetValue(cutInfo.CMD,out _))
            {
                CutDataPairs.Add(cutInfo.CMD, new List<List<byte>>());
            }

            List<List<byte>> dataList = CutDataPairs[cutInfo.CMD];
            if(index!=0)
            {
                isLoadNow = true;
                Thread.Sleep(500);
            }
            isLoadNow = false;
                
            List<byte> packet = new List<byte>();
            if (data!=null)
            {
                int i = 0;
                int j = 0;
                int byteCount = 0;
                // Rounds the part count up. 681 bytes give 2 parts (470 + 211), 1316 give 3 (470 +
                // 470 + 376), and 2729 give 6 (five of 470 and one of 379). This value replaces
                // whatever PackageCount the caller set.
                int ccount = (data.Length - 1) / 470 + 1;
                if (index == 0)
                {
                    // A new index-0 call throws away the earlier parts for this command, so resend
                    // requests after it refer to the new frame.
                    dataList.Clear();
                    while (i < data.Length)
                    {
                        packet.Add(data[i++]);
                        byteCount++;
                        // A part closes at 470 bytes or at the end of the data. Each part is
                        // wrapped by CMDSender.GetCutData with its length, part index and part
                        // count.
                        if (packet.Count == 470||i==data.Length)
                        {
                            cutInfo.curValidPackageLength=byteCount;
                            cutInfo.PackageCount = ccount;
                            cutInfo.PartIndex = j++;
                            cutInfo.Data = packet.ToArray();
                            dataList.Add(new List<byte>(CMDSender.GetCutData(cutInfo)));
                            byteCount = 0;
                            packet.Clear();
                        }
                    }
                }
            }

            if (index >= dataList.Count)
                return;
            else
            {
                // The chosen part goes out on a background task, so this method returns before the
                // send completes.
                Task.Factory.StartNew(() =>
                {
                   Debug.WriteLine($"begin ....send cut data length {dataList[index].ToArray().Length}  {UtilCover.byteToHexStr(dataList[index].ToArray(), dataList[index].ToArray().Length)}");
                    CMDSender.sendData(dataList[index].ToArray(), client);
                });
            }
        }

        /// <summary>
        /// Sends the 3606 cover's surveillance bytes only while isReady is set.
        /// </summary>
        public void sendCMD_LoadtoSurveilance(int appID, int deviceID)
        {
            if (isReady)
            {
                CMDSender.sendCMD_LoadtoSurveilance(m_Vas3606Cover.surveilanceData, client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        /// <summary>
        /// Sends the timer table as a 1316-byte frame with command 0xa5. Only index 0 splits and
        /// sends the frame; other indexes resend a stored part. The whole call is dropped when
        /// isReady is false, including resend requests.
        /// </summary>
        public void sendCMD_LoadtoVas3606_MSTimerSet(int appID, int deviceID, int index)
        {
            if (isReady)
            {
                // Row-major copy: row i, column j lands at i * 13 + j, filling all 1300 bytes.
                byte[] stream = new byte[1300];
                int sIndex = 0;
                for (int i = 0; i < Max_MSGTimerRow; i++)
                {
                    for (int j = 0; j < Max_MSGTimerColumn; j++)
                    {
                        stream[sIndex++] = m_msgTimerArray[i][j];
                    }
                }
                int dataLen = 1316;
                LCommand command = new LCommand(dataLen, 0xa5);
                byte[] sendData = new byte[dataLen];
                DeviceProvision devPro = new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID };
                command.ID_Machine = devPro.pAppID;
                command.Device_ID = devPro.pDeviceID;
                sendData = command.getPackage_withoutDataArray();
                Array.Copy(stream, 0, sendData, 11, stream.Length);
                // The payload fills bytes 11–1310. Byte 1314 is set to 0x55, the same marker the
                // AD40, PXE and 3606 frames put second from the end.
                sendData[dataLen - 2] = 0x55;

                CMDSender.CutInfo cutInfo = new CMDSender.CutInfo()
                {
                    _Cilent = client,
                    _DeviceProvision = devPro,
                    TotalLength = 1316,
                    PackageCount = CDefine.gPKCount(1316),
                    CMD = 0xa5
                };
                if (index == 0)
                    SendCutData(sendData, index, cutInfo);
                else
                    SendCutData(null, index, cutInfo);
                IPProces.printAryByte($"Load to Vas3606 msgTimer index is  {index}", sendData);
                isReady = false;
            }
        }

        public void sendCMD_DefaultSet3606_series(int appID, int devID)
        {
            CMDSender.sendCMD_DefaultSet3606_series(client, appID, devID);
        }

        /// <summary>
        /// The RPM default goes through the RPFM-series default command.
        /// </summary>
        public void sendCMD_DefaultSetRPM(int appID, int devID)
        {
            CMDSender.sendCMD_DefaultSetRPFM_series(client, appID, devID);
        }
       
        /// <summary>
        /// Builds the zone-preset frame with command 0x56: a count byte of 24, then 24 records of
        /// 50 zone bytes, 16 name bytes and one zero byte. That is 1609 meaningful bytes in a
        /// 2713-byte buffer whose remainder stays zero.
        /// </summary>
        public void sendCMD_LoadtoVas3606_ZonePreset(int appID, int deviceID, int index)
        {
            byte[] stream = new byte[2713];
            int offset = 0;
            stream[offset++] = 24;
            for (int i = 0; i < 24; i++)
            {
                Array.Copy(m_SubZonedata[i], 0, stream, offset, 50);
                offset += 50;
                Array.Copy(SubZoneName[i], 0, stream, offset, 16);
                offset += 16;
                offset++;   /*  this field is 0 */
            }
            // 2729 is 16 more than the 2713-byte payload. Only index 0 splits it; later indexes
            // resend stored parts.
            int totalLen = 2729;
            LCommand command = new LCommand(totalLen, 0x56);
            byte[] dataToSend = new byte[totalLen];
            DeviceProvision dPro = new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID };
            command.ID_Machine = dPro.pAppID;
            command.Device_ID = dPro.pDeviceID;
            dataToSend = command.getPackage_withDataArray(stream, true);

            CMDSender.CutInfo cutInfo = new CMDSender.CutInfo()
            {
                _Cilent = client,
                _DeviceProvision = dPro,
                TotalLength = 2729,
                PackageCount = CDefine.gPKCount(2729),
                CMD = 0x56
            };

            if (index == 0)
                SendCutData(dataToSend, index, cutInfo);
            else
                SendCutData(null, index, cutInfo);
            IPProces.printAryByte($"Load to Vas3606 ZonePreset index is  {index} total count is "+cutInfo.PackageCount, dataToSend);
        }

        /// <summary>
        /// Reads the DS08 frame at the offsets send_DS08_Data writes. The last field,
        /// IsDanteControl, sits at index 309, so at least 310 bytes are needed.
        /// </summary>
        public void iRead_recallDS08(byte[] data, bool islodad)
        {
            if (data.Length < 310)
                return;
            int jIndex = 11;
            Array.Copy(data, jIndex, m_DSS808Cover.m_DeviceName, 0, 16);
            jIndex += 16;
            m_DSS808Cover.SystemWorkingMode = data[jIndex++];
            m_DSS808Cover.SystemPriority = data[jIndex++];

            for (int i = 0; i < 8; i++)
            {
                m_DSS808Cover.AudioInputControlDatas_DS08[i].Priority = data[jIndex++];
            }

            for (int i = 0; i < 8; i++)
            {
                Array.Copy(data, jIndex, m_DSS808Cover.AudioInputControlDatas_DS08[i].Name, 0, 16);
                jIndex += 16;
            }

            for (int i = 0; i < 8; i++)
            {
                Array.Copy(data, jIndex, m_DSS808Cover.NetAudioDatas_DS08[i].Name, 0, 16);
                jIndex += 16;
            }
            m_DSS808Cover.ZoneIndex[0] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[1] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[2] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[3] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[4] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[5] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[6] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[7] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[8] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[9] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[10] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[11] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[12] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[13] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[14] = data[jIndex++];
            m_DSS808Cover.ZoneIndex[15] = data[jIndex++];
            m_DSS808Cover.IsDanteControl = data[jIndex++];
        }

        /// <summary>
        /// Builds a 315-byte DS08 frame: an 11-byte header, the settings up to index 309, an XOR
        /// check byte at 310, the device ID at 311–312 and two end bytes. A negative index sends
        /// nothing.
        /// </summary>
        public void send_DS08_Data(int AppID, int deviceID, int index)
        {
            if (index < 0)
                return;
            int dataLen = 315;
            byte[] stream = new byte[dataLen];
            int jIndex = 0;
            stream[0] = 0x1; // source net addr
            stream[1] = 0x20; // source host addr
            stream[2] = 0x3; // source prog addr
            stream[3] = 0x1;  // destine net addr
            stream[4] = 0x3b;  // destine host addr
            // App ID as high and low byte, so app 38 becomes 0 and 38.
            stream[5] = (byte)(AppID / MAX_TIME); // destine prog addr
            stream[6] = (byte)(AppID % MAX_TIME); // destine prog addr
            stream[7] = 0xff;  // control byte
            stream[8] = 0xfe;  // get ( request & ackc)
            stream[9] = 0x0;   // get hi-byte
            stream[10] = 0x5a;  // get lo-byte
            jIndex += 11;

            Array.Copy(m_DSS808Cover.m_DeviceName, 0, stream, jIndex, 16);
            jIndex += 16;
            stream[jIndex++] = m_DSS808Cover.SystemWorkingMode;
            stream[jIndex++] = m_DSS808Cover.SystemPriority;
            foreach (AudioControlData ac in m_DSS808Cover.AudioInputControlDatas_DS08)
            {
                stream[jIndex++] = ac.Priority;
            }

            foreach (AudioControlData ac in m_DSS808Cover.AudioInputControlDatas_DS08)
            {
                Array.Copy(ac.Name, 0, stream, jIndex, 16);
                jIndex += 16;
            }
            foreach (NetAudioData na in m_DSS808Cover.NetAudioDatas_DS08)
            {
                Array.Copy(na.Name, 0, stream, jIndex, 16);
                jIndex += 16;
            }

            stream[jIndex++] = m_DSS808Cover.ZoneIndex[0];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[1];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[2];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[3];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[4];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[5];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[6];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[7];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[8];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[9];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[10];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[11];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[12];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[13];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[14];
            stream[jIndex++] = m_DSS808Cover.ZoneIndex[15];
            stream[jIndex++] = m_DSS808Cover.IsDanteControl;
            // The check slot is zeroed first so that XOR-ing every byte, the slot included, gives
            // the XOR of all other bytes; the result is then stored back at 310.
            stream[310] = 0x0;
            stream[311] = (byte)(deviceID / MAX_TIME); // destine prog addr
            stream[312] = (byte)(deviceID % MAX_TIME); // destine prog addr
            stream[313] = 0xAA;
            stream[314] = 0x40;
            byte check = stream[310];
            for (int k = 0; k < dataLen; k++)
            {
                check ^= stream[k];
            }

            stream[310] = check;
            CMDSender.sendCMD_LoadtoAH(stream, client, index);
        }

        /// <summary>
        /// Builds a 137-byte AD40 frame in the layout iRead_recallAD40 reads. With the three inputs
        /// and outputs that reader uses, the fields end at index 131, followed by the XOR check
        /// byte at 132 and the device ID and end bytes.
        /// </summary>
        public void send_AD40_Data(int AppID, int deviceID, int index)
        {
            if (index < 0)
                return;
            int dataLen = 137;
            byte[] stream = new byte[dataLen];
            int jIndex = 0;
            stream[0] = 0x1; // source net addr
            stream[1] = 0x20; // source host addr
            stream[2] = 0x3; // source prog addr
            stream[3] = 0x0;  // destine net addr
            stream[4] = 0x89;  // destine host addr
            stream[5] = (byte)(AppID / MAX_TIME); // destine prog addr
            stream[6] = (byte)(AppID % MAX_TIME); // destine prog addr
            stream[7] = 0xff;  // control byte
            stream[8] = 0xfe;  // get ( request & ackc)
            stream[9] = 0x0;   // get hi-byte
            stream[10] = 0x5a;  // get lo-byte
            jIndex += 11;

            Array.Copy(miO40DCover.m_DeviceName, 0, stream, jIndex, 16);
            jIndex += 16;
            stream[jIndex++] = miO40DCover.SystemWorkingMode;

            stream[jIndex++] = miO40DCover.SystemPriority;

            foreach (AudioControlData ac in miO40DCover.ControlInputDatas)
            {
                stream[jIndex++] = ac.Priority;
            }

            foreach (AudioControlData ac in miO40DCover.ControlInputDatas)
            {
                Array.Copy(ac.Name, 0, stream, jIndex, 16);
                jIndex += 16;
            }
            foreach (AudioControlData na in miO40DCover.ControlOutputDatas)
            {
                Array.Copy(na.Name, 0, stream, jIndex, 16);
                jIndex += 16;
            }

            stream[jIndex++] = miO40DCover.BGMBusSaveEnable[0];
            stream[jIndex++] = miO40DCover.BGMBusSaveEnable[1];
            stream[jIndex++] = miO40DCover.BGMBusSaveEnable[2];
            // Last settings field, at index 131 when there are three inputs and outputs.
            stream[jIndex++] = miO40DCover.ZoneSelectIndex75;
            stream[132] = 0x0;
            stream[133] = (byte)(deviceID / MAX_TIME); // destine prog addr
            stream[134] = (byte)(deviceID % MAX_TIME); // destine prog addr
            stream[135] = 0x55;
            stream[136] = 0x40;
            // XOR over all 137 bytes with the check slot at zero, stored back at 132, the same
            // scheme as the DS08 frame.
            byte check = stream[132];
            for (int k = 0; k < dataLen; k++)
            {
                check ^= stream[k];
            }

            stream[132] = check;
            CMDSender.sendCMD_LoadtoAH(stream, client, index);
        }

        /// <summary>
        /// Builds a 103-byte PXE frame in the layout iRead_recallPXE reads. With two inputs and
        /// outputs the fields end at index 97, and the XOR check byte sits at 98.
        /// </summary>
        public void send_PXE_Data(int AppID, int deviceID, int index)
        {
            if (index < 0)
                return;
            int dataLen = 103;
            byte[] stream = new byte[dataLen];
            int jIndex = 0;
            stream[0] = 0x1; // source net addr,
            stream[1] = 0x20; //  source host addr
            stream[2] = 0x3; // source prog addr
            stream[3] = 0x0;  // destine net addr
            stream[4] = 0x67;  // destine host addr
            stream[5] = (byte)(AppID / MAX_TIME); // destine prog addr
            stream[6] = (byte)(AppID % MAX_TIME); // destine prog addr
            stream[7] = 0xff;  // control byte
            stream[8] = 0xfe;  // get ( request & ackc)
            stream[9] = 0x0;   // get hi-byte
            stream[10] = 0x5a;  // get lo-byte
            jIndex += 11;

            Array.Copy(miOPXECover.m_DeviceName, 0, stream, jIndex, 16);
            jIndex += 16;
            stream[jIndex++] = miOPXECover.SystemWorkingMode;

            stream[jIndex++] = miOPXECover.SystemPriority;

            foreach (AudioControlData ac in miOPXECover.ControlInputDatas)
            {
                stream[jIndex++] = ac.Priority;
            }

            foreach (AudioControlData ac in miOPXECover.ControlInputDatas)
            {
                Array.Copy(ac.Name, 0, stream, jIndex, 16);
                jIndex += 16;
            }
            foreach (AudioControlData na in miOPXECover.ControlOutputDatas)
            {
                Array.Copy(na.Name, 0, stream, jIndex, 16);
                Debug.WriteLine("net audo name is------------------------- " + na.getStrName());
                jIndex += 16;
            }

            stream[jIndex++] = miOPXECover.BGMBusSaveEnable[0];
            stream[jIndex++] = miOPXECover.BGMBusSaveEnable[1];
            // Last settings field, at index 97 with two inputs and outputs.
            stream[jIndex++] = miOPXECover.zoneMapIndex;

            stream[98] = 0x0;
            stream[99] = (byte)(deviceID / MAX_TIME); // destine prog addr
            stream[100] = (byte)(deviceID % MAX_TIME); // destine prog addr
            stream[101] = 0x55;
            stream[102] = 0x40;
            byte check = stream[98];
            for (int k = 0; k < dataLen; k++)
            {
                check ^= stream[k];
            }

            stream[98] = check;
            CMDSender.sendCMD_LoadtoAH(stream, client, index);
        }

        /// <summary>
        /// Reads three priorities, three input names, three output names, three BGM bytes and a
        /// zone byte from offset 11. The last byte is index 131, so 132 are needed.
        /// </summary>
        public void iRead_recallAD40(byte[] data, bool islodad)
        {
            if (data.Length < 132)
                return;
            int jIndex = 11;
            Array.Copy(data, jIndex, miO40DCover.m_DeviceName, 0, 16);
            jIndex += 16;
            miO40DCover.SystemWorkingMode = data[jIndex++];
            miO40DCover.SystemPriority = data[jIndex++];

            for (int i = 0; i < 3; i++)
            {
                miO40DCover.ControlInputDatas[i].Priority = data[jIndex++];
            }

            for (int i = 0; i < 3; i++)
            {
                Array.Copy(data, jIndex, miO40DCover.ControlInputDatas[i].Name, 0, 16);
                jIndex += 16;
            }

            for (int i = 0; i < 3; i++)
            {
                Array.Copy(data, jIndex, miO40DCover.ControlOutputDatas[i].Name, 0, 16);
                jIndex += 16;
            }

            miO40DCover.BGMBusSaveEnable[0] = data[jIndex++];
            miO40DCover.BGMBusSaveEnable[1] = data[jIndex++];
            miO40DCover.BGMBusSaveEnable[2] = data[jIndex++];
            miO40DCover.ZoneSelectIndex75 = data[jIndex++];
        }

        /// <summary>
        /// Reads the PXE fields with two inputs and outputs. The last byte is index 97, so 98 are
        /// needed.
        /// </summary>
        public void iRead_recallPXE(byte[] data, bool islodad)
        {
            if (data.Length < 98)
                return;
            int jIndex = 11;
            Array.Copy(data, jIndex, miOPXECover.m_DeviceName, 0, 16);
            jIndex += 16;
            miOPXECover.SystemWorkingMode = data[jIndex++];
            miOPXECover.SystemPriority = data[jIndex++];

            for (int i = 0; i < 2; i++)
            {
                miOPXECover.ControlInputDatas[i].Priority = data[jIndex++];
            }

            for (int i = 0; i < 2; i++)
            {
                Array.Copy(data, jIndex, miOPXECover.ControlInputDatas[i].Name, 0, 16);
                jIndex += 16;
            }

            for (int i = 0; i < 2; i++)
            {
                Array.Copy(data, jIndex, miOPXECover.ControlOutputDatas[i].Name, 0, 16);
                jIndex += 16;
            }

            miOPXECover.BGMBusSaveEnable[0] = data[jIndex++];
            miOPXECover.BGMBusSaveEnable[1] = data[jIndex++];
            miOPXECover.zoneMapIndex = data[jIndex++];
        }

        /// <summary>
        /// DS08 and AD40 recalls use the same request as the VAS3606 recall, differing only in the
        /// target IDs.
        /// </summary>
        public void sendCMD_recallDS08(int appID, int deviceID)
        {
            CMDSender.sendCMD_RecallVAS3606(client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
        }

        public void sendCMD_recallAD40(int appID, int deviceID)
        {
            CMDSender.sendCMD_RecallVAS3606(client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
        }

        public void sendCMD_DefaultSetAD40(int appID, int devID)
        {
            CMDSender.sendCMD_DefaultSet3606_series(client, appID, devID);
        }

        public void sendCMD_DefaultSetDS08(int appID, int devID)
        {
            CMDSender.sendCMD_DefaultSet3606_series(client, appID, devID);
        }

        /// <summary>
        /// The next three loads send caller-supplied bytes, each gated by isReady.
        /// </summary>
        public void sendCMD_LoadtoVas64_Surveilance(byte[] sendData, int appID, int deviceID)
        {
            if (isReady)
            {
                CMDSender.sendCMD_Loadto64RPMSurveilance(sendData, client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendCMD_LoadtoVas40D_Surveilance(byte[] sendData, int appID, int deviceID)
        {
            if (isReady)
            {
                CMDSender.sendCMD_Loadto40DSurveilance(sendData, client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendCMD_LoadtoVasPXE_Surveilance(byte[] sendData, int appID, int deviceID)
        {
            if (isReady)
            {
                CMDSender.sendCMD_LoadtoPXESurveilance(sendData, client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendCMD_recall3606Surveilance(int appID, int deviceID)
        {
            if (isReady)
            {
                CMDSender.sendCMD_Recall3606Surveilance(client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendCMD_recall3606ZonePreset(int appID, int deviceID)
        {
            if (isReady)
            {
                CMDSender.sendCMD_Recall3606ZonePreset(client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }


        /// <summary>
        /// Sent without the isReady gate, unlike the surveillance and zone-preset recalls beside
        /// it.
        /// </summary>
        public void sendCMD_recal3606MSTimerSet(int appID, int devID)
        {
            CMDSender.sendCMD_Recall3606MSTimerSet(client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)devID });
        }

        public void sendCMD_SetDSPdefault(int appID, int devID)
        {
            CMDSender.sendCMD_DSPdefault(client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)devID });
        }

        public void sendCMD_recall64RPMSurveilance(int appID, int deviceID)
        {
            if (isReady)
            {
                CMDSender.sendCMD_Recall64RPMSurveilance(client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        /// <summary>
        /// Stores the target IDs in the RPM cover before the gated recall, so the cover records
        /// which device the reply belongs to.
        /// </summary>
        public void sendCMD_recallRPM_Data(int appID, int deviceID)
        {

            if (isReady)
            {
                m_RPMCover.AppID = appID;
                m_RPMCover.DevID = deviceID;
                CMDSender.sendCMD_RecallRPM_Data(client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }
        public void sendCMD_recallVAS3606(int appID, int deviceID)
        {
            CMDSender.sendCMD_RecallVAS3606(client, new DeviceProvision() { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
        }

        public void sendCMD_ScanOnlineDevices()
        {
            CMDSender.sendCMD_scanOnlineDevicesID(client);
        }

        public void sendCMD_ScanSystemDevices()
        {
            // Empties the list before the scan request goes out.
            systemProvisions.Clear();

            CMDSender.sendCMD_scanSystemDevicesID(client);
        }

        public void sendCMD_readVAS3606InitialDevList()
        {
            // Sends the same request for app 37 three times, one second apart, on a background
            // task, so the caller is not blocked.
            Task.Factory.StartNew(() =>
            {
                CMDSender.sendCMD_getMainInitailizeDevList(client, 37, MAX_TIME);
                Thread.Sleep(1000);
                CMDSender.sendCMD_getMainInitailizeDevList(client, 37, MAX_TIME);
                Thread.Sleep(1000);
                CMDSender.sendCMD_getMainInitailizeDevList(client, 37, MAX_TIME);
            });
        }

        public void sendDanteRecall()
        {
            CMDSender.sendDanteRecall(client);
        }

        /// <summary>
        /// Finds which device owns a flat channel index by summing channel counts in list order.
        /// With devices of 8 and 4 channels, indexes 0–7 give 0, 8–11 give 1 and 12 gives -1.
        /// </summary>
        public int GetDeviceCountByData(int index)
        {
            int count = 0;
            int dev_count = 0;
            foreach (DanteLib.DanteDeviceInfo dev in m_DanteDeviceInfos)
            {
                count += CDefine.GetDeviceChannel(dev.APPID);
                if (index < count)
                {
                    return dev_count;
                }
                dev_count++;
            }
            return -1;
        }

        /// <summary>
        /// Each device takes its channel count plus one extra slot. With 8 and 4 channels, indexes
        /// 0–8 belong to the first device and 9–13 to the second; later indexes give null.
        /// </summary>
        public DanteLib.DanteDeviceInfo getDeviceByIndex(int index)
        {
            int count = 0;
            foreach (DanteLib.DanteDeviceInfo dev in m_DanteDeviceInfos)
            {
                count += CDefine.GetDeviceChannel(dev.APPID) + 1;
                if (index < count)
                {
                    return dev;
                }
            }
            return null;
        }

        /// <summary>
        /// Position inside the owning device's block from getDeviceByIndex. With 8 and 4 channels,
        /// index 10 gives 10 - 9 = 1 and index 9 gives 0; an unmatched index gives -1.
        /// </summary>
        public int getDifferenceValue(int index)
        {
            int count = 0;
            foreach (DanteLib.DanteDeviceInfo dev in m_DanteDeviceInfos)
            {
                count += CDefine.GetDeviceChannel(dev.APPID) + 1;
                if (index < count)
                {
                    count -= (CDefine.GetDeviceChannel(dev.APPID) + 1);
                    return (index - (count));
                }
            }
            return -1;
        }

        /// <summary>
        /// Connects or disconnects one receive channel to one transmit channel from flat row and
        /// column indexes. Nothing is sent when both indexes fall on the same device, when either
        /// device is missing, or when the receiver has app 0x2d.
        /// </summary>
        public void sendNetworkRouting(int rowIndex, int colIndex, bool status)
        {
            DanteLib.DanteDeviceInfo RxDev = getDeviceByIndex(rowIndex);
            DanteLib.DanteDeviceInfo TxDev = getDeviceByIndex(colIndex);

            if (RxDev == TxDev)
            {
                Debug.WriteLine("RxDev == TxDev");
                return;
            }

            if (RxDev != null && RxDev.APPID == 0x2d)
            {
                return;
            }

            if (RxDev == null || TxDev == null)
                return;

            int row_chIndex = getDifferenceValue(rowIndex);
            int col_chIndex = getDifferenceValue(colIndex);

            int connectFlag = status == true ? 1 : 0;

            // Position 0 is the device's extra slot, so channel names are looked up at position
            // minus 1. Index 10 in the 8-and-4 example gives position 1 and name index 0.
            string rxChannelName = LocalRxNames[RxDev.DeviceID][row_chIndex-1];
            string txChannelName = LocalTxNames[TxDev.DeviceID][col_chIndex - 1];
            int AppID = RxDev.APPID;

            Debug.WriteLine($"here...將 Rx {RxDev.deviceName}的{rxChannelName} 連接到 " +
                $"{TxDev.deviceName} 的 {txChannelName}"+$"rowchannel index  {row_chIndex}");

            byte[] data = new byte[50];
            Array.Clear(data, 0, 50);

            // Payload of 50 bytes: [0] channel position counted from 1, [1] 1 to connect or 0 to
            // disconnect, [2–17] transmit channel name, [18–49] transmit device name. It goes to
            // the receiving device's app and device ID.
            data[0] = (byte)row_chIndex;
            data[1] = (byte)connectFlag;

            byte[] nameBytes = UtilCover.stringToBytes(txChannelName.Trim(), 16);
            Array.Copy(nameBytes, 0, data, 2, nameBytes.Length);

            byte[] DevNamBytes = UtilCover.stringToBytes(TxDev.deviceName.Trim(), 32);

            Array.Copy(DevNamBytes, 0, data, 18, DevNamBytes.Length);

            DeviceProvision ConnDevProv = new DeviceProvision();
            ConnDevProv.pAppID = (ushort)AppID;
            ConnDevProv.pDeviceID = (ushort)RxDev.DeviceID;
            CMDSender.sendNetworkRouting(client, ConnDevProv, data);
        }

        /// <summary>
        /// Replaces one RPM zone row with a new 50-byte array of 0x3f.
        /// </summary>
        public void SetAllZonedataWithIndex(int zoneIndex)
        {
            m_RPMCover.m_rpmData[zoneIndex] = Enumerable.ToArray(Enumerable.Repeat((byte)0x3f, 50));
        }

        /// <summary>
        /// Makes the listed device the target of devProvision and activeDevProvision and resets the
        /// active app to 6. An index past the list is ignored.
        /// </summary>
        public void setCurrentDevId(int index)
        {
            if (index < m_DevList.Count)
            {
                devProvision.pDeviceID = (ushort)m_DevList[index].devID;
                activeDevProvision.pDeviceID = devProvision.pDeviceID;
                activeDevProvision.pAppID = 6;
            }
        }

        /// <summary>
        /// Card-control state with the counter from getNormalAckTimeNum(4), which is 4, 5 or 6
        /// depending on the device offset.
        /// </summary>
        public void setNormalSendCommuniStatus()
        {
            m_CommuStatus.commuteStatus = (int)CommLibrary.CommunicateStatus.CommuteFlag.enumCardControl;
            m_CommuStatus.responseAckCounter = getNormalAckTimeNum(4);
        }

        /// <summary>
        /// Loads the 77-byte-per-channel block that getPackageOfCurrentScene writes back into
        /// channels 0–4 from offset 0, so data needs at least 385 bytes. Times are rebuilt as hi *
        /// 100 + lo, so 12 and 50 become 1250.
        /// </summary>
        public void setPackageOfCurrentScene(byte[] data)
        {
            int count = 0;
            int temp = 0;
            byte kByte = 0;

            for (int i = 0; i < 5; i++)
            {
                Debug.WriteLine("data " + UtilCover.byteToHexStr(data, count, count + 7));

                m_ChanelEdit[i].invert = data[count++];
                m_ChanelEdit[i].gateExpData.limit_threshold = data[count++];
                m_ChanelEdit[i].gateExpData.limit_attack = data[count++] * 100 + data[count++];
                m_ChanelEdit[i].gateExpData.limit_release = data[count++] * 100 + data[count++];
                m_ChanelEdit[i].gateExpData.limit_ratio = data[count++];
                m_ChanelEdit[i].gateExpData.limit_bypas = data[count++];
                m_ChanelEdit[i].eqAll_bypas = data[count++];
                for (int j = 8; j < 10; j++)
                {
                    kByte = data[count++];

                    // Reverses the +3 of bands 8 and 9: 8 becomes 5, while 0–3 are kept as they
                    // arrive.
                    if (kByte >= 4)
                        kByte -= 3;
                    m_ChanelEdit[i].m_eqEdit[j].eq_Filterindex = kByte;

                    m_ChanelEdit[i].m_eqEdit[j].eq_gainindex = data[count++];
                    m_ChanelEdit[i].m_eqEdit[j].eq_qfactorindex = data[count++];
                    temp = data[count++] * 100 + data[count++];
                    m_ChanelEdit[i].m_eqEdit[j].eq_freqindex = CUlitity.limitFreq(temp);
                    m_ChanelEdit[i].m_eqEdit[j].eq_byPass = data[count++];
                }

                for (int j = 0; j < 8; j++)
                {
                    kByte = data[count++];
                    // Reverses the +1 of bands 0–7; a 0 stays 0 instead of wrapping.
                    if (kByte > 0)
                        kByte -= 1;
                    m_ChanelEdit[i].m_eqEdit[j].eq_Filterindex = kByte;
                    m_ChanelEdit[i].m_eqEdit[j].eq_gainindex = data[count++];
                    m_ChanelEdit[i].m_eqEdit[j].eq_qfactorindex = data[count++];

                    temp = data[count++] * 100 + data[count++];
                    m_ChanelEdit[i].m_eqEdit[j].eq_freqindex = CUlitity.limitFreq(temp);
                    m_ChanelEdit[i].m_eqEdit[j].eq_byPass = data[count++];
                }

                m_ChanelEdit[i].dynLimitData.limit_threshold = data[count++];
                m_ChanelEdit[i].dynLimitData.limit_attack = data[count++] * 100 + data[count++];
                m_ChanelEdit[i].dynLimitData.limit_release = data[count++] * 100 + data[count++];
                m_ChanelEdit[i].dynLimitData.limit_ratio = data[count++];
                m_ChanelEdit[i].dynLimitData.limit_gain = data[count++];
                m_ChanelEdit[i].dynLimitData.limit_bypas = data[count++];
            }

            count = 12 * 89;
            Debug.WriteLine("Finally count = "+count);
        }

        /// <summary>
        /// Resets the RPM cover to defaults: "Zone 1" to "Zone 60" names, cleared key functions and
        /// zone data, zero priority, chime and volume settings, and a max zone of 1.
        /// </summary>
        public void setRFMDefault()
        {
            for (int i = 0; i < defaulZonetName.Length; i++)
            {
                defaulZonetName[i] = UtilCover.stringToBytes("Zone " + (i + 1), 16);
            }
            m_RPMCover.setDevName(CDefine.AVS64RFM);

            m_RPMCover.copyAllZoneName(defaulZonetName);

            Array.Clear(m_RPMCover.keyFunction, 0, 16);

            m_RPMCover.resetAllZoneData();

            m_RPMCover.m_priority = 0;

            m_RPMCover.m_chimeSelect = 0;

            m_RPMCover.m_talkFunKey = 0;

            m_RPMCover.m_chimeVolume = 0;

            m_RPMCover.m_micVolume = 0;

            // Max zone of 1 matches the lowest value iRead_recallRPM_Data accepts.
            m_RPMCover.m_maxZoneSetting = 1;
        }

        /// <summary>
        /// Same defaults as the RFM, then the device name is replaced.
        /// </summary>
        public void setRPMDefault()
        {
            setRFMDefault();
            m_RPMCover.setDevName(CDefine.AVS64RPM);
        }

        public void setupCommunicateACKStatus()
        {
            if (m_CommuStatus.commuteStatus == (int)CommLibrary.CommunicateStatus.CommuteFlag.enumloadCurrentScene || (m_CommuStatus.commuteStatus == (int)CommLibrary.CommunicateStatus.CommuteFlag.enumWorking))
            {
                m_CommuStatus.responseAckCounter = getNormalAckTimeNum(2);
                m_CommuStatus.commuteStatus = (int)CommLibrary.CommunicateStatus.CommuteFlag.enumloadCurrentScene;
            }
        }

        /// <summary>
        /// Sets all ten bands of one channel to a flat default: no bypass, filter 0, the band's
        /// initial frequency index, gain index 36 and Q index 35. Gain index 36 is the value the 72
        /// - x gain mapping leaves unchanged.
        /// </summary>
        public void setUser_EQFlat(int chindex)
        {
            int count = 10;
            for (byte i = 0; i < count; i++)
            {
                m_ChanelEdit[chindex].m_eqEdit[i].eq_byPass = 0x0;
                m_ChanelEdit[chindex].m_eqEdit[i].eq_Filterindex = 0;
                m_ChanelEdit[chindex].m_eqEdit[i].eq_freqindex = CFinal.inital_freq_ary[i];
                m_ChanelEdit[chindex].m_eqEdit[i].eq_gainindex = 36;
                m_ChanelEdit[chindex].m_eqEdit[i].eq_qfactorindex = 35;
            }

            // Channels 5 and 6 also get filter 18 on bands 0 and 1, at frequency indexes 19 and
            // 290.
            if (chindex >= 5 && chindex < 7)
            {
                int index = 0;
                m_ChanelEdit[chindex].m_eqEdit[index].eq_freqindex = 19;
                m_ChanelEdit[chindex].m_eqEdit[index].eq_Filterindex = 18;
                index = 1;
                m_ChanelEdit[chindex].m_eqEdit[index].eq_freqindex = 290;
                m_ChanelEdit[chindex].m_eqEdit[index].eq_Filterindex = 18;
            }
        }

        /// <summary>
        /// Same flat defaults for the single 40D channel; chindex does not select anything here.
        /// </summary>
        public void setUser_40DEQFlat(int chindex)
        {
            int count = 10;
            for (byte i = 0; i < count; i++)
            {
                m_40DChanelEdit.m_eqEdit[i].eq_byPass = 0x0;
                m_40DChanelEdit.m_eqEdit[i].eq_Filterindex = 0;
                m_40DChanelEdit.m_eqEdit[i].eq_freqindex = CFinal.inital_freq_ary[i];
                m_40DChanelEdit.m_eqEdit[i].eq_gainindex = 36;
                m_40DChanelEdit.m_eqEdit[i].eq_qfactorindex = 35;
            }
        }

        public void setUser_PXEEQFlat(int chindex)
        {
            int count = 10;
            for (byte i = 0; i < count; i++)
            {
                m_PXEChanelEdit.m_eqEdit[i].eq_byPass = 0x0;
                m_PXEChanelEdit.m_eqEdit[i].eq_Filterindex = 0;
                m_PXEChanelEdit.m_eqEdit[i].eq_freqindex = CFinal.inital_freq_ary[i];
                m_PXEChanelEdit.m_eqEdit[i].eq_gainindex = 36;
                m_PXEChanelEdit.m_eqEdit[i].eq_qfactorindex = 35;
            }
        }

        /// <summary>
        ///     Returns true if a is less than b
        /// </summary>
        /// <param name="DeviceID1">value a</param>
        /// <param name="DeviceID2">value b</param>
        /// <returns></returns>
        private bool less(string DeviceID1, string DeviceID2)
        {
            // Compares as hex numbers, so "0f" is less than "10" and "ff" less than "100".
            return int.Parse(DeviceID1, NumberStyles.HexNumber) < int.Parse(DeviceID2, NumberStyles.HexNumber);
        }

        /// <summary>
        /// Flattens all seven channels and sets gate attack 8 and release 15, and limiter attack 8
        /// and release 11.
        /// </summary>
        private void resetData()
        {
            for (int i = 0; i < 7; i++)
            {
                setUser_EQFlat(i);
                m_ChanelEdit[i].gateExpData.limit_attack = 8;
                m_ChanelEdit[i].gateExpData.limit_release = 15;
                m_ChanelEdit[i].dynLimitData.limit_attack = 8;
                m_ChanelEdit[i].dynLimitData.limit_release = 11;
            }
        }

        /// <summary>
        /// Re-enables gated sends; see isReady.
        /// </summary>
        private void scanIDtimer_Tick(object sender, EventArgs e)
        {
            isReady = true;
        }

        ///  <summary>
        /// exchange index of i with index of j
        /// </summary>
        /// <param name="i"> integer number i</param>
        /// <param name="j"> integer number j</param>
        private void swap(List<string> DeviceIDs, int i, int j)
        {
            string temp = DeviceIDs[i];
            DeviceIDs[i] = DeviceIDs[j];
            DeviceIDs[j] = temp;
        }

        /// <summary>
        /// Returns true and marks both devices for reset when an existing entry matches by isSame.
        /// Otherwise it adds the device unless its app ID is 0xffff or its device ID is 0xfffe, and
        /// returns false in both of those cases.
        /// </summary>
        public bool addTo_systemDevList(CID cDev)
        {
            bool isAddTo = false;
            foreach (CID dev in m_DevBiaozhunList)
            {
                if (dev.isSame(cDev))
                {
                    dev.isNeedResetDevice = true;
                    cDev.isNeedResetDevice = true;
                    isAddTo = true;
                    break;
                }
            }
            if (!isAddTo && cDev.appID != 0xffff && cDev.devID != 0xfffe)
            {
                m_DevBiaozhunList.Add(cDev);
            }
            return isAddTo;
        }

        public void setKeyFunction(int keyIndex, byte selectionIndex)
        {
            m_tempRPMKeyFun[keyIndex] = selectionIndex;
        }

        /// <summary>
        /// Commits both 96-byte edit buffers into the RPM cover.
        /// </summary>
        public void saveKeyFunc_Msgsel()
        {
            Array.Copy(m_tempRPMKeyFun, m_RPMCover.keyFunction, FBCQH);

            UtilCover.printbytes("saveke key funcion temp : ", m_tempRPMKeyFun);

            UtilCover.printbytes("saveke key funcion rule..: ", m_RPMCover.keyFunction);

            // copy all selection temporary to messageIndex
            Array.Copy(m_tempMsgSelindex, m_RPMCover.messageSelectIndex, FBCQH);
        }

        /// <summary>
        /// Clears both edit buffers, then fills them from the RPM cover so editing starts from the
        /// stored values.
        /// </summary>
        public void loadKeyFunc_MsgSel_toTempSave()
        {
            Array.Clear(m_tempRPMKeyFun, 0, FBCQH);
            Array.Clear(m_tempMsgSelindex, 0, FBCQH);
            UtilCover.printbytes("rload key funcion temp : ", m_tempRPMKeyFun);

            UtilCover.printbytes("rload key funcion rule..: ", m_RPMCover.keyFunction);

            Array.Copy(m_RPMCover.keyFunction, m_tempRPMKeyFun, FBCQH);
            Array.Copy(m_RPMCover.messageSelectIndex, m_tempMsgSelindex, FBCQH);
            UtilCover.printbytes("load key funcion temp : ", m_tempRPMKeyFun);

            UtilCover.printbytes("load key funcion rule..: ", m_RPMCover.keyFunction);
        }

        /// <summary>
        /// Converts one band's stored indexes into display values through lookup tables. Bands 0
        /// and 1 get a fixed Q of 0.05 and a filter type mapped by getFilterWithType; bands 2–9 use
        /// the Q table and filter index + 1.
        /// </summary>
        public Lib.Controls.EQParam paramOfEQ(int eindex, int chindex)
        {
            EQParam tempEq = new EQParam();
            int freqIndex = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_freqindex;
            int gainIndex = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_gainindex;
            int qfIndex = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_qfactorindex;
            int filterIndex = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_Filterindex;
            byte byPass = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_byPass;
            tempEq.Freq = FFTConstaint.FreqTable[freqIndex];
            tempEq.Gain = FFTConstaint.EqGain[gainIndex];
            if (eindex < 2)
                tempEq.QValue = 0.05;
            else
                tempEq.QValue = StrValueTables.QVFactorTable[qfIndex];

            if (eindex >= 2 && eindex < 10)
                tempEq.TypeFilter = filterIndex + 1;
            else
            {
                filterIndex = FFTConstaint.getFilterWithType((XoverType)filterIndex);
                tempEq.TypeFilter = filterIndex;
            }

            tempEq.ByPass = byPass;
            return tempEq;
        }

        /// <summary>
        ///     从速记某个通道的章EQ参数
        /// </summary>
        /// <param name="eindex"></param>
        /// <param name="chindex"></param>
        /// <returns></returns>
        public EQParam paramOfFlatEQ(int eindex, int chindex)
        {
            // Same conversion as paramOfEQ but always with gain index 36, so the curve shows the
            // band with flat gain.
            EQParam tempEq = new EQParam();
            int freqIndex = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_freqindex;
            int gainIndex = 36;
            int qfIndex = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_qfactorindex;
            int filterIndex = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_Filterindex;
            byte byPass = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_byPass;
            tempEq.Freq = FFTConstaint.FreqTable[freqIndex];
            tempEq.Gain = FFTConstaint.EqGain[gainIndex];
            if (eindex < 2)
                tempEq.QValue = 0.05;
            else
                tempEq.QValue = StrValueTables.QVFactorTable[qfIndex];

            if (eindex >= 2 && eindex < 10)
                tempEq.TypeFilter = filterIndex + 1;
            else
            {
                filterIndex = FFTConstaint.getFilterWithType((XoverType)filterIndex);
                tempEq.TypeFilter = filterIndex;
            }

            tempEq.ByPass = byPass;
            return tempEq;
        }

        /// <summary>
        ///     速记40D中EQ段参数
        /// </summary>
        /// <param name="eindex"></param>
        /// <returns></returns>
        public Lib.Controls.EQParam paramOf40DEQ(int eindex)
        {
            // paramOfEQ's conversion applied to the 40D channel.
            EQParam tempEq = new EQParam();
            int freqIndex = m_40DChanelEdit.m_eqEdit[eindex].eq_freqindex;
            int gainIndex = m_40DChanelEdit.m_eqEdit[eindex].eq_gainindex;
            int qfIndex = m_40DChanelEdit.m_eqEdit[eindex].eq_qfactorindex;
            int filterIndex = m_40DChanelEdit.m_eqEdit[eindex].eq_Filterindex;
            byte byPass = m_40DChanelEdit.m_eqEdit[eindex].eq_byPass;
            tempEq.Freq = FFTConstaint.FreqTable[freqIndex];
            tempEq.Gain = FFTConstaint.EqGain[gainIndex];
            if (eindex < 2)
                tempEq.QValue = 0.05;
            else
                tempEq.QValue = StrValueTables.QVFactorTable[qfIndex];

            if (eindex >= 2 && eindex < 10)
                tempEq.TypeFilter = filterIndex + 1;
            else
            {
                filterIndex = FFTConstaint.getFilterWithType((XoverType)filterIndex);
                tempEq.TypeFilter = filterIndex;
            }

            tempEq.ByPass = byPass;
            return tempEq;
        }

        /// <summary>
        /// 40D version of the flat-gain conversion with gain index 36.
        /// </summary>
        public Lib.Controls.EQParam paramOf40DFlatEQ(int eindex)
        {
            EQParam tempEq = new EQParam();
            int freqIndex = m_40DChanelEdit.m_eqEdit[eindex].eq_freqindex;
            int gainIndex = 36;
            int qfIndex = m_40DChanelEdit.m_eqEdit[eindex].eq_qfactorindex;
            int filterIndex = m_40DChanelEdit.m_eqEdit[eindex].eq_Filterindex;
            byte byPass = m_40DChanelEdit.m_eqEdit[eindex].eq_byPass;
            tempEq.Freq = FFTConstaint.FreqTable[freqIndex];
            tempEq.Gain = FFTConstaint.EqGain[gainIndex];
            if (eindex < 2)
                tempEq.QValue = 0.05;
            else
                tempEq.QValue = StrValueTables.QVFactorTable[qfIndex];

            if (eindex >= 2 && eindex < 10)
                tempEq.TypeFilter = filterIndex + 1;
            else
            {
                filterIndex = FFTConstaint.getFilterWithType((XoverType)filterIndex);
                tempEq.TypeFilter = filterIndex;
            }

            tempEq.ByPass = byPass;
            return tempEq;
        }

        /// <summary>
        ///     速记PXE中EQ段参数
        /// </summary>
        /// <param name="eindex"></param>
        /// <returns></returns>
        public Lib.Controls.EQParam paramOfPXEEQ(int eindex)
        {
            // paramOfEQ's conversion applied to the PXE channel.
            EQParam tempEq = new EQParam();
            int freqIndex = m_PXEChanelEdit.m_eqEdit[eindex].eq_freqindex;
            int gainIndex = m_PXEChanelEdit.m_eqEdit[eindex].eq_gainindex;
            int qfIndex = m_PXEChanelEdit.m_eqEdit[eindex].eq_qfactorindex;
            int filterIndex = m_PXEChanelEdit.m_eqEdit[eindex].eq_Filterindex;
            byte byPass = m_PXEChanelEdit.m_eqEdit[eindex].eq_byPass;
            tempEq.Freq = FFTConstaint.FreqTable[freqIndex];
            tempEq.Gain = FFTConstaint.EqGain[gainIndex];
            if (eindex < 2)
                tempEq.QValue = 0.05;
            else
                tempEq.QValue = StrValueTables.QVFactorTable[qfIndex];

            if (eindex >= 2 && eindex < 10)
                tempEq.TypeFilter = filterIndex + 1;
            else
            {
                filterIndex = FFTConstaint.getFilterWithType((XoverType)filterIndex);
                tempEq.TypeFilter = filterIndex;
            }

            tempEq.ByPass = byPass;
            return tempEq;
        }

        /// <summary>
        /// PXE version of the flat-gain conversion with gain index 36.
        /// </summary>
        public Lib.Controls.EQParam paramOfPXEFlatEQ(int eindex)
        {
            EQParam tempEq = new EQParam();
            int freqIndex = m_PXEChanelEdit.m_eqEdit[eindex].eq_freqindex;
            int gainIndex = 36;
            int qfIndex = m_PXEChanelEdit.m_eqEdit[eindex].eq_qfactorindex;
            int filterIndex = m_PXEChanelEdit.m_eqEdit[eindex].eq_Filterindex;
            byte byPass = m_PXEChanelEdit.m_eqEdit[eindex].eq_byPass;
            tempEq.Freq = FFTConstaint.FreqTable[freqIndex];
            tempEq.Gain = FFTConstaint.EqGain[gainIndex];
            if (eindex < 2)
                tempEq.QValue = 0.05;
            else
                tempEq.QValue = StrValueTables.QVFactorTable[qfIndex];

            if (eindex >= 2 && eindex < 10)
                tempEq.TypeFilter = filterIndex + 1;
            else
            {
                filterIndex = FFTConstaint.getFilterWithType((XoverType)filterIndex);
                tempEq.TypeFilter = filterIndex;
            }

            tempEq.ByPass = byPass;
            return tempEq;
        }

        public static bool isBelongVASSeries(int appid)
        {
            return false;
        }
        public void sendCMD_ACK(int appid, int devid)
        {
        }

        public void sendCMD_recallDSPCurrentSence(int appid, int devid)
        {
            CMDSender.sendCMD_recallDSPSence(client, appid, devid);
        }

        public void sendCMD_recallMeter(int appid, int devid, int tag)
        {
            CMDSender.sendCMD_recallMeter(client, appid, devid, tag);
        }

        public void sendCMD_40D_mute(int appid, int devid, int flag)
        {
            CMDSender.sendCMD_40D_Mute(client, appid, devid, flag);
        }

        public void sendCMD_40D_48V(int appid, int devid, int index, int flag)
        {
            CMDSender.sendCMD_40D_48V(client, appid, devid, index, flag);
        }

        public void sendCMD_40D_MIC(int appid, int devid, int index, int flag)
        {
            CMDSender.sendCMD_40D_MIC(client, appid, devid, index, flag);
        }

        /// <summary>
        /// Sends one channel's limiter as 9 bytes: channel in group, threshold, attack and release
        /// as value / 100 and value % 100, ratio, gain and bypass. iRead_Compressor reads the same
        /// order. Gated by isReady.
        /// </summary>
        public void sendCMD_Compressor(int chindex, int appid, int devid)
        {
            if (isReady)
            {
                byte[] bData = new byte[9];
                bData[0] = (byte)(chindex >= 5 ? chindex - 5 : chindex);
                bData[1] = m_ChanelEdit[chindex].dynLimitData.limit_threshold;
                bData[2] = (byte)(m_ChanelEdit[chindex].dynLimitData.limit_attack / 100);
                bData[3] = (byte)(m_ChanelEdit[chindex].dynLimitData.limit_attack % 100);
                bData[4] = (byte)(m_ChanelEdit[chindex].dynLimitData.limit_release / 100);
                bData[5] = (byte)(m_ChanelEdit[chindex].dynLimitData.limit_release % 100);
                bData[6] = m_ChanelEdit[chindex].dynLimitData.limit_ratio;
                bData[7] = m_ChanelEdit[chindex].dynLimitData.limit_gain;
                bData[8] = m_ChanelEdit[chindex].dynLimitData.limit_bypas;
                CMDSender.sendCMD_ChanelDYN(bData, chindex < 5 ? 0 : 1, client, appid, devid);
                isReady = false;
            }
        }

        /// <summary>
        /// Sends a gain value for one 40D input as two bytes; values above 255 keep only their low
        /// byte. Gated by isReady.
        /// </summary>
        public void sendCMD_40DGain(int index, int appid, int devid, int value)
        {
            if (isReady)
            {
                byte[] bData = new byte[2];
                bData[0] = (byte)index;
                bData[1] = (byte)value;
                CMDSender.sendCMD_40DChanelDYN(bData, client, appid, devid);
                isReady = false;
            }
        }

        /// <summary>
        /// Channels 5 and 6 are sent as index 0 and 1 of group 1.
        /// </summary>
        public void sendCMD_EQFlat(int chindex, int appid, int devid)
        {
            int tempIndex = chindex >= 5 ? chindex - 5 : chindex;

            CMDSender.sendCMD_EQ_Flat(tempIndex, chindex < 5 ? 0 : 1, client, appid, devid);
        }

        /// <summary>
        /// Uses NetCilent.netCilent instead of the client bound by ShareData.
        /// </summary>
        public void sendCMD_GetDeviceInfo()
        {
            CMDSender.sendCMD_GetDeviceInfo(NetCilent.netCilent, devProvision);
        }

        /// <summary>
        /// Gate settings exist only on channels 0–4, so higher channels return at once. Byte order:
        /// channel, bypass, threshold, ratio, attack hi/lo, release hi/lo.
        /// </summary>
        public void sendCMD_InputGateExp(int chindex, int appID, int devid)
        {
            if (chindex >= 5)
                return;
            if (isReady)
            {
                byte[] data = new byte[8];
                data[0] = (byte)chindex;
                data[1] = m_ChanelEdit[chindex].gateExpData.limit_bypas;
                data[2] = m_ChanelEdit[chindex].gateExpData.limit_threshold;
                data[3] = m_ChanelEdit[chindex].gateExpData.limit_ratio;
                data[4] = (byte)(m_ChanelEdit[chindex].gateExpData.limit_attack / 100);
                data[5] = (byte)(m_ChanelEdit[chindex].gateExpData.limit_attack % 100);
                data[6] = (byte)(m_ChanelEdit[chindex].gateExpData.limit_release / 100);
                data[7] = (byte)(m_ChanelEdit[chindex].gateExpData.limit_release % 100);
                CMDSender.sendCMD_InputGateExp(data, client, appID, devid);
                isReady = false;
            }
        }

        /// <summary>
        /// The reply has a two-byte command code at 9–10, the channel at 11 and the limiter fields
        /// from 12 to 19, so it needs 20 bytes. Code 72 marks the second group and shifts the
        /// channel by 5.
        /// </summary>
        public void iRead_Compressor(List<byte> data)
        {
            if (data.Count < 20)
                return;
            int i = 9;
            int cmdCode = data[i++] * MAX_TIME + data[i++];
            int chindex = data[i++];
            if (cmdCode == 72)
                chindex += 5;
            if (chindex >= m_ChanelEdit.Length)
                return;
            byte limit_threshold = m_ChanelEdit[chindex].dynLimitData.limit_threshold = data[i++];
            Debug.WriteLine("sing compressor receive  chindex -------------------   {0}  threshold  {1}", chindex, limit_threshold);
            m_ChanelEdit[chindex].dynLimitData.limit_attack = data[i++] * 100 + data[i++];
            m_ChanelEdit[chindex].dynLimitData.limit_release = data[i++] * 100 + data[i++];
            m_ChanelEdit[chindex].dynLimitData.limit_ratio = data[i++];
            m_ChanelEdit[chindex].dynLimitData.limit_gain = data[i++];
            m_ChanelEdit[chindex].dynLimitData.limit_bypas = data[i++];
        }

        /// <summary>
        /// Needs 435 bytes. Channels 0–4 take 59 bytes each from offset 11 (ending at 306), and
        /// channels 5 and 6 take 52 bytes each from offset 331 (ending at 435). Unlike the scene
        /// package, times and frequencies here combine as hi * 256 + lo, so 3 and 32 give 800.
        /// </summary>
        public void iRead_DspCurrentScene(byte[] data)
        {
            if (data.Length < 435)
                return;
            int count = 11;
            byte kByte = 0;

            int temp = 0;
            Debug.WriteLine("read current sence.......................");
            for (int i = 0; i < 5; i++)
            {
                m_ChanelEdit[i].invert = data[count++];
                m_ChanelEdit[i].gateExpData.limit_threshold = data[count++];
                m_ChanelEdit[i].gateExpData.limit_attack = data[count++] * MAX_TIME + data[count++];
                m_ChanelEdit[i].gateExpData.limit_release = data[count++] * MAX_TIME + data[count++];
                m_ChanelEdit[i].gateExpData.limit_ratio = data[count++];
                m_ChanelEdit[i].gateExpData.limit_bypas = data[count++];
                m_ChanelEdit[i].eqAll_bypas = data[count++];
                for (int j = 0; j < 7; j++)
                {
                    kByte = data[count++];

                    // output filter should sub one
                    if (j >= 2 && j < 7)
                    {
                        // Bands 2–6 store the wire value minus 1.
                        kByte--;
                    }
                    else
                    {
                        //  input filter type larger than hp type index should sub three. because of remove tinyhp lowmid and nshelf
                        if (kByte >= 4 && kByte < 24)
                        {
                            // Bands 0 and 1 subtract 3 from values 4–23 and keep other values as
                            // they are.
                            kByte -= 3;
                        }
                    }
                    m_ChanelEdit[i].m_eqEdit[j].eq_Filterindex = kByte;
                    m_ChanelEdit[i].m_eqEdit[j].eq_gainindex = data[count++];
                    m_ChanelEdit[i].m_eqEdit[j].eq_qfactorindex = data[count++];
                    temp = data[count++] * MAX_TIME + data[count++];
                    m_ChanelEdit[i].m_eqEdit[j].eq_freqindex = CUlitity.limitFreq(temp);
                    m_ChanelEdit[i].m_eqEdit[j].eq_byPass = data[count++];
                }
                m_ChanelEdit[i].dynLimitData.limit_threshold = data[count++];
                m_ChanelEdit[i].dynLimitData.limit_attack = data[count++] * MAX_TIME + data[count++];
                m_ChanelEdit[i].dynLimitData.limit_release = data[count++] * MAX_TIME + data[count++];
                m_ChanelEdit[i].dynLimitData.limit_ratio = data[count++];
                m_ChanelEdit[i].dynLimitData.limit_gain = data[count++];
                m_ChanelEdit[i].dynLimitData.limit_bypas = data[count++];

                // The limiter gain is also copied into DSPWinPage.tmpG for the same channel.
                DSPWinPage.tmpG[i] = m_ChanelEdit[i].dynLimitData.limit_gain;
            }

            // Bytes 306–330 are skipped; the second group begins at 331.
            count = 331;
            for (int i = 5; i < 7; i++)
            {
                m_ChanelEdit[i].invert = data[count++];
                m_ChanelEdit[i].eqAll_bypas = data[count++];
                for (int j = 0; j < 7; j++)
                {
                    kByte = data[count++];
                    // Decoded as on channels 0–4.
                    if (j >= 2)
                        kByte--;
                    else if (kByte >= 4 && kByte < 24)
                        kByte -= 3;
                    m_ChanelEdit[i].m_eqEdit[j].eq_Filterindex = kByte;
                    m_ChanelEdit[i].m_eqEdit[j].eq_gainindex = data[count++];
                    m_ChanelEdit[i].m_eqEdit[j].eq_qfactorindex = data[count++];
                    temp = data[count++] * MAX_TIME + data[count++];
                    m_ChanelEdit[i].m_eqEdit[j].eq_freqindex = CUlitity.limitFreq(temp);
                    m_ChanelEdit[i].m_eqEdit[j].eq_byPass = data[count++];
                }

                m_ChanelEdit[i].dynLimitData.limit_threshold = data[count++];
                m_ChanelEdit[i].dynLimitData.limit_attack = data[count++] * MAX_TIME + data[count++];
                m_ChanelEdit[i].dynLimitData.limit_release = data[count++] * MAX_TIME + data[count++];
                m_ChanelEdit[i].dynLimitData.limit_ratio = data[count++];
                m_ChanelEdit[i].dynLimitData.limit_gain = data[count++];
                m_ChanelEdit[i].dynLimitData.limit_bypas = data[count++];

                DSPWinPage.tmpG[i] = m_ChanelEdit[i].dynLimitData.limit_gain;
            }
        }

        /// <summary>
        /// Reads ten bands of 6 bytes from offset 11 (ending at 71), then 11 control bytes, so it
        /// needs 82. The first two wire entries swap places: the first fills band 1 and the second
        /// band 0.
        /// </summary>
        public void iRead_AD40DspCurrentScene(byte[] data)
        {
            if (data.Length < 82)
                return;
            int count = 11;
            byte kByte = 0;

            int temp = 0;
            Debug.WriteLine("read current sence.......................");

            for (int i = 0; i < 10; i++)
            {
                int j = i;
                if (j == 0)
                    j = 1;
                else if (j == 1)
                    j = 0;

                kByte = data[count++];

                // output filter should sub one
                if (j >= 2 && j < 10)
                {
                    kByte--;
                }
                else
                {
                    //  input filter type larger than hp type index should sub three. because of remove tinyhp lowmid and nshelf
                    if (kByte >= 4 && kByte < 24)
                    {
                        kByte -= 3;
                    }
                }
                m_40DChanelEdit.m_eqEdit[j].eq_Filterindex = kByte;
                // Stored gain is 72 minus the wire value, so wire 36 stays 36 and wire 0 becomes
                // 72.
                m_40DChanelEdit.m_eqEdit[j].eq_gainindex = (byte)(72 - data[count++]);
                m_40DChanelEdit.m_eqEdit[j].eq_qfactorindex = data[count++];
                temp = data[count++] * 100 + data[count++];
                m_40DChanelEdit.m_eqEdit[j].eq_freqindex = CUlitity.limitFreq(temp);
                m_40DChanelEdit.m_eqEdit[j].eq_byPass = data[count++];
            }

            // The limiter gain goes to the channel edit and AD40DSPWin.tmpG[0], and the next three
            // bytes fill AVS40D_Gain[1–3].
            m_40DChanelEdit.dynLimitData.limit_gain = data[count++];
            miO40DCover.AVS40D_Gain[1] = data[count++];
            miO40DCover.AVS40D_Gain[2] = data[count++];
            miO40DCover.AVS40D_Gain[3] = data[count++];

            m_40DChanelEdit.invert = data[count++];
            miO40DCover.isMute_40 = data[count++];
            miO40DCover.isDC48V[0] = data[count++];
            miO40DCover.isDC48V[1] = data[count++];
            m_40DChanelEdit.eqAll_bypas = data[count++];
            miO40DCover.S_MicSelect[0] = data[count++];
            miO40DCover.S_MicSelect[1] = data[count++];

            AD40DSPWin.tmpG[0] = m_40DChanelEdit.dynLimitData.limit_gain;
        }

        /// <summary>
        /// Same ten-band layout and band swap as the AD40 reader, followed by six control bytes, so
        /// the frame needs 77.
        /// </summary>
        public void iRead_PXEDspCurrentScene(byte[] data)
        {
            if (data.Length < 77)
                return;
            int count = 11;
            byte kByte = 0;

            int temp = 0;
            Debug.WriteLine("read current sence.......................");

            for (int i = 0; i < 10; i++)
            {
                int j = i;
                if (j == 0)
                    j = 1;
                else if (j == 1)
                    j = 0;

                kByte = data[count++];

                // output filter should sub one
                if (j >= 2 && j < 10)
                {
                    kByte--;
                }
                else
                {
                    //  input filter type larger than hp type index should sub three. because of remove tinyhp lowmid and nshelf
                    if (kByte >= 4 && kByte < 24)
                    {
                        kByte -= 3;
                    }
                }
                m_PXEChanelEdit.m_eqEdit[j].eq_Filterindex = kByte;
                m_PXEChanelEdit.m_eqEdit[j].eq_gainindex = (byte)(72 - data[count++]);
                m_PXEChanelEdit.m_eqEdit[j].eq_qfactorindex = data[count++];
                temp = data[count++] * 100 + data[count++];
                m_PXEChanelEdit.m_eqEdit[j].eq_freqindex = CUlitity.limitFreq(temp);
                m_PXEChanelEdit.m_eqEdit[j].eq_byPass = data[count++];
            }

            // These three gains arrive one higher than stored, so wire 1 becomes 0.
            miOPXECover.chGain = (byte)(data[count++] - 1);
            miOPXECover.PXE_Gain[0] = (byte)(data[count++] - 1);
            miOPXECover.PXE_Gain[1] = (byte)(data[count++] - 1);

            m_PXEChanelEdit.invert = data[count++];
            miOPXECover.isMute_pxe = data[count++];
            m_PXEChanelEdit.eqAll_bypas = data[count++];
        }

        /// <summary>
        /// Needs 55 bytes: command code at 9–10, channel at 11, seven bands of 6 bytes from 12, and
        /// the whole-EQ bypass at 54. Code 84 marks the second group and shifts the channel by 5.
        /// </summary>
        public void iRead_DSPFlatEQ(List<byte> data)
        {
            if (data.Count < 55)
                return;
            int i = 9;
            int cmdCode = data[i++] * MAX_TIME + data[i++];
            int chIndex = data[i++];
            if (cmdCode == 84)
                chIndex += 5;
            if (chIndex >= m_ChanelEdit.Length)
                return;
            for (int k = 0; k < 7; k++)
            {
                byte filterIndex = data[i++];
                if (k >= 2 && k < 7)
                {
                    m_ChanelEdit[chIndex].m_eqEdit[k].eq_Filterindex = (byte)(filterIndex - 1);
                }
                else
                {
                    if (filterIndex >= 4 && filterIndex < 24)
                        m_ChanelEdit[chIndex].m_eqEdit[k].eq_Filterindex = (byte)(filterIndex - 3);
                    else
                        m_ChanelEdit[chIndex].m_eqEdit[k].eq_Filterindex = filterIndex;
                }
                Debug.WriteLine("flat eqfilter type index is  {0} -------------------------eqindex {1}", filterIndex, k);
                int freq = data[i++] * 100 + data[i++];
                m_ChanelEdit[chIndex].m_eqEdit[k].eq_freqindex = CUlitity.limitFreq(freq);

                m_ChanelEdit[chIndex].m_eqEdit[k].eq_qfactorindex = data[i++];
                m_ChanelEdit[chIndex].m_eqEdit[k].eq_gainindex = data[i++];
                m_ChanelEdit[chIndex].m_eqEdit[k].eq_byPass = data[i++];
            }
            m_ChanelEdit[chIndex].eqAll_bypas = data[i++];
        }

        /// <summary>
        /// Same as iRead_DSPFlatEQ but for ten 40D bands. The bands take bytes 12–71 and the
        /// whole-EQ bypass sits at 72, so it needs 73.
        /// </summary>
        public void iRead_AD40DSPFlatEQ(List<byte> data)
        {
            if (data.Count < 73)
                return;
            int i = 9;
            int cmdCode = data[i++] * MAX_TIME + data[i++];
            // skip chanel index
            int chIndex = data[i++];

            for (int k = 0; k < 10; k++)
            {
                byte filterIndex = data[i++];
                if (k >= 2 && k < 10)
                {
                    m_40DChanelEdit.m_eqEdit[k].eq_Filterindex = (byte)(filterIndex - 1);
                }
                else
                {
                    if (filterIndex >= 4 && filterIndex < 24)
                        m_40DChanelEdit.m_eqEdit[k].eq_Filterindex = (byte)(filterIndex - 3);
                    else
                        m_40DChanelEdit.m_eqEdit[k].eq_Filterindex = filterIndex;
                }
                Debug.WriteLine("flat eqfilter type index is  {0} -------------------------eqindex {1}", filterIndex, k);
                int freq = data[i++] * 100 + data[i++];
                m_40DChanelEdit.m_eqEdit[k].eq_freqindex = CUlitity.limitFreq(freq);

                m_40DChanelEdit.m_eqEdit[k].eq_qfactorindex = data[i++];
                m_40DChanelEdit.m_eqEdit[k].eq_gainindex = data[i++];
                m_40DChanelEdit.m_eqEdit[k].eq_byPass = data[i++];
            }
            m_40DChanelEdit.eqAll_bypas = data[i++];
        }

        /// <summary>
        /// Needs 20 bytes: command code at 9–10, channel 11, band 12, filter 13, frequency 14–15, Q
        /// 16, gain 17, bypass 18 and whole-EQ bypass 19. Code 70 marks the second group and shifts
        /// the channel by 5.
        /// </summary>
        public void iRead_DSPEQ(List<byte> data)
        {
            if (data.Count < 20)
                return;
            int i = 9;
            int cmdCode = data[i++] * MAX_TIME + data[i++];
            int chIndex = data[i++];
            int eqIndex = data[i++];
            if (cmdCode == 70)
                chIndex += 5;
            if (chIndex >= m_ChanelEdit.Length || eqIndex >= 10)
                return;
            byte filterIndex = data[i++];
            if ((eqIndex >= 2) && (eqIndex < 10))
            {
                m_ChanelEdit[chIndex].m_eqEdit[eqIndex].eq_Filterindex = (byte)(filterIndex - 1);
            }
            else if ((eqIndex >= 0) && (eqIndex < 2))
            {
                if (filterIndex >= 4 && filterIndex < 24)
                    m_ChanelEdit[chIndex].m_eqEdit[eqIndex].eq_Filterindex = (byte)(filterIndex - 3);
                else
                    m_ChanelEdit[chIndex].m_eqEdit[eqIndex].eq_Filterindex = filterIndex;
            }
            Debug.WriteLine("eqfilter type index is  {0} -------------------------eqindex {1}", filterIndex, eqIndex);
            int freq = data[i++] * 100 + data[i++];
            m_ChanelEdit[chIndex].m_eqEdit[eqIndex].eq_freqindex = CUlitity.limitFreq(freq);

            m_ChanelEdit[chIndex].m_eqEdit[eqIndex].eq_qfactorindex = data[i++];
            m_ChanelEdit[chIndex].m_eqEdit[eqIndex].eq_gainindex = data[i++];
            m_ChanelEdit[chIndex].m_eqEdit[eqIndex].eq_byPass = data[i++];
            m_ChanelEdit[chIndex].eqAll_bypas = data[i++];
        }

        /// <summary>
        /// Same layout as iRead_DSPEQ, written to the 40D channel. The channel byte does not pick a
        /// target, and bands of 10 or more are ignored.
        /// </summary>
        public void iRead_AD40DSPEQ(List<byte> data)
        {
            if (data.Count < 20)
                return;
            int i = 9;
            int cmdCode = data[i++] * MAX_TIME + data[i++];
            int chIndex = data[i++];
            int eqIndex = data[i++];
            if (eqIndex >= 10)
                return;
            byte filterIndex = data[i++];

            if ((eqIndex >= 2) && (eqIndex < 10))
            {
                m_40DChanelEdit.m_eqEdit[eqIndex].eq_Filterindex = (byte)(filterIndex - 1);
            }
            else if ((eqIndex >= 0) && (eqIndex < 2))
            {
                if (filterIndex >= 4 && filterIndex < 24)
                    m_40DChanelEdit.m_eqEdit[eqIndex].eq_Filterindex = (byte)(filterIndex - 3);
                else
                    m_40DChanelEdit.m_eqEdit[eqIndex].eq_Filterindex = filterIndex;
            }
            Debug.WriteLine("eqfilter type index is  {0} -------------------------eqindex {1}", filterIndex, eqIndex);
            int freq = data[i++] * 100 + data[i++];
            m_40DChanelEdit.m_eqEdit[eqIndex].eq_freqindex = CUlitity.limitFreq(freq);

            m_40DChanelEdit.m_eqEdit[eqIndex].eq_qfactorindex = data[i++];
            m_40DChanelEdit.m_eqEdit[eqIndex].eq_gainindex = data[i++];
            m_40DChanelEdit.m_eqEdit[eqIndex].eq_byPass = data[i++];
            m_40DChanelEdit.eqAll_bypas = data[i++];
        }

        public void iRead_EQFlat(List<byte> package)
        {
        }

        public void iRead_FaultMessageEvent(List<byte> data)
        {
        }

        /// <summary>
        /// Field order matches sendCMD_InputGateExp: bypass, threshold, ratio, then attack and
        /// release as hi * 100 + lo. The last byte is 18, so 19 are needed.
        /// </summary>
        public void iRead_InputExpGate(List<byte> data)
        {
            if (data.Count < 19)
                return;
            int i = 9;
            int cmdCode = data[i++] * MAX_TIME + data[i++];
            int chIndex = data[i++];
            if (chIndex >= m_ChanelEdit.Length)
                return;
            m_ChanelEdit[chIndex].gateExpData.limit_bypas = data[i++];
            m_ChanelEdit[chIndex].gateExpData.limit_threshold = data[i++];
            m_ChanelEdit[chIndex].gateExpData.limit_ratio = data[i++];
            m_ChanelEdit[chIndex].gateExpData.limit_attack = data[i++] * 100 + data[i++];
            m_ChanelEdit[chIndex].gateExpData.limit_release = data[i++] * 100 + data[i++];
        }

        /// <summary>
        /// Name from bytes 11–26 and MCU version from byte 27.
        /// </summary>
        public void iRead_MatrixA8DeviceInfo(List<byte> data)
        {
            if (data.Count < 28)
                return;
            int jIndex = 11;
            for (int i = 0; i < 16; i++)
                m_DeviceName[i] = data[jIndex++];
            m_MCUVer = data[27];
        }

        public void iRead_PageZone(List<byte> data)
        {
            if (data.Count < 12)
                return;
            m_pageZone = data[11];
        }

        /// <summary>
        /// Builds the 681-byte VAS3606 frame in iRead_recallVAS3606's field order and sends it in
        /// parts with command 0x5a. App 38 takes the name from m_DeviceName_EX. Only index 0 splits
        /// the frame; higher indexes resend stored parts.
        /// </summary>
        public void send_VAS_3606_Data(int AppID, int deviceID, int index)
        {
            if (index < 0)
                return;
            int dataLen = 681;
            byte[] stream = new byte[dataLen];
            int jIndex = 0;
            stream[0] = 0x1; // source net addr
            stream[1] = 0x20; // source host addr
            stream[2] = 0x3; // source prog addr
            stream[3] = 0x2;  // destine net addr
            stream[4] = 0xa9;  // destine host addr
            stream[5] = (byte)(AppID / MAX_TIME); // destine prog addr
            stream[6] = (byte)(AppID % MAX_TIME); // destine prog addr
            stream[7] = 0xff;  // control byte
            stream[8] = 0xfe;  // get ( request & ackc)
            stream[9] = 0x0;   // get hi-byte
            stream[10] = 0x5a;  // get lo-byte
            jIndex += 11;

            if (AppID == 38)
            {
                Array.Copy(m_Vas3606Cover.m_DeviceName_EX, 0, stream, jIndex, 16);
                jIndex += 16;
            }
            else
            {
                Array.Copy(m_Vas3606Cover.m_DeviceName, 0, stream, jIndex, 16);
                jIndex += 16;
            }

            stream[jIndex++] = m_Vas3606Cover.SystemWorkingMode;
            stream[jIndex++] = m_Vas3606Cover.SystemPriority;

            foreach (AudioControlData ac in m_Vas3606Cover.AudioInputControlDatas)
            {
                stream[jIndex++] = ac.Priority;
            }

            foreach (AudioControlData ac in m_Vas3606Cover.AudioInputControlDatas)
            {
                Array.Copy(ac.Name, 0, stream, jIndex, 16);
                jIndex += 16;
            }
            foreach (AudioControlData ac in m_Vas3606Cover.AudioOutputControlDatas)
            {
                Array.Copy(ac.Name, 0, stream, jIndex, 16);
                jIndex += 16;
            }

            foreach (ControlData cd in m_Vas3606Cover.ControlInputDatas)
            {
                stream[jIndex++] = cd.Function;
            }
            foreach (ControlData cd in m_Vas3606Cover.ControlInputDatas)
            {
                stream[jIndex++] = cd.ZoneSelect;
            }
            foreach (ControlData cd in m_Vas3606Cover.ControlInputDatas)
            {
                Array.Copy(cd.Name, 0, stream, jIndex, 16);
                jIndex += 16;
            }
            foreach (ControlData cd in m_Vas3606Cover.ControlOutputDatas)
            {
                stream[jIndex++] = cd.Function;
            }
            foreach (ControlData cd in m_Vas3606Cover.ControlOutputDatas)
            {
                Array.Copy(cd.Name, 0, stream, jIndex, 16);
                jIndex += 16;
            }

            foreach (ControlData cd in m_Vas3606Cover.EmergencyDatas)
            {
                stream[jIndex++] = cd.Function;
            }
            foreach (ControlData cd in m_Vas3606Cover.EmergencyDatas)
            {
                stream[jIndex++] = cd.ZoneSelect;
            }
            foreach (ControlData cd in m_Vas3606Cover.EmergencyDatas)
            {
                Array.Copy(cd.Name, 0, stream, jIndex, 16);
                jIndex += 16;
            }

            for (int j = 0; j < 12; j++)
            {
                stream[jIndex++] = m_Vas3606Cover.BGMBusSaveEnable[j];
            }

            // Add new filed netAudio
            foreach (NetAudioData na in m_Vas3606Cover.NetAudioDatas)
            {
                stream[jIndex++] = na.Input1;
                stream[jIndex++] = na.Input2;
                stream[jIndex++] = na.Input3;
                stream[jIndex++] = na.BGM;
                jIndex += 8;
            }
            foreach (NetAudioData na in m_Vas3606Cover.NetAudioDatas)
            {
                Array.Copy(na.Name, 0, stream, jIndex, 16);
                jIndex += 16;
            }

            stream[jIndex++] = m_Vas3606Cover.SystemPowerOnMode;

            CMDSender.CutInfo cutInfo = new CMDSender.CutInfo()
            {
                _Cilent = client,
                _DeviceProvision = new DeviceProvision() { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID },
                TotalLength = 681,
                PackageCount = CDefine.gPKCount(681),
                CMD = 0x5a
            };
            // The fields end at index 675 and byte 676 is set to zero, followed by the device ID
            // as high and low byte and the two end bytes. Device 4352 gives 17 and 0.
            stream[676] = 0x0;
            stream[677] = (byte)(deviceID / MAX_TIME); // destine prog addr
            stream[678] = (byte)(deviceID % MAX_TIME); // destine prog addr
            stream[679] = 0x55;
            stream[680] = 0x40;
            Debug.WriteLine("NetAudio " + jIndex);

            // Index is checked against the caller's count from CDefine.gPKCount, before
            // SendCutData replaces it with its own rounded-up count.
            if (index >= cutInfo.PackageCount)
                return;

            if (index == 0)
                SendCutData(stream, index, cutInfo);
            else
                SendCutData(null, index, cutInfo);
        }

        /// <summary>
        /// Sends data in 448-byte parts, one after another with 150 ms pauses on the calling
        /// thread. The count passed with each part is the length / 450 rounded down, so 1654 bytes
        /// go out as 448, 448, 448 and 310 with a count of 3.
        /// </summary>
        private void CutVas3606Data(byte[] data, int AppID, int deviceID)
        {
            List<byte> packet = new List<byte>();
            int i = 0;
            int j = 0;
            int ccount = (data.Length) / 450;
            while (i < data.Length)
            {
                packet.Add(data[i++]);
                if (i == 448 + 448 * j || (i == data.Length))
                {
                    CMDSender.sendCMD_LoadtoVAS3606(packet.ToArray(), client, new DeviceProvision() { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID }, j++, ccount);
                    packet.Clear();
                    Thread.Sleep(150);
                }
            }
        }

        /// <summary>
        /// Password from bytes 11–14 and lock state from byte 15, where 1 means locked.
        /// </summary>
        public void iread_Password(byte[] data)
        {
            if (data.Length < 16)
                return;
            int jIndex = 11;
            byte[] temp = new byte[4];
            Array.Copy(data, jIndex, temp, 0, 4);
            password = UtilCover.bytesToString(temp, temp.Length);
            jIndex += 4;
            loackFlag = data[jIndex] == 1;
        }

        public void readPassword()
        {
            CMDSender.SendReadPassword(client, mainDevProvision);
        }

        public void sendCMD_FreqKHz20Enable(byte flag, int appid, int devid)
        {
            CMDSender.SendCMD_FreqKHz20Enable(client, appid, devid,  flag);
        }

        public void readPasswordMainDev()
        {
            CMDSender.SendReadPassword(client);
        }

        /// <summary>
        /// Packs the RPM cover into a 1654-byte block: 16 key-function bytes, 16 bytes per zone row
        /// (sized for 96 rows), 96 message-selection bytes and 6 settings. This is
        /// iRead_recallRPM_Data's layout without the header, and it is sent through CutRPM_Data.
        /// </summary>
        public void send_RPM_Data(int AppID, int deviceID)
        {
            int dataLen = 96 * 16 + 16 + 96 + 6;
            byte[] stream = new byte[dataLen];
            int jIndex = 0;
            IPProces.printAryByte("Send Keyfunction ", m_RPMCover.keyFunction);
            Array.Copy(m_RPMCover.keyFunction, 0, stream, jIndex, 16);
            jIndex += 16;

            for (int i = 0; i < m_RPMCover.m_rpmData.Length; i++)
            {
                Array.Copy(m_RPMCover.m_rpmData[i], 0, stream, jIndex, 16);
                jIndex += 16;
            }
            Array.Copy(m_RPMCover.messageSelectIndex, 0, stream, jIndex, FBCQH);
            jIndex += FBCQH;
            stream[jIndex++] = m_RPMCover.m_priority;
            stream[jIndex++] = m_RPMCover.m_chimeSelect;
            stream[jIndex++] = m_RPMCover.m_talkFunKey;
            stream[jIndex++] = m_RPMCover.m_chimeVolume;
            stream[jIndex++] = m_RPMCover.m_micVolume;
            stream[jIndex++] = m_RPMCover.m_maxZoneSetting;
            IPProces.printAryByte("send_RFM_PartII zoneData  ", stream);
            
            CutRPM_Data(stream, AppID, deviceID);
        }
        /// <summary>
        /// Takes the payload from the shared instance's RPM cover. Below a max zone of 4 it sends
        /// in one normal call. Otherwise it wraps the payload in a frame with command 0xc8 and
        /// sends it in parts, arming the watcher on part 0.
        /// </summary>
        public void send_RPM_Data_toDevice(int AppID, int deviceID, int index)
        {
            int maxSendZone = mCVASData.m_RPMCover.m_maxZoneSetting;
            byte[] data = mCVASData.m_RPMCover.getPacakgeOfData();
            Debug.WriteLine($"will send rpm data length is {data.Length}  maxzone setting is {maxSendZone}");
            if (maxSendZone < 4)
            {
                CMDSender.sendLoadRPMDataToDevice_normal(data, client,
                    new DeviceProvision() { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID });
            }
            else
            {
                // Frame length is payload + 16: an 11-byte header, the payload, one byte left
                // zero, the device ID, 0x55 and 0x40.
                int iLenth = data.Length + 15 + 1;
                byte[] tmpdata = new byte[iLenth];
                tmpdata[0] = 1;
                tmpdata[1] = 32;
                tmpdata[2] = 3;
                // Bytes 3–4 hold the frame length, where other frames put destination addresses. A
                // 1000-byte payload gives 1016, sent as 3 and 248.
                tmpdata[3] = (byte)(iLenth / 256);
                tmpdata[4] = (byte)(iLenth % 256);
                tmpdata[5] = (byte)(AppID / 256);
                tmpdata[6] = (byte)(AppID % 256);
                tmpdata[7] = 0xff;
                tmpdata[8] = 0xfe;
                tmpdata[9] = 0x0;
                tmpdata[10] = 0xc8;
                Array.Copy(data, 0, tmpdata, 11, data.Length);
                tmpdata[iLenth - 4] = (byte)(deviceID / 256);
                tmpdata[iLenth - 3] = (byte)(deviceID % 256);
                tmpdata[iLenth - 2] = 0x55;
                tmpdata[iLenth - 1] = 0x40;
                CMDSender.CutInfo cutInfo = new CMDSender.CutInfo()
                {
                    _Cilent = client,
                    _DeviceProvision = new DeviceProvision() { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID },
                    TotalLength = iLenth,
                    PackageCount = CDefine.gPKCount(iLenth),
                    CMD = 0xc8
                };
                Debug.WriteLine($"will send rpm data count is {iLenth}  index {index} of total package {cutInfo.PackageCount}");

                if (index >= cutInfo.PackageCount)
                    return;
                // The watcher learns the target and the part count before part 0 leaves, so its
                // change event can ask for any part by index.
                if (index == 0)
                {
                    m_rpmLoaderWahter.devID = deviceID;
                    m_rpmLoaderWahter.appID = AppID;
                    m_rpmLoaderWahter.setWatchSegNum(cutInfo.PackageCount);
                    SendCutData(tmpdata, index, cutInfo);
                }
                else
                    SendCutData(null, index, cutInfo);
            }
        }

        /// <summary>
        /// Gated by isReady and aimed at mainDevProvision.
        /// </summary>
        public void Send_SystemInitialize()
        {
            if (isReady)
            {
                CMDSender.SendSystemInitialize(client, mainDevProvision);
                isReady = false;
            }
        }

        public void sendClearError(int AppID, int deviceID)
        {
            if (isReady)
            {
                CMDSender.sendClearErrorinDevice(client, new DeviceProvision() { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendClearLog(int AppID, int deviceID)
        {
            if (isReady)
            {
                CMDSender.sendClearLoginDevice(client, new DeviceProvision() { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendGetErrorFromDevice(int AppID, int deviceID)
        {
            if (isReady)
            {
                CMDSender.SendGetErrorMsgFromDevice(client, new DeviceProvision() { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendLogFromDevice(int AppID, int deviceID)
        {
            if (isReady)
            {
                CMDSender.SendLogMessageFromDevice(client, new DeviceProvision() { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }
       

        /// <summary>
        /// Sends 5 bytes to the main device: the password as 4 bytes, then 1 or 0 for loackFlag.
        /// Nothing is sent if the conversion gives null.
        /// </summary>
        public void writePassword()
        {
            byte[] pdata = new byte[5];
            Debug.WriteLine("begin write password now");
            Array.Clear(pdata, 0, 5);
            byte[] temp = UtilCover.stringToBytes(password, 4);
            if (temp != null)
            {
                Array.Copy(temp, pdata, temp.Length);
                pdata[4] = loackFlag ? (byte)1 : (byte)0;
                CMDSender.SendWritePassword(client, mainDevProvision, pdata);
            }
        }

        /// <summary>
        /// Sends the RPM block in 448-byte parts with 150 ms pauses and the length / 450 count, as
        /// CutVas3606Data does, using the part-II load command.
        /// </summary>
        private void CutRPM_Data(byte[] data, int AppID, int deviceID)
        {
            List<byte> packet = new List<byte>();
            int i = 0;
            int j = 0;
            int ccount = (data.Length) / 450;
            while (i < data.Length)
            {
                packet.Add(data[i++]);
                if (i == 448 + 448 * j || (i == data.Length))
                {
                    CMDSender.sendCMD_LoadtoVASRPM_PartII(packet.ToArray(), client,
                        new DeviceProvision() { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID }, j++, ccount);
                    packet.Clear();
                    Thread.Sleep(150);
                }
            }
        }

        /// <summary>
        /// The same 448-byte splitting, sent with the part-I load command.
        /// </summary>
        private void CutRPM_Names(byte[] data, int AppID, int deviceID)
        {
            List<byte> packet = new List<byte>();
            int i = 0;
            int j = 0;
            int ccount = (data.Length) / 450;
            while (i < data.Length)
            {
                packet.Add(data[i++]);
                if (i == 448 + 448 * j || (i == data.Length))
                {
                    CMDSender.sendCMD_LoadtoVASRPM_PartI(packet.ToArray(), client, new DeviceProvision() { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID }, j++, ccount);
                    packet.Clear();
                    Thread.Sleep(150);
                }
            }
        }

        /// <summary>
        /// Sends the RVC100D cover's packed data as its scene.
        /// </summary>
        public void send_CMD_Save_RVC100DSence(int appid, int devid)
        {
            CMDSender.sendCMD_RVC100DSence(m_RVC100D.getPacakgeOfData(), client, appid, devid);
        }

        public void sendCMD_recallRPVC100urrence(int appid, int devid)
        {
            CMDSender.sendCMD_RecallCurrentScene(client, appid, devid);
        }

        /// <summary>
        /// Device list entry keyed by appID and devID, with IP and display name updated by
        /// AddToVASDevList.
        /// </summary>
        public class DevNamInfo
        {
            public int appID;
            public int devID;
            public string devIp;
            public string devName;

            public DevNamInfo(string sname, int appId, int devId, string ip)
            {
                appID = appId;
                devID = devId;
                devIp = ip;
                devName = sname;
            }

            /// <summary>
            /// Name followed by the device ID in uppercase hex of at least two digits, for example
            /// "Hall - 0A".
            /// </summary>
            public string getDevNamID()
            {
                return devName + " - " + devID.ToString("X2");
            }

            public string getStrHexAppID()
            {
                return appID.ToString("X2");
            }

            public string getStrHexDeviceID()
            {
                return devID.ToString("X2");
            }
        }
    }
}
