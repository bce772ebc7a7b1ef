/*
 * Defines the public enumerations for heat-map colours, polarization processing modes and
 * resolutions, and stream buffer count modes.
 */
using System;

namespace SpinnakerNET
{
    /// <summary>
    /// Values are explicit and not in declaration order, so members can be reordered freely, but
    /// changing a number changes the value that member carries.
    /// </summary>
    public enum HeatMapColor
    {
        HEATMAP_RED = 6,
        HEATMAP_GREEN = 4,
        HEATMAP_BLUE = 2,
        HEATMAP_YELLOW = 5,
        HEATMAP_CYAN = 3,
        HEATMAP_WHITE = 7,
        HEATMAP_BLACK = 1
    };

    /// <summary>
    /// Polarization algorithms.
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
        AOP_HEATMAP
    };

    /// <summary>
    /// Polarization resolution.
    /// </summary>
    public enum PolarizationResolution
    {
        QUARTER_RESOLUTION,
        FULL_RESOLUTION
    };

    /// <summary>
    /// Stream Default Buffer Count Mode Enum.
    /// </summary>
    public enum StreamDefaultBufferCountModeEnum
    {
        Manual,
        Auto,
        /// <summary>
        /// Sentinel equal to 2, the count of real modes declared before it.
        /// </summary>
        NUMSTREAMDEFAULTBUFFERCOUNTMODE
    };
}
