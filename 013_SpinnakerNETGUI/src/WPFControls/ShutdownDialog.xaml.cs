/*
 * Declares a P/Invoke binding to Win32 InitiateSystemShutdownEx in advapi32, with SetLastError
 * enabled, plus a shutdown reason value for dwReason.
 */
using System;
using System.Runtime.InteropServices;
using SpinnakerNET.GUI.WPFControls;

namespace SpinnakerNET.GUI.WPFControls
{
    internal class AdvAPIWrapper
    {
        internal static uint SHTDN_REASON_MINOR_HARDWARE_DRIVER = 0x0000000d;
        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool InitiateSystemShutdownEx(IntPtr lpMachineName, IntPtr lpMessage, uint dwTimeout, bool bForceAppsClosed, bool bRebootAfterShutdown, uint dwReason);
    }
}
