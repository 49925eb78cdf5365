using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Threading;
using CommLibrary;
using VAS3000.Adapter;
using Xunit;

namespace VAS3000.Tests
{
    [Collection("CommSettings")]
    public class StartTests
    {
        // The start as App runs it (settings from a new INI file, the stores on the transports,
        // the main unit, the reply path): the main unit's password read goes out to app 37 /
        // device 256, and the device's reply to the transport reaches CVASData.
        [Fact]
        public void StartJoinsTheMainUnitAndTheReplyPath()
        {
            string ini = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            byte[] request = null;
            using (UdpClient device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                CommSettings.CommandAddress = IPAddress.Loopback;
                CommSettings.CommandPort = ((IPEndPoint)device.Client.LocalEndPoint).Port;
                device.Client.ReceiveTimeout = 20000;
                // On a thread of its own, so the router stays on a dispatcher no later test runs.
                Thread ui = new Thread(() =>
                {
                    AppStart.Start(Dispatcher.CurrentDispatcher, ini);
                    CVASData.mCVASData.readPassword();
                    IPEndPoint host = null;
                    try
                    {
                        request = device.Receive(ref host);
                    }
                    catch (SocketException)
                    {
                        return;
                    }
                    byte[] reply = new LCommand(21, 0x89) { ID_Machine = 37, Device_ID = 256 }.getPackage_withDataArray(new byte[] { 0x31, 0x32, 0x33, 0x34, 1 }, false);
                    device.Send(reply, reply.Length, host);
                    // The reply path hands the frame on through the dispatcher.
                    DispatcherFrame frame = new DispatcherFrame();
                    DateTime end = DateTime.Now.AddSeconds(20);
                    DispatcherTimer poll = new DispatcherTimer(TimeSpan.FromMilliseconds(20), DispatcherPriority.Normal,
                        (s, e) => frame.Continue = !CVASData.mCVASData.loackFlag && DateTime.Now < end, Dispatcher.CurrentDispatcher);
                    poll.Start();
                    Dispatcher.PushFrame(frame);
                    poll.Stop();
                });
                ui.Start();
                ui.Join();
            }
            File.Delete(ini);
            Assert.NotNull(request);
            int n = request.Length;
            Assert.Equal(new[] { 37, 256 }, new[] { request[5] * 256 + request[6], request[n - 4] * 256 + request[n - 3] });
            Assert.Equal("1234", CVASData.mCVASData.password);
            Assert.True(CVASData.mCVASData.loackFlag);
        }
    }
}
