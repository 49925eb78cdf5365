using System.Net;
using System.Net.Sockets;
using CommLibrary;
using VAS3000.Adapter;
using VAS3000.common;
using Xunit;

namespace VAS3000.Tests
{
    // What the AH, DS08 and AD40 pages' buttons send beyond the recall and save that AdapterTests
    // covers: the request for the device's defaults.
    [Collection("CommSettings")]
    public class PagesAdapterTests
    {
        [Fact]
        public void DefaultButtonsAskTheirDeviceForItsDefaults()
        {
            CVASData.ShareData();
            CAHData.ShareData();
            using (var device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                CommSettings.CommandAddress = IPAddress.Loopback;
                CommSettings.CommandPort = ((IPEndPoint)device.Client.LocalEndPoint).Port;
                device.Client.ReceiveTimeout = 5000;
                IPEndPoint peer = null;
                CAHData.mCAHData.sendCMD_DefaultSet1504_series(44, 0x401);
                Assert.Equal(Request(44, 0x401), device.Receive(ref peer));
                CVASData.mCVASData.sendCMD_DefaultSetDS08(46, 0x700);
                Assert.Equal(Request(46, 0x700), device.Receive(ref peer));
                CVASData.mCVASData.sendCMD_DefaultSetAD40(49, 0x600);
                Assert.Equal(Request(49, 0x600), device.Receive(ref peer));
            }
        }

        // The 18-byte 0xB4 request of the device given.
        static byte[] Request(int app, int dev)
        {
            return new LCommand(18, 0xB4) { ID_Machine = app, Device_ID = dev }.getPackage_withoutDataArray();
        }
    }
}
