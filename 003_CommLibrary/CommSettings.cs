using System.Net;

namespace CommLibrary
{
    /// <summary>
    /// The one place for the network settings. The program names no port, so these defaults are
    /// placeholders to be set to the devices' own ports; tests point them at free loopback ports.
    /// </summary>
    public static class CommSettings
    {
        // UDP port of the devices' command channel (NetUdpClient sends every command frame here).
        public static int CommandPort = 50000;
        // Where NetUdpClient sends until connect(ip) names one device: broadcast, as the devices
        // are told apart by the IDs in the frame.
        public static IPAddress CommandAddress = IPAddress.Broadcast;
        // UDP port the devices answer the scan's discovery datagram on.
        public static int ScanPort = 50001;
        // Local UDP port the scanner binds for the answers ("port occupied" when taken).
        public static int ScanReplyPort = 50003;
        // Where the scan sends; null means the broadcast address of each local IPv4 interface.
        public static IPAddress[] ScanAddresses = null;
        // How long a scan listens for answers, in milliseconds.
        public static int ScanTime = 3000;
        // TCP port of the devices' name query (NetCilent).
        public static int NamePort = 50002;
    }
}
