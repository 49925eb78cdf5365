// The maker's VersionLib library is not in the repository; written from its caller, AudioPage,
// which keeps the Dante routing in .DANTE files (BinaryFormatter, as CSFileIO.FileIOUtility).
using System;
using CSFileIO;

namespace VersionLib
{
    [Serializable]
    public class VersionInformation
    {
        public byte[] ByteArrayData;
    }

    public static class Serializer
    {
        /// <summary>Answers whether the file was written.</summary>
        public static bool SaveToBinary(VersionInformation vi, string filename)
        {
            try
            {
                FileIOUtility.WriteToBinaryFile(filename, vi);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Answers null when the file is not a saved VersionInformation.</summary>
        public static VersionInformation ReadFromBinary(string filename)
        {
            return FileIOUtility.ReadFromBinaryFile<VersionInformation>(filename);
        }
    }
}
