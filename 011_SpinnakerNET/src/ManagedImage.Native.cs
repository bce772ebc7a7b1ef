using System;
using System.Runtime.InteropServices;
using Spinnaker;
using SpinnakerNET.Internal;
#if WPF
using System.Windows.Media;
using System.Windows.Media.Imaging;
#endif

namespace SpinnakerNET
{
    public unsafe partial class ManagedImage
    {
        /// <summary>
        /// An empty image, for Convert, DeepCopy or ResetImage to fill.
        /// </summary>
        public ManagedImage()
        {
            m_pNativeImagePtr = (ImagePtr*)NativeHeap.Alloc(new SimulatedImage());
        }

        internal ManagedImage(ImagePtr* image)
        {
            m_pNativeImagePtr = image;
        }

        /// <summary>
        /// An image of that size and format over pData, which stays the caller's memory, or over
        /// memory of its own where pData is null.
        /// </summary>
        public ManagedImage(UInt32 width, UInt32 height, UInt32 offsetX, UInt32 offsetY, PixelFormatEnums pixelFormat, void* pData)
            : this()
        {
            ResetImage(width, height, offsetX, offsetY, pixelFormat, pData);
        }

        /// <summary>
        /// The algorithm that Convert uses where it is given DEFAULT or none.
        /// </summary>
        public static ColorProcessingAlgorithm GetDefaultColorProcessing()
        {
            return SimulatedImage.DefaultColorProcessing;
        }

        public static void SetDefaultColorProcessing(ColorProcessingAlgorithm colorAlgorithm)
        {
            SimulatedImage.DefaultColorProcessing = colorAlgorithm;
        }

        internal SimulatedImage Native
        {
            get
            {
                if (m_pNativeImagePtr == null)
                {
                    throw new ObjectDisposedException(ToString());
                }
                return NativeHeap.Get<SimulatedImage>(m_pNativeImagePtr);
            }
        }

        /// <summary>
        /// The chunk data travels in the image's own buffer.
        /// </summary>
        public virtual ManagedChunkData ChunkData
        {
            get { return new ManagedChunkData((Spinnaker.ChunkData*)GetNativeImagePointer()); }
        }

        public virtual byte* NativeData
        {
            get { return (byte*)Native.Data; }
        }

        /// <summary>
        /// No private data is attached to these images.
        /// </summary>
        public virtual byte* PrivateData
        {
            get { return null; }
        }

        public virtual IntPtr DataPtr
        {
            get { return Native.Data; }
        }

        public virtual UInt64 ID
        {
            get { return Native.ID; }
        }

        public virtual UInt32 Width
        {
            get { return (UInt32)Native.Width; }
        }

        public virtual UInt32 Height
        {
            get { return (UInt32)Native.Height; }
        }

        public virtual UInt32 Stride
        {
            get { return (UInt32)Native.Stride; }
        }

        public virtual UInt32 BitsPerPixel
        {
            get { return (UInt32)Native.BitsPerPixel; }
        }

        /// <summary>
        /// The samples per pixel: 1 for grey, Bayer and polarized formats, 3 or 4 for colour.
        /// </summary>
        public virtual UInt32 NumChannels
        {
            get { return (UInt32)Native.Channels; }
        }

        public virtual UInt32 OffsetX
        {
            get { return (UInt32)Native.OffsetX; }
        }

        public virtual UInt32 OffsetY
        {
            get { return (UInt32)Native.OffsetY; }
        }

        /// <summary>
        /// Rows carry no padding.
        /// </summary>
        public virtual UInt32 XPadding
        {
            get { return 0; }
        }

        public virtual UInt32 YPadding
        {
            get { return 0; }
        }

        public virtual UInt64 FrameID
        {
            get { return Native.FrameID; }
        }

        public virtual UInt32 PayloadType
        {
            get { return (UInt32)PayloadTypeInfoIDs.PAYLOAD_TYPE_IMAGE; }
        }

        public virtual UInt32 TLPayloadType
        {
            get { return (UInt32)PayloadTypeInfoIDs.PAYLOAD_TYPE_IMAGE; }
        }

        public virtual UInt32 ValidPayloadSize
        {
            get { return (UInt32)Native.ImageSize; }
        }

        /// <summary>
        /// The image carries no chunks, so it has no layout.
        /// </summary>
        public virtual UInt64 ChunkLayoutID
        {
            get { return 0; }
        }

