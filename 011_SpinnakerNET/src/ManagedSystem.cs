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
    /// The system: every instance refers to the library's one system object, through which its
    /// interfaces and cameras are found.
    /// </summary>
    public partial class ManagedSystem : IManagedSystem, IDisposable
    {
        private unsafe SystemPtr* m_pSystem;
        private NodeMap m_pTLNodeMap;
        private ManagedTransportLayerSystem m_tlSystem;

        public unsafe ManagedSystem()
        {
            m_pSystem = (SystemPtr*)SimulatedSystem.Instance.Handle;
            m_pTLNodeMap = new NodeMap((Spinnaker.GenApi.INodeMap*)Native.NodeMap.Handle);
            m_tlSystem = new ManagedTransportLayerSystem(m_pTLNodeMap);
        }

        private unsafe SimulatedSystem Native
        {
            get { return NativeHeap.Get<SimulatedSystem>(GetNativeSystemPtr()); }
        }

        /// <summary>
        /// The interfaces, each wrapped anew; updateInterface is kept for the callers, since the
        /// system's interface list follows arrivals and removals as they happen.
        /// </summary>
        public unsafe ManagedInterfaceList GetInterfaces([MarshalAs(UnmanagedType.U1)] Boolean updateInterface)
        {
            ManagedInterfaceList interfaces = new ManagedInterfaceList();
            foreach (SimulatedInterface simulatedInterface in Native.Interfaces)
            {
                interfaces.Add(new ManagedInterface((InterfacePtr*)simulatedInterface.Handle));
            }
            return interfaces;
        }

        public ManagedInterfaceList GetInterfaces()
        {
            return GetInterfaces(true);
        }

        /// <summary>
        /// The cameras of all interfaces, after a rescan when updateCameras is true.
        /// </summary>
        public unsafe ManagedCameraList GetCameras([MarshalAs(UnmanagedType.U1)] Boolean updateInterfaces,
                                                   [MarshalAs(UnmanagedType.U1)] Boolean updateCameras)
        {
            if (updateCameras)
            {
                UpdateCameras(updateInterfaces);
            }
            ManagedCameraList cameras = new ManagedCameraList();
            foreach (SimulatedCamera camera in Native.Cameras)
            {
                cameras.Add(new ManagedCamera((CameraBase*)camera.Handle));
            }
            return cameras;
        }

        public ManagedCameraList GetCameras()
        {
            return GetCameras(true, true);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool UpdateCameras([MarshalAs(UnmanagedType.U1)] Boolean updateInterfaces)
        {
            bool changed = false;
            foreach (SimulatedInterface simulatedInterface in Native.Interfaces)
            {
                changed |= simulatedInterface.UpdateCameras();
            }
            return changed;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool UpdateCameras()
        {
            return UpdateCameras(true);
        }

        /// <summary>
        /// Throws ObjectDisposedException once the system has been disposed.
        /// </summary>
        public unsafe SystemPtr* GetNativeSystemPtr()
        {
            if (m_pSystem == null)
            {
                throw new ObjectDisposedException(ToString());
            }
            return m_pSystem;
        }

        public INodeMap GetTLNodeMap()
        {
            return m_pTLNodeMap;
        }

        public void DisposeInterfaces(ManagedInterfaceList interfaceList)
        {
            foreach (IManagedInterface managedInterface in interfaceList)
            {
                managedInterface.Dispose();
            }
            interfaceList.Clear();
        }

        /// <summary>
        /// The interface list follows arrivals and removals as they happen, so there is nothing
        /// to rebuild.
        /// </summary>
        public void UpdateInterfaceList()
        {
        }

        public void RegisterLoggingEventHandler(ManagedLoggingEventHandler loggingCallback)
        {
            ManagedLogger.Instance.RegisterLoggingEventHandler(loggingCallback);
        }

        public void UnregisterLoggingEventHandler()
        {
            ManagedLogger.Instance.UnregisterLoggingEventHandler();
        }

        public void UnregisterLoggingEventHandler(ManagedLoggingEventHandler loggingCallback)
        {
            ManagedLogger.Instance.UnregisterLoggingEventHandler(loggingCallback);
        }

        /// <summary>
        /// Logging events reach the handlers from this level up: those whose level number is at
        /// most its number.
        /// </summary>
        public void SetLoggingEventPriorityLevel(ManagedLoggingLevel level)
        {
            ManagedLogger.Instance.SetLoggingCallbackPriority(level);
        }

        /// <summary>
        /// A ManagedSystemEventHandler registered here hears of interfaces arriving and being
        /// removed.
        /// </summary>
        public void RegisterEventHandler(ManagedEventHandler eventHandler)
        {
            SimulatedEventHandler.Register(Native.EventHandlers, eventHandler, null);
        }

        public void UnregisterEventHandler(ManagedEventHandler eventHandler)
        {
            SimulatedEventHandler.Unregister(Native.EventHandlers, eventHandler);
        }

        /// <summary>
        /// A ManagedInterfaceEventHandler registered here hears of the cameras arriving on and
        /// removed from every interface.
        /// </summary>
        public void RegisterInterfaceEventHandler(ManagedEventHandler eventHandler)
        {
            SimulatedEventHandler.Register(Native.InterfaceEventHandlers, eventHandler, null);
        }

        public void UnregisterInterfaceEventHandler(ManagedEventHandler eventHandler)
        {
            SimulatedEventHandler.Unregister(Native.InterfaceEventHandlers, eventHandler);
        }

        public List<ActionCommandResult> SendActionCommand(UInt32 deviceKey, UInt32 groupKey, UInt32 groupMask, [Optional] ulong? actionTime)
        {
            List<ActionCommandResult> results = new List<ActionCommandResult>();
            foreach (IManagedInterface managedInterface in GetInterfaces())
            {
                results.AddRange(managedInterface.SendActionCommand(deviceKey, groupKey, groupMask, actionTime));
            }
            return results;
        }

        public LibraryVersion GetLibraryVersion()
        {
            int[] version = SimulatedSystem.Version;
            return new LibraryVersion { major = version[0], minor = version[1], type = version[2], build = version[3] };
        }

        public ManagedTransportLayerSystem TLSystem
        {
            get { return m_tlSystem; }
        }

        /// <summary>
        /// Releases this reference to the system; the cameras taken from it stay usable.
        /// </summary>
        public unsafe void Dispose()
        {
            m_pTLNodeMap.Dispose();
            m_pSystem = null;
            GC.SuppressFinalize(this);
        }
    }
}
