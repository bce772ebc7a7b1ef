// Stand-in for the native GenApi nodes and node maps of the camera library and its cameras:
// each feature is a SimulatedNode with its value, range, access rule and update callbacks, and a
// SimulatedNodeMap holds the nodes of one transport-layer module or device with its register
// memory and device information. SpinnakerNET's NodeMap wraps each node by its kind.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using SpinnakerNET.Internal;

namespace Spinnaker.GenApi
{
    /// <summary>
    /// The kinds of node; NodeMap wraps each in the SpinnakerNET.GenApi class that fits it.
    /// </summary>
    internal enum NodeKind
    {
        Category,
        Integer,
        IntReg,
        Float,
        FloatReg,
        String,
        StringReg,
        Boolean,
        Command,
        Enumeration,
        EnumEntry,
        Register,
        Port,
    }

    /// <summary>
    /// One feature. Numbers (integers, floats, booleans as 0 and 1, an enumeration's current
    /// entry value) are kept in Value, strings in Text, raw registers in Bytes. Read and ReadText
    /// give live values, Written and Executed carry the effect of a write or a command on the
    /// device, and Rule gives an access mode that depends on the device's state.
    /// </summary>
    internal sealed class SimulatedNode
    {
        internal SimulatedNode(string name, NodeKind kind)
        {
            Name = name;
            DisplayName = name;
            Kind = kind;
            Access = kind == NodeKind.Category || kind == NodeKind.EnumEntry ? AccessMode.RO : AccessMode.RW;
            Imposed = AccessMode.RW;
            Max = int.MaxValue;
            Increment = 1;
            PollingTime = -1;
            Handle = NativeHeap.Alloc(this);
        }

        internal readonly IntPtr Handle;
        internal readonly string Name;
        internal readonly NodeKind Kind;
        internal SimulatedNodeMap Map;
        internal string DisplayName;
        internal string ToolTip = "";
        internal string Description = "";
        internal string Unit = "";
        internal Visibility Visibility;
        internal Representation Representation;
        internal long PollingTime;
        internal long Address;
        internal long Length;
        internal double Value;
        internal double Min;
        internal double Max;
        internal double Increment;
        internal string Text = "";
        internal byte[] Bytes;
        internal AccessMode Access;
        internal AccessMode Imposed;
        internal Func<AccessMode> Rule;
        internal Func<double> Read;
        internal Func<string> ReadText;
        internal Action Written;
        internal Action Executed;

        /// <summary>
        /// The features of a category, or the entries of an enumeration.
        /// </summary>
        internal readonly List<SimulatedNode> Children = new List<SimulatedNode>();

        /// <summary>
        /// The features that a selector selects.
        /// </summary>
        internal readonly List<SimulatedNode> Selected = new List<SimulatedNode>();

        /// <summary>
        /// Called after each write, command and invalidation of the node.
        /// </summary>
        internal readonly List<Action> Callbacks = new List<Action>();

        internal AccessMode AccessMode
        {
            get
            {
                AccessMode mode = Rule != null ? Rule() : Access;
                return mode < Imposed ? mode : Imposed;
            }
        }

        internal bool IsReadable
        {
            get { return AccessMode == AccessMode.RO || AccessMode == AccessMode.RW; }
        }

        internal bool IsWritable
        {
            get { return AccessMode == AccessMode.WO || AccessMode == AccessMode.RW; }
        }

        internal bool IsRegister
        {
            get { return Kind == NodeKind.Register || Kind == NodeKind.IntReg || Kind == NodeKind.FloatReg || Kind == NodeKind.StringReg; }
        }

        internal double GetValue()
        {
            CheckAccess(IsReadable, "read");
            return Read != null ? Read() : Value;
        }

        /// <summary>
        /// With verify, a value outside Min..Max or off the increment is refused; an enumeration
        /// refuses a value that no readable entry has.
        /// </summary>
        internal void SetValue(double value, bool verify)
        {
            CheckAccess(IsWritable, "written");
            if (Kind == NodeKind.Enumeration)
            {
                SimulatedNode entry = Children.Find(e => e.Value == value);
                if (entry == null || !entry.IsReadable)
                {
                    throw NativeError.Of(Error.GENICAM_ERR_INVALID_ARGUMENT, Name + " has no available entry with value " + value);
                }
            }
            else if (verify && (value < Min || value > Max || (Kind != NodeKind.Float && Kind != NodeKind.FloatReg && (value - Min) % Increment != 0)))
            {
                throw NativeError.Of(Error.GENICAM_ERR_OUT_OF_RANGE, Name + " cannot take " + value + ": the range is " + Min + " to " + Max + " in steps of " + Increment);
            }
            Value = value;
            Changed(Written);
        }

        internal string GetText()
        {
            CheckAccess(IsReadable, "read");
            return ReadText != null ? ReadText() : Text;
        }

