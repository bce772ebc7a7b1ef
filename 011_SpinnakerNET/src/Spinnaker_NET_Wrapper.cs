/*
 * Declares public enums for polarization processing and stream buffer count mode, and opaque
 * fixed-size structs that unsafe code points at for native event objects. Each struct declares one
 * long field, but its StructLayout Size sets how many bytes the runtime reserves, so only that
 * size matters. Several enum members are aliases that share a number with another member.
 */
using System.Runtime.InteropServices;

namespace SpinnakerNET
{
    /// <summary>
    /// Members without an initializer count up from NO_POLARIZATION = 0, so DOLP_GRAYSCALE is 11
    /// and AOP_HEATMAP is 14.
    /// </summary>
    public enum PolarizationAlgorithm
    {
        NO_POLARIZATION,
        QUADRANT_I0_GRAYSCALE,
        QUADRANT_I45_GRAYSCALE,
        QUADRANT_I90_GRAYSCALE,
        QUADRANT_I135_GRAYSCALE,
        STOKES_S0_GRAYSCALE,
        STOKES_S0_HEATMAP,
        STOKES_S1_GRAYSCALE,
        STOKES_S1_HEATMAP,
        STOKES_S2_GRAYSCALE,
        STOKES_S2_HEATMAP,
        DOLP_GRAYSCALE,
        DOLP_HEATMAP,
        AOP_GRAYSCALE,
        AOP_HEATMAP,
        /// <summary>
        /// The names the GUI library uses; the source image's format, Polarized8 or
        /// BayerRGPolarized8, tells mono from colour.
        /// </summary>
        MONO_RAW_DOLP = DOLP_GRAYSCALE,
        /// <summary>
        /// Aliases share their target's number, so COLOR_RAW_DOLP and MONO_RAW_DOLP both equal 11.
        /// A switch cannot list both, and ToString may return either name.
        /// </summary>
        COLOR_RAW_DOLP = DOLP_GRAYSCALE,
        MONO_RAW_AOP = AOP_GRAYSCALE,
        COLOR_RAW_AOP = AOP_GRAYSCALE,
        COLOR_RAW_STOKES_S0 = STOKES_S0_GRAYSCALE,
        COLOR_RAW_STOKES_S1 = STOKES_S1_GRAYSCALE,
        COLOR_RAW_STOKES_S2 = STOKES_S2_GRAYSCALE,
        COLOR_RAW_STOKES_S0_HEATMAP = STOKES_S0_HEATMAP,
        COLOR_RAW_STOKES_S1_HEATMAP = STOKES_S1_HEATMAP,
        COLOR_RAW_STOKES_S2_HEATMAP = STOKES_S2_HEATMAP,
    }

    public enum StreamDefaultBufferCountModeEnum
    {
        Manual = 0,
        Auto = 1,
        /// <summary>
        /// Its value, 2, is the count of the modes listed before it.
        /// </summary>
        NUMSTREAMDEFAULTBUFFERCOUNTMODE = 2,
    }

    public enum PolarizationResolution
    {
        QUARTER_RESOLUTION = 0,
        FULL_RESOLUTION = 1,
        /// <summary>
        /// The names the GUI library uses: half the width and height is a quarter of the pixels.
        /// </summary>
        HALF_POLARIZATION = QUARTER_RESOLUTION,
        FULL_POLARIZATION = FULL_RESOLUTION,
    }
}

namespace Spinnaker
{
    /// <summary>
    /// Size = 32 makes the struct 32 bytes although its field holds 8, so sizeof and pointer
    /// arithmetic use 32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct LoggingEvent
    {
        private long m_storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct DeviceEvent
    {
        private long m_storage;
    }

    /// <summary>
    /// The interface event types reserve 56 bytes, more than the 32 of the other event types.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    internal struct InterfaceEvent
    {
        private long m_storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct ImageEvent
    {
        private long m_storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct ILoggingEvent
    {
        private long m_storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct IDeviceEvent
    {
        private long m_storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 56)]
    internal struct IInterfaceEvent
    {
        private long m_storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct IArrivalEvent
    {
        private long m_storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct IRemovalEvent
    {
        private long m_storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct IImageEvent
    {
        private long m_storage;
    }

    /// <summary>
    /// ManagedEvent holds a pointer to this type, which reserves 16 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct Event
    {
        private long m_storage;
    }
}
