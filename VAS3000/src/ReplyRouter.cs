using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using CommLibrary;
using DanteLib;
using VAS3000.Adapter;
using VAS3000.common;

namespace VAS3000
{
    /// <summary>
    /// The reply path: frames from the device channel go, on the UI dispatcher, to the parser of
    /// their app ID and command (the table in route) and then to the page that shows them. The
    /// stores are called directly; the pages are reached only through the hooks below, which
    /// MainWindow sets, and through the buses of Messager.cs.
    /// A reply carries the code of the request it answers, the device ID at length-4 and the
    /// payload from byte 11 in the layout the parser reads.
    /// </summary>
    public class ReplyRouter
    {
        private const string IDSaved = "VAS3000.ConfigWindows.DeviceIdConfigWindowC_Success";

        // GeneralPage.refreshCurrentPage((int)enumCommand) for the settings page shown.
        public Action<int> PageRefresh;
        // (appID, channel) of a flat EQ reply: the DSP window's isFlat and update_dspWinIOEQPart.
        public Action<int, int> EQFlatRead;
        // GeneralPage.notePopPwd.
        public Action PasswordRead;
        // A recall brought a device name: GeneralPage.refreshDevList, DeviceListPage.refreshDeviceNameList.
        public Action DeviceNameRead;
        // SurveillancePage.refreshCurrentPage / setSurveilanceProgress.
        public Action SurveillanceLoaded;
        public Action<bool> SurveillanceSaved;
        // ErrorListPage.iread_newErrorData(record, number) and clearFinished.
        public Action<byte[], int> ErrorRecord;
        public Action ErrorCleared;
        // LogPage.iread_newLogData(record) and clearFinished.
        public Action<byte[]> LogRecord;
        public Action LogCleared;
        // AudioPage.setSingleStatus(devID, devName, channelName, inputRowindex, isConnected).
        public Action<int, string, string, int, bool> RoutingStatus;
        // AudioPage.DanteDeviceList, filled by the Dante replies.
        public Dictionary<string, DanteDeviceInfo> DanteDeviceList;
        // A device answered the online scan: name, appID, devID, IP and its fault texts.
        public Action<string, int, int, string, List<string>> DeviceFound;

        private readonly Dispatcher m_dispatcher;
        private readonly FrameReader m_reader = new FrameReader();

