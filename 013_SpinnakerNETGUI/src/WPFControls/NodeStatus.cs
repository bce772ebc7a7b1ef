using SpinnakerNET;
using SpinnakerNET.GenApi;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Snapshot of one GenApi node's metadata and value, built entirely in the constructor; every
    /// read is guarded so a failing node still yields an object, with the last error kept in
    /// ExceptionObject.
    /// </summary>
    class NodeStatus
    {
        /// <summary>
        /// Creates a summary of all the properties of the given Spinnaker Node.
        /// </summary>
        /// <param name="node">
        /// The SpinnakerNET.GenApi.INode to be analyzed.
        /// </param>
        public NodeStatus(INode node, IMapper mapper = null, int decimalPlaces = 2)
        {
            // Assigned before any node access so the snapshot always records which node it
            // describes, even if every later read throws.
            this.CurrentNode = node;
            this.Mapper = mapper;
            this.DecimalPlaces = decimalPlaces;

            // Contains a value that indicates the basic type of the node.
            try { NodeType = node.GetType(); } catch (Exception ex) { Debug.WriteLine(ex.Message); ExceptionObject = ex; }

            // Name as indicated in the nodemap XML file that uniquely identifies a 
            // feature within the camera nodemap.
            try { NodeName = node.Name; } catch (Exception ex) { Debug.WriteLine(ex.Message); ExceptionObject = ex; }

            // This is the name typically shown to an end user of the device.
            try { NodeDisplayName = node.DisplayName; } catch (Exception ex) { Debug.WriteLine(ex.Message); ExceptionObject = ex; }

            // Indicates whether or not the feature is readable. 
            try { IsReadable = node.IsReadable; } catch (Exception ex) { IsReadable = false; Debug.WriteLine(ex.Message); ExceptionObject = ex; }

            // Indicates whether or not the feature is writable
            try { IsWritable = node.IsWritable; } catch (Exception ex) { IsWritable = false; Debug.WriteLine(ex.Message); ExceptionObject = ex; }

            // Indicates whether the feature has been implemented by the camera or driver. 
            // If this is false, the application should not offer that feature to the user
            // because it is meaningless without an implementation in the camera.
            try { IsImplemented = node.IsImplemented; } catch (Exception ex) { IsImplemented = false; Debug.WriteLine(ex.Message); ExceptionObject = ex; }

            // Indicates whether or not the feature is available from the camera.
            try { IsAvailable = node.IsAvailable; } catch (Exception ex) { IsAvailable = false; Debug.WriteLine(ex.Message); ExceptionObject = ex; }

            // A string that provides more information about a feature than the display name. For example, a tool tip might indicate which register bits and cameras a feature controls.
            try { Tooltip = node.ToolTip; } catch (Exception ex) { Debug.WriteLine(ex.Message); ExceptionObject = ex; }

            // A long string that describes the feature and its use.
            try { Description = node.Description; } catch (Exception ex) { Debug.WriteLine(ex.Message); ExceptionObject = ex; }

            // Defaults are set before the availability check so an unavailable or unreadable node
            // still exposes zero, empty strings and an empty, non-null Entries collection.
            Min = 0;
            Max = 0;
            CurrentValue = 0;
            CurrentStringValue = "";
            CurrentBooleanValue = false;
            Unit = "";
            CurrentEnumValue = null;
            Entries = new ObservableCollection<ComboBoxControl.Entry>();

            // If the node is not available/readable returns without giving
            // error exceptions from trying to read attributes from node.
            if (!IsAvailable || !IsReadable)
                return;

            // Depending on the type the type-casting method is different.
            // This is because different attributes are given to each type.
            if (NodeType == typeof(Float) || NodeType == typeof(FloatReg))
            {
                // Unit is read outside the try below, so an exception here escapes the constructor
                // instead of landing in ExceptionObject.
                IFloat temp = node as IFloat;
                Unit = temp.Unit;
                // If node is readable/ available is already filtered in if statement above.
                if (IsReadable)
                {
                    try
                    {
                        // Value, string and range are read in this order; if any read throws, the
                        // fields read after it keep their defaults of 0 or "".
                        CurrentValue = temp.Value;
                        
                        if (this.Mapper != null)
                        {
                            // With a mapper the display string comes from the mapper by node name
                            // rather than from the value read above; the two can differ.
                            CurrentStringValue = this.Mapper.FormatNodeValueToString(this.NodeName, "", this.DecimalPlaces);
                        }
                        else
                        {
                            // Without a mapper the raw value is formatted with DecimalPlaces, so a
                            // value such as 12.3456 with the default of 2 places gives a
                            // two-decimal string.
                            CurrentStringValue = NumericFormatter.FormatNumericToString(CurrentValue, this.DecimalPlaces);
                        }

                        Min = temp.Min;
                        Max = temp.Max;
                        
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Message);
                        ExceptionObject = ex;
                        return;
                    }
                }
            }
            else if (NodeType == typeof(Integer) || NodeType == typeof(IntReg))
            {
                IInteger temp = node as IInteger;
                if (IsReadable)
                {
                    try
                    {
                        CurrentValue = temp.Value;
                        if (this.Mapper != null)
                        {
                            // Integer, string and boolean nodes always pass 2 decimal places to
                            // the mapper, ignoring DecimalPlaces.
                            CurrentStringValue = this.Mapper.FormatNodeValueToString(this.NodeName, "", 2);
                        }
                        else
                        {
                            CurrentStringValue = CurrentValue.ToString();
                        }
                        // Integer range is widened into the shared double fields Min and Max.
                        Min = temp.Min;
                        Max = temp.Max;
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Message);
                        ExceptionObject = ex;
                        return;
                    }
                }
            }
            else if (NodeType == typeof(Enumeration))
            {
                IEnum temp = node as IEnum;
                if (IsReadable)
                {
                    try
                    {
                        CurrentEnumValue = temp.Value;
                        CurrentStringValue = CurrentEnumValue.ToString();

                        // Only entries both implemented and available become choices, so Entries
                        // can be empty even when the node itself is readable.
                        for (int i = 0; i < temp.Entries.Length; i++)
                        {
                            if (temp.Entries[i].IsImplemented && temp.Entries[i].IsAvailable)
                            {
                                var entry = new ComboBoxControl.Entry(temp.Entries[i].DisplayName, temp.Entries[i].Value);
                                if (entry != null)
                                {
                                    Entries.Add(entry);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Message);
                        ExceptionObject = ex;
                        return;
                    }
                }
            }
            else if (NodeType == typeof(StringNode) || NodeType == typeof(StringReg))
            {
                IString temp = node as IString;
                if (IsReadable)
                {
                    try
                    {
                        // With a mapper the node's own string value is never read here.
                        if (this.Mapper != null)
                        {
                            CurrentStringValue = this.Mapper.FormatNodeValueToString(this.NodeName, "", 2);
                        }
                        else
                        {
                            CurrentStringValue = temp.Value;
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Message);
                        ExceptionObject = ex;
                        return;
                    }
                }

            }
            else if (NodeType == typeof(BoolNode))
            {
                IBool temp = node as IBool;
                if (IsReadable)
                {
                    try
                    {
                        CurrentBooleanValue = temp.Value;
                        if (this.Mapper != null)
                        {
                            CurrentStringValue = this.Mapper.FormatNodeValueToString(this.NodeName, "", 2);
                        }
                        else
                        {
                            CurrentStringValue = CurrentBooleanValue.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Message);
                        ExceptionObject = ex;
                        return;
                    }
                }
            }
        }
        public INode CurrentNode;
        public Type NodeType;
        public string NodeName;
        public string NodeDisplayName;
        public bool IsReadable;
        public bool IsWritable;
        public bool IsAvailable;
        public bool IsImplemented;
        public string Tooltip;
        public string Description;
        public double Min;
        public double Max;
        public double CurrentValue;
        public string CurrentStringValue;
        public bool CurrentBooleanValue;
        public EnumValue CurrentEnumValue;
        public string Unit;
        public ObservableCollection<ComboBoxControl.Entry> Entries;
        public Exception ExceptionObject;
        public IMapper Mapper;
        public int DecimalPlaces;
    }
}
