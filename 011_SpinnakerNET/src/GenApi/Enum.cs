/*
 * Provides EnumValue, a small value type that carries an enumeration value as a symbolic string,
 * an integer, or both, and two node wrappers that use it. EnumEntry wraps a single native entry
 * and converts to its symbolic name or integer. Enumeration wraps a native enumeration node and
 * writes its Value through EnumValue by string or by integer. Both nodes follow the same pattern:
 * reject a null handle, then on disposal clear the pointer, set Disposed and run the base Dispose.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SpinnakerNET.GenApi
{
    // Summary:
    //     A simple wrapper for enum-values without a dependency on the enumeration.
    public partial struct EnumValue
    {
        /// <summary>
        /// intValueSet is tracked apart from intValue because 0 is a valid integer. A default
        /// EnumValue has no string and no integer, so both getters throw.
        /// </summary>
        private string stringValue;
        private long intValue;
        private bool intValueSet;
        public EnumValue(string stringValue, Int64 intValue)
        {
            this.stringValue = stringValue;
            this.intValue = intValue;
            this.intValueSet = true;
        }
        public EnumValue(Int64 value)
        {
            this.stringValue = null;
            this.intValue = value;
            this.intValueSet = true;
        }
        /// <summary>
        /// Only the string is set, so reading Int afterwards throws until Int is assigned. For
        /// example, new EnumValue("abc").Int throws InvalidOperationException.
        /// </summary>
        public EnumValue(string value)
        {
            this.stringValue = value;
            this.intValue = 0;
            this.intValueSet = false;
        }
        public string String 
        { 
            get 
            {
                // A null string, from the integer constructor or from assigning null, makes this
                // getter throw InvalidOperationException.
                if (this.stringValue == null)
                    throw new InvalidOperationException("System::String value not set.");
                return this.stringValue; 
            } 
            set 
            {
                this.stringValue = value;
            }
        }
        public Int64 Int
        {
            get
            {
                if (!this.intValueSet)
                    throw new InvalidOperationException("Integer value not set.");
                return this.intValue;
            }
            // Setting Int marks the integer present, so a string-only value can gain an integer
            // without losing its string.
            set
            {
                this.intValue = value;
                this.intValueSet = true;
            }
        }
        /// <summary>
        /// These two conversions go through the getters, so converting a value that lacks the
        /// requested form throws; for example, (long)(EnumValue)"abc" throws
        /// InvalidOperationException.
        /// </summary>
        public static implicit operator string(EnumValue value)
        {
            return value.String;
        }
        public static implicit operator Int64(EnumValue value)
        {
            return value.Int;
        }
        /// <summary>
        /// Converting a number gives a value with no string, and converting a string gives one with
        /// no integer.
        /// </summary>
        public static implicit operator EnumValue(Int64 value)
        {
            return new EnumValue(value);
        }
        public static implicit operator EnumValue(string value)
        {
            return new EnumValue(value);
        }
    }


    public partial class EnumEntry : Node, IEnumEntry
    {
        unsafe Spinnaker.GenApi.IEnumEntry* enumEntryHandle;
        public EnumEntry(NodeMap map, IntPtr handle)
            : base(map,handle)
        {
            unsafe
            {
                // A null handle throws InvalidCastException; other handles are taken as IEnumEntry
                // without checking.
                enumEntryHandle = (Spinnaker.GenApi.IEnumEntry*)handle.ToPointer();
                if (enumEntryHandle == null)
                    throw new InvalidCastException("The given handle is not a valid IEnumEntry object");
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
            enumEntryHandle = null;
            Disposed = true;
        }

        #endregion

        /// <summary>
        /// Returns the entry's Symbolic name; a null entry throws NullReferenceException.
        /// </summary>
        public static implicit operator string(EnumEntry obj)
        {
            return obj.Symbolic;
        }

        public static implicit operator long(EnumEntry obj)
        {
            return obj.Value;
        }
    }

    public partial class Enumeration : Node, IEnum
    {
        unsafe Spinnaker.GenApi.IEnumeration* enumHandle;
        public Enumeration(NodeMap map, IntPtr handle)
            : base(map,handle)
        {
            unsafe
            {
                // Same null check as the other node wrappers: IntPtr.Zero throws
                // InvalidCastException.
                enumHandle = (Spinnaker.GenApi.IEnumeration*)handle.ToPointer();
                if (enumHandle == null)
                    throw new InvalidCastException("The given handle is not a valid IEnumeration object");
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
            enumHandle = null;
            Disposed = true;
        }
        #endregion

        public virtual void FromString(string value)
        {
            this.Value = value;
        }

        public override string ToString()
        {
            return (string)this.Value;
        }


        public static implicit operator string(Enumeration obj)
        {
            return (string)obj.Value;
        }

        public static implicit operator long(Enumeration obj)
        {
            return (long)obj.Value;
        }
        /// <summary>
        /// Wraps the number as an integer-only EnumValue before assigning, then returns this node
        /// so assignments chain. For example, op_Assign(5) assigns an EnumValue whose Int is 5 and
        /// whose String getter would throw.
        /// </summary>
        public Enumeration op_Assign(Int64 value)
        {
            this.Value = (EnumValue) value;
            return this;
        }
        /// <summary>
        /// The string overload does the same with a string-only EnumValue.
        /// </summary>
        public Enumeration op_Assign(string value)
        {
            this.Value = (EnumValue)value;
            return this;
        }
    }
}
