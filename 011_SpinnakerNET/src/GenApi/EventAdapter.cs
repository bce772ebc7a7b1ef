/*
 * Abstract base for event adapters. It holds the native adapter pointer and exposes it as an
 * IntPtr, declares DeliverMessage for subclasses to pass raw event messages on, and gives them a
 * status check to call before using the native side.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SpinnakerNET.GenApi
{
    public abstract partial class EventAdapter : IDisposable
    {
        unsafe protected Spinnaker.GenApi.CEventAdapter* eventAdapterHandle;

        bool managed;
        INodeMap attachedNodeMap;

        public IntPtr Handle
        {
            get
            {
                unsafe
                {
                    return new IntPtr(eventAdapterHandle);
                }
            }
        }

        public abstract void DeliverMessage(IntPtr message, int length);

        /// <summary>
        /// Throws RuntimeException when the native adapter pointer is null, otherwise
        /// InvalidOperationException when an attached NodeMap has been disposed. A null attached
        /// map passes.
        /// </summary>
        protected void CheckStatus()
        {
            unsafe
            {
                if (eventAdapterHandle == null)
                {
                    throw new SpinnakerNET.Base.RuntimeException("Native event adapter not available");
                }
            }

            if ((attachedNodeMap != null) && (((NodeMap)attachedNodeMap).Disposed))
            {
                throw new InvalidOperationException("Attached node has been disposed");
            }
        }

        #region IDisposable Members

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Both branches run the same cleanup, so the flag does not change what is released.
            if (bDisposing)
                DisposeUnmanagedResources();
            else
                DisposeUnmanagedResources();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
