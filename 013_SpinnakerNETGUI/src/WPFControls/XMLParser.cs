/*
 * Turns a GUI-layout XML tree into WPF controls that are bound to a camera's node map.
 * CreateControls builds a Mapper and then starts a BackgroundWorker. The worker parses every
 * Control and Container element into an XMLXElementHelper stored by ControlID in _controlElements,
 * adds default entries for container children found among the camera's Root features, and reads
 * the Dialog elements. When the worker finishes, the completion handler starts polling if the root
 * enables it and raises GUICompletedEventCallback. After that, callers ask for controls or dialogs
 * by name or by index, and GetControlByName builds a new control on each call, recursing into
 * container children.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics;
using System.Threading;

using System.Windows;
using System.Windows.Controls;
using SpinnakerNET.GenApi;
using SpinnakerNET;
using Visibility = System.Windows.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    // Set of interfaces for parser.
    interface IXMLParser
    {
        /// <summary>
        /// Builds a new control for the ControlID on every call; returns null for an unknown ID, or
        /// outside debug mode when the feature is not implemented.
        /// </summary>
        BaseClass GetControlByName(String name);
        /// <summary>
        /// Collects the controls whose NodeToControl text equals the given name exactly; names that
        /// build as null are left out.
        /// </summary>
        List<UserControl> GetControlByGenICamSFNCName(String SFNCName);
        /// <summary>
        /// Builds a new Window around the dialog's child control; throws InvalidOperationException
        /// when the dialog ID is unknown.
        /// </summary>
        Window GetDialogByName(String dialogName);
        /// <summary>
        /// Snapshot of the entry keys, taken on the first call and then cached.
        /// </summary>
        List<String> GetControlNameList();
        /// <summary>
        /// Snapshot of the dialog IDs, taken on the first call and then cached.
        /// </summary>
        List<String> GetDialogNameList();
        /// <summary>
        /// Reports whether the polling manager is running now, not what the XML asked for.
        /// </summary>
        Boolean GetPollingEnabled();
        /// <summary>
        /// Returns the polling manager's current frequency in milliseconds.
        /// </summary>
        Int32 GetPollingFrequency();
        /// <summary>
        /// Writes the frequency to the polling manager without starting or stopping polling.
        /// </summary>
        void SetPollingFrequency(Int32 frequency);
        /// <summary>
        /// Creates an unconnected placeholder control; it is used in debug mode when a real control
        /// cannot be built.
        /// </summary>
        BaseClass CreateDummyControl(String controlID, Boolean isEssential = false);
        /// <summary>
        /// Raised from the worker's completion handler, after polling setup and before
        /// ParsingCompleted turns true.
        /// </summary>
        event XMLParser.GUICreationCompleted GUICompletedEventCallback;
        /// <summary>
        /// Starts parsing asynchronously and returns at once; query results only after the
        /// completion event, because the worker thread fills the dictionaries.
        /// </summary>
        void CreateControls();
        void Dispose();
        /// <summary>
        /// Counts the parsed Dialog entries, one per distinct dialog ControlID.
        /// </summary>
        Int32 GetNumOfDialogs();
        /// <summary>
        /// Never returns null: a dialog without RequiredNode entries yields an empty list.
        /// </summary>
        List<String> GetDialogRequiredNodes(String dialogName);
        /// <summary>
        /// The index follows the enumeration order of the dialog dictionary.
        /// </summary>
        Window GetDialogByIndex(Int32 index);
        /// <summary>
        /// Counts entries, both XML and camera-derived, not controls that have been built.
        /// </summary>
        Int32 GetNumOfControls();
        /// <summary>
        /// The index follows the enumeration order of _controlElements, and a new control is built
        /// on each call.
        /// </summary>
        UserControl GetControlByIndex(Int32 index);
    }

    /// <summary>
    /// Helper class for creating the GUI elements required to interface a device.
    /// </summary>
#pragma warning disable CS1591
    internal class XMLParser : IXMLParser, IDisposable
    {
        /// <summary>
        /// Helper class to store control information.
        /// </summary>
        public class ControlInformationStruct
        {
            /// <summary>
            /// Selects which factory GetControlByName runs for this entry.
            /// </summary>
            public ControlType ControlType;                             // ControlType enum indicating control type.
            /// <summary>
            /// Null for entries added from the camera feature tree; GetControlByName then falls
            /// back to CreateControlBasedOnControlType.
            /// </summary>
            public XMLXElementHelper XMLElement;                        // XMLXElementHelper corresponding to control. 
        }

        /// <summary>
        /// Helper class to store Window(Dialog) information.
        /// </summary>
        internal class DialogHelper
        {
            /// <summary>
            /// ConfigureWindow sets a window property only when the matching UseDefault flag is
            /// false; CreateDialogHelpers clears a flag when it finds the matching attribute.
            /// </summary>
            public Boolean UseDefaultTitle = true;
            public Boolean UseDefaultWidth = true;
            public Boolean UseDefaultHeight = true;
            public String Title = String.Empty;                 // Dialog title.
            public Int32 Width = 0;                             // Dialog width.
            public Int32 Height = 0;                            // Dialog height.
            /// <summary>
            /// Key under which the dialog is stored in both _dialogs and _dialogChildIDs.
            /// </summary>
            public String ControlID = String.Empty;             // Control ID for the dialog box.
            /// <summary>
            /// ConfigureWindow also copies this value onto the window's Tag.
            /// </summary>
            public String ChildID = String.Empty;               // Control ID for the child of the dialog.
        }

        /// <summary>
        /// Helper class to store XElement information.
        /// </summary>
        internal class XMLXElementHelper
        {
            // Set of properties used to setup Controls.
            public Boolean UseDefaultMinSize = true;                        // Flag indicating Minimum size is left at default.
            /// <summary>
            /// Set false when either ControlWidthMax or ControlHeightMax parses; both dimensions
            /// are then sent together.
            /// </summary>
            public Boolean UseDefaultMaxSize = true;                        // Flag indicating Maximum size is left at default.
            public Boolean UseDefaultControlNameLabel = true;               // Flag indicating Control's Name label is left at default.
            public Boolean UseDefaultToolTip = true;                        // Flag indicating Control's Tooltip is left at default.
            public Boolean UseDefaultUnitLabel = true;                      // Flag indicating Control's Unit label is left at default.
            public Boolean UseDefaultNameLabelVisibility = true;            // Flag indicating Control's Name label visibility is left at default.
            public Boolean UseDefaultEditBoxVisibility = true;              // Flag indicating Control's EditBox visibility is left at default.
            public Boolean UseDefaultSliderVisibility = true;               // Flag indicating Control's Slider visibility is left at default.
            public Boolean UseDefaultControlVisibility = true;              // Flag indicating Control's Container visibility is left at default.
            /// <summary>
            /// Shared by ControlWidthMin and ControlHeightMin, so setting only one still sends a
            /// Size whose other side is 0.
            /// </summary>
            public Boolean UseDefaultControlMinSize = true;                 // Flag indicating Control's minimum size is left at default.
            /// <summary>
            /// Cleared by ControlWidthMax or ControlHeightMax; for example, only ControlWidthMax
            /// 300 gives Size(300, 0).
            /// </summary>
            public Boolean UseDefaultControlMaxSize = true;                 // Flag indicating Control's Maximum size is left at default.
            public Boolean UseDefaultControlWidth = true;                   // Flag indicating Control's width is left at default.
            public Boolean UseDefaultControlHeight = true;                  // Flag indicating Control's height is left at default.
            public Boolean UseDefaultMinLabelWidth = true;                  // Flag indicating Control's name label minimum width is left at default.
            public Boolean UseDefaultMaxLabelWidth = true;                  // Flag indicating Control's name label maximum width is left at default.
            public Boolean UseDefaultMinEditBoxWidth = true;                // Flag indicating Control's EditBox minimum width is left at default.
            public Boolean UseDefaultMaxEditBoxWidth = true;                // Flag indicating Control's EditBox maximum width is left at default.
            public Boolean OnOffCheckBoxCollapsible = false;                // Flag indicating Control's OnOffCheckbox is not collapsible.
            public Boolean AutoComboBoxCollapsible = false;                 // Flag indicating Control's AutoCombobox is not collapsible.
            public Boolean UseDefaultMargin = true;                         // Flag indicating Control's margin is left at default.
            public Boolean UseDefaultRefreshTime = true;                    // Flag indicating Control's polling rate is left at default.
            /// <summary>
            /// Has no initializer, so it starts as the enum's zero value, Visible;
            /// CreateLabelControl applies it only when UseDefaultContentVisibility is false.
            /// </summary>
            public Visibility ContentVisibility;                            // Visibility of Label/Name of the control.
            public Visibility UnitLabelVisibility;                          // Visibility of Unit label of the control.
            public Visibility EditBoxVisibility;                            // Visibility of EditBox part of the control.
            public Visibility SliderVisibility;                             // Visibility of Slider part of the control.
            /// <summary>
            /// The value 3 never reaches a control by itself, because SetMargin is called only when
            /// UseDefaultMargin is false.
            /// </summary>
            public Int32 Margin = 3;                                        // Margin of the control.
            /// <summary>
            /// Passed to SetRefreshTime only when a RefreshTime element or attribute parses as an
            /// integer.
            /// </summary>
            public Int32 RefreshTime = 0;                                   // Refresh rate of the control.
            public Int32 MinControlWidth = 0;                               // Minimum width of the control.
            public Int32 MinControlHeight = 0;                              // Minimum height of the control.
            public Int32 MaxControlWidth = 0;                               // Maximum width of the control.
            public Int32 MaxControlHeight = 0;                              // Maximum height of the control.
            public Int32 ControlWidth = 0;                                  // Width of the control.
            public Int32 ControlHeight = 0;                                 // Height of the control.
            public Double MinLabelWidth = 0;                                // Minimum width of the label of the control.
            public Double MaxLabelWidth = 0;                                // Maximum width of the label of the control.
            public Double MinEditBoxWidth = 0;                              // Minimum width of the EditBox part of the control.
            public Double MaxEditBoxWidth = 0;                              // Maximum width of the EditBox part of the control.
            /// <summary>
            /// Empty unless a NodeToControl element exists; GetControlByName checks that the node
            /// is implemented only when this is non-empty.
            /// </summary>
            public String PropertyToControl = "";                           // StandardName to be controlled.
            public String Tooltip = "";                                     // Message to be shown when hovering over the control.
            public String ControlID = "";                                   // ID of the control.
            public String ControlNameLabel = "";                            // The Label of the control. 
            public Boolean IsRootContainer = false;                         // Indicates if container is RootContainer.
            public Boolean NameLabelBoldness = false;                       // Indicates the label is to be displayed bold.
            public Boolean UseDefaultDecimalPlaces = true;                  // Indicates whether mapper default to XML is used.
            /// <summary>
            /// Used only when UseDefaultDecimalPlaces is false; otherwise the root-level
            /// _decimalPlaces applies.
            /// </summary>
            public Int32 DecimalPlaces = 2;                                 // Decimal places to display for the control.
            public Boolean UseDefaultContentVisibility = true;              // Indicates whether mapper default to XML is used.
            public Boolean LabelAppearLeft = false;                         // Indicates whether the label will be on the left. Needed for Checkbox (Bool)control.
            public Boolean IntegerOnly = false;                             // Indicates whether the editbox should only display integers.
            public String OnOffNodeName = "";                               // StandardName for on off command.
            public String AutoModeName = "";                                // StandardName for autoManual command.
            public String UnitLabel = "";                                   // Unit label to associate to control.
            public Double RangeMin = 0;                                     // Minimum Range for value display.
            public Double RangeMax = 0;                                     // Maximum Range for value display.
            public Boolean UseDefaultRangeMin = true;                       // Indicates whether min range value which is based on node directly is used.
            public Boolean UseDefaultRangeMax = true;                       // Indicates whether max range value which is based on node directly is used.
            public Boolean LabelAppearOnTop = false;                        // Indicates whether the label will be on top. Needed for sliders.
            public Boolean LabelAppearOnBottom = false;                     // Indicates whether the label will be on bottom. Needed for sliders.
            public Boolean SliderAppearLeft = false;                        // Indicates whether the slider will appear on the left side.
            public Boolean SliderAppearRight = false;                       // Indicates whether the slider will appear on the right side.
            /// <summary>
            /// Any one of the four label or slider position elements clears this;
            /// SetControlProperties then checks top, bottom, slider-left and slider-right in that
            /// order.
            /// </summary>
            public Boolean UseDefaultLayoutPosition = true;                 // Indicates whether the layout position should default.
            public string LowerLimitNodeName = "";                          // SpinnakerNode name to determine lower limit.
            public string UpperLimitNodeName = "";                          // SpinnakerNode name to determine upper limit.
            public string ButtonLabel = "";                                 // Button label.
            public Boolean UseDefaultButtonLabel = true;                    // Indicates whether the label's content should be Button by default. 
            /// <summary>
            /// Read from a RowCount element first and from a RowCount attribute second; a value
            /// that does not parse leaves 0.
            /// </summary>
            public int NumOfRows = 1;                                       // Number of row the container control has.
            public int NumOfColumns = 1;                                    // Number of columns the container control has.
            /// <summary>
            /// Reused for each Child and reset to 1 at the start of each one; per-child values end
            /// up in RowSpanList and ColumnSpanList.
            /// </summary>
            public int RowSpan = 1;                                         // Rowspan for given child in container.
            public int ColumnSpan = 1;                                      // ColumnSpan for given child in container.
            /// <summary>
            /// Child IDs in document order; the tab index, position, alignment and span lists
            /// receive one entry per child, at the same index.
            /// </summary>
            public List<String> ChildrenList = new List<String>();         // list of children in container.
            /// <summary>
            /// Row and column indices are 0 when absent, which only table containers reject.
            /// </summary>
            public List<ItemPosition> ChildPositionList = new List<ItemPosition>();  // list of child position in table.
            /// <summary>
            /// Created when the first Child is read, so it stays null for a container without
            /// children and is then passed on as null.
            /// </summary>
            public List<String> EssentialChildrenList;          // list of children that are essential.
            /// <summary>
            /// Column index mapped to the raw width text, which is kept unparsed; a repeated index
            /// makes Add throw, which stops reading further widths.
            /// </summary>
            public Dictionary<int, String> ColWidths = new Dictionary<int, string>(); // List of column widths.
            /// <summary>
            /// Row index mapped to the raw height text; it follows the same rules as ColWidths.
            /// </summary>
            public Dictionary<int, String> RowHeights = new Dictionary<int, string>(); // List of row heights.
            public List<HorizontalAlignment> cellHorizontalAlignmentStringList = new List<HorizontalAlignment>();   // Horizontal Alignment of child in cell.
            public List<VerticalAlignment> cellVerticalAlignmentStringList = new List<VerticalAlignment>();         // Vertical Alignment of child in cell.
            public Visibility NameLabelVisibility = Visibility.Visible;     // Visibility of the Name label on a  control.
            public Visibility ControlVisibility = Visibility.Visible;       // Visibility of the control.
            public List<String> DependencyList = new List<String>();        // List of strings indicating features a node is dependent on.
            public List<int> ColumnSpanList = new List<int>();              // List of column span for child controls in table.
            public List<int> RowSpanList = new List<int>();                  // List of row span for child controls in table.
            public Boolean ShowBorder = false;                              // Flag indicating if Border will be shown.
            public Boolean ShowGridLine = false;                            // Flag indicating if Grid Lines will be shown.
            /// <summary>
            /// Text of each Tabs/Tab element, in document order.
            /// </summary>
            public List<String> TabNameList = new List<String>();           // List of names of tabs to associate to child controls in order.
            /// <summary>
            /// One TabIndex per Child; it defaults to 0 for non-tab containers that omit the
            /// attribute.
            /// </summary>
            public List<int> TabIndexList = new List<int>();                // List of index of tabs to associate to child controls in order.
            /// <summary>
            /// Applied by CreateTabControl only when UseDefaultTabOrientation is false.
            /// </summary>
            public Dock TabOrientation = Dock.Left;                         // Orientation of tabs in tab container.
            public Boolean UseDefaultTabOrientation = true;                 // Indicates whether TabOrientation attribute is used.
            /// <summary>
            /// Applied by CreateStackPanelControl only when a ContentOrientation element parses.
            /// </summary>
            public Orientation LayoutOrientation = Orientation.Vertical;    // Orientation of the panel in stack panel containers.
            public Boolean UseDefaultLayoutOrientation = true;              // Indicates whether LayoutOrientation attribute is used.
            /// <summary>
            /// Passed with SelectorEnableNodeName to SelectorControl.Connect in
            /// SetControlProperties.
            /// </summary>
            public String SelectorEnumNodeName = String.Empty;             // Enumeration attached to the Selector.
            public String SelectorEnableNodeName = String.Empty;           // Enable Node Name attached to the Selector.
            public Boolean IsEssential = true;                              // Is Element marked as essential.
            // Console Control
            public String TxNodeName = "";                                  // SpinnakerNode to be controlled.
            public String RxNodeName = "";                                  // SpinnakerNode the receive is attached to.

            /// <summary>
            /// CreateDummyControl passes null here; such a helper keeps its field defaults and is
            /// never parsed, since ParseXElements throws on null.
            /// </summary>
            private XElement element;                       // XElement to be parsed.
            /// <summary>
            /// True only for table, stackpanel and tab; it gates the rows, columns, children,
            /// widths and tabs block in ParseXElements.
            /// </summary>
            private Boolean IsContainerControl;             // Indicates whether control is a Containter.
            private ControlType controlType;                // ControlType indicating the type.

            // Constructor.
            public XMLXElementHelper(XElement element, ControlType elementControlType)
            {
                this.element = element;
                this.controlType = elementControlType;

                // Only these three types are treated as containers; every other type skips the
                // container block.
                if ((controlType == ControlType.table) || (controlType == ControlType.stackpanel) || (controlType == ControlType.tab))
                {
                    IsContainerControl = true;
                }
            }

            /// <summary>
            /// Copies settings from the element into the public fields. For many settings a child
            /// element takes priority and a same-named attribute is read only when the element is
            /// absent. A value that fails to parse mostly leaves the default in place with its
            /// UseDefault flag still true. Throws when the element is null, when a Child has no id,
            /// when a table child has no RowIndex or ColumnIndex, when a tab child has no TabIndex,
            /// when TabOrientation is not a Dock name, or when no ControlID is found.
            /// </summary>
            public void ParseXElements()
            {
                DateTime xelementParsingTime = DateTime.Now;
                
                // CreateDummyControl builds helpers with a null element, so those helpers must
                // never reach this method.
                if (element == null)
                {
                    throw new Exception("XElement is null. Aborting!");
                }

                try
                {
                    // Any value that contains "true" after lowercasing sets the flag, for example
                    // "True"; a missing attribute throws inside the try and the flag stays false.
                    if (element.Attribute("RootContainer").Value.ToString().ToLower().Contains("true"))
                    {
                        IsRootContainer = true;
                    }
                }catch(Exception ignoreRootContainer)
                { 
                    
                }

                // Parse Property To Control.
                XElement nodeToControlElement = element.Element("NodeToControl");
                // NodeToControl is read before the container block because the error messages
                // below quote PropertyToControl.
                if (nodeToControlElement != null)
                {
                    PropertyToControl = nodeToControlElement.Value;       
                }

                // Parse container Control attributes.
                if (IsContainerControl)
                {
                    // Get number of rows.
                    nodeToControlElement = element.Element("RowCount");
                    // The child element takes priority over the RowCount attribute; the attribute
                    // is checked only when no element exists.
                    if (nodeToControlElement != null)
                    {
                        // int.TryParse writes 0 on failure, so <RowCount>two</RowCount> sets
                        // NumOfRows to 0 instead of keeping 1.
                        if (!int.TryParse(nodeToControlElement.Value, out NumOfRows))
                        {
                            Debug.WriteLine(String.Format("Problem parsing NumberOfRows for {0}!", element.ToString()));
                        }
                    }
                    else
                    {
                        try
                        {
                            // The null check keeps a missing attribute from setting anything, so
                            // NumOfRows keeps its default of 1.
                            if (element.Attribute("RowCount") != null)
                            {
                                if (!int.TryParse(element.Attribute("RowCount").Value, out NumOfRows))
                                {
                                    Debug.WriteLine(String.Format("Problem parsing RowCount for {0}!", element.ToString()));
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }

                    // Get number of columns.
                    nodeToControlElement = element.Element("ColumnCount");
                    // Column count follows the same element-then-attribute order as the row count,
                    // and a failed parse gives 0.
                    if (nodeToControlElement != null)
                    {
                        if (!int.TryParse(nodeToControlElement.Value, out NumOfColumns))
                        {
                            Debug.WriteLine(String.Format("Problem parsing NumberOfColumns for table {0}!", element.ToString()));
                        }
                    }
                    else
                    {
                        try
                        {
                            if (element.Attribute("ColumnCount") != null)
                            {
                                if (!int.TryParse(element.Attribute("ColumnCount").Value, out NumOfColumns))
                                {
                                    Debug.WriteLine(String.Format("Problem parsing ColumnCount for {0}!", element.ToString()));
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }

                    // Get if should show border.
                    nodeToControlElement = element.Element("BorderShow");
                    // Boolean.TryParse accepts "true" or "false" in any letter case; any other
                    // text leaves ShowBorder false.
                    if (nodeToControlElement != null)
                    {
                        if (!Boolean.TryParse(nodeToControlElement.Value, out ShowBorder))
                        {
                            Debug.WriteLine(String.Format("Problem parsing ShowBorder for table {0}!", element.ToString()));
                        }
                    }
                    else
                    {
                        try
                        {
                            if (element.Attribute("BorderShow") != null)
                            {
                                if (!Boolean.TryParse(element.Attribute("BorderShow").Value, out ShowBorder))
                                {
                                    Debug.WriteLine(String.Format("Problem parsing BorderShow for {0}!", element.ToString()));
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }

                    // Get if should show grid lines.
                    nodeToControlElement = element.Element("GridLineShow");
                    // GridLineShow uses the same element-then-attribute rule and the same Boolean
                    // parsing as BorderShow.
                    if (nodeToControlElement != null)
                    {
                        if (!Boolean.TryParse(nodeToControlElement.Value, out ShowGridLine))
                        {
                            Debug.WriteLine(String.Format("Problem parsing GridLineShow for table {0}!", element.ToString()));
                        }
                    }
                    else
                    {
                        try
                        {
                            if (element.Attribute("GridLineShow") != null)
                            {
                                if (!Boolean.TryParse(element.Attribute("GridLineShow").Value, out ShowGridLine))
                                {
                                    Debug.WriteLine(String.Format("Problem parsing GridLineShow for {0}!", element.ToString()));
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }

                    // Get children.
                    if (element.Elements("Children") != null)
                    {
                        // Gathers the Child elements under every Children group of this container,
                        // in document order.
                        IEnumerable<XElement> childrenElements = element.Elements("Children").Elements("Child");
                        if (childrenElements != null)
                        {
                            // Each pass adds exactly one entry to every parallel list, or throws,
                            // so the lists stay the same length.
                            for (int i = 0; i < childrenElements.Count(); i++)
                            {
                                XElement XMLElement = childrenElements.ElementAt(i);

                                String id = "";
                                String cellHorizontalAlignment = "";
                                String cellVerticalAlignment = "";
                                Int32 tabIndex = 0;
                                // Reset here so that a child without span attributes gets 1
                                // instead of the previous child's span.
                                RowSpan = 1;
                                ColumnSpan = 1;

                                try
                                {
                                    // A missing id attribute makes .Value throw, which is turned
                                    // into the ArgumentException below.
                                    id = XMLElement.Attribute("id").Value;
                                }
                                catch (Exception)
                                {
                                    // Aborts the whole parse; worker_DoWork reports it as an
                                    // unknown container type error.
                                    throw new System.ArgumentException(String.Format("No ControlID defined for {0}. {1}", PropertyToControl, element.ToString()));
                                }

                                try
                                {
                                    // A missing attribute throws here and leaves the empty string,
                                    // which selects the default alignment below.
                                    cellHorizontalAlignment = XMLElement.Attribute("HorizontalAlignment").Value;
                                }
                                catch (Exception)
                                {

                                }
                                try
                                {
                                    cellVerticalAlignment = XMLElement.Attribute("VerticalAlignment").Value;
                                }
                                catch (Exception)
                                {

                                }

                                // Stay 0 when the attributes are absent; stack panel and tab
                                // children accept that.
                                int rowIndex = 0;
                                int columnIndex = 0;

                                try
                                {
                                    // Both reads share one try, so a missing RowIndex also skips
                                    // ColumnIndex, and text that does not parse gives 0.
                                    int.TryParse(XMLElement.Attribute("RowIndex").Value, out rowIndex);
                                    int.TryParse(XMLElement.Attribute("ColumnIndex").Value, out columnIndex);
                                }
                                catch (Exception)
                                {
                                    // Only tables need explicit grid coordinates; other containers
                                    // keep the 0,0 position.
                                    if (this.controlType == ControlType.table)
                                    {
                                        throw new System.ArgumentException(String.Format("No RowIndex/ColumnIndex defined for {0}. {1}", PropertyToControl, element.ToString()));
                                    }
                                }

                                // Three outcomes: empty gives Stretch, a valid enum name gives
                                // that value, and any other text gives Center. Enum.Parse is
                                // case-sensitive here, so "left" falls to Center while "Left"
                                // parses.
                                if ((cellHorizontalAlignment != null) && (cellHorizontalAlignment.Length > 0))
                                {
                                    try
                                    {
                                        HorizontalAlignment horizontalAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), cellHorizontalAlignment);
                                        cellHorizontalAlignmentStringList.Add(horizontalAlignment);
                                    }
                                    catch (Exception)
                                    {
                                        cellHorizontalAlignmentStringList.Add(HorizontalAlignment.Center);
                                    }
                                }
                                else
                                {
                                    cellHorizontalAlignmentStringList.Add(HorizontalAlignment.Stretch);
                                }

                                // Vertical alignment defaults to Center both when the attribute is
                                // empty and when it does not parse.
                                if ((cellVerticalAlignment != null) && (cellVerticalAlignment.Length > 0))
                                {
                                    try
                                    {
                                        VerticalAlignment verticalAlignment = (VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), cellVerticalAlignment);
                                        cellVerticalAlignmentStringList.Add(verticalAlignment);
                                    }
                                    catch (Exception)
                                    {
                                        cellVerticalAlignmentStringList.Add(VerticalAlignment.Center);
                                    }
                                }
                                else
                                {
                                    cellVerticalAlignmentStringList.Add(VerticalAlignment.Center);
                                }

                                try
                                {
                                    // A missing TabIndex throws on .Value; only tab containers
                                    // treat that as fatal.
                                    int.TryParse(XMLElement.Attribute("TabIndex").Value, out tabIndex);
                                }
                                catch (Exception e)
                                {
                                    // Tab containers need each child's tab index, so the error is
                                    // logged and then rethrown.
                                    if (this.controlType == ControlType.tab)
                                    {
                                        XMLParser.log.Error(String.Format("Problem parsing TabIndex attribute for {0} in {1}", id, element.ToString()), e);
                                        throw new Exception(String.Format("Problem parsing TabIndex attribute for {0} in {1}", id, element.ToString()));
                                    }
                                }

                                String rowSpan = String.Empty;
                                String colSpan = String.Empty;

                                try
                                {
                                    rowSpan = XMLElement.Attribute("RowSpan").Value;
                                }
                                catch (Exception e) { }

                                try
                                {
                                    colSpan = XMLElement.Attribute("ColumnSpan").Value;
                                }
                                catch (Exception e) { }

                                // The span is parsed only when the attribute was present; text
                                // that does not parse, such as "x", gives 0.
                                if (rowSpan != String.Empty)
                                {
                                    int.TryParse(rowSpan, out RowSpan);
                                }

                                if (colSpan != String.Empty)
                                {
                                    int.TryParse(colSpan, out ColumnSpan);
                                }

                                // These three lists, the alignment lists and the span lists gain
                                // exactly one entry per Child.
                                TabIndexList.Add(tabIndex);
                                ChildPositionList.Add(new ItemPosition(rowIndex, columnIndex));
                                ChildrenList.Add(id);

                                // Created lazily, so the first child of any container allocates
                                // it.
                                if (EssentialChildrenList == null)
                                {
                                    EssentialChildrenList = new List<string>();
                                }

                                // Is Essential tag.
                                nodeToControlElement = XMLElement.Element("IsEssential");
                                // An IsEssential child element takes priority over the attribute,
                                // and any value containing "true" marks the child as essential.
                                if (nodeToControlElement != null)
                                {
                                    if (nodeToControlElement.Value.ToString().ToLower().Contains("true"))
                                    {
                                        if (!EssentialChildrenList.Contains(id))
                                        {
                                            EssentialChildrenList.Add(id);
                                        }
                                    }
                                }
                                else
                                {
                                    // The attribute is consulted only without the element; the
                                    // Contains check keeps each id in the list once.
                                    try
                                    {
                                        if (XMLElement.Attribute("IsEssential").Value.ToString().ToLower().Contains("true"))
                                        {
                                            if (!EssentialChildrenList.Contains(id))
                                            {
                                                EssentialChildrenList.Add(id);
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }

                                // Stores the spans parsed for this child, or 1 when none were
                                // given.
                                RowSpanList.Add(RowSpan);
                                ColumnSpanList.Add(ColumnSpan);

                            }
                        }
                    }

                    try
                    {
                        // ColumnWidth elements are direct children of the container, each carrying
                        // a ColumnIndex attribute and the width as text.
                        IEnumerable<XElement> widthElements = element.Elements("ColumnWidth");
                        if (widthElements != null)
                        {
                            for (int i = 0; i < widthElements.Count(); i++)
                            {
                                XElement XMLElement = widthElements.ElementAt(i);

                                // A missing ColumnIndex throws here; the outer catch then drops
                                // this width and all later ones.
                                String columnIndex = XMLElement.Attribute("ColumnIndex").Value;
                                String width = XMLElement.Value.ToString();

                                int index = 0;

                                if (int.TryParse(columnIndex, out index))
                                {
                                    // Example: <ColumnWidth ColumnIndex="2">*</ColumnWidth> stores
                                    // 2 mapped to "*"; a repeated index throws and stops the loop.
                                    ColWidths.Add(index, width);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }

                    try
                    {
                        // RowHeight elements follow the same rules as ColumnWidth, keyed by
                        // RowIndex.
                        IEnumerable<XElement> heightElements = element.Elements("RowHeight");
                        if (heightElements != null)
                        {
                            for (int i = 0; i < heightElements.Count(); i++)
                            {
                                XElement XMLElement = heightElements.ElementAt(i);

                                String rowIndex = XMLElement.Attribute("RowIndex").Value;
                                String height = XMLElement.Value.ToString();

                                int index = 0;

                                if (int.TryParse(rowIndex, out index))
                                {
                                    // Stores the height text unparsed; a repeated RowIndex ends
                                    // the loop through the outer catch.
                                    RowHeights.Add(index, height);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }

                    // TabOrientation is read for every container type, not only for tabs.
                    nodeToControlElement = element.Element("TabOrientation");
                    if (nodeToControlElement != null)
                    {
                        // Not wrapped in a try, so a name that is not a Dock member aborts
                        // ParseXElements; valid names are Left, Top, Right and Bottom.
                        TabOrientation = (Dock)Enum.Parse(typeof(Dock), nodeToControlElement.Value);
                        UseDefaultTabOrientation = false;
                    }

                    if (element.Elements("Tabs") != null)
                    {
                        // Collects the text of every Tabs/Tab element in document order.
                        IEnumerable<XElement> childrenElements = element.Elements("Tabs").Elements("Tab");
                        if (childrenElements != null)
                        {
                            for (int i = 0; i < childrenElements.Count(); i++)
                            {
                                String name = childrenElements.ElementAt(i).Value;
                                TabNameList.Add(name);
                            }
                        }
                    }

                    nodeToControlElement = element.Element("ContentOrientation");
                    // An empty element is ignored; a valid Orientation name clears
                    // UseDefaultLayoutOrientation.
                    if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                    {
                        try
                        {
                            // Enum.Parse is case-sensitive, so "Horizontal" parses and
                            // "horizontal" is logged and ignored.
                            LayoutOrientation = (Orientation)Enum.Parse(typeof(Orientation), nodeToControlElement.Value);
                            UseDefaultLayoutOrientation = false;
                        }
                        catch (Exception)
                        {
                            Debug.WriteLine(String.Format("Problem parsing {0} for {1}!", element.Name, PropertyToControl));
                        }
                    }
                }

                // From here on, the settings apply to every element, container or not.
                nodeToControlElement = element.Element("EditBoxVisibility");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    UseDefaultEditBoxVisibility = false;
                    try
                    {
                        EditBoxVisibility = (Visibility)Enum.Parse(typeof(Visibility), nodeToControlElement.Value);
                        UseDefaultEditBoxVisibility = false;
                    }
                    catch (Exception)
                    {
                        Debug.WriteLine(String.Format("Problem parsing {0} for {1}!", element.Name, PropertyToControl));
                    }
                }

                nodeToControlElement = element.Element("SliderVisibility");
                // The flag is cleared before parsing and restored if Enum.Parse fails, so a bad
                // value keeps the default.
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    UseDefaultSliderVisibility = false;
                    try
                    {
                        SliderVisibility = (Visibility)Enum.Parse(typeof(Visibility), nodeToControlElement.Value);
                    }
                    catch (Exception)
                    {
                        UseDefaultSliderVisibility = true;
                        Debug.WriteLine(String.Format("Problem parsing {0} for {1}!", element.Name, PropertyToControl));
                    }
                }

                // The flag is cleared only when the text parses; Double.TryParse uses the current
                // culture's number format.
                nodeToControlElement = element.Element("RangeMin");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    if(Double.TryParse(nodeToControlElement.Value, out RangeMin))
                    {
                        UseDefaultRangeMin = false;
                    }
                }

                // RangeMax follows RangeMin: SetMax is called only when the text parses as a
                // double.
                nodeToControlElement = element.Element("RangeMax");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    if(Double.TryParse(nodeToControlElement.Value, out RangeMax))
                    {
                        UseDefaultRangeMax = false;
                    }
                }

                // This element and the three after it each clear UseDefaultLayoutPosition as soon
                // as they are present, even when their value is false.
                nodeToControlElement = element.Element("LabelAppearOnTop");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    UseDefaultLayoutPosition = false;
                    Boolean ignoreResult = false;
                    try
                    {
                        // True only when the text parses and equals true; "yes" or "1" gives
                        // false.
                        LabelAppearOnTop = Boolean.TryParse(nodeToControlElement.Value, out ignoreResult) && ignoreResult;
                    }
                    catch(Exception)
                    {
                        UseDefaultLayoutPosition = true;
                        Debug.WriteLine(String.Format("Problem parsing {0} for {1}!", element.Name, PropertyToControl));
                    }
                }

                nodeToControlElement = element.Element("LabelAppearOnBottom");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    UseDefaultLayoutPosition = false;
                    Boolean ignoreResult = false;
                    try
                    {
                        LabelAppearOnBottom = Boolean.TryParse(nodeToControlElement.Value, out ignoreResult) && ignoreResult;
                    }
                    catch (Exception)
                    {
                        UseDefaultLayoutPosition = true;
                        Debug.WriteLine(String.Format("Problem parsing {0} for {1}!", element.Name, PropertyToControl));
                    }
                }

                nodeToControlElement = element.Element("SliderAppearLeft");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    UseDefaultLayoutPosition = false;
                    Boolean ignoreResult = false;
                    try
                    {
                        SliderAppearLeft = Boolean.TryParse(nodeToControlElement.Value, out ignoreResult) && ignoreResult;
                    }
                    catch (Exception)
                    {
                        UseDefaultLayoutPosition = true;
                        Debug.WriteLine(String.Format("Problem parsing {0} for {1}!", element.Name, PropertyToControl));
                    }
                }

                nodeToControlElement = element.Element("SliderAppearRight");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    UseDefaultLayoutPosition = false;
                    Boolean ignoreResult = false;
                    try
                    {
                        SliderAppearRight = Boolean.TryParse(nodeToControlElement.Value, out ignoreResult) && ignoreResult;
                    }
                    catch (Exception)
                    {
                        UseDefaultLayoutPosition = true;
                        Debug.WriteLine(String.Format("Problem parsing {0} for {1}!", element.Name, PropertyToControl));
                    }
                }

                // LabelAppearLeft reads straight into the field; text that does not parse leaves
                // it false.
                nodeToControlElement = element.Element("LabelAppearLeft");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    if (!Boolean.TryParse(nodeToControlElement.Value, out LabelAppearLeft))
                    {
                        Debug.WriteLine(String.Format("Problem parsing LabelAppearLeft for CheckBox {0}!", element.ToString()));
                    }
                }

                nodeToControlElement = element.Element("IntegerDisplay");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    // IntegerDisplay feeds IntegerOnly, which CreateEditBoxControl applies before
                    // SetControlProperties connects the control.
                    if (!Boolean.TryParse(nodeToControlElement.Value, out IntegerOnly))
                    {
                        Debug.WriteLine(String.Format("Problem parsing IntegerDisplay for EditBox {0}!", element.ToString()));
                    }
                }

                // A non-empty ButtonLabelContent replaces the default button caption in
                // CreateButtonControl.
                nodeToControlElement = element.Element("ButtonLabelContent");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    ButtonLabel = nodeToControlElement.Value;
                    UseDefaultButtonLabel = false;
                }

                // The lower and upper limit node names go to RangeSliderControl.Connect instead of
                // PropertyToControl.
                nodeToControlElement = element.Element("LowerLimitNode");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    LowerLimitNodeName = nodeToControlElement.Value;
                }

                nodeToControlElement = element.Element("UpperLimitNode");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    UpperLimitNodeName = nodeToControlElement.Value;
                }

                // The selector node names are passed to SelectorControl.Connect in
                // SetControlProperties.
                nodeToControlElement = element.Element("SelectorEnumNodeName");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    SelectorEnumNodeName = nodeToControlElement.Value;
                }

                nodeToControlElement = element.Element("SelectorEnableNodeName");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    SelectorEnableNodeName = nodeToControlElement.Value;
                }

                // Console specific commands
                nodeToControlElement = element.Element("TxNodeName");
                // The transmit and receive node names are copied onto ConsoleControl, which skips
                // the generic Connect.
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    TxNodeName = nodeToControlElement.Value;
                }

                nodeToControlElement = element.Element("RxNodeName");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    RxNodeName = nodeToControlElement.Value;
                }

                nodeToControlElement = element.Element("DecimalPlaces");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    // A parsed DecimalPlaces here overrides the root-level DecimalPlaces for this
                    // control only.
                    if (Int32.TryParse(nodeToControlElement.Value, out DecimalPlaces))
                    {
                        UseDefaultDecimalPlaces = false;
                    }
                }

                // Parse common controller attributes.
                nodeToControlElement = element.Element("ControlNameLabel");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    // The label text is passed to Connect and is also applied through
                    // SetControlNameLabel.
                    UseDefaultControlNameLabel = false;
                    ControlNameLabel = nodeToControlElement.Value;
                }

                nodeToControlElement = element.Element("Tooltip");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    UseDefaultToolTip = false;
                    Tooltip = nodeToControlElement.Value;
                }

                nodeToControlElement = element.Element("NameLabelBoldness");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    // The TryParse result is not checked; text that does not parse writes false.
                    Boolean.TryParse(nodeToControlElement.Value, out NameLabelBoldness);
                }

                nodeToControlElement = element.Element("NameLabelVisibility");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    try
                    {
                        // The child element takes priority over the attribute; the values are
                        // Visible, Hidden and Collapsed, matched case-sensitively.
                        NameLabelVisibility = (Visibility)Enum.Parse(typeof(Visibility), nodeToControlElement.Value);
                        UseDefaultNameLabelVisibility = false;
                    }
                    catch (Exception)
                    {
                        Debug.WriteLine(String.Format("Problem parsing {0} for {1}!", element.Name, PropertyToControl));
                        UseDefaultNameLabelVisibility = true;
                    }
                }
                else
                {
                    try
                    {
                        // The attribute is read only when no non-empty NameLabelVisibility element
                        // exists.
                        if (element.Attribute("NameLabelVisibility") != null)
                        {
                            try
                            {
                                NameLabelVisibility = (Visibility)Enum.Parse(typeof(Visibility), element.Attribute("NameLabelVisibility").Value);
                                UseDefaultNameLabelVisibility = false;
                            }
                            catch (Exception)
                            {
                                Debug.WriteLine(String.Format("Problem parsing {0} for {1}!", element.Name, PropertyToControl));
                                UseDefaultNameLabelVisibility = true;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                nodeToControlElement = element.Element("Visibility");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    try
                    {
                        // ControlVisibility is applied unconditionally by SetControlProperties, so
                        // an absent value means Visible.
                        ControlVisibility = (Visibility)Enum.Parse(typeof(Visibility), nodeToControlElement.Value);
                        UseDefaultControlVisibility = false;
                    }
                    catch (Exception)
                    {
                        Debug.WriteLine(String.Format("Problem parsing {0} for {1}!", element.Name, PropertyToControl));
                    }
                }
                else
                {
                    try
                    {
                        // Fallback to the Visibility attribute; a parse failure keeps Visible and
                        // the default flag.
                        if (element.Attribute("Visibility") != null)
                        {
                            try
                            {
                                ControlVisibility = (Visibility)Enum.Parse(typeof(Visibility), element.Attribute("Visibility").Value);
                                UseDefaultControlVisibility = false;
                            }
                            catch (Exception)
                            {
                                Debug.WriteLine(String.Format("Problem parsing {0} for {1}!", element.Name, PropertyToControl));
                                UseDefaultControlVisibility = true;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                // Each non-empty Dependency element adds its text, in document order; empty ones
                // are skipped.
                IEnumerable<XElement> dependencyElements = element.Elements("Dependency");
                if (dependencyElements != null)
                {
                    for (int i = 0; i < dependencyElements.Count(); i++)
                    {
                        XElement dependencyElement = dependencyElements.ElementAt(i);
                        if (dependencyElement.Value.Length > 0)
                        {
                            DependencyList.Add(dependencyElement.Value);
                        }
                    }
                }

                nodeToControlElement = element.Element("RefreshTime");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    // Element first, then attribute; the refresh time is applied only when it
                    // parses as an integer.
                    if (Int32.TryParse(nodeToControlElement.Value, out RefreshTime))
                    {
                        UseDefaultRefreshTime = false;
                    }
                }
                else
                {
                    try
                    {
                        if (element.Attribute("RefreshTime") != null)
                        {
                            if (Int32.TryParse(element.Attribute("RefreshTime").Value, out RefreshTime))
                            {
                                UseDefaultRefreshTime = false;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                nodeToControlElement = element.Element("ControlWidthMin");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    // Example: ControlWidthMin 120 with no ControlHeightMin clears the shared flag
                    // and later sends Size(120, 0).
                    if (Int32.TryParse(nodeToControlElement.Value, out MinControlWidth))
                    {
                        UseDefaultControlMinSize = false;
                    }
                }
                else
                {
                    try
                    {
                        if (element.Attribute("ControlWidthMin") != null)
                        {
                            if (Int32.TryParse(element.Attribute("ControlWidthMin").Value, out MinControlWidth))
                            {
                                UseDefaultControlMinSize = false;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                // The height minimum shares UseDefaultControlMinSize with the width minimum.
                nodeToControlElement = element.Element("ControlHeightMin");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    if (Int32.TryParse(nodeToControlElement.Value, out MinControlHeight))
                    {
                        UseDefaultControlMinSize = false;
                    }
                }
                else
                {
                    try
                    {
                        if (element.Attribute("ControlHeightMin") != null)
                        {
                            if (Int32.TryParse(element.Attribute("ControlHeightMin").Value, out MinControlHeight))
                            {
                                UseDefaultControlMinSize = false;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                // The width maximum clears UseDefaultControlMaxSize, which is shared with the
                // height maximum.
                nodeToControlElement = element.Element("ControlWidthMax");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    if (Int32.TryParse(nodeToControlElement.Value, out MaxControlWidth))
                    {
                        UseDefaultControlMaxSize = false;
                    }
                }
                else
                {
                    try
                    {
                        if (element.Attribute("ControlWidthMax") != null)
                        {
                            if (Int32.TryParse(element.Attribute("ControlWidthMax").Value, out MaxControlWidth))
                            {
                                UseDefaultControlMaxSize = false;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                // The height maximum follows the same element-then-attribute rule as the width
                // maximum.
                nodeToControlElement = element.Element("ControlHeightMax");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    if (Int32.TryParse(nodeToControlElement.Value, out MaxControlHeight))
                    {
                        UseDefaultControlMaxSize = false;
                    }
                }
                else
                {
                    try
                    {
                        if (element.Attribute("ControlHeightMax") != null)
                        {
                            if (Int32.TryParse(element.Attribute("ControlHeightMax").Value, out MaxControlHeight))
                            {
                                UseDefaultControlMaxSize = false;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                // A fixed control width, applied through SetControlWidth when it parses.
                nodeToControlElement = element.Element("ControlWidth");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    if (Int32.TryParse(nodeToControlElement.Value, out ControlWidth))
                    {
                        UseDefaultControlWidth = false;
                    }
                }
                else
                {
                    try
                    {
                        if (element.Attribute("ControlWidth") != null)
                        {
                            if (Int32.TryParse(element.Attribute("ControlWidth").Value, out ControlWidth))
                            {
                                UseDefaultControlWidth = false;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                // A fixed control height, applied through SetControlHeight when it parses.
                nodeToControlElement = element.Element("ControlHeight");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    if (Int32.TryParse(nodeToControlElement.Value, out ControlHeight))
                    {
                        UseDefaultControlHeight = false;
                    }
                }
                else
                {
                    try
                    {
                        if (element.Attribute("ControlHeight") != null)
                        {
                            if (Int32.TryParse(element.Attribute("ControlHeight").Value, out ControlHeight))
                            {
                                UseDefaultControlHeight = false;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                // A non-empty ControlID attribute takes priority; a ControlID element is used
                // next, even when its text is empty.
                XAttribute controlIDElement = element.Attribute("ControlID");
                if ((controlIDElement != null) && (controlIDElement.Value.Length > 0))
                {
                    ControlID = controlIDElement.Value;
                }
                else if (element.Element("ControlID") != null)
                {
                    ControlID = element.Element("ControlID").Value.ToString();
                }
                else
                {
                    // Every parsed element needs an ID because it becomes the key in
                    // _controlElements.
                    throw new System.ArgumentException(String.Format("{0} for {1}: No ControlID information found.", element.Name, PropertyToControl));
                }

                nodeToControlElement = element.Element("Margin");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    // One integer margin, later turned into a Thickness that is equal on all four
                    // sides.
                    if (Int32.TryParse(nodeToControlElement.Value, out Margin))
                    {
                        UseDefaultMargin = false;
                    }
                }
                else
                {
                    try
                    {
                        if (element.Attribute("Margin") != null)
                        {
                            if (Int32.TryParse(element.Attribute("Margin").Value, out Margin))
                            {
                                UseDefaultMargin = false;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                // The label and edit box width limits are doubles and are used only by the slider,
                // log slider and range slider factories.
                nodeToControlElement = element.Element("LabelWidthMin");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    if (Double.TryParse(nodeToControlElement.Value, out MinLabelWidth))
                    {
                        UseDefaultMinLabelWidth = false;
                    }
                }
                else
                {
                    try
                    {
                        if (element.Attribute("LabelWidthMin") != null)
                        {
                            if (Double.TryParse(element.Attribute("LabelWidthMin").Value, out MinLabelWidth))
                            {
                                UseDefaultMinLabelWidth = false;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                nodeToControlElement = element.Element("LabelWidthMax");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    if (Double.TryParse(nodeToControlElement.Value, out MaxLabelWidth))
                    {
                        UseDefaultMaxLabelWidth = false;
                    }
                }
                else
                {
                    try
                    {
                        if (element.Attribute("LabelWidthMax") != null)
                        {
                            if (Double.TryParse(element.Attribute("LabelWidthMax").Value, out MaxLabelWidth))
                            {
                                UseDefaultMaxLabelWidth = false;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                // The minimum edit box width follows the same element-then-attribute rule.
                nodeToControlElement = element.Element("EditBoxWidthMin");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    if (Double.TryParse(nodeToControlElement.Value, out MinEditBoxWidth))
                    {
                        UseDefaultMinEditBoxWidth = false;
                    }
                }
                else
                {
                    try
                    {
                        if (element.Attribute("EditBoxWidthMin") != null)
                        {
                            if (Double.TryParse(element.Attribute("EditBoxWidthMin").Value, out MinEditBoxWidth))
                            {
                                UseDefaultMinEditBoxWidth = false;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                nodeToControlElement = element.Element("EditBoxWidthMax");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    if (Double.TryParse(nodeToControlElement.Value, out MaxEditBoxWidth))
                    {
                        UseDefaultMaxEditBoxWidth = false;
                    }
                }
                else
                {
                    try
                    {
                        if (element.Attribute("EditBoxWidthMax") != null)
                        {
                            if (Double.TryParse(element.Attribute("EditBoxWidthMax").Value, out MaxEditBoxWidth))
                            {
                                UseDefaultMaxEditBoxWidth = false;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

                // ContentVisibility is consumed only by CreateLabelControl.
                nodeToControlElement = element.Element("ContentVisibility");
                if ((nodeToControlElement != null) && (nodeToControlElement.Value.Length > 0))
                {
                    try
                    {
                        ContentVisibility = (Visibility)Enum.Parse(typeof(Visibility), nodeToControlElement.Value);
                        UseDefaultContentVisibility = false;
                    }
                    catch (Exception)
                    {
                        Debug.WriteLine(String.Format("Problem parsing {0} for {1}!", element.Name, PropertyToControl));
                    }
                }
                else
                {
                    try
                    {
                        // In the attribute branch a bad value is caught by the outer catch, which
                        // leaves the default flag set.
                        if (element.Attribute("ContentVisibility") != null)
                        {
                            ContentVisibility = (Visibility)Enum.Parse(typeof(Visibility), element.Attribute("ContentVisibility").Value);
                            UseDefaultContentVisibility = false;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Multikey dictionary helper class.
        /// </summary>
        /// <typeparam name="K1">Key 1.</typeparam>
        /// <typeparam name="K2">Key 2.</typeparam>
        /// <typeparam name="V">Value.</typeparam>
        internal class MultikeyDictionary<K1, K2, V> : Dictionary<KeyValuePair<K1, K2>, V>
        {
            /// <summary>
            /// Wraps both keys in a KeyValuePair; the struct's default equality compares both
            /// fields, so a lookup needs both keys to match.
            /// </summary>
            public V this[K1 index1, K2 index2]
            {
                get
                {
                    // Like the base indexer, this throws KeyNotFoundException when the pair is
                    // absent.
                    return this[new KeyValuePair<K1, K2>(index1, index2)];
                }
                set
                {
                    this[new KeyValuePair<K1, K2>(index1, index2)] = value;
                }
            }

            /// <summary>
            /// Returns false when the pair is not stored.
            /// </summary>
            public Boolean Remove(K1 index1, K2 index2)
            {
                return Remove(new KeyValuePair<K1, K2>(index1, index2));
            }

            /// <summary>
            /// Throws ArgumentException when the same pair is added twice, as Dictionary.Add does.
            /// </summary>
            public void Add(K1 index1, K2 index2, V value)
            {
                Add(new KeyValuePair<K1, K2>(index1, index2), value);
            }


        }

        // Logger for error output.
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(XMLParser));
        public delegate void GUICreationCompleted();                                                                // Callback Event.
        /// <summary>
        /// Invoked with no arguments once the completion handler has set up polling.
        /// </summary>
        public event GUICreationCompleted GUICompletedEventCallback;                                                // Event for when GUI generation is completed.
        static Mutex parserMutex = new Mutex();                                                                     // Mutex used to protect file access.
        private AutoResetEvent _userDefinedControlCreated;                                                          // Flag used to communicate when dialog has been created and is ready to be read.
        /// <summary>
        /// Set to null by Dispose(true); the factories and lookups read it afterwards without a
        /// null check.
        /// </summary>
        private INodeMap _nodeMap;                                                                                  // NodeMap to access/control camera.
        private IManagedCamera _camera;                                                                             // Camera object
        /// <summary>
        /// Null until CreateControls runs; the feature walk, the factories and CreateDummyControl
        /// all depend on it.
        /// </summary>
        private Mapper _mapper;                                                                                     // Mapper object for looking up predetermined attributes
        /// <summary>
        /// Filled by CreateDialogHelpers on the worker thread, keyed by dialog ControlID.
        /// </summary>
        private Dictionary<String, DialogHelper> _dialogs;                                                          // Dictionary containing all the dialog boxes.
        /// <summary>
        /// XML entries are keyed by ControlID and camera-derived entries by node name; a camera
        /// entry is added only when no entry already uses that key.
        /// </summary>
        private Dictionary<String, ControlInformationStruct> _controlElements;                                      // Dictionary containing all the controller elements.
        private PollingManager _pollingManager;                                                                     // PollingManager object.
        private XElement _xmlRoot;                                                                                  // Root element of XML insert.
        private Dictionary<String, ControlType> _controlTypeRepresentationRuleTable;                               // Reference to Mapper's representation rule table.
        private Dictionary<String, ControlType> _controlTypeNodeRuleTable;                                          // Reference to Mapper's node rule table.
        private MultikeyDictionary<String, String, ControlType> _controTypelManifestTable;                          // Reference to Mapper's manifest rule table.
        /// <summary>
        /// The leaf factories append PropertyToControl here, and the feature walk skips names
        /// already listed.
        /// </summary>
        private List<String> _usedStandardControlNames;                                                             // List of StandardName of controls that have been used.
        /// <summary>
        /// Holds the children of every parsed container and gains them again each time a container
        /// is built, so it can contain repeats.
        /// </summary>
        private List<String> _requiredControlNames;                                                                 // List of ControlNames of controls that are required for complete GUI.     
        /// <summary>
        /// Cached on the first GetControlNameList call; entries added later do not appear in it.
        /// </summary>
        private List<String> _controlNameList;                                                                      // List of ControlNames corresponding to controls that have been created.
        private List<String> _dialogNameList;                                                                       // List of Dialog Box names.
        /// <summary>
        /// Only dialogs with at least one RequiredNode receive an entry.
        /// </summary>
        private Dictionary<String, List<String>> _dialogsRequiredNodes;                                             // Dictionary indicating which dialogs are required based on availability of nodes.
        /// <summary>
        /// Every dialog receives an entry, holding an empty ChildID when the attribute is absent.
        /// </summary>
        private Dictionary<String, String> _dialogChildIDs;                                                         // Dictionary containing mapping for dialog to their child controls.
        private Boolean _disposed = false;                                                                          // Disposed flag.
        /// <summary>
        /// When true, missing features produce placeholder controls instead of null.
        /// </summary>
        private Boolean _debugModeEnabled = false;                                                                  // Flag to indicate if debug mode is enabled.
        /// <summary>
        /// Set after the completion event has fired, so event handlers still read false.
        /// </summary>
        private Boolean _parsingcompleted = false;                                                                  // Flag indicating when GUI parsing is completed.
        private BackgroundWorker _worker;                                                                           // Worker thread the parser is on.
        /// <summary>
        /// Created on first use; it collects every control built by either factory path so that
        /// Dispose can disconnect them.
        /// </summary>
        private CameraControlCollection _allControls;                                                               // Collection of all the controls.

        /// <summary>
        /// Replaced during parsing by the root DecimalPlaces attribute; it applies to controls
        /// without their own value.
        /// </summary>
        private int _decimalPlaces = 2;                                                                             // Default number of Decimal Places to display.
        private string _serialNumber = "";                                                                          // Device serial number.
        /// <summary>
        /// Prefix for log and exception text; serial "1234" gives "[SN:1234] ", and an empty serial
        /// gives no prefix.
        /// </summary>
        internal string FormattedSerialNumber
        {
            get
            {
                if (String.IsNullOrEmpty(this._serialNumber))
                {
                    return "";
                }
                else
                {
                    return String.Format("[SN:{0}] ", this._serialNumber);
                }
            }
        }
        /// <summary>
        /// Becomes true only after SetupPollingManager has succeeded and the completion event has
        /// fired.
        /// </summary>
        internal bool ParsingCompleted { get {return _parsingcompleted; } }
        internal int DecimalPlaces { get { return _decimalPlaces; } }
        internal Boolean DebugModeEnabled { get { return _debugModeEnabled; } }
        


        /// <summary>
        /// Constructor for parser.
        /// </summary>
        /// <param name="camera">ManagedCamera to retrieve parameters from.</param>
        /// <param name="nodeMap">SpinnakerNode map to interact with camera.</param>
        /// <param name="xmlRoot">The root element of the XMLinsert to be parsed.</param>
        public XMLParser(IManagedCamera camera, INodeMap nodemap, XElement xmlRoot)
        {
            // Setup the nodemap just in case.
            if (nodemap == null)
            {
                // The node map and XML root are required, while the camera may be null; only
                // console controls reject a null camera.
                throw new NullReferenceException("Nodemap object is null.");
            }

            if (xmlRoot == null)
            {
                throw new NullReferenceException("XElement object is null.");
            }

            // These references are held until Dispose(true), which clears the node map and root
            // but not the camera.
            this._camera = camera;
            this._xmlRoot = xmlRoot;
            this._nodeMap = nodemap;
            // Created now but started only by the completion handler, and only if the XML enables
            // polling.
            this._pollingManager = new PollingManager(nodemap);
            
            // If the serial lookup fails, the serial stays empty and log messages carry no prefix.
            try
            {
                this._serialNumber = BaseClass.RetrieveSerialNumber(this._nodeMap);
            } catch
            {

            }
            

            // Setup background worker that deals with the parsing.
            _worker = new BackgroundWorker();
            _worker.WorkerReportsProgress = true;
            // DoWork parses on a worker thread, and RunWorkerCompleted then sets up polling and
            // raises the completion event.
            _worker.DoWork += worker_DoWork;
            _worker.ProgressChanged += worker_ProgressChanged;
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            _userDefinedControlCreated = new AutoResetEvent(false);
            // All lookup tables start empty here and are filled later by worker_DoWork.
            _controlElements = new Dictionary<string, ControlInformationStruct>();
            _usedStandardControlNames = new List<string>();
            _requiredControlNames = new List<string>();
            _dialogs = new Dictionary<string, DialogHelper>();
            _dialogsRequiredNodes = new Dictionary<string, List<string>>();
            _controlTypeRepresentationRuleTable = new Dictionary<string, ControlType>();
            _controTypelManifestTable = new MultikeyDictionary<string, string, ControlType>();
            _controlTypeNodeRuleTable = new Dictionary<string, ControlType>();
            _dialogChildIDs = new Dictionary<string, string>();

            // Get the debugging flag from the XML file.
            _debugModeEnabled = XMLParser.CheckDebugFlag(_xmlRoot);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~XMLParser()
        {
            // Passing false keeps the collections intact but still disconnects any controls
            // already built.
            Dispose(false);
        }

        /// <summary>
        /// Background worker method to parse the XML file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <exception cref="ArgumentException">Thrown if xml is not valid.</exception>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs in a fixed order: decimal places, Control elements, Container elements, the
            // camera feature walk, the duplicate-ID check, then dialogs. Containers must come
            // before the feature walk, because the walk only adds features that some container
            // lists as a child.
            BackgroundWorker worker = sender as BackgroundWorker;
            // The argument is the root that CreateControls passed to RunWorkerAsync.
            XElement xmlRoot = (XElement)e.Argument;
            
            log.Debug(String.Format("{0}Parsing GUI XML. [Debug_Flag = {1}]", FormattedSerialNumber, this._debugModeEnabled));
            
            // Check Decimal Precision.
            _decimalPlaces = XMLParser.CheckDecimalPlaces(xmlRoot);

            // Check if XML element is valid.
            String controlType = String.Empty;
            ControlType controlTypeEnum = ControlType.undefined;

            // Go through all defined controls.
            IEnumerable<XElement> allControlElements = from item in xmlRoot.Descendants("Control") select item;
            // Descendants finds Control elements at any depth, in document order.
            Int32 numOfControls = allControlElements.Count();

            // Exceptions thrown here surface through the worker's completion arguments; the
            // completion handler does not read e.Error and still runs polling setup.
            for (Int32 i = 0; i < numOfControls; i++)
            {
                controlType = string.Empty;
                controlTypeEnum = ControlType.undefined;

                // Parse Attributes.
                try
                {
                    controlType = allControlElements.ElementAt(i).Attribute("ControlType").Value;
                }catch (Exception e1) 
                {
                    log.Error(String.Format("{0}XML syntax error. One or more ControlType attributes are missing!", FormattedSerialNumber), e1);
                    // A missing ControlType on any Control ends the whole parse.
                    throw new ArgumentException("XML syntax error. One or more ControlType attributes are missing!");
                }

                // Verify control type is valid.
                try
                {
                    // The value is lowercased before matching, so "Slider" and "SLIDER" both map
                    // to slider.
                    controlTypeEnum = (ControlType)Enum.Parse(typeof(ControlType), controlType.ToLower());
                }
                catch (Exception e2)
                {
                    log.Error(String.Format("{1}Unknown control type: \"{0}\" found.", controlType, FormattedSerialNumber), e2);
                    // An unknown control type is logged and skipped, whereas an unknown container
                    // type ends the parse.
                    continue;
                }

                XMLXElementHelper helper = new XMLXElementHelper(allControlElements.ElementAt(i), controlTypeEnum);
                // Parse errors such as a missing ControlID are not caught here and end the parse.
                helper.ParseXElements();

                ControlInformationStruct controlInfoStruct = new ControlInformationStruct();
                controlInfoStruct.ControlType = controlTypeEnum;
                controlInfoStruct.XMLElement = helper;
                // Dictionary.Add throws when two elements share a ControlID, which ends the parse
                // at this point.
                _controlElements.Add(helper.ControlID, controlInfoStruct);
            }
            // Clear containers for new round.
            controlType = string.Empty;
            controlTypeEnum = ControlType.undefined;
            // Go through all defined containers.
            IEnumerable<XElement> allContainerElements = from item in xmlRoot.Descendants("Container") select item;
            // The same lookup repeated for Container elements at any depth.
            numOfControls = allContainerElements.Count();

            // For containers, every failure is rethrown as an unknown container type error,
            // whatever its cause.
            for(Int32 i= 0; i < numOfControls; i++)
            {

                // Parse Attributes.
                try
                {
                    controlType = allContainerElements.ElementAt(i).Attribute("ControlType").Value;
                    controlTypeEnum = (ControlType)Enum.Parse(typeof(ControlType), controlType.ToLower());
                    XMLXElementHelper helper = new XMLXElementHelper(allContainerElements.ElementAt(i), controlTypeEnum);
                    helper.ParseXElements();
                    ControlInformationStruct controlInfoStruct = new ControlInformationStruct();

                    controlInfoStruct.ControlType = controlTypeEnum;
                    controlInfoStruct.XMLElement = helper;
                    // The children of each container are then added to _requiredControlNames for
                    // the feature walk.
                    _controlElements.Add(helper.ControlID, controlInfoStruct);

                    // dfetch required nodes for containers.
                    _requiredControlNames.AddRange(helper.ChildrenList);
                }
                catch (Exception e1)
                {
                    log.Fatal(String.Format("{1}Unknown container type: {0}.", controlType, FormattedSerialNumber), e1);
                    throw new ArgumentException(String.Format("Unknown container type: {0}.", controlType));
                }
            }

            // Get existing Features from camera XML so they can be used to generate GUI Elements.
            try
            {
                // Walks the node map from the Root category; a failure is logged, and parsing
                // continues with the XML entries only.
                this.RetrieveDefaultControlInfoFromCameraXML((ICategory)_nodeMap["Root"], "");
            }
            catch (Exception ex)
            {
                log.Error(String.Format("{0}Problem retrieving default control info from camera XML.", FormattedSerialNumber), ex);
            }

            // Ensure no duplicated ControlIDs are in use.
            List<ControlInformationStruct> allControlInformationStructList = new List<ControlInformationStruct>();
            // A list copy lets the check below address entries by position.
            allControlInformationStructList.AddRange(_controlElements.Values);

            for (int i = 0; i < allControlInformationStructList.Count; i++)
            {
                // Camera-derived entries have no XML helper and are skipped.
                if (allControlInformationStructList[i].XMLElement == null)
                {
                    continue;
                }
                String controlID = allControlInformationStructList[i].XMLElement.ControlID;
                
                // Skip controls that are autogenerated with no associated XML data.
                if (String.IsNullOrEmpty(controlID))
                {
                    continue;
                }
                // Compares this ID with every other XML entry and throws InvalidOperationException
                // at the first repeat.
                if(allControlInformationStructList.Where((t, index) => (index != i)).Where(t => t.XMLElement != null).Any(t => controlID.Equals(t.XMLElement.ControlID)))
                {
                    log.Fatal(String.Format("{1}Duplicated ControlID for {0}", controlID, FormattedSerialNumber));
                    throw new InvalidOperationException(String.Format("{1}Duplicated ControlID for {0}", controlID, FormattedSerialNumber));
                }
            }

            // Parse Dialog Information.
            CreateDialogHelpers();
 
        }

        /// <summary>
        /// Method that gets called when background worker has completed parsing the XML.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Worker_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            // Start up polling if necessary.
            SetupPollingManager(_xmlRoot);

            // Reached only when SetupPollingManager did not throw; it throws when the root lacks
            // PollingEnable or PollingFrequency, and then neither the event nor the completed flag
            // is set.
            if(GUICompletedEventCallback != null)
            {
                GUICompletedEventCallback();
            }
            // Set after the callback, so subscribers cannot rely on ParsingCompleted inside their
            // handler.
            _parsingcompleted = true;
            log.Debug(String.Format("{0}GUI XML parsing finished", FormattedSerialNumber));
        }

        /// <summary>
        /// Indicate that the background worker thread has changed.
        /// NOTE: doesn't appear to be called.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        #region IDisposable Support

        /// <summary>
        /// Disposer function.
        /// </summary>
        public void Dispose()
        {
            // Runs the full cleanup and then removes this object from the finalization queue.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose actions.
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(Boolean disposing)
        {
            // The guard turns repeated calls into no-ops once cleanup has finished.
            if (!_disposed)
            {
                // Collections are released only on an explicit Dispose; the finalizer path skips
                // this block.
                if (disposing)
                {
                    _xmlRoot = null;
                    _nodeMap = null;
                    _pollingManager = null;

                    //Dispose Lists/Dictionaries
                    _usedStandardControlNames.Clear();
                    _requiredControlNames.Clear();
                    _dialogs.Clear();
                    _controlTypeRepresentationRuleTable.Clear();
                    _controTypelManifestTable.Clear();
                    _controlTypeNodeRuleTable.Clear();
                    _dialogChildIDs.Clear();

                    _usedStandardControlNames = null;
                    _requiredControlNames = null;
                    _dialogs = null;
                    _controlTypeRepresentationRuleTable = null;
                    _controTypelManifestTable = null;
                    _controlTypeNodeRuleTable = null;
                    _dialogChildIDs = null;
                }

                // Runs on both paths: every control built by the factories is disconnected from
                // the device.
                if (_allControls != null && _allControls.Count > 0)
                {
                    foreach (var control in _allControls)
                    {
                        try
                        {
                            if (control != null)
                            {
                                control.Disconnect();
                            }

                        }
                        catch (Exception)
                        {
                            // An exception from Disconnect is rethrown, which ends the loop and
                            // leaves _disposed false.
                            throw;
                        }
                    }
                }
                _disposed = true;
            }
        }
        #endregion

        /// <summary>
        /// Checks the debug flag provided in the XML.
        /// </summary>
        /// <param name="xmlRoot">The xml root element.</param>
        /// <returns>True if debug mode is enabled. False otherwise.</returns>
        internal static Boolean CheckDebugFlag(XElement xmlRoot)
        {
            // Any value containing "true" after lowercasing enables debug mode; a missing
            // attribute returns false.
            try
            {
                return xmlRoot.Attribute("Debug").Value.ToString().ToLower().Contains("true");
            }
            catch (Exception ex)
            {
                log.Debug("Problem Creating Polling Manager. Polling is disabled.");
                return false;
            }
        }

        /// <summary>
        /// Check Decial places attribute.
        /// </summary>
        /// <param name="xmlRoot">The xml root element.</param>
        /// <returns></returns>
        internal static Int32 CheckDecimalPlaces(XElement xmlRoot)
        {
            // Default when the attribute is absent or unusable.
            Int32 decimaPlaces = 2;

            try
            {
                // Example: DecimalPlaces="4" returns 4, "abc" returns 2 after the reset below, and
                // a missing attribute throws before parsing and returns 2.
                String decPlacesAttr = xmlRoot.Attribute("DecimalPlaces").Value.ToString();
                // TryParse writes 0 on failure, so this reset is what restores 2 for text that
                // does not parse.
                if (String.IsNullOrEmpty(decPlacesAttr) || !Int32.TryParse(decPlacesAttr, out decimaPlaces))
                {
                    decimaPlaces = 2;
                }
            }
            catch (Exception e)
            {
                log.Debug(String.Format("Problem acquiring default decimal places.", new Object[0]));
            }
            return decimaPlaces;
        }

        /// <summary>
        /// Setups the Polling Manager object.
        /// </summary>
        /// <param name="xmlRoot">The XML root element.</param>
        private void SetupPollingManager(XElement xmlRoot)
        {
            // Both root attributes are required; a missing one makes .Value throw, which is
            // rethrown as ArgumentException.
            try
            {
                // Any value containing "true" after lowercasing counts as enabled.
                Boolean pollingEnabled = xmlRoot.Attribute("PollingEnable").Value.ToString().ToLower().Contains("true");

                String pollingFrequencyInMsString = xmlRoot.Attribute("PollingFrequency").Value.ToString();
                int pollingFrequency = 0;

                // Polling starts only when it is enabled and the frequency parses; for example
                // "true" and "500" set 500 ms and then start.
                if (Int32.TryParse(pollingFrequencyInMsString, out pollingFrequency) && pollingEnabled)
                {
                    _pollingManager.SetPollingFrequency(pollingFrequency);
                    _pollingManager.StartPolling();
                    System.Diagnostics.Debug.WriteLine("Polling started.");
                }
            }
            catch (Exception ex)
            {
                log.Debug("Problem Creating Polling Manager. Polling is disabled.", ex);
                // Polling problems are reported to the caller, which is the worker completion
                // handler.
                throw new ArgumentException("Problem parsing Polling information.");
            }
        }

        /// <summary>
        /// Method to get Polling Manager Status: enabled or disabled.
        /// </summary>
        /// <returns></returns>
        public Boolean GetPollingEnabled()
        {
            // Reflects StartPolling and StopPolling calls made since creation, including
            // EnablePolling and DisablePolling.
            return _pollingManager.PollingStarted;
        }

        /// <summary>
        /// Method to get Polling Frequency.
        /// </summary>
        /// <returns>Polling Frequency in ms.</returns>
        public Int32 GetPollingFrequency()
        {
            return _pollingManager.PollingFrequencyInMs;
        }

        /// <summary>
        /// Method to set Polling Frequency.
        /// </summary>
        /// <param name="frequency">Polling Frequency in ms.</param>
        public void SetPollingFrequency(Int32 frequency)
        {
            // Writes the property directly; unlike SetupPollingManager it does not start polling.
            _pollingManager.PollingFrequencyInMs = frequency;
        }

        /// <summary>
        /// Method to enable polling.
        /// </summary>
        public void EnablePolling()
        {
            _pollingManager.StartPolling();
        }

        /// <summary>
        /// Method to disable polling.
        /// </summary>
        public void DisablePolling()
        {
            _pollingManager.StopPolling();
        }

        /// <summary>
        /// Method to initialize mapper object.
        /// </summary>
        private void InitializeMapper()
        {
            // Each CreateControls call replaces the mapper with one built from the current root
            // and node map.
            this._mapper = new Mapper(this._xmlRoot, this._nodeMap);
        }

        /// <summary>
        /// This method is used to acquire the device's features and generate a single control to represent each feature. This is
        /// done recursively.
        /// </summary>
        /// <param name="category">The Category to proceess.</param>
        /// <param name="nodeCategory">The name of the category being processed.</param>
        private void RetrieveDefaultControlInfoFromCameraXML(ICategory category, string nodeCategory)
        {
            // Depth-first walk over the category tree, in feature order.
            foreach (IValue feature in category.Features)
            {
                // Subcategories are walked recursively, so features at any depth are reached.
                if (feature is ICategory)
                {
                    this.RetrieveDefaultControlInfoFromCameraXML(((ICategory)feature), ((INode)feature).DisplayName);
                }
                else
                {
                    // A feature gets an entry only when no factory has used its name yet and some
                    // container lists it as a child.
                    if (!this._usedStandardControlNames.Contains(((INode)feature).Name) && this._requiredControlNames.Contains(((INode)feature).Name))
                    {
                        try
                        {
                            // Features that are not implemented are skipped, so they never appear
                            // in _controlElements.
                            if (((INode)feature).IsImplemented)
                            {
                                // The Mapper picks the control type from the node name alone.
                                ControlType determinedControlType = this._mapper.DetermineControlTypeFromNodeName(((INode)feature).Name);

                                ControlInformationStruct controlInfoStruct = new ControlInformationStruct();
                                controlInfoStruct.ControlType = determinedControlType;
                                // A null helper marks the entry as camera-derived for
                                // GetControlByName.
                                controlInfoStruct.XMLElement = null;

                                // An existing key, such as an XML ControlID equal to the node
                                // name, keeps its XML entry.
                                if (!_controlElements.ContainsKey(((INode)feature).Name))
                                {
                                    this._controlElements.Add(((INode)feature).Name, controlInfoStruct);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure for one feature is logged, and the walk continues with the
                            // next feature.
                            log.Debug(String.Format("{1}Problem creation control {0}.", ((INode)feature).Name, FormattedSerialNumber), e);
                            Debug.WriteLine(e.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to create control based on control type.
        /// </summary>
        /// <param name="value">The Standard Name of the control.</param>
        /// <param name="controlType">ControlType enum indicating what control to create.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Thrown if controlType is not valid.</exception>
        public BaseClass CreateControlBasedOnControlType(string value, ControlType controlType)
        {
            // Builds controls for camera-derived entries, which have no XML settings.
            BaseClass control = null;
            // Each supported case sets the ID and mapper and then connects to the node of the same
            // name; any other type throws ArgumentException.
            switch (controlType)
            {
                case ControlType.checkbox:
                    CheckboxControl checkboxController = new CheckboxControl();
                    checkboxController.SetControlID(value);
                    checkboxController.SetMapper(_mapper);
                    checkboxController.Connect(this._nodeMap, value);
                    control = checkboxController;
                    break;
                case ControlType.combobox:
                    ComboBoxControl comboBoxController = new ComboBoxControl();
                    comboBoxController.SetControlID(value);
                    comboBoxController.SetMapper(this._mapper);
                    comboBoxController.Connect(this._nodeMap, value);
                    control = comboBoxController;
                    break;
                case ControlType.editbox:
                    EditBoxControl editboxController = new EditBoxControl();
                    editboxController.SetControlID(value);
                    editboxController.SetMapper(_mapper);
                    editboxController.Connect(_nodeMap, value);
                    control = editboxController;
                    break;
                case ControlType.label:
                    LabelControl labelController = new LabelControl();
                    labelController.SetControlID(value);
                    labelController.SetMapper(_mapper);
                    labelController.Connect(_nodeMap, value);
                    control = labelController;
                    break;
                case ControlType.lut:
                    LUTControl lutController = new LUTControl();
                    lutController.SetControlID(value);
                    lutController.SetMapper(_mapper);
                    lutController.Connect(_nodeMap, value);
                    control = lutController;
                    break;
                case ControlType.slider:
                    SliderControl sliderController = new SliderControl();
                    sliderController.SetControlID(value);
                    sliderController.SetMapper(_mapper);
                    sliderController.Connect(_nodeMap, value);
                    control = sliderController;
                    break;
                case ControlType.logslider:
                    LogarithmicSliderControl logsliderController = new LogarithmicSliderControl();
                    logsliderController.SetControlID(value);
                    logsliderController.SetMapper(_mapper);
                    logsliderController.Connect(_nodeMap, value);
                    control = logsliderController;
                    break;
                case ControlType.button:
                    ButtonControl buttonController = new ButtonControl();
                    buttonController.SetControlID(value);
                    buttonController.SetMapper(_mapper);
                    buttonController.Connect(_nodeMap, value);
                    control = buttonController;
                    break;
                case ControlType.radiobutton:
                    RadioButtonControl radiobuttonController = new RadioButtonControl();
                    radiobuttonController.SetControlID(value);
                    radiobuttonController.SetMapper(_mapper);
                    radiobuttonController.Connect(_nodeMap, value);
                    control = radiobuttonController;
                    break;
                // Types such as table, selector or console have no case here and end up in this
                // branch.
                default:
                    log.Error(String.Format("{0}Unknown ControlType found!", FormattedSerialNumber));
                    throw new ArgumentException(String.Format("{0}Unknown ControlType found!", FormattedSerialNumber));
            }

            // Every control built here is tracked so that Dispose can disconnect it.
            if (this._allControls == null)
            {
                this._allControls = new CameraControlCollection();
            }

            if (control != null)
            {
                this._allControls.Add(control);
            }

            return control;
        }

        /// <summary>
        /// Method to parse any dialog boxes contained in the XML.
        /// </summary>
        public void CreateDialogHelpers()
        {
            // Go through all defined containers.
            IEnumerable<XElement> allDialogElements = from item in _xmlRoot.Descendants("Dialog") select item;
            // Dialog elements are found at any depth, in document order.
            Int32 numOfDialogs = allDialogElements.Count();
            for (Int32 i = 0; i < numOfDialogs; i++)
            {
                // A new helper per dialog; its UseDefault flags stay true until the matching
                // attribute is found.
                DialogHelper dialogHelper = new DialogHelper();

                String controlID = String.Empty;
                String title = String.Empty;
                Int32 width = 700;
                Int32 height = 500;
                String childID = String.Empty;

                XElement dialogElement = allDialogElements.ElementAt(i);
                // Included as a guard; each ElementAt result comes from the sequence counted
                // above.
                if (dialogElement == null)
                {
                    continue;
                }

                // Parse Attributes.
                try
                {
                    // Without a ControlID, the dialog is stored under String.Empty, so two such
                    // dialogs make the Add calls below throw.
                    controlID = dialogElement.Attribute("ControlID").Value;
                    dialogHelper.ControlID = controlID;

                }
                catch (Exception e1)
                {
                }

                // Parse Attributes.
                try
                {
                    // RequiredNode texts from all RequiredNodes groups are merged into one list,
                    // in order.
                    List<String> nodes = new List<String>();

                    IEnumerable<XElement> requiredNodesElements = dialogElement.Elements("RequiredNodes");
                    for (Int32 j = 0; j < requiredNodesElements.Count(); j++)
                    {
                        IEnumerable<XElement> requiredNodeElements = requiredNodesElements.ElementAt(j).Elements("RequiredNode");
                        for (Int32 k = 0; k < requiredNodeElements.Count(); k++)
                        {
                            String nodeName = requiredNodeElements.ElementAt(k).Value;
                            nodes.Add(nodeName);
                        }
                    }

                    // Dialogs without required nodes get no entry; GetDialogRequiredNodes then
                    // returns an empty list.
                    if (nodes.Count > 0)
                    {
                        // A repeated dialog ID throws here, and the enclosing catch discards it.
                        this._dialogsRequiredNodes.Add(controlID, nodes);
                    }
                }
                catch (Exception e1)
                {

                }

                // Parse Attributes.
                try
                {
                    // Any Title attribute, even an empty one, clears UseDefaultTitle.
                    title = dialogElement.Attribute("Title").Value.ToString();
                    dialogHelper.UseDefaultTitle = false;
                    dialogHelper.Title = title;
                }
                catch (Exception e1)
                {

                }

                // Parse Attributes.
                try
                {
                    // A present Width attribute clears UseDefaultWidth, and the width comes from
                    // int.TryParse.
                    string widthString = dialogElement.Attribute("Width").Value.ToString();
                    Int32.TryParse(widthString, out width);
                    dialogHelper.UseDefaultWidth = false;
                    dialogHelper.Width = width;
                }
                catch (Exception e1)
                {

                }

                // Parse Attributes.
                try
                {
                    String heightString = dialogElement.Attribute("Height").Value.ToString();
                    Int32.TryParse(heightString, out height);
                    dialogHelper.UseDefaultHeight = false;
                    dialogHelper.Height = height;
                }
                catch (Exception e1)
                {

                }

                // Parse Attributes.
                try
                {
                    // When the attribute is absent, childID stays String.Empty and is still
                    // recorded below.
                    childID = dialogElement.Attribute("ChildID").Value.ToString();
                    dialogHelper.ChildID = childID;
                }
                catch (Exception e1)
                {
                }

                // Not guarded: a repeated dialog ID throws here and ends the worker's parse.
                _dialogChildIDs.Add(controlID, childID);
                _dialogs.Add(controlID, dialogHelper);
            }
        }

        /// <summary>
        /// Method to create controls.
        /// This method will cause background worker to parse XMl and then generate controls.
        /// </summary>
        public void CreateControls()
        {
            // The mapper must exist before the worker starts, because the feature walk and the
            // factories use it.
            this.InitializeMapper();
            // BackgroundWorker throws InvalidOperationException if a previous parse is still
            // running.
            this._worker.RunWorkerAsync(this._xmlRoot);
        }

        /// <summary>
        /// Method to return dialog information based on control ID.
        /// </summary>
        /// <param name="ControlID">ControlID of dialog.</param>
        /// <returns>Window(Dialog) corresponding to ControlID provided.</returns>
        /// <exception cref="InvalidOperationException">if ControlID is not found.</exception>
        public Window GetDialogByName(String ControlID)
        {
            // Each call builds a new Window and a new child control.
            DialogHelper dialogConfiguration;

            // Looks up the dialog's settings; an unknown ID goes to the throwing branch at the
            // end.
            if (_dialogs.TryGetValue(ControlID, out dialogConfiguration))
            {
                // Construct parent container.
                Window wnd = new Window();
                // LastChildFill makes the single child fill the remaining window area.
                DockPanel container = new DockPanel();
                container.LastChildFill = true;

                // Get child ID.
                    
                String childID = string.Empty;
                // Every parsed dialog has a child entry, so this fails only for IDs added outside
                // CreateDialogHelpers.
                if (_dialogChildIDs.TryGetValue(ControlID, out childID))
                {
                    // The child is built through GetControlByName, so nested containers and debug
                    // placeholders apply here too.
                    UserControl child = GetControlByName(childID);

                    // A null child leaves the window without content, but the window is still
                    // configured and returned.
                    if (child != null)
                    {
                        container.Children.Add(child);
                        wnd.Content = container;
                    }

                    // Title, size, SizeToContent and Tag are applied after the content has been
                    // set.
                    this.ConfigureWindow(wnd, dialogConfiguration);
                }
                else
                {
                    log.Error(String.Format("{2}Problem populating dialog {0}: child {1} not found", ControlID, childID, FormattedSerialNumber));
                    throw new InvalidOperationException(String.Format("{2}Problem populating dialog {0}: child {1} not found", ControlID, childID, FormattedSerialNumber));
                }
            

                return wnd;
            }
            else
            {
                log.Error(String.Format("{1}Dialog with name: {0} can not be found.", ControlID, FormattedSerialNumber));
                throw new InvalidOperationException(String.Format("{1}Dialog with name: {0} can not be found.", ControlID, FormattedSerialNumber));
            }
        }

        /// <summary>
        /// Method to configure a dialog window.
        /// </summary>
        /// <param name="wnd">Window to configure</param>
        /// <param name="configuration">Configuration file with parameters.</param>
        private void ConfigureWindow(Window wnd, DialogHelper configuration)
        {
            // Each setting is applied only when its attribute was present in the XML.
            if (!configuration.UseDefaultTitle)
            {
                wnd.Title = configuration.Title;
            }

            if (!configuration.UseDefaultWidth)
            {
                wnd.Width = configuration.Width;
            }

            if (!configuration.UseDefaultHeight)
            {
                wnd.Height = configuration.Height;
            }

            // SizeToContent is used only when neither Width nor Height was given; with only Width
            // given, the height keeps the WPF default.
            if (configuration.UseDefaultHeight && configuration.UseDefaultWidth)
            {
                wnd.SizeToContent = SizeToContent.WidthAndHeight;
            }

            // Exposes the dialog's ChildID on Window.Tag.
            if (configuration.ChildID != null)
            {
                wnd.Tag = configuration.ChildID;
            }
        }

        /// <summary>
        /// Method to return dialog information based on index.
        /// </summary>
        /// <param name="ControlID">Index of dialog.</param>
        /// <returns>Window(Dialog) corresponding to index.</returns>
        /// <exception cref="InvalidOperationException">if index is out of bounds.</exception>
        public Window GetDialogByIndex(Int32 index)
        {
            // Uses the dictionary's key order; an index out of range makes ElementAt throw
            // ArgumentOutOfRangeException.
            String controlID = _dialogs.Keys.ElementAt(index);
            return GetDialogByName(controlID);
        }

        /// <summary>
        /// Method to retrieve how many dialog windows available.
        /// </summary>
        /// <returns>Integer indicating number of dialogs available.</returns>
        public Int32 GetNumOfDialogs()
        {
            // Equal to the number of distinct dialog ControlIDs parsed.
            return _dialogs.Count;
        }

        /// <summary>
        /// Method to retrieve a list of dialog names.
        /// </summary>
        /// <returns>List of strings indicating dialog names.</returns>
        public List<String> GetDialogNameList()
        {
            // Built once from _dialogs, so later changes to _dialogs are not reflected.
            if (this._dialogNameList == null)
            {
                this._dialogNameList = new List<string>();
                foreach (KeyValuePair<String, DialogHelper> item in this._dialogs)
                {
                    this._dialogNameList.Add(item.Key.ToString());
                }
            }

            return _dialogNameList;
        }

        /// <summary>
        /// Method to retrieve list of required nodes for a dialog.
        /// </summary>
        /// <param name="dialogName">The Dialog name to check.</param>
        /// <returns>List of Strings indicating required nodenames.</returns>
        public List<String> GetDialogRequiredNodes(String dialogName)
        {
            // Dispose does not clear this dictionary, so lookups still work after Dispose.
            if (this._dialogsRequiredNodes != null)
            {
                List<String> retVal = null;
                // Returns the stored list instance itself when the dialog has one.
                if (this._dialogsRequiredNodes.TryGetValue(dialogName, out retVal))
                {
                    return retVal;
                }
            }

            // A new empty list for unknown dialogs or dialogs without required nodes.
            return new List<String>();
        }

        /// <summary>
        /// Method to retrieve number of controls created.
        /// </summary>
        /// <returns>Integer indicating number of controls available.</returns>
        public Int32 GetNumOfControls()
        {
            // Includes camera-derived entries as well as XML entries.
            return _controlElements.Count;
        }

        /// <summary>
        /// Method to return control information based on index.
        /// </summary>
        /// <param name="ControlID">Index of control.</param>
        /// <returns>UserControl corresponding to index.</returns>
        /// <exception cref="InvalidOperationException">if index is out of bounds.</exception>
        public UserControl GetControlByIndex(Int32 index)
        {
            // Get name of control at position.
            String name = _controlElements.ElementAt(index).Key.ToString();

            // call get control with that name.
            return GetControlByName(name);
        }

        /// <summary>
        /// Method to retrieve control based on name.
        /// </summary>
        /// <param name="name">Name of the control to retrieve.</param>
        /// <returns>The UserControl corresponding to name.</returns>
        public BaseClass GetControlByName(String name)
        {
            // The new instance is replaced by TryGetValue, which writes null when the name is
            // missing.
            ControlInformationStruct controlInfoStruct = new ControlInformationStruct();

            // An unknown name returns null before the debug-mode fallback, so no placeholder is
            // made for it.
            if (!_controlElements.TryGetValue(name, out controlInfoStruct))
            {
                return null;
            }

            // Create UserControl based on type. 
            BaseClass control = null;

            // Object representing control.
            if (controlInfoStruct.XMLElement == null)
            {
                // Camera-derived entries skip the availability check and the debug fallback;
                // unsupported types throw from the factory.
                control = this.CreateControlBasedOnControlType(name, controlInfoStruct.ControlType);
                return control;
            }

            // Check if PropertyToControl is valid. This check is only valid for non-container controls.
            if (!String.IsNullOrEmpty(controlInfoStruct.XMLElement.PropertyToControl))
            {
                // Only entries with NodeToControl are checked; containers usually have none and go
                // straight to the switch.
                try
                {
                    // Any exception from this lookup or from the IsImplemented read lands in the
                    // catch below.
                    IValue foundValueNode = _nodeMap.GetNode<IValue>(controlInfoStruct.XMLElement.PropertyToControl);

                    // In debug mode an unimplemented feature still goes to the factory, and may
                    // later become a placeholder.
                    if (!foundValueNode.IsImplemented && !_debugModeEnabled)
                    {
                        log.Debug(String.Format("{2}\"{1}\" control returned as null. Feature \"{0}\" not implemented.", controlInfoStruct.XMLElement.PropertyToControl, name, FormattedSerialNumber));
                        return null;
                    }

                }
                catch (Exception e)
                {
                    // A missing node gives null in normal mode; in debug mode it is logged, and
                    // building continues.
                    if (!_debugModeEnabled)
                    {
                        log.Debug(String.Format("{2}\"{1}\" control returned as null. Feature \"{0}\" not implemented.", controlInfoStruct.XMLElement.PropertyToControl, name, FormattedSerialNumber));
                        return null;
                    }
                    else
                    {
                        log.Debug(String.Format("{2}Feature \"{0}\" for \"{1}\" control was not found.", controlInfoStruct.XMLElement.PropertyToControl, name, FormattedSerialNumber));
                    }
                }

            }

            // Dependenct on controlInfoStruct for generation of video UI.
            switch (controlInfoStruct.ControlType)
            {
                // Container cases build the container first and then each child by name,
                // recursively, so child references must not form a cycle.
                case ControlType.tab:
                    {
                        // Parse all tabs in the container.
                        TabContainer tabContainer = (TabContainer)CreateTabControl(controlInfoStruct.XMLElement);
                        // Receives one entry per child name, including null for children that
                        // could not be built.
                        CameraControlCollection childList = new CameraControlCollection();
                        foreach (String childName in tabContainer.ChildrenStringList)
                        {
                            String tempName = childName;
                            try
                            {
                                // Nested containers build their own children within this call.
                                BaseClass temp = GetControlByName(tempName);
                                childList.Add(temp);
                            }
                            catch (Exception e)
                            {
                                System.Diagnostics.Debug.WriteLine(String.Format("{1}There was a problem locating {0} while processing TabContainer in GetControlByName(string name)", tempName, FormattedSerialNumber));
                                log.Debug(String.Format("{1}There was a problem locating {0} while processing Tab Container", tempName, FormattedSerialNumber));
                            }
                        }

                        // The container decides whether its children are enough; the result is
                        // combined with IsComplete below.
                        Boolean result = tabContainer.PopulateTabContainer(childList);

                        // The container is dropped only outside debug mode and only when it is
                        // both incomplete and reports failure; for example, IsComplete false with
                        // result true keeps it.
                        if (!this._debugModeEnabled &&
                           (!tabContainer.IsComplete && !result))
                        {
                            control = null;
                        }
                        else
                        {
                            control = tabContainer;
                        }
                        break;
                    }
                // Tables repeat the container pattern and then lay out the children with
                // BuildTable.
                case ControlType.table:
                    {
                        // Parse all columns of this row in the container.
                        TableContainer tableContainer = (TableContainer)CreateTableControl(controlInfoStruct.XMLElement);
                        CameraControlCollection childList = new CameraControlCollection();
                        foreach (String childName in tableContainer.ChildrenStringList)
                        {
                            String tempName = childName;
                            try
                            {
                                BaseClass temp = GetControlByName(tempName);
                                childList.Add(temp);
                            }
                            catch (Exception e)
                            {
                                System.Diagnostics.Debug.WriteLine(String.Format("{1}There was a problem locating {0} while processing TableContainer in GetControlByName(string name)", tempName, FormattedSerialNumber));
                                log.Debug(String.Format("{1}There was a problem locating {0} while processing Table Container.", tempName, FormattedSerialNumber));
                            }
                        }

                        // BuildTable receives the children in ChildrenStringList order, nulls
                        // included.
                        Boolean result = tableContainer.BuildTable(childList);

                        if (!this._debugModeEnabled && 
                            (!tableContainer.IsComplete && !result))
                        {
                            control = null;
                        }
                        else
                        {
                            control = tableContainer;
                        }
                        break;
                    }
                // Stack panels repeat the pattern and fill themselves through PopulateStackPanel.
                case ControlType.stackpanel:
                    {
                        // Parse all stackpanel in the container.
                        StackPanelContainer stackpanelContainer = (StackPanelContainer)CreateStackPanelControl(controlInfoStruct.XMLElement);
                        CameraControlCollection childList = new CameraControlCollection();
                        foreach (String childName in stackpanelContainer.ChildrenStringList)
                        {
                            String tempName = childName;
                            try
                            {
                                BaseClass temp = GetControlByName(tempName);
                                childList.Add(temp);
                            }
                            catch (Exception e)
                            {
                                System.Diagnostics.Debug.WriteLine(String.Format("{1}There was a problem locating {0} while processing StackPanelContainer in GetControlByName(string name)", tempName, FormattedSerialNumber));
                                log.Debug(String.Format("{1}There was a problem locating {0} while processing StackPanel Container.", tempName, FormattedSerialNumber));
                            }
                        }

                        Boolean result = stackpanelContainer.PopulateStackPanel(childList);

                        if (!this._debugModeEnabled &&
                            (!stackpanelContainer.IsComplete && !result))
                        {
                            control = null;
                        }
                        else
                        {
                            control = stackpanelContainer;
                        }
                        break;
                    }
                // Leaf factories return null when setup throws, and null then follows the debug
                // fallback below.
                case ControlType.slider:
                    {
                        control = CreateSliderControl(controlInfoStruct.XMLElement, _nodeMap);
                        break;
                    }
                case ControlType.checkbox:
                    {
                        control = CreateCheckBoxControl(controlInfoStruct.XMLElement, _nodeMap);
                        break;
                    }
                case ControlType.editbox:
                    {
                        control = CreateEditBoxControl(controlInfoStruct.XMLElement, _nodeMap);
                        break;
                    }
                case ControlType.combobox:
                    {
                        control = CreateComboBoxControl(controlInfoStruct.XMLElement, _nodeMap);
                        break;
                    }
                case ControlType.label:
                    {
                        control = CreateLabelControl(controlInfoStruct.XMLElement, _nodeMap);
                        break;
                    }
                case ControlType.lut:
                    {
                        control = CreateLUTControl(controlInfoStruct.XMLElement, _nodeMap);
                        break;
                    }
                case ControlType.button:
                    {
                        control = CreateButtonControl(controlInfoStruct.XMLElement, _nodeMap);
                        break;
                    }
                case ControlType.radiobutton:
                    {
                        control = CreateRadioButtonControl(controlInfoStruct.XMLElement, _nodeMap);
                        break;
                    }
                // The customimage type is built through CreateROIControl.
                case ControlType.customimage:
                    {
                        control = CreateROIControl(controlInfoStruct.XMLElement, _nodeMap);
                        break;
                    }
                // Selector controls connect to an enable node and an enumeration node instead of
                // PropertyToControl.
                case ControlType.selector:
                    {
                        control = this.CreateSelectorControl(controlInfoStruct.XMLElement, _nodeMap);
                        break;
                    }
                // Range sliders connect to a lower-limit node and an upper-limit node.
                case ControlType.rangeslider:
                    {
                        control = this.CreateRangeSliderControl(controlInfoStruct.XMLElement, _nodeMap);
                        break;
                    }
                case ControlType.logslider:
                    {
                        control = this.CreateLogSliderControl(controlInfoStruct.XMLElement, _nodeMap);
                        break;
                    }
                // The console is the only control that also needs the camera object.
                case ControlType.console:
                    {
                        control = this.CreateConsoleControl(controlInfoStruct.XMLElement, _nodeMap, _camera);
                        break;
                    }
                case ControlType.fileaccess:
                    {
                        control = CreateFileAccessControl(controlInfoStruct.XMLElement, _nodeMap);
                        break;
                    }
                // An undefined type leaves control null, which becomes a placeholder in debug
                // mode.
                case ControlType.undefined:
                    break;
            }

            // Created here as well, because either factory path may run first.
            if (this._allControls == null)
            {
                this._allControls = new CameraControlCollection();
            }

            if (_debugModeEnabled)
            {
                if (control == null)
                {
                    // Debug mode replaces a missing control with a placeholder labelled with the
                    // name; CreateDummyControl can still return null.
                    control = CreateDummyControl(name, false);
                }
            }

            // Placeholders are tracked as well, so Dispose disconnects them too.
            if (control != null)
            {
                this._allControls.Add(control);
            }
            return control;
        }

        /// <summary>
        /// This method is responsible for retriving a control based on specific property type.
        /// </summary>
        /// <param name="SFNCName">The SFNC Name to lookup.</param>
        /// <returns>Controls corresponding to StandardName.</returns>
        public List<UserControl> GetControlByGenICamSFNCName(String SFNCName)
        {
            // Camera-derived entries have no PropertyToControl and are never matched.
            List<UserControl> foundControls = new List<UserControl>();

            // Create list of control keys that have a specified SFNCName.
            List<String> controlKeys = new List<String>();

            // Keys are collected first and controls built afterwards, so building does not happen
            // while the dictionary is being enumerated.
            foreach (KeyValuePair<String, ControlInformationStruct> item in _controlElements)
            {
                if (item.Value.XMLElement != null)
                {
                    // Exact, case-sensitive comparison; a null argument matches nothing.
                    if (item.Value.XMLElement.PropertyToControl.Equals(SFNCName))
                    {
                        controlKeys.Add(item.Key);
                    }
                }

            }

            // Generate Controls corresponding to the controlKeys.
            foreach (String key in controlKeys)
            {
                // Each match is built new, and nulls are dropped from the result.
                UserControl control = GetControlByName(key);

                if (control != null)
                {
                    foundControls.Add(control);
                }
            }

            return foundControls;
        }

        /// <summary>
        /// Mehtod to retrieve a list of controlnames to access.
        /// </summary>
        /// <returns>List of control names accessible.</returns>
        public List<String> GetControlNameList()
        {
            // The key list is copied once; entries added later do not appear in it.
            if (this._controlNameList == null)
            {
                this._controlNameList = new List<string>();
                this._controlNameList.AddRange(this._controlElements.Keys);
            }

            return this._controlNameList;
        }

        /// <summary>
        /// Method to generate a "Dummy" control indicating that a feature doesn't exist.
        /// </summary>
        /// <param name="controlID">The controlID to populate the dummy control.</param>
        /// <returns>Generate Control.</returns>
        public BaseClass CreateDummyControl(string controlID, Boolean isEssential = false)
        {
            // Builds an unconnected control of the matching type, labels it with the ID and a
            // star, and returns it with a tooltip; any failure returns null.
            try
            {
                // Reuses the XML settings when the ID is known, so a placeholder keeps its
                // configured size and layout.
                XMLParser.ControlInformationStruct controlStruct;

                // If that control is unnecessary in the XML for example "Chunk_Framecounter".
                if (!this._controlElements.TryGetValue(controlID, out controlStruct))
                {
                    // For unknown IDs the Mapper guesses the type from the name, and the helper
                    // keeps only its field defaults.
                    controlStruct = new XMLParser.ControlInformationStruct();
                    // A null element is allowed because ParseXElements is never called on this
                    // helper.
                    controlStruct.XMLElement = new XMLXElementHelper(null, this._mapper.DetermineControlTypeFromNodeName(controlID));
                    controlStruct.ControlType = this._mapper.DetermineControlTypeFromNodeName(controlID);
                }

                // Override some properties.
                controlStruct.XMLElement.ControlNameLabel = controlID + " *";
                // For a known ID this changes the stored helper, so later real builds of that ID
                // also show the starred label.
                controlStruct.XMLElement.UseDefaultControlNameLabel = false;

                // Create control based on controlType.
                BaseClass control = null;
                string label = controlID + "*";

                // Each type maps to a new, unconnected instance; containers are left without
                // children.
                if (controlStruct.ControlType == ControlType.table)
                {
                    // Create Container.
                    TableContainer container = new TableContainer();
                    // An empty table stands in for the missing container.
                    control = container;
                    
                }
                else if (controlStruct.ControlType == ControlType.stackpanel)
                {
                    // Create Container.
                    StackPanelContainer container = new StackPanelContainer();
                    control = container;
                }
                else if (controlStruct.ControlType == ControlType.tab)
                {
                    // Create Container.
                    TabContainer container = new TabContainer();
                    control = container;
                }
                else if (controlStruct.ControlType == ControlType.slider)
                {
                    control = new SliderControl();
                }
                else if (controlStruct.ControlType == ControlType.logslider)
                {
                    control = new LogarithmicSliderControl();
                }
                else if (controlStruct.ControlType == ControlType.radiobutton)
                {
                    control = new RadioButtonControl();
                }
                else if (controlStruct.ControlType == ControlType.combobox)
                {
                    control = new ComboBoxControl();
                }
                else if (controlStruct.ControlType == ControlType.label)
                {
                    control = new LabelControl();
                }
                else if (controlStruct.ControlType == ControlType.checkbox)
                {
                    control = new CheckboxControl();
                }
                else if (controlStruct.ControlType == ControlType.editbox)
                {
                    control = new EditBoxControl();
                }
                else if (controlStruct.ControlType == ControlType.button)
                {
                    control = new ButtonControl();
                }
                else if (controlStruct.ControlType == ControlType.customimage)
                {
                    // The image control gets its missing-feature look from a dummyGrid resource.
                    CustomImageControl roiControl = new CustomImageControl();

                    //Let's replace the rootLalyout container with the dummyGrid and inject a missing node symbol.
                    try
                    {
                        // Clears the normal layout before inserting dummyGrid, if that resource
                        // exists.
                        roiControl.rootLayout.Children.Clear();
                        var dummyGrid = roiControl.rootLayout.Resources["dummyGrid"] as Grid;

                        if (dummyGrid != null)
                        {
                            roiControl.rootLayout.Children.Add(dummyGrid);
                        }
                        // Set again after the try, so the flag is false even if swapping the
                        // layout threw.
                        roiControl._featureAvailable = false;
                    }
                    catch (Exception)
                    {
                    }

                    // Ensures the flag is cleared on both the success and failure paths above.
                    roiControl._featureAvailable = false;
                    control = roiControl;

                }
                else if (controlStruct.ControlType == ControlType.lut)
                {
                    // The LUT control gets the same dummyGrid treatment, with errors ignored.
                    LUTControl lutControl = new LUTControl();
                    try
                    {
                        lutControl.rootLayout.Children.Clear();
                        var dummyGrid = lutControl.rootLayout.Resources["dummyGrid"] as Grid;

                        if (dummyGrid != null)
                        {
                            lutControl.rootLayout.Children.Add(dummyGrid);
                        }

                        lutControl._featureAvailable = false;
                    }
                    catch (Exception)
                    {
                    }
                    control = lutControl;
                }
                else if (controlStruct.ControlType == ControlType.selector)
                {
                    control = new SelectorControl();
                }
                else if (controlStruct.ControlType == ControlType.console)
                {
                    control = new ConsoleControl();
                }
                else if (controlStruct.ControlType == ControlType.rangeslider)
                {
                    control = new RangeSliderControl();
                }
                else if (controlStruct.ControlType == ControlType.fileaccess)
                {
                    control = new FileAccessControl();
                }
                else
                {
                    // Any type not listed above, including undefined, falls back to an edit box.
                    control = new EditBoxControl();
                    label = label + " (unknown type)";
                }

                // Applies the helper's layout, size and label settings without connecting to a
                // node.
                this.SetDummyControlProperties(controlStruct.XMLElement, control);

                // Always overide these settings.
                control.SetNameLabelBoldness(true);
                // Essential placeholders get a 2-pixel red border.
                if (isEssential)
                {
                    control.BorderBrush = System.Windows.Media.Brushes.Red;
                    control.BorderThickness = new Thickness(2);
                }

                // Overrides any XML tooltip: "Feature not found." for an undefined type, otherwise
                // "Feature not implemented."
                if(controlStruct.ControlType != ControlType.undefined)
                    control.SetToolTip("Feature not implemented.");
                else
                    control.SetToolTip("Feature not found.");

                return control;
            }
            catch (Exception e)
            {
                // Failures such as a null mapper end here, and the caller receives null.
                log.Debug(String.Format("{0}Problem creating dummy control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create table container control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of TableContainer type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateTableControl(XMLXElementHelper helper)
        {
            // A null helper throws before the try, while setup failures inside the try return
            // null.
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating Table Container. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating Table Container. XElement is null", FormattedSerialNumber));
            }

            // The container is configured fully before any child is built.
            try
            {
                // Each call creates a new table; children are added later by BuildTable.
                TableContainer controller = new TableContainer();
                // Gives the container the same serial number the parser uses.
                controller._serialNumber = this._serialNumber;
                // Containers pass a null node map and isContainer true, so they are never
                // connected to a node.
                this.SetControlProperties(null, helper, controller, true);

                controller.NumberOfColumns = helper.NumOfColumns;
                controller.NumberOfRows = helper.NumOfRows;
                // These lists are shared by reference with the helper, not copied.
                controller.ChildrenStringList = helper.ChildrenList;
                controller.ChildrenPositionList = helper.ChildPositionList;
                controller.RowHeights = helper.RowHeights;
                controller.ColumnWidths = helper.ColWidths;
                controller.CellHorizontalAlignmentStringList = helper.cellHorizontalAlignmentStringList;
                controller.CellVerticalAlignmentStringList = helper.cellVerticalAlignmentStringList;
                controller.ShowBorder = helper.ShowBorder;
                controller.ShowGridLine = helper.ShowGridLine;
                controller.RowSpanList = helper.RowSpanList;
                controller.ColumnSpanList = helper.ColumnSpanList;
                // May be null when the container has no Child elements.
                controller.RequiredChildren = helper.EssentialChildrenList;
                // Gives the table a reference back to this parser.
                controller.Parser = this;

                // Add children to the list of required nodes for resolution.
                foreach (String childName in controller.ChildrenStringList)
                {
                    // Each build appends the children again, so repeated builds add repeats.
                    _requiredControlNames.Add(childName);
                }

                return controller;
            }
            catch (Exception e)
            {
                // The failure is logged, and the caller receives null.
                log.Debug(String.Format("{0}Problem generating Table Container control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create stackpanel container control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of StackPanelContainer type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateStackPanelControl(XMLXElementHelper helper)
        {
            // Same contract as the table factory: throws on a null helper and returns null on
            // setup failure.
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating StackPanel Container. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating StackPanel Container. XElement is null", FormattedSerialNumber));
            }

            try
            {
                // A new stack panel per call; children are added later by PopulateStackPanel.
                StackPanelContainer controller = new StackPanelContainer();
                controller._serialNumber = this._serialNumber;
                this.SetControlProperties(null, helper, controller, true);

                controller.ChildrenStringList = helper.ChildrenList;
                controller.CellHorizontalAlignmentStringList = helper.cellHorizontalAlignmentStringList;
                controller.CellVerticalAlignmentStringList = helper.cellVerticalAlignmentStringList;
                controller.ShowBorder = helper.ShowBorder;
                controller.RequiredChildren = helper.EssentialChildrenList; 

                // The orientation is set only when a ContentOrientation element parsed.
                if (!helper.UseDefaultLayoutOrientation)
                {
                    controller.LayoutOrientation = helper.LayoutOrientation;
                }

                // Add children to the list of required nodes for resolution.
                controller.Parser = this;
                // Children are recorded as required, as in the table factory.
                foreach (String childName in controller.ChildrenStringList)
                {
                    _requiredControlNames.Add(childName);
                }

                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating StackPanel container.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create tab container control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of Tab type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateTabControl(XMLXElementHelper helper)
        {
            // Same contract as the other container factories.
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating Tab Container. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating Tab Container. XElement is null", FormattedSerialNumber));
            }

            try
            {
                TabContainer controller = new TabContainer();
                controller._serialNumber = this._serialNumber;
                this.SetControlProperties(null, helper, controller, true);

                // Tab names, child IDs and child tab indices are passed as separate lists.
                controller.TabNameList = helper.TabNameList;
                controller.ChildrenStringList = helper.ChildrenList;
                // Runs parallel to ChildrenStringList, with one tab index per child.
                controller.ChildrenIndexList = helper.TabIndexList;
                controller.Parser = this;
                controller.RequiredChildren = helper.EssentialChildrenList;

                // The orientation is set only when a TabOrientation element was present.
                if (!helper.UseDefaultTabOrientation)
                {
                    controller.TabOrientation = helper.TabOrientation;
                }

                // Add children to the list of required nodes for resolution.
                foreach (String childName in controller.ChildrenStringList)
                {
                    // Children are recorded as required, as in the other containers.
                    _requiredControlNames.Add(childName);
                }
                
                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating Tab Container.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create combobox control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of ComboBox type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateComboBoxControl(XMLXElementHelper helper, INodeMap nodemap)
        {
            // Leaf factories share one contract: throw on a null helper, return null on setup
            // failure.
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating ComboBox Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating ComboBox Control. XElement is null", FormattedSerialNumber));
            }
            try
            {
                ComboBoxControl controller = new ComboBoxControl();
                // Connects to PropertyToControl and applies the common settings.
                this.SetControlProperties(nodemap, helper, controller);

                // Recording the name keeps the camera feature walk from adding a duplicate default
                // entry for it.
                _usedStandardControlNames.Add(helper.PropertyToControl);

                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating ComboBox control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create Label control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of Label type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateLabelControl(XMLXElementHelper helper, INodeMap nodemap)
        {
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating Label Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating Label Control. XElement is null", FormattedSerialNumber));
            }
            try
            {
                LabelControl controller = new LabelControl();
                this.SetControlProperties(nodemap, helper, controller);

                // Only labels consume ContentVisibility, and only when it parsed.
                if (!helper.UseDefaultContentVisibility)
                {
                    controller.ContentVisibility = helper.ContentVisibility;
                }

                _usedStandardControlNames.Add(helper.PropertyToControl);

                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating Label control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create editbox control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of EditBox type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateEditBoxControl(XMLXElementHelper helper, INodeMap nodemap)
        {
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating Editbox Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating Editbox Control. XElement is null", FormattedSerialNumber));
            }
            try
            {
                EditBoxControl controller = new EditBoxControl();
                // Integer-only display is set before SetControlProperties connects the control.
                controller.SetIntegerDisplay(helper.IntegerOnly);
                this.SetControlProperties(nodemap, helper, controller);

                _usedStandardControlNames.Add(helper.PropertyToControl);

                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating EditBox control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create checkbox control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of Checkbox type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateCheckBoxControl(XMLXElementHelper helper, INodeMap nodemap)
        {
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating Checkbox Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating Checkbox Control. XElement is null", FormattedSerialNumber));
            }
            try
            {
                CheckboxControl controller = new CheckboxControl();
                // The check box gets only the common settings.
                this.SetControlProperties(nodemap, helper, controller);

                _usedStandardControlNames.Add(helper.PropertyToControl);

                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating CheckBox control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create slider control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of Slider type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateSliderControl(XMLXElementHelper helper, INodeMap nodemap)
        {
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating Slider Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating Slider Control. XElement is null", FormattedSerialNumber));
            }
            try
            {
                SliderControl controller = new SliderControl();
                // The common settings come first; the width and visibility overrides below come
                // after the connect.
                this.SetControlProperties(nodemap, helper, controller);

                // Applied to the property directly, after SetControlProperties has already called
                // SetNameLabelVisibility.
                if (!helper.UseDefaultNameLabelVisibility)
                {
                    controller.NameLabelVisibility = helper.NameLabelVisibility;
                }

                if (!helper.UseDefaultMinLabelWidth)
                {
                    controller.MinLabelWidth = helper.MinLabelWidth;
                }

                if (!helper.UseDefaultMaxLabelWidth)
                {
                    controller.MaxLabelWidth = helper.MaxLabelWidth;
                }

                if (!helper.UseDefaultMinEditBoxWidth)
                {
                    controller.MinEditBoxWidth = helper.MinEditBoxWidth;
                }

                if (!helper.UseDefaultMaxEditBoxWidth)
                {
                    controller.MaxEditBoxWidth = helper.MaxEditBoxWidth;
                }

                _usedStandardControlNames.Add(helper.PropertyToControl);

                return controller;

            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating slider control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create LogarithmicSlider control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of LogSlider type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateLogSliderControl(XMLXElementHelper helper, INodeMap nodemap)
        {
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating LogarithmicSlider Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating LogarithmicSlider Control. XElement is null", FormattedSerialNumber));
            }
            try
            {
                LogarithmicSliderControl controller = new LogarithmicSliderControl();
                // The log slider takes the same overrides as the linear slider.
                this.SetControlProperties(nodemap, helper, controller);

                if (!helper.UseDefaultNameLabelVisibility)
                {
                    controller.NameLabelVisibility = helper.NameLabelVisibility;
                }

                if (!helper.UseDefaultMinLabelWidth)
                {
                    controller.MinLabelWidth = helper.MinLabelWidth;
                }

                if (!helper.UseDefaultMaxLabelWidth)
                {
                    controller.MaxLabelWidth = helper.MaxLabelWidth;
                }

                if (!helper.UseDefaultMinEditBoxWidth)
                {
                    controller.MinEditBoxWidth = helper.MinEditBoxWidth;
                }

                if (!helper.UseDefaultMaxEditBoxWidth)
                {
                    controller.MaxEditBoxWidth = helper.MaxEditBoxWidth;
                }

                _usedStandardControlNames.Add(helper.PropertyToControl);

                return controller;

            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating LogarithmicSlider control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create button control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of Button type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateButtonControl(XMLXElementHelper helper, INodeMap nodemap)
        {
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating Button Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating Button Control. XElement is null", FormattedSerialNumber));
            }
            try
            {
                ButtonControl controller = new ButtonControl();
                this.SetControlProperties(nodemap, helper, controller);

                // The default caption stays unless ButtonLabelContent was given.
                if (!helper.UseDefaultButtonLabel)
                {
                    controller.ButtonLabel = helper.ButtonLabel;
                }

                _usedStandardControlNames.Add(helper.PropertyToControl);

                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating Button control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create Radio button control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of radio button type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateRadioButtonControl(XMLXElementHelper helper, INodeMap nodemap)
        {
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating RadioButton Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating RadioButton Control. XElement is null", FormattedSerialNumber));
            }
            try
            {
                RadioButtonControl controller = new RadioButtonControl();
                this.SetControlProperties(nodemap, helper, controller);
                // The name is recorded as used, as in the other leaf factories.
                _usedStandardControlNames.Add(helper.PropertyToControl);

                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating RadioButton control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create RangeSlider control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of RangeSlider type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateRangeSliderControl(XMLXElementHelper helper, INodeMap nodemap)
        {
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating RangeSlider Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating RangeSlider Control. XElement is null", FormattedSerialNumber));
            }
            try
            {
                RangeSliderControl controller = new RangeSliderControl();
                // Connects through the limit nodes in SetControlProperties; the width overrides
                // follow.
                this.SetControlProperties(nodemap, helper, controller);

                if (!helper.UseDefaultNameLabelVisibility)
                {
                    controller.NameLabelVisibility = helper.NameLabelVisibility;
                }

                if (!helper.UseDefaultMinLabelWidth)
                {
                    controller.MinLabelWidth = helper.MinLabelWidth;
                }

                if (!helper.UseDefaultMaxLabelWidth)
                {
                    controller.MaxLabelWidth = helper.MaxLabelWidth;
                }

                if (!helper.UseDefaultMinEditBoxWidth)
                {
                    controller.MinEditBoxWidth = helper.MinEditBoxWidth;
                }

                if (!helper.UseDefaultMaxEditBoxWidth)
                {
                    controller.MaxEditBoxWidth = helper.MaxEditBoxWidth;
                }

                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating RangeSlider control.", FormattedSerialNumber), e);
                return null;
            }

        }

        /// <summary>
        /// Method to create LUT control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of LUT type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateLUTControl(XMLXElementHelper helper, INodeMap nodemap)
        {
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating LUT Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating LUT Control. XElement is null", FormattedSerialNumber));
            }
            try
            {
                LUTControl controller = new LUTControl();
                // The LUT control gets only the common settings.
                this.SetControlProperties(nodemap, helper, controller);

                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating LUT control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create ROI control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of CustomImageControl (ROI) type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateROIControl(XMLXElementHelper helper, INodeMap nodemap)
        {
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating ROI Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating ROI Control. XElement is null", FormattedSerialNumber));
            }
            try
            {
                CustomImageControl controller = new CustomImageControl();
                // The customimage control gets only the common settings.
                this.SetControlProperties(nodemap, helper, controller);

                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating ROI control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create Selector control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of Selector type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateSelectorControl(XMLXElementHelper helper, INodeMap nodemap)
        {
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating Selector Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating Selector Control. XElement is null", FormattedSerialNumber));
            }
            try
            {
                SelectorControl controller = new SelectorControl();
                // SetControlProperties sees SelectorControl and connects it through its two
                // selector node names.
                this.SetControlProperties(nodemap, helper, controller);

                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating Selector control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create Console control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of Console type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateConsoleControl(XMLXElementHelper helper, INodeMap nodemap, IManagedCamera camera)
        {
            // The console needs a helper, a camera and a node map, and throws ArgumentException
            // when any of them is null.
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating Console Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating Console Control. XElement is null", FormattedSerialNumber));
            }

            // Checks the camera argument; the connect below uses the parser's _camera, which
            // GetControlByName passes as this argument.
            if (camera == null)
            {
                log.Error(String.Format("{0}Problem generating Console Control. ManagedCamera object is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating Console Control. ManagedCamera object is null", FormattedSerialNumber));
            }

            // Checked explicitly because the console never connects through the node map in
            // SetControlProperties.
            if (nodemap == null)
            {
                log.Error(String.Format("{0}Problem generating Console Control. NodeMap object is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating Console Control. NodeMap object is null", FormattedSerialNumber));
            }

            try
            {
                ConsoleControl controller = new ConsoleControl();
                this.SetControlProperties(nodemap, helper, controller);
                // Connects after the node names have been copied in SetControlProperties.
                controller.Connect(_camera);

                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating Console control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to create FileAccess control.
        /// </summary>
        /// <param name="helper">XMLXElementHelper to aid in control generation.</param>
        /// <returns>Controller of FileAccess type.</returns>
        /// <exception cref="ArgumentException">if helper is null.</exception>
        private BaseClass CreateFileAccessControl(XMLXElementHelper helper, INodeMap nodemap)
        {
            if (helper == null)
            {
                log.Error(String.Format("{0}Problem generating FileAccess Control. XElement is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating FileAccess Control. XElement is null", FormattedSerialNumber));
            }

            // The node map must be present, since it is used for both connects.
            if (nodemap == null)
            {
                log.Error(String.Format("{0}Problem generating FileAccess Control. NodeMap object is null", FormattedSerialNumber));
                throw new ArgumentException(String.Format("{0}Problem generating FileAccess Control. NodeMap object is null", FormattedSerialNumber));
            }

            try
            {
                FileAccessControl controller = new FileAccessControl();
                this.SetControlProperties(nodemap, helper, controller);
                // Connects a second time, with an empty node name, after SetControlProperties has
                // connected it to PropertyToControl.
                controller.Connect(nodemap, "");

                return controller;
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem generating FileAccess control.", FormattedSerialNumber), e);
                return null;
            }
        }

        /// <summary>
        /// Method to set Controller properties based on helper details.
        /// </summary>
        /// <param name="nodemap">The NodeMap object required for interaction with device.</param>
        /// <param name="helper">XMLXElementHelper to specific parameterization of the control.</param>
        /// <param name="control">Control to setup.</param>
        /// <param name="isContainer">Flag indicating if control is a container.</param>
        private void SetControlProperties(INodeMap nodemap, XMLXElementHelper helper, BaseClass control, Boolean isContainer = false)
        {
            // Set common controller properties.
            control.SetMapper(this._mapper);

            // Containers skip every connect; leaf controls connect according to their exact
            // runtime type.
            if (!isContainer)
            {
                // GetType() equality matches the exact type only, so subclasses fall through to
                // the generic Connect.
                if (control.GetType() == typeof(SelectorControl))
                {
                    SelectorControl selectorControl = control as SelectorControl;
                    selectorControl.Connect(helper.SelectorEnableNodeName, helper.SelectorEnumNodeName, nodemap);
                }
                else if (control.GetType() == typeof(RangeSliderControl))
                {
                    RangeSliderControl rangesliderControl = control as RangeSliderControl;
                    // The range slider connects through its two limit nodes; the last argument is
                    // empty.
                    rangesliderControl.Connect(nodemap, helper.LowerLimitNodeName, helper.UpperLimitNodeName, "");
                }
                else if (control.GetType() == typeof(ConsoleControl))
                {
                    // Special case where control takes 2 specific node names.
                    ConsoleControl consoleControl = control as ConsoleControl;
                    // The console receives only its node names, boldness, visibility and ID before
                    // returning early, so tooltips, sizes and decimal places are not applied to
                    // it.
                    consoleControl.TxNodeName = helper.TxNodeName;
                    consoleControl.RxNodeName = helper.RxNodeName;
                    control.SetNameLabelBoldness(helper.NameLabelBoldness);
                    control.SetVisibility(helper.ControlVisibility);
                    control.SetControlID(helper.ControlID);
                    return;
                }
                else
                {
                    // The generic connect also receives the label text.
                    control.Connect(nodemap, helper.PropertyToControl, helper.ControlNameLabel);
                }
            }

            // These three settings apply to every control that reaches this line, containers
            // included.
            control.SetNameLabelBoldness(helper.NameLabelBoldness);
            control.SetVisibility(helper.ControlVisibility);
            control.SetControlID(helper.ControlID);

            // Each slider-specific block has its own try, so an error in one does not skip the
            // common settings below.
            try
            {
                if (control is SliderControl)
                {
                    SliderControl sliderControl = control as SliderControl;
                    // The unit label is hidden when the connected node reports no unit; this is
                    // read after Connect.
                    sliderControl.UnitLabelVisibility = sliderControl.Unit == "" ? Visibility.Collapsed : Visibility.Visible;

                    // The first true flag wins: top, then bottom, then slider-left, then
                    // slider-right; for example, SliderAppearLeft alone places the slider left.
                    if (!helper.UseDefaultLayoutPosition)
                    {
                        // LabelAppearOnTop takes priority over all the other layout flags.
                        if (helper.LabelAppearOnTop)
                        {
                            sliderControl.NameLabelOnTop = true;
                        }
                        else if (helper.LabelAppearOnBottom)
                        {
                            sliderControl.NameLabelOnBottom = true;
                        }
                        else if (helper.SliderAppearLeft)
                        {
                            sliderControl.SliderAppearLeft();
                        }
                        else if (helper.SliderAppearRight)
                        {
                            sliderControl.SliderAppearRight();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem configuring SliderControl.", FormattedSerialNumber), e);
            }

            try
            {
                if (control is LogarithmicSliderControl)
                {
                    LogarithmicSliderControl sliderControl = control as LogarithmicSliderControl;
                    // The log slider follows the same unit rule and layout priority as the linear
                    // slider.
                    sliderControl.UnitLabelVisibility = sliderControl.Unit == "" ? Visibility.Collapsed : Visibility.Visible;

                    if (!helper.UseDefaultLayoutPosition)
                    {
                        if (helper.LabelAppearOnTop)
                        {
                            sliderControl.NameLabelOnTop = true;
                        }
                        else if (helper.LabelAppearOnBottom)
                        {
                            sliderControl.NameLabelOnBottom = true;
                        }
                        else if (helper.SliderAppearLeft)
                        {
                            sliderControl.SliderAppearLeft();
                        }
                        else if (helper.SliderAppearRight)
                        {
                            sliderControl.SliderAppearRight();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem configuring LogarithmicSliderControl.", FormattedSerialNumber), e);
            }

            try
            {
                if (control is RangeSliderControl)
                {
                    RangeSliderControl sliderControl = control as RangeSliderControl;
                    sliderControl.UnitLabelVisibility = sliderControl.Unit == "" ? Visibility.Collapsed : Visibility.Visible;

                    // The range slider honours only LabelAppearOnTop.
                    if (!helper.UseDefaultLayoutPosition)
                    {
                        if (helper.LabelAppearOnTop)
                        {
                            sliderControl.NameLabelOnTop = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem configuring RangeSliderControl.", FormattedSerialNumber), e);
            }
            
            // Range overrides are applied after the connect.
            if (!helper.UseDefaultRangeMin)
            {
                control.SetMin(helper.RangeMin);
            }

            if (!helper.UseDefaultRangeMax)
            {
                control.SetMax(helper.RangeMax);
            }

            // Replaces the label text with the one from the XML when given.
            if (!helper.UseDefaultControlNameLabel)
            {
                control.SetControlNameLabel(helper.ControlNameLabel);
            }

            if (!helper.UseDefaultNameLabelVisibility)
            {
                control.SetNameLabelVisibility(helper.NameLabelVisibility);
            }

            // Any non-empty Tooltip from the XML is applied.
            if (helper.Tooltip.Length > 0)
            {
                control.SetToolTip(helper.Tooltip);
            }

            // The minimum and maximum sizes send both dimensions, using 0 for an unset side.
            if (!helper.UseDefaultControlMaxSize)
            {
                // Example: only ControlWidthMax 300 gives Size(300, 0).
                control.SetMaximumControlSize(new Size(helper.MaxControlWidth, helper.MaxControlHeight));
            }

            // Follows the same pairing rule as the maximum size.
            if (!helper.UseDefaultControlMinSize)
            {
                control.SetMinimumControlSize(new Size(helper.MinControlWidth, helper.MinControlHeight));
            }

            if (!helper.UseDefaultControlHeight)
            {
                control.SetControlHeight(helper.ControlHeight);
            }

            if (!helper.UseDefaultControlWidth)
            {
                control.SetControlWidth(helper.ControlWidth);
            }

            if (!helper.UseDefaultRefreshTime)
            {
                control.SetRefreshTime(helper.RefreshTime);
            }

            // A single integer becomes a uniform Thickness; for example, 5 gives 5 on every side.
            if (!helper.UseDefaultMargin)
            {
                control.SetMargin(new Thickness(helper.Margin));
            }

            // The per-control DecimalPlaces wins; otherwise the root value applies, which is 2
            // when absent.
            if (helper.UseDefaultDecimalPlaces)
            {
                control.SetDecimalPlaces(this._decimalPlaces);
            }
            else
            {
                control.SetDecimalPlaces(helper.DecimalPlaces);
            }
        }

        /// <summary>
        /// Method to setup a Dummy Control based on constructed XMLXElementHelper.
        /// </summary>
        /// <param name="helper">XMLXElementHelper used to configure dummy control.</param>
        /// <param name="control">The control to configure.</param>
        private void SetDummyControlProperties(XMLXElementHelper helper, BaseClass control)
        {
            // Set common controller properties.
            control.SetNameLabelBoldness(helper.NameLabelBoldness);
            // Mirrors SetControlProperties but sets no mapper, connects nothing, skips unit label
            // visibility and leaves decimal places unset.
            control.SetVisibility(helper.ControlVisibility);
            control.SetControlID(helper.ControlID);

            // The layout priority is the same as for connected sliders.
            try
            {
                if (control is SliderControl)
                {
                    SliderControl sliderControl = control as SliderControl;

                    if (!helper.UseDefaultLayoutPosition)
                    {
                        if (helper.LabelAppearOnTop)
                        {
                            sliderControl.NameLabelOnTop = true;
                        }
                        else if (helper.LabelAppearOnBottom)
                        {
                            sliderControl.NameLabelOnBottom = true;
                        }
                        else if (helper.SliderAppearLeft)
                        {
                            sliderControl.SliderAppearLeft();
                        }
                        else if (helper.SliderAppearRight)
                        {
                            sliderControl.SliderAppearRight();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem configuring dummy SliderControl.", FormattedSerialNumber), e);
            }

            try
            {
                if (control is LogarithmicSliderControl)
                {
                    LogarithmicSliderControl sliderControl = control as LogarithmicSliderControl;

                    if (!helper.UseDefaultLayoutPosition)
                    {
                        if (helper.LabelAppearOnTop)
                        {
                            sliderControl.NameLabelOnTop = true;
                        }
                        else if (helper.LabelAppearOnBottom)
                        {
                            sliderControl.NameLabelOnBottom = true;
                        }
                        else if (helper.SliderAppearLeft)
                        {
                            sliderControl.SliderAppearLeft();
                        }
                        else if (helper.SliderAppearRight)
                        {
                            sliderControl.SliderAppearRight();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem configuring dummy LogSliderControl.", FormattedSerialNumber), e);
            }

            try
            {
                if (control is RangeSliderControl)
                {
                    RangeSliderControl sliderControl = control as RangeSliderControl;

                    if (!helper.UseDefaultLayoutPosition)
                    {
                        if (helper.LabelAppearOnTop)
                        {
                            sliderControl.NameLabelOnTop = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem configuring dummy RangeSliderControl.", FormattedSerialNumber), e);
            }
            
            // Range, label, tooltip and size overrides match the connected path.
            if (!helper.UseDefaultRangeMin)
            {
                control.SetMin(helper.RangeMin);
            }

            if (!helper.UseDefaultRangeMax)
            {
                control.SetMax(helper.RangeMax);
            }

            if (!helper.UseDefaultControlNameLabel)
            {
                control.SetControlNameLabel(helper.ControlNameLabel);
            }

            if (!helper.UseDefaultNameLabelVisibility)
            {
                control.SetNameLabelVisibility(helper.NameLabelVisibility);
            }

            if (helper.Tooltip.Length > 0)
            {
                control.SetToolTip(helper.Tooltip);
            }

            if (!helper.UseDefaultControlMaxSize)
            {
                control.SetMaximumControlSize(new Size(helper.MaxControlWidth, helper.MaxControlHeight));
            }

            if (!helper.UseDefaultControlMinSize)
            {
                control.SetMinimumControlSize(new Size(helper.MinControlWidth, helper.MinControlHeight));
            }

            if (!helper.UseDefaultControlHeight)
            {
                control.SetControlHeight(helper.ControlHeight);
            }

            if (!helper.UseDefaultControlWidth)
            {
                control.SetControlWidth(helper.ControlWidth);
            }

            if (!helper.UseDefaultRefreshTime)
            {
                control.SetRefreshTime(helper.RefreshTime);
            }

            // The margin is applied only when the XML gave one; the default of 3 is not pushed.
            if (!helper.UseDefaultMargin)
            {
                control.SetMargin(new Thickness(helper.Margin));
            }
        }
    }
}
#pragma warning restore CS1591
