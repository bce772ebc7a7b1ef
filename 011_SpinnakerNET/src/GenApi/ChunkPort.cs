/*
 * Wraps a native chunk port as a Port and frees the native object on disposal only when this
 * wrapper owns it. It also offers a status check that rejects use after the native port or the
 * attached port is gone.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SpinnakerNET.GenApi
{
    public partial class ChunkPort : Port
    {
        unsafe Spinnaker.GenApi.CChunkPort* chunkPortHandle;

        bool managed;
        IPort attachedPort;

        #region IDisposable Members
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
                try
                {
                    DisposeUnmanagedResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            else
                try
                {
                    DisposeUnmanagedResources();
                }
                finally
                {
                    base.Dispose(false);
                }
        }
        unsafe void DisposeUnmanagedResources()
        {
            // Ownership is decided by managed. When it is false, nothing is deleted and the
            // pointer is kept; when it is true, the native object is deleted once and the pointer
            // cleared, so a second Dispose does nothing.
            if ((chunkPortHandle != null) && (managed))
            {
                unsafe
                {
                    Spinnaker.GenApi.CChunkPort* pWrapper = ((Spinnaker.GenApi.CChunkPort*)(chunkPortHandle));
                    if (pWrapper != null)
                        NativeMethods.Delete(pWrapper);
                };

                chunkPortHandle = null;
            }
        }

        #endregion

        /// <summary>
        /// Each call builds a new wrapper, so two calls with the same handle give two distinct
        /// objects.
        /// </summary>
        public static ChunkPort FromHandle(IntPtr handle)
        {
            return new ChunkPort(handle);
        }

        protected void CheckStatus()
        {
            unsafe
            {
                if (chunkPortHandle == null)
                {
                    throw new SpinnakerNET.Base.RuntimeException("Native event port not available");
                }
            }

            // An attached port counts as disposed when its Handle is IntPtr.Zero; the cast
            // requires it to be a Port.
            if ((attachedPort != null) && (((Port)attachedPort).Handle == IntPtr.Zero))
            {
                throw new InvalidOperationException("Attached node has been disposed");
            }
        }
    }
}
