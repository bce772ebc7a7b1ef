using System;
using Spinnaker;
using SpinnakerNET.GenApi;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SpinnakerNET
{
/// <summary>
/// System entry point for interfaces, cameras, logging and action commands.
/// </summary>
public interface IManagedSystem
{
    ManagedInterfaceList GetInterfaces([MarshalAs(UnmanagedType.U1)] Boolean updateInterface);

    ManagedInterfaceList GetInterfaces();

    /// <summary>
    /// updateInterfaces rescans interfaces first; updateCameras then rescans cameras on them.
    /// </summary>
    ManagedCameraList GetCameras([MarshalAs(UnmanagedType.U1)] Boolean updateInterfaces,
                                 [MarshalAs(UnmanagedType.U1)] Boolean updateCameras);

    ManagedCameraList GetCameras();

    /// <summary>
    /// Returns whether the camera list changed in the rescan.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    bool UpdateCameras([MarshalAs(UnmanagedType.U1)] Boolean updateInterfaces);

    [return: MarshalAs(UnmanagedType.U1)]
    bool UpdateCameras();

    unsafe SystemPtr* GetNativeSystemPtr();

    INodeMap GetTLNodeMap();

    /// <summary>
    /// Disposes an ManagedInterfaceList object.
    /// </summary>
    /// <param name="interfaceList">Interface list object to dispose.</param>
    /// <remarks>
    /// In order to properly release interfaces, it is necessary to dispose
    /// of every managed interface's native pointer. Disposing the ManagedInterfaceList
    /// object by the standard dispose method would be insufficient since this would not
    /// dispose of the native pointers. This method is provided to properly dipose of all
    /// necessary components.
    /// </remarks>
    void DisposeInterfaces(ManagedInterfaceList interfaceList);

    /// <summary>
    /// Rebuilds the interface list; lists obtained earlier should be passed to DisposeInterfaces.
    /// </summary>
    void UpdateInterfaceList();

    /// <summary>
    /// Only one logging handler is kept, since unregistering takes no argument.
    /// </summary>
    void RegisterLoggingEventHandler(ManagedLoggingEventHandler loggingCallback);

    void UnregisterLoggingEventHandler();

    /// <summary>
    /// Same as the interface version, but across all interfaces.
    /// </summary>
    List<ActionCommandResult> SendActionCommand(UInt32 deviceKey, UInt32 groupKey, UInt32 groupMask, [Optional] ulong? actionTime);

    LibraryVersion GetLibraryVersion();

    ManagedTransportLayerSystem TLSystem
    {
        get;
    }
}
}
