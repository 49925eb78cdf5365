// One Dante device of the routing matrix. Plain data, no WPF: the adapter fills it from the
// devices' Dante replies (tests load it under Mono).
namespace DanteLib
{
    public class DanteDeviceInfo
    {
        public int APPID;
        public int DeviceID;
        public string deviceName;
        public string IP;

        // Channels per direction; the grid shows one line per channel.
        public int InterfaceCount;
        public DantePortInfo[] InputArray;
        public DantePortInfo[] OutputArray;

        // Per receive channel: the transmit channel and device it is paired with.
        public string[] PairedRemoteTxNames;
        public string[] PairedRemoteDeviceName;

        public DanteDeviceInfo(int appid, int deviceid, string name, string ip, int interfaceCount)
        {
            APPID = appid;
            DeviceID = deviceid;
            deviceName = name;
            IP = ip;
            InterfaceCount = interfaceCount;
            InputArray = new DantePortInfo[interfaceCount];
            OutputArray = new DantePortInfo[interfaceCount];
            PairedRemoteTxNames = new string[interfaceCount];
            PairedRemoteDeviceName = new string[interfaceCount];
            for (int i = 0; i < interfaceCount; i++)
            {
                InputArray[i] = new DantePortInfo();
                OutputArray[i] = new DantePortInfo();
                PairedRemoteTxNames[i] = "";
                PairedRemoteDeviceName[i] = "";
            }
        }

        public void setInputName(int index, string name)
        {
            InputArray[index].deviceName = name;
        }

        public void setOutputName(int index, string name)
        {
            OutputArray[index].deviceName = name;
        }
    }

    // One Dante channel; deviceName is the channel label.
    public class DantePortInfo
    {
        public string deviceName = "";
    }
}
