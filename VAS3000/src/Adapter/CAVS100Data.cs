/*
 * Holds the shared in-memory model behind the controller screens and converts it to and from the
 * byte layouts exchanged with devices. That model covers the discovered device list, seven DSP
 * channels of ten EQ bands each, sub-zone and RPM zone data, message timers, BGM and recording
 * lists, and Dante routing names. ShareData creates one instance in mCAVS100Data and binds the
 * static client, and other code then reads and writes the public fields directly. The iRead_*
 * methods copy fixed-offset fields out of device replies, most starting at byte 11, into the cover
 * objects and channel editors. The send methods build packages either for direct sending or for
 * SendCutData, which caches the parts per command so that later calls with index above 0 send
 * stored parts. Many sends are gated by isReady, which each send clears and a 90 ms timer tick
 * sets again.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

using VAS3000.common;
using CommLibrary;


using System.Windows;
using System.Windows.Threading;
using VAS3000.PagesLevelII;
using DanteLib;
using VAS3000.Scanner;

namespace VAS3000.Adapter {
    /// <summary>
    /// Data hub used through the single instance that ShareData creates. Each construction adds
    /// another Tick handler to the static scanIDtimer and subscribes to m_rpmLoaderWahter.
    /// </summary>
    class CAVS100Data {
        /// <summary>
        /// List form of the BGM files. convertArrayToBGMFile rebuilds it from m_bgmFileArray and
        /// convertBGMFile_toArray flattens it back.
        /// </summary>
        public List<BGMFile> m_BGMFileList;
        /// <summary>
        /// List form of the message timers. convertArrayToMSGTimer fills it from m_msgTimerArray,
        /// convertMSGTimer_toArray flattens it, and isValidSave checks how its rows are paired.
        /// </summary>
        public List<MSGTimer_100BGM> m_MSGTimerList;

        /// <summary>
        /// One row per timer of Max_MSGTimerColumn bytes. convertMSGTimer_toArray and
        /// iRead_3606MSGTimerSet replace the whole array, so after either call its length equals
        /// the timer count.
        /// </summary>
        public byte[][] m_msgTimerArray = new byte[1000][];
        /// <summary>
        /// Raw BGM rows. A row is 34 bytes when built from the list (2 index bytes plus 32 name
        /// bytes) and 130 bytes when read from a device (2 plus 128).
        /// </summary>
        public byte[][] m_bgmFileArray = new byte[500][];

        /// <summary>
        /// Row limit for the timer table; 15 columns hold bytes 0 to 14 of each row as written by
        /// convertMSGTimer_toArray.
        /// </summary>
        public const int Max_MSGTimerRow = 100;
        public const int Max_MSGTimerColumn = 15;

        /// <summary>
        /// Row and column sizes for BGM rows built locally: 34 = 2 bytes of song index + 32 bytes
        /// of padded name.
        /// </summary>
        public const int Max_BGMFileRow = 100;
        public const int Max_BGMFileColumn = 34;

        /// <summary>
        /// Total length of the last timer package sendCMD_LoadtoAVS100BGM_MSTimerSet prepared:
        /// payload plus 16, e.g. 4 timers give 4*15+2+16 = 78. It is set even when the send is
        /// skipped because isReady is false.
        /// </summary>
        public static int BGMTimerPackC = 0;

        public readonly IDConfigAdapter iDConfigAdapter =
            new IDConfigAdapter();

        private const int MilliCycle = 80;
        /// <summary>
        /// Nibble helpers: (b &amp; HByte) &gt;&gt; SHIFT gives the high four bits of a byte and b
        /// &amp; LByte the low four.
        /// </summary>
        public const byte HByte = 0xF0;
        public const byte LByte = 0x0F;
        public const byte SHIFT = 4;
        public const int MAX_TIME = 256;
        public const int MAX_EQ = 7;

        /// <summary>
        /// Lock state and password text filled by iread_Password from a device reply and written
        /// back by writePassword as four password bytes plus one lock byte.
        /// </summary>
        public bool loackFlag;
        public string password;

        /// <summary>
        /// Receive-channel names keyed by Dante DeviceID. getInfoFromNdevices reads entries 0 to 2
        /// and sendNetworkRouting reads entry rowIndex-1, so each device shown needs an entry with
        /// at least three names or the lookup throws.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string[]> LocalRxNames = 
            new System.Collections.Generic.Dictionary<int, string[]>();
        /// <summary>
        /// Transmit-channel names keyed by Dante DeviceID; sendNetworkRouting reads entry
        /// colIndex-1 for the source device.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string[]> LocalTxNames = 
            new System.Collections.Generic.Dictionary<int, string[]>();

        /// <summary>
        /// Whole arrays are assigned to the device info objects, so each DanteDeviceInfo shares the
        /// array instance stored here rather than holding a copy.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string[]> RemoteTxNames =
            new System.Collections.Generic.Dictionary<int, string[]>();
        /// <summary>
        /// Per-device remote device names, attached to DanteDeviceInfo.PairedRemoteDeviceName by
        /// getInfoFromNdevices the same way as RemoteTxNames.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string[]> RemoteDeviceName =
            new System.Collections.Generic.Dictionary<int, string[]>();

        /* cAVS-100S Client datas */
        public static CommLibrary.Cilent client;

        /// <summary>
        /// Set true only while SendCutData waits 500 ms before sending a stored part, then set
        /// false again.
        /// </summary>
        private bool isLoadNow = false;

        /// <summary>
        /// Rebuilt by getInfoFromNdevices in the order of the dictionary keys; getDeviceInfoByCount
        /// and sendNetworkRouting address devices by their position in this list.
        /// </summary>
        public List<DanteDeviceInfo> m_DanteDeviceInfos;

        /// <summary>
        /// Maps PlayStatusIndex 0 and 1 to the wire values 2 and 0. convertArrayToMSGTimer maps
        /// back: 2 becomes 0 and any other byte becomes 1.
        /// </summary>
        public static int[] mV_PlayStus = { 2, 0 };
        /// <summary>
        /// Maps PlayModeIndex 0 and 1 to the wire values 1 and 4. The reverse mapping turns 1 into
        /// 0 and any other byte into 1.
        /// </summary>
        public static int[] mV_playMode = { 1, 4 };

        /* here to mapping */
        public class DevNamInfo {
            /// <summary>
            /// One discovered device. AddToVASDevList treats the pair appID plus devID as its key
            /// and updates devIp and devName in place.
            /// </summary>
            public int appID;
            public int devID;
            public string devIp;
            public string devName;

            public DevNamInfo(string sname, int appId, int devId, string ip) {
                appID = appId;
                devID = devId;
                devIp = ip;
                devName = sname;
            }

            /// <summary>
            /// Display label such as "Main - 1A" for devID 0x1A. X2 gives at least two uppercase
            /// hex digits, so 0x1234 prints as "1234".
            /// </summary>
            public string getDevNamID() {
                return devName + " - " + devID.ToString("X2") ;
            }

            public string getStrHexAppID() {
                return appID.ToString("X2");
            }

            public string getStrHexDeviceID() {
                return devID.ToString("X2");
            }
        }

        /*==================== Data for RPM */
        public List<DevNamInfo> m_DevList;
        /* the Max zone number for this RPM */
        public byte m_maxZoneSetting;

        /// <summary>
        /// Shared instance created by ShareData. getMainDeviceCount and getMainDevices read the
        /// device list through this static field rather than through this.
        /// </summary>
        public static CAVS100Data mCAVS100Data;

        /// <summary>
        /// Cover objects hold each device type's settings: the iRead_* methods fill them and the
        /// send methods serialize them.
        /// </summary>
        public PagesLevelII.IORFM m_RPMCover;
        public IOVAS3606 m_Vas3606Cover;
        public IOAVS_100BGM m_Avs_100BGM;

        /// <summary>
        /// Seven channel editors. Indices 0 to 4 and 5 to 6 form two groups; commands send
        /// chindex-5 for the second group together with a group flag of 1. The constructor gives
        /// each editor ten EQ bands.
        /// </summary>
        public Lib.Controls.CHEdit[] m_ChanelEdit = new Lib.Controls.CHEdit[7];

        /// <summary>
        /// Status code and acknowledgement counter. The status setters below always set both fields
        /// together.
        /// </summary>
        public CommLibrary.CommunicateStatus m_CommuStatus = new CommLibrary.CommunicateStatus();

        /// <summary>
        /// Working copy of the 96 RPM key functions. setKeyFunction edits it, saveKeyFunc_Msgsel
        /// commits it to m_RPMCover, and loadKeyFunc_MsgSel_toTempSave refreshes it from
        /// m_RPMCover.
        /// </summary>
        public byte[] m_tempRPMKeyFun = new byte[96];
        /// <summary>
        /// Working copy of the 96 message selections, committed and refreshed together with
        /// m_tempRPMKeyFun.
        /// </summary>
        public byte[] m_tempMsgSelindex = new byte[96];

        // 50 bytes zone select data and 16 bytes name for every sub zone
        public byte[][] m_SubZonedata = new byte[24][];
        /// <summary>
        /// 24 name rows; the constructor allocates each at 16 bytes.
        /// </summary>
        public byte[][] SubZoneName = new byte[24][];
        
        /// <summary>
        /// Zeros all 50 select bytes of one sub-zone so it selects nothing. An index outside 0 to
        /// 23 is ignored.
        /// </summary>
        public void clearCurrentSubZone(int zindex) {
            if (zindex >= 0 && zindex < 24) {
                Array.Clear(m_SubZonedata[zindex], 0, 50);
            }
        }

        /// <summary>
        /// Installs a new 50-byte array filled with 0x3F instead of filling the old one, so any
        /// other reference to the previous row keeps the old bytes.
        /// </summary>
        public void selectAllSubZones(int zindex) {
            if (zindex >= 0 && zindex < 24) {
                m_SubZonedata[zindex] = Enumerable.Repeat((byte)0x3F, 50).ToArray();
            }
        }

        /* initial data to default before read from or overrid from Storage database */
        public void initalSubZoneData() {
            // Runs over every sub-zone. The rows must already be allocated, as the constructor
            // does just before calling this, because clearing a null row throws.
            for (int jj = 0; jj < 24; jj++) {
                clearCurrentSubZone(jj);
            }
        }

        /// <summary>
        /// Has no range check, unlike clearCurrentSubZone, so an index outside 0 to 23 throws.
        /// </summary>
        public void clearSubZoneName(int index) {
            Array.Clear(SubZoneName[index], 0, 16);
        } 


        /// <summary>
        /// Turns the 16 name bytes into trimmed text, then prefixes the 1-based number before
        /// StringRemoveLine is applied. For example, index 2 named "Lobby" gives "3.Lobby" and an
        /// empty name gives "3.".
        /// </summary>
        public string nameofSubZone(int index) {
            String name = CommLibrary.UtilCover.bytesToString(SubZoneName[index], 16).Trim();
            name = string.Format("{0}.{1}",index + 1, name);
            return CommLibrary.UtilCover.StringRemoveLine(name);
        }

        /// <summary>
        /// Always returns 24 numbered names. When isAddLast is true a 25th entry at position 24
        /// stands for no selection, so a picker index of 24 means none.
        /// </summary>
        public List<string> nameofSubZones(bool isAddLast = true) {
            List<string> zoneNames = new List<string>();
            for (int ii = 0; ii < 24; ii++) {
                zoneNames.Add(nameofSubZone(ii));
            }
            if (isAddLast) zoneNames.Add("No Zone Select");
            return zoneNames;
        }

        /* for the zone setting we need to get the Rpm Device Number and Device ID first,
         * copy the name with the giving devid to a device name byta array */
        public void putDevNameToVas3606Cover() {
            // Passes the cover's own m_DeviceName back to its byte-based name setter.
            m_Vas3606Cover.setDevName_withByte(m_Vas3606Cover.m_DeviceName);
        }

        public void putDevNameTo100BGM() {
            m_Avs_100BGM.setDevName_withByte(m_Avs_100BGM.m_DeviceName);
        }

        public void getDevNameFromVas3606Cover() {
            // Copies 16 bytes into the 20-byte m_DeviceName; bytes 16 to 19 keep their previous
            // values.
            Array.Copy(m_Vas3606Cover.m_DeviceName, m_DeviceName, 16);
        }

        public void getDevNameFrom100BGM() {
            Array.Copy(m_Avs_100BGM.m_DeviceName, m_DeviceName, 16);
        }
        
        /// <summary>
        /// Replaces m_msgTimerArray with exactly one 15-byte row per list entry, so the row count
        /// always matches the list. sendCMD_LoadtoAVS100BGM_MSTimerSet reads these rows, so this
        /// must run first.
        /// </summary>
        public void convertMSGTimer_toArray(){
            int Cnt = m_MSGTimerList.Count;

            m_msgTimerArray = new byte[Cnt][];
            for (int i = 0; i < Cnt; i++) {
                m_msgTimerArray[i] = new byte[Max_MSGTimerColumn];
            }

            for (int i = 0; i < Cnt; i++)
            {
                // Columns 0 to 8: valid flag, mode, year, month, day, hour, week, minute, second;
                // every value is cast to a byte, which keeps its low 8 bits.
                m_msgTimerArray[i][0] = m_MSGTimerList[i].validFlag;
                m_msgTimerArray[i][1] = (byte)m_MSGTimerList[i].TimerModeIndex;
                m_msgTimerArray[i][2] = (byte)m_MSGTimerList[i].YearIndex;
                // Month and day are 0-based in the list and 1-based in the row: MonthIndex 11 is
                // stored as 12 and DayIndex 0 as 1.
                m_msgTimerArray[i][3] = (byte)(m_MSGTimerList[i].MonthIndex+1);
                m_msgTimerArray[i][4] = (byte)(m_MSGTimerList[i].DayIndex+1);
                m_msgTimerArray[i][5] = (byte)m_MSGTimerList[i].HourIndex;
                m_msgTimerArray[i][6] = (byte)m_MSGTimerList[i].WeekIndex;
                m_msgTimerArray[i][7] = (byte)m_MSGTimerList[i].MinuteIndex;
                m_msgTimerArray[i][8] = (byte)m_MSGTimerList[i].SecondIndex;

                // Column 9 depends on the function: message number for 0, song number for 1, and 0
                // for 2. Any other function code leaves the 0 the row was allocated with.
                switch (m_MSGTimerList[i].FunctionIndex)
                {
                    //公告信息
                    case 0:
                        m_msgTimerArray[i][9] = (byte)m_MSGTimerList[i].MessageNoIndex;
                        break;
                    //指定BGM
                    case 1: 
                        m_msgTimerArray[i][9] = (byte)m_MSGTimerList[i].SongNoIndex;
                        break;
                    //取消BGM
                    case 2:
                        m_msgTimerArray[i][9] = (byte)0;
                        break;
                }

                // Both indices look up two-entry tables, so any value other than 0 or 1 throws
                // IndexOutOfRangeException.
                int status = m_MSGTimerList[i].PlayStatusIndex;
                int mode = m_MSGTimerList[i].PlayModeIndex;

                m_msgTimerArray[i][10] = (byte)mV_PlayStus[status];
                m_msgTimerArray[i][11] = (byte)mV_playMode[mode]; //播放模式

                // Columns 12 to 14 hold zone select, function code and GPIO. Column 13 is what
                // convertArrayToMSGTimer switches on when it reads rows back.
                m_msgTimerArray[i][12] = (byte)m_MSGTimerList[i].ZoneSelectIndex;
                m_msgTimerArray[i][13] = (byte)m_MSGTimerList[i].FunctionIndex;
                m_msgTimerArray[i][14] = (byte)m_MSGTimerList[i].GPIO;
            }
        }

        /// <summary>
        /// Replaces m_bgmFileArray with one 34-byte row per file. Each row holds the song index
        /// split into a high and a low byte, then 32 name bytes.
        /// </summary>
        public void convertBGMFile_toArray() {
            int Cnt = m_BGMFileList.Count;

            m_bgmFileArray = new byte[Cnt][];
            for (int i = 0; i < Cnt; i++) {
                m_bgmFileArray[i] = new byte[Max_BGMFileColumn];
            }

            for (int i = 0; i < Cnt; i++) {
                // Big-endian split: SongIndex 300 gives 1 and 44; values of 65536 or more lose
                // their upper bits in the byte cast.
                m_bgmFileArray[i][0] = (byte)(m_BGMFileList[i].SongIndex / 256);
                m_bgmFileArray[i][1] = (byte)(m_BGMFileList[i].SongIndex % 256);
                // PadRight pads the name to at least 32 characters but never shortens it. Only the
                // first 32 encoded bytes are copied, so longer names, or characters that encode to
                // several bytes, are cut.
                byte[] bgmName = System.Text.Encoding.Default.GetBytes(m_BGMFileList[i].BGMFileName.PadRight(32, '\0'));
                Array.Copy(bgmName, 0, m_bgmFileArray[i], 2, 32);
            }
        }

        //儲存檢查:MSGTimer設定必須要2筆為一組,一筆INITIAL(70),一筆CANNCEL(D8)
        public bool isValidSave() {
            bool vaildflag = true;
            int Cnt = m_MSGTimerList.Count;

            if (Cnt % 2 != 0) {
                vaildflag = false;
                return vaildflag;
            }

            int GrpCnt = Cnt /2;
            //檢查MSGTimer為INITIAL(70),CANNCEL(D8)一組,順序不可搞錯
            for (int i = 0; i < GrpCnt; i++) {
                if (m_MSGTimerList[2 * i].PlayStatusIndex != 0 || m_MSGTimerList[2 * i + 1].PlayStatusIndex != 1) {
                    vaildflag = false;
                    break;
                }
            }
            return vaildflag;
        }

        /// <summary>
        /// Rebuilds the list from m_msgTimerArray, keeping only rows whose column 0 is 0xAA.
        /// TimerNoIndex counts from 0 over the kept rows only, so skipped rows leave no gaps.
        /// </summary>
        public void convertArrayToMSGTimer() {
            int Cnt = m_msgTimerArray.GetLength(0);

            m_MSGTimerList.Clear();

            int INDEX = 0;
            for (int i = 0; i < Cnt; i++) {
                if (m_msgTimerArray[i][0] == 0xAA) {
                    Debug.WriteLine("begin convert msgtimer array to arraylist " + i.ToString());
                    MSGTimer_100BGM msgtimer = new MSGTimer_100BGM();
                    msgtimer.TimerNoIndex = INDEX;
                    INDEX++;
                    msgtimer.validFlag = m_msgTimerArray[i][0];
                    msgtimer.TimerModeIndex = m_msgTimerArray[i][1];
                    msgtimer.YearIndex = m_msgTimerArray[i][2];
                    // Converts 1-based month and day back to 0-based (12 becomes 11). A zero byte
                    // is skipped, leaving the value the new timer starts with.
                    if (m_msgTimerArray[i][3] > 0) msgtimer.MonthIndex = m_msgTimerArray[i][3] - 1;
                    if (m_msgTimerArray[i][4] > 0) msgtimer.DayIndex = m_msgTimerArray[i][4] - 1;
                    msgtimer.HourIndex = m_msgTimerArray[i][5];
                    msgtimer.WeekIndex = m_msgTimerArray[i][6];
                    msgtimer.MinuteIndex = m_msgTimerArray[i][7];
                    msgtimer.SecondIndex = m_msgTimerArray[i][8];

                    // The function code picks whether column 9 becomes the message or the song
                    // number, and the other is set to 0. An unknown code sets neither.
                    switch (m_msgTimerArray[i][13]) {
                        //公告信息
                        case 0:
                            msgtimer.MessageNoIndex = m_msgTimerArray[i][9];
                            msgtimer.SongNoIndex = 0;
                            break;
                        //指定BGM
                        case 1:
                            msgtimer.SongNoIndex = m_msgTimerArray[i][9];
                            msgtimer.MessageNoIndex = 0;
                            break;
                        //取消BGM
                        case 2:
                            msgtimer.SongNoIndex = 0;
                            msgtimer.MessageNoIndex = 0;
                            break;
                    }

                    byte Status = m_msgTimerArray[i][10];

                    // Inverse of mV_PlayStus: wire 2 becomes index 0 and every other value becomes
                    // 1.
                    if (Status == 2) msgtimer.PlayStatusIndex = 0; else msgtimer.PlayStatusIndex = 1;

                    byte Mode = m_msgTimerArray[i][11];
                    // Inverse of mV_playMode: wire 1 becomes index 0 and every other value becomes
                    // 1.
                    if (Mode == 1) msgtimer.PlayModeIndex = 0; else msgtimer.PlayModeIndex = 1;
  
                    msgtimer.ZoneSelectIndex = m_msgTimerArray[i][12];
                    msgtimer.FunctionIndex = m_msgTimerArray[i][13];
                    msgtimer.GPIO = m_msgTimerArray[i][14];
                    m_MSGTimerList.Add(msgtimer);
                }
            }
        }

        /// <summary>
        /// Rebuilds the list from every row. The song index comes back from bytes 0 and 1 (1 and 44
        /// give 300) and the name from bytes 2 to 129, so each row must hold at least 130 bytes, as
        /// iRead_BGMFilelistSet allocates them.
        /// </summary>
        public void convertArrayToBGMFile() {
            int Cnt = m_bgmFileArray.GetLength(0);
            m_BGMFileList.Clear();

            int INDEX = 0;
            for (int i = 0; i < Cnt; i++) {
                BGMFile bgmFileInfo = new BGMFile();
                bgmFileInfo.SongIndex = m_bgmFileArray[i][0] * 256 + m_bgmFileArray[i][1];
                byte[] byteAry = new byte[128];
                Array.Copy(m_bgmFileArray[i], 2, byteAry, 0, 128);
                bgmFileInfo.BGMFileName = CommLibrary.UtilCover.BytesToString(byteAry, 128, true);
                m_BGMFileList.Add(bgmFileInfo);
            }
        }


        public const int FBCParamLen = 6;

        /// <summary>
        /// Length of the key-function and message-selection blocks that are copied, cleared and
        /// sent in the RPM code.
        /// </summary>
        public const int FBCQH = 96;
        public const int FBCQL = 48;

        /// <summary>
        /// 20-byte name buffer that is filled 16 bytes at a time by iRead_MatrixA8DeviceInfo and
        /// the getDevName* copies.
        /// </summary>
        public byte[] m_DeviceName = new byte[20];
        /// <summary>
        /// Byte 27 of the matrix device-info reply, stored by iRead_MatrixA8DeviceInfo.
        /// </summary>
        public byte m_MCUVer = (byte)0;

        /// <summary>
        /// Creates the shared instance on the first call only, but re-reads
        /// NetUdpClient.netUdpClient on every call. It should therefore be called after that client
        /// exists so the static client is not left null.
        /// </summary>
        public static void ShareData() {
            if (mCAVS100Data == null) mCAVS100Data = new CAVS100Data();
            client = NetUdpClient.netUdpClient;
        }

        /// <summary>
        /// Does a linear search for the same appId and devId. On a match it updates that entry's
        /// name and IP; otherwise it appends a new entry. This method never adds a second entry
        /// with the same pair, and the list keeps insertion order.
        /// </summary>
        public void AddToVASDevList(string name, int appId, int devId, string IP) {
            bool hit = false;
            for (int hitTemp = 0; hitTemp < m_DevList.Count; hitTemp++) {
                if (appId == m_DevList[hitTemp].appID &&
                    devId == m_DevList[hitTemp].devID) {
                    m_DevList[hitTemp].devIp = IP;
                    m_DevList[hitTemp].devName = name;
                    hit = true;
                    break;
                }
            }
            if (!hit) {
                DevNamInfo dev = new DevNamInfo(name, appId, devId, IP);
                m_DevList.Add(dev);
            }
        }

        /// <summary>
        /// Delegates to the RPM cover, which owns the zone rows.
        /// </summary>
        public void ClearZonedataWithIndex(int zoneIndex) {
            m_RPMCover.clearRPMData_withZonindex(zoneIndex);
        }

        /// <summary>
        /// Offset of the current devProvision device ID from 0x1000, with num set to the offset's
        /// high byte. For example, 0x1305 gives an offset of 773 and num 3. IDs below 0x1000 give a
        /// negative offset.
        /// </summary>
        public int devIDDiffNum(out int num) {
            /* the offset between start devid to the destination devid, globely change devid to zeo index now */
            int devIDOffset = devProvision.pDeviceID - 0x1000;
            num = devIDOffset/256;      // high byte of the offset
            return devIDOffset;
        }

        /// <summary>
        /// Counts list entries whose app ID is 0x25 or 0x26.
        /// </summary>
        public int getMainDeviceCount() {
            int count = 0;
            for (int i = 0; i < mCAVS100Data.m_DevList.Count; i++) {
                int appId = mCAVS100Data.m_DevList[i].appID;
                if (appId == 0x25 || appId == 0x26) count++;
            }
            return count;
        }

        /// <summary>
        /// Collects the device IDs of entries with app ID 0x25 or 0x26 as lowercase hex and
        /// insertion-sorts them by numeric value using less and swap. For example, "1a", "05", "10"
        /// become "05", "10", "1a". Comparing numerically keeps "100" after "ff", which plain
        /// string order would not.
        /// </summary>
        public List<string> getMainDevices() {
            List<string> mainDevices = new List<string>();
            for (int i = 0; i < mCAVS100Data.m_DevList.Count; i++) {
                int appId = mCAVS100Data.m_DevList[i].appID;
                if (appId == 0x25 || appId == 0x26) mainDevices.Add(mCAVS100Data.m_DevList[i].devID.ToString("x2"));
            }
            for (int i = 1; i < mainDevices.Count; i++) {
                for (int j = i; j > 0 && less(mainDevices[j], mainDevices[j - 1]); j--) swap(mainDevices, j, j - 1);
            }
            return mainDevices;
        }

        /// <summary>
        /// Starts from fbNum and adds 1 or 2 only when the device-ID offset is at least 256. For
        /// example, fbNum 4 with pDeviceID 0x1305 (num 3) gives 5, 0x1A00 (num 10) gives 6, and
        /// 0x1050 gives 4.
        /// </summary>
        public int getNormalAckTimeNum(int fbNum) {
            int ackNum = fbNum;
            int diffNum;
            int devIDOffset = devIDDiffNum(out diffNum);
            if (devIDOffset >= 256) {
                if (diffNum < 9) ackNum = fbNum + 1; else ackNum = fbNum + 2;
            }
            Debug.WriteLine("-----------------------------------ack  " + ackNum.ToString());
            return ackNum;
        }

        /// <summary>
        /// Starts from fbNum+1. When the offset is at least 256 it uses fbNum+num+1 for num below
        /// 9, otherwise fbNum+num+3. With fbNum 10 that gives 14 for num 3, 23 for num 10, and 11
        /// below offset 256.
        /// </summary>
        public int getSpecialRecall(int fbNum) {
            int ackNum = fbNum + 1;
            int diffNum;
            int devIDOffset = devIDDiffNum(out diffNum);
            if (devIDOffset >= 256) {
                if (diffNum < 9) ackNum = fbNum + (diffNum + 1); else ackNum = fbNum + (diffNum + 3);
            }
            Debug.WriteLine("----------------------------------------get special ack timer number is  " + ackNum.ToString());
            return ackNum;
        }

        /// <summary>
        /// Index must be within m_DevList or the lookup throws.
        /// </summary>
        public string getStrDevID(int index) {
            return m_DevList[index].getStrHexDeviceID();
        }

        /// <summary>
        /// One "name - ID" label per device, in list order, so an index picked from this array is
        /// also an m_DevList index.
        /// </summary>
        public string[] gStrA8DevList() {
            int Cnt = m_DevList.Count;
            string[] devList = new string[Cnt];
            for (int i = 0; i < Cnt; i++) {
                devList[i] = m_DevList[i].getDevNamID();
            }
            return devList;
        }

        /// <summary>
        /// Recall state: status 9 with counter getSpecialRecall(10), which is 11 for device IDs
        /// from 0x1000 to 0x10FF.
        /// </summary>
        public void procesRecallAckComStatus() {
            m_CommuStatus.commuteStatus = 9;
            m_CommuStatus.responseAckCounter = getSpecialRecall(10);
        }

        /// <summary>
        /// Idle state: status 0 with counter 2.
        /// </summary>
        public void resetCommunicateStatus() {
            m_CommuStatus.responseAckCounter = 2;
            m_CommuStatus.commuteStatus = 0;
        }

        /// <summary>
        /// Normal send state: status 99 with counter getNormalAckTimeNum(4), which is 4 while the
        /// device-ID offset stays below 256.
        /// </summary>
        public void setNormalSendCommuniStatus() {
            m_CommuStatus.commuteStatus = 99;
            m_CommuStatus.responseAckCounter = getNormalAckTimeNum(4);
        }

        /// <summary>
        /// Moves to status 11 only from 0 or 11, so a pending state such as 9 or 99 is kept. When
        /// it does apply, the counter is reloaded each time.
        /// </summary>
        public void setupCommunicateACKStatus() {
            if (m_CommuStatus.commuteStatus == 11 || m_CommuStatus.commuteStatus == 0) {
                m_CommuStatus.responseAckCounter = getNormalAckTimeNum(2);
                m_CommuStatus.commuteStatus = 11;
            }
        }

        /// <summary>
        /// Turns the stored indices of one band into display values through the frequency, gain and
        /// Q tables; an index beyond a table throws. Bands 0 and 1 use a fixed Q of 0.05 and map
        /// their filter index through XoverType and getFilterWithType, while bands 2 to 9 use the
        /// filter index plus 1.
        /// </summary>
        public Lib.Controls.EQParam paramOfEQ(int eindex, int chindex) {
            Lib.Controls.EQParam eq = new Lib.Controls.EQParam();
            int freqIndex = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_freqindex;
            int gainIndex = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_gainindex;
            int qfactorIndex = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_qfactorindex;
            int ft = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_Filterindex;
            byte bypass = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_byPass;

            eq.Freq = Lib.Controls.FFTConstaint.FreqTable[freqIndex];
            eq.Gain = Lib.Controls.FFTConstaint.EqGain[gainIndex];
            if(eindex < 2) eq.QValue = 0.05; else eq.QValue = StrValueTables.QVFactorTable[qfactorIndex];
            if ((eindex >= 2) && (eindex < 10)) eq.TypeFilter = ft + 1;
            else {
                Lib.Controls.FFTConstaint.XoverType xtype = (Lib.Controls.FFTConstaint.XoverType)ft;
                ft = Lib.Controls.FFTConstaint.getFilterWithType(xtype);
                eq.TypeFilter = ft;
            }
            eq.ByPass = bypass;

            return eq;
        }

        /// <summary>
        /// Same conversion as paramOfEQ except that the gain is always table entry 0x24 (36), the
        /// gain index setUser_EQFlat writes. The curve is therefore drawn at that gain whatever
        /// gain the band holds.
        /// </summary>
        public Lib.Controls.EQParam paramOfFlatEQ(int eindex, int chindex) {
            Lib.Controls.EQParam eq = new Lib.Controls.EQParam();
            int freqIndex = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_freqindex;
            int gainIndex = 0x24;
            int qfactorIndex = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_qfactorindex;
            int ft = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_Filterindex;
            byte bypass = m_ChanelEdit[chindex].m_eqEdit[eindex].eq_byPass;

            eq.Freq = Lib.Controls.FFTConstaint.FreqTable[freqIndex];
            eq.Gain = Lib.Controls.FFTConstaint.EqGain[gainIndex];
            if (eindex < 2) eq.QValue = 0.05; else eq.QValue = StrValueTables.QVFactorTable[qfactorIndex];
            if ((eindex >= 2) && (eindex < 10)) eq.TypeFilter = ft + 1;
            else {
                Lib.Controls.FFTConstaint.XoverType xtype = (Lib.Controls.FFTConstaint.XoverType)ft;
                ft = Lib.Controls.FFTConstaint.getFilterWithType(xtype);
                eq.TypeFilter = ft;
            }
            eq.ByPass = bypass;
            return eq;
        }

        /// <summary>
        /// Returns null when count is at or past the end of the list; a negative count throws.
        /// </summary>
        public DanteDeviceInfo getDeviceInfoByCount(int count) {
            Debug.WriteLine(count);
            Debug.WriteLine(m_DanteDeviceInfos.Count);
            if (count >= m_DanteDeviceInfos.Count) return null;
            return m_DanteDeviceInfos[count];
        }

        /// <summary>
        /// Rebuilds m_DanteDeviceInfos from the dictionary. For each device it sets three input and
        /// three output names from the local name tables by DeviceID and attaches the remote
        /// arrays. A DeviceID missing from any of the four dictionaries throws and leaves the list
        /// partly rebuilt.
        /// </summary>
        public void getInfoFromNdevices(Dictionary<string, DanteDeviceInfo> ndevices) {
            m_DanteDeviceInfos.Clear();
            foreach (string DeviceUuid in ndevices.Keys.ToList()) {
                DanteDeviceInfo deviceInfo = ndevices[DeviceUuid];
                for (int i = 0; i < 3; i++) {
                    deviceInfo.setInputName(i, LocalRxNames[deviceInfo.DeviceID][i]);
                    deviceInfo.setOutputName(i, LocalTxNames[deviceInfo.DeviceID][i]);
                }
                deviceInfo.PairedRemoteTxNames = RemoteTxNames[deviceInfo.DeviceID];
                deviceInfo.PairedRemoteDeviceName = RemoteDeviceName[deviceInfo.DeviceID];

                Debug.WriteLine("Name " + deviceInfo.deviceName + " IP " + deviceInfo.IP + " ");
                for (int i = 0; i < 3; i++) {
                    Debug.WriteLine("RemoteTxName " + i + " : " + RemoteTxNames[deviceInfo.DeviceID][i]);
                }

                for (int i = 0; i < 3; i++) {
                    Debug.WriteLine("RemoteDeviceName " + i + " : " + RemoteDeviceName[deviceInfo.DeviceID][i]);
                }
                m_DanteDeviceInfos.Add(deviceInfo);
            }
        }

        /// <summary>
        /// Packs all seven channels into a 2432-byte scene image. Channels 0 to 4 use 77 bytes each
        /// (9 header bytes, 10 bands of 6 bytes, 8 dynamics bytes), filling bytes 0 to 384.
        /// Two-byte values are split as value/100 and value%100, so attack 250 becomes 2 and 50.
        /// setPackageOfCurrentScene reads the same layout back.
        /// </summary>
        public byte[] getPackageOfCurrentScene() {
            int index = 0;
            byte filterIndex = 0x00;
            byte[] package = new byte[2432];

            for (int i = 0; i < 5; i++) {
                package[index++] = m_ChanelEdit[i].invert;
                package[index++] = m_ChanelEdit[i].gateExpData.limit_threshold;
                package[index++] = (byte)(m_ChanelEdit[i].gateExpData.limit_attack / 100);
                package[index++] = (byte)(m_ChanelEdit[i].gateExpData.limit_attack % 100);
                package[index++] = (byte)(m_ChanelEdit[i].gateExpData.limit_release / 100);
                package[index++] = (byte)(m_ChanelEdit[i].gateExpData.limit_release % 100);
                package[index++] = m_ChanelEdit[i].gateExpData.limit_ratio;
                package[index++] = m_ChanelEdit[i].gateExpData.limit_bypas;
                package[index++] = m_ChanelEdit[i].eqAll_bypas;
                string hexStr = CommLibrary.UtilCover.byteToHexStr(package, index - 7, index);
                Debug.WriteLine("data " + hexStr);
                // Bands 8 and 9 go first. Their filter index is raised by 3 when it is 1 to 20 (5
                // becomes 8) and sent unchanged otherwise; the reader lowers values of 4 or more
                // by 3.
                for (int j = 8; j < 10; j++) {
                    filterIndex = m_ChanelEdit[i].m_eqEdit[j].eq_Filterindex;
                    if (filterIndex >= 1 && filterIndex < 21) filterIndex += 3;
                    package[index++] = filterIndex;
                    package[index++] = m_ChanelEdit[i].m_eqEdit[j].eq_gainindex;
                    package[index++] = m_ChanelEdit[i].m_eqEdit[j].eq_qfactorindex;
                    package[index++] = (byte)(m_ChanelEdit[i].m_eqEdit[j].eq_freqindex / 100);
                    package[index++] = (byte)(m_ChanelEdit[i].m_eqEdit[j].eq_freqindex % 100);
                    package[index++] = m_ChanelEdit[i].m_eqEdit[j].eq_byPass;
                }
                // Bands 0 to 7 follow, with the filter index sent as index+1 (0 becomes 1) and
                // lowered again by the reader when it is above 0.
                for (int j = 0; j < 8; j++) {
                    filterIndex = m_ChanelEdit[i].m_eqEdit[j].eq_Filterindex;
                    filterIndex++;
                    package[index++] = filterIndex;
                    package[index++] = m_ChanelEdit[i].m_eqEdit[j].eq_gainindex;
                    package[index++] = m_ChanelEdit[i].m_eqEdit[j].eq_qfactorindex;
                    package[index++] = (byte)(m_ChanelEdit[i].m_eqEdit[j].eq_freqindex / 100);
                    package[index++] = (byte)(m_ChanelEdit[i].m_eqEdit[j].eq_freqindex % 100);
                    package[index++] = m_ChanelEdit[i].m_eqEdit[j].eq_byPass;
                }
                package[index++] = m_ChanelEdit[i].dynLimitData.limit_threshold;
                package[index++] = (byte)(m_ChanelEdit[i].dynLimitData.limit_attack / 100);
                package[index++] = (byte)(m_ChanelEdit[i].dynLimitData.limit_attack % 100);
                package[index++] = (byte)(m_ChanelEdit[i].dynLimitData.limit_release / 100);
                package[index++] = (byte)(m_ChanelEdit[i].dynLimitData.limit_release % 100);
                package[index++] = m_ChanelEdit[i].dynLimitData.limit_ratio;
                package[index++] = m_ChanelEdit[i].dynLimitData.limit_gain;
                package[index++] = m_ChanelEdit[i].dynLimitData.limit_bypas;
            }

            // The second group always starts at byte 1068, whatever byte the first group ended on.
            // Channels 5 and 6 take 70 bytes each (2 header bytes, 60 band bytes, 8 dynamics
            // bytes), ending at 1208; the gap and the tail stay zero.
            index = 1068;
            for (int i = 5; i < 7; i++) {
                package[index++] = m_ChanelEdit[i].invert;
                package[index++] = m_ChanelEdit[i].eqAll_bypas;
                for (int j = 8; j < 10; j++) {
                    filterIndex = m_ChanelEdit[i].m_eqEdit[j].eq_Filterindex;
                    if (filterIndex >= 1 && filterIndex < 21) filterIndex += 3;
                    package[index++] = filterIndex;
                    package[index++] = m_ChanelEdit[i].m_eqEdit[j].eq_gainindex;
                    package[index++] = m_ChanelEdit[i].m_eqEdit[j].eq_qfactorindex;
                    package[index++] = (byte)(m_ChanelEdit[i].m_eqEdit[j].eq_freqindex / 100);
                    package[index++] = (byte)(m_ChanelEdit[i].m_eqEdit[j].eq_freqindex % 100);
                    package[index++] = m_ChanelEdit[i].m_eqEdit[j].eq_byPass;
                }
                for (int j = 0; j < 8; j++) {
                    filterIndex = m_ChanelEdit[i].m_eqEdit[j].eq_Filterindex;
                    filterIndex++;
                    package[index++] = filterIndex;
                    package[index++] = m_ChanelEdit[i].m_eqEdit[j].eq_gainindex;
                    package[index++] = m_ChanelEdit[i].m_eqEdit[j].eq_qfactorindex;
                    package[index++] = (byte)(m_ChanelEdit[i].m_eqEdit[j].eq_freqindex / 100);
                    package[index++] = (byte)(m_ChanelEdit[i].m_eqEdit[j].eq_freqindex % 100);
                    package[index++] = m_ChanelEdit[i].m_eqEdit[j].eq_byPass;
                }
                package[index++] = m_ChanelEdit[i].dynLimitData.limit_threshold;
                package[index++] = (byte)(m_ChanelEdit[i].dynLimitData.limit_attack / 100);
                package[index++] = (byte)(m_ChanelEdit[i].dynLimitData.limit_attack % 100);
                package[index++] = (byte)(m_ChanelEdit[i].dynLimitData.limit_release / 100);
                package[index++] = (byte)(m_ChanelEdit[i].dynLimitData.limit_release % 100);
                package[index++] = m_ChanelEdit[i].dynLimitData.limit_ratio;
                package[index++] = m_ChanelEdit[i].dynLimitData.limit_gain;
                package[index++] = m_ChanelEdit[i].dynLimitData.limit_bypas;
            }
            return package;
        }

        /// <summary>
        /// Reads back the layout written by getPackageOfCurrentScene, so data must hold at least
        /// 1208 bytes. Split values are rejoined as high*100 + low, and frequencies pass through
        /// limitFreq.
        /// </summary>
        public void setPackageOfCurrentScene(byte[] data) {
            int chIndex = 0;
            int index = 0;
            byte filterIndex = 0x00;
            int freqIndex = 0;

            for (; chIndex < 5; chIndex++) {
                string hexStr = CommLibrary.UtilCover.byteToHexStr(data, index, index + 7);
                Debug.WriteLine("data " + hexStr);
                m_ChanelEdit[chIndex].invert = data[index++];
                m_ChanelEdit[chIndex].gateExpData.limit_threshold = data[index++];
                // Operands are evaluated left to right, so the first data[index++] is the hundreds
                // part: bytes 2 and 50 give 250.
                m_ChanelEdit[chIndex].gateExpData.limit_attack = data[index++] * 100 + data[index++];
                m_ChanelEdit[chIndex].gateExpData.limit_release = data[index++] * 100 + data[index++];
                m_ChanelEdit[chIndex].gateExpData.limit_ratio = data[index++];
                m_ChanelEdit[chIndex].gateExpData.limit_bypas = data[index++];
                m_ChanelEdit[chIndex].eqAll_bypas = data[index++];
                for (int j = 8; j < 10; j++) {
                    filterIndex = data[index++];
                    // Undoes the +3 shift of bands 8 and 9 (8 becomes 5). Bytes 1 to 3 are left as
                    // they are.
                    if (filterIndex >= 4) filterIndex -= 3;
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_Filterindex = filterIndex;
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_gainindex = data[index++];
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_qfactorindex = data[index++];
                    freqIndex = data[index++] * 100 + data[index++];
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_freqindex = Lib.Controls.CUlitity.limitFreq(freqIndex);
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_byPass = data[index++];
                }
                for (int j = 0; j < 8; j++) {
                    filterIndex = data[index++];
                    // Undoes the +1 of bands 0 to 7; a 0 byte stays 0 instead of wrapping.
                    if (filterIndex > 0) filterIndex--;
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_Filterindex = filterIndex;
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_gainindex = data[index++];
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_qfactorindex = data[index++];
                    freqIndex = data[index++] * 100 + data[index++];
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_freqindex = Lib.Controls.CUlitity.limitFreq(freqIndex);
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_byPass = data[index++];
                }
                m_ChanelEdit[chIndex].dynLimitData.limit_threshold = data[index++];
                m_ChanelEdit[chIndex].dynLimitData.limit_attack = data[index++] * 100 + data[index++];
                m_ChanelEdit[chIndex].dynLimitData.limit_release = data[index++] * 100 + data[index++];
                m_ChanelEdit[chIndex].dynLimitData.limit_ratio = data[index++];
                m_ChanelEdit[chIndex].dynLimitData.limit_gain = data[index++];
                m_ChanelEdit[chIndex].dynLimitData.limit_bypas = data[index++];
            }

            // Jumps to the fixed start of the second group, as the writer does.
            index = 1068;
            chIndex = 5;
            for (; chIndex < 7; chIndex++) {
                m_ChanelEdit[chIndex].invert = data[index++];
                m_ChanelEdit[chIndex].eqAll_bypas = data[index++];
                for (int j = 8; j < 10; j++) {
                    filterIndex = data[index++];
                    if (filterIndex >= 4) filterIndex -= 3;
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_Filterindex = filterIndex;
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_gainindex = data[index++];
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_qfactorindex = data[index++];
                    freqIndex = data[index++] * 100 + data[index++];
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_freqindex = Lib.Controls.CUlitity.limitFreq(freqIndex);
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_byPass = data[index++];
                }
                for (int j = 0; j < 8; j++) {
                    filterIndex = data[index++];
                    if (filterIndex > 0) filterIndex--;
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_Filterindex = filterIndex;
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_gainindex = data[index++];
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_qfactorindex = data[index++];
                    freqIndex = data[index++] * 100 + data[index++];
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_freqindex = Lib.Controls.CUlitity.limitFreq(freqIndex);
                    m_ChanelEdit[chIndex].m_eqEdit[j].eq_byPass = data[index++];
                }
                m_ChanelEdit[chIndex].dynLimitData.limit_threshold = data[index++];
                m_ChanelEdit[chIndex].dynLimitData.limit_attack = data[index++] * 100 + data[index++];
                m_ChanelEdit[chIndex].dynLimitData.limit_release = 100 * data[index++] + data[index++];
                // Runs after threshold, attack and release are set but before ratio, gain and
                // bypass, so those three still hold their previous values when it runs.
                m_ChanelEdit[chIndex].dynLimitData.showLimitInformation(chIndex);
                m_ChanelEdit[chIndex].dynLimitData.limit_ratio = data[index++];
                m_ChanelEdit[chIndex].dynLimitData.limit_gain = data[index++];
                m_ChanelEdit[chIndex].dynLimitData.limit_bypas = data[index++];
            }
            Debug.WriteLine("Finally count = " + index);
        }

        /// <summary>
        /// Static, so every instance shares it. Each tick sets isReady back to true, and ticks are
        /// raised on the dispatcher thread that created the timer.
        /// </summary>
        private static DispatcherTimer scanIDtimer = new DispatcherTimer();
        /// <summary>
        /// Allocates the buffers, the 24 sub-zone rows and the seven ten-band channels, then
        /// applies the EQ and dynamics defaults through resetData. It also starts the 90 ms ready
        /// timer, points the active provision at app 0x6, device 0x1000, and hooks the watcher
        /// event.
        /// </summary>
        public CAVS100Data() {

            if (m_tempMsgSelindex == null) {
                m_tempMsgSelindex = new byte[FBCQH];
            }
            if (m_tempRPMKeyFun == null) m_tempRPMKeyFun = new byte[FBCQH];
            if (m_vas64RPM == null) m_vas64RPM = new byte[3];
            Array.Clear(m_vas64RPM, 0, 3);
        
            if (m_MSGTimerList == null) m_MSGTimerList = new List<MSGTimer_100BGM>();
            if (m_BGMFileList == null) m_BGMFileList = new List<BGMFile>();

            // The field initializer already made a 1000-slot array. Slots 0 to 99 get 15-byte
            // rows, slots 100 to 199 get 17-byte rows, and the rest stay null until the array is
            // replaced.
            if (m_msgTimerArray == null) m_msgTimerArray = new byte[200][];
            for (int i = 0; i < 100; i++) m_msgTimerArray[i] = new byte[Max_MSGTimerColumn];
            for (int i = 100; i < 200; i++) m_msgTimerArray[i] = new byte[17];

            if (m_DevBiaozhunList == null) {
                m_DevBiaozhunList = new List<CID>();
            }

            /* initial data  */
            for (int i = 0; i < 24; i++) {
                /* 50 to store zone select data from source */
                m_SubZonedata[i] = new byte[50];
            }
            initalSubZoneData();   /* used as a flag to check if anytime we set a subzone to the zone */
            // Name rows are allocated after initalSubZoneData runs, which only touches the select
            // rows.
            for (int i = 0; i < 24; i++) {
                SubZoneName[i] = new byte[16];
            }

            if (m_RPMCover == null) m_RPMCover = new PagesLevelII.IORFM();
            if (m_Vas3606Cover == null) m_Vas3606Cover = new IOVAS3606();
            if (m_Avs_100BGM == null) m_Avs_100BGM = new IOAVS_100BGM();
            /* have 7 channels and 10 eqs per channel */
            for (int i = 0; i < 7; i++) {
                // The 10 passed here is the number of EQ bands per channel that every band loop in
                // this class assumes.
                m_ChanelEdit[i] = new Lib.Controls.CHEdit(10);
            }

            m_DevList = new List<DevNamInfo>();

            // Adds a handler each time an instance is built; the handler only sets isReady.
            scanIDtimer.Tick += new EventHandler(scanIDtimer_Tick);

            scanIDtimer.Interval = new TimeSpan(0,0, 0, 0, 90);/*90 ms timer*/
            scanIDtimer.Start();

            /* for vas-100 Active whatsoever */
            activeDevProvision.pDeviceID = 0x1000;
            activeDevProvision.pAppID = 0x6;

            m_DanteDeviceInfos = new List<DanteDeviceInfo>();
            // Must run after the channel editors exist, since it writes into every one of them.
            resetData();

            if(m_rpmLoaderWahter == null) m_rpmLoaderWahter = new CUDPWatcher(6);
            // Lets the watcher drive resends of RPM zone data parts.
            m_rpmLoaderWahter.onUDPWahterEventChange += M_rpmLoaderWahter_onUDPWahterEventChange;
        }

        /* resend the data when wather stop */
        private void M_rpmLoaderWahter_onUDPWahterEventChange(int appid, int devid) {
            // On a watcher error the whole transfer restarts from part 0, which rebuilds and
            // re-caches the package. Otherwise a pending part index of 0 or more is sent from the
            // cache.
            if(m_rpmLoaderWahter.isError){
                send_RPM_Data_toDevice(appid, devid, 0);
            }else if (m_rpmLoaderWahter.gNeedProcesindex() >= 0) {
                int index = m_rpmLoaderWahter.gNeedProcesindex();
                Debug.WriteLine("dispatch by wather timer send now....vaszone package load index is {0}", index);
                send_RPM_Data_toDevice(appid, devid, index);
            }
        }

        /* set all zone data be all zone select flags */
        public void SetAllZonedataWithIndex(int zoneIndex) {
            
            // Replaces the zone row with a new 50-byte array of 0x3F, the same fill
            // selectAllSubZones uses.
            m_RPMCover.m_rpmData[zoneIndex] =  Enumerable.Repeat((byte)0x3F, 50).ToArray();
        }

        /// <summary>
        /// Returns false for every app ID.
        /// </summary>
        public static bool isBelongVASSeries(int appid) {
            return false;
        }

        public void sendCMD_ACK(int appid, int devid) {
        }

        /// <summary>
        /// Resets all ten bands of one channel: bypass off, filter index 0, frequency from
        /// inital_freq_ary for that band, gain index 36 and Q index 35. Channels 5 and 6 then get
        /// frequency indices 19 and 290 with filter index 18 on bands 0 and 1.
        /// </summary>
        public void setUser_EQFlat(int chindex) {
            /* user zone======================================
             * set default user eq first
             * type peak eg. all is flat 
             * in adapter we need to clear byPass flag */
            int loopCount = 10;
            for (byte jj = 0x00; jj < loopCount; jj++) {
                m_ChanelEdit[chindex].m_eqEdit[jj].eq_byPass = 0;
                m_ChanelEdit[chindex].m_eqEdit[jj].eq_Filterindex = 
                    0x00; /* type peak, Low FC Low 48DB etc. */
                m_ChanelEdit[chindex].m_eqEdit[jj].eq_freqindex = Lib.Controls.CFinal.inital_freq_ary[jj];
                m_ChanelEdit[chindex].m_eqEdit[jj].eq_gainindex = 36;
                m_ChanelEdit[chindex].m_eqEdit[jj].eq_qfactorindex = 35;
            }

            /* for input zone first, input EQ freq 1 and freq 2 initial to 20Hz and 300Hz */
            if (chindex >= 5 && chindex < 7) {
                int freqIndex = 0;
                m_ChanelEdit[chindex].m_eqEdit[freqIndex].eq_freqindex = 19;
                m_ChanelEdit[chindex].m_eqEdit[freqIndex].eq_Filterindex = 18;
                freqIndex = 1;
                m_ChanelEdit[chindex].m_eqEdit[freqIndex].eq_freqindex = 290;
                m_ChanelEdit[chindex].m_eqEdit[freqIndex].eq_Filterindex = 18;
            }
        }

        /// <summary>
        /// Applies the flat EQ to every channel, then sets attack and release raw values of 8 and
        /// 15 for the gate and 8 and 11 for the dynamics. Sending splits them by 100, so 15 goes
        /// out as 0 and 15.
        /// </summary>
        private void resetData() {
            for (int i = 0; i < 7; i++) {
                setUser_EQFlat(i);
                m_ChanelEdit[i].gateExpData.limit_attack = 0x08;
                m_ChanelEdit[i].gateExpData.limit_release = 0x0F;
                m_ChanelEdit[i].dynLimitData.limit_attack = 0x08;
                m_ChanelEdit[i].dynLimitData.limit_release = 0x0B;
            }

        }

        /// <summary>
        /// Ignores an index at or past the end of the list (a negative index throws). It sets
        /// devProvision to that device's ID, truncated to 16 bits, and mirrors it into
        /// activeDevProvision with app 0x6. devIDDiffNum and the acknowledgement counts then follow
        /// this ID.
        /// </summary>
        public void setCurrentDevId(int index) {
            if ( index < m_DevList.Count) {
                devProvision.pDeviceID = (ushort)(m_DevList[index].devID);
                activeDevProvision.pDeviceID = devProvision.pDeviceID;
                activeDevProvision.pAppID = 0x6;
            }
        }

        /// <summary>
        /// Parses both strings as hex, so a non-hex string throws FormatException.
        /// </summary>
        private bool less(String DeviceID1, String DeviceID2) {
            return int.Parse(DeviceID1, System.Globalization.NumberStyles.HexNumber) < int.Parse(DeviceID2, System.Globalization.NumberStyles.HexNumber);
        }

        private void swap(List<String> DeviceIDs, int i, int j) {
            string temp = DeviceIDs[i];
            DeviceIDs[i] = DeviceIDs[j];
            DeviceIDs[j] = temp;
        }

        /// <summary>
        /// Re-enables the gated sends at most every 90 ms.
        /// </summary>
        private void scanIDtimer_Tick(object sender, EventArgs e) {
            isReady = true;
        }

        /// <summary>
        /// If an equal CID is already listed, flags both entries for reset and returns true without
        /// adding. Otherwise it adds cDev unless its app ID is 0xFFFF or its device ID is 0xFFFE,
        /// and returns false either way, so false does not mean it was added.
        /// </summary>
        public bool addTo_systemDevList(CID cDev) {
            bool isExist = false;
            foreach (CID dev in m_DevBiaozhunList) {
                if (dev.isSame(cDev)) {
                    dev.isNeedResetDevice = true;
                    cDev.isNeedResetDevice = true;
                    isExist = true;
                    break;
                }
            }
            if (!isExist && cDev.appID != 0xFFFF && cDev.devID != 0xFFFE) {
                m_DevBiaozhunList.Add(cDev);
            }
            return isExist;
        }

        /// <summary>
        /// No range check; keyIndex must be 0 to 95.
        /// </summary>
        public void setKeyFunction(int keyIndex, byte selectionIndex) {
            m_tempRPMKeyFun[keyIndex] = selectionIndex;
        }

        /// <summary>
        /// Commits both 96-byte working copies to the RPM cover; the printbytes calls log before
        /// and after the key copy.
        /// </summary>
        public void saveKeyFunc_Msgsel() {
            Array.Copy(m_tempRPMKeyFun, m_RPMCover.keyFunction, FBCQH);
            CommLibrary.UtilCover.printbytes("saveke key funcion temp : ", m_tempRPMKeyFun);
            CommLibrary.UtilCover.printbytes("saveke key funcion rule..: ", m_RPMCover.keyFunction);
            Array.Copy(m_tempMsgSelindex, m_RPMCover.messageSelectIndex, FBCQH);
        }

        /// <summary>
        /// Replaces both working copies with the cover's current values, so later edits start from
        /// what was last committed or recalled.
        /// </summary>
        public void loadKeyFunc_MsgSel_toTempSave() {
            Array.Clear(m_tempRPMKeyFun, 0, FBCQH);
            Array.Clear(m_tempMsgSelindex, 0, FBCQH);
            CommLibrary.UtilCover.printbytes("rload key funcion temp : ", m_tempRPMKeyFun);
            CommLibrary.UtilCover.printbytes("rload key funcion rule..: ", m_RPMCover.keyFunction);
            Array.Copy(m_RPMCover.keyFunction, m_tempRPMKeyFun, FBCQH);
            Array.Copy(m_RPMCover.messageSelectIndex, m_tempMsgSelindex, FBCQH);
            CommLibrary.UtilCover.printbytes("load key funcion temp : ", m_tempRPMKeyFun);
            CommLibrary.UtilCover.printbytes("load key funcion rule..: ", m_RPMCover.keyFunction);
        }

        /// <summary>
        /// Builds the 9-byte band payload: channel within its group, band, filter code, frequency
        /// as /100 and %100, Q, gain, bypass and the channel's all-band bypass. Group flag is 0 for
        /// channels 0 to 4 and 1 for 5 and 6, so chindex 6 goes out as channel 1 of group 1.
        /// </summary>
        public void sendCMD_ChannelEQ(int chindex, int eqindex, int appid, int devid) {
            byte[] eqContent = new byte[9];

            int ch_index = (chindex >= 5) ? (chindex -5) : chindex;

            eqContent[0] = (byte)(ch_index);
            eqContent[1] = (byte)(eqindex);

            byte indexOfF = m_ChanelEdit[chindex].m_eqEdit[eqindex].eq_Filterindex;
            // Bands 2 to 6 send the filter index plus 1. Bands 0, 1 and 7 to 9 send it plus 3 when
            // it is 1 to 20 and unchanged otherwise.
            if((eqindex >= 2) && (eqindex < 7)) eqContent[2] = (byte)(indexOfF + 1);else{
                if ((indexOfF >= 1) && (indexOfF < 21)) eqContent[2] = (byte)(indexOfF + 3);else eqContent[2] = indexOfF;
            }

            // Frequency index 290 goes out as 2 and 90.
            eqContent[3] = (byte)(m_ChanelEdit[chindex].m_eqEdit[eqindex].eq_freqindex/100);
            eqContent[4] = (byte)(m_ChanelEdit[chindex].m_eqEdit[eqindex].eq_freqindex%100);

            eqContent[5] = m_ChanelEdit[chindex].m_eqEdit[eqindex].eq_qfactorindex;
            eqContent[6] = m_ChanelEdit[chindex].m_eqEdit[eqindex].eq_gainindex;
            eqContent[7] = m_ChanelEdit[chindex].m_eqEdit[eqindex].eq_byPass;
            eqContent[8] = m_ChanelEdit[chindex].eqAll_bypas;

            CMDSender.sendCMD_ChanelEQ(eqContent, chindex < 5? 0 : 1, client, appid, devid);
        }

        /// <summary>
        /// With index 0 and data, clears this command's cache, slices data into parts of at most
        /// 470 bytes, wraps each through GetCutData with part number, part count and valid length,
        /// and stores them. It then sends cached part index on a background task. For 681 bytes the
        /// count is (680)/470+1 = 2, giving parts of 470 and 211.
        /// </summary>
        private void SendCutData(byte[] data, int index, CMDSender.CutInfo cutInfo) {
            if (!CutDataPairs.ContainsKey(cutInfo.CMD)) {
                CutDataPairs.Add(cutInfo.CMD, new List<List<byte>>());
            }
            var dataList = CutDataPairs[cutInfo.CMD];

            // Any non-zero index first blocks the calling thread for 500 ms.
            if (index != 0) {
                isLoadNow = true;
                System.Threading.Thread.Sleep(500);
            }
            isLoadNow = false;

            List<byte> oneCutData = new List<byte>();
            if (data != null) {
                int i = 0;
                int package = 0;
                int validOne = 0;

                // Ceiling division: 470 bytes give 1 part and 471 give 2.
                int count = (data.Length - 1) / 470 + 1;
                if (index == 0) {
                    dataList.Clear();
                    while (i < data.Length) {
                        oneCutData.Add(data[i++]);
                        validOne++;
                        // A part closes when it reaches 470 bytes or the data ends; validOne
                        // records how many bytes that part really holds.
                        if (oneCutData.Count == 470 || i == data.Length) {
                            cutInfo.curValidPackageLength = validOne;
                            cutInfo.PackageCount = count;
                            cutInfo.PartIndex = package++;
                            cutInfo.Data = oneCutData.ToArray();
                            // Stores a fresh list because oneCutData is cleared and reused for the
                            // next part.
                            dataList.Add(new List<byte>(CMDSender.GetCutData(cutInfo)));
                            validOne = 0;
                            oneCutData.Clear();
                        }
                    }
                }
            }

            // An index past the cached parts sends nothing.
            if (index >= dataList.Count) {
            }else{
                // The send runs on the thread pool and this method returns without waiting for it.
                Task.Factory.StartNew(() =>{
                    Debug.WriteLine("begin ....send cut data length " + dataList[index].ToArray().Length + "  " + CommLibrary.UtilCover.byteToHexStr(dataList[index].ToArray(), dataList[index].ToArray().Length));
                    CMDSender.sendData(dataList[index].ToArray(), client);
                });
            }
        }

        /// <summary>
        /// Command byte to the parts cached by the last index-0 call for that command; calls with a
        /// higher index send only what is stored here.
        /// </summary>
        private Dictionary<int, List<List<byte>>> CutDataPairs = new Dictionary<int, List<List<byte>>>();

        public void sendCMD_recallDSPCurrentSence(int appid, int devid) {
            CMDSender.sendCMD_recallDSPSence(client, appid, devid);
        }

        /// <summary>
        /// Like every isReady-gated send below, a call made before the next timer tick does nothing
        /// and reports nothing.
        /// </summary>
        public void sendCMD_LoadtoSurveilance(int appID, int deviceID) {
            if (isReady) {
                CMDSender.sendCMD_LoadtoSurveilance(m_Vas3606Cover.surveilanceData,
                    client, new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        /// <summary>
        /// Sends every row of m_msgTimerArray (2-byte count plus count*15 bytes), so
        /// convertMSGTimer_toArray must run first. When payload+16 exceeds 470 it goes through
        /// SendCutData as command 0xA5; otherwise it is sent as one package with an XOR check byte.
        /// For example, 30 timers give 452+16 = 468 and a single package, while 31 give 483 and cut
        /// parts.
        /// </summary>
        public void sendCMD_LoadtoAVS100BGM_MSTimerSet(int appID, int deviceID, int index) {
            int Cnt = m_MSGTimerList.Count;

            int arySizeWithoutPackage = Cnt * Max_MSGTimerColumn + 2;

            BGMTimerPackC = arySizeWithoutPackage + 16;
            if (isReady) {
                if (arySizeWithoutPackage + 16 > 470) {
                    byte[] mstimerSetData = new byte[arySizeWithoutPackage];
                    // Count is stored big-endian: 300 timers give 1 and 44.
                    mstimerSetData[0] = (byte)(Cnt / 256);
                    mstimerSetData[1] = (byte)(Cnt % 256);

                    int Idx = 2;
                    for (int i = 0; i < Cnt; i++) {
                        for (int j = 0; j < Max_MSGTimerColumn; j++) {
                            mstimerSetData[Idx++] = m_msgTimerArray[i][j];
                        }
                    }
                    int LongPackageLength = arySizeWithoutPackage + 16;
                    LCommand lCmd = new LCommand(LongPackageLength, 0xA5);
                    byte[] m_FinalPackage = new byte[LongPackageLength];
                    var provision = new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID };

                    lCmd.ID_Machine = provision.pAppID;
                    lCmd.Device_ID = provision.pDeviceID;

                    m_FinalPackage = lCmd.getPackage_withoutDataArray();
                    // Payload goes at byte 11, after the 11-byte header from
                    // getPackage_withoutDataArray.
                    Array.Copy(mstimerSetData, 0, m_FinalPackage, 11, mstimerSetData.Length);
                    m_FinalPackage[LongPackageLength - 2] = 0x55;

                    CMDSender.CutInfo cutInfo = new CMDSender.CutInfo {
                        _Cilent = client,
                        _DeviceProvision = provision,
                        TotalLength = arySizeWithoutPackage + 16,
                        PackageCount = CDefine.gPKCount(arySizeWithoutPackage + 16),
                        CMD = 0xA5
                    };

                    // Index 0 builds and caches the parts; later indices send stored parts, so
                    // they rely on an earlier index-0 call for command 0xA5.
                    if (index == 0)
                        SendCutData(m_FinalPackage, index, cutInfo);
                    else
                        SendCutData(null, index, cutInfo);
                    CommLibrary.IPProces.printAryByte("Load to AVS100BGM msgTimer index is  " + index, m_FinalPackage);
                    // Only this cut path clears isReady.
                    isReady = false;
                }
                else
                {
                    byte[] mstimerSetData = new byte[arySizeWithoutPackage];
                    int Idx = 2;

                    mstimerSetData[0] = (byte)(Cnt / 256);
                    mstimerSetData[1] = (byte)(Cnt % 256);

                    for (int i = 0; i < Cnt; i++){
                        for (int j = 0; j < Max_MSGTimerColumn; j++){
                            mstimerSetData[Idx++] = m_msgTimerArray[i][j];
                        }
                    }

                    var provision = new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID };

                    int msgTimerCMDLength = arySizeWithoutPackage + 16;

                    LCommand msgTimerCMD = new LCommand(msgTimerCMDLength, 0xA5);

                    byte[] m_FinalPackage = new byte[msgTimerCMDLength];

                    msgTimerCMD.ID_Machine = provision.pAppID;
                    msgTimerCMD.Device_ID = provision.pDeviceID;

                    m_FinalPackage = msgTimerCMD.getPackage_withoutDataArray();
                    Array.Copy(mstimerSetData, 0, m_FinalPackage, 11, mstimerSetData.Length);
                    // The check byte at length-5 seeds the XOR and is XORed again inside the loop,
                    // so its own value cancels. The stored result is the XOR of every other byte
                    // of the package.
                    byte sum = m_FinalPackage[msgTimerCMDLength - 5];

                    for (int i = 0; i < msgTimerCMDLength; i++) {
                        sum ^= m_FinalPackage[i];
                    }
                    m_FinalPackage[msgTimerCMDLength - 5] = sum;

                    // Sends only if ShareData has bound a client; otherwise the package is
                    // dropped.
                    if (client != null)  {
                        CommLibrary.IPProces.printAryByte("save data to 100BGM survicace", m_FinalPackage);
                        client.sendByte(m_FinalPackage);
                    }
                }
            }
        }

        public void sendCMD_DefaultSet3606_series(int appID, int devID) {
            CMDSender.sendCMD_DefaultSet3606_series(client, appID, devID);
        }

        public void sendCMD_DefaultSetRPM(int appID, int devID) {
            CMDSender.sendCMD_DefaultSetRPFM_series(client, appID, devID);
        }

        /// <summary>
        /// Payload of 0xA99 (2713) bytes: a count byte, then 24 records of 50 select bytes, 16 name
        /// bytes and one skipped byte. That fills bytes 0 to 1608 and the rest stays zero. The
        /// wrapped package is 0xAA1+8 = 2729 bytes, sent in cut parts as command 0x56.
        /// </summary>
        public void sendCMD_LoadtoVas3606_ZonePreset(int appID, int deviceID, int index) {
            byte[] zonePresetData = new byte[0xA99];
            /*sub zone data first*/
            int initIdx = 0;
            // 0x18 is 24, the number of sub-zone records that follow.
            zonePresetData[initIdx++] = 0x18;

            for (int i = 0; i < 24; i++) {
                Array.Copy(m_SubZonedata[i], 0, zonePresetData, initIdx, 50);
                initIdx += 50;
                Array.Copy(SubZoneName[i], 0, zonePresetData, initIdx, 16);
                initIdx += 16;
                // The per-zone on/off byte is left zero.
                initIdx++;          // on/off status not send
            }

            /* long package */
            int zoneLongPackLength = 0x0AA1 + 8;
            LCommand lCmd = new LCommand(zoneLongPackLength, 0x56);
            byte[] m_FinalPackage = new byte[zoneLongPackLength];
            var provision = new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID };
            lCmd.ID_Machine = provision.pAppID;
            lCmd.Device_ID = provision.pDeviceID;
            // Wraps the payload in the command header and trailer for a 2729-byte package.
            m_FinalPackage = lCmd.getPackage_withDataArray(zonePresetData, true);
            var cutInfo = new CMDSender.CutInfo {
                _Cilent = client,
                _DeviceProvision = provision,
                TotalLength = 0xAA1 + 8,
                PackageCount = CDefine.gPKCount(0xAA1 + 8),
                CMD = 0x56
            };

            // As in the other cut sends, only index 0 builds and caches the parts.
            if (index == 0)
                SendCutData(m_FinalPackage, index, cutInfo);
            else
                SendCutData(null, index, cutInfo);
            CommLibrary.IPProces.printAryByte("Load to Vas3606 ZonePreset index is  " + index + " total count is " + cutInfo.PackageCount, m_FinalPackage);
        }

        public void sendCMD_LoadtoVas64_Surveilance(byte[] sendData,int appID, int deviceID) {
            if (isReady) {
                CMDSender.sendCMD_Loadto64RPMSurveilance(sendData,
                    client, new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendCMD_Loadto100BGM_Surveilance(byte[] sendData, int appID, int deviceID) {
            if (isReady) {
                CMDSender.sendCMD_Loadto100BGMSurveilance(sendData,
                    client, new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendCMD_recall3606Surveilance(int appID, int deviceID) {
            if (isReady) {
                CMDSender.sendCMD_Recall3606Surveilance(client,
                    new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendCMD_recall3606ZonePreset(int appID, int deviceID) {
            if (isReady) {
                CMDSender.sendCMD_Recall3606ZonePreset(client,
                    new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendCMD_recal3606MSTimerSet(int appID, int devID) {
            CMDSender.sendCMD_Recall3606MSTimerSet(client,
               new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)devID });
        }

        /// <summary>
        /// Always asks for page 1; the _page variant below takes the page number.
        /// </summary>
        public void sendCMD_recalBGMFileList(int appID, int devID) {
            CMDSender.sendCMD_RecallBGMList(client,
               new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)devID }, 1);
        }

        public void sendCMD_recalBGMFileList_page(int appID, int devID, int pageIndex) {
            CMDSender.sendCMD_RecallBGMList(client,
               new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)devID }, pageIndex);
        }

        public void sendCMD_recall64RPMSurveilance(int appID, int deviceID) {
            if (isReady) {
                CMDSender.sendCMD_Recall64RPMSurveilance(client,
                    new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        /// <summary>
        /// Stores the target app and device IDs on the RPM cover before sending.
        /// </summary>
        public void sendCMD_recallRPM_Data(int appID, int deviceID) {
            if (isReady) {
                m_RPMCover.AppID = appID;
                m_RPMCover.DevID = deviceID;
                CMDSender.sendCMD_RecallRPM_Data(client,
                    new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendCMD_recallVAS3606(int appID, int deviceID) {
            CMDSender.sendCMD_RecallVAS3606(client,
                new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
        }

        public void sendCMD_recall100RFL(int appID, int deviceID) {
            CMDSender.sendCMD_Recall100RFL(client, 
                new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID }, 1);
        }

        public void sendCMD_RFLSD(int appID, int deviceID) {
            CMDSender.sendCMD_RFLSD(client,
                new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID });
        }

        public void sendCMD_100RFLpageswitch(int appID, int deviceID, int pageindex) {
            CMDSender.sendCMD_Recall100RFL(client,
                new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID }, pageindex);
        }

        public void sendCMD_RFLPlay(int appID, int deviceID, int pageindex, byte playTag) {
            CMDSender.sendCMD_RECplay(client,
            new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID }, pageindex, playTag);
        }

        public void sendCMD_RFLStop(int appID, int deviceID, int pageindex) {
            CMDSender.sendCMD_RECstop(client,
            new DeviceProvision { pAppID = (ushort)appID, pDeviceID = (ushort)deviceID }, pageindex);
        }

        public void sendCMD_RFLPlay(int appID, int deviceID) {

        }

        public void sendCMD_RFLStop(int appID, int deviceID) {

        }

        /// <summary>
        /// Applies the RFM defaults first, then replaces the device name with the RPM one.
        /// </summary>
        public void setRPMDefault() {
            setRFMDefault();
            m_RPMCover.setDevName(CDefine.AVS64RPM);
        }

        /// <summary>
        /// Static, so all instances share the 60 default zone names that setRFMDefault rebuilds.
        /// </summary>
        static byte[][] defaulZonetName = new byte[60][];


        /**
         * used by ScanDeviceOfProdects
         */
        public void sendCMD_ScanOnlineDevices() {
            // Broadcasts the online scan through the shared client.
            CMDSender.sendCMD_scanOnlineDevicesID(client);
        }

        public void sendCMD_ScanSystemDevices() {
            // Empties systemProvisions so the replies to this scan rebuild it from scratch.
            systemProvisions.Clear();
            CMDSender.sendCMD_scanSystemDevicesID(client);
        }

        public void sendCMD_readVAS3606InitialDevList() {
            // Always addresses app ID 0x25, device ID 0x100.
            CMDSender.sendCMD_getMainInitailizeDevList(client, 0x25, 0X100);
        }

        public void sendDanteRecall() {
            CMDSender.sendDanteRecall(client);
        }

        /// <summary>
        /// Routes a receive channel of the device at rowDevIndex to a transmit channel of the
        /// device at colDevIndex and returns silently if either position is empty. rowIndex and
        /// colIndex are 1-based. The 50-byte package holds the receive channel, the on/off flag, 16
        /// bytes of transmit channel name and 32 bytes of source device name, addressed to the
        /// receiving device.
        /// </summary>
        public void sendNetworkRouting(int rowDevIndex, int colDevIndex, int rowIndex, int colIndex, bool status) {
            DanteDeviceInfo rowDevice = getDeviceInfoByCount(rowDevIndex);
            DanteDeviceInfo colDevice = getDeviceInfoByCount(colDevIndex);
            if (rowDevice == null || colDevice == null) return;

            int rowChannelindex = rowIndex;
            int relOpen = status == true ? 1 : 0;

            // 1-based lookups: rowIndex 1 reads entry 0, and 0 throws.
            string Rxname = LocalRxNames[rowDevice.DeviceID][rowIndex - 1];
            string Txname = LocalTxNames[colDevice.DeviceID][colIndex - 1];

            int appId = rowDevice.APPID;
            Debug.WriteLine("here...將 Rx " + rowDevice.deviceName + "的" + Rxname + " 連接到 " + colDevice.deviceName + " 的 " + Txname + "rowchannel index  " + rowChannelindex);

            byte[] Package = new byte[50];
            Array.Clear(Package, 0, 50);//4 + 2 + 16 + 16 + 3 + 8  

            Package[0] = (byte)rowChannelindex;
            Package[1] = (byte)relOpen;

            byte[] txnames = CommLibrary.UtilCover.stringToBytes(Txname.Trim(), 16);
            Array.Copy(txnames, 0, Package, 2, txnames.Length);

            // The device name field at 18 plus 32 bytes ends exactly at byte 50.
            byte[] devxNames = CommLibrary.UtilCover.stringToBytes(colDevice.deviceName.Trim(), 32);
            Array.Copy(devxNames, 0, Package, 18, devxNames.Length);

            CommLibrary.DeviceProvision provision = new CommLibrary.DeviceProvision();
            provision.pAppID = (ushort)(appId);
            provision.pDeviceID = (ushort)rowDevice.DeviceID;

            CMDSender.sendNetworkRouting(client, provision, Package);
        }

        /// <summary>
        /// Mirrors the body of send_AVS_100_BGMData: name 11 to 26, six input functions 27 to 32,
        /// six zone selects 33 to 38, six input names 39 to 134, six output functions 135 to 140,
        /// six output names 141 to 236, RecMode 237, priority 238 and the record file name 239 to
        /// 254. The reply must therefore hold at least 255 bytes, although only replies under 50
        /// bytes are skipped.
        /// </summary>
        public void iRead_recall100BGM(byte[] data, bool islodad) {
            if (data.Length < 50) return;

            int tempCounIdx = 11;

            Array.Copy(data, tempCounIdx, m_Avs_100BGM.m_DeviceName, 0, 16);
            tempCounIdx += 16;

            for (int i = 0; i < 6; i++) {
                m_Avs_100BGM.ControlInputDatas[i].Function = data[tempCounIdx++];
            }
            for (int i = 0; i < 6; i++) {
                m_Avs_100BGM.ControlInputDatas[i].ZoneSelect = data[tempCounIdx++];
            }
            for (int i = 0; i < 6; i++) {
                Array.Copy(data, tempCounIdx, m_Avs_100BGM.ControlInputDatas[i].Name, 0, 16);
                tempCounIdx += 16;
            }

            for (int i = 0; i < 6; i++) {
                m_Avs_100BGM.ControlOutputDatas[i].Function = data[tempCounIdx++];
            }

            for (int i = 0; i < 6; i++) {
                Array.Copy(data, tempCounIdx, m_Avs_100BGM.ControlOutputDatas[i].Name, 0, 16);
                tempCounIdx += 16;
            }

            m_Avs_100BGM.RecMode = data[tempCounIdx++];
            m_Avs_100BGM.SystemPriority = data[tempCounIdx++];

            Array.Copy(data, tempCounIdx, m_Avs_100BGM.RecFileName, 0, 16);
            tempCounIdx += 16;
        }

        /// <summary>
        /// Page index is bytes 11 and 12, total count bytes 13 and 14, and records start at byte
        /// 15. Each page has seven records, and the last page (total/7+1) holds the remainder:
        /// total 17 gives page 3 with three records, while total 14 gives page 3 with none. Each
        /// 133-byte record is a 2-byte index, year, month, day and a 128-byte name.
        /// </summary>
        public void iRead_recall100RFL(byte[] data) {
            if (data.Length < 50) return;

            int tempCounIdx = Max_MSGTimerColumn;

            int pageindex = data[11] * 256 + data[12];
            int totalcount = data[13] * 256 + data[14];
            mCAVS100Data.m_Avs_100BGM.AllRECCount = totalcount;
            mCAVS100Data.m_Avs_100BGM.RECFilePageIndex = pageindex;

            int rem = totalcount % 7;                                     //余數
            int maxpage = totalcount / 7 + 1;
            int datacount = 0;

            if (pageindex == maxpage) {
                datacount = rem;
            }
            else {
                datacount = 7;
            }

            // Caps the record count to what the reply really holds, so a short reply yields fewer
            // entries instead of reading past its end.
            int maxRecCount = (data.Length - tempCounIdx) / 133;
            if (datacount > maxRecCount) datacount = maxRecCount;

            m_Avs_100BGM.RECFilesIndex = new byte[datacount];
            m_Avs_100BGM.RECFilesName = new byte[datacount][];
            m_Avs_100BGM.RECFilesYear = new byte[datacount];
            m_Avs_100BGM.RECFilesMonth = new byte[datacount];
            m_Avs_100BGM.RECFilesDay = new byte[datacount];

            for (int i = 0; i < datacount; i++)
            {
                m_Avs_100BGM.RECFilesName[i] = new byte[128];
            }

            for (int i = 0; i < datacount; i++)
            {
                // The byte cast keeps only the low 8 bits, so bytes 1 and 4 (260) are stored as 4.
                m_Avs_100BGM.RECFilesIndex[i] = (byte)(data[tempCounIdx++] * 256 + data[tempCounIdx++]);
                m_Avs_100BGM.RECFilesYear[i] = data[tempCounIdx++];
                m_Avs_100BGM.RECFilesMonth[i] = data[tempCounIdx++];
                m_Avs_100BGM.RECFilesDay[i] = data[tempCounIdx++];
                Array.Copy(data, tempCounIdx, m_Avs_100BGM.RECFilesName[i], 0, 128);

                tempCounIdx += 128;
            }
        }

            /* for vas-100-BGM */
            public void send_AVS_100_BGMData(int AppID, int deviceID, int index) {
            // Negative indices send nothing.
            if (index < 0) return;

            // 260-byte package: 11-byte header with command byte 0x5A at byte 10, body 11 to 254
            // in the layout iRead_recall100BGM reads, check byte 255, device ID 256 and 257, and
            // two fixed closing bytes.
            byte[] m_vas3606 = new byte[260];
            int mIndex = 0;
            m_vas3606[0] = 0x01;
            m_vas3606[1] = 0x20;
            m_vas3606[2] = 0x03;
            m_vas3606[3] = 0x01;
            m_vas3606[4] = 0x04; //send command

            // App and device IDs go big-endian: 0x0125 becomes 0x01, 0x25.
            m_vas3606[5] = (byte)((AppID >> 8) & 0x00FF);						//appID high
            m_vas3606[6] = (byte)(AppID & 0x00FF);							//appID low

            m_vas3606[7] = (byte)(0x00FF);
            m_vas3606[8] = (byte)(0x00FE);
            m_vas3606[9] = (byte)0x00;
            m_vas3606[10] = 0x5A;					//0x5A,90
            mIndex += 11;

            Array.Copy(m_Avs_100BGM.m_DeviceName, 0, m_vas3606, mIndex, 16);
            mIndex += 16;

            foreach (var dataItem in m_Avs_100BGM.ControlInputDatas) {
                m_vas3606[mIndex++] = dataItem.Function;
            }

            foreach (var dataItem in m_Avs_100BGM.ControlInputDatas) {
                m_vas3606[mIndex++] = dataItem.ZoneSelect;
            }

            foreach (var dataItem in m_Avs_100BGM.ControlInputDatas) {
                Array.Copy(dataItem.Name, 0, m_vas3606, mIndex, 16);
                mIndex += 16;
            }

            foreach (var dataItem in m_Avs_100BGM.ControlOutputDatas) {
                m_vas3606[mIndex++] = dataItem.Function;
            }

            foreach (var dataItem in m_Avs_100BGM.ControlOutputDatas) {
                Array.Copy(dataItem.Name, 0, m_vas3606, mIndex, 16);
                mIndex += 16;
            }

            m_vas3606[mIndex++] = m_Avs_100BGM.RecMode;
            m_vas3606[mIndex++] = m_Avs_100BGM.SystemPriority;

            Array.Copy(m_Avs_100BGM.RecFileName, 0, m_vas3606, mIndex, 16);
            mIndex += 16;

            /* checksum at byte 255 */
            m_vas3606[255] = 0x00;
            m_vas3606[256] = (byte)((deviceID >> 8) & 0x00FF);
            m_vas3606[257] = (byte)(deviceID & 0x00FF);
            m_vas3606[258] = 0xAA;
            m_vas3606[259] = 0x40;

            // Seeded from byte 255 (0) and XORed over all 260 bytes, so byte 255 cancels and ends
            // up holding the XOR of every other byte.
            byte sum = m_vas3606[255];
            for (int i = 0; i < 260; i++) {
                sum ^= m_vas3606[i];
            }
            m_vas3606[255] = sum;

            CMDSender.sendCMD_LoadtoAH(m_vas3606, client, index);
        }

        /// <summary>
        /// Password is bytes 11 to 14 and the lock flag is byte 15, which is true only when it
        /// equals 1.
        /// </summary>
        public void iread_Password(byte[] data) {
            int index = 11;
            byte[] pwd = new byte[4];
            Array.Copy(data, index, pwd, 0, 4);

            password = CommLibrary.UtilCover.bytesToString(pwd, pwd.Length);
            index += 4;
            loackFlag = (data[index] == 1);
        }

        public void readPassword() {
            // Asks the device in mainDevProvision; readPasswordMainDev asks without naming one.
            CMDSender.SendReadPassword(client, mainDevProvision);
        }

        public void sendCMD_FreqKHz20Enable(byte flag, int appid, int devid) {
            CMDSender.SendCMD_FreqKHz20Enable(client, appid, devid, flag);
        }

        public void readPasswordMainDev() {
            CMDSender.SendReadPassword(client);
        }

        /// <summary>
        /// Packs 16 key-function bytes, the first 16 bytes of every m_rpmData row, the 96 message
        /// selections and six setting bytes into a fixed 1654-byte buffer, then sends it through
        /// CutRPM_Data. Since 1654-118 = 1536 = 96*16, the cover may hold at most 96 zone rows.
        /// </summary>
        public void send_RPM_Data(int AppID, int deviceID) {
            byte[] pkData = new byte[1654];
            int index = 0;

            CommLibrary.IPProces.printAryByte("Send Keyfunction ", m_RPMCover.keyFunction);

            Array.Copy(m_RPMCover.keyFunction, 0, pkData, index, 16);
            index += 16;

            for (int i = 0; i < m_RPMCover.m_rpmData.Length; i++) {
                Array.Copy(m_RPMCover.m_rpmData[i], 0, pkData, index, 16);
                index += 16;
            }

            Array.Copy(m_RPMCover.messageSelectIndex, 0, pkData, index, 96);
            index += 96;

            pkData[index++] = m_RPMCover.m_priority;
            pkData[index++] = m_RPMCover.m_chimeSelect;
            pkData[index++] = m_RPMCover.m_talkFunKey;
            pkData[index++] = m_RPMCover.m_chimeVolume;
            pkData[index++] = m_RPMCover.m_micVolume;
            pkData[index++] = m_RPMCover.m_maxZoneSetting;

            CommLibrary.IPProces.printAryByte("send_RFM_PartII zoneData  ", pkData);
            CutRPM_Data(pkData, AppID, deviceID);
        }

        /// <summary>
        /// With fewer than 4 zones the cover's package goes out in one normal send. Otherwise it is
        /// framed with an 11-byte header and a 4-byte trailer as command 0xC8 and sent in cut
        /// parts. For 1000 data bytes packLength is 1016.
        /// </summary>
        public void send_RPM_Data_toDevice(int AppID, int deviceID, int index) {
            int maxpage = m_RPMCover.m_maxZoneSetting;
            byte[] zoneData = m_RPMCover.getPacakgeOfData();
            Debug.WriteLine("will send rpm data length is {0}  maxzone setting is {1}",
                    zoneData.Length, maxpage);
            if (maxpage < 4) {
                CMDSender.sendLoadRPMDataToDevice_normal(zoneData, 
                    client, new DeviceProvision { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID });
            } else {
                // Max_MSGTimerColumn+1 adds 16 bytes: 11 header and 4 trailer bytes, leaving byte
                // packLength-5 at zero.
                int packLength = zoneData.Length + Max_MSGTimerColumn + 1;
                byte[] dataSource = new byte[packLength];
                dataSource[0] = 0x01;
                dataSource[1] = 0x20;
                dataSource[2] = 0x03;

                // Total length is stored big-endian: 1016 becomes 0x03, 0xF8.
                dataSource[3] = (byte)((packLength >> 8) & 0x00FF);						// packlength high
                dataSource[4] = (byte)(packLength & 0x00FF);							// packlength low

                dataSource[5] = (byte)((AppID >> 8) & 0x00FF);						// appID high
                dataSource[6] = (byte)(AppID & 0x00FF);							//appID low

                dataSource[7] = (byte)(0x00FF);						
                dataSource[8] = (byte)(0x00FE);
                dataSource[9] = (byte)0x00;
                dataSource[10] = 0xC8;

                Array.Copy(zoneData, 0, dataSource, 11, zoneData.Length);
                dataSource[packLength - 4] = (byte)((deviceID >> 8) & 0x00FF);
                dataSource[packLength - 3] = (byte)(deviceID & 0x00FF);
                dataSource[packLength - 2] = (byte)0x55;
                dataSource[packLength - 1] = (byte)0x40;
                CMDSender.CutInfo info = new CMDSender.CutInfo {
                    _Cilent = client,
                    _DeviceProvision = new CommLibrary.DeviceProvision { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID },
                    TotalLength = packLength,
                    PackageCount = CDefine.gPKCount(packLength),
                    CMD = 0xC8
                };

                Debug.WriteLine("will send rpm data count is {0}  index {1} of total package {2}",packLength,index,info.PackageCount);
                // Index past the last part returns before anything is sent.
                if (index >= info.PackageCount) return;
                // Index 0 arms the watcher with the part count and target IDs, so
                // M_rpmLoaderWahter_onUDPWahterEventChange can request missing parts or restart.
                if (index == 0) {
                    m_rpmLoaderWahter.devID = deviceID;
                    m_rpmLoaderWahter.appID = AppID;
                    m_rpmLoaderWahter.setWatchSegNum(info.PackageCount);
                    SendCutData(dataSource, index, info);
                } else SendCutData(null, index, info);
            }
        }

        public void Send_SystemInitialize() {
            if (isReady) {
                // Sends to the device in mainDevProvision.
                CMDSender.SendSystemInitialize(client, mainDevProvision);
                isReady = false;
            }
        }

        public void sendClearError(int AppID, int deviceID) {
            if (isReady) {
                CMDSender.sendClearErrorinDevice(client,
                    new DeviceProvision { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendClearLog(int AppID, int deviceID) {
            if (isReady) {
                CMDSender.sendClearLoginDevice(client,
                    new DeviceProvision { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendGetErrorFromDevice(int AppID, int deviceID) {
            if (isReady) {
                CMDSender.SendGetErrorMsgFromDevice(client,
                    new DeviceProvision { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        public void sendLogFromDevice(int AppID, int deviceID) {
            if (isReady) {
                CMDSender.SendLogMessageFromDevice(client,
                    new DeviceProvision { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID });
                isReady = false;
            }
        }

        /// <summary>
        /// Builds four password bytes plus a lock byte (1 or 0). If stringToBytes returns null
        /// nothing is sent.
        /// </summary>
        public void writePassword() {
            byte[] pwData = new byte[5];
            Debug.WriteLine("begin write password now");
            Array.Clear(pwData, 0, 5);
            byte[] pwBytes = CommLibrary.UtilCover.stringToBytes(password, 4);
            if (pwBytes != null) {
                Array.Copy(pwBytes, pwData, pwBytes.Length);
                pwData[4] = (byte)(loackFlag ? 1 : 0);
                CMDSender.SendWritePassword(client, mainDevProvision, pwData);
            }
        }

        /// <summary>
        /// Gated. It sends the 9-byte dynamics payload: channel within group, threshold, attack and
        /// release each split by 100, then ratio, gain and bypass. iRead_Compressor rejoins the
        /// split values the same way.
        /// </summary>
        public void sendCMD_Compressor(int chindex, int appid, int devid) {
            if (isReady) {
                byte[] comporessPackage = new byte[9];

                comporessPackage[0] = (byte)((chindex >= 5) ? (chindex - 5) : chindex);
                comporessPackage[1] = m_ChanelEdit[chindex].dynLimitData.limit_threshold;

                comporessPackage[2] = (byte)(m_ChanelEdit[chindex].dynLimitData.limit_attack / 100);
                comporessPackage[3] = (byte)(m_ChanelEdit[chindex].dynLimitData.limit_attack % 100);

                comporessPackage[4] = (byte)(m_ChanelEdit[chindex].dynLimitData.limit_release / 100);
                comporessPackage[5] = (byte)(m_ChanelEdit[chindex].dynLimitData.limit_release % 100);

                comporessPackage[6] = m_ChanelEdit[chindex].dynLimitData.limit_ratio;
                comporessPackage[7] = m_ChanelEdit[chindex].dynLimitData.limit_gain;
                comporessPackage[8] = m_ChanelEdit[chindex].dynLimitData.limit_bypas;

                CMDSender.sendCMD_ChanelDYN(comporessPackage, chindex < 5 ? 0 : 1, client, appid, devid);

                isReady = false;
            }
        }

        /// <summary>
        /// Not gated by isReady; the channel is sent within its group along with the group flag.
        /// </summary>
        public void sendCMD_EQFlat(int chindex, int appid, int devid) {
            int ch_index = (chindex >= 5) ? (chindex - 5) : chindex;

            CMDSender.sendCMD_EQ_Flat(ch_index, chindex < 5 ? 0 : 1, client, appid, devid);
        }

        public void sendCMD_GetDeviceInfo() {
            // Uses NetCilent.netCilent and devProvision instead of the static client.
            CMDSender.sendCMD_GetDeviceInfo(CommLibrary.NetCilent.netCilent, devProvision);
        }

        /// <summary>
        /// Gate settings exist only for channels 0 to 4; higher indices return at once. The byte
        /// order (bypass, threshold, ratio, attack, release) differs from the scene package and
        /// matches iRead_InputExpGate.
        /// </summary>
        public void sendCMD_InputGateExp(int chindex, int appID, int devid) {
            if (chindex >= 5) return;
            if (isReady) {
                byte[] gatePackage = new byte[8];

                gatePackage[0] = (byte)chindex;
                gatePackage[1] = m_ChanelEdit[chindex].gateExpData.limit_bypas;
                gatePackage[2] = m_ChanelEdit[chindex].gateExpData.limit_threshold;
                gatePackage[3] = m_ChanelEdit[chindex].gateExpData.limit_ratio;

                gatePackage[4] = (byte)(m_ChanelEdit[chindex].gateExpData.limit_attack / 100);
                gatePackage[5] = (byte)(m_ChanelEdit[chindex].gateExpData.limit_attack % 100);

                gatePackage[6] = (byte)(m_ChanelEdit[chindex].gateExpData.limit_release / 100);
                gatePackage[7] = (byte)(m_ChanelEdit[chindex].gateExpData.limit_release % 100);

                CMDSender.sendCMD_InputGateExp(gatePackage, client, appID, devid);

                isReady = false;
            }
        }

        /// <summary>
        /// Sends data in 448-byte slices numbered from 0, passing length/450 as the last argument,
        /// and sleeps 150 ms after each slice on the calling thread. For example, 1654 bytes give
        /// slices of 448, 448, 448 and 310 with the argument 3.
        /// </summary>
        private void CutRPM_Data(byte[] data, int AppID, int deviceID) {
            List<byte> partData = new List<byte>();
            int tempCounIdx = 0;
            int packNum = 0;
            var tpVaildSize = data.Length / 450;
            while (tempCounIdx < data.Length) {
                partData.Add(data[tempCounIdx++]);
                if ((tempCounIdx == (448 + 448 * packNum)) || tempCounIdx == data.Length) {
                    CMDSender.sendCMD_LoadtoVASRPM_PartII(partData.ToArray(),
                        client,
                        new DeviceProvision { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID },
                        packNum++,
                        tpVaildSize);
                    partData.Clear();
                    System.Threading.Thread.Sleep(150);
                }
            }
        }

        /// <summary>
        /// Same slicing and pacing as CutRPM_Data, sent with the PartI command.
        /// </summary>
        private void CutRPM_Names(byte[] data, int AppID, int deviceID) {
            List<byte> partData = new List<byte>();
            int tempCounIdx = 0;
            int packNum = 0;
            var tpVaildSize = data.Length / 450;
            while (tempCounIdx < data.Length) {
                partData.Add(data[tempCounIdx++]);
                if ((tempCounIdx == (448 + 448 * packNum)) || tempCounIdx == data.Length) {
                    CMDSender.sendCMD_LoadtoVASRPM_PartI(partData.ToArray(),
                        client,
                        new DeviceProvision { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID },
                        packNum++,
                        tpVaildSize);
                    partData.Clear();
                    System.Threading.Thread.Sleep(150);
                }
            }
        }

        /// <summary>
        /// Rebuilds the names "Zone 1" to "Zone 60" at 16 bytes each in the shared static array and
        /// installs them with the RFM device name. It then clears only the first 16 key-function
        /// bytes, resets the zones and settings, and sets the maximum zone count to 1.
        /// </summary>
        public void setRFMDefault() {
            for (int i = 0; i < defaulZonetName.Length; i++) {
                defaulZonetName[i] = CommLibrary.UtilCover.stringToBytes("Zone " + (i + 1), 16);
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
            m_RPMCover.m_maxZoneSetting = 0x01;
        }

        /********************************************************************************************/
        /*Adapter function scop now*/

        public byte[] m_vas64RPM = new byte[4];
        /// <summary>
        /// Nine status bytes from the 100BGM status reply.
        /// </summary>
        public byte[] m_100BGM = new byte[9];


        /// <summary>
        /// Copies status bytes 11 to 14, so the reply must hold at least 15 bytes.
        /// </summary>
        public void iRead_64Surveilance(byte[] data) {
            int tempCounIdx = 11;

            m_vas64RPM[0] = data[tempCounIdx++];
            m_vas64RPM[1] = data[tempCounIdx++];
            m_vas64RPM[2] = data[tempCounIdx++];
            m_vas64RPM[3] = data[tempCounIdx++];
        }

        /// <summary>
        /// Copies status bytes 11 to 19, so the reply must hold at least 20 bytes.
        /// </summary>
        public void iRead_100BGMSurveilance(byte[] data) {
            int tempCounIdx = 11;

            m_100BGM[0] = data[tempCounIdx++];
            m_100BGM[1] = data[tempCounIdx++];
            m_100BGM[2] = data[tempCounIdx++];
            m_100BGM[3] = data[tempCounIdx++];
            m_100BGM[4] = data[tempCounIdx++];
            m_100BGM[5] = data[tempCounIdx++];
            m_100BGM[6] = data[tempCounIdx++];
            m_100BGM[7] = data[tempCounIdx++];
            m_100BGM[8] = data[tempCounIdx++];
        }

        /// <summary>
        /// Copies the 38 status bytes starting at byte 11 to the 3606 cover; replies of 43 bytes or
        /// fewer are ignored.
        /// </summary>
        public void IRead_3606Surveilance(byte[] data) {
            byte[] surveData = new byte[38];
            if (data.Length > 43) {
                Array.Copy(data, 11, surveData, 0, surveData.Length);
                m_Vas3606Cover.copySurveilanceData(surveData);
                CommLibrary.IPProces.printAryByte("3606 data read recall...", surveData);
            }
        }

        /// <summary>
        /// Timer count is bytes 11 and 12 (big-endian), and 15-byte rows start at byte 13. The
        /// count is capped to the rows that fit, so a 73-byte reply gives at most (73-13)/15 = 4.
        /// The array is replaced and then converted to the list, which keeps only rows flagged
        /// 0xAA.
        /// </summary>
        public void iRead_3606MSGTimerSet(byte[] data) {
            int tempCounIdx = 0;

            int cntIndex = 13;

            if (data.Length < cntIndex) return;

            int Cnt = data[11] * 256 + data[12];
            int maxCnt = (data.Length - cntIndex) / Max_MSGTimerColumn;
            if (Cnt > maxCnt) Cnt = maxCnt;

            m_msgTimerArray = new byte[Cnt][];

            for (int i = 0; i < Cnt; i++) {
                m_msgTimerArray[i] = new byte[Max_MSGTimerColumn];
            }

            tempCounIdx = 0;

            for (; tempCounIdx < Cnt; tempCounIdx++) {
                m_msgTimerArray[tempCounIdx][0] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][1] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][2] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][3] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][4] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][5] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][6] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][7] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][8] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][9] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][10] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][11] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][12] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][13] = data[cntIndex++];
                m_msgTimerArray[tempCounIdx][14] = data[cntIndex++];
            }
            convertArrayToMSGTimer();
        }

        /// <summary>
        /// Page index is bytes 11 and 12, total count bytes 13 and 14, and 130-byte entries start
        /// at byte 15. With 20 per page, total 45 gives 5 entries on page 3, while total 40 gives
        /// none there. The count is capped to what the reply holds before the list is rebuilt.
        /// </summary>
        public void iRead_BGMFilelistSet(byte[] data)
        {
            int tempCounIdx = 0;

            int cntIndex = Max_MSGTimerColumn;

            if (data.Length < cntIndex) return;

            int pageindex = data[11] * 256 + data[12];
            int totalcount = data[13] * 256 + data[14];
            mCAVS100Data.m_Avs_100BGM.AllBGMCount = totalcount;
            int rem = totalcount % 20;						    //余數
            int maxpage = totalcount / 20 + 1;
            mCAVS100Data.m_Avs_100BGM.BGMFilePageIndex = pageindex;
            int datacount = 0;
            if (pageindex == maxpage)
            {
                datacount = rem;
            }
            else
            {
                datacount = 20;
            }
            int maxFileCount = (data.Length - cntIndex) / 130;
            if (datacount > maxFileCount) datacount = maxFileCount;
            m_bgmFileArray = new byte[datacount][];
            for (int i = 0; i < datacount; i++)
            {
                m_bgmFileArray[i] = new byte[130];
            }

            tempCounIdx = 0;
            for (; tempCounIdx < datacount; tempCounIdx++)
            {
                m_bgmFileArray[tempCounIdx][0] = data[cntIndex++];
                m_bgmFileArray[tempCounIdx][1] = data[cntIndex++];
                Array.Copy(data, cntIndex, m_bgmFileArray[tempCounIdx], 2, 128);
                cntIndex += 128;
            }
            convertArrayToBGMFile();
        }

        /// <summary>
        /// Reads 24 records of 50 select bytes, 16 name bytes and one skipped on/off byte starting
        /// at byte 12. The reply must hold at least 12+24*67 = 1620 bytes. The send side puts one
        /// count byte ahead of the same 24 records.
        /// </summary>
        public void iRead_3606ZonePreset(byte[] data, bool isload) {
            int tempCounIdx = 12;

            /* zone number */
            for (int j = 0; j < 24; j++) {
                Array.Copy(data, tempCounIdx, m_SubZonedata[j], 0, 50);
                tempCounIdx += 50;
                Array.Copy(data, tempCounIdx, SubZoneName[j], 0, 16);
                tempCounIdx += 16;
                tempCounIdx++;      /* On/Off state */
            }
        }

        /// <summary>
        /// Mirrors send_RPM_Data from byte 11: 16 key bytes, 16 bytes per zone row, 96 message
        /// selections and six settings.
        /// </summary>
        public void iRead_recallRPM_Data(byte[] data, bool isload) {
            int tempCounIdx = 11;
            /* keyfunction 16 */
            Array.Copy(data, tempCounIdx, m_RPMCover.keyFunction, 0, 16);
            tempCounIdx += 16;
            CommLibrary.IPProces.printAryByte("Receive Keyfunction ", m_RPMCover.keyFunction);
            /* zone data 16 bytes every zone */
            for (int i = 0; i < m_RPMCover.m_rpmData.Length; i++) {
                Array.Copy(data, tempCounIdx, m_RPMCover.m_rpmData[i], 0, 16);
                tempCounIdx += 16;
            }
            /* messageSelectIndex 96 */
            Array.Copy(data, tempCounIdx, m_RPMCover.messageSelectIndex, 0, FBCQH);
            tempCounIdx += FBCQH;
            m_RPMCover.m_priority = data[tempCounIdx++];
            m_RPMCover.m_chimeSelect = data[tempCounIdx++];
            m_RPMCover.m_talkFunKey = data[tempCounIdx++];
            m_RPMCover.m_chimeVolume = data[tempCounIdx++];
            m_RPMCover.m_micVolume = data[tempCounIdx++];
            m_RPMCover.m_maxZoneSetting = data[tempCounIdx++];
            // A byte can't be negative, so this turns a zero zone count into 1, the same minimum
            // setRFMDefault uses.
            if(m_RPMCover.m_maxZoneSetting <= 0) 
                m_RPMCover.m_maxZoneSetting = 1;
        }

        /// <summary>
        /// Mirrors the body of send_VAS_3606_Data. With cover arrays of 8 audio inputs, 6 audio
        /// outputs, 6 control inputs and outputs, 6 emergency entries and 3 net audio entries,
        /// fields run from byte 11 to the power-on mode at byte 675. Replies under 50 bytes are
        /// skipped.
        /// </summary>
        public void iRead_recallVAS3606(byte[] data, bool isload) {
            if (data.Length < 50) return;

            int tempCounIdx = 11;

            Array.Copy(data, tempCounIdx, m_Vas3606Cover.m_DeviceName, 0, 16);
            tempCounIdx += 16;

            m_Vas3606Cover.SystemWorkingMode = data[tempCounIdx++];
            m_Vas3606Cover.SystemPriority = data[tempCounIdx++];
            for (int i = 0; i < 8; i++) {
                m_Vas3606Cover.AudioInputControlDatas[i].Priority = data[tempCounIdx++];
            }
            for (int i = 0; i < 8; i++) {
                Array.Copy(data, tempCounIdx, m_Vas3606Cover.AudioInputControlDatas[i].Name, 0, 16);
                tempCounIdx += 16;
            }

            for (int i = 0; i < 6; i++) {
                Array.Copy(data, tempCounIdx, m_Vas3606Cover.AudioOutputControlDatas[i].Name, 0, 16);
                tempCounIdx += 16;
            }


            for (int i = 0; i < 6; i++) {
                m_Vas3606Cover.ControlInputDatas[i].Function = data[tempCounIdx++];
            }

            for (int i = 0; i < 6; i++) {
                m_Vas3606Cover.ControlInputDatas[i].ZoneSelect = data[tempCounIdx++];
            }

            for (int i = 0; i < 6; i++) {
                Array.Copy(data, tempCounIdx, m_Vas3606Cover.ControlInputDatas[i].Name, 0, 16);
                tempCounIdx += 16;
            }

            for (int i = 0; i < 6; i++) {
                m_Vas3606Cover.ControlOutputDatas[i].Function = data[tempCounIdx++];
            }

            for (int i = 0; i < 6; i++) {
                Array.Copy(data, tempCounIdx, m_Vas3606Cover.ControlOutputDatas[i].Name, 0, 16);
                tempCounIdx += 16;
            }

            for (int i = 0; i < 6; i++) {
                m_Vas3606Cover.EmergencyDatas[i].Function = data[tempCounIdx++];
            }
            for (int i = 0; i < 6; i++) {
                m_Vas3606Cover.EmergencyDatas[i].ZoneSelect = data[tempCounIdx++];
            }
            for (int i = 0; i < 6; i++) {
                Array.Copy(data, tempCounIdx, m_Vas3606Cover.EmergencyDatas[i].Name, 0, 16);
                tempCounIdx += 16;
            }
            for (int i = 0; i < 12; i++) {
                m_Vas3606Cover.BGMBusSaveEnable[i] = data[tempCounIdx++];
            }

            for (int i = 0; i < 3; i++) {
                m_Vas3606Cover.NetAudioDatas[i].Input1 = data[tempCounIdx++];
                m_Vas3606Cover.NetAudioDatas[i].Input2 = data[tempCounIdx++];
                m_Vas3606Cover.NetAudioDatas[i].Input3 = data[tempCounIdx++];
                m_Vas3606Cover.NetAudioDatas[i].BGM = data[tempCounIdx++];
                // Each net audio entry has 8 reserved bytes after its four source bytes; they are
                // skipped here and left zero when sending.
                tempCounIdx += 8;
                // idle for 8
            }

            for (int i = 0; i < 3; i++) {
                Array.Copy(data, tempCounIdx, m_Vas3606Cover.NetAudioDatas[i].Name, 0, 16);
                tempCounIdx += 16;
            }

            m_Vas3606Cover.SystemPowerOnMode = data[tempCounIdx++];
        }

        /// <summary>
        /// Device reply layout, not the local scene image. Split values rejoin as high*256 + low,
        /// and only bands 0 to 6 are read. Channels 0 to 4 take 59 bytes each from byte 11 (ending
        /// at 306), and channels 5 and 6 take 52 bytes each from byte 331, so the reply must hold
        /// at least 435 bytes.
        /// </summary>
        public void iRead_DspCurrentScene(byte[] data) {
            int tempCounIdx = 11;
            byte filterIndex = 0x00;

            int freIndex2 = 0;
            Debug.WriteLine("read current sence.......................");
            for (int i = 0; i < 5; i++) {   
                m_ChanelEdit[i].invert = data[tempCounIdx++];
                m_ChanelEdit[i].gateExpData.limit_threshold = data[tempCounIdx++];
                m_ChanelEdit[i].gateExpData.limit_attack = data[tempCounIdx++] * 256 + data[tempCounIdx++];
                m_ChanelEdit[i].gateExpData.limit_release = data[tempCounIdx++] * 256 + data[tempCounIdx++];
                m_ChanelEdit[i].gateExpData.limit_ratio = data[tempCounIdx++];
                m_ChanelEdit[i].gateExpData.limit_bypas = data[tempCounIdx++];
                m_ChanelEdit[i].eqAll_bypas = data[tempCounIdx++];
                for (int j = 0; j < 7; j++) {
                    filterIndex = data[tempCounIdx++];
                    // Bands 2 to 6 come in as index+1 and are lowered by 1. Bands 0 and 1 are
                    // lowered by 3 only when they are 4 to 23.
                    if (j >= 2 && j < 7) {
                        filterIndex--;
                    } else {
                        if (filterIndex >= 4 && filterIndex < 24) {
                            filterIndex -= 3;
                        }
                    }
                    m_ChanelEdit[i].m_eqEdit[j].eq_Filterindex = filterIndex;
                    m_ChanelEdit[i].m_eqEdit[j].eq_gainindex = data[tempCounIdx++];
                    m_ChanelEdit[i].m_eqEdit[j].eq_qfactorindex = data[tempCounIdx++];
                    freIndex2 = data[tempCounIdx++] * 256 + data[tempCounIdx++];
                    m_ChanelEdit[i].m_eqEdit[j].eq_freqindex = Lib.Controls.CUlitity.limitFreq(freIndex2);
                    m_ChanelEdit[i].m_eqEdit[j].eq_byPass = data[tempCounIdx++];
                }
                /* dynamic data at last */
                m_ChanelEdit[i].dynLimitData.limit_threshold = data[tempCounIdx++];
                m_ChanelEdit[i].dynLimitData.limit_attack = data[tempCounIdx++] * 256 + data[tempCounIdx++];
                m_ChanelEdit[i].dynLimitData.limit_release = data[tempCounIdx++] * 256 + data[tempCounIdx++];
                m_ChanelEdit[i].dynLimitData.limit_ratio = data[tempCounIdx++];
                m_ChanelEdit[i].dynLimitData.limit_gain = data[tempCounIdx++];
                m_ChanelEdit[i].dynLimitData.limit_bypas = data[tempCounIdx++];
            }
            /* this is for input data --------------------------------          */
            tempCounIdx = 331;
            for (int i = 5; i < 7; i++) {
                m_ChanelEdit[i].invert = data[tempCounIdx++];
                m_ChanelEdit[i].eqAll_bypas = data[tempCounIdx++];
                for (int j = 0; j < 7; j++) {
                    filterIndex = data[tempCounIdx++];
                    if (j >= 2) filterIndex--; else if (filterIndex >= 4 && filterIndex < 24) filterIndex -= 3;
                    m_ChanelEdit[i].m_eqEdit[j].eq_Filterindex = filterIndex;
                    m_ChanelEdit[i].m_eqEdit[j].eq_gainindex = data[tempCounIdx++];
                    m_ChanelEdit[i].m_eqEdit[j].eq_qfactorindex = data[tempCounIdx++];
                    freIndex2 = data[tempCounIdx++] * 256 + data[tempCounIdx++];
                    m_ChanelEdit[i].m_eqEdit[j].eq_freqindex = Lib.Controls.CUlitity.limitFreq(freIndex2);
                    m_ChanelEdit[i].m_eqEdit[j].eq_byPass = data[tempCounIdx++]; 
                }
                /* dynLimit */
                m_ChanelEdit[i].dynLimitData.limit_threshold = data[tempCounIdx++];
                m_ChanelEdit[i].dynLimitData.limit_attack = data[tempCounIdx++] * 256 + data[tempCounIdx++];
                m_ChanelEdit[i].dynLimitData.limit_release = data[tempCounIdx++] * 256 + data[tempCounIdx++];
                m_ChanelEdit[i].dynLimitData.limit_ratio = data[tempCounIdx++];
                m_ChanelEdit[i].dynLimitData.limit_gain = data[tempCounIdx++];
                m_ChanelEdit[i].dynLimitData.limit_bypas = data[tempCounIdx++];
            }
        }

        /// <summary>
        /// Reads a dynamics reply from list position 9: a 2-byte macID, the channel, then
        /// threshold, attack, release, ratio, gain and bypass through position 19, so 20 entries
        /// are required. macID 0x48 moves the channel into the 5 to 6 group, and an out-of-range
        /// channel is ignored.
        /// </summary>
        public void iRead_Compressor(List<byte> data) {
            int tempCounIdx = 9;

            if (data == null || data.Count < 20) return;

            int macID = data[tempCounIdx++] * 256 + data[tempCounIdx++];
            int chindex = data[tempCounIdx++];
            if (macID == 0x48) chindex += 5;
            if (chindex < 0 || chindex >= m_ChanelEdit.Length) return;
            
            byte threshold = m_ChanelEdit[chindex].dynLimitData.limit_threshold = data[tempCounIdx++];
            System.Diagnostics.Debug.WriteLine("sing compressor receive  chindex -------------------   {0}  threshold  {1}",chindex, threshold);
            // Rejoins the values split by sendCMD_Compressor: 2 and 50 give 250.
            m_ChanelEdit[chindex].dynLimitData.limit_attack = data[tempCounIdx++] * 100 + data[tempCounIdx++];
            m_ChanelEdit[chindex].dynLimitData.limit_release = data[tempCounIdx++] * 100 + data[tempCounIdx++];
            m_ChanelEdit[chindex].dynLimitData.limit_ratio = data[tempCounIdx++];
            m_ChanelEdit[chindex].dynLimitData.limit_gain = data[tempCounIdx++];
            m_ChanelEdit[chindex].dynLimitData.limit_bypas = data[tempCounIdx++];
        }

        /// <summary>
        /// macID 0x54 selects the second channel group. Seven bands follow from position 12 at 6
        /// bytes each (filter, frequency high and low, Q, gain, bypass), and the all-band bypass
        /// sits at position 54, hence the 55-entry minimum.
        /// </summary>
        public void iRead_DSPFlatEQ(List<byte> data) {
            int tempCounIdx = 9;

            int macID = data[tempCounIdx++] * 256 + data[tempCounIdx++];
            int startFrom = data[tempCounIdx++];
            if (macID == 0x54) startFrom += 5;
            if (startFrom < 0 || startFrom >= m_ChanelEdit.Length) return;
            if (data.Count < 55) return;

            for (int j = 0; j < 7; j++)
            {
                byte filterType = data[tempCounIdx++];
                // Band index j never reaches 10 here, so bands 2 to 6 subtract 1 and bands 0 and 1
                // take the shifted-by-3 rule.
                if (j >= 2 && j < 10)
                {
                    m_ChanelEdit[startFrom].m_eqEdit[j].eq_Filterindex = (byte)(filterType - 1);
                }
                else
                {
                    if (filterType >= 4 && filterType < 24) m_ChanelEdit[startFrom].m_eqEdit[j].eq_Filterindex = (byte)(filterType - 3);
                    else m_ChanelEdit[startFrom].m_eqEdit[j].eq_Filterindex = filterType;
                }
                Debug.WriteLine("flat eqfilter type index is  {0} -------------------------eqindex {1}", filterType, j);
                int freIndex2 = data[tempCounIdx++] * 100 + data[tempCounIdx++];
                m_ChanelEdit[startFrom].m_eqEdit[j].eq_freqindex = Lib.Controls.CUlitity.limitFreq(freIndex2);
                m_ChanelEdit[startFrom].m_eqEdit[j].eq_qfactorindex = data[tempCounIdx++];
                m_ChanelEdit[startFrom].m_eqEdit[j].eq_gainindex = data[tempCounIdx++];
                m_ChanelEdit[startFrom].m_eqEdit[j].eq_byPass = data[tempCounIdx++];
            }
            m_ChanelEdit[startFrom].eqAll_bypas = data[tempCounIdx++];
        }

        /// <summary>
        /// Updates one band: macID 0x46 selects the second channel group, and the band number is at
        /// position 12. The filter is at 13, frequency at 14 and 15, Q at 16, gain at 17, bypass at
        /// 18 and the all-band bypass at 19, hence 20 entries. Band numbers outside 0 to 9 are
        /// ignored.
        /// </summary>
        public void iRead_DSPEQ(List<byte> data) {
            int tempCounIdx = 9;

            int macID = data[tempCounIdx++] * 256 + data[tempCounIdx++];
            int startFrom = data[tempCounIdx++];
            int indexNum = data[tempCounIdx++];
            if (macID == 0x46) startFrom += 5;
            if (startFrom < 0 || startFrom >= m_ChanelEdit.Length) return;
            if (indexNum < 0 || indexNum >= 10) return;
            if (data.Count < 20) return;

            byte filterTpye = data[tempCounIdx++];
            if (indexNum >= 2 && indexNum < 10)
            {
                m_ChanelEdit[startFrom].m_eqEdit[indexNum].eq_Filterindex = (byte)(filterTpye - 1);
            }
            else if (indexNum >= 0 && indexNum < 2)
            {
                if (filterTpye >= 4 && filterTpye < 24) m_ChanelEdit[startFrom].m_eqEdit[indexNum].eq_Filterindex = (byte)(filterTpye - 3);
                else m_ChanelEdit[startFrom].m_eqEdit[indexNum].eq_Filterindex = filterTpye;
            }

            Debug.WriteLine("eqfilter type index is  {0} -------------------------eqindex {1}", filterTpye, indexNum);

            int freIndex2 = data[tempCounIdx++] * 100 + data[tempCounIdx++];
            m_ChanelEdit[startFrom].m_eqEdit[indexNum].eq_freqindex = Lib.Controls.CUlitity.limitFreq(freIndex2);
            m_ChanelEdit[startFrom].m_eqEdit[indexNum].eq_qfactorindex = data[tempCounIdx++];
            m_ChanelEdit[startFrom].m_eqEdit[indexNum].eq_gainindex = data[tempCounIdx++];
            m_ChanelEdit[startFrom].m_eqEdit[indexNum].eq_byPass = data[tempCounIdx++];
            m_ChanelEdit[startFrom].eqAll_bypas = data[tempCounIdx++];
        }

        public void iRead_EQFlat(List<byte> package) {
            /* on AVS100G don't have this macID */
        }

        public void iRead_FaultMessageEvent(List<byte> data) {
            int j = 11;
        }

        /// <summary>
        /// The channel index is used as sent, with no macID shift. Fields follow the order
        /// sendCMD_InputGateExp writes them, with attack and release rejoined as high*100 + low.
        /// </summary>
        public void iRead_InputExpGate(List<byte> data) {
            int tempCounIdx = 9;

            int macID = data[tempCounIdx++] * 256 + data[tempCounIdx++];
            int chindex = data[tempCounIdx++];
            if (chindex < 0 || chindex >= m_ChanelEdit.Length) return;
            if (data.Count < 20) return;

            m_ChanelEdit[chindex].gateExpData.limit_bypas = data[tempCounIdx++];
            m_ChanelEdit[chindex].gateExpData.limit_threshold = data[tempCounIdx++];
            m_ChanelEdit[chindex].gateExpData.limit_ratio = data[tempCounIdx++];
            m_ChanelEdit[chindex].gateExpData.limit_attack = data[tempCounIdx++] * 100 + data[tempCounIdx++];
            m_ChanelEdit[chindex].gateExpData.limit_release = data[tempCounIdx++] * 100 + data[tempCounIdx++];
        }

        /***************************************
         * public function just below */

        public void iRead_MatrixA8DeviceInfo(List<byte> data) {
            // Copies 16 name bytes from position 11, and the firmware byte sits right after them
            // at 27.
            int tempCounIdx = 11;
            for (int i = 0; i < 16; i++) m_DeviceName[i] = data[tempCounIdx++];
            m_MCUVer = data[27];
        }

        /// <summary>
        /// Stores position 11 of the page-zone reply.
        /// </summary>
        public void iRead_PageZone(List<byte> data) {
            m_pageZone = data[11];
        }

        public byte m_pageZone = 0x00;    /* mch paage indicator and update flag */

        /// <summary>
        /// Target of the VAS-100 adapter; the constructor sets it to app 0x6, device 0x1000, and
        /// setCurrentDevId updates its device ID.
        /// </summary>
        public CommLibrary.DeviceProvision activeDevProvision = new DeviceProvision();
        public int m_appidRefresh = 0;
        public int m_devidRefresh = 0;
        /// <summary>
        /// Current device, whose ID devIDDiffNum compares with 0x1000 when computing
        /// acknowledgement counts.
        /// </summary>
        public CommLibrary.DeviceProvision devProvision = new CommLibrary.DeviceProvision();
        /// <summary>
        /// Device addressed by the password and system-initialize commands.
        /// </summary>
        public CommLibrary.DeviceProvision mainDevProvision = new CommLibrary.DeviceProvision();
        public List<CommLibrary.DeviceProvision> systemProvisions = new List<CommLibrary.DeviceProvision>();
        /// <summary>
        /// Cleared by every gated send and set again by each 90 ms scanIDtimer tick. Gated calls
        /// made while it is false are dropped.
        /// </summary>
        public Boolean isReady = true;

        public bool isBeginReadInitalDevList = true;
        public bool isOffLineDevOpen = true;
        /// <summary>
        /// Filled by addTo_systemDevList, which skips duplicates and the reserved IDs 0xFFFF and
        /// 0xFFFE.
        /// </summary>
        public List<CID> m_DevBiaozhunList = new List<CID>();
        public bool isManualLock = false;
        /// <summary>
        /// Tracks which cut parts of the RPM zone transfer still need sending; its event drives
        /// M_rpmLoaderWahter_onUDPWahterEventChange.
        /// </summary>
        public CUDPWatcher m_rpmLoaderWahter = new CUDPWatcher(6, 3);

        /// <summary>
        /// Builds a 681-byte package: 11-byte header with command 0x5A at byte 10, body 11 to 675
        /// in the layout iRead_recallVAS3606 reads, byte 676 zero, device ID 677 and 678, and two
        /// fixed closing bytes. It is sent through SendCutData, which splits 681 bytes into parts
        /// of 470 and 211.
        /// </summary>
        public void send_VAS_3606_Data(int AppID, int deviceID, int index) {
            if (index < 0) return;

            byte[] m_vas3606 = new byte[681];
            int mIndex = 0;
            m_vas3606[0] = 0x01;
            m_vas3606[1] = 0x20;
            m_vas3606[2] = 0x03;

            m_vas3606[3] = 0x02;
            m_vas3606[4] = 0xA9; //send command

            m_vas3606[5] = (byte)((AppID >> 8) & 0x00FF); ;						//appID high
            m_vas3606[6] = (byte)(AppID & 0x00FF);							//appID low

            m_vas3606[7] = (byte)(0x00FF);						
            m_vas3606[8] = (byte)(0x00FE);
            m_vas3606[9] = (byte)0x00;
            m_vas3606[10] = 0x5A;										//0x5A,90
            mIndex += 11;

            Array.Copy(m_Vas3606Cover.m_DeviceName, 0, m_vas3606, mIndex, 16);
            mIndex += 16;

            m_vas3606[mIndex++] = m_Vas3606Cover.SystemWorkingMode;
            m_vas3606[mIndex++] = m_Vas3606Cover.SystemPriority;

            foreach (var dataItem in m_Vas3606Cover.AudioInputControlDatas) {
                m_vas3606[mIndex++] = dataItem.Priority;
            }

            foreach (var daItem in m_Vas3606Cover.AudioInputControlDatas) {
                Array.Copy(daItem.Name, 0, m_vas3606, mIndex, 16);
                mIndex += 16;
            }

            foreach (var daItem in m_Vas3606Cover.AudioOutputControlDatas) {
                Array.Copy(daItem.Name, 0, m_vas3606, mIndex, 16);
                mIndex += 16;
            }

            foreach (var datItem in m_Vas3606Cover.ControlInputDatas) {
                m_vas3606[mIndex++] = datItem.Function;
            }

            foreach (var datItem in m_Vas3606Cover.ControlInputDatas) {
                m_vas3606[mIndex++] = datItem.ZoneSelect;
            }

            foreach (var datItem in m_Vas3606Cover.ControlInputDatas) {
                Array.Copy(datItem.Name, 0, m_vas3606, mIndex, 16);
                mIndex += 16;
            }

            foreach (var datItem in m_Vas3606Cover.ControlOutputDatas) {
                m_vas3606[mIndex++] = datItem.Function;
            }

            foreach (var datItem in m_Vas3606Cover.ControlOutputDatas) {
                Array.Copy(datItem.Name, 0, m_vas3606, mIndex, 16);
                mIndex += 16;
            }

            foreach (var datItem in m_Vas3606Cover.EmergencyDatas) {
                m_vas3606[mIndex++] = datItem.Function;
            }

            foreach (var datItem in m_Vas3606Cover.EmergencyDatas) {
                m_vas3606[mIndex++] = datItem.ZoneSelect;
            }

            foreach (var datItem in m_Vas3606Cover.EmergencyDatas) {
                Array.Copy(datItem.Name, 0, m_vas3606, mIndex, 16);
                mIndex += 16;
            }

            for (int i = 0; i < 12; i++) {
                m_vas3606[mIndex++] = m_Vas3606Cover.BGMBusSaveEnable[i];
            }

            foreach (var datItem in m_Vas3606Cover.NetAudioDatas) {
                m_vas3606[mIndex++] = datItem.Input1;
                m_vas3606[mIndex++] = datItem.Input2;
                m_vas3606[mIndex++] = datItem.Input3;
                m_vas3606[mIndex++] = datItem.BGM;
                // Leaves the 8 reserved bytes of each net audio entry at zero.
                mIndex += 8;                            // idle for 8
            }

            foreach (var datItem in m_Vas3606Cover.NetAudioDatas) {
                Array.Copy(datItem.Name, 0, m_vas3606, mIndex, 16);
                mIndex += 16;
            }

            m_vas3606[mIndex++] = m_Vas3606Cover.SystemPowerOnMode;

            CMDSender.CutInfo cutInfo = new CMDSender.CutInfo {
                _Cilent = client,
                _DeviceProvision = new DeviceProvision {pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID},
                TotalLength = 681,
                PackageCount = CDefine.gPKCount(681),
                CMD = 0x5A
            };

            m_vas3606[676] = 0x00;
            m_vas3606[677] = (byte)((deviceID >> 8) & 0x00FF);
            m_vas3606[678] = (byte)(deviceID & 0x00FF);
            m_vas3606[679] = 0x55;
            m_vas3606[680] = 0x40;
            Debug.WriteLine("NetAudio " + mIndex);
            // Index past the part count returns before building or sending anything.
            if (index >= cutInfo.PackageCount) return;
            if (index == 0)
                SendCutData(m_vas3606, index, cutInfo);
            else
                SendCutData(null, index, cutInfo);
        }

        /// <summary>
        /// Same 448-byte slicing and 150 ms pacing as CutRPM_Data, using the VAS3606 load command;
        /// 681 bytes give slices of 448 and 233 with 681/450 = 1 as the last argument.
        /// </summary>
        private void CutVas3606Data(byte[] data, int AppID, int deviceID) {
            List<byte> partData = new List<byte>();
            int tempCounIdx = 0;
            int packNum = 0;

            var tpVaildSize = data.Length / 450;

            while (tempCounIdx < data.Length) {
                partData.Add(data[tempCounIdx++]);
                if ((tempCounIdx == (448 + 448 * packNum)) || tempCounIdx == data.Length) {
                    CMDSender.sendCMD_LoadtoVAS3606(partData.ToArray(),
                        client,
                        new DeviceProvision { pAppID = (ushort)AppID, pDeviceID = (ushort)deviceID },
                        packNum++,
                        tpVaildSize);
                    partData.Clear();
                    System.Threading.Thread.Sleep(150);
                }
            }
        }
    }
}
