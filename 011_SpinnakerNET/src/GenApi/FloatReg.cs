/*
 * Wraps a native floating-point register as a Register that also implements IFloat, reading as
 * double and writing through op_Assign. It follows the same null-check and dispose pattern as the
 * node wrappers.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SpinnakerNET.GenApi
{
    public partial class FloatReg : Register, IFloat
    {
        unsafe Spinnaker.GenApi.IFloat* floatHandle;
        public FloatReg(NodeMap map, IntPtr handle)
            : base(map,handle)
        {
            unsafe
            {
                // The same handle given to Register is reinterpreted as an IFloat pointer; only a
                // null pointer is rejected, with InvalidCastException.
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
        /// Clears the pointer and sets Disposed; the native register is not released here.
        /// </summary>
        unsafe void DisposeUnmanagedResources()
        {
            floatHandle = null;
            Disposed = true;
        }

        #endregion


        /// <summary>
        /// Reads Value at each conversion; a null reference throws NullReferenceException.
        /// </summary>
        public static implicit operator double(FloatReg obj)
        {
            return obj.Value;
        }
        public FloatReg op_Assign(double value)
        {
            Value = value;
            return this;
        }   

    }

}
