// Stand-in for the native image utilities of the camera library: polarization quantities of
// polarized images, normalizing, nearest-neighbour scaling and heatmaps, computed from the pixels.
using System;
using SpinnakerNET;
using SpinnakerNET.Internal;

namespace Spinnaker
{
    /// <summary>
    /// Each call writes a new image into target. A polarized sensor has 2x2 cells of polarizer
    /// angles 90 and 45 degrees over 135 and 0; in BayerRGPolarized8 the cells themselves lie in a
    /// Bayer pattern, so one value per cell gives a BayerRG8 image.
    /// </summary>
    internal static unsafe class ImageUtility
    {
        /// <summary>
        /// The colours of HeatmapColor in its order, black to white, as red, green and blue: the
        /// lowest value is black and the highest white.
        /// </summary>
        private static readonly int[][] Gradient = { new[] { 0, 0, 0 }, new[] { 0, 0, 255 }, new[] { 0, 255, 255 }, new[] { 0, 255, 0 }, new[] { 255, 255, 0 }, new[] { 255, 0, 0 }, new[] { 255, 255, 255 } };

        /// <summary>
        /// The quantity the algorithm names, in 0..255 for a cell's intensities: an angle's own,
        /// the Stokes parameters S0 = (I0 + I45 + I90 + I135) / 2, S1 = I0 - I90, S2 = I45 - I135
        /// (S0 halved, S1 and S2 shifted by 255 and halved), the degree of linear polarization
        /// sqrt(S1² + S2²) / S0 and its angle atan2(S2, S1) / 2 from -90 to 90 degrees. The
        /// heatmap algorithms colour the grey result.
        /// </summary>
        internal static void Extract(SimulatedImage source, SimulatedImage target, PolarizationAlgorithm algorithm, bool full)
        {
            Func<double, double, double, double, double> value;
            switch (algorithm)
            {
                case PolarizationAlgorithm.NO_POLARIZATION:
                    source.CopyTo(target);
                    return;
                case PolarizationAlgorithm.QUADRANT_I0_GRAYSCALE:
                    value = (i0, i45, i90, i135) => i0;
                    break;
                case PolarizationAlgorithm.QUADRANT_I45_GRAYSCALE:
                    value = (i0, i45, i90, i135) => i45;
                    break;
                case PolarizationAlgorithm.QUADRANT_I90_GRAYSCALE:
                    value = (i0, i45, i90, i135) => i90;
                    break;
                case PolarizationAlgorithm.QUADRANT_I135_GRAYSCALE:
                    value = (i0, i45, i90, i135) => i135;
                    break;
                case PolarizationAlgorithm.STOKES_S0_GRAYSCALE:
                case PolarizationAlgorithm.STOKES_S0_HEATMAP:
                    value = (i0, i45, i90, i135) => (i0 + i45 + i90 + i135) / 4;
                    break;
                case PolarizationAlgorithm.STOKES_S1_GRAYSCALE:
                case PolarizationAlgorithm.STOKES_S1_HEATMAP:
                    value = (i0, i45, i90, i135) => (i0 - i90 + 255) / 2;
                    break;
                case PolarizationAlgorithm.STOKES_S2_GRAYSCALE:
                case PolarizationAlgorithm.STOKES_S2_HEATMAP:
                    value = (i0, i45, i90, i135) => (i45 - i135 + 255) / 2;
                    break;
                case PolarizationAlgorithm.DOLP_GRAYSCALE:
                case PolarizationAlgorithm.DOLP_HEATMAP:
                    value = (i0, i45, i90, i135) => i0 + i45 + i90 + i135 == 0 ? 0 : Math.Min(1, 2 * Hypot(i0 - i90, i45 - i135) / (i0 + i45 + i90 + i135)) * 255;
                    break;
                default:
                    value = (i0, i45, i90, i135) => (Math.Atan2(i45 - i135, i0 - i90) * 90 / Math.PI + 90) * 255 / 180;
                    break;
            }
            bool heatmap = algorithm == PolarizationAlgorithm.STOKES_S0_HEATMAP || algorithm == PolarizationAlgorithm.STOKES_S1_HEATMAP
                || algorithm == PolarizationAlgorithm.STOKES_S2_HEATMAP || algorithm == PolarizationAlgorithm.DOLP_HEATMAP || algorithm == PolarizationAlgorithm.AOP_HEATMAP;
            SimulatedImage grey = new SimulatedImage();
            Polarize(source, grey, value, full);
            if (heatmap)
            {
                Heatmap(grey, target, HeatmapColor.HEATMAP_BLACK, HeatmapColor.HEATMAP_WHITE, 0, 100);
            }
            else
            {
                grey.CopyTo(target);
            }
            grey.Free();
        }

        /// <summary>
        /// The cells' least intensity over all polarizer angles, (S0 - sqrt(S1² + S2²)) / 2: the
        /// light without its polarized glare.
        /// </summary>
        internal static void GlareReduced(SimulatedImage source, SimulatedImage target)
        {
            Polarize(source, target, (i0, i45, i90, i135) => ((i0 + i45 + i90 + i135) / 2 - Hypot(i0 - i90, i45 - i135)) / 2, false);
        }

