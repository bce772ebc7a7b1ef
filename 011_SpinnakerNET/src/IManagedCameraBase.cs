/*
 * Declares the camera contract an implementation must fill in. It covers initializing or
 * deinitializing the camera and reaching its node maps, reading and writing device ports, starting
 * and stopping acquisition, taking images with or without a timeout, setting up user buffers, and
 * registering event handlers.
 */
using System;
using System.Runtime.InteropServices;
using Spinnaker;
using Spinnaker.GenTL;
using SpinnakerNET.GenApi;

namespace SpinnakerNET
{
public interface IManagedCameraBase
{
    INodeMap InitBase();

    void DeInitBase();

    INodeMap GetNodeMap();

    INodeMap GetTLDeviceNodeMap();

    INodeMap GetTLStreamNodeMap();

    AccessMode GetAccessMode();

    string GetUniqueID();

    void ReadPort(ulong address, byte[] buffer, UInt64 length);

    void WritePort(ulong address, byte[] buffer, UInt64 length);

    void BeginAcquisition();

    void EndAcquisition();

    BufferOwnership GetBufferOwnership();

    void SetBufferOwnership(BufferOwnership mode);

    UInt64 GetUserBufferCount();

    UInt64 GetUserBufferSize();

    UInt64 GetUserBufferTotalSize();

    /// <summary>
    /// One SetUserBuffers overload takes an array of buffer pointers with a count and a size; the
    /// other takes a single pointer with a total size.
    /// </summary>
    void SetUserBuffers(IntPtr[] ppMemBuffers, UInt64 bufferCount, UInt64 bufferSize);

    void SetUserBuffers(IntPtr pMemBuffers, UInt64 totalSize);

    IManagedImage GetNextImage(UInt64 timout);
    IManagedImage GetNextImage();

    /// <summary>
    /// MarshalAs(UnmanagedType.U1) marshals the returned bool as a single byte, as on IsInitialized
    /// and IsValid below.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    bool IsStreaming();

    string GetGuiXml();

    ManagedTransportLayerDevice TLDevice
    {
        get;
    }

    ManagedTransportLayerStream TLStream
    {
        get;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    bool IsInitialized();

    [return: MarshalAs(UnmanagedType.U1)]
    bool IsValid();

    void RegisterEventHandler(ManagedEventHandler eventHandler, string eventName);

    void RegisterEventHandler(ManagedEventHandler eventHandler);

    void UnregisterEventHandler(ManagedEventHandler eventHandler);

    UInt32 DiscoverMaxPacketSize();

    void ForceIP();
}
}
