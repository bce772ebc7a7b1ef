/*
 * Wraps one native interface handle. The constructor stores the pointer, builds a transport-layer
 * node map from the simulated interface's node map handle, and passes that map to a typed feature
 * wrapper. Members that reach the simulated interface go through Native, which resolves the
 * pointer with GetNativeInterfacePtr. After Dispose clears the pointer, those calls throw
 * ObjectDisposedException, while GetTLNodeMap and TLInterface keep returning the stored objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Spinnaker;
using Spinnaker.GenTL;
using SpinnakerNET.GenApi;
using SpinnakerNET.Internal;

namespace SpinnakerNET
{
    /// <summary>
    /// A transport-layer interface of the system and the cameras on it.
    /// </summary>
    public partial class ManagedInterface : IManagedInterface
    {
        private unsafe InterfacePtr* m_pInterface;
        private NodeMap m_pTLNodeMap;
        private ManagedTransportLayerInterface m_tlInterface;

        internal unsafe ManagedInterface(InterfacePtr* nativeInterface)
        {
            m_pInterface = nativeInterface;
            // Native works here only because m_pInterface was set on the line above; swapping the
            // two lines would make the constructor throw ObjectDisposedException.
            m_pTLNodeMap = new NodeMap((Spinnaker.GenApi.INodeMap*)Native.NodeMap.Handle);
            m_tlInterface = new ManagedTransportLayerInterface(m_pTLNodeMap);
        }

        private unsafe SimulatedInterface Native
        {
            get { return NativeHeap.Get<SimulatedInterface>(GetNativeInterfacePtr()); }
        }

        public unsafe ManagedCameraList GetCameras([MarshalAs(UnmanagedType.U1)] Boolean updateCameras)
        {
            if (updateCameras)
            {
                UpdateCameras();
            }
            ManagedCameraList cameras = new ManagedCameraList();
            // Each call wraps every listed camera in a new ManagedCamera, so the result is a fresh
            // list; with updateCameras false, no rescan is asked for first.
            foreach (SimulatedCamera camera in Native.Listed)
            {
                cameras.Add(new ManagedCamera((CameraBase*)camera.Handle));
            }
            return cameras;
        }

        public ManagedCameraList GetCameras()
        {
            // The parameterless form always rescans before listing.
            return GetCameras(true);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool UpdateCameras()
        {
            return Native.UpdateCameras();
        }

        /// <summary>
        /// Throws ObjectDisposedException once the interface has been disposed.
        /// </summary>
        public unsafe InterfacePtr* GetNativeInterfacePtr()
        {
            if (m_pInterface == null)
            {
                throw new ObjectDisposedException(ToString());
            }
            return m_pInterface;
        }

        public INodeMap GetTLNodeMap()
        {
            return m_pTLNodeMap;
        }

        public void RegisterEventHandler(ManagedEventHandler eventHandler)
        {
            SimulatedEventHandler.Register(Native.EventHandlers, eventHandler, null);
        }

        public void UnregisterEventHandler(ManagedEventHandler eventHandler)
        {
            SimulatedEventHandler.Unregister(Native.EventHandlers, eventHandler);
        }

        /// <summary>
        /// Action commands are a GigE Vision feature: the USB3 Vision cameras on this interface do
        /// not answer them, so no results come back.
        /// </summary>
        public unsafe List<ActionCommandResult> SendActionCommand(UInt32 deviceKey, UInt32 groupKey, UInt32 groupMask, [Optional] ulong? actionTime)
        {
            // Called only for its check, so a disposed interface throws ObjectDisposedException
            // instead of returning the empty list.
            GetNativeInterfacePtr();
            return new List<ActionCommandResult>();
        }

        public ManagedTransportLayerInterface TLInterface
        {
            get { return m_tlInterface; }
        }

        /// <summary>
        /// True while a camera on the interface is initialized.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsInUse()
        {
            // True as soon as one listed camera reports Initialized; an empty camera list gives
            // false.
            return Native.Listed.Exists(camera => camera.Initialized);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsValid()
        {
            // Unlike the other members, this only tests the pointer and never throws after
            // Dispose.
            return m_pInterface != null;
        }

        public unsafe void Dispose()
        {
            m_pTLNodeMap.Dispose();
            // Clearing the pointer is what makes later calls through Native or
            // GetNativeInterfacePtr throw and IsValid return false.
            m_pInterface = null;
            GC.SuppressFinalize(this);
        }
    }
}
