/*
 * Tests the device adapters against a fake device on loopback UDP. Each test fills a device cover,
 * calls the store's send methods and captures the datagrams. It checks the header bytes and the
 * XOR balance, then reads the frame back into a reset cover and compares every field. Device
 * points the shared CommSettings at its own socket, Sent pairs each send with the datagram it
 * produced, and Fields serializes an object so two covers compare byte for byte. The stores are
 * process-wide singletons reached through ShareData, and the class sits in the CommSettings
 * collection so that no other test in that collection runs alongside it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Threading;
using CommLibrary;
using VAS3000.Adapter;
using VAS3000.common;
using VAS3000.PagesLevelII;
using Xunit;

namespace VAS3000.Tests
{
    // Each family: the request as the device gets it, and a frame of the recall layout read back
    // into the cover (the save frame, as the parsers read the layout the savers write).
    [Collection("CommSettings")]
    public class AdapterTests
    {
        // The device on loopback UDP: hands out the datagrams it gets, one by one.
        sealed class Device : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, which the constructor then publishes.
            /// </summary>
            readonly UdpClient m_udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

            public Device()
            {
                // The sends under test go to CommandAddress and CommandPort, so these two settings
                // route them to this socket. Dispose only closes the socket and leaves the
                // settings set.
                CommSettings.CommandAddress = IPAddress.Loopback;
                CommSettings.CommandPort = ((IPEndPoint)m_udp.Client.LocalEndPoint).Port;
                // With the 20-second timeout, a send that never arrives makes Receive throw
                // instead of hanging the test.
                m_udp.Client.ReceiveTimeout = 20000;
            }

            public byte[] Next()
            {
                IPEndPoint peer = null;
                // Returns exactly one datagram per call, whoever sent it.
                return m_udp.Receive(ref peer);
            }

            public void Dispose()
            {
                m_udp.Close();
            }
        }

        // What the device gets for each send, in turn.
        static byte[][] Sent(params Action[] sends)
        {
            // Select is lazy, but ToArray runs inside the using, so every send and receive happens
            // before the socket closes. Each send is read right after it, which keeps the result
            // in send order.
            using (var d = new Device())
                return sends.Select(send => { send(); return d.Next(); }).ToArray();
        }

        static CVASData Vas()
        {
            // ShareData supplies the shared store, and a test that sets mCVASData to null first
            // gets a new one.
            CVASData.ShareData();
            CVASData.mCVASData.isReady = true;
            return CVASData.mCVASData;
        }

        // A request without data still has two spare bytes.
        static byte[] Frame(int app, int cmd, int dev, params byte[] data)
        {
            // The frame is data plus 16 bytes: no data gives 18 (two spare bytes), a 5-byte serial
            // gives 21, and a 2713-byte preset gives 2729.
            return new LCommand(Math.Max(data.Length, 2) + 16, cmd) { ID_Machine = app, Device_ID = dev }.getPackage_withDataArray(data, false);
        }

        static byte[] Name(string s)
        {
            // Pads with zeros to 16 bytes; a longer string is not cut and gives a longer array.
            return Encoding.ASCII.GetBytes(s.PadRight(16, '\0'));
        }

        static byte Xor(byte[] f)
        {
            // XOR of every byte; each frame checked here carries a byte that brings it to 0.
            return f.Aggregate((byte)0, (x, b) => (byte)(x ^ b));
        }

        // Every field, nested ones too, as BinaryFormatter writes them.
        static byte[] Fields(object cover)
        {
            // Every serialized type must be serializable; equal outputs mean equal values in every
            // field, nested ones too.
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, cover);
            return stream.ToArray();
        }

        [Fact]
        public void Vas3606SaveGoesOutInPartsWhoseFrameRecallsTheCover()
        {
            CVASData v = Vas();
            IOVAS3606 c = v.m_Vas3606Cover = new IOVAS3606();
            c.setDevName("Main Hall");
            c.SystemPowerOnMode = 2;
            c.AudioInputControlDatas[7].Name = Name("Mic 8");
            c.AudioInputControlDatas[7].Priority = 3;
            c.EmergencyDatas[5].ZoneSelect = 9;
            c.NetAudioDatas[2].BGM = 1;
            c.BGMBusSaveEnable[11] = 1;
            // Snapshot taken before sending, so the read-back is compared with the state the
            // sender saw.
            byte[] saved = Fields(c);
            byte[] recall, p0, p1;
            using (var d = new Device())
            {
                v.sendCMD_recallVAS3606(37, 0x100);
                recall = d.Next();
                v.send_VAS_3606_Data(37, 0x100, 0);
                p0 = d.Next();
                v.send_VAS_3606_Data(37, 0x100, 1);
                p1 = d.Next();
            }
            // Across these tests, bytes 3-4 hold the frame length big-endian (0x0012 = 18 here,
            // 0x01F4 = 500 for each part), byte 6 the app ID, byte 10 the command (0x5B recall,
            // 0x5A save), and the last byte is 0x40.
            Assert.Equal(new byte[] { 1, 0x20, 3, 0, 0x12, 0, 37, 0xFF, 0xFE, 0, 0x5B, 0, 0, 0xA4, 1, 0, 0xAA, 0x40 }, recall);
            // 681 bytes in parts of 470 and 211 behind a 25-byte head; each part XORs to 0.
            Assert.Equal(new byte[] { 1, 0x20, 3, 1, 0xF4, 0, 37, 0xFF, 0xFE, 0, 0x5A, 2, 0xA9, 1, 0xD6, 2, 0 }, p0.Take(17));
            // Part 0 carries 0x02A9 = 681 in bytes 11-12, then 0x01D6 = 470, 2 parts and index 0;
            // part 1 carries 0x00D3 = 211, 2 parts and index 1.
            Assert.Equal(new byte[] { 0, 0xD3, 2, 1 }, p1.Skip(13).Take(4));
            Assert.Equal(new byte[] { 1, 0, 0x55, 0x40 }, p1.Skip(496));
            // Both datagrams are 500 bytes long even though the second holds only 211 data bytes.
            Assert.Equal(new[] { 500, 500 }, new[] { p0.Length, p1.Length });
            Assert.Equal(new byte[] { 0, 0 }, new[] { Xor(p0), Xor(p1) });
            // Skips each 25-byte head and joins 470 + 211 = 681 bytes, the recall layout.
            byte[] f = p0.Skip(25).Take(470).Concat(p1.Skip(25).Take(211)).ToArray();
            Assert.Equal(2, f[675]);

            // copy resets c in place, and c is still v.m_Vas3606Cover, so the reads below fill the
            // same object.
            c.copy(new IOVAS3606());
            // A frame cut before byte 675 leaves SystemPowerOnMode at 0, so that field is not
            // taken from a short frame.
            v.iRead_recallVAS3606(f.Take(675).ToArray(), true, false);
            Assert.Equal(0, c.SystemPowerOnMode);
            // The full 681 bytes restore every field, including the nested input, emergency and
            // net-audio data.
            v.iRead_recallVAS3606(f, true, false);
            Assert.Equal(saved, Fields(c));
            Assert.Equal("Main Hall", c.nameofDevice());
        }

        [Fact]
        public void RpmUploadGoesOnWithThePartItsWatcherNames()
        {
            // A store of this thread, so its watcher ticks in the frame pushed here.
            CVASData.mCVASData = null;
            CVASData v = Vas();
            IORFM c = v.m_RPMCover;
            c.m_maxZoneSetting = 7;
            c.setDevName("Desk");
            // 0x3F sets bits 0-5, every port of unit 49 in zone 6, the last zone below
            // m_maxZoneSetting 7.
            c.m_rpmData[6][49] = 0x3F;
            c.setRMPZoneName(6, "Hall");
            c.keyFunction[6] = 5;
            byte[] saved = Fields(c);
            byte[] recall, p0, p1;
            using (var d = new Device())
            {
                v.sendCMD_recallRPM_Data(39, 0x200);
                recall = d.Next();
                v.send_RPM_Data_toDevice(39, 0x200, 0);
                p0 = d.Next();
                // The device acknowledges part 0: the watcher names part 1 on its next tick.
                var frame = new DispatcherFrame();
                // Either the watcher event or the 20-second limit ends the frame, so a watcher
                // that never fires cannot hang the test.
                v.m_rpmLoaderWahter.onUDPWahterEventChange += (app, dev) => frame.Continue = false;
                var limit = new DispatcherTimer { Interval = TimeSpan.FromSeconds(20) };
                limit.Tick += (s, e) => frame.Continue = false;
                limit.Start();
                v.m_rpmLoaderWahter.setAckSegIndex(0);
                // Runs this thread's dispatcher until Continue turns false; part 1 goes out from
                // the watcher's tick, not from a second call here.
                Dispatcher.PushFrame(frame);
                limit.Stop();
                p1 = d.Next();
                // Acknowledging the last part leaves nothing to send, which gNeedProcesindex
                // reports as -1 below.
                v.m_rpmLoaderWahter.setAckSegIndex(1);
            }
            Assert.Equal(Frame(39, 0xC9, 0x200), recall);
            Assert.Equal(-1, v.m_rpmLoaderWahter.gNeedProcesindex());
            // Bytes 9-16: command 0x00C8, total 0x0202 = 514, part length 0x01D6 = 470, 2 parts,
            // index 0. Part 1 carries 0x2C = 44 with index 1, and 470 + 44 = 514.
            Assert.Equal(new byte[] { 0, 0xC8, 2, 2, 1, 0xD6, 2, 0 }, p0.Skip(9).Take(8));
            Assert.Equal(new byte[] { 0, 0xC8, 2, 2, 0, 0x2C, 2, 1 }, p1.Skip(9).Take(8));
            byte[] f = p0.Skip(25).Take(470).Concat(p1.Skip(25).Take(44)).ToArray();
            v.m_RPMCover = new IORFM();
            // The true flag is used for the joined frame, while the RFM cover test passes false
            // for the package alone.
            v.m_RPMCover.loadPacakge(f, true);
            Assert.Equal(saved, Fields(v.m_RPMCover));
        }

        [Fact]
        public void Avs100BgmSaveFrameRecallsTheCoverAndTheRecFileListResolves()
        {
            CAVS100Data.ShareData();
            CAVS100Data b = CAVS100Data.mCAVS100Data;
            IOAVS_100BGM c = b.m_Avs_100BGM = new IOAVS_100BGM();
            c.setDevName("BGM 1");
            c.ControlInputDatas[5].Name = Name("Door");
            c.ControlInputDatas[5].ZoneSelect = 4;
            c.ControlOutputDatas[0].Function = 2;
            c.RecFileName = Name("rec01");
            byte[] saved = Fields(c);
            // The page switch is sent right after the save, so sent[1] is its reply to nothing but
            // its own frame.
            byte[][] sent = Sent(() => b.send_AVS_100_BGMData(45, 0x300, 0), () => b.sendCMD_100RFLpageswitch(45, 0x300, 2));
            byte[] f = sent[0], rfl = sent[1];
            Assert.Equal(new byte[] { 1, 0x20, 3, 1, 4, 0, 45, 0xFF, 0xFE, 0, 0x5A }, f.Take(11));
            Assert.Equal(new byte[] { 3, 0, 0xAA, 0x40 }, f.Skip(256));
            Assert.Equal(0, Xor(f));
            // Page 2 goes out as the two bytes 0, 2.
            Assert.Equal(Frame(45, 0xDE, 0x300, 0, 2), rfl);
            c.copy(new IOAVS_100BGM());
            // The save frame is read into c after c.copy reset it, so equal Fields prove a full
            // round trip.
            b.iRead_recall100BGM(f, true);
            Assert.Equal(saved, Fields(c));

            // Page 2 of 9 files holds files 8 and 9: index (2), year, month, day, name (128).
            byte[] rec = new byte[] { 0, 2, 0, 9 }
                .Concat(new byte[] { 0, 8, 24, 3, 5 }).Concat(Encoding.ASCII.GetBytes("A.mp3".PadRight(128, '\0')))
                .Concat(new byte[] { 0, 9, 25, 12, 31 }).Concat(Encoding.ASCII.GetBytes("B.mp3".PadRight(128, '\0'))).ToArray();
            // The list reply comes under the same command, 0xDE, that asked for the page.
            b.iRead_recall100RFL(Frame(45, 0xDE, 0x300, rec));
            c.resolvefile();
            // Year byte 24 reads as 2024, and month and day are padded to two digits.
            Assert.Equal(new[] { "8 A.mp3 2024/03/05", "9 B.mp3 2025/12/31" }, c.files.Select(r => r.index + " " + r.FileName + " " + r.Date));
        }

        [Fact]
        public void Ds02AndAh1504FramesCarryTheCoverOfTheDeviceGiven()
        {
            CAHData.ShareData();
            CAHData h = CAHData.mCAHData;
            IODSS202 c = h.m_DSS202Cover = new IODSS202();
            c.setDevName("Foyer");
            c.AudioInputControlDatas_AH[1].Name = Name("Line 2");
            c.NetAudioDatas_AH[0].Name = Name("Dante 1");
            // Zones 9 and 10: ports 2 and 3 of the second device.
            c.ZoneIndex[0] = 2;
            c.ZoneIndex[1] = 3;
            c.ZoneSelectIndex = 1;
            c.ZoneSelectIndex2 = 1;
            c.ZoneSelectIndex75 = 4;
            // getZoneSelectData turns the zone fields into frame data; the byte at offset 98 comes
            // out as 0x0C, bits 2 and 3, the ports set in ZoneIndex.
            c.getZoneSelectData();
            c.IsDanteControl = 1;
            h.m_AH1504Cover.m_DeviceName_AH = Name("Paging");
            byte[] recall, ds02, fromFile, ah, again;
            using (var d = new Device())
            {
                h.sendCMD_recallAH1504(48, 0x400);
                recall = d.Next();
                h.send_DSS_202_Data(48, 0x400, 0);
                ds02 = d.Next();
                // After a file load the DS02 page sends through send_AH_1504_Data.
                h.send_AH_1504_Data(48, 0x400, 0);
                fromFile = d.Next();
                // The other app ID (44) and device (0x401) give the 32-byte AH1504 frame instead
                // of the DS02 one.
                h.send_AH_1504_Data(44, 0x401, 0);
                ah = d.Next();

                h.m_DSS202Cover = new IODSS202();
                h.m_AH1504Cover = new IOAH1504();
                // Both covers are new, so the resend and the restored name show that each frame
                // landed in its own device's cover.
                h.iRead_recallAH1504(ds02);
                h.iRead_recallAH1504(ah);
                h.send_DSS_202_Data(48, 0x400, 0);
                again = d.Next();
            }
            Assert.Equal(Frame(48, 0x5B, 0x400), recall);
            // Bytes 3-4 give a length of 155.
            Assert.Equal(new byte[] { 1, 0x20, 3, 0, 155, 0, 48, 0xFF, 0xFE, 0, 0x5A }, ds02.Take(11));
            Assert.Equal(0x0C, ds02[11 + 16 + 4 + 64 + 2 + 1]);
            Assert.Equal(new byte[] { 4, 0, 0x55, 0x40 }, ds02.Skip(ds02.Length - 4));
            Assert.Equal(new byte[] { 0, 0 }, new[] { Xor(ds02), Xor(ah) });
            Assert.Equal(ds02, fromFile);
            Assert.Equal(ds02, again);
            // A 32-byte frame: head up to byte 10, then the 16-byte name from byte 11.
            Assert.Equal(32, ah.Length);
            Assert.Equal(Name("Paging"), ah.Skip(11).Take(16));
            Assert.Equal(Name("Paging"), h.m_AH1504Cover.m_DeviceName_AH);
        }

        [Fact]
        public void PxeSaveFrameRecallsTheCoverAndAnEmptyNameGoesOutAsZeros()
        {
            CVASData v = Vas();
            IOPXE c = v.miOPXECover = new IOPXE();
            // An empty name leaves all 16 name bytes, 11-26, at zero.
            c.setDevName("");
            c.ControlInputDatas[1].Name = Name("Mic");
            c.ControlInputDatas[1].Priority = 2;
            c.ControlOutputDatas[1].Name = Name("Out 2");
            c.BGMBusSaveEnable[1] = 1;
            c.zoneMapIndex = 5;
            byte[] saved = Fields(c);
            byte[] f = Sent(() => v.send_PXE_Data(54, 0x500, 0))[0];
            // Bytes 3-4 give a length of 0x0067 = 103.
            Assert.Equal(new byte[] { 1, 0x20, 3, 0, 0x67, 0, 54, 0xFF, 0xFE, 0, 0x5A }, f.Take(11));
            Assert.Equal(new byte[16], f.Skip(11).Take(16));
            // Byte 97 carries zoneMapIndex 5.
            Assert.Equal(5, f[97]);
            Assert.Equal(0, Xor(f));
            v.miOPXECover = new IOPXE();
            v.iRead_recallPXE(f, true);
            Assert.Equal(saved, Fields(v.miOPXECover));
        }

        [Fact]
        public void Ad40RecallDefaultAndSaveFrameRecallsTheCover()
        {
            CVASData v = Vas();
            IO40D c = v.miO40DCover = new IO40D();
            c.setDevName("Amp 40");
            c.ControlInputDatas[2].Priority = 1;
            c.ControlOutputDatas[2].Name = Name("Out 3");
            c.BGMBusSaveEnable[2] = 1;
            c.ZoneSelectIndex75 = 7;
            byte[] saved = Fields(c);
            // The sends go out in order: recall (0x5B), default settings (0xB4), then the save
            // frame.
            byte[][] sent = Sent(() => v.sendCMD_recallAD40(49, 0x600), () => v.sendCMD_DefaultSetAD40(49, 0x600), () => v.send_AD40_Data(49, 0x600, 0));
            byte[] recall = sent[0], f = sent[2];
            Assert.Equal(Frame(49, 0x5B, 0x600), recall);
            Assert.Equal(Frame(49, 0xB4, 0x600), sent[1]);
            // Length 0x0089 = 137 at bytes 3-4, app ID 49 at byte 6.
            Assert.Equal(new byte[] { 0, 0x89, 0, 49 }, f.Skip(3).Take(4));
            // Byte 131 carries ZoneSelectIndex75 7.
            Assert.Equal(7, f[131]);
            Assert.Equal(0, Xor(f));
            v.miO40DCover = new IO40D();
            v.iRead_recallAD40(f, true);
            Assert.Equal(saved, Fields(v.miO40DCover));
        }

        [Fact]
        public void Ds08RecallAndSaveFrameRecallsTheCover()
        {
            CVASData v = Vas();
            IODSS808 c = v.m_DSS808Cover = new IODSS808();
            c.setDevName("DS 8");
            c.AudioInputControlDatas_DS08[7].Name = Name("In 8");
            c.NetAudioDatas_DS08[7].Name = Name("Net 8");
            c.ZoneIndex[15] = 3;
            c.IsDanteControl = 1;
            byte[] saved = Fields(c);
            byte[][] sent = Sent(() => v.sendCMD_recallDS08(46, 0x700), () => v.send_DS08_Data(46, 0x700, 0));
            byte[] recall = sent[0], f = sent[1];
            Assert.Equal(Frame(46, 0x5B, 0x700), recall);
            // Length 0x013B = 315, so the last four bytes start at 311.
            Assert.Equal(new byte[] { 1, 0x3B, 0, 46 }, f.Skip(3).Take(4));
            Assert.Equal(new byte[] { 7, 0, 0xAA, 0x40 }, f.Skip(311));
            Assert.Equal(0, Xor(f));
            v.m_DSS808Cover = new IODSS808();
            v.iRead_recallDS08(f, true);
            Assert.Equal(saved, Fields(v.m_DSS808Cover));
        }

        [Fact]
        public void Rvc100dSceneGoesOutForTheUnitItControlsAndReadsBack()
        {
            CVASData v = Vas();
            IORVC100D c = v.m_RVC100D;
            // RESET(37) sets the controlled unit's app ID, which goes out as 0, 37 at bytes 11-12
            // although the frame itself goes to app 41.
            c.RESET(37);
            c.setDevName("RVC");
            c.m_ChanControlFlag[12] = 1;
            c.m_ChanControlName[12] = Encoding.ASCII.GetBytes("Zone 6".PadRight(20));
            byte[][] sent = Sent(() => v.sendCMD_recallRPVC100urrence(41, 0x800), () => v.send_CMD_Save_RVC100DSence(41, 0x800));
            byte[] recall = sent[0], f = sent[1];
            Assert.Equal(Frame(41, 0xD5, 0x800), recall);
            // 16 + 21 * 13 scene bytes after the unit's app ID.
            Assert.Equal(new byte[] { 1, 0x33, 0, 41, 0xFF, 0xFE, 0, 0xD4, 0, 37 }, f.Skip(3).Take(10));
            // Length 0x0133 = 307, so the tail starts at 303.
            Assert.Equal(new byte[] { 8, 0, 0xAA, 0x40 }, f.Skip(303));
            Assert.Equal(0, Xor(f));
            var back = new IORVC100D();
            back.RESET(37);
            back.loadPacakge(f, true);
            // Compares the scene packages, not Fields, since back is a separate object built with
            // the same RESET.
            Assert.Equal(c.getPacakgeOfData(), back.getPacakgeOfData());
        }

        [Fact]
        public void SubDeviceIdsAreNumberedAndSentToTheMainUnitOnlyWhenValid()
        {
            CVASData v = Vas();
            v.m_DevList.Clear();
            v.AddToVASDevList("Main", 37, 0x100, "127.0.0.1");
            v.AddToVASDevList("Desk", 39, 0x500, "127.0.0.2");
            v.AddToVASDevList("Amp", 54, 0x700, "127.0.0.3");
            IDConfigAdapter ids = v.iDConfigAdapter;
            // load builds Items from the device list just filled.
            ids.load();
            // With ID "1" on the second item, Save refuses (isSaveValid false) and sends nothing;
            // the only datagram read is the one after Auto.
            ids.Items[1].ID = "1";
            byte[] f;
            using (var d = new Device())
            {
                ids.Save();
                Assert.False(ids.isSaveValid);
                ids.Auto();
                ids.Save();
                f = d.Next();
            }
            Assert.True(ids.isSaveValid);
            // The IDs go only to the main unit (app 37, device 0x100); the data names the other
            // two by app IDs 39 and 54 with device bytes 5, 0 and 7, 0.
            Assert.Equal(Frame(37, IDConfigAdapter.CMD_SetDevID, 0x100, 2, 0, 39, 5, 0, 2, 0, 0, 54, 7, 0, 3, 0), f);
        }

        [Fact]
        public void MessageTimersGoToTheirRowsAndBack()
        {
            CVASData v = Vas();
            v.m_MSGTimerList.Clear();
            v.m_MSGTimerList.Add(new MSGTimer { TimerModeIndex = 1, YearIndex = 24, MonthIndex = 2, DayIndex = 4, HourIndex = 8, MinuteIndex = 30, SecondIndex = 15, MessageNoIndex = 6, ZoneSelectIndex = 24 });
            v.m_MSGTimerList.Add(new MSGTimer { HourIndex = 9, PlayStatusIndex = 1, PlayModeIndex = 1, ZoneSelectIndex = 3 });
            // A third, all-default timer makes isValidSave false, and removing it makes the list
            // valid again.
            v.m_MSGTimerList.Add(new MSGTimer());
            Assert.False(v.isValidSave());
            v.m_MSGTimerList.RemoveAt(2);
            Assert.True(v.isValidSave());
            v.convertMSGTimer_toArray();
            // Month and day indexes go out one higher (2 to 3, 4 to 5), and each row starts with
            // 0xAA.
            Assert.Equal(new byte[] { 0xAA, 1, 24, 3, 5, 8, 0, 30, 15, 6, 2, 1, 24 }, v.m_msgTimerArray[0]);
            Assert.Equal(new byte[] { 0xAA, 0, 0, 1, 1, 9, 0, 0, 0, 0, 0, 4, 3 }, v.m_msgTimerArray[1]);
            // The rows are joined behind a 0xA4 frame, and the read rebuilds m_MSGTimerList from
            // them.
            v.iRead_3606MSGTimerSet(Frame(37, 0xA4, 0x100, v.m_msgTimerArray.SelectMany(r => r).ToArray()));
            // Year byte 24 shows as 2024 and message index 6 as 7; the second timer's zero date
            // shows as 2000/1/1.
            Assert.Equal(new[] { "1 Date 2024/3/5 08:30:15 User Message 7 Play Once No Zone Select", "2 Weekly 2000/1/1 09:00:00 User Message 1 Stop Repeat 4." },
                v.m_MSGTimerList.Select(t => string.Join(" ", t.TimerNo, t.TimerMode, t.DateStr, t.Time, t.MessageNo, t.PlayStatus, t.PlayMode, t.ZoneSelectStr)));

            // AVS-100 BGM rows are 15 bytes: + function and GPIO; the reply counts its rows.
            CAVS100Data.ShareData();
            CAVS100Data b = CAVS100Data.mCAVS100Data;
            b.m_MSGTimerList.Clear();
            b.m_MSGTimerList.Add(new MSGTimer_100BGM { HourIndex = 7, SongNoIndex = 11, FunctionIndex = 1, GPIO = 5 });
            b.convertMSGTimer_toArray();
            Assert.Equal(new byte[] { 0xAA, 0, 0, 1, 1, 7, 0, 0, 0, 11, 2, 1, 0, 1, 5 }, b.m_msgTimerArray[0]);
            // The AVS reply puts a row count, 0, 1, ahead of its rows.
            b.iRead_3606MSGTimerSet(Frame(45, 0xA4, 0x300, new byte[] { 0, 1 }.Concat(b.m_msgTimerArray[0]).ToArray()));
            MSGTimer_100BGM t1 = b.m_MSGTimerList.Single();
            // Song index 11 shows as "12".
            Assert.Equal(new[] { "12", "07:00:00", "1", "5" }, new[] { t1.SongNo, t1.Time, t1.FunctionIndex.ToString(), t1.GPIO.ToString() });
        }

        [Fact]
        public void ScenePackageReadsBackEveryChannelWithLongAttacks()
        {
            CAVS100Data.ShareData();
            CVASData v = Vas();
            // The AVS-100 package holds channels 0-6, the VAS one channels 0-4.
            foreach (var (chs, count, get, set) in new (Lib.Controls.CHEdit[], int, Func<byte[]>, Action<byte[]>)[]
            {
                (CAVS100Data.mCAVS100Data.m_ChanelEdit, 7, CAVS100Data.mCAVS100Data.getPackageOfCurrentScene, CAVS100Data.mCAVS100Data.setPackageOfCurrentScene),
                (v.m_ChanelEdit, 5, v.getPackageOfCurrentScene, v.setPackageOfCurrentScene),
            })
            {
                // All seven channels are filled, but only the first count of them are compared.
                for (int i = 0; i < 7; i++)
                {
                    // Each channel is built with 10 EQ bands, which the inner loop fills.
                    var c = chs[i] = new Lib.Controls.CHEdit(10);
                    c.invert = 1;
                    c.eqAll_bypas = (byte)(i + 1);
                    if (i < 5)
                        c.gateExpData.limit_attack = 300 + i;
                    // Attacks of 1250 and more cannot fit in one byte, so the package must carry
                    // them wider.
                    c.dynLimitData.limit_attack = 1250 + i;
                    c.dynLimitData.limit_gain = (byte)(i + 2);
                    for (int j = 0; j < 10; j++)
                    {
                        c.m_eqEdit[j].eq_Filterindex = (byte)(j < 8 ? j : 2);
                        c.m_eqEdit[j].eq_freqindex = 100 * j + i + 20;
                        c.m_eqEdit[j].eq_gainindex = (byte)(30 + j);
                    }
                }
                // The snapshot covers only the channels the package holds: 7 for AVS-100, 5 for
                // VAS.
                byte[] saved = Fields(chs.Take(count).ToArray());
                byte[] package = get();
                // Fresh channels, so every compared value must come from the package.
                for (int i = 0; i < 7; i++)
                    chs[i] = new Lib.Controls.CHEdit(10);
                set(package);
                Assert.Equal(saved, Fields(chs.Take(count).ToArray()));
            }
        }

        [Fact]
        public void Avs100SendsItsOwnPagingMicData()
        {
            CAVS100Data.ShareData();
            CAVS100Data b = CAVS100Data.mCAVS100Data;
            // The VAS store gets its own one-zone cover, so the bytes show which store's cover
            // went out.
            Vas().m_RPMCover = new IORFM { m_maxZoneSetting = 1 };
            b.m_RPMCover = new IORFM { m_maxZoneSetting = 1 };
            b.m_RPMCover.setDevName("Desk 2");
            byte[] f = Sent(() => b.send_RPM_Data_toDevice(39, 0x200, 0))[0];
            byte[] package = b.m_RPMCover.getPacakgeOfData();
            // The AVS-100 cover's package starts at byte 11 of the frame.
            Assert.Equal(package, f.Skip(11).Take(package.Length));
        }

        [Fact]
        public void DspEchoesKeepLongAttacksAndSceneKeepsOutputBandTypes()
        {
            CAVS100Data.ShareData();
            CAVS100Data b = CAVS100Data.mCAVS100Data;
            CVASData v = Vas();
            v.m_ChanelEdit[0].dynLimitData.limit_attack = 300;
            v.m_ChanelEdit[1].gateExpData.limit_attack = 1250;
            byte[][] sent = Sent(() => v.sendCMD_Compressor(0, 37, 0x100), () => { v.isReady = true; v.sendCMD_InputGateExp(1, 37, 0x100); });
            // The scene: output channel 5 (from 331) with a crossover of type 0 on band 0 and a
            // peak of type 3, sent as 4, on band 3.
            byte[] scene = new byte[424];
            scene[331 - 11 + 2 + 3 * 6] = 4;
            b.iRead_DspCurrentScene(Frame(37, 0x61, 0x100, scene));
            Assert.Equal(new byte[] { 0, 3 }, new[] { b.m_ChanelEdit[5].m_eqEdit[0].eq_Filterindex, b.m_ChanelEdit[5].m_eqEdit[3].eq_Filterindex });
            // The device echoes compressor and gate settings; both stores read them back.
            foreach (var (chs, compressor, gate) in new (Lib.Controls.CHEdit[], Action<System.Collections.Generic.List<byte>>, Action<System.Collections.Generic.List<byte>>)[]
            {
                (v.m_ChanelEdit, v.iRead_Compressor, v.iRead_InputExpGate),
                (b.m_ChanelEdit, b.iRead_Compressor, b.iRead_InputExpGate),
            })
            {
                // Zeroed before each read, so 300 and 1250 can only come from the echoed frames.
                chs[0].dynLimitData.limit_attack = chs[1].gateExpData.limit_attack = 0;
                compressor(sent[0].ToList());
                gate(sent[1].ToList());
                Assert.Equal(new[] { 300, 1250 }, new[] { chs[0].dynLimitData.limit_attack, chs[1].gateExpData.limit_attack });
            }
        }

        // CMDSender frames the device gets whole: the zone preset load and the BGM list page.
        [Fact]
        public void ZonePresetLoadAndBgmListPageGoOutAsBuilt()
        {
            Vas();
            byte[] preset = new byte[2713];
            // Marker values at bytes 0, 1 and 51 would show any reordering of the preset.
            preset[0] = 24;
            preset[1] = 0xFF;
            preset[51] = (byte)'A';
            var devp = new DeviceProvision { pAppID = 37, pDeviceID = 0x100 };
            byte[][] sent = Sent(() => CMDSender.sendCMD_Loadto3606ZonePreset(preset, CVASData.client, devp),
                () => CMDSender.sendCMD_RecallBGMListPage(2, CVASData.client, 45, 0x300));
            // Equals a frame built directly, 2713 + 16 = 2729 bytes with command 0x56, so the
            // preset goes out unchanged.
            Assert.Equal(new LCommand(2729, 0x56) { ID_Machine = 37, Device_ID = 0x100 }.getPackage_withDataArray(preset, false), sent[0]);
            Assert.Equal(Frame(45, 0xDC, 0x300, 0, 2), sent[1]);
        }

        // The device info request goes over the name link with the whole serial.
        [Fact]
        public void DeviceInfoRequestCarriesTheWholeSerial()
        {
            CVASData v = Vas();
            v.devProvision.pDevSNONumber = new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55 };
            // Port 0 gives a free port, published as NamePort before connecting.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            CommSettings.NamePort = ((IPEndPoint)l.LocalEndpoint).Port;
            byte[] f = new byte[21];
            try
            {
                NetCilent.netCilent.connect("127.0.0.1");
                using (TcpClient s = l.AcceptTcpClient())
                {
                    // Waits up to 20 seconds for the client to report a connection before sending.
                    Assert.True(System.Threading.SpinWait.SpinUntil(NetCilent.netCilent.isConnected, 20000));
                    v.sendCMD_GetDeviceInfo();
                    s.ReceiveTimeout = 20000;
                    NetworkStream stream = s.GetStream();
                    // A TCP read can return fewer bytes, so this loops until 21 bytes arrive or
                    // the stream ends.
                    for (int n = 0, r = 1; n < f.Length && r > 0; n += r)
                        r = stream.Read(f, n, f.Length - n);
                }
            }
            finally
            {
                NetCilent.netCilent.disConnect();
                l.Stop();
            }
            // Length 21 (5 serial bytes + 16), app ID 6, command 0x59, serial at bytes 14-18.
            Assert.Equal(new byte[] { 1, 0x20, 3, 0, 21, 0, 6, 0xFF, 0xFE, 0, 0x59, 0, 0, 0, 0x11, 0x22, 0x33, 0x44, 0x55 }, f.Take(19));
            Assert.Equal(0x40, f[20]);
            Assert.Equal(0, Xor(f));
        }

        // IORFM: every zone is set and cleared, package II packs the 50-byte rows, and the file
        // layout (no recall head) reads back.
        [Fact]
        public void RfmCoverCoversEveryZoneAndReadsItsOwnPackage()
        {
            var c = new IORFM();
            c.setAllZoneDatas();
            // setAllZoneDatas sets every byte of every 50-byte row to 0xFF.
            Assert.All(c.m_rpmData, row => Assert.Equal(Enumerable.Repeat((byte)0xFF, 50), row));
            c.resetAllZoneName();
            Assert.All(c.m_zoneName, zone => Assert.Equal(new byte[16], zone));
            c.m_rpmData[49][49] = 7;
            // Package II starts with rows 0-49 back to back, 50 × 50 = 2500 bytes; the 7 at
            // [49][49] must land at byte 2499.
            Assert.Equal(c.m_rpmData.Take(50).SelectMany(row => row), c.getPacakgeIIOfData().Take(2500));

            c.m_maxZoneSetting = 3;
            c.setDevName("Desk");
            c.m_priority = 2;
            c.m_rpmData[2][0] = 9;
            c.setRMPZoneName(2, "Hall");
            c.keyFunction[2] = 4;
            c.messageSelectIndex[2] = 1;
            var back = new IORFM();
            // false reads the package alone, with no recall head.
            back.loadPacakge(c.getPacakgeOfData(), false);
            Assert.Equal(c.getPacakgeOfData(), back.getPacakgeOfData());
        }

        // IORVC100D: after InitData the scene still carries a 16-byte (empty) name.
        [Fact]
        public void Rvc100dInitDataLeavesAnEmptyNameInTheScene()
        {
            var c = new IORVC100D();
            c.RESET(37);
            c.InitData();
            byte[] f = c.getPacakgeOfData();
            Assert.Equal(new byte[16], f.Take(16));
            // The channel names start after the 16-byte name and 13 more bytes, 20 bytes each,
            // padded with spaces.
            Assert.Equal("INPUT1", Encoding.ASCII.GetString(f, 16 + 13, 20).Trim());
        }
    }
}