        private static double Hypot(double x, double y)
        {
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// One value per cell, as Mono8 from Polarized8 or BayerRG8 from BayerRGPolarized8; at
        /// full size each value fills its cell again, a colour image demosaiced to RGB8 first.
        /// </summary>
        private static void Polarize(SimulatedImage source, SimulatedImage target, Func<double, double, double, double, double> value, bool full)
        {
            source.RequireData(Error.SPINNAKER_ERR_IM_CONVERT);
            bool color = source.PixelFormat == PixelFormatEnums.BayerRGPolarized8;
            if (!color && source.PixelFormat != PixelFormatEnums.Polarized8)
            {
                throw NativeError.Of(Error.SPINNAKER_ERR_IM_NOT_SUPPORTED, "Polarization needs a Polarized8 or BayerRGPolarized8 image, not " + source.PixelFormat);
            }
            SimulatedImage cells = new SimulatedImage();
            cells.Reset(source.Width / 2, source.Height / 2, source.OffsetX / 2, source.OffsetY / 2, color ? PixelFormatEnums.BayerRG8 : PixelFormatEnums.Mono8, IntPtr.Zero);
            byte* to = (byte*)cells.Data;
            for (int y = 0; y < cells.Height; y++)
            {
                for (int x = 0; x < cells.Width; x++)
                {
                    byte* cell = (byte*)source.Data + 2 * y * source.Stride + 2 * x;
                    double result = value(cell[source.Stride + 1], cell[1], cell[0], cell[source.Stride]);
                    *to++ = (byte)Math.Max(0, Math.Min(255, Math.Round(result)));
                }
            }
            Info(source, cells);
            if (full && color)
            {
                cells.Convert(cells, PixelFormatEnums.RGB8, ColorProcessingAlgorithm.DEFAULT);
            }
            if (full)
            {
                Scale(cells, target, 2);
            }
            else
            {
                cells.CopyTo(target);
            }
            cells.Free();
        }

        /// <summary>
        /// The image converted to format, each sample stretched so that its lowest value becomes
        /// 0 and its highest the format's greatest; alpha is left as it is.
        /// </summary>
        internal static void Normalize(SimulatedImage source, SimulatedImage target, PixelFormatEnums format)
        {
            source.Convert(target, format, ColorProcessingAlgorithm.DEFAULT);
            bool wide = format == PixelFormatEnums.Mono16;
            int samples = target.ImageSize / (wide ? 2 : 1);
            int channels = target.Channels;
            double min = double.MaxValue;
            double max = double.MinValue;
            for (int pass = 0; pass < 2; pass++)
            {
                for (int i = 0; i < samples; i++)
                {
                    if (channels == 4 && i % 4 == 3)
                    {
                        continue;
                    }
                    double sample = wide ? ((ushort*)target.Data)[i] : ((byte*)target.Data)[i];
                    if (pass == 0)
                    {
                        min = Math.Min(min, sample);
                        max = Math.Max(max, sample);
                    }
                    else if (max > min)
                    {
                        double stretched = (sample - min) / (max - min);
                        if (wide)
                        {
                            ((ushort*)target.Data)[i] = (ushort)Math.Round(stretched * 65535);
                        }
                        else
                        {
                            ((byte*)target.Data)[i] = (byte)Math.Round(stretched * 255);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The image scaled by factor, each pixel taken from the nearest one of the source.
        /// </summary>
        internal static void Scale(SimulatedImage source, SimulatedImage target, double factor)
        {
            source.RequireData(Error.SPINNAKER_ERR_IM_CONVERT);
            int bytes = source.BitsPerPixel / 8;
            target.Reset((int)(source.Width * factor), (int)(source.Height * factor), source.OffsetX, source.OffsetY, source.PixelFormat, IntPtr.Zero);
            byte* to = (byte*)target.Data;
            for (int y = 0; y < target.Height; y++)
            {
                byte* row = (byte*)source.Data + Math.Min((int)(y / factor), source.Height - 1) * source.Stride;
                for (int x = 0; x < target.Width; x++)
                {
                    byte* from = row + Math.Min((int)(x / factor), source.Width - 1) * bytes;
                    for (int b = 0; b < bytes; b++)
                    {
                        *to++ = from[b];
                    }
                }
            }
            Info(source, target);
        }

        /// <summary>
        /// The image's grey levels coloured along Gradient, as BGRa8: the levels from lowerPercent
        /// to upperPercent of the range run from lowerColor to upperColor, those outside take the
        /// nearer of the two.
        /// </summary>
        internal static void Heatmap(SimulatedImage source, SimulatedImage target, HeatmapColor lowerColor, HeatmapColor upperColor, uint lowerPercent, uint upperPercent)
        {
            source.RequireData(Error.SPINNAKER_ERR_IM_CONVERT);
            target.Reset(source.Width, source.Height, source.OffsetX, source.OffsetY, PixelFormatEnums.BGRa8, IntPtr.Zero);
            byte* to = (byte*)target.Data;
            for (int y = 0; y < source.Height; y++)
            {
                for (int x = 0; x < source.Width; x++)
                {
                    int r, g, b;
                    source.Sample(x, y, false, out r, out g, out b);
                    double part = (SimulatedImage.Luma(r, g, b) / 655.35 - lowerPercent) / Math.Max(1, (double)upperPercent - lowerPercent);
                    double position = (int)lowerColor - 1 + Math.Max(0, Math.Min(1, part)) * (upperColor - lowerColor);
                    int low = Math.Min((int)position, Gradient.Length - 2);
                    double share = position - low;
                    for (int c = 2; c >= 0; c--)
                    {
                        *to++ = (byte)Math.Round(Gradient[low][c] + share * (Gradient[low + 1][c] - Gradient[low][c]));
                    }
                    *to++ = 255;
                }
            }
            Info(source, target);
        }

        private static void Info(SimulatedImage source, SimulatedImage target)
        {
            target.ID = source.ID;
            target.FrameID = source.FrameID;
            target.TimeStamp = source.TimeStamp;
            target.Status = source.Status;
        }
    }
}
