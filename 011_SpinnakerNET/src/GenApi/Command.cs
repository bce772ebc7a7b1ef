/*
 * Wraps a native command node pointer as a managed Node. The constructor rejects a null pointer,
 * and disposal clears the pointer and sets Disposed before the base node's Dispose runs.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SpinnakerNET.GenApi
{
    public partial class Command : Node, ICommand
    {
        unsafe Spinnaker.GenApi.ICommand* commandHandle;
        public Command(NodeMap map, IntPtr handle): base(map,handle)
        {
            unsafe
            {
                // Only IntPtr.Zero is caught, as InvalidCastException; the pointer type itself is
                // not verified.
                commandHandle = (Spinnaker.GenApi.ICommand*)handle.ToPointer();
                if (commandHandle == null)
                    throw new InvalidCastException("The given handle is not a valid ICommand object");
            }
        }

        #region IDisposable Members

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                try
                {
                    // Base.Dispose in finally still runs with the same flag if the local step
                    // throws.
                    DisposeUnmanagedResources();
                }
                finally
                {
                    base.Dispose(true);
                }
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
        /// <summary>
        /// Nothing native is released here; only the managed pointer is dropped.
        /// </summary>
        unsafe void DisposeUnmanagedResources()
        {
            commandHandle = null;
            Disposed = true;
        }

        #endregion

    }

}
