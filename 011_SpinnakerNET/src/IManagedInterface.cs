/*
 * Declares a disposable transport-interface contract. It lists or refreshes the cameras behind the
 * interface, exposes its native pointer and node map, registers event handlers and sends action
 * commands.
 */
using System;
using Spinnaker;
using SpinnakerNET.GenApi;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SpinnakerNET
{
public interface IManagedInterface : IDisposable
{
    ManagedCameraList GetCameras([MarshalAs(UnmanagedType.U1)] Boolean updateCameras);

    ManagedCameraList GetCameras();

    [return: MarshalAs(UnmanagedType.U1)]
    bool UpdateCameras();

    unsafe InterfacePtr* GetNativeInterfacePtr();

    INodeMap GetTLNodeMap();

    void RegisterEventHandler(ManagedEventHandler eventHandler);

    void UnregisterEventHandler(ManagedEventHandler eventHandler);

    /// <summary>
    /// actionTime is marked Optional with no default value, so a caller that omits it passes null.
    /// </summary>
    List<ActionCommandResult> SendActionCommand(UInt32 deviceKey, UInt32 groupKey, UInt32 groupMask, [Optional] ulong? actionTime);

    ManagedTransportLayerInterface TLInterface
    {
        get;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    bool IsInUse();

    [return: MarshalAs(UnmanagedType.U1)]
    bool IsValid();
}
}
