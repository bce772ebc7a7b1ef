/*
 * Gives the GenApi value classes their values by forwarding each read and write to the native node
 * behind the handle, through its Native property. Writes pass VerifyWrite, so the native setter
 * decides whether to check range, increment or length. Register and port members move bytes
 * between managed arrays and raw pointers with Marshal.Copy, sizing a temporary array from the
 * requested length. PortWrapper reaches the register memory of the node map that owns the wrapped
 * port node, the same memory PortNode uses.
 */
namespace SpinnakerNET.GenApi
{
    using System;
    using System.Runtime.InteropServices;
    using Spinnaker.GenApi;
    using SpinnakerNET.Internal;

    public partial struct EnumValue
    {
        /// <summary>
        /// Tells the Enumeration.Value setter whether this value carries a number; it reports
        /// intValueSet, not whether the number is nonzero.
        /// </summary>
        internal bool HasInt
        {
            get { return intValueSet; }
        }
    }

    public partial class Integer
    {
        /// <summary>
        /// Writing checks the range and increment while VerifyWrite is on.
        /// </summary>
        public virtual long Value
        {
            get { return (long)Native.GetValue(); }
            set { Native.SetValue(value, VerifyWrite); }
        }

        public virtual long Min
        {
            get { return (long)Native.Min; }
        }

        public virtual long Max
        {
            get { return (long)Native.Max; }
        }

        public virtual long Increment
        {
            get { return (long)Native.Increment; }
        }

        public virtual Representation Representation
        {
            get { return Native.Representation; }
        }
    }

    public partial class IntReg
    {
        public virtual long Value
        {
            // Takes the same path as Integer.Value: the native value is cast to long on read, and
            // writes go to SetValue with VerifyWrite.
            get { return (long)Native.GetValue(); }
            set { Native.SetValue(value, VerifyWrite); }
        }

        public virtual long Min
        {
            get { return (long)Native.Min; }
        }

        public virtual long Max
        {
            get { return (long)Native.Max; }
        }

        public virtual long Increment
        {
            get { return (long)Native.Increment; }
        }

        public virtual Representation Representation
        {
            get { return Native.Representation; }
        }
    }

    public partial class Float
    {
        /// <summary>
        /// Writing checks the range while VerifyWrite is on.
        /// </summary>
        public virtual double Value
        {
            get { return Native.GetValue(); }
            set { Native.SetValue(value, VerifyWrite); }
        }

        public virtual double Min
        {
            get { return Native.Min; }
        }

        public virtual double Max
        {
            get { return Native.Max; }
        }

        /// <summary>
        /// A float takes any value in its range, so its increment is 0.
        /// </summary>
        public virtual double Increment
        {
            get
            {
                // No native call is needed for the constant, but CheckStatus still runs so that a
                // disposed node throws here as it does for every other member.
                CheckStatus();
                return 0;
            }
        }

        public virtual Representation Representation
        {
            get { return Native.Representation; }
        }

        public virtual string Unit
        {
            get { return Native.Unit; }
        }
    }

    public partial class FloatReg
    {
        public virtual double Value
        {
            get { return Native.GetValue(); }
            set { Native.SetValue(value, VerifyWrite); }
        }

        public virtual double Min
        {
            get { return Native.Min; }
        }

        public virtual double Max
        {
            get { return Native.Max; }
        }

        public virtual double Increment
        {
            get
            {
                // Checks status the same way as Float.Increment, so a disposed register node still
                // refuses this read.
                CheckStatus();
                return 0;
            }
        }

        public virtual Representation Representation
        {
            get { return Native.Representation; }
        }

        public virtual string Unit
        {
            get { return Native.Unit; }
        }
    }

