// Stand-in for the native camera library's types that SpinnakerNET holds pointers to (the
// structs behind Spinnaker.*, Spinnaker.GenApi.* and GenICam's gcstring) and for its option
// structs and enums. Each opaque struct is never read: its pointer is an address handed out by
// NativeHeap for a simulated object (see SimulatedDevices.cs, SimulatedNodes.cs, SimulatedImage.cs).
using System.Runtime.InteropServices;

namespace Spinnaker
{
    /// <summary>
    /// The system singleton: a SimulatedSystem.
    /// </summary>
    public struct SystemPtr
    {
    }

    /// <summary>
    /// A transport-layer interface: a SimulatedInterface.
    /// </summary>
    public struct InterfacePtr
    {
    }

    /// <summary>
    /// A camera: a SimulatedCamera.
    /// </summary>
    internal struct CameraBase
    {
    }

    /// <summary>
    /// An image: a SimulatedImage.
    /// </summary>
    internal struct ImagePtr
    {
    }

    /// <summary>
    /// The chunk data of an image: the SimulatedImage that carries it.
    /// </summary>
    internal struct ChunkData
    {
    }

    /// <summary>
    /// The inference boxes of an image's chunk data: an InferenceBoundingBox[].
    /// </summary>
    internal struct InferenceBoundingBoxResult
    {
    }

    /// <summary>
    /// One inference box, in native memory as the camera sends it: the box type first, then its
    /// class, confidence and the coordinates of its shape, in pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct InferenceBoundingBox
    {
        public int boxType;
        public float confidence;
        public float rotationAngle;
        public short classId;
        public short topLeftX;
        public short topLeftY;
        public short bottomRightX;
        public short bottomRightY;
        public short centerX;
        public short centerY;
        public short radius;
    }

    /// <summary>
    /// The statistics of an image: a SimulatedStatistics.
    /// </summary>
    internal struct ImageStatistics
    {
    }

    /// <summary>
    /// A device event handler registered on a camera: a SimulatedEventHandler.
    /// </summary>
    internal struct EventHandler
    {
    }

    /// <summary>
    /// The data of one logging event: a LoggingEventData.
    /// </summary>
    internal struct LoggingEventDataPtr
    {
    }

    /// <summary>
    /// Channels of the image statistics; the numbers are those of SpinnakerNET.StatisticsChannel.
    /// </summary>
    internal enum StatisticsChannel
    {
        Grey = 0,
        Red = 1,
        Green = 2,
        Blue = 3,
        Hue = 4,
        Saturation = 5,
        Lightness = 6,
    }

    /// <summary>
    /// File formats of Save; the numbers are those of SpinnakerNET.ImageFileFormat.
    /// </summary>
    internal enum ImageFileFormat
    {
        FromFileExtension = -1,
        Pgm = 0,
        Ppm = 1,
        Bmp = 2,
        Jpeg = 3,
        Jpeg2000 = 4,
        Tiff = 5,
        Png = 6,
        Raw = 7,
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct PNGOption
    {
        public bool interlaced;
        public uint compressionLevel;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct JPEGOption
    {
        public bool progressive;
        public uint quality;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct JPG2Option
    {
        public uint quality;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct TIFFOption
    {
        /// <summary>
        /// The numbers are those of SpinnakerNET.TiffOption.CompressionMethod.
        /// </summary>
        public enum CompressionMethod
        {
            None = 1,
            PackBits = 2,
            Deflate = 3,
            AdobeDeflate = 4,
            CcittFax3 = 5,
            CcittFax4 = 6,
            Lzw = 7,
            Jpeg = 8,
        }

        public CompressionMethod compression;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct PGMOption
    {
        public bool binaryFile;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct PPMOption
    {
        public bool binaryFile;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct BMPOption
    {
        public bool indexedColor_8bit;
    }
}

namespace Spinnaker.GenICam
{
    /// <summary>
    /// A native string; SpinnakerNET only passes pointers to it along.
    /// </summary>
    internal struct gcstring
    {
    }
}

namespace Spinnaker.GenApi
{
    /// <summary>
    /// The views of one node: each is the same SimulatedNode, and the casts in Node, Port,
    /// integer_node and registry_node give null where the node has no such view.
    /// </summary>
    internal struct INode
    {
    }

    internal struct ISelector
    {
    }

    internal struct IInteger
    {
    }

    internal struct IFloat
    {
    }

    internal struct IString
    {
    }

    internal struct IBoolean
    {
    }

    internal struct ICommand
    {
    }

    internal struct ICategory
    {
    }

    internal struct IEnumeration
    {
    }

    internal struct IEnumEntry
    {
    }

    internal struct IRegister
    {
    }

    internal struct IPort
    {
    }

    /// <summary>
    /// The views of one node map: each is the same SimulatedNodeMap.
    /// </summary>
    internal struct INodeMap
    {
    }

    internal struct IDeviceInfo
    {
    }

    internal struct NodeMap
    {
    }

    /// <summary>
    /// The native end of a logging handler: a block from Module1.new.
    /// </summary>
    internal struct LoggingEventRedirector
    {
    }
}

namespace SpinnakerNET.GenApi.Helper
{
    /// <summary>
    /// The registration of a node's Updated event: the callback a SimulatedNode calls.
    /// </summary>
    internal struct NodeUpdatedHelper
    {
    }
}