        internal void SetText(string text, bool verify)
        {
            CheckAccess(IsWritable, "written");
            if (verify && Kind == NodeKind.StringReg && text.Length > Length)
            {
                throw NativeError.Of(Error.GENICAM_ERR_OUT_OF_RANGE, Name + " holds at most " + Length + " characters");
            }
            Text = text;
            Changed(Written);
        }

        internal void Execute()
        {
            CheckAccess(IsWritable, "executed");
            Changed(Executed);
        }

        /// <summary>
        /// The entry of an enumeration with the given symbolic name, or null.
        /// </summary>
        internal SimulatedNode Entry(string symbolic)
        {
            return Children.Find(e => e.Text == symbolic);
        }

        /// <summary>
        /// The value as GenApi text: a number, True or False, an entry's symbolic name, a string.
        /// </summary>
        internal string ValueString()
        {
            switch (Kind)
            {
                case NodeKind.Integer:
                case NodeKind.IntReg:
                    return ((long)GetValue()).ToString(CultureInfo.InvariantCulture);
                case NodeKind.Float:
                case NodeKind.FloatReg:
                    return GetValue().ToString(CultureInfo.InvariantCulture);
                case NodeKind.Boolean:
                    return (GetValue() != 0).ToString();
                case NodeKind.Enumeration:
                    double value = GetValue();
                    return Children.Find(e => e.Value == value).Text;
                case NodeKind.String:
                case NodeKind.StringReg:
                    return GetText();
                case NodeKind.EnumEntry:
                    return Text;
                case NodeKind.Register:
                    return BitConverter.ToString(ReadBytes());
                default:
                    return "";
            }
        }

        internal void FromString(string text, bool verify)
        {
            switch (Kind)
            {
                case NodeKind.Integer:
                case NodeKind.IntReg:
                case NodeKind.Float:
                case NodeKind.FloatReg:
                    SetValue(double.Parse(text, CultureInfo.InvariantCulture), verify);
                    break;
                case NodeKind.Boolean:
                    SetValue(text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) ? 1 : 0, verify);
                    break;
                case NodeKind.Enumeration:
                    SimulatedNode entry = Entry(text);
                    if (entry == null)
                    {
                        throw NativeError.Of(Error.GENICAM_ERR_INVALID_ARGUMENT, Name + " has no entry " + text);
                    }
                    SetValue(entry.Value, verify);
                    break;
                case NodeKind.String:
                case NodeKind.StringReg:
                    SetText(text, verify);
                    break;
                default:
                    throw NativeError.Of(Error.GENICAM_ERR_ACCESS, Name + " takes no value from a string");
            }
        }

        /// <summary>
        /// The register contents: an IntReg as a little-endian integer, a FloatReg as an IEEE
        /// float of its length, a StringReg as ASCII padded with zeros, a Register as a copy of
        /// its bytes.
        /// </summary>
        internal byte[] ReadBytes()
        {
            CheckAccess(IsReadable, "read");
            byte[] data;
            switch (Kind)
            {
                case NodeKind.IntReg:
                    data = BitConverter.GetBytes((long)GetValue());
                    break;
                case NodeKind.FloatReg:
                    data = Length == 4 ? BitConverter.GetBytes((float)GetValue()) : BitConverter.GetBytes(GetValue());
                    break;
                case NodeKind.StringReg:
                    data = Encoding.ASCII.GetBytes(GetText());
                    break;
                default:
                    data = (byte[])Bytes.Clone();
                    break;
            }
            Array.Resize(ref data, (int)Length);
            return data;
        }

        /// <summary>
        /// Writes data from the register's start; data shorter than the register leaves the rest
        /// of a Register's bytes as they were.
        /// </summary>
        internal void WriteBytes(byte[] data)
        {
            CheckAccess(IsWritable, "written");
            if (data.Length > Length)
            {
                throw NativeError.Of(Error.GENICAM_ERR_INVALID_ARGUMENT, Name + " is " + Length + " bytes long");
            }
            byte[] wide = new byte[8];
            Array.Copy(data, wide, Math.Min(data.Length, wide.Length));
            switch (Kind)
            {
                case NodeKind.IntReg:
                    Value = BitConverter.ToInt64(wide, 0);
                    break;
                case NodeKind.FloatReg:
                    Value = Length == 4 ? BitConverter.ToSingle(wide, 0) : BitConverter.ToDouble(wide, 0);
                    break;
                case NodeKind.StringReg:
                    Text = Encoding.ASCII.GetString(data).TrimEnd('\0');
                    break;
                default:
                    Array.Copy(data, Bytes, data.Length);
                    break;
            }
            Changed(Written);
        }

