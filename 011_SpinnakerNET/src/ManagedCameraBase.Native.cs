using System;
using System.Runtime.InteropServices;
using Spinnaker.GenTL;
using SpinnakerNET.GenApi;
using SpinnakerNET.Internal;

namespace SpinnakerNET
{
    public partial class ManagedCameraBase
    {
        /// <summary>
        /// Wraps a native camera; its transport-layer device and stream node maps are there at
        /// once, its device node map from InitBase on.
        /// </summary>
        internal unsafe ManagedCameraBase(Spinnaker.CameraBase* camera)
            : this()
        {
            m_pNativeCameraBase = camera;
            m_pGenTLNodeMap = new NodeMap((Spinnaker.GenApi.INodeMap*)Native.TLDeviceNodeMap.Handle);
            m_pStreamNodeMap = new NodeMap((Spinnaker.GenApi.INodeMap*)Native.TLStreamNodeMap.Handle);
            m_genTLDeviceInfo = new ManagedTransportLayerDevice(m_pGenTLNodeMap);
            m_genTLDataStreamInfo = new ManagedTransportLayerStream(m_pStreamNodeMap);
        }

        private unsafe SimulatedCamera Native
        {
            get { return NativeHeap.Get<SimulatedCamera>(GetNativeCameraPtrBase()); }
        }

        public unsafe INodeMap InitBase()
        {
            Native.Init();
            if (Native.DeviceNodeMap == null)
            {
                Native.DeviceNodeMap = new NodeMap((Spinnaker.GenApi.INodeMap*)Native.NodeMap.Handle);
            }
            return GetNodeMap();
        }

        /// <summary>
        /// Ends any acquisition and disposes the device node map with its nodes, for every object
        /// of this camera.
        /// </summary>
        public void DeInitBase()
        {
            Native.DeInit();
            if (Native.DeviceNodeMap != null)
            {
                Native.DeviceNodeMap.Dispose();
                Native.DeviceNodeMap = null;
            }
            m_pNodeMap = null;
        }

        /// <summary>
        /// Returns the device node map, the one every object of this camera sees from Init to
        /// DeInit.
        /// </summary>
        ///<exception cref="SpinnakerException">Thrown before InitBase</exception>
        public INodeMap GetNodeMap()
        {
            m_pNodeMap = Native.DeviceNodeMap;
            if (null != m_pNodeMap)
            {
                return m_pNodeMap;
            }
            throw NativeError.Of(Error.SPINNAKER_ERR_NOT_INITIALIZED, "Camera is not initialized: the device node map is there after Init");
        }

        /// <summary>
        /// RW while the camera is initialized, else RO: only its transport-layer features can then
        /// be read.
        /// </summary>
        public AccessMode GetAccessMode()
        {
            return Native.Initialized ? AccessMode.RW : AccessMode.RO;
        }

        public string GetUniqueID()
        {
            return Native.DeviceId;
        }

        public void ReadPort(ulong address, byte[] buffer, UInt64 length)
        {
            Native.NodeMap.ReadPort((long)address, buffer, (long)length);
        }

        public void WritePort(ulong address, byte[] buffer, UInt64 length)
        {
            Native.NodeMap.WritePort((long)address, buffer, (long)length);
        }

        public void BeginAcquisition()
        {
            BeginAcquisitionCore();
        }

        /// <summary>
        /// Starts the camera's stream: from now on it delivers frames for GetNextImage.
        /// </summary>
        protected void BeginAcquisitionCore()
        {
            Native.BeginAcquisition();
        }

        public void EndAcquisition()
        {
            Native.EndAcquisition();
        }

        public BufferOwnership GetBufferOwnership()
        {
            return Native.Ownership;
        }

        public void SetBufferOwnership(BufferOwnership mode)
        {
            CheckNotStreaming();
            Native.Ownership = mode;
        }

        public UInt64 GetUserBufferCount()
        {
            return Native.UserBuffers == null ? 0 : (UInt64)Native.UserBuffers.Length;
        }

        public UInt64 GetUserBufferSize()
        {
            return Native.UserBufferSize;
        }

        public UInt64 GetUserBufferTotalSize()
        {
            return GetUserBufferCount() * GetUserBufferSize();
        }