        /// <summary>
        /// Nanoseconds since the camera started counting.
        /// </summary>
        public virtual UInt64 TimeStamp
        {
            get { return Native.TimeStamp; }
        }

        public virtual UInt64 TLPixelFormat
        {
            get { return Native.PfncCode; }
        }

        public virtual String PixelFormatName
        {
            get { return Native.PixelFormat.ToString(); }
        }

        public virtual PixelFormatEnums PixelFormat
        {
            get { return Native.PixelFormat; }
        }

        public virtual bool IsIncomplete
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return Native.Status != ImageStatus.IMAGE_NO_ERROR; }
        }

        public virtual UInt32 DataSize
        {
            get { return (UInt32)Native.ImageSize; }
        }

        public virtual ImageStatus ImageStatus
        {
            get { return Native.Status; }
        }

        /// <summary>
        /// No CRC travels with the image, so there is none to check either.
        /// </summary>
        public virtual bool HasCRC
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return false; }
        }

        public virtual bool CheckCRC
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return HasCRC; }
        }

        /// <summary>
        /// True for an image from a camera until it is released.
        /// </summary>
        public virtual bool IsInUse
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return Native.InUse; }
        }

        public virtual UInt32 ImageSize
        {
            get { return (UInt32)Native.ImageSize; }
        }

        /// <summary>
        /// The algorithm the image was converted with.
        /// </summary>
        public virtual ColorProcessingAlgorithm GetColorProcessing()
        {
            return Native.ColorProcessing;
        }

        public virtual void Convert(IManagedImage destinationImage, PixelFormatEnums format, ColorProcessingAlgorithm colorAlgorithm)
        {
            Native.Convert(((ManagedImage)destinationImage).Native, format, colorAlgorithm);
        }

        public virtual void Convert(IManagedImage destinationImage, PixelFormatEnums format)
        {
            Convert(destinationImage, format, ColorProcessingAlgorithm.DEFAULT);
        }

        public virtual IManagedImage Convert(PixelFormatEnums format, ColorProcessingAlgorithm colorAlgorithm)
        {
            ManagedImage converted = new ManagedImage();
            Convert(converted, format, colorAlgorithm);
            return converted;
        }

        public virtual IManagedImage Convert(PixelFormatEnums format)
        {
            return Convert(format, ColorProcessingAlgorithm.DEFAULT);
        }

        /// <summary>
        /// Frees the pixel buffer; the image keeps its size and format but holds no data.
        /// </summary>
        public virtual void Release()
        {
            Native.InUse = false;
            Native.Free();
        }

        public virtual UInt32 GetBufferSize()
        {
            return (UInt32)Native.BufferSize;
        }

        public virtual void DeepCopy(IManagedImage srcImage)
        {
            ((ManagedImage)srcImage).Native.CopyTo(Native);
        }

        public virtual void Save(string fileName, BmpOption option)
        {
            BMPOption native;
            Translate.ToNative(option, &native);
            Native.Save(fileName, Spinnaker.ImageFileFormat.Bmp, &native);
        }

        public virtual void Save(string fileName, Jpg2Option option)
        {
            JPG2Option native;
            Translate.ToNative(option, &native);
            Native.Save(fileName, Spinnaker.ImageFileFormat.Jpeg2000, &native);
        }

        public virtual void Save(string fileName, JpegOption option)
        {
            JPEGOption native;
            native.progressive = option.progressive;
            native.quality = option.quality;
            Native.Save(fileName, Spinnaker.ImageFileFormat.Jpeg, &native);
        }

        public virtual void Save(string fileName, TiffOption option)
        {
            TIFFOption native;
            Translate.ToNative(option, &native);
            Native.Save(fileName, Spinnaker.ImageFileFormat.Tiff, &native);
        }

        public virtual void Save(string fileName, PgmOption option)
        {
            PGMOption native;
            Translate.ToNative(option, &native);
            Native.Save(fileName, Spinnaker.ImageFileFormat.Pgm, &native);
        }

        public virtual void Save(string fileName, PpmOption option)
        {
            PPMOption native;
            Translate.ToNative(option, &native);
            Native.Save(fileName, Spinnaker.ImageFileFormat.Ppm, &native);
        }

        public virtual void Save(string fileName, PngOption option)
        {
            PNGOption native;
            native.interlaced = option.interlaced;
            native.compressionLevel = option.compressionLevel;
            Native.Save(fileName, Spinnaker.ImageFileFormat.Png, &native);
        }

        public virtual void Save(string fileName, ImageFileFormat format)
        {
            Native.Save(fileName, Translate.translate(format), null);
        }

        /// <summary>
        /// Takes the file format from the file name's extension.
        /// </summary>
        public virtual void Save(string fileName)
        {
            Save(fileName, ImageFileFormat.FromFileExtension);
        }

        /// <summary>
        /// Converts into destImage; a build with WPF also gives destImage the bitmapsource of it.
        /// </summary>
        public virtual void ConvertToBitmapSource(PixelFormatEnums format, IManagedImage destImage, ColorProcessingAlgorithm algorithm)
        {
            Convert(destImage, format, algorithm);
#if WPF
            ((ManagedImage)destImage).m_bitmapsource = ((ManagedImage)destImage).ToBitmapSource();
#endif
        }

        public virtual void ConvertToBitmapSource(PixelFormatEnums format, IManagedImage destImage)
        {
            ConvertToBitmapSource(format, destImage, ColorProcessingAlgorithm.DEFAULT);
        }

        /// <summary>
        /// Converts into destImage; a build with WPF also gives destImage the writeableBitmap of it.
        /// </summary>
        public virtual void ConvertToWriteAbleBitmap(PixelFormatEnums format, IManagedImage destImage, ColorProcessingAlgorithm algorithm)
        {
            Convert(destImage, format, algorithm);
#if WPF
            ((ManagedImage)destImage).m_writeablebitmap = new WriteableBitmap(((ManagedImage)destImage).ToBitmapSource());
#endif
        }

        public virtual void ConvertToWriteAbleBitmap(PixelFormatEnums format, IManagedImage destImage)
        {
            ConvertToWriteAbleBitmap(format, destImage, ColorProcessingAlgorithm.DEFAULT);
        }

