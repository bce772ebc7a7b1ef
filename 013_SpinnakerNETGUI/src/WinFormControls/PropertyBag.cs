using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using SpinnakerNET.GenApi;

namespace SpinnakerNET.GUI.WinFormControls
{
    /// <summary>
    /// Carries a property and its value between a PropertyBag and the handlers of its GetValue and
    /// SetValue events.
    /// </summary>
    class PropertySpecEventArgs : EventArgs
    {
        public PropertySpecEventArgs(PropertySpec property, object value)
        {
            Property = property;
            Value = value;
        }

        public PropertySpec Property { get; }

        public object Value { get; set; }
    }

    delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);

    /// <summary>
    /// One row of a PropertyBag: a node, or a value describing a node, as a property grid shows it.
    /// </summary>
    class PropertySpec
    {
        /// <summary>
        /// The kind of node a property stands for. IIntegerNode asks the float editor to keep the
        /// value on the node's increment.
        /// </summary>
        public enum NodeType
        {
            IString,
            IEnum,
            IFloat,
            IInteger,
            IIntegerNode,
            IBool,
            ICommand
        }

        public PropertySpec(string name, string internalName, NodeType interfaceType, Visibility visibility, Type type,
            string category, string description, object defaultValue, bool readOnly)
        {
            Name = name;
            InternalName = internalName;
            InterfaceType = interfaceType;
            Visibility = visibility;
            TypeName = type?.AssemblyQualifiedName;
            Category = category;
            Description = description;
            DefaultValue = defaultValue;
            IsReadOnly = readOnly;
        }

        public PropertySpec(string name, string internalName, NodeType interfaceType, Visibility visibility, Type type,
            string category, string description, object defaultValue, Type editor, Type typeConverter)
            : this(name, internalName, interfaceType, visibility, type, category, description, defaultValue, false)
        {
            EditorTypeName = editor?.AssemblyQualifiedName;
            ConverterTypeName = typeConverter?.AssemblyQualifiedName;
        }

        public PropertySpec(string name, string internalName, NodeType interfaceType, Visibility visibility, Type type,
            string category, string description, object defaultValue, Type editor, string typeConverterName, bool readOnly,
            INodeMap nodeMap)
            : this(name, internalName, interfaceType, visibility, type, category, description, defaultValue, readOnly)
        {
            EditorTypeName = editor?.AssemblyQualifiedName;
            ConverterTypeName = string.IsNullOrEmpty(typeConverterName) ? null : typeConverterName;
            NodeMap = nodeMap;
        }

        /// <summary>
        /// The name the grid shows.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The node's name in its node map.
        /// </summary>
        public string InternalName { get; }

        public NodeType InterfaceType { get; }

        /// <summary>
        /// The lowest grid visibility that shows the property.
        /// </summary>
        public Visibility Visibility { get; }

        public string TypeName { get; }

        public string Category { get; }

        public string Description { get; }

        /// <summary>
        /// The value a GetValue handler finds before it sets its own.
        /// </summary>
        public object DefaultValue { get; }

        public bool IsReadOnly { get; set; }

        public string EditorTypeName { get; protected set; }

        public string ConverterTypeName { get; protected set; }

        /// <summary>
        /// The node map the node is read from when it is edited.
        /// </summary>
        public INodeMap NodeMap { get; protected set; }
    }

    /// <summary>
    /// A property whose value is one of a list, such as an enumeration's entries.
    /// </summary>
    class PropertySpecOptions : PropertySpec
    {
        public PropertySpecOptions(string name, string internalName, NodeType interfaceType, Visibility visibility,
            string category, string description, Type typeConverter, INodeMap nodeMap)
            : this(name, internalName, interfaceType, visibility, category, description, nodeMap)
        {
            ConverterTypeName = typeConverter?.AssemblyQualifiedName;
        }

        private PropertySpecOptions(string name, string internalName, NodeType interfaceType, Visibility visibility,
            string category, string description, INodeMap nodeMap)
            : base(name, internalName, interfaceType, visibility, typeof(string), category, description, null, false)
        {
            NodeMap = nodeMap;
        }

        /// <summary>
        /// The values offered, in their order.
        /// </summary>
        public List<string> ValuesList { get; } = new List<string>();
    }

    /// <summary>
    /// An object whose properties are the PropertySpecs added to it, for a PropertyGrid to show.
    /// Values are asked of the GetValue handlers and edits handed to the SetValue handlers. A bag
    /// made for a PropertyGridControl shows only the properties its visibility level allows and
    /// whose names hold its search words.
    /// </summary>
    class PropertyBag : ICustomTypeDescriptor
    {
        private readonly PropertyGridControl _owner;

        public PropertyBag()
        {
        }

        public PropertyBag(PropertyGridControl owner)
        {
            _owner = owner;
        }

        public List<PropertySpec> Properties { get; } = new List<PropertySpec>();

        public event PropertySpecEventHandler GetValue;

        public event PropertySpecEventHandler SetValue;

        private bool IsShown(PropertySpec spec)
        {
            return _owner == null || IsShownByOwner(spec);
        }

        /// <summary>
        /// Kept apart from IsShown, so that a bag without an owner never loads PropertyGridControl,
        /// whose node information window is WPF (which Mono cannot load).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsShownByOwner(PropertySpec spec)
        {
            string keywords = _owner.KeyWords;
            return spec.Visibility <= _owner.NodeVisibility
                && (keywords.Length == 0 || spec.Name.ToLower().Contains(keywords));
        }

        /// <summary>
        /// Describes a PropertySpec to the grid.
        /// </summary>
        public class PropertySpecDescriptor : PropertyDescriptor
        {
            private readonly PropertyBag _bag;
            private readonly PropertySpec _item;

            public PropertySpecDescriptor(PropertySpec item, PropertyBag bag, Attribute[] attributes)
                : base(item.Name, attributes)
            {
                _bag = bag;
                _item = item;
            }

            public PropertySpec GetItem()
            {
                return _item;
            }

            public override Type ComponentType => _item.GetType();

            public override bool IsReadOnly => _item.IsReadOnly;

            public override Type PropertyType => Type.GetType(_item.TypeName) ?? typeof(string);

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                PropertySpecEventArgs e = new PropertySpecEventArgs(_item, _item.DefaultValue);
                _bag.GetValue?.Invoke(_bag, e);
                return e.Value;
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
                _bag.SetValue?.Invoke(_bag, new PropertySpecEventArgs(_item, value));
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }

        #region ICustomTypeDescriptor

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> descriptors = new List<PropertyDescriptor>();
            foreach (PropertySpec spec in Properties)
            {
                if (!IsShown(spec))
                {
                    continue;
                }
                List<Attribute> attrs = new List<Attribute>();
                if (spec.Category != null)
                {
                    attrs.Add(new CategoryAttribute(spec.Category));
                }
                if (spec.Description != null)
                {
                    attrs.Add(new DescriptionAttribute(spec.Description));
                }
                if (spec.EditorTypeName != null)
                {
                    attrs.Add(new EditorAttribute(spec.EditorTypeName, typeof(UITypeEditor)));
                }
                if (spec.ConverterTypeName != null)
                {
                    attrs.Add(new TypeConverterAttribute(spec.ConverterTypeName));
                }
                descriptors.Add(new PropertySpecDescriptor(spec, this, attrs.ToArray()));
            }
            return new PropertyDescriptorCollection(descriptors.ToArray());
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(new Attribute[0]);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion
    }

    /// <summary>
    /// Shows a PropertyBag held as a property value as an expandable row of its own properties.
    /// </summary>
    class PropertyBagTypeConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is PropertyBag)
            {
                return string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Offers the ValuesList of a PropertySpecOptions as the property's drop-down list.
    /// </summary>
    class ComboBoxConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            PropertySpecOptions options = (context?.PropertyDescriptor as PropertyBag.PropertySpecDescriptor)?.GetItem() as PropertySpecOptions;
            return new StandardValuesCollection(options != null ? options.ValuesList : new List<string>());
        }
    }
}
