/*
 * Wraps a native event port as a Port. Disposal deletes the native object only when this wrapper
 * owns it, and the status check rejects use once the native port is gone or the attached node has
 * been disposed.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SpinnakerNET.GenApi
{
    public partial class EventPort : Port
    {
        unsafe Spinnaker.GenApi.CEventPort* eventPortHandle;

        bool managed;
        INode attachedNode;
        
        #region IDisposable Members
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Local cleanup runs first and base.Dispose follows in finally with the same flag, so
            // the Port cleanup happens even if deleting the native port throws.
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
            // With managed false, nothing is deleted and the pointer stays set. With it true, the
            // native port is deleted and the pointer cleared, which makes a repeated Dispose a
            // no-op.
            if ((eventPortHandle != null) && (managed))
            {
                unsafe
                {
                    Spinnaker.GenApi.CEventPort* pWrapper = ((Spinnaker.GenApi.CEventPort*)(eventPortHandle));
                    if (pWrapper != null)
                        NativeMethods.Delete(pWrapper);
                };

                eventPortHandle = null;
            }
        }

        #endregion

        public static EventPort FromHandle(IntPtr handle)
        {
            return new EventPort(handle);
        }

        protected void CheckStatus() 
        {
            unsafe
            {
                if (eventPortHandle == null)
                {
                    throw new SpinnakerNET.Base.RuntimeException("Native event port not available");
                }
            }

            // The attached node is cast to Node to read Disposed, so it must be a Node.
            if ((attachedNode != null) && (((Node)attachedNode).Disposed))
            {
                throw new InvalidOperationException("Attached node has been disposed");
            }
        }
    }
}
