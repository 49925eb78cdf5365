/*
 * Builds binary command frames for the VAS3000 devices and writes them to a Cilent connection,
 * then pings the main GUI window. Most frames come from an LCommand: the method gives it a total
 * length and a command code, sets ID_Machine and Device_ID, and takes the byte array it returns.
 * Some frames are instead laid out byte by byte here. Most methods then XOR the frame into a
 * one-byte checksum stored at a fixed distance from the end. The class keeps no state of its own;
 * the RVC-100D sender also reads lengths and IDs from the shared CVASData.mCVASData.
 */
using System;
using CommLibrary;
using System.Net.Sockets;

namespace VAS3000.Adapter
{
    /// <summary>
    /// Every member is static, so callers never create an instance. A method that gets a null
    /// client builds its frame and skips the send in every method except sendCMD_RVC100DSence.
    /// </summary>
    class CMDSender
    {

        #region struct definition
        /// <summary>
        /// Carries the inputs that GetCutData lays out into one fixed 500-byte frame. Data, the
        /// provision and the counters all land at fixed byte offsets.
        /// </summary>
        [Serializable()]
        public struct CutInfo
        {
            /// <summary>
            /// Payload copied into the frame starting at offset 25. Bytes 495 to 499 are written
            /// after the copy, so any payload bytes that reach them are overwritten. A payload
            /// longer than 475 bytes makes Array.Copy throw.
            /// </summary>
            public byte[] Data;
            public Cilent _Cilent;
            /// <summary>
            /// Only pAppID, pIP and pDeviceID are read from this provision. pIP must hold at least
            /// four bytes.
            /// </summary>
            public DeviceProvision _DeviceProvision;
            /// <summary>
            /// Split into a high and a low byte. Values of 65536 or more lose their upper bits when
            /// the high byte is cast.
            /// </summary>
            public int TotalLength;
            /// <summary>
            /// Written as two bytes, high byte first, the same way as TotalLength.
            /// </summary>
            public int curValidPackageLength;
            /// <summary>
            /// PackageCount and PartIndex are each cast to a single byte, so only their low 8 bits
            /// reach the frame.
            /// </summary>
            public int PackageCount;
            public int PartIndex;
            /// <summary>
            /// Written as two bytes, high then low. For example 0x5A becomes 0x00, 0x5A.
            /// </summary>
            public int CMD;               
        }
        #endregion

        /// <summary>
        /// Lays out one 500-byte frame from a CutInfo and returns it without sending. The layout is
        /// a fixed prefix in bytes 0 to 4, the IDs, command, lengths and counters in bytes 5 to 20,
        /// and the IPv4 bytes in 17 to 20. Bytes 21 to 24 stay zero. The payload starts at 25, then
        /// come the checksum at 495, the device ID at 496 to 497 and two fixed trailer bytes.
        /// </summary>
        public static byte[] GetCutData(CutInfo cutInfo)
        {
            // A new byte array starts zero-filled, so every byte not written below, including 21
            // to 24 and any gap after a short payload, goes out as zero.
            byte[] mData = new byte[500];
            mData[0] = 0x01;
            mData[1] = 0x20;
            mData[2] = 0x03;
            mData[3] = 0x01;
            mData[4] = 0xF4;

            // High byte first: a pAppID of 300 gives 300/256 = 1 and 300%256 = 44, so the bytes
            // are 0x01, 0x2C.
            mData[5] = (byte)(cutInfo._DeviceProvision.pAppID / 256);
            mData[6] = (byte)(cutInfo._DeviceProvision.pAppID % 256);
            mData[7] = 0xFF;
            mData[8] = 0xFE;
            mData[9] = (byte)(cutInfo.CMD / 256);
            mData[10] = (byte)(cutInfo.CMD % 256);
            // TotalLength and curValidPackageLength follow the same high/low split. For example
            // 681 becomes 0x02, 0xA9.
            mData[11] = (byte)(cutInfo.TotalLength / 256);
            mData[12] = (byte)(cutInfo.TotalLength % 256);
            mData[13] = (byte)(cutInfo.curValidPackageLength / 256);
            mData[14] = (byte)(cutInfo.curValidPackageLength % 256);
            mData[15] = (byte)(cutInfo.PackageCount);
            mData[16] = (byte)(cutInfo.PartIndex);
            // The four bytes of pIP are copied in order into bytes 17 to 20.
            mData[17] = cutInfo._DeviceProvision.pIP[0];
            mData[18] = cutInfo._DeviceProvision.pIP[1];
            mData[19] = cutInfo._DeviceProvision.pIP[2];
            mData[20] = cutInfo._DeviceProvision.pIP[3];
          
            // The copy runs before the tail bytes are written, so a long payload cannot overwrite
            // the device ID, trailer or checksum.
            Array.Copy(cutInfo.Data, 0, mData, 25, cutInfo.Data.Length);

            // The tail is written before the checksum loop, so the checksum covers it.
            mData[496] = (byte)(cutInfo._DeviceProvision.pDeviceID / 256);
            mData[497] = (byte)(cutInfo._DeviceProvision.pDeviceID % 256);
            mData[498] = (byte)(0x55);
            mData[499] = (byte)(0x40);

            // Zeroing the checksum slot first means the loop over all 500 bytes yields the XOR of
            // the other 499. Any payload byte copied into slot 495 is cleared here.
            mData[495] = 0x00;
            byte XOR_Check = 0x00;            
            // Plain XOR over the whole frame. For example, if the other 499 bytes XOR to 0x3C,
            // slot 495 receives 0x3C, and XOR-ing the finished frame then gives zero.
            for (int i = 0; i < 500; i++)
            {
                XOR_Check ^= mData[i];
            }
            mData[495] = XOR_Check;

            return mData;
        }
        #region Send functions
        /// <summary>
        /// Sends a frame the caller has already built, with no framing or checksum added here. The
        /// main window is notified even when the client is null.
        /// </summary>
        public static void sendData(byte[] mData, Cilent mcilent)
        {
            // With a null client the frame is dropped silently.
            if (mcilent != null)
                mcilent.sendByte(mData);
            sendMSG_WithoutData_toMainWin(0x52, 0x00);
        }

