using System;
using CommLibrary;

// Port records of the device covers: each holds the 16-byte port name as it travels on the wire.
namespace VAS3000.Protocol.SYSTEM
{
    [Serializable]
    public class PortName
    {
        public byte[] Name = new byte[16];

        public string getStrName()
        {
            return UtilCover.bytesToString(Name, 16).Trim();
        }
    }

    /// <summary>
    /// Audio input or output port: name and priority.
    /// </summary>
    [Serializable]
    public class AudioControlData : PortName
    {
        public byte Priority;
    }

    /// <summary>
    /// Control input, control output or emergency port: name, function and zone.
    /// </summary>
    [Serializable]
    public class ControlData : PortName
    {
        public byte Function;
        public byte ZoneSelect;
    }

    /// <summary>
    /// Network audio channel: name and the 1/0 routing flags to inputs 1-3 and the BGM bus.
    /// </summary>
    [Serializable]
    public class NetAudioData : PortName
    {
        public byte Input1;
        public byte Input2;
        public byte Input3;
        public byte BGM;
    }
}
