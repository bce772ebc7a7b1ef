namespace SpinnakerNET {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.Security.Permissions;
    using SpinnakerNET;
    using SpinnakerNET.GenApi;
    using Spinnaker;
    using Spinnaker.GenICam;
    using Microsoft.VisualC;
    
    
    /// <summary>
    /// Interface class for managed camera object.
    /// </summary>
    public interface IManagedCameraBase {
        
        /// <summary>
        /// Initializes the device.
        /// </summary>
        /// <returns>
        /// Pointer to variables for device node map.
        /// </returns>
        SpinnakerNET.GenApi.INodeMap InitBase();
        
        /// <summary>
        /// Denitializes the device.
        /// </summary>
        void DeInitBase();
        
        /// <summary>
        /// Return a pointer to the device's node map.
        /// </summary>
        /// <returns>
        /// Pointer to the node map. Returns nullptr if the device is not
        /// initialized.
        /// </returns>
        SpinnakerNET.GenApi.INodeMap GetNodeMap();
        
        /// <summary>
        /// Return a pointer to the device's transport layer device node map.
        /// </summary>
        /// <returns>
        /// Pointer to the node map. Returns nullptr if the device or transport
        /// layer stream nodemap is not available.
        /// </returns>
        SpinnakerNET.GenApi.INodeMap GetTLDeviceNodeMap();
        
        /// <summary>
        /// Return a pointer to the device's transport layer stream node map.
        /// </summary>
        /// <returns>
        /// Pointer to the node map. Returns nullptr if the device or transport
        /// layer stream nodemap is not available.
        /// </returns>
        SpinnakerNET.GenApi.INodeMap GetTLStreamNodeMap();
        
        /// <summary>
        /// Return the camera node map's AccessMode.
        /// </summary>
        /// <returns>
        /// The AccessMode.
        /// </returns>
        SpinnakerNET.GenApi.AccessMode GetAccessMode();
        
        /// <summary>
        /// Gets the device's unique ID.
        /// </summary>
        /// <returns>
        /// A unique ID.
        /// </returns>
        string GetUniqueID();
        
        /// <summary>
        /// Utility function to read generic memory (works only for some camera
        /// types).
        /// </summary>
        /// <param name="address">
        /// Where to read from. Can be a config ROM offset, a camera memory
        /// address, or FF_CONFIG_MEMORY (65536) for the camera's non-volatile
        /// memory.
        /// </param>
        /// <param name="buffer">
        /// Provide buffer here.
        /// </param>
        /// <param name="length">
        /// Number of bytes to read.
        /// </param>
        void ReadPort(ulong address, byte[] buffer, ulong length);
        
        /// <summary>
        /// Utility function to write generic memory (works only for some camera
        /// types).
        /// </summary>
        /// <param name="address">
        /// Where to write to. Can be a config ROM offset, a camera memory
        /// address, or FF_CONFIG_MEMORY (65536) for the camera's non-volatile
        /// memory.
        /// </param>
        /// <param name="buffer">
        /// Provide buffer here.
        /// </param>
        /// <param name="length">
        /// Number of bytes to write.
        /// </param>
        void WritePort(ulong address, byte[] buffer, ulong length);
        
        /// <summary>
        /// Starts capturing images.
        /// </summary>
        void BeginAcquisition();
        
        /// <summary>
        /// Stops capturing images.
        /// </summary>
        void EndAcquisition();
        
        /// <summary>
        /// Returns the camera's buffer ownership mode.
        /// </summary>
        /// <returns>
        /// Buffer ownership mode for given camera.
        /// </returns>
        BufferOwnership GetBufferOwnership();
        
        /// <summary>
        /// Sets the ownership of the user buffers. Shall be called before
        /// calling SetUserBuffers and before acquisition is started.
        /// </summary>
        /// <param name="mode">
        /// Buffer ownership mode.
        /// </param>
        void SetBufferOwnership(BufferOwnership mode);
        
        /// <summary>
        /// Gets the number of user buffers to be used with acquisition.
        /// </summary>
        /// <returns>
        /// How many buffers are needed to be provided in SetUserBuffers().
        /// </returns>
        ulong GetUserBufferCount();
        
        /// <summary>
        /// Gets the the memory size of each buffer to be provided with
        /// SetUserBuffers().
        /// </summary>
        /// <returns>
        /// The size of each buffer.
        /// </returns>
        ulong GetUserBufferSize();
        
        /// <summary>
        /// Gets the total memory size of the buffers to be provided with
        /// SetUserBuffers().
        /// </summary>
        /// <returns>
        /// The total size of the buffers.
        /// </returns>
        ulong GetUserBufferTotalSize();
        
        /// <summary>
        /// User provides buffers to acquire into. The buffer re-queueing and
        /// image creation is handled by Spinnaker. Either provide array of
        /// GetUserBufferCount() buffers of memory size GetUserBufferSize(), or
        /// provide a buffer of memory size
        /// GetUserBufferCount()*GetUserBufferSize() and then fill in
        /// GetUserBufferCount() pointers within the array pointing to
        /// successive memory locations within the buffer with distance
        /// GetUserBufferSize(). Such an array must be provided.
        /// </summary>
        void SetUserBuffers(nint[] ppMemBuffers, ulong bufferCount, ulong bufferSize);
        
        /// <summary>
        /// User provides buffers to acquire into. The buffer re-queueing and
        /// image creation is handled by Spinnaker. Either provide array of
        /// GetUserBufferCount() buffers of memory size GetUserBufferSize(), or
        /// provide a buffer of memory size
        /// GetUserBufferCount()*GetUserBufferSize() and then fill in
        /// GetUserBufferCount() pointers within the array pointing to
        /// successive memory locations within the buffer with distance
        /// GetUserBufferSize(). Such an array must be provided.
        /// </summary>
        void SetUserBuffers(nint pMemBuffers, ulong totalSize);
        
        /// <summary>
        /// Retrieves the next image from the camera.
        /// </summary>
        /// <param name="timout">
        /// The image capture timeout.
        /// </param>
        /// <returns>
        /// The image.
        /// </returns>
        IManagedImage GetNextImage(ulong timout);
        
        /// <summary>
        /// Receives an image from the camera.
        /// </summary>
        /// <returns>
        /// The retrieved image.
        /// </returns>
        IManagedImage GetNextImage();
        
        /// <summary>
        /// Returns whether the camera is streaming.
        /// </summary>
        /// <returns>
        /// True if the camera is streaming, false if not.
        /// </returns>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool IsStreaming();
        
        /// <summary>
        /// Returns the camera gui xml.
        /// </summary>
        /// <returns>
        /// Return camera GUI xml including the path.
        /// </returns>
        string GetGuiXml();
        
        /// <summary>
        /// Returns whether or not the camera has been successfully initialized.
        /// </summary>
        /// <returns>
        /// True if the camera is initialized, false if not.
        /// </returns>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool IsInitialized();
        
        /// <summary>
        /// Returns whether or not the camera is valid (not NULL and if so,
        /// connected to a camera). This should be checked whenever seemingly
        /// valid camera pointers are to be used by client code as the camera
        /// could be disconnected while the camera pointer is still valid.
        /// </summary>
        /// <returns>
        /// True if the camera is valid, False if not.
        /// </returns>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool IsValid();
        
        /// <summary>
        /// Registers a camera event handler via reference with the default
        /// event type.
        /// </summary>
        /// <param name="eventHandler">
        /// Event handler object generated by user.
        /// </param>
        /// <param name="eventName">
        /// The name of the event. Available event names are
        /// "EventExposureEnd", "EventRemoteDeviceStart","Encoder1",
        /// "Encoder2","PhaseComplete_$" where $ goes from 0 to 15 depending on
        /// how many phases are enabled, and "LUTTimeout0". This can be checked
        /// against the LineSource node options or device specific.
        /// </param>
        void RegisterEventHandler(ManagedEventHandler eventHandler, string eventName);
        
        /// <summary>
        /// Registers a camera event handler via reference with the default
        /// event type ("EventExposureEnd").
        /// </summary>
        /// <param name="eventHandler">
        /// Event handler object generated by user.
        /// </param>
        void RegisterEventHandler(ManagedEventHandler eventHandler);
        
        /// <summary>
        /// Unregister a custom event handler via reference.
        /// </summary>
        /// <param name="eventHandler">
        /// The event handler to unregister.
        /// </param>
        void UnregisterEventHandler(ManagedEventHandler eventHandler);
        
        /// <summary>
        /// Continuously increases the GevSCPSPacketSize until the camera
        /// returns an IO error or until the camera cannot receive a packet of
        /// the current size. Acquisition should be stopped before calling this
        /// method. This method is called automatically by Device::EndInit() for
        /// new devices. In some special cases this method might need to be
        /// called separately from the device initialization.
        /// </summary>
        /// <returns>
        /// The maximal packet size.
        /// </returns>
        uint DiscoverMaxPacketSize();
        
        /// <summary>
        /// Configures device for use to allow streaming if the device IP does
        /// not match the host adapter. Will disconnect and reconnect the
        /// device.
        /// </summary>
        void ForceIP();
        
        /// <summary>
        /// Return camera's TL device object.
        /// </summary>
        /// <returns>
        /// Pointer to the camera's transport layer device node object.
        /// </returns>
        ManagedTransportLayerDevice TLDevice {
            // Getter for the camera's transport-layer device object. Use it to read device
            // information such as the serial number before InitBase is called.
            get;
        }
        
        /// <summary>
        /// Return camera's TL stream object.
        /// </summary>
        /// <returns>
        /// Pointer to the camera's transport layer stream node object.
        /// </returns>
        ManagedTransportLayerStream TLStream {
            // Getter for the camera's transport-layer stream object. It pairs with
            // GetTLStreamNodeMap, which returns null when the stream node map is not available.
            get;
        }
    }
    
    /// <summary>
    /// Pointer array class for managed camera objects.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("Item")]
    public interface IManagedCameraList : System.Collections.Generic.IList<IManagedCamera> {
        
        /// <summary>
        /// Indexed accessor.
        /// </summary>
        /// <param name="index">
        /// The underlying camera at index.
        /// </param>
        /// <returns>
        /// A reference to a shared pointer point object.
        /// </returns>
        IManagedCamera GetByIndex(uint index);
        
        /// <summary>
        /// Get camera pointer by serial number.
        /// </summary>
        /// <param name="serialNumber">
        /// Input serial number for quick retrieval.
        /// </param>
        /// <returns>
        /// Camera that matches given serial number.
        /// </returns>
        IManagedCamera GetBySerial(string serialNumber);
        
        /// <summary>
        /// Clears the camera at index and then removes it from the internal
        /// list.
        /// </summary>
        /// <param name="index">
        /// The index.
        /// </param>
        void RemoveByIndex(uint index);
        
        /// <summary>
        /// Clears the camera by serial number and then removes it from the
        /// internal list.
        /// </summary>
        /// <param name="serialNumber">
        /// a System.String* to process.
        /// </param>
        void RemoveBySerial(string serialNumber);
        
        /// <summary>
        /// Appends another list onto the current.
        /// </summary>
        /// <param name="otherList">
        /// List to append.
        /// </param>
        void Append(IManagedCameraList otherList);
    }
    
    /// <summary>
    /// Interface wrapper for an image class.
    /// </summary>
    public interface IManagedImage : System.IDisposable {
        
        /// <summary>
        /// Returns ChunkData if this is a chunk image, else null.
        /// </summary>
        ManagedChunkData ChunkData {
            // Null when the image was not acquired with chunk data enabled, so callers must check
            // for null before reading chunk values.
            get;
        }
        
        /// <summary>
        /// Returns a non-owning pointer to the byte buffer of this image.
        /// </summary>
        unsafe byte* NativeData {
            // Non-owning pointer into the image buffer. It is valid only until the image is
            // released or disposed. Do not keep it past Release, and do not free it.
            get;
        }
        
        /// <summary>
        /// Returns a pointer to private image data.
        /// </summary>
        unsafe byte* PrivateData {
            // Raw pointer with the same lifetime limit as NativeData: it is valid only while the
            // image is alive.
            get;
        }
        
        /// <summary>
        /// Retrieves the buffer containing the image's data.
        /// </summary>
        nint DataPtr {
            // Address of the image bytes as a native-sized integer, for interop code that cannot
            // use unsafe pointers. It has the same lifetime limit as NativeData.
            get;
        }
        
        /// <summary>
        /// Retrieves the buffer containing the image's data.
        /// </summary>
        byte[] ManagedData {
            // Managed byte array view of the image data. Managed code should use this instead of
            // the raw pointers when it must keep the bytes past the image's lifetime.
            get;
        }
        
        /// <summary>
        /// Retrieves a unique ID based on the image's data.
        /// </summary>
        ulong ID {
            get;
        }
        
        /// <summary>
        /// Retrieves the image's width.
        /// </summary>
        uint Width {
            get;
        }
        
        /// <summary>
        /// Retrieves the image's height.
        /// </summary>
        uint Height {
            get;
        }
        
        /// <summary>
        /// Retrieves the image's stride.
        /// </summary>
        uint Stride {
            // Bytes per row, which can exceed Width times bytes per pixel when rows are padded.
            // Index pixels as row*Stride + column*(BitsPerPixel/8). For example, Mono8 at width
            // 1280 with a stride of 1280 puts pixel (2,3) at byte 2563.
            get;
        }
        
        /// <summary>
        /// Retrieves the image's bits per pixel.
        /// </summary>
        uint BitsPerPixel {
            // For packed formats such as Mono12p this value is not a whole number of bytes, so
            // dividing it by 8 does not give a per-pixel byte step.
            get;
        }
        
        /// <summary>
        /// Retrieves the image's offset in the x direction.
        /// </summary>
        uint OffsetX {
            get;
        }
        
        /// <summary>
        /// Retrieves the image's offset in y direction.
        /// </summary>
        uint OffsetY {
            get;
        }
        
        /// <summary>
        /// Get the size of the image's padding in the x direction. This value
        /// may not be what you want.
        /// </summary>
        uint XPadding {
            // Padding reported by the transport. The existing remark warns that it may not match
            // the padding actually present in memory, so derive row length from Stride instead.
            get;
        }
        
        /// <summary>
        /// Get the size of the image's padding in the y direction. This value
        /// may not be what you want.
        /// </summary>
        uint YPadding {
            get;
        }
        
        /// <summary>
        /// Retrieves the id of the image (timestamp). Similar to frameId with
        /// the exception of the 16th bit which is always 0.
        /// </summary>
        ulong FrameID {
            // Use FrameID rather than ID when checking frames for ordering or gaps.
            get;
        }
        
        /// <summary>
        /// Get image payload type.
        /// </summary>
        uint PayloadType {
            // Compare this raw value against PayloadTypeInfoIDs to see how the buffer must be
            // interpreted.
            get;
        }
        
        /// <summary>
        /// Get image transport layer payload type.
        /// </summary>
        uint TLPayloadType {
            get;
        }
        
        /// <summary>
        /// Get image valid payload size.
        /// </summary>
        uint ValidPayloadSize {
            // Number of bytes actually filled by the transport. It can be smaller than DataSize
            // for incomplete or compressed frames, and only this many bytes hold meaningful data.
            get;
        }
        
        /// <summary>
        /// Get chunk layout ID.
        /// </summary>
        ulong ChunkLayoutID {
            get;
        }
        
        /// <summary>
        /// Retrieves the timestamp for the image.
        /// </summary>
        ulong TimeStamp {
            get;
        }
        
        /// <summary>
        /// Get image transport layer pixel format.
        /// </summary>
        ulong TLPixelFormat {
            get;
        }
        
        /// <summary>
        /// Get a bitmap from image.
        /// </summary>
        System.Drawing.Bitmap bitmap {
            // Conversion to System.Drawing. The pixel format must be one that System.Drawing can
            // represent, so convert Bayer or packed images first.
            get;
        }
        
        /// <summary>
        /// Retrieves a BitmapSource object.
        /// </summary>
        System.Windows.Media.Imaging.BitmapSource bitmapsource {
            // Populated for use after ConvertToBitmapSource; that method stores its result here.
            get;
        }
        
        /// <summary>
        /// Retrieves a WriteableBitmap object.
        /// </summary>
        System.Windows.Media.Imaging.WriteableBitmap writeableBitmap {
            // Populated for use after ConvertToWriteAbleBitmap; that method stores its result
            // here.
            get;
        }
        
        /// <summary>
        /// Get image pixel format in string format.
        /// </summary>
        string PixelFormatName {
            get;
        }
        
        /// <summary>
        /// Get image pixel format in enum format.
        /// </summary>
        PixelFormatEnums PixelFormat {
            get;
        }
        
        /// <summary>
        /// Checks if the image is incomplete (generally from a missing packet).
        /// </summary>
        bool IsIncomplete {
            // True when packets were lost. ImageStatus then gives the specific cause, and the
            // pixel data should not be treated as a valid frame.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get;
        }
        
        /// <summary>
        /// Retrieves the memory size of the image.
        /// </summary>
        uint DataSize {
            // Size of the allocated buffer, which can differ from ImageSize and ValidPayloadSize.
            get;
        }
        
        /// <summary>
        /// Retrieves the image's status (complete or missing packets).
        /// </summary>
        ImageStatus ImageStatus {
            // IMAGE_NO_ERROR (0) means the frame is complete. Any other value, including -1 for
            // unknown, means IsIncomplete-style damage or a resource problem.
            get;
        }
        
        /// <summary>
        /// Returns whether the image has CRC data or not.
        /// </summary>
        bool HasCRC {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get;
        }
        
        /// <summary>
        /// Verifies CRC checksum of image data. Returns true when image is in
        /// use or image does not have a CRC.
        /// </summary>
        bool CheckCRC {
            // Because this returns true for images without CRC data, combine it with HasCRC to
            // tell "verified" apart from "nothing to verify".
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get;
        }
        
        /// <summary>
        /// Checks if this image is in use.
        /// </summary>
        bool IsInUse {
            // An image that is still in use should not be released or reused, because its buffer
            // still belongs to acquisition.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get;
        }
        
        /// <summary>
        /// Retrieves the size of the image.
        /// </summary>
        uint ImageSize {
            // Size of the image payload only, excluding any chunk data that may follow it in the
            // buffer.
            get;
        }
        
        /// <summary>
        /// Queries the current color processing algorithm. Note that this algo
        /// of the converted image, not the receiver.
        /// </summary>
        /// <returns>
        /// Enumeration indicating the current color processing algorithm.
        /// </returns>
        ColorProcessingAlgorithm GetColorProcessing();
        
        /// <summary>
        /// Convert image to pixel format and color processing algorithm type.
        /// </summary>
        /// <param name="destinationImage">
        /// Destination image.
        /// </param>
        /// <param name="format">
        /// Desired pixel format.
        /// </param>
        /// <param name="colorAlgorithm">
        /// Color processing algorithm.
        /// </param>
        void Convert(IManagedImage destinationImage, PixelFormatEnums format, ColorProcessingAlgorithm colorAlgorithm);
        
        /// <summary>
        /// Convert image to pixel format with default algorithm. Equivalent to
        /// Convert(destinationImage, format, NEAREST_NEIGHBOR).
        /// </summary>
        /// <param name="destinationImage">
        /// Destination image.
        /// </param>
        /// <param name="format">
        /// Desired pixel format.
        /// </param>
        void Convert(IManagedImage destinationImage, PixelFormatEnums format);
        
        /// <summary>
        /// Convert image to pixel format and color processing algorithm type.
        /// </summary>
        /// <param name="format">
        /// Desired pixel format.
        /// </param>
        /// <param name="colorAlgorithm">
        /// Color processing algorithm.
        /// </param>
        IManagedImage Convert(PixelFormatEnums format, ColorProcessingAlgorithm colorAlgorithm);
        
        /// <summary>
        /// Convert image to pixel format with default color processing
        /// algorithm.
        /// </summary>
        /// <param name="format">
        /// Desired pixel format.
        /// </param>
        IManagedImage Convert(PixelFormatEnums format);
        
        /// <summary>
        /// Frees the memory the image uses.
        /// </summary>
        void Release();
        
        /// <summary>
        /// Retrieves the memory size of the image.
        /// </summary>
        uint GetBufferSize();
        
        /// <summary>
        /// Copies the data.
        /// </summary>
        void DeepCopy(IManagedImage srcImage);
        
        /// <summary>
        /// Save image to file.
        /// </summary>
        /// <param name="fileName">
        /// Filename.
        /// </param>
        /// <param name="option">
        /// Bmp options.
        /// </param>
        void Save(string fileName, BmpOption option);
        
        /// <summary>
        /// Save image to file.
        /// </summary>
        /// <param name="fileName">
        /// Filename.
        /// </param>
        /// <param name="option">
        /// Jpg2 options.
        /// </param>
        void Save(string fileName, Jpg2Option option);
        
        /// <summary>
        /// Save image to file.
        /// </summary>
        /// <param name="fileName">
        /// Filename.
        /// </param>
        /// <param name="option">
        /// Jpeg options.
        /// </param>
        void Save(string fileName, JpegOption option);
        
        /// <summary>
        /// Save image to file.
        /// </summary>
        /// <param name="fileName">
        /// Filename.
        /// </param>
        /// <param name="option">
        /// Tiff options.
        /// </param>
        void Save(string fileName, TiffOption option);
        
        /// <summary>
        /// Save image to file.
        /// </summary>
        /// <param name="fileName">
        /// Filename.
        /// </param>
        /// <param name="option">
        /// PGM Options.
        /// </param>
        void Save(string fileName, PgmOption option);
        
        /// <summary>
        /// Save image to file.
        /// </summary>
        /// <param name="fileName">
        /// Filename.
        /// </param>
        /// <param name="option">
        /// PPM Options.
        /// </param>
        void Save(string fileName, PpmOption option);
        
        /// <summary>
        /// Save image to file.
        /// </summary>
        /// <param name="fileName">
        /// Filename.
        /// </param>
        /// <param name="option">
        /// PNG options.
        /// </param>
        void Save(string fileName, PngOption option);
        
        /// <summary>
        /// Save image to file with a specified file format.
        /// </summary>
        /// <param name="fileName">
        /// Filename.
        /// </param>
        /// <param name="format">
        /// File format.
        /// </param>
        void Save(string fileName, ImageFileFormat format);
        
        /// <summary>
        /// Save image to file with file format deduced from file extension.
        /// </summary>
        /// <param name="fileName">
        /// Filename.
        /// </param>
        void Save(string fileName);
        
        /// <summary>
        /// Converts image to a .NET WPF BitmapObject. Call bitmapsource to get
        /// the bitmap. Code can be found in this link:
        /// http://www.ogre3d.org/tikiwiki/tiki-
        /// index.php?page=WPF+Viewport+for+OGRE
        /// </summary>
        /// <param name="format">
        /// Desired pixel format.
        /// </param>
        /// <param name="destImage">
        /// Destination image.
        /// </param>
        /// <param name="algorithm">
        /// Desired color algorithm.
        /// </param>
        void ConvertToBitmapSource(PixelFormatEnums format, IManagedImage destImage, ColorProcessingAlgorithm algorithm);
        
        /// <summary>
        /// Converts image to a .NET WPF BitmapObject. Call bitmapsource to get
        /// the bitmap. Code can be found in this link:
        /// http://www.ogre3d.org/tikiwiki/tiki-
        /// index.php?page=WPF+Viewport+for+OGRE
        /// </summary>
        /// <param name="format">
        /// Desired pixel format.
        /// </param>
        /// <param name="destImage">
        /// Destination image.
        /// </param>
        void ConvertToBitmapSource(PixelFormatEnums format, IManagedImage destImage);
        
        /// <summary>
        /// Converts image to a .NET WPF WriteableBitmap Object. Call
        /// writeableBitmap to get the bitmap. Code can be found in this link:
        /// http://www.ogre3d.org/tikiwiki/tiki-
        /// index.php?page=WPF+Viewport+for+OGRE
        /// </summary>
        /// <param name="format">
        /// Desired pixel format.
        /// </param>
        /// <param name="destImage">
        /// Destination image.
        /// </param>
        /// <param name="algorithm">
        /// Desired color algorithm.
        /// </param>
        void ConvertToWriteAbleBitmap(PixelFormatEnums format, IManagedImage destImage, ColorProcessingAlgorithm algorithm);
        
        /// <summary>
        /// Converts image to a .NET WPF WriteableBitmap Object. Call
        /// writeableBitmap to get the bitmap. Code can be found in this link:
        /// http://www.ogre3d.org/tikiwiki/tiki-
        /// index.php?page=WPF+Viewport+for+OGRE
        /// </summary>
        /// <param name="format">
        /// Desired pixel format.
        /// </param>
        /// <param name="destImage">
        /// Destination image.
        /// </param>
        void ConvertToWriteAbleBitmap(PixelFormatEnums format, IManagedImage destImage);
        
        /// <summary>
        /// Retrieves image statistics for each channel.
        /// </summary>
        /// <param name="statistics">
        /// a managed structure containing stats for up to 4 channels.
        /// </param>
        void CalculateStatistics(ManagedImageStatistics statistics);
        
        /// <summary>
        /// Redefines an image's height and width, offset, and pixel format.
        /// </summary>
        /// <param name="width">
        /// Image width.
        /// </param>
        /// <param name="height">
        /// Image height.
        /// </param>
        /// <param name="offsetX">
        /// Offset in x direction.
        /// </param>
        /// <param name="offsetY">
        /// Offset in y direction.
        /// </param>
        /// <param name="pixelFormat">
        /// Pixel format.
        /// </param>
        /// <param name="pData">
        /// Image data.
        /// </param>
        unsafe void ResetImage(uint width, uint height, uint offsetX, uint offsetY, PixelFormatEnums pixelFormat, void* pData);
        
        /// <summary>
        /// Redefines an image's height and width, offset, and pixel format.
        /// </summary>
        /// <param name="width">
        /// Image width.
        /// </param>
        /// <param name="height">
        /// Image height.
        /// </param>
        /// <param name="offsetX">
        /// Offset in x direction.
        /// </param>
        /// <param name="offsetY">
        /// Offset in y direction.
        /// </param>
        /// <param name="pixelFormat">
        /// Pixel format.
        /// </param>
        void ResetImage(uint width, uint height, uint offsetX, uint offsetY, PixelFormatEnums pixelFormat);
    }
    
    /// <summary>
    /// Interface class for a (managed) interface. An interface is like a
    /// digital frame grabber which handles events when cameras get plugged in
    /// or removed, and makes the device's transport layer nodemap available to
    /// users. Every existing camera can be retrieved via this interface.
    /// </summary>
    public interface IManagedInterface : System.IDisposable {
        
        /// <summary>
        /// Returns all cameras found on an interface, updating the device list
        /// if requested.
        /// </summary>
        /// <param name="updateCameras">
        /// True to update the device list, false otherwise;
        /// </param>
        /// <returns>
        /// A list of cameras found on the interface.
        /// </returns>
        ManagedCameraList GetCameras([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool updateCameras);
        
        /// <summary>
        /// Returns all cameras found on an interface with the default behavior
        /// (do not update the device list).
        /// </summary>
        /// <returns>
        /// A list of cameras found on the interface.
        /// </returns>
        ManagedCameraList GetCameras();
        
        /// <summary>
        /// Updates the device list found on the interface
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool UpdateCameras();
        
        /// <summary>
        /// Returns the interface pointer pointer owned by this object.
        /// </summary>
        unsafe Spinnaker.InterfacePtr* GetNativeInterfacePtr();
        
        /// <summary>
        /// Returns the nodemap referencing all interface level features.
        /// </summary>
        /// <returns>
        /// A GenICam::INodeMap* that references the transportlayer nodemap.
        /// </returns>
        SpinnakerNET.GenApi.INodeMap GetTLNodeMap();
        
        /// <summary>
        /// Registers an event handler for the interface.
        /// </summary>
        void RegisterEventHandler(ManagedEventHandler eventHandler);
        
        /// <summary>
        /// Unregisters an event handler for the interface.
        /// </summary>
        void UnregisterEventHandler(ManagedEventHandler eventHandler);
        
        /// <summary>
        /// Sends an ACTION command to all devices. Note that some devices
        /// support the reception of ACTION commands not only via network
        /// transport but also require the correct reception of corresponding
        /// trigger edges at their trigger input connector(s). For these
        /// devices, consider per-device instead of interface-based ACTION
        /// commands, as described in the camera node's action features. If
        /// actionTime is provided, the ACTION command will be scheduled at the
        /// time in device ticks; otherwise, the ACTION command is sent
        /// immediately. The method SendActionCommand will collect all ACTION
        /// command ACKs returned by the devices until the number of generated
        /// ACKs exceeds the number of expected responses or the waiting time for
        /// a response elapsed. If the ACTION command is scheduled, then the
        /// execution time is longer.
        /// </summary>
        /// <param name="deviceKey">
        /// See GEV_ACTION_DEVICE_KEY.
        /// </param>
        /// <param name="groupKey">
        /// See GEV_ACTION_GROUP_KEY.
        /// </param>
        /// <param name="groupMask">
        /// See GEV_ACTION_GROUP_MASK.
        /// </param>
        /// <param name="actionTime">
        /// The optional scheduled time in device ticks (1 tick = 1 ns if the
        /// device supports IEEE1588). A zero value means immediate execution.
        /// This is also the default.
        /// </param>
        /// <returns>
        /// A list of ACTION_COMMAND_RESULTS.
        /// </returns>
        System.Collections.Generic.List<ActionCommandResult> SendActionCommand(uint deviceKey, uint groupKey, uint groupMask, [System.Runtime.InteropServices.OptionalAttribute()] System.Nullable<ulong> actionTime);
        
        /// <summary>
        /// The interface's TL object.
        /// </summary>
        ManagedTransportLayerInterface TLInterface {
            // Getter for the interface's transport-layer object, which exposes interface-level
            // information without going through GetTLNodeMap.
            get;
        }
        
        /// <summary>
        /// Completes when an interface instance has no outstanding reference
        /// counts to this interface instance.
        /// </summary>
        /// <returns>
        /// True if the interface is in use.
        /// </returns>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool IsInUse();
        
        /// <summary>
        /// A well defined interface does exist behind this interface.
        /// </summary>
        /// <returns>
        /// True if the interface's pointer is valid.
        /// </returns>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool IsValid();
    }
    
    /// <summary>
    /// Pointer array class for managed interface objects.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("Item")]
    public interface IManagedInterfaceList : System.Collections.Generic.IList<IManagedInterface> {
        
        /// <summary>
        /// Gets the number of interfaces in the list.
        /// </summary>
        /// <returns>
        /// The size of the list.
        /// </returns>
        uint GetSize();
        
        /// <summary>
        /// Indexed accessor.
        /// </summary>
        /// <param name="index">
        /// A simple integer.
        /// </param>
        /// <returns>
        /// A reference to a shared pointer point object.
        /// </returns>
        IManagedInterface GetByIndex(uint index);
    }
    
    /// <summary>
    /// (Managed) Interface for the singleton (managed) system object.
    /// </summary>
    public interface IManagedSystem {
        
        /// <summary>
        /// Retrieves all interfaces found on the system.
        /// </summary>
        /// <param name="updateInterface">
        /// True if the interfaces should be updated, false if not.
        /// </param>
        /// <returns>
        /// Pointer array of underlying interface pointers.
        /// </returns>
        ManagedInterfaceList GetInterfaces([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool updateInterface);
        
        /// <summary>
        /// Retrieves all interfaces found on the system.
        /// </summary>
        /// <returns>
        /// Pointer array of underlying interface pointers.
        /// </returns>
        ManagedInterfaceList GetInterfaces();
        
        /// <summary>
        /// Retrieves all cameras found on the system.
        /// </summary>
        /// <param name="updateInterfaces">
        /// Update interface list
        /// </param>
        /// <param name="updateCameras">
        /// Update camera lists.
        /// </param>
        /// <returns>
        /// Pointer array of underlying camera pointers.
        /// </returns>
        ManagedCameraList GetCameras([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool updateInterfaces, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool updateCameras);
        
        /// <summary>
        /// Retrieves all cameras found on the system.
        /// </summary>
        /// <returns>
        /// Pointer array of underlying camera pointers.
        /// </returns>
        ManagedCameraList GetCameras();
        
        /// <summary>
        /// Updates the camera list.
        /// </summary>
        /// <param name="updateInterfaces">
        /// True to update the interface list, false if not.
        /// </param>
        /// <returns>
        /// True when the camera list has been updated, false if not.
        /// </returns>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool UpdateCameras([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool updateInterfaces);
        
        /// <summary>
        /// Updates the camera list without updating the interface list.
        /// </summary>
        /// <returns>
        /// True when the camera list has been updated, false if not.
        /// </returns>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool UpdateCameras();
        
        /// <summary>
        /// Returns the system pointer pointer owned by this object.
        /// </summary>
        /// <returns>
        /// Pointer to the underlying SystemPtr*;
        /// </returns>
        unsafe Spinnaker.SystemPtr* GetNativeSystemPtr();
        
        /// <summary>
        /// Returns the nodemap referencing all system level features.
        /// </summary>
        /// <returns>
        /// Pointer to the underlying INodeMap object.
        /// </returns>
        SpinnakerNET.GenApi.INodeMap GetTLNodeMap();
        
        /// <summary>
        /// Dispose interfaces in list upon closing application.
        /// </summary>
        void DisposeInterfaces(ManagedInterfaceList interfaceList);
        
        /// <summary>
        /// Update interface list with new system objects.
        /// </summary>
        void UpdateInterfaceList();
        
        /// <summary>
        /// Registers a logging user-callback via smart pointer.
        /// </summary>
        /// <param name="loggingCallback">
        /// Logging event callback object to send logs.
        /// </param>
        void RegisterLoggingEventHandler(ManagedLoggingEventHandler loggingCallback);
        
        /// <summary>
        /// Unregisters logging user-callback.
        /// </summary>
        void UnregisterLoggingEventHandler();
        
        /// <summary>
        /// Sends an ACTION command to all interfaces. Note that some devices
        /// support the reception of ACTION commands not only via network
        /// transport but also require the correct reception of corresponding
        /// trigger edges at their trigger input connector(s). For these
        /// devices, consider per-device instead of interface-based ACTION
        /// commands, as described in the camera node's action features. If
        /// actionTime is provided, the ACTION command will be scheduled at the
        /// time in device ticks; otherwise, the ACTION command is sent
        /// immediately. The method SendActionCommand will collect all ACTION
        /// command ACKs returned by the devices until the number of generated
        /// ACKs exceeds the number of expected responses or the waiting time for
        /// a response elapsed. If the ACTION command is scheduled, then the
        /// execution time is longer.
        /// </summary>
        /// <param name="deviceKey">
        /// See GEV_ACTION_DEVICE_KEY.
        /// </param>
        /// <param name="groupKey">
        /// See GEV_ACTION_GROUP_KEY.
        /// </param>
        /// <param name="groupMask">
        /// See GEV_ACTION_GROUP_MASK.
        /// </param>
        /// <param name="actionTime">
        /// The optional scheduled time in device ticks (1 tick = 1 ns if the
        /// device supports IEEE1588). A zero value means immediate execution.
        /// This is also the default.
        /// </param>
        /// <returns>
        /// A list of ACTION_COMMAND_RESULTS.
        /// </returns>
        System.Collections.Generic.List<ActionCommandResult> SendActionCommand(uint deviceKey, uint groupKey, uint groupMask, [System.Runtime.InteropServices.OptionalAttribute()] System.Nullable<ulong> actionTime);
        
        /// <summary>
        /// Returns the library version.
        /// </summary>
        LibraryVersion GetLibraryVersion();
        
        /// <summary>
        /// The system's TL object.
        /// </summary>
        ManagedTransportLayerSystem TLSystem {
            // Getter for the system's transport-layer object. Since the system is a singleton,
            // every caller sees the same underlying transport layer.
            get;
        }
    }
    
    /// <summary>
    /// Component selector. NUM_IMAGECOMPONENTSELECTOR (8) is a count, not a component; it equals
    /// the highest real value (7) plus one. Keep the count in step whenever a value is added.
    /// </summary>
    public enum ImageComponentSelectorEnums {
        
        /// <summary>
        /// This value is a sentinel count and must not be sent to a device as a selector.
        /// </summary>
        NUM_IMAGECOMPONENTSELECTOR = 8,
        
        Scatter = 7,
        
        Confidence = 6,
        
        Disparity = 5,
        
        Range = 4,
        
        Ultraviolet = 3,
        
        Infrared = 2,
        
        Color = 1,
        
        Intensity = 0,
    }
    
    /// <summary>
    /// NUM_IMAGECOMPRESSIONJPEGFORMATOPTION (4) counts the four options 0 through 3, and Lossless
    /// is 0.
    /// </summary>
    public enum ImageCompressionJPEGFormatOptionEnums {
        
        NUM_IMAGECOMPRESSIONJPEGFORMATOPTION = 4,
        
        Progressive = 3,
        
        BaselineOptimized = 2,
        
        BaselineStandard = 1,
        
        Lossless = 0,
    }
    
    /// <summary>
    /// In compression mode, 0 means Off, so a zero-initialized field defaults to no compression.
    /// </summary>
    public enum ImageCompressionModeEnums {
        
        NUM_IMAGECOMPRESSIONMODE = 2,
        
        Lossless = 1,
        
        Off = 0,
    }
    
    /// <summary>
    /// In the rate option, FixBitrate is 0 and is therefore the zero default.
    /// NUM_IMAGECOMPRESSIONRATEOPTION (2) is only a count.
    /// </summary>
    public enum ImageCompressionRateOptionEnums {
        
        NUM_IMAGECOMPRESSIONRATEOPTION = 2,
        
        FixQuality = 1,
        
        FixBitrate = 0,
    }
    
    /// <summary>
    /// Class declaration.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=48)]
    [NativeCppClassAttribute()]
    [MiscellaneousBits(64)]
    [DebugInfoInPDBAttribute()]
    internal struct ImageEventRedirector {
        
        /// <summary>
        /// Sole declared field of an opaque native image-event redirector. The Size attribute of 48
        /// reserves the full native footprint, so the struct is 48 bytes even though this field
        /// covers only its first 8. Do not add, remove or reorder fields; doing so would change a
        /// layout that native code relies on.
        /// </summary>
        private long btc;
    }
    
    /// <summary>
    /// Enumerates the file formats that can be saved to.
    /// </summary>
    public enum ImageFileFormat {
        
        /// <summary>
        /// File formats run from Pgm = 0 to Raw = 7. FromFileExtension = -1 sits outside that range
        /// and makes Save pick the format from the name. For example, "a.png" selects Png (6).
        /// </summary>
        Raw = 7,
        
        Png = 6,
        
        Tiff = 5,
        
        Jpeg2000 = 4,
        
        Jpeg = 3,
        
        Bmp = 2,
        
        Ppm = 1,
        
        /// <summary>
        /// Binary format.
        /// </summary>
        Pgm = 0,
        
        /// <summary>
        /// Let image module deduce file format from file extension.
        /// </summary>
        FromFileExtension = -1,
    }
    
    /// <summary>
    /// Enum declaration.
    /// </summary>
    public enum ImageStatus {
        
        /// <summary>
        /// Status codes rise from 0 (no error) to 12. Every value except IMAGE_NO_ERROR marks a
        /// frame whose data may be unusable.
        /// </summary>
        IMAGE_NO_SYSTEM_RESOURCES = 12,
        
        IMAGE_CHUNK_DATA_INVALID = 11,
        
        IMAGE_INFO_INCONSISTENT = 10,
        
        IMAGE_DATA_INCOMPLETE = 9,
        
        IMAGE_MISSING_TRAILER = 8,
        
        IMAGE_MISSING_LEADER = 7,
        
        IMAGE_PACKETID_INCONSISTENT = 6,
        
        IMAGE_TRAILER_BUFFER_SIZE_INCONSISTENT = 5,
        
        IMAGE_LEADER_BUFFER_SIZE_INCONSISTENT = 4,
        
        IMAGE_MISSING_PACKETS = 3,
        
        IMAGE_DATA_OVERFLOW = 2,
        
        IMAGE_CRC_CHECK_FAILED = 1,
        
        IMAGE_NO_ERROR = 0,
        
        /// <summary>
        /// -1 is reserved for a failure that none of the specific codes describe. A
        /// zero-initialized status reads as IMAGE_NO_ERROR, not unknown.
        /// </summary>
        IMAGE_UNKNOWN_ERROR = -1,
    }
    
    /// <summary>
    /// The shape determines how the numbers in the bounding-box chunk result are read. RECTANGLE is
    /// 0 and is therefore the zero default.
    /// </summary>
    public enum InferenceBoundingBoxType {
        
        /// <summary>
        /// Rotated rectangles carry more values than plain rectangles in the chunk result, so the
        /// reader must branch on this type before parsing.
        /// </summary>
        ROTATED_RECTANGLE = 2,
        
        /// <summary>
        /// Defined by numbers in "chunkInferenceBoundingBoxResult".
        /// </summary>
        CIRCLE = 1,
        
        /// <summary>
        /// Defined by numbers in "chunkInferenceBoundingBoxResult".
        /// </summary>
        RECTANGLE = 0,
    }
    
    /// <summary>
    /// Class declaration.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=104)]
    [NativeCppClassAttribute()]
    [MiscellaneousBits(64)]
    [DebugInfoInPDBAttribute()]
    internal struct InterfaceEventRedirector {
        
        /// <summary>
        /// Sole declared field of the opaque interface-event redirector. Size=104 reserves the
        /// whole native object, so managed code must treat this struct as an unreadable block of
        /// 104 bytes. Any change here would misalign it against the native layout.
        /// </summary>
        private long bvh;
    }
    
    /// <summary>
    /// Enumerates the various transport layer interface types.
    /// </summary>
    public enum InterfaceTypeEnum {
        
        /// <summary>
        /// NUMINTERFACETYPE (6) counts the values 0 through 5. Custom is 5 even though it is
        /// declared last, so do not infer values from declaration order.
        /// </summary>
        NUMINTERFACETYPE = 6,
        
        /// <summary>
        /// No value in this enum is 4 other than USB3Vision, and Custom is 5. Adding a new type
        /// means raising NUMINTERFACETYPE.
        /// </summary>
        USB3Vision = 4,
        
        CoaXPress = 3,
        
        CameraLinkHS = 2,
        
        /// <summary>
        /// Camera link protocol.
        /// </summary>
        CameraLink = 1,
        
        /// <summary>
        /// GigE Vision protocol.
        /// </summary>
        GigEVision = 0,
        
        /// <summary>
        /// Custom protocol.
        /// </summary>
        Custom = 5,
    }
    
    /// <summary>
    /// The only table is LUT1 = 0, so NUM_LUTSELECTOR is 1.
    /// </summary>
    public enum LUTSelectorEnums {
        
        NUM_LUTSELECTOR = 1,
        
        LUT1 = 0,
    }
    
    /// <summary>
    /// Values are not declared in numeric order: TriState is 1 and NoConnect is 0. NUM_LINEFORMAT
    /// (7) counts the values 0 through 6.
    /// </summary>
    public enum LineFormatEnums {
        
        TriState = 1,
        
        NUM_LINEFORMAT = 7,
        
        OpenDrain = 6,
        
        OptoCoupled = 5,
        
        RS422 = 4,
        
        LVDS = 3,
        
        TTL = 2,
        
        NoConnect = 0,
    }
    
    /// <summary>
    /// Deglitch is 0 and Debounce is 1. NUM_LINEINPUTFILTERSELECTOR (2) is a count and not a
    /// filter.
    /// </summary>
    public enum LineInputFilterSelectorEnums {
        
        NUM_LINEINPUTFILTERSELECTOR = 2,
        
        Debounce = 1,
        
        Deglitch = 0,
    }
    
    /// <summary>
    /// Input is 0, so a zero-initialized line mode reads as Input.
    /// </summary>
    public enum LineModeEnums {
        
        NUM_LINEMODE = 2,
        
        Output = 1,
        
        Input = 0,
    }
    
    /// <summary>
    /// Selector indices match the line number, so Line3 is 3. Note that LineSourceEnums numbers the
    /// same lines one higher.
    /// </summary>
    public enum LineSelectorEnums {
        
        NUM_LINESELECTOR = 4,
        
        Line3 = 3,
        
        Line2 = 2,
        
        Line1 = 1,
        
        Line0 = 0,
    }
    
    /// <summary>
    /// In this enum Off takes 0, which shifts every line up by one: Line0 is 1 and Line3 is 4. To
    /// map a LineSelector value to a LineSource value, add 1 (for example, Line2 is 2 → 3). Do not
    /// cast between the two enums directly.
    /// </summary>
    public enum LineSourceEnums {
        
        /// <summary>
        /// NUM_LINESOURCE (19) is the highest source (AnyPixel, 18) plus one.
        /// </summary>
        NUM_LINESOURCE = 19,
        
        AnyPixel = 18,
        
        AllPixel = 17,
        
        PPSSignal = 16,
        
        SerialPort0 = 15,
        
        FrameTriggerWait = 14,
        
        ExposureActive = 13,
        
        LogicBlock1 = 12,
        
        LogicBlock0 = 11,
        
        Counter1Active = 10,
        
        Counter0Active = 9,
        
        UserOutput3 = 8,
        
        UserOutput2 = 7,
        
        UserOutput1 = 6,
        
        UserOutput0 = 5,
        
        Line3 = 4,
        
        Line2 = 3,
        
        Line1 = 2,
        
        Line0 = 1,
        
        Off = 0,
    }
    
    /// <summary>
    /// Class declaration.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=48)]
    [NativeCppClassAttribute()]
    [MiscellaneousBits(64)]
    [CLSCompliant(false)]
    [DebugInfoInPDBAttribute()]
    public struct LoggingEventRedirector {
        
        /// <summary>
        /// Sole declared field of the opaque logging-event redirector. Size=48 sets the real size,
        /// and this field spans only the first 8 bytes. The struct is public but marked
        /// non-CLS-compliant, so other .NET languages may not be able to consume it.
        /// </summary>
        private long aiu;
    }
    
    /// <summary>
    /// LevelLow is 0 and is therefore the zero default. NUM_LOGICBLOCKLUTINPUTACTIVATION (5) counts
    /// the values 0 through 4.
    /// </summary>
    public enum LogicBlockLUTInputActivationEnums {
        
        NUM_LOGICBLOCKLUTINPUTACTIVATION = 5,
        
        AnyEdge = 4,
        
        RisingEdge = 3,
        
        FallingEdge = 2,
        
        LevelHigh = 1,
        
        LevelLow = 0,
    }
    
    /// <summary>
    /// Input indices 0 through 3 match the numeric suffix. NUM_LOGICBLOCKLUTINPUTSELECTOR (4) is
    /// the count.
    /// </summary>
    public enum LogicBlockLUTInputSelectorEnums {
        
        NUM_LOGICBLOCKLUTINPUTSELECTOR = 4,
        
        Input3 = 3,
        
        Input2 = 2,
        
        Input1 = 1,
        
        Input0 = 0,
    }
    
    /// <summary>
    /// Zero takes 0, so lines are shifted up by one here too: Line0 is 1. The value ordering
    /// differs from LineSourceEnums (for example, UserOutput0 is 5 in both, but LogicBlock0 is 13
    /// here and 11 there), so never cast between them.
    /// </summary>
    public enum LogicBlockLUTInputSourceEnums {
        
        /// <summary>
        /// NUM_LOGICBLOCKLUTINPUTSOURCE (19) is AcquisitionActive (18) plus one.
        /// </summary>
        NUM_LOGICBLOCKLUTINPUTSOURCE = 19,
        
        AcquisitionActive = 18,
        
        FrameTriggerWait = 17,
        
        ExposureEnd = 16,
        
        ExposureStart = 15,
        
        LogicBlock1 = 14,
        
        LogicBlock0 = 13,
        
        Counter1End = 12,
        
        Counter0End = 11,
        
        Counter1Start = 10,
        
        Counter0Start = 9,
        
        UserOutput3 = 8,
        
        UserOutput2 = 7,
        
        UserOutput1 = 6,
        
        UserOutput0 = 5,
        
        Line3 = 4,
        
        Line2 = 3,
        
        Line1 = 2,
        
        Line0 = 1,
        
        Zero = 0,
    }
    
    /// <summary>
    /// Declared out of order: Enable is 1 and Value is 0. NUM_LOGICBLOCKLUTSELECTOR (2) is only a
    /// count.
    /// </summary>
    public enum LogicBlockLUTSelectorEnums {
        
        Enable = 1,
        
        NUM_LOGICBLOCKLUTSELECTOR = 2,
        
        Value = 0,
    }
    
    /// <summary>
    /// Block indices match the suffix, but the corresponding input-source values are 13 and 14, not
    /// 0 and 1.
    /// </summary>
    public enum LogicBlockSelectorEnums {
        
        NUM_LOGICBLOCKSELECTOR = 2,
        
        LogicBlock1 = 1,
        
        LogicBlock0 = 0,
    }
    
    /// <summary>
    /// Logging callback delegate.
    /// </summary>
    public delegate void ManagedLogEventCallback(ManagedLoggingEventData logEvent);
    
    /// <summary>
    /// NONE (3) is a real member here rather than a count, so iterating 0 through 3 includes it.
    /// </summary>
    public enum ManagedLogType {
        
        NONE = 3,
        
        SPINNAKERNET = 2,
        
        SPINNAKER = 1,
        
        GENTL = 0,
    }
    
    /// <summary>
    /// Lower numbers are more severe, in steps of 100: FATAL is 0 and DEBUG is 700. A level admits
    /// everything at or below its number, so WARN (400) lets through ERROR (300) but not INFO
    /// (600). OFF is -1, which lies below everything, and NOTSET is 800, which lies above
    /// everything.
    /// </summary>
    public enum ManagedLoggingLevel {
        
        LOG_LEVEL_NOTSET = 800,
        
        LOG_LEVEL_DEBUG = 700,
        
        LOG_LEVEL_INFO = 600,
        
        LOG_LEVEL_NOTICE = 500,
        
        LOG_LEVEL_WARN = 400,
        
        LOG_LEVEL_ERROR = 300,
        
        LOG_LEVEL_CRIT = 200,
        
        LOG_LEVEL_ALERT = 100,
        
        LOG_LEVEL_FATAL = 0,
        
        /// <summary>
        /// Because -1 is below FATAL, a threshold comparison with OFF passes nothing.
        /// </summary>
        LOG_LEVEL_OFF = -1,
    }
    
    /// <summary>
    /// Managed delegate for the native MFC arrival event handler.
    /// </summary>
    internal delegate void OnDeviceArrivalDelegate(ulong serialNumber);
    
    /// <summary>
    /// Managed delegate for the native MFC device event handler.
    /// </summary>
    internal unsafe delegate void OnDeviceEventDelegate(Spinnaker.GenICam.gcstring* eventName);
    
    /// <summary>
    /// Managed delegate for the native MFC removal event handler.
    /// </summary>
    internal delegate void OnDeviceRemovalDelegate(ulong serialNumber);
    
    /// <summary>
    /// Managed delegate for the native MFC image event handler.
    /// </summary>
    internal unsafe delegate void OnImageEventDelegate(Spinnaker.ImagePtr* image);
    
    /// <summary>
    /// Managed delegate for the native MFC arrival event handler.
    /// </summary>
    internal delegate void OnInterfaceArrivalDelegate(System.String interfaceID);
    
    /// <summary>
    /// Managed delegate for the native MFC removal event handler.
    /// </summary>
    internal delegate void OnInterfaceRemovalDelegate(System.String interfaceID);
    
    /// <summary>
    /// Managed delegate for the native MFC logging event handler.
    /// </summary>
    internal unsafe delegate void OnLoggingEventDelegate(Spinnaker.LoggingEventDataPtr* loggingEvent);
    
    /// <summary>
    /// NotSupported is 0, so a zero-initialized status reads as unsupported rather than off.
    /// NUMPOESTATUS (3) is a count.
    /// </summary>
    public enum POEStatusEnum {
        
        NUMPOESTATUS = 3,
        
        PowerOn = 2,
        
        PowerOff = 1,
        
        NotSupported = 0,
    }
    
    /// <summary>
    /// Standard payload types run from 0 to 10. Values of 1000 and above are custom identifiers
    /// starting at PAYLOAD_TYPE_CUSTOM_ID, so a range check against 1000 separates the two groups.
    /// </summary>
    public enum PayloadTypeInfoIDs {
        
        /// <summary>
        /// This is the highest custom identifier. New custom types continue upward from 1000.
        /// </summary>
        PAYLOAD_TYPE_CHUNK_DATA_LOSSY_COMPRESSED = 1006,
        
        PAYLOAD_TYPE_CHUNK_DATA_LOSSLESS_COMPRESSED = 1005,
        
        PAYLOAD_TYPE_JPEG_LOSSLESS_COMPRESSED = 1004,
        
        PAYLOAD_TYPE_LOSSY_COMPRESSED = 1003,
        
        PAYLOAD_TYPE_LOSSLESS_COMPRESSED = 1002,
        
        PAYLOAD_TYPE_EXTENDED_CHUNK = 1001,
        
        PAYLOAD_TYPE_CUSTOM_ID = 1000,
        
        PAYLOAD_TYPE_MULTI_PART = 10,
        
        PAYLOAD_TYPE_DEVICE_SPECIFIC = 9,
        
        PAYLOAD_TYPE_CHUNK_ONLY = 8,
        
        PAYLOAD_TYPE_H264 = 7,
        
        PAYLOAD_TYPE_JPEG2000 = 6,
        
        PAYLOAD_TYPE_JPEG = 5,
        
        PAYLOAD_TYPE_CHUNK_DATA = 4,
        
        PAYLOAD_TYPE_FILE = 3,
        
        PAYLOAD_TYPE_RAW_DATA = 2,
        
        PAYLOAD_TYPE_IMAGE = 1,
        
        /// <summary>
        /// 0 means the payload type is unknown, which is also what a zero-initialized value reads
        /// as.
        /// </summary>
        PAYLOAD_TYPE_UNKNOWN = 0,
    }
    
    /// <summary>
    /// None is 0, for sensors without a color filter. NUM_PIXELCOLORFILTER (5) is only a count.
    /// </summary>
    public enum PixelColorFilterEnums {
        
        NUM_PIXELCOLORFILTER = 5,
        
        BayerBG = 4,
        
        BayerGR = 3,
        
        BayerGB = 2,
        
        BayerRG = 1,
        
        None = 0,
    }
    
    /// <summary>
    /// NUM_PIXELFORMAT (252) is one past UNKNOWN_PIXELFORMAT (251), and neither of them is a real
    /// pixel layout. Mono8 is 0 and is therefore the zero default.
    /// </summary>
    public enum PixelFormatEnums {
        
        /// <summary>
        /// Use this as an array bound for tables indexed by pixel format, never as a conversion
        /// target.
        /// </summary>
        NUM_PIXELFORMAT = 252,
        
        /// <summary>
        /// Returned when a format cannot be identified. Passing it to Convert or ResetImage gives
        /// no usable layout.
        /// </summary>
        UNKNOWN_PIXELFORMAT = 251,
        
        B12_Jpeg = 250,
        
        GB12_Jpeg = 249,
        
        GR12_Jpeg = 248,
        
        R12_Jpeg = 247,
        
        Raw8 = 246,
        
        Raw16 = 245,
        
        JPEGColor8 = 244,
        
        JPEGMono8 = 243,
        
        LLCBayerRG8 = 242,
        
        LLCMono8 = 241,
        
        BayerRGPolarized16 = 240,
        
        BayerRGPolarized12p = 239,
        
        BayerRGPolarized10p = 238,
        
        BayerRGPolarized8 = 237,
        
        Polarized16 = 236,
        
        Polarized12p = 235,
        
        Polarized10p = 234,
        
        Polarized8 = 233,
        
        YUV422_8_UYVY = 232,
        
        YUV422_8 = 231,
        
        YUV411_8_UYYVYY = 230,
        
        YUV8_UYV = 229,
        
        YCbCr709_422_12p_CbYCrY = 228,
        
        YCbCr709_422_12p = 227,
        
        YCbCr709_422_12_CbYCrY = 226,
        
        YCbCr709_422_12 = 225,
        
        YCbCr709_422_10p_CbYCrY = 224,
        
        YCbCr709_422_10p = 223,
        
        YCbCr709_422_10_CbYCrY = 222,
        
        YCbCr709_422_10 = 221,
        
        YCbCr709_422_8_CbYCrY = 220,
        
        YCbCr709_422_8 = 219,
        
        YCbCr709_411_8_CbYYCrYY = 218,
        
        YCbCr709_12p_CbYCr = 217,
        
        YCbCr709_12_CbYCr = 216,
        
        YCbCr709_10p_CbYCr = 215,
        
        YCbCr709_10_CbYCr = 214,
        
        YCbCr709_8_CbYCr = 213,
        
        YCbCr601_422_12p_CbYCrY = 212,
        
        YCbCr601_422_12p = 211,
        
        YCbCr601_422_12_CbYCrY = 210,
        
        YCbCr601_422_12 = 209,
        
        YCbCr601_422_10p_CbYCrY = 208,
        
        YCbCr601_422_10p = 207,
        
        YCbCr601_422_10_CbYCrY = 206,
        
        YCbCr601_422_10 = 205,
        
        YCbCr601_422_8_CbYCrY = 204,
        
        YCbCr601_422_8 = 203,
        
        YCbCr601_411_8_CbYYCrYY = 202,
        
        YCbCr601_12p_CbYCr = 201,
        
        YCbCr601_12_CbYCr = 200,
        
        YCbCr601_10p_CbYCr = 199,
        
        YCbCr601_10_CbYCr = 198,
        
        YCbCr601_8_CbYCr = 197,
        
        YCbCr422_12p_CbYCrY = 196,
        
        YCbCr422_12p = 195,
        
        YCbCr422_12_CbYCrY = 194,
        
        YCbCr422_12 = 193,
        
        YCbCr422_10p_CbYCrY = 192,
        
        YCbCr422_10p = 191,
        
        YCbCr422_10_CbYCrY = 190,
        
        YCbCr422_10 = 189,
        
        YCbCr422_8_CbYCrY = 188,
        
        YCbCr411_8_CbYYCrYY = 187,
        
        YCbCr12p_CbYCr = 186,
        
        YCbCr12_CbYCr = 185,
        
        YCbCr10p_CbYCr = 184,
        
        YCbCr10_CbYCr = 183,
        
        YCbCr8_CbYCr = 182,
        
        SCF1WRWG16 = 181,
        
        SCF1WRWG14 = 180,
        
        SCF1WRWG12p = 179,
        
        SCF1WRWG12 = 178,
        
        SCF1WRWG10p = 177,
        
        SCF1WRWG10 = 176,
        
        SCF1WRWG8 = 175,
        
        SCF1WGWR16 = 174,
        
        SCF1WGWR14 = 173,
        
        SCF1WGWR12p = 172,
        
        SCF1WGWR12 = 171,
        
        SCF1WGWR10p = 170,
        
        SCF1WGWR10 = 169,
        
        SCF1WGWR8 = 168,
        
        SCF1WGWB16 = 167,
        
        SCF1WGWB14 = 166,
        
        SCF1WGWB12p = 165,
        
        SCF1WGWB12 = 164,
        
        SCF1WGWB10p = 163,
        
        SCF1WGWB10 = 162,
        
        SCF1WGWB8 = 161,
        
        SCF1WBWG16 = 160,
        
        SCF1WBWG14 = 159,
        
        SCF1WBWG12p = 158,
        
        SCF1WBWG12 = 157,
        
        SCF1WBWG10p = 156,
        
        SCF1WBWG10 = 155,
        
        SCF1WBWG8 = 154,
        
        BiColorRGBG12p = 153,
        
        BiColorRGBG12 = 152,
        
        BiColorRGBG10p = 151,
        
        BiColorRGBG10 = 150,
        
        BiColorRGBG8 = 149,
        
        BiColorBGRG12p = 148,
        
        BiColorBGRG12 = 147,
        
        BiColorBGRG10p = 146,
        
        BiColorBGRG10 = 145,
        
        BiColorBGRG8 = 144,
        
        Confidence32f = 143,
        
        Confidence16 = 142,
        
        Confidence8 = 141,
        
        Confidence1p = 140,
        
        Confidence1 = 139,
        
        Coord3D_C32f = 138,
        
        Coord3D_C16 = 137,
        
        Coord3D_C12p = 136,
        
        Coord3D_C10p = 135,
        
        Coord3D_C8 = 134,
        
        Coord3D_B32f = 133,
        
        Coord3D_B16 = 132,
        
        Coord3D_B12p = 131,
        
        Coord3D_B10p = 130,
        
        Coord3D_B8 = 129,
        
        Coord3D_A32f = 128,
        
        Coord3D_A16 = 127,
        
        Coord3D_A12p = 126,
        
        Coord3D_A10p = 125,
        
        Coord3D_A8 = 124,
        
        Coord3D_AC32f_Planar = 123,
        
        Coord3D_AC32f = 122,
        
        Coord3D_AC16_Planar = 121,
        
        Coord3D_AC16 = 120,
        
        Coord3D_AC12p_Planar = 119,
        
        Coord3D_AC12p = 118,
        
        Coord3D_AC10p_Planar = 117,
        
        Coord3D_AC10p = 116,
        
        Coord3D_AC8_Planar = 115,
        
        Coord3D_AC8 = 114,
        
        Coord3D_ABC32f_Planar = 113,
        
        Coord3D_ABC32f = 112,
        
        Coord3D_ABC16_Planar = 111,
        
        Coord3D_ABC16 = 110,
        
        Coord3D_ABC12p_Planar = 109,
        
        Coord3D_ABC12p = 108,
        
        Coord3D_ABC10p_Planar = 107,
        
        Coord3D_ABC10p = 106,
        
        Coord3D_ABC8_Planar = 105,
        
        Coord3D_ABC8 = 104,
        
        B16 = 103,
        
        B12 = 102,
        
        B10 = 101,
        
        B8 = 100,
        
        G16 = 99,
        
        G12 = 98,
        
        G10 = 97,
        
        G8 = 96,
        
        R16 = 95,
        
        R12 = 94,
        
        R10 = 93,
        
        R8 = 92,
        
        BGR565p = 91,
        
        BGR16 = 90,
        
        BGR14 = 89,
        
        BGR12p = 88,
        
        BGR12 = 87,
        
        BGR10p = 86,
        
        BGR10 = 85,
        
        RGBa32f = 84,
        
        BGRa16 = 83,
        
        BGRa14 = 82,
        
        BGRa12p = 81,
        
        BGRa12 = 80,
        
        BGRa10p = 79,
        
        BGRa10 = 78,
        
        RGB565p = 77,
        
        RGB16_Planar = 76,
        
        RGB32f = 75,
        
        RGB16s = 74,
        
        RGB16 = 73,
        
        RGB14 = 72,
        
        RGB12p = 71,
        
        RGB12_Planar = 70,
        
        RGB12 = 69,
        
        RGB10p32 = 68,
        
        RGB10p = 67,
        
        RGB10_Planar = 66,
        
        RGB10 = 65,
        
        RGB8_Planar = 64,
        
        RGB8 = 63,
        
        RGBa16 = 62,
        
        RGBa14 = 61,
        
        RGBa12p = 60,
        
        RGBa12 = 59,
        
        RGBa10p = 58,
        
        RGBa10 = 57,
        
        RGBa8 = 56,
        
        BayerRG12 = 55,
        
        BayerRG10 = 54,
        
        BayerGR12 = 53,
        
        BayerGR10 = 52,
        
        BayerGB12 = 51,
        
        BayerGB10 = 50,
        
        BayerBG12 = 49,
        
        BayerBG10 = 48,
        
        Mono32f = 47,
        
        Mono16s = 46,
        
        Mono14 = 45,
        
        Mono12 = 44,
        
        Mono10 = 43,
        
        Mono8s = 42,
        
        Mono4p = 41,
        
        Mono2p = 40,
        
        Mono1p = 39,
        
        BayerBG10p = 38,
        
        BayerGB10p = 37,
        
        BayerRG10p = 36,
        
        BayerGR10p = 35,
        
        Mono10p = 34,
        
        BayerBG10Packed = 33,
        
        BayerGB10Packed = 32,
        
        BayerRG10Packed = 31,
        
        BayerGR10Packed = 30,
        
        Mono10Packed = 29,
        
        BGRa8 = 28,
        
        BGR8 = 27,
        
        YCbCr411_8 = 26,
        
        YCbCr422_8 = 25,
        
        YCbCr8 = 24,
        
        BayerBG12p = 23,
        
        BayerGB12p = 22,
        
        BayerRG12p = 21,
        
        BayerGR12p = 20,
        
        Mono12p = 19,
        
        YUV444Packed = 18,
        
        YUV422Packed = 17,
        
        YUV411Packed = 16,
        
        BayerBG12Packed = 15,
        
        BayerGB12Packed = 14,
        
        BayerRG12Packed = 13,
        
        BayerGR12Packed = 12,
        
        Mono12Packed = 11,
        
        BayerBG16 = 10,
        
        BayerGB16 = 9,
        
        BayerRG16 = 8,
        
        BayerGR16 = 7,
        
        BayerBG8 = 6,
        
        BayerGB8 = 5,
        
        BayerRG8 = 4,
        
        BayerGR8 = 3,
        
        RGB8Packed = 2,
        
        Mono16 = 1,
        
        /// <summary>
        /// Mono8 is 0, so an uninitialized pixel format field reads as Mono8 rather than unknown.
        /// </summary>
        Mono8 = 0,
    }
}