#if WPF
        private BitmapSource ToBitmapSource()
        {
            System.Windows.Media.PixelFormat format = PixelFormat == PixelFormatEnums.Mono8 ? PixelFormats.Gray8 : PixelFormat == PixelFormatEnums.Mono16 ? PixelFormats.Gray16
                : PixelFormat == PixelFormatEnums.RGB8 ? PixelFormats.Rgb24 : PixelFormat == PixelFormatEnums.BGR8 ? PixelFormats.Bgr24 : PixelFormats.Bgra32;
            return BitmapSource.Create((int)Width, (int)Height, 96, 96, format, null, DataPtr, (int)DataSize, (int)Stride);
        }
#endif

        /// <summary>
        /// A new image of the polarization quantity the algorithm names, from this Polarized8
        /// (giving grey) or BayerRGPolarized8 (giving colour) image, at half or full size.
        /// </summary>
        public virtual IManagedImage ExtractPolarization(PolarizationAlgorithm algorithm, PolarizationResolution resolution)
        {
            ManagedImage extracted = new ManagedImage();
            ImageUtility.Extract(Native, extracted.Native, algorithm, resolution == PolarizationResolution.FULL_RESOLUTION);
            return extracted;
        }

        public virtual void CalculateStatistics(ManagedImageStatistics statistics)
        {
            NativeHeap.Get<SimulatedStatistics>(statistics.GetNativeImageStatistics()).Calculate(Native);
        }

        /// <summary>
        /// The image lies over pData from now on, which stays the caller's memory.
        /// </summary>
        public virtual void ResetImage(UInt32 width, UInt32 height, UInt32 offsetX, UInt32 offsetY, PixelFormatEnums pixelFormat, void* pData)
        {
            Native.Reset((int)width, (int)height, (int)offsetX, (int)offsetY, pixelFormat, (IntPtr)pData);
        }

        /// <summary>
        /// Gives the image memory of its own for the new size and format.
        /// </summary>
        public virtual void ResetImage(UInt32 width, UInt32 height, UInt32 offsetX, UInt32 offsetY, PixelFormatEnums pixelFormat)
        {
            Native.Reset((int)width, (int)height, (int)offsetX, (int)offsetY, pixelFormat, IntPtr.Zero);
        }

        /// <summary>
        /// Makes the bitmap anew from the pixels, as 24-bit colour.
        /// </summary>
        private void UpdateBitmap()
        {
            m_bitmap = Native.ToBitmap(false);
        }

        private void DestroyImage()
        {
            if (m_pNativeImagePtr != null)
            {
                Native.Free();
                NativeHeap.Free(m_pNativeImagePtr);
                m_pNativeImagePtr = null;
            }
        }
    }
}
