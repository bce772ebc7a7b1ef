/*
 * Wraps a native AVI recorder: ManagedAVIRecorder holds a pointer to a native
 * Spinnaker.AVIRecorder and calls DestroyRecorder on explicit disposal. The Spinnaker structs are
 * fixed-size opaque blocks whose single field sets only alignment, so managed code never reads
 * their contents. The interface declares open, append and close, with the open overload chosen by
 * option type.
 */
namespace SpinnakerNET
{
    using System;
    using System.Runtime.InteropServices;

    public partial class ManagedAVIRecorder : SpinnakerNET.IManagedAVIRecorder
    {
        private unsafe Spinnaker.AVIRecorder* m_pAVIRecorder;

        /// <summary>
        /// Only disposing == true calls DestroyRecorder, so a call with false does nothing; the
        /// bool is marshalled as one byte.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DestroyRecorder();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Stops the runtime from calling a finalizer for this object after DestroyRecorder has
            // run.
            GC.SuppressFinalize(this);
        }
    }
}

namespace Spinnaker
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;
    using Microsoft.VisualC;

    /// <summary>
    /// Size 0x404 gives 1028 bytes; H264Option (0x410) is 1040 and MJPGOption (0x408) is 1032.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=0x404), UnsafeValueType, DebugInfoInPDB, NativeCppClass, MiscellaneousBits(0x41)]
    internal struct AVIOption
    {
        private int alignment;
    }

    [NativeCppClass, DebugInfoInPDB, MiscellaneousBits(0x40), StructLayout(LayoutKind.Sequential, Size=0x10)]
    internal struct AVIRecorder
    {
        private long alignment;
    }

    [StructLayout(LayoutKind.Sequential, Size=0x410), MiscellaneousBits(0x41), DebugInfoInPDB, NativeCppClass, UnsafeValueType]
    internal struct H264Option
    {
        private int alignment;
    }

    [StructLayout(LayoutKind.Sequential, Size=0x10), DebugInfoInPDB, NativeCppClass, MiscellaneousBits(0x40)]
    internal struct Image
    {
        private long alignment;
    }

    [CLSCompliant(false), DebugInfoInPDB, NativeCppClass, MiscellaneousBits(0x40), StructLayout(LayoutKind.Sequential, Size=0x100)]
    public struct Interface
    {
        private long alignment;
    }

    [StructLayout(LayoutKind.Sequential, Size=0x408), DebugInfoInPDB, UnsafeValueType, NativeCppClass, MiscellaneousBits(0x41)]
    internal struct MJPGOption
    {
        private int alignment;
    }

    [NativeCppClass, DebugInfoInPDB, StructLayout(LayoutKind.Sequential, Size=8), MiscellaneousBits(0x40)]
    internal struct System
    {
        private long alignment;
    }
}

namespace SpinnakerNET
{
    using System;

    public interface IManagedAVIRecorder : IDisposable
    {
        void AVIAppend(IManagedImage image);
        void AVIClose();
        void AVIOpen(string fileName, AviOption option);
        void AVIOpen(string fileName, H264Option option);
        void AVIOpen(string fileName, MJPGOption option);
    }

    public enum SequencerFeatureSelectorEnums
    {
        ExposureTime = 0,
        Gain = 1,
        Height = 5,
        /// <summary>
        /// Equals the count of selectors 0 to 5 and is not itself a selector.
        /// </summary>
        NUM_SEQUENCERFEATURESELECTOR = 6,
        OffsetX = 2,
        OffsetY = 3,
        Width = 4
    }

    public enum UserSetFeatureSelectorEnums
    {
        /// <summary>
        /// A count of zero means no user-set selector values are defined.
        /// </summary>
        NUM_USERSETFEATURESELECTOR = 0
    }
}
