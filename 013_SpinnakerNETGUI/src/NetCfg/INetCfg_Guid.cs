/*
 * Holds class and interface GUIDs for the network configuration COM calls; the first five are
 * parsed from strings and the last three are built from numeric components, and both forms produce
 * ordinary Guid values.
 */
using System;

namespace NetCfg
{
    internal abstract class INetCfg_Guid
    {
        /// <summary>
        /// These fields are static but not readonly, so they can be passed as the ref Guid
        /// arguments that CoCreateInstance takes.
        /// </summary>
        public static Guid CLSID_CNetCfg = new Guid("5B035261-40F9-11D1-AAEC-00805FC1270E");
        public static Guid IID_INetCfg = new Guid("C0E8AE93-306E-11D1-AACF-00805FC1270E");
        public static Guid IID_INetCfgClass = new Guid("C0E8AE97-306E-11D1-AACF-00805FC1270E");
        public static Guid IID_INetCfgClassSetup = new Guid("C0E8AE9D-306E-11D1-AACF-00805FC1270E");
        public static Guid IID_INetCfgLock = new Guid("C0E8AE9F-306E-11D1-AACF-00805FC1270E");
        public static Guid IID_INetLanConnectionUiInfo = new Guid(0xc08956a6, 0x1cd3, 0x11d1, 0xb1, 0xc5, 0x00, 0x80, 0x5f, 0xc1, 0x27, 0x0e);
        public static Guid IID_DevClassNetService = new Guid(0x4D36E974, 0xE325, 0x11CE, 0xBF, 0xC1, 0x08, 0x00, 0x2B, 0xE1, 0x03, 0x18);
        public static Guid IID_DevClassNet = new Guid(0x4D36E972, 0xE325, 0x11CE, 0xBF, 0xC1, 0x08, 0x00, 0x2B, 0xE1, 0x03, 0x18);
    }
}