        /// <summary>
        /// Sends a fixed 17-byte frame that carries no caller data. The main window is notified
        /// only when a client exists and the send was attempted.
        /// </summary>
        public static void sendCMD_scanSystemDevicesID(Cilent mclient)
        {
            // Fixed byte table, sent exactly as written.
            byte[] mData = { 0x01, 0x20, 0x03, 0x00, 0x14, 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x5D, 0x00, 0x00, 0xFF, 0xEE, 0xAA, 0x40 };
            IPProces.printAryByte("Scan system device", mData);
            if (mclient != null)
            {
                mclient.sendByte(mData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Sends a fixed 18-byte frame in which only the application and device IDs vary. No
        /// checksum is computed and the main window is not notified.
        /// </summary>
        public static void sendCMD_getMainInitailizeDevList(Cilent mclient, int appID, int devID)
        {
            // Each ID is split high byte first. appID goes into bytes 5 and 6, devID into bytes 14
            // and 15.
            byte appID_H = (byte)(appID / 256), appID_L = (byte)(appID % 256);
            byte devID_H = (byte)(devID / 256), devID_L = (byte)(devID % 256);
            byte[] mData = { 0x01, 0x20, 0x03, 0x00, 0x12, appID_H, appID_L, 0xFF, 0xFE, 0x00, 0xA3, 0x00, 0x00, 0x5C, devID_H, devID_L, 0xAA, 0x40 };
            if (mclient != null)
                mclient.sendByte(mData);
        }

        //send the Broadcast command
        public static void sendCMD_scanOnlineDevicesID(Cilent mclient)
        {
            // Fixed 22-byte frame, sent unchanged. This method does not notify the main window.
            byte[] mData = { 0x01, 0x20, 0x03, 0x00, 0x14, 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0xFF, 0xEE, 0xAA, 0x40 };
            if (mclient != null)
                mclient.sendByte(mData);
        }

        /// <summary>
        /// Sends a fixed 18-byte frame. Unlike most senders here, it notifies the main window
        /// before writing to the client.
        /// </summary>
        public static void sendDanteRecall(Cilent mcilent)
        {
            byte[] mData = { 0x01, 0x20, 0x03, 0x00, 0x12, 0xFF, 0xFF, 0xFF, 0xFE, 0x00, 0x06, 0x00, 0x00, 0xDD, 0xFF, 0xFF, 0xAA, 0x40 };
            IPProces.printAryByte("Send Dante Recall cmd byte: ", mData);
            if (mcilent != null)
            {
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
                mcilent.sendByte(mData);
            }
        }

        /// <summary>
        /// Builds a 30-byte frame that carries mData and the device serial number, with the
        /// checksum placed at packageLength-2 instead of packageLength-5. flag 0 selects command
        /// code 0x78 and flag 1 selects 0x7C. The machine and device IDs are fixed at 6 and 0
        /// whatever devp holds. The main window is not notified.
        /// </summary>
        public static void sendCMD_FaderGain(byte[] mData, int flag, Cilent mclient, DeviceProvision devp)
        {
            int packageLength = 30;
            LCommand cmd = null;
                       
            if (flag == 0)
                cmd = new LCommand(packageLength, 0x78);
            else if (flag == 1)
                cmd = new LCommand(packageLength, 0x7C);

            // These IDs are set before getPackage_withDataArray is called, as in every
            // LCommand-based method in this class.
            cmd.ID_Machine = 6;
            cmd.Device_ID = 0;

            byte[] cmdData = new byte[packageLength];
            cmdData = cmd.getPackage_withDataArray(mData,false);  
            // Five serial-number bytes start at Length-7. In a 30-byte frame that is offsets 23 to
            // 27, just before the checksum slot 28.
            Array.Copy(devp.pDevSNONumber, 0, cmdData, cmdData.Length - 7, 5);

            // Starting from byte 0 and skipping index packageLength-2 gives the XOR of every byte
            // except the checksum slot. For example, if those 29 bytes XOR to 0x5B, slot 28
            // receives 0x5B.
            byte XOR_Check = cmdData[0];
            for (int i = 1; i < packageLength; i++)
            {
                if (i != packageLength - 2)
                    XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 2] = XOR_Check;

            if (mclient != null)
            {
                mclient.sendByte(cmdData);
            }
        }

        /// <summary>
        /// Wraps mData in an 18-byte frame with command code 0x78 and the caller's IDs. It stores
        /// the checksum at offset 13, logs the frame, and notifies the main window before sending.
        /// </summary>
        public static void sendCMD_40DChanelDYN(byte[] mData, Cilent mclient, int appid, int devid)
        {
            int packageLength = 18;
            LCommand cmd = null;   
            cmd = new LCommand(packageLength, 0x78);
            cmd.ID_Machine = appid;
            cmd.Device_ID = devid;

            byte[] cmdData = new byte[packageLength];
            cmdData = cmd.getPackage_withDataArray(mData, false);
            
            // The loop below also visits index packageLength-5. Seeding with that byte cancels its
            // old value, so the result is the XOR of the other 17 bytes. For example, with slot
            // value 0x07 and the other bytes XOR-ing to 0x3C, the result is 0x07 ^ 0x07 ^ 0x3C =
            // 0x3C.
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check; 
            IPProces.printAryByte("send dyn command ---", cmdData);

            if (mclient != null)
            {
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
                mclient.sendByte(cmdData);
            }
        }
        /// <summary>
        /// Same steps as sendCMD_40DChanelDYN, but in a 30-byte frame with the checksum at offset
        /// 25. flag 0 selects command code 0x47 and any other value selects 0x48.
        /// </summary>
        public static void sendCMD_ChanelDYN(byte[] mData, int flag, Cilent mclient, int appid, int devid)
        {
            int packageLength = 30;
            LCommand cmd = null;
            if (flag == 0)
                cmd = new LCommand(packageLength, 0x47);
            else
                cmd = new LCommand(packageLength, 0x48);

            cmd.ID_Machine = appid;
            cmd.Device_ID = devid;
            
            byte[] cmdData = new byte[packageLength];
            cmdData = cmd.getPackage_withDataArray(mData, false);

            // Same seed-and-cancel XOR as above. Slot 25 ends up holding the XOR of the other 29
            // bytes.
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
            IPProces.printAryByte("send dyn command ---", cmdData);

            if (mclient != null)
            {
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
                mclient.sendByte(cmdData);
            }  
        }

        /// <summary>
        /// Wraps mData in a 29-byte frame with command code 0x43, checksum at offset 24. The frame
        /// is written to the debug output as hex, then sent, then the main window is notified.
        /// </summary>
        public static void sendCMD_InputGateExp(byte[] mData, Cilent mclient,  int appID, int devid)
        {
            int packageLength = 29;
            LCommand cmd = new LCommand(packageLength, 0x43);
            cmd.ID_Machine = appID;
            cmd.Device_ID = devid;

            byte[] cmdData = new byte[packageLength];
            cmdData = cmd.getPackage_withDataArray(mData, false);

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;

            System.Diagnostics.Debug.WriteLine("sendCMD_InputGateExp" + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mclient != null)
            {
                mclient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);             
            }           
        }

        /// <summary>
        /// Produces the same frame as sendCMD_ChanelEQ called with flag 0: 30 bytes, command code
        /// 0x45, checksum at offset 25.
        /// </summary>
        public static void sendCMD_40DChanelEQ(byte[] meqData, Cilent mclient, int appID, int devid)
        {
            int packageLength = 30;
            LCommand cmd = null;
            cmd = new LCommand(packageLength, 0x45);
            cmd.ID_Machine = appID; 
            cmd.Device_ID = devid;

            byte[] cmdData = new byte[packageLength];
            cmdData = cmd.getPackage_withDataArray(meqData, false);

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;

            System.Diagnostics.Debug.WriteLine(" sendCMDEQ-------------- " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mclient != null)
            {
                mclient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// 30-byte EQ frame. flag 0 selects command code 0x45 and any other value selects 0x46. The
        /// checksum is computed at offset 25 after the package is built, so it covers the EQ bytes.
        /// </summary>
        public static void sendCMD_ChanelEQ(byte[] meqData,int flag, Cilent mclient, int appID, int devid)
        {
            int packageLength = 30;
            LCommand cmd = null;
            if (flag == 0)
                cmd = new LCommand(packageLength, 0x45);
            else
                cmd = new LCommand(packageLength, 0x46); 
          
            cmd.ID_Machine = appID;
            cmd.Device_ID = devid;
            byte[] cmdData = new byte[packageLength];
            cmdData = cmd.getPackage_withDataArray(meqData, false);
            
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;

            System.Diagnostics.Debug.WriteLine(" sendCMDEQ-------------- " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mclient != null)
            {
                mclient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Builds a 23-byte frame with no payload, command code 0x52, checksum at offset 18. It
        /// sends the frame without notifying the main window.
        /// </summary>
        public static void sendCMD_Ack(Cilent mClient, int appID, int devID)
        {
            int packageLength = 23;
            LCommand cmd = new LCommand(packageLength, 0x52);
            
            cmd.ID_Machine = appID;
            cmd.Device_ID = devID;
            byte[] cmdData = new byte[packageLength];
            // getPackage_withoutDataArray replaces the array allocated above. The checksum loop
            // indexes up to packageLength-1, so the returned frame must be at least packageLength
            // bytes long.
            cmdData = cmd.getPackage_withoutDataArray();
          

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {

                XOR_Check ^= cmdData[i];
            }

            cmdData[packageLength - 5] = XOR_Check;
            string Hex = UtilCover.byteToHexStr(cmdData, cmdData.Length);
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
            }
        }
        /// <summary>
        /// Builds a 21-byte frame with command code 0x59 and fixed IDs 6 and 0. It copies the
        /// five-byte serial from devp into offsets 14 to 18 before the checksum is computed.
        /// </summary>
        public static void sendCMD_GetDeviceInfo(Cilent mClient, DeviceProvision devp)
        {
            int packageLength = 21;
            LCommand cmd = new LCommand(packageLength, 0x59);
          
            cmd.ID_Machine = 6;
            cmd.Device_ID = 0;
            byte[] cmdData = new byte[packageLength];
            cmdData = cmd.getPackage_withoutDataArray();
            // devp.pDevSNONumber must hold at least five bytes or Array.Copy throws.
            Array.Copy(devp.pDevSNONumber, 0, cmdData, cmdData.Length - 7, 5);

            // As in sendCMD_FaderGain the serial fills bytes 14–18, so the checksum goes at
            // packageLength-2.
            byte XOR_Check = cmdData[packageLength - 2];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 2] = XOR_Check; 
      
            System.Diagnostics.Debug.WriteLine("Send  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));

            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Builds a 22-byte frame by passing findex to the int overload of
        /// getPackage_withoutDataArray. flag 0 selects command code 0x53, any other value 0x54. No
        /// checksum is added here, so the frame goes out as LCommand returned it.
        /// </summary>
        public static void sendCMD_EQ_Flat(int findex, int flag, Cilent mclient, int appid, int devid)
        {
            int packageLength = 22;
            LCommand cmd = null;
            if (flag == 0)
                cmd = new LCommand(packageLength, 0x53);
            else
                cmd = new LCommand(packageLength, 0x54);

            cmd.ID_Machine = appid;
            cmd.Device_ID = devid;
            byte[] cmdData = new byte[packageLength];
            cmdData = cmd.getPackage_withoutDataArray(findex);

            IPProces.printAryByte("send cmd eqflat ", cmdData);
            if (mclient != null)
            {
                mclient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }

        }
        /// <summary>
        /// Same as sendCMD_EQ_Flat except that the command code is always 0xB7.
        /// </summary>
        public static void sendCMD_40DEQ_Flat(int findex, int flag, Cilent mclient, int appid, int devid)
        {
            int packageLength = 22;
            LCommand cmd = null;
            cmd = new LCommand(packageLength, 0xB7);

            cmd.ID_Machine = appid;
            cmd.Device_ID = devid;
            byte[] cmdData = new byte[packageLength];
            cmdData = cmd.getPackage_withoutDataArray(findex);

            IPProces.printAryByte("send cmd eqflat ", cmdData);
            if (mclient != null)
            {
                mclient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Builds a 21-byte frame with no payload, command code 0x61 and the checksum at offset 16.
        /// The same shape with one or two extra bytes at offsets 11 and 12 is used by the meter,
        /// mute, 48V and MIC senders below.
        /// </summary>
        public static void sendCMD_recallDSPSence(Cilent mClient, int appid, int devid)
        {
            int packageLength = 21;
            LCommand cmd = new LCommand(packageLength, 0x61);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = appid;
            cmd.Device_ID = devid;
            cmdData = cmd.getPackage_withoutDataArray();

            // Seeding with slot 16 cancels its previous content, so slot 16 ends up holding the
            // XOR of the other 20 bytes.
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;  

            System.Diagnostics.Debug.WriteLine("send  dsp recall  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }

        }

        /// <summary>
        /// Sends a 21-byte frame with command code 0xd1 and tag at offset 11. The checksum is at
        /// offset 16.
        /// </summary>
        public static void sendCMD_recallMeter(Cilent mClient, int appid, int devid, int tag)
        {
            int packageLength = 21;
            LCommand cmd = new LCommand(packageLength, 0xd1);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = appid;
            cmd.Device_ID = devid;
            cmdData = cmd.getPackage_withoutDataArray();

            // The tag is written before the checksum loop so the checksum covers it. Only its low
            // 8 bits are kept.
            cmdData[11] = (byte)tag; 
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check; 

            System.Diagnostics.Debug.WriteLine("send  dsp recall  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }

        }


        /// <summary>
        /// 21-byte frame with command code 0x65. The low byte of flag goes to offset 11 and the
        /// checksum to offset 16.
        /// </summary>
        public static void sendCMD_40D_Mute(Cilent mClient, int appid, int devid, int flag)
        {
            int packageLength = 21;
            LCommand cmd = new LCommand(packageLength, 0x65);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = appid;
            cmd.Device_ID = devid;
            cmdData = cmd.getPackage_withoutDataArray();

            // Must come before the checksum loop. Writing it after would leave a checksum that
            // does not match the frame.
            cmdData[11] = (byte)flag; 
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check; 

            System.Diagnostics.Debug.WriteLine("send  dsp recall  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }

        }

        /// <summary>
        /// 21-byte frame with command code 0xD7. index1 and index2 are stored as single bytes at
        /// offsets 11 and 12, then the checksum is written at offset 16.
        /// </summary>
        public static void sendCMD_40D_48V(Cilent mClient, int appid, int devid, int index1,int index2)
        {
            int packageLength = 21;
            LCommand cmd = new LCommand(packageLength, 0xD7);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = appid;
            cmd.Device_ID = devid;
            cmdData = cmd.getPackage_withoutDataArray();

            // Both indices are truncated to their low byte. For example 260 is stored as 4.
            cmdData[11] = (byte)index1;
            cmdData[12] = (byte)index2; 
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;

            System.Diagnostics.Debug.WriteLine("send  dsp recall  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }

        }

        /// <summary>
        /// Same layout as sendCMD_40D_48V with command code 0xD8: two one-byte indices at offsets
        /// 11 and 12, checksum at offset 16.
        /// </summary>
        public static void sendCMD_40D_MIC(Cilent mClient, int appid, int devid, int index1, int index2)
        {
            int packageLength = 21;
            LCommand cmd = new LCommand(packageLength, 0xD8);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = appid;
            cmd.Device_ID = devid;
            cmdData = cmd.getPackage_withoutDataArray();

            cmdData[11] = (byte)index1;
            cmdData[12] = (byte)index2;
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;

            System.Diagnostics.Debug.WriteLine("send  dsp recall  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }

        }



        /// <summary>
        /// 18-byte frame with no payload, command code 0x5B, IDs taken from devp, checksum at
        /// offset 13.
        /// </summary>
        public static void sendCMD_RecallVAS3606(Cilent mClient, DeviceProvision devp)
        {
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0x5B);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;

            System.Diagnostics.Debug.WriteLine(" 发送recall  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Same as sendCMD_RecallVAS3606 with command code 0xc9.
        /// </summary>
        public static void sendCMD_RecallRPM_Data(Cilent mClient, DeviceProvision devp)
        {
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0xc9);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check; 
            System.Diagnostics.Debug.WriteLine(" 发送recall  RPM recall" + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Lays out a frame by hand around mData: an 11-byte header, the payload from offset 11,
        /// then four fixed trailer bytes. For 100 payload bytes the frame is 115 bytes, with the
        /// payload at 11 to 110 and the trailer at 111 to 114. No checksum is computed, and
        /// totalCount is not read.
        /// </summary>
        public static void sendCMD_LoadtoVASRPM_PartI(byte[] mData, Cilent mcilent, DeviceProvision devp, int index, int totalCount)
        {
            // Both branches compute the same length, mData.Length plus 11 header bytes plus 4
            // trailer bytes.
            int mDataLen = 0;
            if (index == 0)
            {
                mDataLen = mData.Length + 11 + 4;
            }
            else
            {
                mDataLen = mData.Length + 11 + 4;
            }
            byte[] cmdData = new byte[mDataLen];

            cmdData[0] = 0x01;
            cmdData[1] = 0x20;
            cmdData[2] = 0x03;
            cmdData[3] = 0x06;
            cmdData[4] = 0x1F;
            cmdData[5] = (byte)(devp.pAppID / 256);
            cmdData[6] = (byte)(devp.pAppID % 256);
            cmdData[7] = (byte)(devp.pDeviceID / 256);
            cmdData[8] = (byte)(devp.pDeviceID % 256);
            // Bytes 9 and 10 end up zero in both branches, because a new array is zero-filled and
            // the else branch writes zeros explicitly. So index changes only the log label.
            if (index == 0)
            {
                Array.Copy(mData, 0, cmdData, 11, mData.Length);
            }
            else
            {
                cmdData[9] = 0x00;
                cmdData[10] = 0x00;
                Array.Copy(mData, 0, cmdData, 11, mData.Length);
            }

            // The trailer is placed relative to mDataLen, so it always sits directly after the
            // payload whatever the payload length.
            cmdData[mDataLen - 4] = 0xFF;
            cmdData[mDataLen - 3] = 0xFE;
            cmdData[mDataLen - 2] = 0x55;
            cmdData[mDataLen - 1] = 0x40;
            IPProces.printAryByte("send CMD_Loadto VAS RPM_PartI " + index, cmdData);
            if (mcilent != null)
            {                
                mcilent.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }


        /// <summary>
        /// Sends an 18-byte frame with command code 0xB4 exactly as LCommand returns it. No
        /// checksum is computed here.
        /// </summary>
        public static void sendCMD_DefaultSet3606_series(Cilent mClient, int appID, int devID)
        {
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0xB4);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = appID;
            cmd.Device_ID = devID;

            cmdData = cmd.getPackage_withoutDataArray();


            System.Diagnostics.Debug.WriteLine(" send defaultset 3606series  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }

        }

        /// <summary>
        /// Same as sendCMD_DefaultSet3606_series with command code 0xcc. It logs the same debug
        /// label.
        /// </summary>
        public static void sendCMD_DefaultSetRPFM_series(Cilent mClient, int appID, int devID)
        {
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0xcc);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = appID;
            cmd.Device_ID = devID;

            cmdData = cmd.getPackage_withoutDataArray();


            System.Diagnostics.Debug.WriteLine(" send defaultset 3606series  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }

        }


        /// <summary>
        /// Same layout as sendCMD_LoadtoVASRPM_PartI (11-byte header, payload at 11, four trailer
        /// bytes, no checksum), but byte 4 of the header is 0x85 instead of 0x1F.
        /// </summary>
        public static void sendCMD_LoadtoVASRPM_PartII(byte[] mData, Cilent mcilent, DeviceProvision devp, int index, int totalCount)
        {
            int mDataLen = 0;
            if (index == 0)
            {
                mDataLen = mData.Length + 11 + 4;
            }
            else
            {
                mDataLen = mData.Length + 11 + 4;
            }
            byte[] cmdData = new byte[mDataLen];

            // Only byte 4 differs from the PartI header. Bytes 5 to 8 carry pAppID and pDeviceID,
            // each high byte first.
            cmdData[0] = 0x01;
            cmdData[1] = 0x20;
            cmdData[2] = 0x03;
            cmdData[3] = 0x06;
            cmdData[4] = 0x85;
            cmdData[5] = (byte)(devp.pAppID / 256);
            cmdData[6] = (byte)(devp.pAppID % 256);
            cmdData[7] = (byte)(devp.pDeviceID / 256);
            cmdData[8] = (byte)(devp.pDeviceID % 256);
            if (index == 0)
            {
                Array.Copy(mData, 0, cmdData, 11, mData.Length);
            }
            else
            {
                cmdData[9] = 0x00;
                cmdData[10] = 0x00;
                Array.Copy(mData, 0, cmdData, 11, mData.Length);
            }

            cmdData[mDataLen - 4] = 0xFF;
            cmdData[mDataLen - 3] = 0xFE;
            cmdData[mDataLen - 2] = 0x55;
            cmdData[mDataLen - 1] = 0x40;
            IPProces.printAryByte("send CMD_Loadto VAS RPM_PartII " + index, cmdData);
            if (mcilent != null)
            {
                mcilent.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Lays out an 18-byte frame by hand, without LCommand. The application ID goes to bytes 5
        /// and 6, pageIndex to 11 and 12, the device ID to 14 and 15, and the checksum to 13.
        /// </summary>
        public static void sendCMD_RecallBGMListPage(int pageIndex, Cilent mcilent, int pAppID, int pDeviceID)
        {
            int mDataLen = 18;

            byte[] cmdData = new byte[mDataLen];

            cmdData[0] = 0x01;
            cmdData[1] = 0x20;
            cmdData[2] = 0x03;
            cmdData[3] = 0x00;
            cmdData[4] = 0x12;
            cmdData[5] = (byte)(pAppID / 256);
            cmdData[6] = (byte)(pAppID % 256);
            cmdData[7] = 0xFF;
            cmdData[8] = 0xFE;
            cmdData[9] = (byte)(0x00);
            cmdData[10] = (byte)(0xDC);
            // High byte first: page 3 gives 0x00, 0x03, and page 300 gives 0x01, 0x2C.
            cmdData[11] = (byte)(pageIndex / 256);
            cmdData[12] = (byte)(pageIndex % 256);
            cmdData[mDataLen - 4] = (byte)(pDeviceID / 256);
            cmdData[mDataLen - 3] = (byte)(pDeviceID % 256);
            cmdData[mDataLen - 2] = 0xAA;
            cmdData[mDataLen - 1] = 0x40;

            // Slot 13 is still zero here, so seeding with it and looping over all 18 bytes gives
            // the XOR of the other 17.
            byte XOR_Check = cmdData[mDataLen - 5];
            for (int i = 0; i < mDataLen; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[mDataLen - 5] = XOR_Check;

            if (mcilent != null)
            {                
                mcilent.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);                
            }
           
        }

        /// <summary>
        /// Same hand-built layout as the VAS RPM loaders, with header bytes 3 and 4 set to 0x02 and
        /// 0xA9. The first part (index 0) carries 0x00, 0x5A in bytes 9 and 10, and later parts
        /// carry zeros there. No checksum is computed.
        /// </summary>
        public static void sendCMD_LoadtoVAS3606(byte[] mData, Cilent mcilent, DeviceProvision devp, int index, int totalCount)
        {
            int mDataLen = 0;
            if (index == 0)
            {
                mDataLen = mData.Length + 11 + 4;
            }
            else
            {
                mDataLen = mData.Length + 11 + 4;
            }

            byte[] cmdData = new byte[mDataLen];

            cmdData[0] = 0x01;
            cmdData[1] = 0x20;
            cmdData[2] = 0x03;
            cmdData[3] = 0x02;
            cmdData[4] = 0xA9;
            cmdData[5] = (byte)(devp.pAppID / 256);
            cmdData[6] = (byte)(devp.pAppID % 256);
            cmdData[7] = (byte)(devp.pDeviceID / 256);
            cmdData[8] = (byte)(devp.pDeviceID % 256);
            // Only the first part of a multi-part load is marked in bytes 9 and 10. The caller
            // supplies index, and index 0 means the first part.
            if (index == 0)
            {
                cmdData[9] = 0x00;
                cmdData[10] = 0x5A;
                Array.Copy(mData, 0, cmdData, 11, mData.Length);
            }
            else
            {
                cmdData[9] = 0x00;
                cmdData[10] = 0x00;
                Array.Copy(mData, 0, cmdData, 11, mData.Length);
            }

            cmdData[mDataLen - 4] = 0xFF;
            cmdData[mDataLen - 3] = 0xFE;
            cmdData[mDataLen - 2] = 0x55;
            cmdData[mDataLen - 1] = 0x40;
            IPProces.printAryByte("send_VAS_2406_Data " + index, cmdData);

            if (mcilent != null){
                mcilent.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
            
        }

        /// <summary>
        /// 18-byte frame with command code 0xde. pageindex goes to offsets 11 and 12, then the
        /// checksum to offset 13.
        /// </summary>
        public static void sendCMD_Recall100RFL(Cilent mClient, DeviceProvision devp, int pageindex)
        {
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0xde);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
            // The page number is written after the package is built and before the checksum, so
            // the checksum covers it.
            cmdData[11] = (byte)(pageindex / 256);
            cmdData[12] = (byte)(pageindex % 256);

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
            System.Diagnostics.Debug.WriteLine(" 发送recall  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }
        /// <summary>
        /// 18-byte frame with no payload, command code 0xe1, checksum at offset 13.
        /// </summary>
        public static void sendCMD_RFLSD(Cilent mClient, DeviceProvision devp)
        {
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0xe1);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
        
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
            System.Diagnostics.Debug.WriteLine(" 发送recall  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Uses LCommand to build an 18-byte frame with command code 0xdc. Like
        /// sendCMD_RecallBGMListPage it puts the page at offsets 11 and 12 and the checksum at
        /// offset 13.
        /// </summary>
        public static void sendCMD_RecallBGMList(Cilent mClient, DeviceProvision devp, int pageindex)
        {
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0xdc);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
            cmdData[11] = (byte)(pageindex / 256);
            cmdData[12] = (byte)(pageindex % 256);

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check; 
            System.Diagnostics.Debug.WriteLine(" 发送recall  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }
        /// <summary>
        /// 19-byte frame with command code 0xdf. selectIndex goes to offsets 11 and 12 and playTag
        /// to 13. Because the frame is one byte longer, the checksum moves to offset 14.
        /// </summary>
        public static void sendCMD_RECplay(Cilent mClient, DeviceProvision devp, int selectIndex, byte playTag)
        {
            int packageLength = 19;
            LCommand cmd = new LCommand(packageLength, 0xdf);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
            cmdData[11] = (byte)(selectIndex / 256);
            cmdData[12] = (byte)(selectIndex % 256);
            // playTag sits at offset 13, which in the 18-byte frames is the checksum slot. That is
            // why this frame is 19 bytes and its checksum is at 14.
            cmdData[13] = playTag;
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check; 
            System.Diagnostics.Debug.WriteLine(" 发送Play CMD  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }
        /// <summary>
        /// 18-byte frame with command code 0xe0. selectIndex goes to offsets 11 and 12, then the
        /// checksum to offset 13.
        /// </summary>
        public static void sendCMD_RECstop(Cilent mClient, DeviceProvision devp, int selectIndex)
        {
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0xe0);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
            cmdData[11] = (byte)(selectIndex / 256);
            cmdData[12] = (byte)(selectIndex % 256);
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check; 
            System.Diagnostics.Debug.WriteLine(" 发送Stop CMD  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Sends a frame the caller has already built without changing it. index appears only in
        /// the debug log.
        /// </summary>
        public static void sendCMD_LoadtoAH(byte[] mData, Cilent mcilent, int index)
        { 
            IPProces.printAryByte("send_AH_1504_Data " + index, mData);
           
            if (mcilent != null)
            {
                mcilent.sendByte(mData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Same pass-through as sendCMD_LoadtoAH with a different log label.
        /// </summary>
        public static void sendCMD_LoadtoDS08(byte[] mData, Cilent mcilent, int index)
        { 
            IPProces.printAryByte("send_DS08_Data " + index, mData);
         
            if (mcilent != null)
            {
                mcilent.sendByte(mData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }

        }

        // 3606 VAS Surveilance
        public static void sendCMD_Recall3606Surveilance(Cilent mClient, DeviceProvision devp)
        {
            // 18-byte frame with no payload, command code 0x62, checksum at offset 13.
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0x62);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
            System.Diagnostics.Debug.WriteLine(" 发送recall Surveilance " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }
        // 64 RPM Surveilance

        public static void sendCMD_Recall64RPMSurveilance(Cilent mClient, DeviceProvision devp)
        {
            // Same shape as sendCMD_Recall3606Surveilance with command code 0xcb.
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0xcb);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
            System.Diagnostics.Debug.WriteLine(" 发送recall Surveilance 64rpmsurveilance " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Builds a 22-byte frame with command code 0xca and copies mData into it at offset 11
        /// before computing the checksum at offset 17. The frame is logged only when a client
        /// exists.
        /// </summary>
        public static void sendCMD_Loadto64RPMSurveilance(byte[] mData, Cilent mClient, DeviceProvision devp)
        {
            int packageLength = 22;
            LCommand cmd = new LCommand(packageLength, 0xca);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
            // Writing mData after getPackage_withoutDataArray and before the checksum loop means
            // the payload is covered by the checksum. Array.Copy throws if 11 + mData.Length is
            // larger than the returned frame.
            Array.Copy(mData, 0, cmdData, 11, mData.Length);

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
            if (mClient != null)
            {
                IPProces.printAryByte("save data to 64 rpm survicace", cmdData);
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Same steps as sendCMD_Loadto64RPMSurveilance, but the frame is 23 bytes with command
        /// code 0x63 and the checksum at offset 18.
        /// </summary>
        public static void sendCMD_Loadto40DSurveilance(byte[] mData, Cilent mClient, DeviceProvision devp)
        {
            int packageLength = 23;
            LCommand cmd = new LCommand(packageLength, 0x63);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
            Array.Copy(mData, 0, cmdData, 11, mData.Length);

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
            if (mClient != null)
            {
                IPProces.printAryByte("save data to 64 rpm survicace", cmdData);
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Same as sendCMD_Loadto40DSurveilance except that the frame is 26 bytes and the checksum
        /// is at offset 21.
        /// </summary>
        public static void sendCMD_LoadtoPXESurveilance(byte[] mData, Cilent mClient, DeviceProvision devp)
        {
            int packageLength = 26;
            LCommand cmd = new LCommand(packageLength, 0x63);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
            Array.Copy(mData, 0, cmdData, 11, mData.Length);

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
            if (mClient != null)
            {
                IPProces.printAryByte("save data to 64 rpm survicace", cmdData);
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Same as the other fixed-length surveillance loaders, with a 27-byte frame and the
        /// checksum at offset 22.
        /// </summary>
        public static void sendCMD_Loadto100BGMSurveilance(byte[] mData, Cilent mClient, DeviceProvision devp)
        {
            int packageLength = 27;
            LCommand cmd = new LCommand(packageLength, 0x63);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
            Array.Copy(mData, 0, cmdData, 11, mData.Length);

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
            if (mClient != null)
            {
                IPProces.printAryByte("save data to 100BGM survicace", cmdData);
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        } 

        /// <summary>
        /// General form of the surveillance loaders, with the frame length derived from the payload
        /// instead of fixed.
        /// </summary>
        public static void sendCMD_LoadtoSurveilance(byte[] mData, Cilent mClient, DeviceProvision devp)
        {
            // mData plus 21 bytes. A 10-byte payload gives a 31-byte frame, with the payload at
            // offsets 11 to 20 and the checksum at offset 26.
            int packageLength = mData.Length + 16 + 5;
            LCommand cmd = new LCommand(packageLength, 0x63);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
            // Copying at 11 and then computing the checksum keeps the payload inside the
            // checksummed range.
            Array.Copy(mData, 0, cmdData, 11, mData.Length);

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
            IPProces.printAryByte("send load to Surveilance ", cmdData);
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        //3606 MS Timer Set
        public static void sendCMD_Recall3606MSTimerSet(Cilent mClient, DeviceProvision devp)
        {
            // 18-byte frame with no payload, command code 0xa4, checksum at offset 13.
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0xa4);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();


            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;             
            System.Diagnostics.Debug.WriteLine(" 发送load MSGTimer ConfigFrom PC " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }


        //3606 DSP command
        public static void sendCMD_DSPdefault(Cilent mClient, DeviceProvision devp)
        {
            // 18-byte frame with no payload, command code 0x5e, checksum at offset 13.
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0x5e);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;

            System.Diagnostics.Debug.WriteLine(" 发送DSP default " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        //3606 zone preset command
        public static void sendCMD_Recall3606ZonePreset(Cilent mClient, DeviceProvision devp)
        {
            // 18-byte frame with no payload, command code 0x57, checksum at offset 13.
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0x57);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
          
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;             
           
            System.Diagnostics.Debug.WriteLine(" 发送recall ZonePreset " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Sends one large 2729-byte frame with command code 0x56. mData is copied at offset 11 and
        /// the checksum is written at offset 2724. The CutInfo it fills in is not passed to
        /// GetCutData or to the client; only cmdData is sent.
        /// </summary>
        public static void sendCMD_Loadto3606ZonePreset(byte[] mData, Cilent mClient, DeviceProvision devp)
        {
            // With a fixed length, mData must fit within the returned frame from offset 11 onward,
            // or Array.Copy throws.
            int packageLength = 2729;
            LCommand cmd = new LCommand(packageLength, 0x56);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
            Array.Copy(mData, 0, cmdData, 11, mData.Length);

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;

            IPProces.printAryByte("发送load to 3606 ZonePreset ", cmdData);

            CutInfo _CutInfo = new CutInfo()
            {
                _DeviceProvision = new DeviceProvision()
                {
                    pAppID = devp.pAppID,
                    pDeviceID = devp.pDeviceID
                },
                TotalLength = 681,
                PackageCount = CDefine.gPKCount(681),
                CMD = 0x5A,
            };
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        #region Network Routing
        /// <summary>
        /// 67-byte frame with command code 0x8d that carries mdata. No checksum is computed here,
        /// so the frame goes out as getPackage_withDataArray returned it.
        /// </summary>
        public static void sendNetworkRouting(Cilent mcilent, DeviceProvision devp, byte[] mdata)
        {
            int packageLength = 67;
            LCommand cmd = new LCommand(packageLength, 0x8d);
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            byte[] cmdData = new byte[packageLength];
            cmdData = cmd.getPackage_withDataArray(mdata,false); 

            IPProces.printAryByte("Send Network Routing: ", cmdData);
            if (mcilent != null)
            {
                mcilent.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
                
        }
        #endregion

        /// <summary>
        /// 20-byte frame with no payload, command code 0x98, checksum at offset 15.
        /// </summary>
        public static void sendClearLoginDevice(Cilent mClient, DeviceProvision devp)
        {
            int packageLength = 20;
            LCommand cmd = new LCommand(packageLength, 0x98);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
          
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check; 
            
            System.Diagnostics.Debug.WriteLine(" 发送clear Log Message " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Every caller in this class passes 0x52 and 0x00. The window class name comes from
        /// CDefine.VASGUIClass, and the message number is fixed at 1281.
        /// </summary>
        public static void sendMSG_WithoutData_toMainWin(int hCMD, int lCMD)
        {
            sendMsgWithoutData(CDefine.VASGUIClass, 1281, hCMD, lCMD);
        }

        /// <summary>
        /// Finds a top-level window by class name and sends it message MSG, with hCMD and lCMD
        /// carried in a COPYDATASTRUCT. If no such window exists, the method only writes a debug
        /// line and returns.
        /// </summary>
        public static void sendMsgWithoutData(string strClass, int MSG, int hCMD, int lCMD)
        {

            // Passing null as the window title makes FindWindow match on class name alone. It
            // returns IntPtr.Zero when no window of that class exists.
            IntPtr preWinHandle = MessageHelper.FindWindow(strClass, null);
            if (preWinHandle == IntPtr.Zero)
            {
                System.Diagnostics.Debug.WriteLine("No find the window, " + strClass + "   the handle is null");
            }
            else
            {
                // Only the two command fields are filled. hData is IntPtr.Zero, so no payload
                // travels with the message.
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                cds.preWph = hCMD;
                cds.preWpl = lCMD;
                cds.hData = IntPtr.Zero;
                // The value returned by SendMessage is stored but never checked.
                IntPtr result = MessageHelper.SendMessage(preWinHandle, MSG, IntPtr.Zero, ref cds);
            }
        }

        /// <summary>
        /// 20-byte frame with no payload, command code 0x96, checksum at offset 15.
        /// </summary>
        public static void SendLogMessageFromDevice(Cilent mClient, DeviceProvision devp)
        {
            int packageLength = 20;
            LCommand cmd = new LCommand(packageLength, 0x96);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
          
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check; 
            
            System.Diagnostics.Debug.WriteLine(" 发送recall Log Message " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Wraps data in a frame with command code 0xC8. Its length is the payload plus 18, so 40
        /// bytes of data give a 58-byte frame with the checksum at offset 53.
        /// </summary>
        public static void sendLoadRPMDataToDevice_normal(byte[] data, Cilent mClient, DeviceProvision devp)
        {
            // The length grows with the payload, so the checksum slot, packageLength-5, always
            // falls at the same distance from the end.
            int packageLength = data.Length + 15+3;
            LCommand cmd = new LCommand(packageLength, 0xC8);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withDataArray(data, false);
          
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
            
            System.Diagnostics.Debug.WriteLine(" send normal load rpm data to device " + UtilCover.byteToHexStr(cmdData, cmdData.Length)); if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// 20-byte frame with command code 0x99, checksum at offset 15. It logs the same debug
        /// label as sendClearLoginDevice.
        /// </summary>
        public static void sendClearErrorinDevice(Cilent mClient, DeviceProvision devp)
        {
            int packageLength = 20;
            LCommand cmd = new LCommand(packageLength, 0x99);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check; 
            
            System.Diagnostics.Debug.WriteLine(" 发送clear Log Message " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }


        /// <summary>
        /// 20-byte frame with no payload, command code 0x97, checksum at offset 15.
        /// </summary>
        public static void SendGetErrorMsgFromDevice(Cilent mClient, DeviceProvision devp)
        {
            int packageLength = 20;
            LCommand cmd = new LCommand(packageLength, 0x97);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
          
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check; 
            
            System.Diagnostics.Debug.WriteLine(" 发送recall Error Message " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }


        //3606 System Initialize
        public static void SendSystemInitialize(Cilent mClient, DeviceProvision devp)
        {
            // 20-byte frame with no payload, command code 0x5C, checksum at offset 15.
            int packageLength = 20;
            LCommand cmd = new LCommand(packageLength, 0x5C);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
            
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
            System.Diagnostics.Debug.WriteLine(" 发送 System Initialize " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// 20-byte frame with command code 0x51. flag goes to offset 11 and the checksum to offset
        /// 15. The main window is not notified after sending.
        /// </summary>
        public static void SendCMD_FreqKHz20Enable(Cilent mClient, int appid, int devid, byte flag)
        {
            int packageLength = 20;
            LCommand cmd = new LCommand(packageLength, 0x51);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = appid;
            cmd.Device_ID = devid;

            cmdData = cmd.getPackage_withoutDataArray();
            // flag is written before the checksum loop so the checksum covers it.
            cmdData[11] = flag;

            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
            System.Diagnostics.Debug.WriteLine(" 发送 freqkhz20 enabled  " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
            }
        }

        //System read Password
        public static void SendReadPassword(Cilent mClient, DeviceProvision devp)
        {
            // 20-byte frame with command code 0x89, sent as LCommand returns it, with no local
            // checksum. The IDs come from devp.
            int packageLength = 20;
            LCommand cmd = new LCommand(packageLength, 0x89);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            cmdData = cmd.getPackage_withoutDataArray();
            
            System.Diagnostics.Debug.WriteLine(" 发送 System read Password " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        /// <summary>
        /// Overload that builds the same 0x89 frame without a DeviceProvision, using fixed IDs.
        /// </summary>
        public static void SendReadPassword(Cilent mClient)
        {
            int packageLength = 20;
            LCommand cmd = new LCommand(packageLength, 0x89);
            byte[] cmdData = new byte[packageLength];
            // Fixed machine ID 0x25 and device ID 256 take the place of the values that the other
            // overload reads from devp.
            cmd.ID_Machine = 0x25;
            cmd.Device_ID = 256;

            cmdData = cmd.getPackage_withoutDataArray();
          
            System.Diagnostics.Debug.WriteLine(" 发送 System read Password " + UtilCover.byteToHexStr(cmdData, cmdData.Length));
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }
        //System write Password
        public static void SendWritePassword(Cilent mClient, DeviceProvision devp, byte[] mdata)
        {
            // 23-byte frame with command code 0x8a that carries mdata, checksum at offset 18. The
            // debug line prints only a label, not the frame bytes.
            int packageLength = 23;
            LCommand cmd = new LCommand(packageLength, 0x8a);
            byte[] cmdData = new byte[packageLength];
            cmd.ID_Machine = devp.pAppID;
            cmd.Device_ID = devp.pDeviceID;

            // The checksum below is computed over whatever getPackage_withDataArray places in the
            // frame, which includes the mdata bytes.
            cmdData = cmd.getPackage_withDataArray(mdata,false);
            
            byte XOR_Check = cmdData[packageLength - 5];
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
           
            System.Diagnostics.Debug.WriteLine(" 发送 System write Password ");
            if (mClient != null)
            {
                mClient.sendByte(cmdData);
                sendMSG_WithoutData_toMainWin(0x52, 0x00);
            }
        }

        #region RVC-100D
        /// <summary>
        /// send data for RVC-100D scence
        /// </summary>
        /// <param name="mData"></param>
        /// <param name="mcilent"></param>
        /// <param name="appid"></param>
        /// <param name="devid"></param>
        public static void sendCMD_RVC100DSence(byte[] mData, Cilent mcilent, int appid, int devid)
        {
            // The frame length is the scene length held in the shared CVASData.mCVASData.m_RVC100D
            // plus 18. Changing len_sence there changes both the frame size and the checksum
            // offset.
            int packageLength = CVASData.mCVASData.m_RVC100D.len_sence + 18;
            LCommand cmd = new LCommand(packageLength, 0xd4);
            cmd.ID_Machine = appid; 
            cmd.Device_ID = devid;
            byte[] cmdData = new byte[packageLength];
            cmdData = cmd.getPackage_withDataArray(mData, false);

            // mData is copied again at offset 13, over whatever getPackage_withDataArray placed
            // there. The copy needs 13 + mData.Length to be no larger than the returned frame.
            Array.Copy(mData, 0, cmdData, 13, mData.Length);
            // The connected-device number from the shared RVC-100D state fills offsets 11 and 12,
            // high byte first. For example 5 becomes 0x00, 0x05.
            cmdData[11] = (byte)(CVASData.mCVASData.m_RVC100D.ConnectDevice / 256);
            cmdData[12] = (byte)(CVASData.mCVASData.m_RVC100D.ConnectDevice % 256);


            byte XOR_Check = cmdData[packageLength - 5];
            // 0xAA is written before the XOR loop, so the checksum includes it. The client is used
            // without a null check here.
            cmdData[packageLength - 2] = 0xAA;
            for (int i = 0; i < packageLength; i++)
            {
                XOR_Check ^= cmdData[i];
            }
            cmdData[packageLength - 5] = XOR_Check;
           
            
            mcilent.sendByte(cmdData);
        }

        /// <summary>
        /// 18-byte frame with command code 0xd5. It writes 0xAA at offset 16 and the checksum at
        /// offset 13.
        /// </summary>
        public static void sendCMD_RecallCurrentScene(Cilent mcilent, int appid, int devid)
        {
            int packageLength = 18;
            LCommand cmd = new LCommand(packageLength, 0xd5);
            cmd.ID_Machine = appid;
            cmd.Device_ID = devid;
            byte[] cmdData = new byte[packageLength];
            cmdData = cmd.getPackage_withoutDataArray();
            IPProces.printAryByte("//////////////pDevSNONumber ", cmdData);

            byte XOR_Check = cmdData[packageLength - 5];
            // Set before the loop so the checksum covers it, as in sendCMD_RVC100DSence.
            cmdData[packageLength - 2] = 0xAA;
            // The checksum is computed only inside this branch. With a null client the frame is
            // left without one and then discarded.
            if (mcilent != null)
            {
                for (int i = 0; i < packageLength; i++)
                {
                    XOR_Check ^= cmdData[i];
                }
                cmdData[packageLength - 5] = XOR_Check;
                mcilent.sendByte(cmdData);
            }
            
        }
        #endregion
        #endregion
    }
}
