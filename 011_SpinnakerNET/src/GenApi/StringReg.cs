/*
 * Wraps a native string register as a Register that also implements IString, with the same text
 * access as StringNode: FromString and op_Assign write Value, while ToString and the implicit
 * conversion read it.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SpinnakerNET.GenApi
{
    public partial class StringReg : Register, IString
    {
        unsafe Spinnaker.GenApi.IString* stringHandle;
        public StringReg(NodeMap map, IntPtr handle)
            : base(map,handle)
        {
            unsafe
            {
                // Only a null pointer is rejected, with InvalidCastException.
                stringHandle =(Spinnaker.GenApi.IString*)handle.ToPointer();
                if (stringHandle == null)
                    throw new InvalidCastException("The given handle is not a valid IString object");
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
        /// Nothing native is freed; the pointer is cleared and Disposed set.
        /// </summary>
        unsafe void DisposeUnmanagedResources()
        {
            stringHandle = null;
            Disposed = true;
        }

        #endregion


        /// <summary>
        /// Overrides a base FromString, so text written through a base-typed reference also lands
        /// in Value.
        /// </summary>
        public override void FromString(string value)
        {
            this.Value = value;
        }
        /// <summary>
        /// Returns the current Value rather than the type name.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }

        public static implicit operator string(StringReg obj)
        {
            return obj.Value;
        }

        public StringReg op_Assign(string value)
        {
            Value = value;
            return this;
        }       
    }
}
