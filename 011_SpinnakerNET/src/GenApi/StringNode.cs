/*
 * Wraps a native string node pointer as a Node. Its Value is exposed through FromString, ToString,
 * an implicit string conversion and op_Assign, all of which read or write the same Value. Disposal
 * clears the pointer before the base Dispose.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SpinnakerNET.GenApi
{
    public partial class StringNode : Node, IString
    {
        unsafe Spinnaker.GenApi.IString* stringHandle;
        public StringNode(NodeMap map,IntPtr handle) : base(map, handle)
        {
            unsafe
            {
                // IntPtr.Zero throws InvalidCastException; other pointers are accepted as IString.
                stringHandle = (Spinnaker.GenApi.IString*)handle.ToPointer();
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
        unsafe void DisposeUnmanagedResources()
        {
            stringHandle = null;
            Disposed = true;
        }

        #endregion


        /// <summary>
        /// Virtual so derived types can replace how text is written; here it assigns Value
        /// directly.
        /// </summary>
        public virtual void FromString(string value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Overrides object.ToString to give the node's current value rather than the type name.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }


        public static implicit operator string(StringNode obj)
        {
            return obj.Value;        
        }
        /// <summary>
        /// Returns this so the assignment can be chained.
        /// </summary>
        public StringNode op_Assign(string value)
        {
            Value = value;
            return this;
        }                
    }
}
