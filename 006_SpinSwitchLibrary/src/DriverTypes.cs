using System;
using System.Collections.Generic;

namespace SpinSwitchLibrary
{
    /// <summary>
    /// The bus a device is found on. The numeric values index DriverControl.ClassGuids and
    /// DriverStrings.SectionNames, so the order must stay in line with both tables.
    /// </summary>
    public enum InterfaceType
    {
        Firewire = 0,
        Usb = 1,
        Usb3Vision = 2,
        GigE = 3,

        // The console and the GUI library name these two in capitals.
        USB = Usb,
        USB3Vision = Usb3Vision
    }

    /// <summary>
    /// Card is a host controller, Camera a device below it. Device stands for "the device named
    /// by a number or an instance ID" until the console resolves it to one of the other two.
    /// </summary>
    public enum DeviceType
    {
        Card,
        Camera,
        Device
    }

    /// <summary>
    /// DMA modes of the FirePro driver, written as the BufferFill DWORD of its Parameters key.
    /// </summary>
    public enum FireProDmaMode
    {
        Normal = 0,
        BufferFill = 1
    }

    /// <summary>
    /// Result of a DriverControl call: code 0 and an empty message mean success.
    /// </summary>
    public class DC_Error
    {
        public DC_Error()
            : this(String.Empty, 0)
        {
        }

        public DC_Error(string msg, int code)
        {
            ErrorMsg = msg;
            ErrorCode = code;
        }

        public string ErrorMsg { get; set; }

        public int ErrorCode { get; set; }
    }

    /// <summary>
    /// A driver as read from the device's driver node or from its INF file.
    /// </summary>
    public class Driver
    {
        public string Name;
        public string Provider;
        public string Version;
        public string INFPath;
        public DateTime Date;
    }

    /// <summary>
    /// A host controller or camera as found in the device tree.
    /// </summary>
    public class Device
    {
        public string Name;
        public string InstanceId;
        public DeviceType DevType;
        public InterfaceType InterfaceType;
    }

    /// <summary>
    /// One device with its installed driver and the compatible drivers found for it, grouped by
    /// provider.
    /// </summary>
    public class DeviceElement
    {
        public Device device = new Device();
        public Driver driver = new Driver();
        public List<List<Driver>> list = new List<List<Driver>>();
    }
}
