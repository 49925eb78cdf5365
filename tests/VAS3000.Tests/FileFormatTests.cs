using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CommLibrary;
using CSFileIO;
using VAS3000.Adapter;
using VersionLib;
using Xunit;

namespace VAS3000.Tests
{
    public class FileFormatTests
    {
        [System.Serializable]
        private class OtherInfo : VersionInformation
        {
        }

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
        public void ASavedCoverReadsBackTheWayThePagesReadIt()
        {
            string file = Path.GetTempFileName();
            try
            {
                var cover = new IOVAS3606();
                cover.setDevName("Main Hall");
                cover.setDevName_EX("Wing");
                cover.SystemPriority = 3;
                cover.AudioInputControlDatas[7].Name = UtilCover.stringToBytes("Mic 8", 16);
                cover.AudioInputControlDatas[7].Priority = 2;
                cover.EmergencyDatas[5].ZoneSelect = 9;
                cover.NetAudioDatas[2].Input3 = 1;
                cover.surveilanceData[37] = 1;
                FileIOUtility.WriteToBinaryFile(file, cover, false);
                // VASConfigPage: BinaryFormatter with the settings-file binder, then copy into the shown cover.
                var back = new IOVAS3606();
                using (var stream = File.OpenRead(file))
                    back.copy((IOVAS3606)new BinaryFormatter { Binder = new ConfigFileBinder() }.Deserialize(stream));
                Assert.Equal("Main Hall|Wing|3|Mic 8|2|9|1|1", string.Join("|", back.nameofDevice(), UtilCover.bytesToString(back.m_DeviceName_EX, 16), back.SystemPriority,
                    back.AudioInputControlDatas[7].getStrName(), back.AudioInputControlDatas[7].Priority, back.EmergencyDatas[5].ZoneSelect, back.NetAudioDatas[2].Input3, back.surveilanceData[37]));
                Assert.Equal("Main Hall", FileIOUtility.ReadFromBinaryFile<IOVAS3606>(file).nameofDevice());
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
                // A serializable type that is not the program's is refused, even where the cast would pass.
                Assert.True(Serializer.SaveToBinary(new OtherInfo { ByteArrayData = new byte[] { 1 } }, file));
                Assert.Null(Serializer.ReadFromBinary(file));
                Assert.False(Serializer.SaveToBinary(new VersionInformation(), Path.Combine(file, "x.DANTE")));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
