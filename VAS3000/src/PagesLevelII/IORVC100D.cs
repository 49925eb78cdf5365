/*
 * Holds the settings of an RVC panel device (device name, per-channel control flags, 20-byte
 * channel names, routing flags, page flags and passwords) and turns the name, flags and names into
 * a flat byte package and back. RESET sizes the channel arrays from an app id through CDefine and
 * has to run before InitData, copy, loadPacakge or getPacakgeOfData, because those loop over
 * left+right channels. The package layout is LEN_DEVN name bytes, then one flag byte per channel,
 * then 20 name bytes per channel. loadPacakge reads that same layout back and can skip a 13-byte
 * prefix when recalling.
 */
using System;
using System.Text;
using CommLibrary;
using VAS3000;
using VAS3000.Adapter;
using VAS3000.Language;

namespace VAS3000.PagesLevelII
{
    [Serializable]
    public class IORVC100D:IOCommon
    {
        public byte[][] m_ChanControlName;
        public const int MAX_CH = 7;
        public byte[] m_RoutingEnableFlag; //Routing enable Flag
        public byte[] m_ChanControlFlag;     //record Zone Open status
        public byte[] pageFlag;              //记录面板页面访问权限
        public byte[] password;       //记录页面密码
        public byte[] Firstpassword;       //记录初始化页面密码
        public byte IsChangelanguage;
        public byte lockflag=0;       //记录设备锁定
        public byte language=1;
        /// <summary>
        /// Channel counts from CDefine for the app id given to RESET; both stay 0 until then, so
        /// every left+right loop does nothing.
        /// </summary>
        public int left;
        public int right;
        /// <summary>
        /// Keeps the app id last passed to RESET; 0 means RESET has not run.
        /// </summary>
        public int ConnectDevice=0;
        public IORVC100D()
        {
            AppID = 41;
            // Thirteen slots (6+6+1) are allocated here, but left and right are still 0, so
            // SetDefault below leaves the channel flags untouched.
            m_ChanControlName = new byte[13][];          //6+6+1
            m_ChanControlFlag = new byte[13];
            password = new byte[4];
            Firstpassword = new byte[4];
            pageFlag = new byte[3];
            pageFlag[0] = 0x01;
            for (int i = 0; i < 13; i++)
            {
                m_ChanControlName[i] = new byte[20];                      //20 bytes for each channel
            }
            IsChangelanguage = 0xFF;
            m_RoutingEnableFlag = new byte[MAX_CH];

            // With len_sence at 0, getPacakgeOfData would allocate an empty buffer; RESET sets the
            // real length, which must cover LEN_DEVN + 21 × (left+right) bytes.
            len_sence = 0;
            sFileFilter = "RVC300 File(*.RVC2)|*.RVC2";
            sFileName = "RVC2";

            SetDefault();
        }
        public void RESET(int appid)
        {
            left = CDefine.GetRVCNumber(appid);
            right = CDefine.GetRVCNumber2(appid);
            // Replaces the arrays, discarding any earlier names and flags; for example left 6 and
            // right 6 give 12 channels, each with 20 zero bytes.
            m_ChanControlName = new byte[left+right][];          
            m_ChanControlFlag = new byte[left + right];
            for (int i = 0; i < left+right; i++)
            {
                m_ChanControlName[i] = new byte[20];                      //20 bytes for each channel
            }
            len_sence = CDefine.GetRVCLen(appid);
            ConnectDevice = appid;

        }
        /// <summary>
        /// Pads on the right with spaces, so "Zone1" with maxlenth 20 gains 15 spaces; a string
        /// already at or past maxlenth is returned unchanged.
        /// </summary>
        public static string AddStringLenth(string sourceStr, int maxlenth)
        {
            string str = sourceStr;
            for (int i = 0; i < (maxlenth - sourceStr.Length); i++)
            {
                str += " ";
            }
            return str;
        }
        public void SetDefault()
        {
            setDevName(LocalizationXamlManager.GetString("RVC100DName"));
            IsChangelanguage = 0xFF;
            language = 1;
            lockflag = 0;
            for (int i = 0; i < (left + right); i++)
            {
                m_ChanControlFlag[i] = 0x00;
            }
            pageFlag[0] = 0x01;
            pageFlag[1] = 0x01;
            pageFlag[2] = 0x01;
            for (int i = 0; i < MAX_CH; i++)
                m_RoutingEnableFlag[i] = 0x00;
        }
        public void InitData()
        {

            setDevName(LocalizationXamlManager.GetString("RVC100DName"));
            IsChangelanguage = 0xFF;
            language = 1;
            lockflag = 0;
            for (int i = 0; i < left; i++)
            {
                m_ChanControlFlag[i] = 0x00;
            }
            for (int i = left; i < left + right; i++)
            {
                m_ChanControlFlag[i] = 0x00;
            }
            pageFlag[0] = 0x01;
            pageFlag[1] = 0x01;
            pageFlag[2] = 0x01;


            for (int i = 0; i < left; i++)
            {
                // ASCII gives one byte per character, so the padded string yields at least 20
                // bytes and only the first 20 are kept.
                byte[] byteZoneCtrlName = Encoding.ASCII.GetBytes(AddStringLenth(CDefine.RVC100S[i], 20));
                for (int j = 0; j < 20; j++)
                {
                    m_ChanControlName[i][j] = byteZoneCtrlName[j];
                }
            }
            for (int i = left; i < left + right; i++)
            {
                byte[] byteZoneCtrlName = Encoding.ASCII.GetBytes(AddStringLenth(CDefine.RVC100Z[i - MAX_CH], 20));
                for (int j = 0; j < 20; j++)
                {
                    m_ChanControlName[i][j] = byteZoneCtrlName[j];
                }
            }
            for (int i = 0; i < MAX_CH; i++)
                m_RoutingEnableFlag[i] = 0x00;
            // The channel names are filled by this point, and the device name ends up empty.
            setDevName("");
        }
        public string nameofDevice()
        {
            // Only the first 16 bytes of the name buffer are decoded, and surrounding spaces are
            // trimmed.
            return UtilCover.BytesToString(m_DeviceName, 16, false).Trim();
        }
        /// <summary>
        /// Both objects need the same left+right, because channel names and flags are copied over
        /// this object's own channel count.
        /// </summary>
        public void copy(IORVC100D mIORV, byte ischangelanguage=0xFF)
        {
            if (mIORV != null)
            {
                this.DevID = mIORV.DevID;
                this.m_McuVer = mIORV.m_McuVer;
                this.sFileFilter = mIORV.sFileFilter;
                this.sFileName = mIORV.sFileName;
	            this.language = mIORV.language;
	            this.lockflag = mIORV.lockflag;
                this.password = mIORV.password;
                this.pageFlag = mIORV.pageFlag;
                Array.Copy(mIORV.password, this.password, 4);
                this.IsChangelanguage = ischangelanguage;
                Array.Copy(mIORV.m_DeviceName, this.m_DeviceName, LEN_DEVN);
                for (int i = 0; i < left+right; i++)
                    Array.Copy(mIORV.m_ChanControlName[i], this.m_ChanControlName[i], 20);
                Array.Copy(mIORV.m_RoutingEnableFlag, this.m_RoutingEnableFlag, MAX_CH);
                Array.Copy(mIORV.m_ChanControlFlag, this.m_ChanControlFlag, (left + right));
            }
        }
        public static string FileFilter = "RVC100D File(*.RVCD)|*.RVCD";
        public static string FileExeName = "RVCD";
        public override void loadPacakge(byte[] m_data,bool isRecall=false)
        {
            // nc is the read cursor and advances one byte per field, so the field order must match
            // getPacakgeOfData.
            int i = 0;
            int nc=0;
            if (isRecall)
                nc = 13;//跳过13个字节
	        for (i=0; i<LEN_DEVN; i++)
	        {
                m_DeviceName[i] = m_data[nc++];
            }
	        for(i=0; i< left+right; i++)
	        {
                m_ChanControlFlag[i] = m_data[nc++];
	        }
	        for(i=0; i < left+right; i++)
	        {
		        for(int j=0; j<20; j++)
			        m_ChanControlName[i][j] = m_data[nc++];
	        }
        }

        public override byte[] getPacakgeOfData()
        {
            int i;
            int nc = 0;
            // The buffer size comes from len_sence, not from left+right; bytes past the written
            // fields stay zero.
            byte[] ba = new byte[len_sence];
	        for (i=0; i<LEN_DEVN; i++)
	        {
                ba[nc++] = m_DeviceName[i];
            }
	        for(i=0; i<(left+right); i++)
	        {
                ba[nc++] = m_ChanControlFlag[i];
	        }
	        for(i=0; i<(left+right); i++)
	        {
		        for(int j=0; j<20; j++)
			        ba[nc++] = m_ChanControlName[i][j];
	        }
            // Packaging sets the language-change marker back to its default 0xFF, the same value
            // the constructor and SetDefault use.
            IsChangelanguage = 0xFF;
            return ba;

        }
    }
}
