// The maker's CSFileIO library is not in the repository; written from its callers: the pages
// save their [Serializable] covers with it and read them back with BinaryFormatter.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CSFileIO
{
    public static class FileIOUtility
    {
        public static void WriteToBinaryFile<T>(string filePath, T objectToWrite, bool append = false)
        {
            using (Stream stream = File.Open(filePath, append ? FileMode.Append : FileMode.Create))
            {
                new BinaryFormatter().Serialize(stream, objectToWrite);
            }
        }

        /// <summary>Answers default(T) (null) when the file cannot be read as a T.</summary>
        public static T ReadFromBinaryFile<T>(string filePath)
        {
            try
            {
                using (Stream stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                    return (T)new BinaryFormatter().Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
