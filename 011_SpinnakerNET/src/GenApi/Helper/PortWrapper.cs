/*
 * Internal Port subclass that wraps an existing handle and adds nothing to disposal, since its own
 * cleanup step is empty.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace SpinnakerNET.GenApi.Helper
{
    partial class PortWrapper : Port
    {
        /// <summary>
        /// The handle goes straight to Port's constructor; no check is made here.
        /// </summary>
        public PortWrapper(IntPtr handle)
            : base(handle)
        { }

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
        /// <summary>
        /// Empty, so all release work is whatever Port.Dispose does.
        /// </summary>
        void DisposeUnmanagedResources()
        {
        }
        #endregion
    }
}
