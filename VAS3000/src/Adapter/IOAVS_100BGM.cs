using System;
using System.Collections.Generic;
using CommLibrary;
using VAS3000.Protocol.SYSTEM;

namespace VAS3000.Adapter
{
    /// <summary>
    /// One recorded file of an AVS-100 BGM as its REC file list shows it.
    /// </summary>
    [Serializable]
    public class RECFile
    {
        public int index;
        public string FileName;
        public string Date;
    }

    /// <summary>
    /// Settings of the AVS-100 BGM player/recorder (CAVS100Data.send_AVS_100_BGMData /
    /// iRead_recall100BGM) and the pages of its BGM and REC file lists.
    /// </summary>
    [Serializable]
    public class IOAVS_100BGM : IOCommon
    {
        public static string fileFilter = "AVS-100 BGM File(*.BGM)|*.BGM";
        public static string fileExeName = "BGM";

        public ControlData[] ControlInputDatas = newPorts<ControlData>(6);
        public ControlData[] ControlOutputDatas = newPorts<ControlData>(6);
        public byte RecMode;
        public byte SystemPriority;
        public byte[] RecFileName = new byte[16];
        public byte RecStart;
        public byte RecStop;

        /// <summary>
        /// 1 while a recorded file plays.
        /// </summary>
        public byte isRECplay;
        public int AllBGMCount;
        public int BGMFilePageIndex = 1;
        public int AllRECCount;
        public int RECFilePageIndex = 1;

        /// <summary>
        /// The current page of the REC file list as iRead_recall100RFL reads it (year from 2000).
        /// </summary>
        public byte[] RECFilesIndex = new byte[0];
        public byte[][] RECFilesName = new byte[0][];
        public byte[] RECFilesYear = new byte[0];
        public byte[] RECFilesMonth = new byte[0];
        public byte[] RECFilesDay = new byte[0];
        public List<RECFile> files = new List<RECFile>();

        /// <summary>
        /// Turns the RECFiles* arrays of the current page into files.
        /// </summary>
        public void resolvefile()
        {
            files.Clear();
            for (int i = 0; i < RECFilesIndex.Length; i++)
            {
                files.Add(new RECFile()
                {
                    index = RECFilesIndex[i],
                    FileName = UtilCover.bytesToString(RECFilesName[i], RECFilesName[i].Length).Trim(),
                    Date = string.Format("{0}/{1:D2}/{2:D2}", 2000 + RECFilesYear[i], RECFilesMonth[i], RECFilesDay[i])
                });
            }
        }

        public string nameOfDevice()
        {
            return nameofDevice();
        }

        public void copy(IOAVS_100BGM src)
        {
            copyFields(src);
        }
    }
}
