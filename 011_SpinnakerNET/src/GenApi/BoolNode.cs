/*
 * Wraps a native boolean node pointer as a managed Node, lets it be read as a plain bool and
 * written through op_Assign, and drops the pointer on disposal.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SpinnakerNET.GenApi
{
    public partial class BoolNode : Node, IBool
    {
        unsafe Spinnaker.GenApi.IBoolean* booleanHandle;
        public BoolNode(NodeMap map, IntPtr handle)
            : base(map,handle)
        {
            unsafe
            {
                // Only a null pointer is rejected here, so IntPtr.Zero throws InvalidCastException
                // and any other value is taken as a native IBoolean without further checks. The
                // base constructor has already run by this point.
                booleanHandle = (Spinnaker.GenApi.IBoolean*)handle.ToPointer();
                if (booleanHandle == null)
                    throw new InvalidCastException("The given handle is not a valid IBoolean object");
            }
        }

        #region IDisposable Members
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                // The try/finally ensures base.Dispose still runs, with the same flag, if the
                // local cleanup throws. Both branches do the same work apart from that flag.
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
        /// <summary>
        /// Frees nothing native: it only clears the pointer and marks the node Disposed.
        /// </summary>
        unsafe void DisposeUnmanagedResources()
        {
            booleanHandle = null;
            Disposed = true;
        }
        #endregion
        [return: MarshalAs(UnmanagedType.U1)]
        public static implicit operator bool(BoolNode obj)
        {
            return obj.Value;
        }
        /// <summary>
        /// Writes through the Value setter and returns the same node so assignments can be chained.
        /// </summary>
        public BoolNode op_Assign([MarshalAs(UnmanagedType.U1)] bool value)
        {
            Value = value;
            return this;
        }        
    }
}
