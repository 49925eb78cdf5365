using System.IO;
using CSFileIO;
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