        /// <summary>
        /// Hands the buffers to the camera as a native array of pointers, which this object frees
        /// when it is disposed.
        /// </summary>
        public unsafe void SetUserBuffers(IntPtr[] ppMemBuffers, UInt64 bufferCount, UInt64 bufferSize)
        {
            CheckNotStreaming();
            Finish();
            m_ppUserNonContiguousBuffer = (byte**)SpinnakerNET.Module1.malloc(bufferCount * (UInt64)sizeof(byte*));
            IntPtr[] buffers = new IntPtr[bufferCount];
            for (UInt64 i = 0; i < bufferCount; i++)
            {
                m_ppUserNonContiguousBuffer[i] = (byte*)ppMemBuffers[i];
                buffers[i] = (IntPtr)m_ppUserNonContiguousBuffer[i];
            }
            Native.UserBuffers = buffers;
            Native.UserBufferSize = bufferSize;
        }

        /// <summary>
        /// Splits the block into as many buffers of the camera's current image size as it holds.
        /// </summary>
        public unsafe void SetUserBuffers(IntPtr pMemBuffers, UInt64 totalSize)
        {
            UInt64 imageSize = (UInt64)Native.PayloadSize;
            IntPtr[] buffers = new IntPtr[totalSize / imageSize];
            for (int i = 0; i < buffers.Length; i++)
            {
                buffers[i] = pMemBuffers + i * (int)imageSize;
            }
            SetUserBuffers(buffers, (UInt64)buffers.Length, imageSize);
        }

        /// <summary>
        /// Waits up to timout milliseconds for the next image.
        /// </summary>
        ///<exception cref="SpinnakerException">Thrown when no image arrives in time, or the camera is not streaming</exception>
        public unsafe IManagedImage GetNextImage(UInt64 timout)
        {
            return new ManagedImage((Spinnaker.ImagePtr*)NativeHeap.Alloc(Native.GetNextImage(timout)));
        }

        /// <summary>
        /// Waits for the next image as long as it takes.
        /// </summary>
        public IManagedImage GetNextImage()
        {
            return GetNextImage(UInt64.MaxValue);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsStreaming()
        {
            return Native.Streaming;
        }

        /// <summary>
        /// The camera's GUI description; this camera carries none, so it is empty.
        /// </summary>
        public unsafe string GetGuiXml()
        {
            GetNativeCameraPtrBase();
            return "";
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsInitialized()
        {
            return Native.Initialized;
        }

        /// <summary>
        /// True while the camera is present on its interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsValid()
        {
            return m_pNativeCameraBase != null && Native.Interface.Cameras.Contains(Native);
        }

        public void RegisterEventHandler(ManagedEventHandler eventHandler, string eventName)
        {
            SimulatedEventHandler.Register(Native.EventHandlers, eventHandler, eventName);
        }

        public void RegisterEventHandler(ManagedEventHandler eventHandler)
        {
            RegisterEventHandler(eventHandler, null);
        }

        public void UnregisterEventHandler(ManagedEventHandler eventHandler)
        {
            SimulatedEventHandler.Unregister(Native.EventHandlers, eventHandler);
        }

        /// <summary>
        /// Packet sizes belong to GigE Vision; these USB3 Vision cameras have none.
        /// </summary>
        public UInt32 DiscoverMaxPacketSize()
        {
            throw NativeError.Of(Error.SPINNAKER_ERR_NOT_AVAILABLE, "DiscoverMaxPacketSize is for GigE Vision cameras; camera " + GetUniqueID() + " is USB3 Vision");
        }

        /// <summary>
        /// IP addresses belong to GigE Vision; these USB3 Vision cameras have none.
        /// </summary>
        public void ForceIP()
        {
            throw NativeError.Of(Error.SPINNAKER_ERR_NOT_AVAILABLE, "ForceIP is for GigE Vision cameras; camera " + GetUniqueID() + " is USB3 Vision");
        }

        private void CheckNotStreaming()
        {
            if (Native.Streaming)
            {
                throw NativeError.Of(Error.SPINNAKER_ERR_RESOURCE_IN_USE, "The buffers cannot change while the camera streams");
            }
        }
    }
}
