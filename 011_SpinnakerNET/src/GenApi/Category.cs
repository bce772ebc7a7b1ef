/*
 * Wraps a native category node pointer as a managed Node. Construction rejects a null pointer, and
 * disposal only clears the pointer and sets Disposed, with the base node's Dispose always run
 * afterwards.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SpinnakerNET.GenApi
{
    public partial class Category : Node, ICategory 
    {
        unsafe Spinnaker.GenApi.ICategory* categoryHandle;
        public Category(NodeMap map,IntPtr handle) : base(map,handle)
        {
            unsafe
            {
                // IntPtr.Zero becomes a null pointer and is rejected with InvalidCastException; no
                // other check confirms the handle really is a category.
                categoryHandle = (Spinnaker.GenApi.ICategory*)handle.ToPointer();
                if (categoryHandle == null)
                    throw new InvalidCastException("The given handle is not a valid ICategory object");
            }
        }

        #region IDisposable Members

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                // Running base.Dispose in finally keeps the base cleanup even if clearing the
                // local pointer throws.
                try
                {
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
        unsafe void DisposeUnmanagedResources()
        {
            this.categoryHandle = null;
            Disposed = true;
        }

        #endregion
    }
}
