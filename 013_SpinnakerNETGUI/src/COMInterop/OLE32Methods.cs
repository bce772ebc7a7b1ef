/*
 * Declares ole32's CoCreateInstance, which creates a COM object for a class GUID and returns the
 * requested interface through its out argument, plus the in-process server context flag.
 */
using System;
using System.Runtime.InteropServices;

namespace COMInterop
{
    internal class Ole32Methods
    {
        [DllImport("ole32.Dll")]
        public static extern int CoCreateInstance(
           ref Guid clsid,
           [MarshalAs(UnmanagedType.IUnknown)] object inner,
           uint context,
           ref Guid uuid,
           [MarshalAs(UnmanagedType.IUnknown)] out object rReturnedComObject);

        public static uint CLSCTX_INPROC_SERVER = 0x1;
    }
}
