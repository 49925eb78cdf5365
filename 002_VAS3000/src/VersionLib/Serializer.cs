// The maker's VersionLib library is not in the repository; written from its caller, AudioPage,
// which keeps the Dante routing in .DANTE files.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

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
                using (Stream stream = File.Open(filename, FileMode.Create))
                {
                    new BinaryFormatter().Serialize(stream, vi);
                }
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
            try
            {
                using (Stream stream = File.Open(filename, FileMode.Open, FileAccess.Read))
                {
                    return (VersionInformation)new BinaryFormatter().Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
