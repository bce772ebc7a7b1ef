using System;

namespace SpinSwitchLibrary
{
    /// <summary>
    /// The ID tables DriverControl matches instance IDs against. Every entry is matched as a
    /// substring of the instance ID, so a vendor and device pair picks one chipset and a bare
    /// vendor ID picks every device of that vendor.
    /// </summary>
    internal static class DriverStrings
    {
        // IEEE 1394 host controllers (Texas Instruments, Agere/LSI, VIA)
        internal static string[] VID_DEV_FirewireHostController =
        {
            "VEN_104C&DEV_8023",
            "VEN_104C&DEV_8025",
            "VEN_11C1&DEV_5901",
            "VEN_1106&DEV_3044"
        };

        // Cameras on the 1394 bus, by their unit vendor ID
        internal static string[] VID_DEV_FirewireCamera =
        {
            "1394\\MELREMEX"
        };

        // USB 3 host controllers, one table per chipset vendor
        internal static string[] VID_DEV_USB3HostControllerFresco =
        {
            "VEN_1B73&DEV_1000",
            "VEN_1B73&DEV_1009",
            "VEN_1B73&DEV_1100"
        };

        internal static string[] VID_DEV_USB3HostControllerRenesas =
        {
            "VEN_1912&DEV_0014",
            "VEN_1912&DEV_0015"
        };

        internal static string[] VID_DEV_USB3HostControllerAMD =
        {
            "VEN_1022&DEV_7814"
        };

        internal static string[] VID_DEV_USB3HostControllerASMedia =
        {
            "VEN_1B21&DEV_1042",
            "VEN_1B21&DEV_1142"
        };

        internal static string[] VID_DEV_USB3HostControllerIntel =
        {
            "VEN_8086&DEV_1E31",
            "VEN_8086&DEV_8C31",
            "VEN_8086&DEV_A12F"
        };

        // USB cameras, by their USB vendor ID
        internal static string[] VID_DEV_USBCamera =
        {
            "VID_2C4A"
        };

        // Gigabit Ethernet adapters the GigE Pro driver binds to (Intel)
        internal static string[] VID_DEV_GigEHostController =
        {
            "VEN_8086&DEV_10D3",
            "VEN_8086&DEV_1533",
            "VEN_8086&DEV_1539"
        };

        /// <summary>
        /// The INF section names of the pro drivers on the FireProDMA class, indexed by
        /// (int)InterfaceType.
        /// </summary>
        internal static string[] SectionNames =
        {
            "MELREMEX1394b",    // Firewire
            "MELREMEXxHCI",     // Usb
            "MELREMEXU3V",      // Usb3Vision
            "MELREMEXGigEPro"   // GigE
        };

        /// <summary>
        /// Instance ID prefixes of our own cameras: [0] USB 2 cameras, [1] USB 3 cameras.
        /// </summary>
        internal static string[][] CameraInstIDs =
        {
            new string[] { "USB\\VID_2C4A&PID_2" },
            new string[] { "USB\\VID_2C4A&PID_3" }
        };
    }
}
