/*
 * Declares opaque value types that mirror native C++ event objects in memory, so managed code can
 * hold and pass pointers to them. Each uses sequential layout with an explicit Size so the struct
 * spans as many bytes as the native object. Only the leading eight-byte vtable slot is named; the
 * remaining bytes are reserved padding.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Security;

namespace Spinnaker
{
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [DebugInfoInPDB]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    internal struct Event
    {
        private Int64 _m_immutableVTable;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [DebugInfoInPDB]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    internal struct DeviceEvent
    {
        private Int64 _m_immutableVTable;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [DebugInfoInPDB]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    internal struct ImageEvent
    {
        private Int64 _m_immutableVTable;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [DebugInfoInPDB]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    internal struct IArrivalEvent
    {
        private Int64 _m_immutableVTable;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [DebugInfoInPDB]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    internal struct IRemovalEvent
    {
        private Int64 _m_immutableVTable;
    }

    /// <summary>
    /// InterfaceEvent reserves 56 bytes, more than any other event type here, so its Size has to
    /// match the native object exactly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    [DebugInfoInPDB]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    internal struct InterfaceEvent
    {
        private Int64 _m_immutableVTable;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [DebugInfoInPDB]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    internal struct LoggingEvent
    {
        private Int64 _m_immutableVTable;
    }
}