        /// <summary>
        /// Runs the device's effect, then tells the registered callbacks.
        /// </summary>
        internal void Changed(Action effect)
        {
            if (effect != null)
            {
                effect();
            }
            foreach (Action callback in Callbacks.ToArray())
            {
                callback();
            }
        }

        private void CheckAccess(bool allowed, string what)
        {
            if (!allowed)
            {
                throw NativeError.Of(Error.GENICAM_ERR_ACCESS, "Node " + Name + " cannot be " + what + " (access mode " + AccessMode + ")");
            }
        }
    }

    /// <summary>
    /// The nodes of one module, in order, under a Root category; the register memory behind its
    /// port; and the device information of its description.
    /// </summary>
    internal sealed class SimulatedNodeMap
    {
        internal SimulatedNodeMap(string modelName, string vendorName, string standardNameSpace)
        {
            ModelName = modelName;
            VendorName = vendorName;
            StandardNameSpace = standardNameSpace;
            Handle = NativeHeap.Alloc(this);
            Add(new SimulatedNode("Root", NodeKind.Category), null);
        }

        internal readonly IntPtr Handle;
        internal readonly List<SimulatedNode> Nodes = new List<SimulatedNode>();
        internal readonly string ModelName;
        internal readonly string VendorName;
        internal readonly string StandardNameSpace;
        internal string ToolTip = "";
        internal global::System.Version GenApiVersion = new global::System.Version(3, 0, 0);
        internal short GenApiBuild = 0;
        internal global::System.Version SchemaVersion = new global::System.Version(1, 1, 0);
        internal global::System.Version DeviceVersion = new global::System.Version(1, 0, 0);
        internal string ProductGuid = Guid.Empty.ToString();
        internal string VersionGuid = Guid.Empty.ToString();
        internal readonly byte[] Memory = new byte[4096];
        private readonly Dictionary<string, SimulatedNode> byName = new Dictionary<string, SimulatedNode>();
        private readonly Dictionary<SimulatedNode, long> polled = new Dictionary<SimulatedNode, long>();

        internal SimulatedNode this[string name]
        {
            get
            {
                SimulatedNode node;
                byName.TryGetValue(name, out node);
                return node;
            }
        }

        /// <summary>
        /// Adds the node as a feature of the category, which is made under Root the first time.
        /// </summary>
        internal SimulatedNode Add(SimulatedNode node, string category)
        {
            node.Map = this;
            Nodes.Add(node);
            byName.Add(node.Name, node);
            if (category != null)
            {
                (this[category] ?? Add(new SimulatedNode(category, NodeKind.Category), "Root")).Children.Add(node);
            }
            return node;
        }

        /// <summary>
        /// Adds an enumeration with entries of the given symbolic names; each entry's value is that
        /// of the same name in the values enum, or its position where no enum is given.
        /// </summary>
        internal SimulatedNode AddEnum(string name, string category, Type values, string current, params string[] symbolics)
        {
            SimulatedNode node = Add(new SimulatedNode(name, NodeKind.Enumeration), category);
            for (int i = 0; i < symbolics.Length; i++)
            {
                SimulatedNode entry = Add(new SimulatedNode("EnumEntry_" + name + "_" + symbolics[i], NodeKind.EnumEntry), null);
                entry.DisplayName = symbolics[i];
                entry.Text = symbolics[i];
                entry.Value = values == null ? i : Convert.ToInt64(Enum.Parse(values, symbolics[i]));
                node.Children.Add(entry);
            }
            node.Value = node.Entry(current).Value;
            return node;
        }

        /// <summary>
        /// Invalidates each node whose polling time has passed since it was last polled.
        /// </summary>
        internal void Poll(long elapsedTime)
        {
            foreach (SimulatedNode node in Nodes)
            {
                if (node.PollingTime > 0)
                {
                    long waited;
                    polled.TryGetValue(node, out waited);
                    waited += elapsedTime;
                    if (waited >= node.PollingTime)
                    {
                        node.Changed(null);
                        waited = 0;
                    }
                    polled[node] = waited;
                }
            }
        }

        internal void InvalidateNodes()
        {
            foreach (SimulatedNode node in Nodes)
            {
                node.Changed(null);
            }
        }

        internal void ReadPort(long address, byte[] buffer, long length)
        {
            CheckPort(address, length);
            Array.Copy(Memory, address, buffer, 0, length);
        }

        internal void WritePort(long address, byte[] buffer, long length)
        {
            CheckPort(address, length);
            Array.Copy(buffer, 0, Memory, address, length);
        }

        private void CheckPort(long address, long length)
        {
            if (address < 0 || length < 0 || address + length > Memory.Length)
            {
                throw NativeError.Of(Error.SPINNAKER_ERR_INVALID_ADDRESS, "Port access at " + address + " for " + length + " bytes is outside the " + Memory.Length + " bytes of the port");
            }
        }
    }
}
