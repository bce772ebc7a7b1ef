using System;

namespace SpinnakerNET
{
    /// <summary>
    /// This is the base class from which all cameras should derive. The base class
    /// is a unified implementation meant to provide control of its frame acquisition
    /// and manage general function and define basic APIs. The interface for accessing
    /// these functions and APIs are public, offering generic access to all cameras
    /// whereas the device and other cameras simply focus on how to connect a device,
    /// disconnect, acquire images, and destroy.
    /// </summary>
    public partial class ManagedCameraBase : IManagedCameraBase, IDisposable
    {
        /// <summary>
        /// Internal, so only this assembly creates camera bases. Every field starts null, so all
        /// getters below throw or return null until a derived type fills them in.
        /// </summary>
        internal unsafe ManagedCameraBase()
        {
            m_pGenTLNodeMap = null;
            m_pStreamNodeMap = null;
            m_genTLDeviceInfo = null;
            m_genTLDataStreamInfo = null;
            // A zero native pointer is what GetNativeCameraPtrBase treats as disposed or not yet
            // attached.
            m_pNativeCameraBase = (Spinnaker.CameraBase*)0;
            m_ppUserNonContiguousBuffer = (byte**)0;
        }

        /// <summary>
        /// Frees the unmanaged buffer-pointer block if one was set. This is reached only from
        /// Dispose(true).
        /// </summary>
        private unsafe void Finish()
        {
            //
            // This routine is the destructor for ManagedCameraBase
            //
            if (null != m_ppUserNonContiguousBuffer)
            {
                SpinnakerNET.Module1.free(m_ppUserNonContiguousBuffer);
                // Clearing the pointer after freeing makes a second Finish call skip the free, so
                // repeated Dispose calls do not free the block twice.
                m_ppUserNonContiguousBuffer = null;
            }
        }

        /// <summary>
        /// Returns the transport layer device node map.
        /// </summary>
        ///<returns>INodeMap object</returns>
        ///<exception cref="SpinnakerException">Thrown when TL Device NodeMap is null</exception>
        public virtual SpinnakerNET.GenApi.INodeMap GetTLDeviceNodeMap()
        {
            // Throws instead of returning null, so callers get an exception before anything has
            // set up the device node map.
            if (null != m_pGenTLNodeMap)
            {
                return m_pGenTLNodeMap;
            }
            else
            {
                throw new SpinnakerException("Parameter m_pGenTLNodeMap is not initialized");
            }
        }

        /// <summary>
        /// Returns the transport layer stream node map.
        /// </summary>
        /// <returns>INodeMap object</returns>
        ///<exception cref="SpinnakerException">Thrown when TL Stream NodeMap is null</exception>
        public virtual SpinnakerNET.GenApi.INodeMap GetTLStreamNodeMap()
        {
            // Has the same rule as GetTLDeviceNodeMap: it throws until the stream node map has
            // been assigned.
            if (null != m_pStreamNodeMap)
            {
                return m_pStreamNodeMap;
            }
            else
            {
                throw new SpinnakerException("Parameter m_pStreamNodeMap is not initialized");
            }
        }

        unsafe internal Spinnaker.CameraBase* GetNativeCameraPtrBase()
        {
            // A null pointer is reported as ObjectDisposedException, both after teardown and
            // before the native camera was attached.
            if (null == m_pNativeCameraBase)
            {
                throw new System.ObjectDisposedException(ToString());
            }
            return m_pNativeCameraBase;
        }

        /// <summary>
        /// Returns the ManagedTransportLayerDevice which holds general information about the camera's transport
        /// layer interface, including the values of the various registers.
        /// </summary>
        /// <returns>An ManagedTransportLayerDevice object containing the camera's  transport layer device.</returns>
        public virtual ManagedTransportLayerDevice TLDevice
        {
            // Returns the field as it stands, with no check, so the result may be null.
            get { return m_genTLDeviceInfo; }
        }

        /// <summary>
        /// Returns the ManagedTransportLayerStream which holds general information about the camera's streaming transport
        /// layer interface, including the values of the various registers.
        /// </summary>
        /// <returns>An ManagedTransportLayerStream object containing the camera's transport layer stream.</returns>
        public virtual ManagedTransportLayerStream TLStream
        {
            // May be null, and each property of a non-null stream may be null too.
            get { return m_genTLDataStreamInfo; }
        }

        protected SpinnakerNET.GenApi.NodeMap m_pNodeMap;
        protected SpinnakerNET.GenApi.NodeMap m_pGenTLNodeMap;
        protected SpinnakerNET.GenApi.NodeMap m_pStreamNodeMap;
        public ManagedTransportLayerDevice m_genTLDeviceInfo;
        public ManagedTransportLayerStream m_genTLDataStreamInfo;
        /// <summary>
        /// Not released here. Only the buffer-pointer block is freed by Finish.
        /// </summary>
        private unsafe Spinnaker.CameraBase* m_pNativeCameraBase;
        private unsafe byte** m_ppUserNonContiguousBuffer;
        #region IDisposable Members

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            // Dispose may be called more than once, because Finish nulls what it frees.
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code and unmanaged resources are released.
        protected virtual void Dispose(bool disposing)
        {
            // With disposing false, nothing is freed, so the buffer block is released only through
            // an explicit Dispose.
            if (disposing)
            {
                Finish();
            }
        }
        #endregion IDisposable Members
    }
}
