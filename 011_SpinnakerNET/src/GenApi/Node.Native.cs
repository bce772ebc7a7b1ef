namespace SpinnakerNET.GenApi
{
    using System;
    using System.Collections.Generic;
    using Spinnaker.GenApi;
    using SpinnakerNET.Internal;

    public partial class Node
    {
        /// <summary>
        /// The native node behind the handle; a disposed node, or one of a disposed map, is
        /// refused first.
        /// </summary>
        internal unsafe SimulatedNode Native
        {
            get
            {
                CheckStatus();
                return NativeHeap.Get<SimulatedNode>(nodeHandle);
            }
        }

        public virtual string Name
        {
            get { return Native.Name; }
        }

        public virtual string DisplayName
        {
            get { return Native.DisplayName; }
        }

        /// <summary>
        /// Every feature of these node maps is named by the standard feature naming convention.
        /// </summary>
        public virtual NameSpace NameSpace
        {
            get
            {
                CheckStatus();
                return NameSpace.Standard;
            }
        }

        public virtual string ToolTip
        {
            get { return Native.ToolTip; }
        }

        public virtual string Description
        {
            get { return Native.Description; }
        }

        /// <summary>
        /// The name with its name space, for example Std::Gain.
        /// </summary>
        public virtual string QualifiedName
        {
            get { return (NameSpace == NameSpace.Standard ? "Std::" : "Cust::") + Name; }
        }

        public virtual Visibility Visibility
        {
            get { return Native.Visibility; }
        }

        /// <summary>
        /// A node can be saved and restored when it holds a value that can be both read and
        /// written.
        /// </summary>
        public virtual bool IsStreamable
        {
            get { return Native.Kind != NodeKind.Category && Native.Kind != NodeKind.Command && Native.Access == AccessMode.RW; }
        }

        /// <summary>
        /// A live value, such as a counter, is read anew each time; every other value may be
        /// cached.
        /// </summary>
        public virtual bool IsCachable
        {
            get { return Native.Read == null && Native.ReadText == null; }
        }

        public virtual CachingMode CachingMode
        {
            get { return IsCachable ? CachingMode.WriteThrough : CachingMode.NoCache; }
        }

        public virtual long PollingTime
        {
            get { return Native.PollingTime; }
        }

        /// <summary>
        /// No node of these maps carries an event, so the ID is empty.
        /// </summary>
        public virtual string EventID
        {
            get
            {
                CheckStatus();
                return "";
            }
        }

        /// <summary>
        /// Drops the node's cached state, which raises Updated.
        /// </summary>
        public virtual void Invalidate()
        {
            Native.Changed(null);
        }

        /// <summary>
        /// Limits the access mode to the one given; the node keeps the stricter of the two.
        /// </summary>
        public virtual void ImposeAccessMode(AccessMode accessMode)
        {
            Native.Imposed = accessMode;
        }

        /// <summary>
        /// Raises the node's visibility to the one given, when that is more restrictive.
        /// </summary>
        public virtual void ImposeVisibility(Visibility visibility)
        {
            Native.Visibility = visibility > Native.Visibility ? visibility : Native.Visibility;
        }

        /// <summary>
        /// The features of a category or the entries of an enumeration.
        /// </summary>
        public virtual INode[] Children
        {
            get { return Native.Children.ConvertAll(child => nodeMap[child.Name]).ToArray(); }
        }

        /// <summary>
        /// No node of these maps stands in for another, so there is no alias.
        /// </summary>
        public virtual INode Alias
        {
            get
            {
                CheckStatus();
                return null;
            }
        }

        /// <summary>
        /// The node's description by property name, each value as a Property.
        /// </summary>
        public virtual Dictionary<string, Property> Properties
        {
            get
            {
                SimulatedNode native = Native;
                Dictionary<string, Property> properties = new Dictionary<string, Property>();
                properties.Add("Name", new Property(native.Name, ""));
                properties.Add("DisplayName", new Property(native.DisplayName, ""));
                properties.Add("ToolTip", new Property(native.ToolTip, ""));
                properties.Add("Description", new Property(native.Description, ""));
                properties.Add("Visibility", new Property(native.Visibility.ToString(), ""));
                properties.Add("AccessMode", new Property(native.AccessMode.ToString(), ""));
                return properties;
            }
        }

        /// <summary>
        /// Raised after each write, command and invalidation of the node. The first handler
        /// registers a callback with the native node; the last one to go removes it.
        /// </summary>
        public virtual event NodeEventHandler Updated
        {
            add
            {
                unsafe
                {
                    if (updateHelper == null)
                    {
                        Action callback = () => raise_Updated(this);
                        Native.Callbacks.Add(callback);
                        updateHelper = (Helper.NodeUpdatedHelper*)NativeHeap.Alloc(callback);
                    }
                }
                updatedEvent += value;
            }
            remove
            {
                updatedEvent -= value;
                if (updatedEvent == null)
                {
                    ReleaseUpdateHelper();
                }
            }
        }

        public virtual bool IsAvailable
        {
            get { return AccessMode != AccessMode.NI && AccessMode != AccessMode.NA; }
        }

        public virtual bool IsImplemented
        {
            get { return AccessMode != AccessMode.NI; }
        }

        public virtual bool IsReadable
        {
            get { return Native.IsReadable; }
        }

        public virtual bool IsRegister
        {
            get { return Native.IsRegister; }
        }

        public virtual bool IsWritable
        {
            get { return Native.IsWritable; }
        }

        public virtual bool IsVisible(Visibility reference)
        {
            return Visibility <= reference;
        }

        public virtual AccessMode AccessMode
        {
            get { return Native.AccessMode; }
        }

        public virtual bool IsSelector
        {
            get
            {
                unsafe
                {
                    CheckStatus();
                    return selectorHandle != null;
                }
            }
        }

        public virtual IValue[] SelectedFeatures
        {
            get { return Native.Selected.ConvertAll(feature => (IValue)nodeMap[feature.Name]).ToArray(); }
        }

        public virtual IValue[] SelectingFeatures
        {
            get
            {
                SimulatedNode native = Native;
                return native.Map.Nodes.FindAll(node => node.Selected.Contains(native)).ConvertAll(node => (IValue)nodeMap[node.Name]).ToArray();
            }
        }

        /// <summary>
        /// Sets the value from its text: a number, True or False, an entry's symbolic name.
        /// </summary>
        public virtual void FromString(string value)
        {
            Native.FromString(value, VerifyWrite);
        }

        /// <summary>
        /// The value as text; a category or a command has none.
        /// </summary>
        public override string ToString()
        {
            return Native.ValueString();
        }

        private unsafe void ReleaseUpdateHelper()
        {
            if (updateHelper != null)
            {
                SimulatedNode native = NativeHeap.Get<SimulatedNode>(nodeHandle);
                if (native != null)
                {
                    native.Callbacks.Remove(NativeHeap.Get<Action>(updateHelper));
                }
                NativeHeap.Free(updateHelper);
                updateHelper = null;
            }
        }

        private void dtor()
        {
            ReleaseUpdateHelper();
            Disposed = true;
        }
    }
}
