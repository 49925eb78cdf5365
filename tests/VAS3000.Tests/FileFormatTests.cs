using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CSFileIO;
using VAS3000.MyPages;
using VersionLib;
using Xunit;

namespace VAS3000.Tests
{
    public class FileFormatTests
    {
        [Fact]
        public void DanteFileRoundTrip()
        {
            string file = Path.GetTempFileName();
            try
            {
                var data = new byte[45 * 45];
                data[0] = 1; data[2024] = 7;
                Assert.True(Serializer.SaveToBinary(new VersionInformation { ByteArrayData = data }, file));
                Assert.Equal(data, Serializer.ReadFromBinary(file).ByteArrayData);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ASavedRecordReadsBackTheWayThePagesReadIt()
        {
            // The covers are not in the build yet: a first-commit [Serializable] record stands in.
            string file = Path.GetTempFileName();
            try
            {
                var log = new LogData();
                log.setBytetoLogData(new byte[] { 0x00, 0x2A, 0, 39, 23, 12, 31, 8, 30, 0, 2, 0, 0, 0, 0, 0 }, "1");
                FileIOUtility.WriteToBinaryFile(file, log, false);
                LogData back;
                using (var stream = File.OpenRead(file))
                    back = (LogData)new BinaryFormatter().Deserialize(stream);
                Assert.Equal(new[] { log.DeviceID, log.DeviceName, log.Date, log.Time, log.Kind, log.Note, log.kind.ToString() },
                    new[] { back.DeviceID, back.DeviceName, back.Date, back.Time, back.Kind, back.Note, back.kind.ToString() });
                Assert.Equal(log.Kind, FileIOUtility.ReadFromBinaryFile<LogData>(file).Kind);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AFileOfAnotherKindReadsAsNull()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "[VAS3000]\nLang=0\n");
                Assert.Null(Serializer.ReadFromBinary(file));
                Assert.Null(FileIOUtility.ReadFromBinaryFile<VersionInformation>(file));
                Assert.False(Serializer.SaveToBinary(new VersionInformation(), Path.Combine(file, "x.DANTE")));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