        public ReplyRouter(Dispatcher dispatcher)
        {
            m_dispatcher = dispatcher;
            m_reader.FrameEvent += (addr, f) => m_dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => dispatch(addr, f)));
        }

        public void Attach(Cilent client)
        {
            m_reader.Attach(client);
        }

        private void dispatch(string addr, byte[] f)
        {
            try
            {
                route(addr, f);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("reply " + UtilCover.byteToHexStr(f, f.Length) + " not handled: " + ex.Message);
            }
        }

        private void route(string addr, byte[] f)
        {
            int n = f.Length;
            int app = f[5] * 256 + f[6], cmd = f[9] * 256 + f[10], dev = f[n - 4] * 256 + f[n - 3];
            CVASData v = CVASData.mCVASData;
            CAVS100Data b = CAVS100Data.mCAVS100Data;
            bool bgm = app == CommandID.CMD_CODE_APP_AVS_100BGM, vas = app == CommandID.CMD_CODE_APP_VAS3606_R_CONT || app == CommandID.CMD_CODE_APP_VAS3606_R_EX;
            switch (cmd)
            {
                // Device lists. A device answers the online scan with its status packet: name at
                // 11, its fault flags from 27 (FaultInfo). The main unit's list (0xA3): count at
                // 11, then device ID and app ID, two bytes each.
                case 0x03: found(addr, f, app, dev); break;
                case 0x5D: v.systemProvisions.Add(new DeviceProvision() { pAppID = (ushort)app, pDeviceID = (ushort)dev }); v.addTo_systemDevList(new CID(app, dev)); break;
                case 0xA3:
                    v.m_DevBiaozhunList.Clear();
                    for (int i = 12; i < 12 + 4 * f[11] && i + 4 <= n - 5; i += 4)
                        v.addTo_systemDevList(new CID(f[i + 2] * 256 + f[i + 3], f[i] * 256 + f[i + 1]));
                    break;
                case IDConfigAdapter.CMD_SetDevID: MessageManager.Send(IDSaved); break;

                // Settings: recall, default (answered with the defaults in the recall layout),
                // save (single frame, or split: see upload). A recall may be answered in the save
                // frame (0x5A): a frame longer than a 500-byte part holds data, as does a single-
                // frame one long enough for a layout (at least 27 bytes); shorter ones acknowledge.
                case 0x5A:
                    if (n <= 500 && (vas || n < 27))
                    {
                        upload(f, vas ? (Action<int>)(k => v.send_VAS_3606_Data(app, dev, k)) : null, enumCommand.DATA_ALL_SAVE);
                        break;
                    }
                    goto case 0x5B;
                case 0x5B:
                case 0xB4:
                    if (vas) v.iRead_recallVAS3606(f, true, app == CommandID.CMD_CODE_APP_VAS3606_R_EX);
                    else if (app == 46) v.iRead_recallDS08(f, true);
                    else if (app == CommandID.CMD_CODE_APP_AD40) v.iRead_recallAD40(f, true);
                    else if (app == CommandID.CMD_CODE_APP_PXE) v.iRead_recallPXE(f, true);
                    else if (bgm) b.iRead_recall100BGM(f, true);
                    else if (app == CAHData.APPID_AH1504 || app == CAHData.APPID_DS02) CAHData.mCAHData.iRead_recallAH1504(f);
                    refresh(cmd == 0xB4 ? enumCommand.DATA_ALL_DEFAULT : enumCommand.DATA_ALL_LOAD);
                    DeviceNameRead?.Invoke();
                    break;
                case 0x57: if (bgm) b.iRead_3606ZonePreset(f, true); else v.iRead_3606ZonePreset(f, true); refresh(enumCommand.DATA_STATUS_CHANGE); break;
                case 0x56:
                    if (n > 500)
                        goto case 0x57;
                    upload(f, k => { if (bgm) b.sendCMD_LoadtoVas3606_ZonePreset(app, dev, k); else v.sendCMD_LoadtoVas3606_ZonePreset(app, dev, k); }, enumCommand.DATA_STATUS_CHANGE); break;
                case 0xA4: if (bgm) b.iRead_3606MSGTimerSet(f); else v.iRead_3606MSGTimerSet(f); refresh(enumCommand.DATA_ACTION_FINSIHED); break;
                case 0xA5:
                    if (n > 500)
                        goto case 0xA4;
                    upload(f, k => { if (bgm) b.sendCMD_LoadtoAVS100BGM_MSTimerSet(app, dev, k); else v.sendCMD_LoadtoVas3606_MSTimerSet(app, dev, k); }, enumCommand.DATA_ACTION_FINSIHED); break;
                case 0xDC: b.iRead_BGMFilelistSet(f); refresh(enumCommand.DATA_ITEMLIST_FINSIHED); break;
                case 0xDE: b.iRead_recall100RFL(f); refresh(enumCommand.DATA_AUDIOFILE_FINSIHED); break;
                // The play echo holds the play tag at 13 (sendCMD_RECplay); a stop ends the playing.
                case 0xDF:
                case 0xE0: b.m_Avs_100BGM.isRECplay = cmd == 0xDF ? f[13] : (byte)0; refresh(enumCommand.DATA_RECORDSTATUS_FINSIHED); break;
                case 0xE1: refresh(enumCommand.DATA_REFRESH_ReCHCURVE); break;
                // RPM/RFM: the recall and the default (0xCC) answer in the layout send_RPM_Data_toDevice writes.
                case 0xC9:
                case 0xCC: v.m_RPMCover.loadPacakge(f, true); refresh(cmd == 0xCC ? enumCommand.DATA_RFM_ALL_DEFAULT : enumCommand.DATA_RFM_ALL_LOAD); DeviceNameRead?.Invoke(); break;
                // A split RPM upload goes on through its watcher.
                case 0xC8:
                    if (n > 500)
                        goto case 0xC9;
                    if (n >= 22)
                        v.m_rpmLoaderWahter.setAckSegIndex(f[16]);
                    if (v.m_rpmLoaderWahter.gNeedProcesindex() < 0)
                        refresh(enumCommand.DATA_RFM_ALL_SAVE);
                    break;
                // The scene carries the connected unit at bytes 11-12; it sizes the cover before the read.
                case 0xD5: v.m_RVC100D.RESET(f[11] * 256 + f[12]); v.m_RVC100D.loadPacakge(f, true); refresh(enumCommand.DATA_STATUS_CHANGEmode); break;

                // Supervision flags.
                case 0x62:
                    if (app == CommandID.CMD_CODE_APP_AD40) v.iRead_40dSurveilance(f);
                    else if (app == CommandID.CMD_CODE_APP_PXE) v.iRead_pxeSurveilance(f);
                    else if (bgm) b.iRead_100BGMSurveilance(f);
                    else v.IRead_3606Surveilance(f);
                    SurveillanceLoaded?.Invoke();
                    break;
                case 0xCB: v.iRead_64Surveilance(f); SurveillanceLoaded?.Invoke(); break;
                case 0x63:
                case 0xCA: SurveillanceSaved?.Invoke(true); break;

                // DSP. Single-band EQ echoes go to the DSP windows' bus (AD40 under device 3),
                // not while a curve is being dragged.
                case 0x61:
                    if (app == CommandID.CMD_CODE_APP_AD40) v.iRead_AD40DspCurrentScene(f);
                    else if (app == CommandID.CMD_CODE_APP_PXE) v.iRead_PXEDspCurrentScene(f);
                    else v.iRead_DspCurrentScene(f);
                    refresh(enumCommand.DATA_REFRESH_AUDIOPAGE);
                    break;
                case 0x45:
                case 0x46:
                    // The PXE has no band parser (its window shows m_PXEChanelEdit, set by the edit).
                    if (app == CommandID.CMD_CODE_APP_AD40) v.iRead_AD40DSPEQ(new List<byte>(f));
                    else if (app != CommandID.CMD_CODE_APP_PXE) v.iRead_DSPEQ(new List<byte>(f));
                    if (!VasCMD.isEQRunning)
                        ConnectionModel.Instance.Messager.Send((int)IPAddrHead.AA_CONTROL, app == CommandID.CMD_CODE_APP_AD40 ? 3 : (int)EnumDevice.DEV_MAIN, cmd, f);
                    break;
                case 0x47:
                case 0x48: v.iRead_Compressor(new List<byte>(f)); ConnectionModel.Instance.Messager.Send(f[19] == 0 ? "DYNE" : "DYND"); refresh(enumCommand.DATA_REFRESH_AUDIOPAGE); break;
                case 0x43: v.iRead_InputExpGate(new List<byte>(f)); refresh(enumCommand.DATA_REFRESH_AUDIOPAGE); break;
                case 0x53:
                case 0x54:
                    if (app == CommandID.CMD_CODE_APP_AD40) v.iRead_AD40DSPFlatEQ(new List<byte>(f));
                    else if (vas) v.iRead_DSPFlatEQ(new List<byte>(f));
                    EQFlatRead?.Invoke(app, f[11] + (cmd == 0x54 ? 5 : 0));
                    break;
                case 0x5E: ConnectionModel.Instance.Messager.Send("DYNF"); break;
                // Meter: the level follows the echoed tag.
                case 0xD1:
                    if (app == CommandID.CMD_CODE_APP_AD40) v.miO40DCover.MeterNum = f[12]; else v.miOPXECover.MeterNum = f[12];
                    refresh(enumCommand.DATA_CURRENT_METER_DATA_REFRESH);
                    break;

                case 0x89: v.iread_Password(f); PasswordRead?.Invoke(); break;
                // Fault history and log: one record per reply, its number at 11-12, the record
                // from 13.
                case 0x97: ErrorRecord?.Invoke(f.Skip(13).Take(n - 18).ToArray(), f[11] * 256 + f[12]); break;
                case 0x96: LogRecord?.Invoke(f.Skip(13).Take(n - 18).ToArray()); break;
                case 0x99: ErrorCleared?.Invoke(); break;
                case 0x98: LogCleared?.Invoke(); break;

                case 0x06: dante(addr, f, app, dev); break;
                // Routing reply: the 0x8D payload (Rx channel from 1, on/off, Tx channel, Tx device).
                case 0x8D:
                    if (n < 66)
                        break;
                    string txName = text(f, 13, 16), txDev = text(f, 29, 32);
                    if (v.RemoteTxNames.ContainsKey(dev) && f[11] >= 1 && f[11] <= v.RemoteTxNames[dev].Length)
                    {
                        v.RemoteTxNames[dev][f[11] - 1] = f[12] == 1 ? txName : "";
                        v.RemoteDeviceName[dev][f[11] - 1] = f[12] == 1 ? txDev : "";
                    }
                    RoutingStatus?.Invoke(dev, txDev, txName, f[11] - 1, f[12] == 1);
                    break;
            }
        }

        private void refresh(enumCommand command)
        {
            PageRefresh?.Invoke((int)command);
        }

        /// <summary>
        /// The device acknowledges part k of a split upload with a frame of the upload's command
        /// holding, as the part's own header, the part count at 15 and k at 16; part k + 1 then
        /// goes out. A shorter acknowledgement, or the last part's, ends the upload.
        /// </summary>
        private void upload(byte[] f, Action<int> sendPart, enumCommand done)
        {
            if (sendPart != null && f.Length >= 22 && f[16] + 1 < f[15])
            {
                int next = f[16] + 1;
                // After one 90 ms pacing tick, so a gated sender takes the call, and off the UI
                // thread, as the senders wait 500 ms before a later part.
                Task.Run(() => { Thread.Sleep(100); sendPart(next); });
            }
            else
                refresh(done);
        }

        private void found(string addr, byte[] f, int app, int dev)
        {
            string name = text(f, 11, 16);
            List<byte> pack = new List<byte>(f);
            List<string> faults;
            if (app == CommandID.CMD_CODE_APP_VAS3606_R_CONT)
                faults = FaultInfo.iReadFaultInfo_3606(pack).strList;
            else
            {
                FaultInfo info = new FaultInfo();
                if (app == CommandID.CMD_CODE_APP_VAS3606_R_EX) info.iReadFaultInfo_3606EX(pack);
                else if (app == CommandID.CMD_CODE_APP_64_R2_RFM || app == CommandID.CMD_CODE_APP_64_R2_RPM) info.iReadFaultInfo_RPMSeries(pack);
                else if (app == CommandID.CMD_CODE_APP_AVS_100BGM) info.iReadFaultInfo_BGM(pack);
                else if (app == CommandID.CMD_CODE_APP_AD40) info.iReadFaultInfo_40D(pack);
                else if (app == CommandID.CMD_CODE_APP_PXE) info.iReadFaultInfo_PXE(pack);
                faults = info.strList;
            }
            CVASData.mCVASData.AddToVASDevList(name, app, dev, addr);
            CAVS100Data.mCAVS100Data.AddToVASDevList(name, app, dev, addr);
            DeviceFound?.Invoke(name, app, dev, addr, faults);
        }

        /// <summary>
        /// A Dante reply: device name (32) at 11, then per channel the Rx name (16), the Tx name
        /// (16) and the Tx channel (16) and device (32) its Rx is paired with.
        /// </summary>
        private void dante(string addr, byte[] f, int app, int dev)
        {
            int channels = CDefine.GetDeviceChannel(app);
            if (f.Length < 48 + 80 * channels)
                return;
            string[] rx = new string[channels], tx = new string[channels], pairTx = new string[channels], pairDev = new string[channels];
            for (int i = 0, o = 43; i < channels; i++, o += 80)
            {
                rx[i] = text(f, o, 16);
                tx[i] = text(f, o + 16, 16);
                pairTx[i] = text(f, o + 32, 16);
                pairDev[i] = text(f, o + 48, 32);
            }
            CVASData v = CVASData.mCVASData;
            v.LocalRxNames[dev] = rx;
            v.LocalTxNames[dev] = tx;
            v.RemoteTxNames[dev] = pairTx;
            v.RemoteDeviceName[dev] = pairDev;
            if (DanteDeviceList != null)
                DanteDeviceList[dev.ToString()] = new DanteDeviceInfo(app, dev, text(f, 11, 32), addr, channels);
            ViewModelMessenger.Messenger.Send(ViewModelMessenger.RefreshDante);
        }

        private static string text(byte[] f, int at, int len)
        {
            return UtilCover.bytesToString(f.Skip(at).Take(len).ToArray(), len);
        }
    }
}