    public partial class BoolNode
    {
        public virtual bool Value
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return Native.GetValue() != 0; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { Native.SetValue(value ? 1 : 0, VerifyWrite); }
        }
    }

    public partial class StringNode
    {
        public virtual string Value
        {
            get { return Native.GetText(); }
            set { Native.SetText(value, VerifyWrite); }
        }
    }

    public partial class StringReg
    {
        /// <summary>
        /// Writing refuses a string longer than the register while VerifyWrite is on.
        /// </summary>
        public virtual string Value
        {
            get { return Native.GetText(); }
            set { Native.SetText(value, VerifyWrite); }
        }
    }

    public partial class Register
    {
        public virtual long Address
        {
            get { return Native.Address; }
        }

        public virtual long Length
        {
            get { return Native.Length; }
        }

        public virtual void Read(out byte[] buffer)
        {
            buffer = Native.ReadBytes();
        }

        /// <summary>
        /// Copies the register into buffer, up to length bytes.
        /// </summary>
        public virtual void Read(IntPtr buffer, long length)
        {
            byte[] data = Native.ReadBytes();
            // Copies the smaller of the two lengths. For example, a 4-byte register read with
            // length 16 copies 4 bytes, and with length 2 copies only the first 2. The buffer must
            // have room for that many bytes.
            Marshal.Copy(data, 0, buffer, (int)Math.Min(length, data.Length));
        }

        public virtual void Write(byte[] buffer)
        {
            Native.WriteBytes(buffer);
        }

        public virtual void Write(IntPtr buffer, long length)
        {
            // The array is sized from length, and all length bytes are copied from the pointer
            // before the whole array is written. For example, length 8 reads 8 bytes at buffer.
            byte[] data = new byte[length];
            Marshal.Copy(buffer, data, 0, data.Length);
            Native.WriteBytes(data);
        }
    }

    public partial class Enumeration
    {
        public virtual EnumEntry[] Entries
        {
            // Children looks each native child up in the node map by name, so every child here
            // must be wrapped as an EnumEntry for the cast to hold.
            get { return Array.ConvertAll(Children, entry => (EnumEntry)entry); }
        }

        public virtual string[] Symbolics
        {
            // Takes each entry's Text from the native children in their stored order, the same
            // order Entries uses.
            get { return Native.Children.ConvertAll(entry => entry.Text).ToArray(); }
        }

        /// <summary>
        /// Reads as the current entry's name and number. Writes select the entry by its number
        /// where the value has one, else by its name.
        /// </summary>
        public virtual EnumValue Value
        {
            get
            {
                // Finds the current entry by the value's text, then reports that entry's Text
                // together with its number cast to long.
                SimulatedNode entry = Native.Entry(Native.ValueString());
                return new EnumValue(entry.Text, (long)entry.Value);
            }
            set
            {
                // A number takes precedence. An EnumValue that has both a number and a name is
                // written by number, and the name is not used.
                if (value.HasInt)
                {
                    Native.SetValue(value.Int, VerifyWrite);
                }
                else
                {
                    Native.FromString(value.String, VerifyWrite);
                }
            }
        }

        /// <summary>
        /// The entry with the given symbolic name, or null.
        /// </summary>
        public virtual IEnumEntry GetEntryByName(string name)
        {
            SimulatedNode entry = Native.Entry(name);
            // The wrapper is looked up by the entry node's Name, which may differ from the
            // symbolic text used to find it.
            return entry == null ? null : (IEnumEntry)NodeMap[entry.Name];
        }
    }

    public partial class EnumEntry
    {
        public virtual string Symbolic
        {
            get { return Native.Text; }
        }

        public virtual long Value
        {
            get { return (long)Native.GetValue(); }
        }
    }

    public partial class Command
    {
        /// <summary>
        /// Carries out the command on the device at once.
        /// </summary>
        public virtual void Execute()
        {
            // Passes no VerifyWrite, so whether the command may run now is left to the native
            // node.
            Native.Execute();
        }
    }

    public partial class Category
    {
        public virtual IValue[] Features
        {
            // Each child is cast to IValue, so a category is expected to hold only value nodes.
            get { return Array.ConvertAll(Children, feature => (IValue)feature); }
        }
    }

    public abstract partial class Port
    {
        /// <summary>
        /// A port of the caller's own, with no native port behind it: IntPtrPort and ArrayPort.
        /// </summary>
        protected Port()
        {
        }
    }

    public partial class PortNode
    {
        public virtual void Read(long address, byte[] buffer)
        {
            // Fills the whole buffer starting at address, from the register memory of the map that
            // owns this node.
            Native.Map.ReadPort(address, buffer, buffer.Length);
        }

        public virtual void Read(IntPtr buffer, long address, long length)
        {
            // Reads length bytes into a temporary array, then copies all of them to the pointer.
            // The caller's buffer must hold length bytes.
            byte[] data = new byte[length];
            Read(address, data);
            Marshal.Copy(data, 0, buffer, data.Length);
        }

        public virtual void Write(long address, byte[] buffer)
        {
            Native.Map.WritePort(address, buffer, buffer.Length);
        }

        public virtual void Write(IntPtr buffer, long address, long length)
        {
            // Copies length bytes from the pointer into a new array, then writes that array at
            // address through the byte-array overload.
            byte[] data = new byte[length];
            Marshal.Copy(buffer, data, 0, data.Length);
            Write(address, data);
        }
    }
}

namespace SpinnakerNET.GenApi.Helper
{
    using System;
    using System.Runtime.InteropServices;
    using Spinnaker.GenApi;
    using SpinnakerNET.Internal;

    partial class PortWrapper
    {
        /// <summary>
        /// The node map of the wrapped port node, whose register memory the port reaches.
        /// </summary>
        private unsafe SimulatedNodeMap Memory
        {
            // Handle is taken as the native port node itself, and the memory belongs to that
            // node's owning map.
            get { return NativeHeap.Get<SimulatedNode>((void*)Handle).Map; }
        }

        public override void Read(long address, byte[] buffer)
        {
            // Fills the whole buffer starting at address.
            Memory.ReadPort(address, buffer, buffer.Length);
        }

        public override void Read(IntPtr buffer, long address, long length)
        {
            // Uses a temporary array of length bytes; the pointer must have room for all of them.
            byte[] data = new byte[length];
            Read(address, data);
            Marshal.Copy(data, 0, buffer, data.Length);
        }

        public override void Write(long address, byte[] buffer)
        {
            Memory.WritePort(address, buffer, buffer.Length);
        }

        public override void Write(IntPtr buffer, long address, long length)
        {
            // Copies length bytes from the pointer before writing them at address.
            byte[] data = new byte[length];
            Marshal.Copy(buffer, data, 0, data.Length);
            Write(address, data);
        }
    }
}
