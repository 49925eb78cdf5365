/*
 * Declares an empty DeviceInfo class and RouterInfo, which holds a router's address and MAC as
 * strings plus an access type that starts as Device_Lan.
 */
using VAS3000.Scanner;

namespace VAS3000.Scanner
{
    class DeviceInfo
    {
    }
}

namespace VAS3000.Scanner
{
    public class RouterInfo
    {
        public string RouterAddr { get; set; }
        
        public string RouterMac { get; set; }
        
        private Device_AccesType RouterType;
        public Device_AccesType RouterStyle
        {
            get
            {
                return RouterType;
            }
            set
            {
                RouterType = value;
            }
        }

        public RouterInfo()
        {
            // RouterStyle reads and writes the private RouterType field, so this sets the default
            // that callers may later replace.
            RouterStyle = Device_AccesType.Device_Lan;
        }
    }
}
