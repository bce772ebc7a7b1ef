// Stand-in for the native images of the camera library: pixel buffers in unmanaged memory with
// their frame information, real pixel format conversion, saving through System.Drawing (BMP,
// JPEG, PNG, TIFF) or written by hand (PGM, PPM, raw), the inference results of their chunk data,
// and image statistics.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using SpinnakerNET;
using SpinnakerNET.Internal;
using GdiEncoder = System.Drawing.Imaging.Encoder;
using GdiPixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Spinnaker
{
    /// <summary>
    /// One image. Its pixels lie at Data, rows of Stride bytes without padding, in unmanaged
    /// memory that the image owns unless it was pointed at the caller's memory.
    /// </summary>
    internal sealed unsafe class SimulatedImage
    {
        internal int Width;
        internal int Height;
        internal int OffsetX;
        internal int OffsetY;

        /// <summary>
        /// An image that was never given pixels has no format.
        /// </summary>
        internal PixelFormatEnums PixelFormat = PixelFormatEnums.UNKNOWN_PIXELFORMAT;
        internal IntPtr Data;
        internal int BufferSize;
        internal ulong ID;
        internal ulong FrameID;
        internal ulong TimeStamp;
        internal ImageStatus Status;
        internal bool InUse;
        internal ColorProcessingAlgorithm ColorProcessing;
        internal SimulatedInference Inference;
        private bool ownsData;

        /// <summary>
        /// The algorithm that Convert uses where DEFAULT is asked for.
        /// </summary>
        internal static ColorProcessingAlgorithm DefaultColorProcessing = ColorProcessingAlgorithm.NEAREST_NEIGHBOR;

        internal int BitsPerPixel
        {
            get { return Bits(PixelFormat); }
        }

        internal int Stride
        {
            get { return Width * BitsPerPixel / 8; }
        }

        internal int ImageSize
        {
            get { return Stride * Height; }
        }

        internal bool IsColor
        {
            get { return PixelFormat != PixelFormatEnums.Mono8 && PixelFormat != PixelFormatEnums.Mono16 && PixelFormat != PixelFormatEnums.Polarized8; }
        }

        /// <summary>
        /// The samples per pixel: one for grey, Bayer and polarized formats.
        /// </summary>
        internal int Channels
        {
            get { return PixelFormat == PixelFormatEnums.RGBa8 || PixelFormat == PixelFormatEnums.BGRa8 ? 4 : PixelFormat == PixelFormatEnums.RGB8 || PixelFormat == PixelFormatEnums.BGR8 ? 3 : 1; }
        }

        /// <summary>
        /// The bits per pixel of the formats this library handles; others are refused.
        /// </summary>
        internal static int Bits(PixelFormatEnums format)
        {
            switch (format)
            {
                case PixelFormatEnums.Mono8:
                case PixelFormatEnums.BayerRG8:
                case PixelFormatEnums.Polarized8:
                case PixelFormatEnums.BayerRGPolarized8:
                    return 8;
                case PixelFormatEnums.Mono16:
                    return 16;
                case PixelFormatEnums.RGB8:
                case PixelFormatEnums.BGR8:
                    return 24;
                case PixelFormatEnums.RGBa8:
                case PixelFormatEnums.BGRa8:
                    return 32;
                default:
                    throw NativeError.Of(Error.SPINNAKER_ERR_IM_NOT_SUPPORTED, "Pixel format " + format + " is not supported");
            }
        }

        /// <summary>
        /// The pixel format's code in the pixel format naming convention (PFNC).
        /// </summary>
        internal ulong PfncCode
        {
            get
            {
                switch (PixelFormat)
                {
                    case PixelFormatEnums.Mono8: return 0x01080001;
                    case PixelFormatEnums.Mono16: return 0x01100007;
                    case PixelFormatEnums.BayerRG8: return 0x01080009;
                    case PixelFormatEnums.RGB8: return 0x02180014;
                    case PixelFormatEnums.BGR8: return 0x02180015;
                    case PixelFormatEnums.RGBa8: return 0x02200016;
                    default: return 0x02200017;
                }
            }
        }

        /// <summary>
        /// Gives the image a new size and format: over data, which stays the caller's, or, when
        /// data is zero, over the memory it has where that is large enough, else memory of its own.
        /// </summary>
        internal void Reset(int width, int height, int offsetX, int offsetY, PixelFormatEnums format, IntPtr data)
        {
            int size = width * Bits(format) / 8 * height;
            if (data == IntPtr.Zero && BufferSize < size)
            {
                Free();
                data = Marshal.AllocHGlobal(Math.Max(size, 1));
                ownsData = true;
                BufferSize = size;
            }
            else if (data != IntPtr.Zero)
            {
                Free();
                BufferSize = size;
            }
            else
            {
                data = Data;
            }
            Data = data;
            Width = width;
            Height = height;
            OffsetX = offsetX;
            OffsetY = offsetY;
            PixelFormat = format;
        }

        internal void Free()
        {
            if (ownsData)
            {
                Marshal.FreeHGlobal(Data);
            }
            ownsData = false;
            Data = IntPtr.Zero;
            BufferSize = 0;
        }

        /// <summary>
        /// Copies pixels and frame information into target, which gets memory of its own.
        /// </summary>
        internal void CopyTo(SimulatedImage target)
        {
            RequireData(Error.SPINNAKER_ERR_IM_COPY);
            target.Reset(Width, Height, OffsetX, OffsetY, PixelFormat, IntPtr.Zero);
            Buffer.MemoryCopy((void*)Data, (void*)target.Data, ImageSize, ImageSize);
            target.ID = ID;
            target.FrameID = FrameID;
            target.TimeStamp = TimeStamp;
            target.Status = Status;
            target.ColorProcessing = ColorProcessing;
            target.Inference = Inference;
        }

        /// <summary>
        /// Converts the pixels into target in the given format. A Bayer image is demosaiced over
        /// each 2x2 cell (its red, the mean of its greens, its blue), unless the algorithm is
        /// NO_COLOR_PROCESSING, which reads the raw values as grey; DEFAULT stands for
        /// DefaultColorProcessing. Grey from colour is the luma of ITU-R BT.601.
        /// </summary>
        internal void Convert(SimulatedImage target, PixelFormatEnums format, ColorProcessingAlgorithm algorithm)
        {
            RequireData(Error.SPINNAKER_ERR_IM_CONVERT);
            SimulatedImage source = this;
            if (target == this)
            {
                source = new SimulatedImage();
                CopyTo(source);
            }
            target.Reset(Width, Height, OffsetX, OffsetY, format, IntPtr.Zero);
            target.ID = ID;
            target.FrameID = FrameID;
            target.TimeStamp = TimeStamp;
            target.Status = Status;
            algorithm = algorithm == ColorProcessingAlgorithm.DEFAULT ? DefaultColorProcessing : algorithm;
            target.ColorProcessing = algorithm;
            bool demosaic = algorithm != ColorProcessingAlgorithm.NO_COLOR_PROCESSING;
            byte* to = (byte*)target.Data;
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    int r, g, b;
                    source.Sample(x, y, demosaic, out r, out g, out b);
                    to = Put(to, format, r, g, b);
                }
            }
            if (source != this)
            {
                source.Free();
            }
        }

        /// <summary>
        /// An image that was released, or never filled, holds no pixels to work on.
        /// </summary>
        internal void RequireData(Error code)
        {
            if (Data == IntPtr.Zero)
            {
                throw NativeError.Of(code, "The image holds no data");
            }
        }

        /// <summary>
        /// Reads pixel (x, y) as red, green and blue of 16 bits each.
        /// </summary>
        internal void Sample(int x, int y, bool demosaic, out int r, out int g, out int b)
        {
            byte* row = (byte*)Data + y * Stride;
            switch (PixelFormat)
            {
                case PixelFormatEnums.Mono16:
                    r = g = b = ((ushort*)row)[x];
                    return;
                case PixelFormatEnums.RGB8:
                case PixelFormatEnums.RGBa8:
                case PixelFormatEnums.BGR8:
                case PixelFormatEnums.BGRa8:
                    byte* p = row + x * BitsPerPixel / 8;
                    bool rgb = PixelFormat == PixelFormatEnums.RGB8 || PixelFormat == PixelFormatEnums.RGBa8;
                    r = (rgb ? p[0] : p[2]) * 257;
                    g = p[1] * 257;
                    b = (rgb ? p[2] : p[0]) * 257;
                    return;
                case PixelFormatEnums.BayerRG8:
                    if (demosaic)
                    {
                        int cx = Math.Min(x & ~1, Width - 2);
                        int cy = Math.Min(y & ~1, Height - 2);
                        byte* top = (byte*)Data + cy * Stride + cx;
                        r = top[0] * 257;
                        g = (top[1] + top[Stride]) * 257 / 2;
                        b = top[Stride + 1] * 257;
                        return;
                    }
                    r = g = b = row[x] * 257;
                    return;
                default:
                    r = g = b = row[x] * 257;
                    return;
            }
        }

        internal static int Luma(int r, int g, int b)
        {
            return (299 * r + 587 * g + 114 * b) / 1000;
        }

        private static byte* Put(byte* to, PixelFormatEnums format, int r, int g, int b)
        {
            int grey = Luma(r, g, b);
            switch (format)
            {
                case PixelFormatEnums.Mono8:
                    *to = (byte)(grey >> 8);
                    return to + 1;
                case PixelFormatEnums.Mono16:
                    *(ushort*)to = (ushort)grey;
                    return to + 2;
                case PixelFormatEnums.RGB8:
                case PixelFormatEnums.RGBa8:
                    to[0] = (byte)(r >> 8);
                    to[1] = (byte)(g >> 8);
                    to[2] = (byte)(b >> 8);
                    break;
                case PixelFormatEnums.BGR8:
                case PixelFormatEnums.BGRa8:
                    to[0] = (byte)(b >> 8);
                    to[1] = (byte)(g >> 8);
                    to[2] = (byte)(r >> 8);
                    break;
                default:
                    throw NativeError.Of(Error.SPINNAKER_ERR_IM_NOT_SUPPORTED, "Conversion to " + format + " is not supported");
            }
            if (format == PixelFormatEnums.RGBa8 || format == PixelFormatEnums.BGRa8)
            {
                to[3] = 255;
                return to + 4;
            }
            return to + 3;
        }

        /// <summary>
        /// A copy of the pixels as a bitmap: 8 bits indexed with a grey palette, or 24 bits.
        /// </summary>
        internal Bitmap ToBitmap(bool indexed)
        {
            SimulatedImage converted = new SimulatedImage();
            Convert(converted, indexed ? PixelFormatEnums.Mono8 : PixelFormatEnums.BGR8, ColorProcessingAlgorithm.DEFAULT);
            Bitmap bitmap = new Bitmap(Width, Height, indexed ? GdiPixelFormat.Format8bppIndexed : GdiPixelFormat.Format24bppRgb);
            if (indexed)
            {
                ColorPalette palette = bitmap.Palette;
                for (int i = 0; i < 256; i++)
                {
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                }
                bitmap.Palette = palette;
            }
            BitmapData locked = bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            for (int y = 0; y < Height; y++)
            {
                Buffer.MemoryCopy((byte*)converted.Data + y * converted.Stride, (byte*)locked.Scan0 + y * locked.Stride, locked.Stride, converted.Stride);
            }
            bitmap.UnlockBits(locked);
            converted.Free();
            return bitmap;
        }

        /// <summary>
        /// Writes the image to a file. The option points to the struct of the format (PGMOption,
        /// PPMOption, BMPOption, JPEGOption, TIFFOption, PNGOption) or is null for its defaults.
        /// PNG compression levels and progressive JPEG are left to System.Drawing's encoders;
        /// JPEG 2000 has no encoder here and is refused.
        /// </summary>
        internal void Save(string fileName, ImageFileFormat format, void* option)
        {
            RequireData(Error.SPINNAKER_ERR_IO);
            if (format == ImageFileFormat.FromFileExtension)
            {
                format = FormatOf(fileName);
            }
            switch (format)
            {
                case ImageFileFormat.Pgm:
                case ImageFileFormat.Ppm:
                    bool grey = format == ImageFileFormat.Pgm;
                    bool binary = option == null || (grey ? ((PGMOption*)option)->binaryFile : ((PPMOption*)option)->binaryFile);
                    SaveNetpbm(fileName, grey, binary);
                    break;
                case ImageFileFormat.Raw:
                    byte[] raw = new byte[ImageSize];
                    Marshal.Copy(Data, raw, 0, raw.Length);
                    File.WriteAllBytes(fileName, raw);
                    break;
                case ImageFileFormat.Jpeg2000:
                    throw NativeError.Of(Error.SPINNAKER_ERR_IM_NOT_SUPPORTED, "JPEG 2000 files cannot be written");
                default:
                    bool indexed = format == ImageFileFormat.Bmp && option != null && ((BMPOption*)option)->indexedColor_8bit;
                    using (Bitmap bitmap = ToBitmap(indexed))
                    {
                        if (format == ImageFileFormat.Jpeg)
                        {
                            EncoderParameters parameters = new EncoderParameters(1);
                            parameters.Param[0] = new EncoderParameter(GdiEncoder.Quality, (long)(option == null ? 75 : ((JPEGOption*)option)->quality));
                            bitmap.Save(fileName, Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid), parameters);
                        }
                        else
                        {
                            bitmap.Save(fileName, format == ImageFileFormat.Bmp ? ImageFormat.Bmp : format == ImageFileFormat.Tiff ? ImageFormat.Tiff : ImageFormat.Png);
                        }
                    }
                    break;
            }
        }

        private static ImageFileFormat FormatOf(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".pgm": return ImageFileFormat.Pgm;
                case ".ppm": return ImageFileFormat.Ppm;
                case ".bmp": return ImageFileFormat.Bmp;
                case ".jpg":
                case ".jpeg": return ImageFileFormat.Jpeg;
                case ".jp2": return ImageFileFormat.Jpeg2000;
                case ".tif":
                case ".tiff": return ImageFileFormat.Tiff;
                case ".png": return ImageFileFormat.Png;
                case ".raw": return ImageFileFormat.Raw;
                default:
                    throw NativeError.Of(Error.SPINNAKER_ERR_INVALID_PARAMETER, "No image file format has the extension of " + fileName);
            }
        }

        private void SaveNetpbm(string fileName, bool grey, bool binary)
        {
            SimulatedImage converted = new SimulatedImage();
            Convert(converted, grey ? PixelFormatEnums.Mono8 : PixelFormatEnums.RGB8, ColorProcessingAlgorithm.DEFAULT);
            byte[] pixels = new byte[converted.ImageSize];
            Marshal.Copy(converted.Data, pixels, 0, pixels.Length);
            converted.Free();
            using (FileStream file = File.Create(fileName))
            {
                string header = (grey ? (binary ? "P5" : "P2") : (binary ? "P6" : "P3")) + "\n" + Width + " " + Height + "\n255\n";
                byte[] head = Encoding.ASCII.GetBytes(header);
                file.Write(head, 0, head.Length);
                if (binary)
                {
                    file.Write(pixels, 0, pixels.Length);
                }
                else
                {
                    byte[] text = Encoding.ASCII.GetBytes(string.Join(" ", Array.ConvertAll(pixels, p => p.ToString())) + "\n");
                    file.Write(text, 0, text.Length);
                }
            }
        }
    }

    /// <summary>
    /// The statistics of an image, by channel: the range a value can take, the lowest and highest
    /// values met, how many values a pixel can take (the histogram's length), their mean and their
    /// histogram. A grey image fills Grey alone; a colour image fills every enabled channel, with
    /// Grey as luma and hue, saturation and lightness scaled to 0..255.
    /// </summary>
    internal sealed unsafe class SimulatedStatistics
    {
        internal sealed class Channel
        {
            internal uint RangeMin;
            internal uint RangeMax;
            internal uint PixelValueMin;
            internal uint PixelValueMax;
            internal uint NumPixelValues;
            internal float Mean;
            internal int[] Histogram = new int[0];
        }

        internal readonly Channel[] Channels = { new Channel(), new Channel(), new Channel(), new Channel(), new Channel(), new Channel(), new Channel() };

        /// <summary>
        /// The channels that Calculate fills; the others stay empty.
        /// </summary>
        internal readonly bool[] Enabled = { true, true, true, true, true, true, true };

        internal Channel Of(StatisticsChannel channel)
        {
            return Channels[(int)channel];
        }

        internal void Calculate(SimulatedImage image)
        {
            image.RequireData(Error.SPINNAKER_ERR_IM_HISTOGRAM_MEAN);
            int shift = image.PixelFormat == PixelFormatEnums.Mono16 ? 0 : 8;
            int count = image.IsColor ? Channels.Length : 1;
            int[][] histograms = new int[count][];
            for (int c = 0; c < count; c++)
            {
                histograms[c] = new int[c < 4 ? 65536 >> shift : 256];
            }
            int[] values = new int[Channels.Length];
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    int r, g, b;
                    image.Sample(x, y, true, out r, out g, out b);
                    values[0] = SimulatedImage.Luma(r, g, b) >> shift;
                    if (count > 1)
                    {
                        values[1] = r >> shift;
                        values[2] = g >> shift;
                        values[3] = b >> shift;
                        Hsl(r / 65535.0, g / 65535.0, b / 65535.0, values);
                    }
                    for (int c = 0; c < count; c++)
                    {
                        histograms[c][values[c]]++;
                    }
                }
            }
            for (int c = 0; c < Channels.Length; c++)
            {
                Channels[c] = c < count && Enabled[c] ? Summary(histograms[c]) : new Channel();
            }
        }

        private static void Hsl(double r, double g, double b, int[] values)
        {
            double max = Math.Max(r, Math.Max(g, b));
            double min = Math.Min(r, Math.Min(g, b));
            double delta = max - min;
            double lightness = (max + min) / 2;
            double hue = delta == 0 ? 0 : max == r ? 60 * ((g - b) / delta) : max == g ? 60 * ((b - r) / delta + 2) : 60 * ((r - g) / delta + 4);
            double saturation = delta == 0 ? 0 : delta / (1 - Math.Abs(2 * lightness - 1));
            values[4] = (int)((hue < 0 ? hue + 360 : hue) / 360 * 255);
            values[5] = (int)(Math.Min(saturation, 1) * 255);
            values[6] = (int)(lightness * 255);
        }

        private static Channel Summary(int[] histogram)
        {
            Channel channel = new Channel { RangeMax = (uint)histogram.Length - 1, PixelValueMin = uint.MaxValue, NumPixelValues = (uint)histogram.Length, Histogram = histogram };
            double sum = 0;
            long pixels = 0;
            for (int value = 0; value < histogram.Length; value++)
            {
                if (histogram[value] > 0)
                {
                    channel.PixelValueMin = Math.Min(channel.PixelValueMin, (uint)value);
                    channel.PixelValueMax = (uint)value;
                    sum += (double)value * histogram[value];
                    pixels += histogram[value];
                }
            }
            channel.PixelValueMin = pixels == 0 ? 0 : channel.PixelValueMin;
            channel.Mean = pixels == 0 ? 0 : (float)(sum / pixels);
            return channel;
        }
    }

    /// <summary>
    /// The inference results that a camera sends in an image's chunk data.
    /// </summary>
    internal sealed class SimulatedInference
    {
        internal double Confidence;
        internal long Result;
        internal long FrameId;
        internal InferenceBoundingBox[] Boxes;
    }
}
