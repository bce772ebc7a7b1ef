using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
#if WPF
using System.Windows.Media.Imaging;
#endif
using Spinnaker;
using SpinnakerNET.Internal;

namespace SpinnakerNET
{
/// <summary>
/// Image contract. Disposable, so images taken from a camera should be released or disposed.
/// </summary>
public interface IManagedImage : IDisposable
{
    ManagedChunkData ChunkData
    {
        get;
    }

    /// <summary>
    /// NativeData and PrivateData are raw pointers, usable only in unsafe code and while the image
    /// lives.
    /// </summary>
    unsafe byte* NativeData
    {
        get;
    }

    unsafe byte* PrivateData
    {
        get;
    }

    IntPtr DataPtr
    {
        get;
    }

    /// <summary>
    /// Managed byte array form of the pixel data, as opposed to the pointers above.
    /// </summary>
    byte[] ManagedData
    {
        get;
    }

    UInt64 ID
    {
        get;
    }

    UInt32 Width
    {
        get;
    }

    UInt32 Height
    {
        get;
    }

    /// <summary>
    /// Bytes per row, padding included. For example, 640 Mono8 pixels with no padding give 640;
    /// with 16 bytes of padding, 656.
    /// </summary>
    UInt32 Stride
    {
        get;
    }

    UInt32 BitsPerPixel
    {
        get;
    }

    UInt32 OffsetX
    {
        get;
    }

    UInt32 OffsetY
    {
        get;
    }

    UInt32 XPadding
    {
        get;
    }

    UInt32 YPadding
    {
        get;
    }

    UInt64 FrameID
    {
        get;
    }

    UInt32 PayloadType
    {
        get;
    }

    UInt32 TLPayloadType
    {
        get;
    }

    UInt32 ValidPayloadSize
    {
        get;
    }

    UInt64 ChunkLayoutID
    {
        get;
    }

    UInt64 TimeStamp
    {
        get;
    }

    UInt64 TLPixelFormat
    {
        get;
    }

    Bitmap bitmap
    {
        get;
    }

#if WPF
    System.Windows.Media.Imaging.BitmapSource bitmapsource
    {
        get;
    }

    System.Windows.Media.Imaging.WriteableBitmap writeableBitmap
    {
        get;
    }
#endif

    String PixelFormatName
    {
        get;
    }

    PixelFormatEnums PixelFormat
    {
        get;
    }

    /// <summary>
    /// True when the frame was not fully received; ImageStatus then gives the reason.
    /// </summary>
    bool IsIncomplete
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get;
    }

    UInt32 DataSize
    {
        get;
    }

    ImageStatus ImageStatus
    {
        get;
    }

    bool HasCRC
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get;
    }

    /// <summary>
    /// Only meaningful when HasCRC is true.
    /// </summary>
    bool CheckCRC
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get;
    }

    bool IsInUse
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get;
    }

    UInt32 ImageSize
    {
        get;
    }

    ColorProcessingAlgorithm GetColorProcessing();

    /// <summary>
    /// Writes into a caller-supplied destination image; the returning overloads create a new image
    /// instead.
    /// </summary>
    void Convert(IManagedImage destinationImage, PixelFormatEnums format, ColorProcessingAlgorithm colorAlgorithm);

    void Convert(IManagedImage destinationImage, PixelFormatEnums format);

    IManagedImage Convert(PixelFormatEnums format, ColorProcessingAlgorithm colorAlgorithm);

    IManagedImage Convert(PixelFormatEnums format);

    /// <summary>
    /// Gives the buffer back for reuse; the image data must not be read after this call.
    /// </summary>
    void Release();

    UInt32 GetBufferSize();

    /// <summary>
    /// Copies srcImage into this image, which then has its own data.
    /// </summary>
    void DeepCopy(IManagedImage srcImage);

    void Save(string fileName, BmpOption option);

    void Save(string fileName, Jpg2Option option);

    void Save(string fileName, JpegOption option);

    void Save(string fileName, TiffOption option);

    void Save(string fileName, PgmOption option);

    void Save(string fileName, PpmOption option);

    void Save(string fileName, PngOption option);

    /// <summary>
    /// FromFileExtension picks the format from the file name suffix; Raw writes the data unencoded.
    /// </summary>
    void Save(string fileName, ImageFileFormat format);

    void Save(string fileName);

    void ConvertToBitmapSource(PixelFormatEnums format, IManagedImage destImage, ColorProcessingAlgorithm algorithm);

    void ConvertToBitmapSource(PixelFormatEnums format, IManagedImage destImage);

    void ConvertToWriteAbleBitmap(PixelFormatEnums format, IManagedImage destImage, ColorProcessingAlgorithm algorithm);

    void ConvertToWriteAbleBitmap(PixelFormatEnums format, IManagedImage destImage);

    IManagedImage ExtractPolarization(PolarizationAlgorithm algorithm, PolarizationResolution resolution);
    void CalculateStatistics(ManagedImageStatistics statistics);

    /// <summary>
    /// Points the image at pData with the new size, offsets and format; pData must hold enough
    /// bytes for them.
    /// </summary>
    unsafe void ResetImage(UInt32 width, UInt32 height, UInt32 offsetX, UInt32 offsetY, PixelFormatEnums pixelFormat, void* pData);

    void ResetImage(UInt32 width, UInt32 height, UInt32 offsetX, UInt32 offsetY, PixelFormatEnums pixelFormat);
}
}
