using System;
using Spinnaker;

namespace SpinnakerNET
{
    /// <summary>
    /// Image utilities: each call gives a new image and leaves its source as it is.
    /// </summary>
    public static class ManagedImageUtility
    {
        public enum ImageScalingAlgorithm
        {
            /// <summary>
            /// Each pixel takes the value of the nearest source pixel, so values repeat rather
            /// than blend.
            /// </summary>
            ImageScalingAlgorithm_Nearest_Neighbor,
        }

        /// <summary>
        /// The image converted to destPixelFormat with each sample stretched over the format's
        /// whole range, from its lowest value to its highest.
        /// </summary>
        public static IManagedImage CreateNormalized(IManagedImage srcImage, PixelFormatEnums destPixelFormat)
        {
            ManagedImage normalized = new ManagedImage();
            ImageUtility.Normalize(((ManagedImage)srcImage).Native, normalized.Native, destPixelFormat);
            return normalized;
        }

        /// <summary>
        /// The image with its width and height multiplied by scalingFactor.
        /// </summary>
        public static IManagedImage CreateScaled(IManagedImage srcImage, ImageScalingAlgorithm scalingAlgorithm, double scalingFactor)
        {
            ManagedImage scaled = new ManagedImage();
            ImageUtility.Scale(((ManagedImage)srcImage).Native, scaled.Native, scalingFactor);
            return scaled;
        }
    }

    /// <summary>
    /// Polarization images from a Polarized8 or BayerRGPolarized8 image, one value for each 2x2
    /// cell of polarizer angles: grey from a mono sensor, BayerRG8 from a colour one.
    /// </summary>
    public static class ManagedImageUtilityPolarization
    {
        /// <summary>
        /// The light of each cell without its polarized part.
        /// </summary>
        public static IManagedImage CreateGlareReduced(IManagedImage srcImage)
        {
            ManagedImage glareReduced = new ManagedImage();
            ImageUtility.GlareReduced(((ManagedImage)srcImage).Native, glareReduced.Native);
            return glareReduced;
        }

        public static IManagedImage CreateDolp(IManagedImage srcImage)
        {
            return srcImage.ExtractPolarization(PolarizationAlgorithm.DOLP_GRAYSCALE, PolarizationResolution.QUARTER_RESOLUTION);
        }

        public static IManagedImage CreateAolp(IManagedImage srcImage)
        {
            return srcImage.ExtractPolarization(PolarizationAlgorithm.AOP_GRAYSCALE, PolarizationResolution.QUARTER_RESOLUTION);
        }

        public static IManagedImage CreateStokesS0(IManagedImage srcImage)
        {
            return srcImage.ExtractPolarization(PolarizationAlgorithm.STOKES_S0_GRAYSCALE, PolarizationResolution.QUARTER_RESOLUTION);
        }

        public static IManagedImage CreateStokesS1(IManagedImage srcImage)
        {
            return srcImage.ExtractPolarization(PolarizationAlgorithm.STOKES_S1_GRAYSCALE, PolarizationResolution.QUARTER_RESOLUTION);
        }

        public static IManagedImage CreateStokesS2(IManagedImage srcImage)
        {
            return srcImage.ExtractPolarization(PolarizationAlgorithm.STOKES_S2_GRAYSCALE, PolarizationResolution.QUARTER_RESOLUTION);
        }
    }

    /// <summary>
    /// Heatmaps: grey levels coloured along black, blue, cyan, green, yellow, red and white, as
    /// BGRa8.
    /// </summary>
    public static class ManagedImageUtilityHeatmap
    {
        /// <summary>
        /// The levels from lowerPercent to upperPercent of the pixel range run from lowerColor to
        /// upperColor; levels below and above take those colours.
        /// </summary>
        public static IManagedImage CreateHeatmap(IManagedImage srcImage, HeatmapColor lowerColor, HeatmapColor upperColor, uint lowerPercent, uint upperPercent)
        {
            ManagedImage heatmap = new ManagedImage();
            ImageUtility.Heatmap(((ManagedImage)srcImage).Native, heatmap.Native, lowerColor, upperColor, lowerPercent, upperPercent);
            return heatmap;
        }
    }
}
