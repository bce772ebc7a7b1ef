/*
 * Wraps a native floating-point node pointer as a Node, converts it implicitly to double by
 * reading Value, and writes it through op_Assign. Disposal clears the pointer before the base
 * Dispose runs.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SpinnakerNET.GenApi
{
    public partial class Float : Node, IFloat
    {
        unsafe Spinnaker.GenApi.IFloat* floatHandle;
        public Float(NodeMap map,IntPtr handle) : base(map,handle)
        {
            unsafe
            {
                // A null handle throws InvalidCastException; any other pointer is accepted as
                // IFloat.
                floatHandle = (Spinnaker.GenApi.IFloat*)handle.ToPointer();
                if (floatHandle == null)
                    throw new InvalidCastException("The given handle is not a valid IFloat object");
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
        /// Only the managed reference is dropped; nothing native is freed here.
        /// </summary>
        unsafe void DisposeUnmanagedResources()
        {
            floatHandle = null;
            Disposed = true;
        }

        #endregion


        public static implicit operator double(Float obj)
        {
            return obj.Value;
        }
        /// <summary>
        /// Assigns through Value and returns this; for example, f.op_Assign(2.5) writes 2.5 and the
        /// same node can be used again in the expression.
        /// </summary>
        public Float op_Assign(double value)
        {
            Value = value;
            return this;
        }        
    }
}
