using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using CommLibrary;

namespace VAS3000.Adapter
{
    /// <summary>
    /// One sub-device in the ID window: where it is now and the ID (2-49) typed for it; its
    /// device ID is ID * 256.
    /// </summary>
    public class DeviceIDItem : INotifyPropertyChanged
    {
        public int AppID { get; set; }
        public int DevID { get; set; }
        public string IP { get; set; }
        private string id;
        public string ID
        {
            get { return id; }
            set { id = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ID")); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// The sub-device IDs behind DeviceIdConfigWindow. Save sends the whole assignment to the main
    /// unit (app 37, device 256) in one frame: count, then per device app ID, old and new device
    /// ID (two bytes each, big-endian). The command code 0xA2, beside the 0xA3 request of the
    /// main unit's device list, is assumed.
    /// </summary>
    public class IDConfigAdapter
    {
        public const int CMD_SetDevID = 0xA2;
        public const int ID_Main = 1;
        public const int ID_Max = 50;

        public readonly ObservableCollection<DeviceIDItem> Items = new ObservableCollection<DeviceIDItem>();
        public bool isSaveValid;

        /// <summary>
        /// Lists the sub-devices of CVASData's device list (all but the main unit, ID 1).
        /// </summary>
        public void load()
        {
            Items.Clear();
            foreach (CVASData.DevNamInfo dev in CVASData.mCVASData.m_DevList)
            {
                if (dev.devID / 256 != ID_Main)
                    Items.Add(new DeviceIDItem() { AppID = dev.appID, DevID = dev.devID, IP = dev.devIp, ID = (dev.devID / 256).ToString() });
            }
        }

        /// <summary>
        /// Numbers the sub-devices 2, 3, ... in list order.
        /// </summary>
        public void Auto()
        {
            for (int i = 0; i < Items.Count; i++)
                Items[i].ID = (i + ID_Main + 1).ToString();
        }

        /// <summary>
        /// Sends the assignment only when every ID is a distinct number from 2 to 49.
        /// </summary>
        public void Save()
        {
            List<byte> data = new List<byte>() { (byte)Items.Count };
            HashSet<byte> used = new HashSet<byte>();
            isSaveValid = Items.Count > 0;
            foreach (DeviceIDItem item in Items)
            {
                byte id;
                if (!byte.TryParse(item.ID, out id) || id <= ID_Main || id >= ID_Max || !used.Add(id))
                    isSaveValid = false;
                data.AddRange(new byte[] { (byte)(item.AppID / 256), (byte)(item.AppID % 256), (byte)(item.DevID / 256), (byte)(item.DevID % 256), id, 0 });
            }
            if (!isSaveValid)
                return;
            int packageLength = data.Count + 16;
            LCommand cmd = new LCommand(packageLength, CMD_SetDevID);
            cmd.ID_Machine = 37;
            cmd.Device_ID = 256;
            CMDSender.sendData(cmd.getPackage_withDataArray(data.ToArray(), false), CVASData.client);
        }
    }
}
