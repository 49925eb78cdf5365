// The maker's SerializeLib library is not in the repository; written from its caller,
// myClass/ErrorMessage.cs.
namespace SerializeLib
{
    public static class CDataChanger
    {
        /// <summary>The 16-bit value at index, high byte first like the rest of the device data.</summary>
        public static int BytesToInt16(byte[] data, int index)
        {
            return (short)((data[index] << 8) | data[index + 1]);
        }
    }
}
