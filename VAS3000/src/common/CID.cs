using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommLibrary;

namespace VAS3000.common
{
    /// <summary>
    /// A device of the saved system configuration (app ID and device ID).
    /// </summary>
    public class CID
    {
        public int appID;
        public int devID;
        /// <summary>
        /// Set when the ID is met twice, so the device has to get a new one.
        /// </summary>
        public bool isNeedResetDevice;

        public CID(int appid, int devid)
        {
            appID = appid;
            devID = devid;
        }

        public bool isSame(CID other)
        {
            return other.appID == appID && other.devID == devID;
        }

        /// <summary>
        /// index is the position of this device among the scanned ones, -1 when absent.
        /// </summary>
        public bool isCIDInSet(ObservableCollection<ScanDeviceInfo> set, out int index)
        {
            for (index = 0; index < set.Count; index++)
            {
                if (set[index].MachineID == appID && set[index].DeviceID == devID)
                    return true;
            }
            index = -1;
            return false;
        }
    }

    public static class XCID
    {
        public static bool isDevInSet(ScanDeviceInfo info, List<CID> set)
        {
            return set.Exists(c => c.appID == info.MachineID && c.devID == info.DeviceID);
        }
    }
}
