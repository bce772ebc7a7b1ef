namespace SpinnakerNET.GenApi
{
    using System;
    using Spinnaker.GenApi;
    using SpinnakerNET.Internal;

    public partial class NodeMap
    {
        /// <summary>
        /// Wraps a native node map: each of its nodes goes into the map under its name, in the
        /// class that fits its kind.
        /// </summary>
        internal unsafe NodeMap(Spinnaker.GenApi.INodeMap* handle)
            : this()
        {
            nodeMapHandle = handle;
            deviceInfo = (Spinnaker.GenApi.IDeviceInfo*)handle;
            nodeMapPtr = (Spinnaker.GenApi.NodeMap*)handle;
            foreach (SimulatedNode node in Native.Nodes)
            {
                nodeDict.Add(node.Name, Wrap(node));
            }
        }

        private unsafe SimulatedNodeMap Native
        {
            get
            {
                CheckStatus();
                return NativeHeap.Get<SimulatedNodeMap>(nodeMapHandle);
            }
        }

        private INode Wrap(SimulatedNode node)
        {
            IntPtr handle = node.Handle;
            switch (node.Kind)
            {
                case NodeKind.Category: return new Category(this, handle);
                case NodeKind.Integer: return new Integer(this, handle);
                case NodeKind.IntReg: return new IntReg(this, handle);
                case NodeKind.Float: return new Float(this, handle);
                case NodeKind.FloatReg: return new FloatReg(this, handle);
                case NodeKind.String: return new StringNode(this, handle);
                case NodeKind.StringReg: return new StringReg(this, handle);
                case NodeKind.Boolean: return new BoolNode(this, handle);
                case NodeKind.Command: return new Command(this, handle);
                case NodeKind.Enumeration: return new Enumeration(this, handle);
                case NodeKind.EnumEntry: return new EnumEntry(this, handle);
                case NodeKind.Register: return new Register(this, handle);
                default: return new PortNode(this, handle);
            }
        }

        /// <summary>
        /// A disposed map refuses every access, and so do its nodes.
        /// </summary>
        protected void CheckStatus()
        {
            if (disposed)
            {
                throw new InvalidOperationException("NodeMap has been disposed");
            }
        }

        private void dtor()
        {
            disposed = true;
        }

        /// <summary>
        /// Keeps the port under the given name. The nodes of these maps hold their own values, so
        /// none of them reads through it.
        /// </summary>
        public virtual void Connect(Port port, string name)
        {
            CheckStatus();
            portDict[name] = port;
        }

        /// <summary>
        /// Connects a port as the map's Device port.
        /// </summary>
        public virtual void Connect(Port port)
        {
            Connect(port, "Device");
        }

        /// <summary>
        /// Drops every node's cached state, which raises each node's Updated.
        /// </summary>
        public virtual void InvalidateNodes()
        {
            Native.InvalidateNodes();
        }

        /// <summary>
        /// Invalidates the nodes whose polling time has passed, elapsedTime milliseconds later.
        /// </summary>
        public virtual void Poll(long elapsedTime)
        {
            Native.Poll(elapsedTime);
        }

        public virtual string ModelName
        {
            get { return Native.ModelName; }
        }

        public virtual string VendorName
        {
            get { return Native.VendorName; }
        }

        public virtual string ToolTip
        {
            get { return Native.ToolTip; }
        }

        public virtual string StandardNameSpace
        {
            get { return Native.StandardNameSpace; }
        }

        public virtual System.Version GenApiVersion
        {
            get { return Native.GenApiVersion; }
        }

        public virtual short GenApiBuild
        {
            get { return Native.GenApiBuild; }
        }

        public virtual System.Version SchemaVersion
        {
            get { return Native.SchemaVersion; }
        }

        public virtual System.Version DeviceVersion
        {
            get { return Native.DeviceVersion; }
        }

        public virtual string ProductGuid
        {
            get { return Native.ProductGuid; }
        }

        public virtual string VersionGuid
        {
            get { return Native.VersionGuid; }
        }
    }
}
