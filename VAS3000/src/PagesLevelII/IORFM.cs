/*
 * Holds a remote microphone's settings: a header with zone count, 16-byte name, chime, talk key,
 * volumes and priority, then one record per zone. Each zone record is a 50-byte data row, a
 * 16-byte name, a key function and a message index. There are 96 zones. loadPacakge and
 * getPacakgeOfData read and write the same layout, and getPackNum measures it. copyFrom copies
 * another instance into this one's own arrays. The set, clear and reset helpers change rows or
 * names in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLibrary;
using VAS3000;
using VAS3000.Adapter;
using System.Diagnostics;
using VAS3000.Language;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// Serializable lets a whole instance be saved to and loaded from a .RPM2 file.
    /// </summary>
    [Serializable]
    public class IORFM:IOCommon
    {
        /// <summary>
        /// This is the number of zone records read or written. loadPacakge limits it to 96, the
        /// number of rows.
        /// </summary>
        public byte m_maxZoneSetting;
        public byte m_chimeSelect;
        public byte m_talkFunKey;
        public byte m_chimeVolume;
        public byte m_micVolume;
        public byte m_priority;             //Priority
        

        public byte[] keyFunction;
        public byte[] messageSelectIndex;
        /// <summary>
        /// There are 96 rows of 50 bytes. setRPMData_withZonindex replaces a row with a new array,
        /// while the clear methods zero it in place.
        /// </summary>
        public byte[][] m_rpmData;
        public byte[][] m_zoneName;


        public static string fileFilter = "RPM200 File(*.RPM2)|*.RPM2";
        public static string fileExeName = "RPM2";

        /// <summary>
        /// A new instance packs one zone record. Every zone name is set to "Zone" in 16 bytes.
        /// </summary>
        public IORFM()
        {
            m_talkFunKey = 0x00;
            AppID = CommandID.CMD_CODE_APP_64_R2_RFM;
            m_rpmData = new byte[96][];
            for (int i = 0; i < 96; i++)
            {
                m_rpmData[i] = new byte[50];
                Array.Clear(m_rpmData[i], 0, 50);
            }
            m_maxZoneSetting = 0x01;
            keyFunction = new byte[96];
            messageSelectIndex = new byte[96];

            m_zoneName = new byte[96][];
            for (int i = 0; i < 96; i++)
            {
                m_zoneName[i] = new byte[16];
                setRMPZoneName(i, "Zone");
            }
            m_chimeSelect = 0x00;
            m_priority = 0x00;
            m_micVolume = 0x00;
            m_chimeVolume = 0x00;
            m_talkFunKey = 0x00;
            Debug.WriteLine("IORPM 200 i s created now...");
        }
        /// <summary>
        /// The full package is built only to take its length. Thirty is added before the value goes
        /// to CDefine.gPKCount. With one zone the package is 22 + 68 = 90 bytes, so gPKCount gets
        /// 120.
        /// </summary>
        public int getPackNum()
        {
            return CDefine.gPKCount( getPacakgeOfData().Length + 30);
        }
        
        public void setKeyFunction(int keyIndex, byte selectionIndex)
        {
            keyFunction[keyIndex] = selectionIndex;
        }
        /// <summary>
        /// A null source changes nothing. The fixed lengths of 16, 96 and 50 require the source's
        /// arrays to be at least that long. Data is copied into this instance's existing arrays, so
        /// the two instances share no array.
        /// </summary>
        public void copyFrom(IORFM srcRFM)
        {
            if (srcRFM != null)
            {
                AppID = srcRFM.AppID;

                DevID = srcRFM.DevID;

                m_priority = srcRFM.m_priority;

                m_chimeSelect = srcRFM.m_chimeSelect;

                m_micVolume = srcRFM.m_micVolume;

                m_chimeVolume = srcRFM.m_chimeVolume;

                m_talkFunKey = srcRFM.m_talkFunKey;

                m_McuVer = srcRFM.m_McuVer;

                m_maxZoneSetting = srcRFM.m_maxZoneSetting;

                Array.Clear(m_DeviceName, 0, 16);

                Array.Copy(srcRFM.m_DeviceName, m_DeviceName, 16);

                Array.Copy(srcRFM.keyFunction, this.keyFunction, 96);

                Array.Copy(srcRFM.messageSelectIndex, this.messageSelectIndex, 96);

                for (int i = 0; i < 96; i++)
                {
                    Array.Clear(m_rpmData[i], 0, 50);

                    Array.Copy(srcRFM.m_rpmData[i], this.m_rpmData[i], 50);

                    Array.Clear(m_zoneName[i], 0, 16);

                    Array.Copy(srcRFM.m_zoneName[i], this.m_zoneName[i], 16);
                }
            }
                
        }
		
        public void clearRPMData_withZonindex(int index)
        {
            Array.Clear(m_rpmData[index], 0, 50);
        }
        public void resetAllZoneData()
        {
            for (int i = 0; i < 96; i++)
            {
                clearRPMData_withZonindex(i);
            }
        }
        public void setRPMData_withZonindex(int index)
        {
            // A row filled with 0xff replaces the old array. Any reference kept to the old row
            // does not see the change.
            m_rpmData[index] = Enumerable.Repeat((byte)0xff, 50).ToArray();
        }
        public void setAllZoneDatas()
        {
            for (int i = 0; i < 96; i++)
            {
                setRPMData_withZonindex(i);
            }
        }
		
        public string nameOfZone(int chindex)
        {
            return UtilCover.bytesToString(m_zoneName[chindex], 16);
        }
        /// <summary>
        /// Each source row is copied at its own length, so rows longer than 16 bytes or fewer than
        /// 96 rows throw. A null source is ignored.
        /// </summary>
        public void copyAllZoneName(byte[][] mdata)
        {
            if (mdata == null)
                return;
            for (int i = 0; i < 96; i++)
            {
                Array.Copy(mdata[i], m_zoneName[i], mdata[i].Length);
            }
        }
        public void setRMPZoneName(int index,string strname)
        {
            byte[] daname = UtilCover.stringToBytes(strname, 16);
            // Clearing first means a shorter name leaves zero bytes after it, not the tail of the
            // previous name.
            Array.Clear(m_zoneName[index], 0, 16);
            Array.Copy(daname, m_zoneName[index], daname.Length);
        }
        public void resetAllZoneName()
        {
            // Names become all zero bytes here, not "Zone" as in the constructor.
            if (m_zoneName == null) return;
            for (int i = 0; i < 96; i++)
            {
                Array.Clear(m_zoneName[i], 0, 16);
            }
        }

        //整理所有数据包
        public byte[] getPacakgeIIOfData()
        {
            int dindex = 0;
            byte[] ba = new byte[3840];
            // Zone j's 50 bytes start at j * 50 (zone 2 at 100), covering 2500 bytes. The rest of
            // the 3840-byte buffer stays zero. Each row is also printed through IPProces.
            for (int j = 0; j < 50; j++)
            {
                for (int k = 0; k < 50; k++)
                {
                    ba[dindex++] = m_rpmData[j][k];
                }
                IPProces.printAryByte("Set RPM zone" + j, m_rpmData[j]);
            }
            return ba;
        }

        /// <summary>
        /// Reads the layout that getPacakgeOfData writes. A recall reply has 11 extra leading bytes
        /// that are skipped. The header takes 22 bytes, and zone k's 68-byte record starts at 22 +
        /// 68k, so zone 2 starts at 158, or 169 on recall. Zones at or beyond the count keep their
        /// old values, and a short m_data throws IndexOutOfRangeException.
        /// </summary>
        public override void loadPacakge(byte[] m_data, bool isRecall)
        {
            int i = 0;
            int nc = 0;
            if (isRecall) nc += 11;
            // A received count of 120 becomes 96, so the loop below never runs past the zone
            // arrays.
            m_maxZoneSetting = (byte)Math.Min(m_data[nc++], m_rpmData.Length);

            for (i = 0; i < 16; i++)
            {
                m_DeviceName[i] = m_data[nc++];
            }

            m_chimeSelect = m_data[nc++];

            m_talkFunKey = m_data[nc++];

            m_chimeVolume = m_data[nc++];

            m_micVolume = m_data[nc++];

            m_priority = m_data[nc++];

            int j = 0;
            i = 0;
            for (byte k = 0; k < m_maxZoneSetting; k++)
            {
                for (j = 0; j < 50; j++)
                {
                    m_rpmData[k][j] = m_data[nc++];
                }
                for (j = 0; j < 16; j++)
                {
                    m_zoneName[k][j] = m_data[nc++];
                }
                // Key function values 0 to 16 are kept, and 17 or 255 is stored as 0. The message
                // index byte is taken as it arrives.
                byte tempByte = m_data[nc++];
                //ensure the data is valid
                keyFunction[k] = (byte)((tempByte <= 16) ? tempByte : 0);
                messageSelectIndex[k] = m_data[nc++];
            }

            Debug.WriteLine("receive all RFM/RPM data {0} finished ", nc);

        }


        /// <summary>
        /// The package is 22 header bytes plus 68 bytes per zone up to m_maxZoneSetting. With 3
        /// zones that gives 226 bytes, and no recall prefix is added.
        /// </summary>
        public override byte[] getPacakgeOfData()
        {
            List<byte> blist = new List<byte>();
            //zone记录ok
            int i = 0;
            blist.Add(m_maxZoneSetting);
            for (i = 0; i < 16; i++)
            {
                blist.Add(m_DeviceName[i]);
            }

            blist.Add(m_chimeSelect);
            blist.Add(m_talkFunKey);
            blist.Add(m_chimeVolume);
            blist.Add(m_micVolume);
            blist.Add(m_priority);

            int j;
            i = 0;
            for (byte k = 0; k < m_maxZoneSetting; k++)
            {
                for (j = 0; j < 50; j++)
                {
                    blist.Add(m_rpmData[k][j]);
                }
                for (j = 0; j < 16; j++)
                {
                    blist.Add(m_zoneName[k][j]);
                }
                blist.Add(keyFunction[k]);
                blist.Add(messageSelectIndex[k]);
            }
            return blist.ToArray();
        }

        /// <summary>
        /// Only the zone data rows, key functions and message indexes of all 96 zones are reset.
        /// The names, header fields and m_maxZoneSetting keep their values.
        /// </summary>
        public void setAllDataToDefault()
        {
          for (int i = 0; i < 96; i++)
			    {
				    m_rpmData[i] = new byte[50];
				    Array.Clear(m_rpmData[i],0,50);
				    keyFunction[i] = 0;
				    messageSelectIndex[i] = 0;
			    }
        }

    }
}
