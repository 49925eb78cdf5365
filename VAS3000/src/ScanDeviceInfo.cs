using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;
using UIControlLib;

namespace VAS3000
{
    /// <summary>
    /// Counts the scan replies of a device that is already listed.
    /// </summary>
    public class AckTimer
    {
        public int handshakeTime;
    }

    /// <summary>
    /// One device found by the scan: a row of the device list. The properties are the grid's
    /// columns; the fields are state the pages keep per device.
    /// </summary>
    public class ScanDeviceInfo
    {
        public const int newDevice = 1;
        public const int errorDevice = 2;

        public int Index { get; set; }
        public string Name { get; set; }
        public int MachineID { get; set; }
        public int DeviceID { get; set; }
        public string IP { get; set; }
        public string PositionInfo { get; set; }

        public bool isOnLine;
        public int DeviceStatus;
        public int offLineFlag;
        public Button Device { get; set; }
        public List<string> FaultStringList = new List<string>();
        public AckTimer mAckTimer = new AckTimer();
        // One lamp under both names: the page lights it through Status and reads statusControl.
        public StatusControl statusControl = new StatusControl();
        public StatusControl Status { get { return statusControl; } }

        public bool isSameDeviceWithOther(ScanDeviceInfo other)
        {
            return MachineID == other.MachineID && DeviceID == other.DeviceID;
        }

        /// <summary>
        /// Takes the scan state and faults of src; keeps this entry's Index and reply count.
        /// </summary>
        public void copyFromSrc(ScanDeviceInfo src)
        {
            Name = src.Name;
            FaultStringList = src.FaultStringList;
            IP = src.IP;
            PositionInfo = src.PositionInfo;
            isOnLine = src.isOnLine;
            DeviceStatus = src.DeviceStatus;
            offLineFlag = src.offLineFlag;
            if (src.Device != null)
                Device = src.Device;
            statusControl.Status = src.statusControl.Status;
            statusControl.ConStauts = src.statusControl.ConStauts;
        }

        public void printScanDevInfo()
        {
            Debug.WriteLine("device {0:X2}/{1:X2} {2} ip {3} online {4} status {5} {6}", MachineID, DeviceID, Name, IP, isOnLine, DeviceStatus, PositionInfo);
        }
    }
}
