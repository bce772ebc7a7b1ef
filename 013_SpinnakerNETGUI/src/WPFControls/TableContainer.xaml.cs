namespace SpinnakerNET.GUI.WPFControls
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using GenApi;
	using System.Windows.Resources;
    using System.Linq;
    using log4net;
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Implements a container with an inteligent grid layout.
    /// </summary>
    /// <seealso cref="BaseClass" />
    /// <seealso cref="System.Windows.Markup.IComponentConnector" />
    public sealed partial class TableContainer : BaseClass
	{
        /// <summary>
        /// The log
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(TableContainer));

        /// <summary>
        /// The borderVisible flag
        /// </summary>
        private bool _borderVisible = false;

        /// <summary>
        /// The children position objects
        /// </summary>
        private List<ControlPositionInfo> _children;

        /// <summary>
        /// The position in ChildrenStringList of each entry in _children
        /// </summary>
        private List<int> _childrenNameIndex = new List<int>();

        /// <summary>
        /// The cell horizontal alignment string list
        /// </summary>
        private List<System.Windows.HorizontalAlignment> _cellHorizontalAlignmentStringList;

        /// <summary>
        /// The cell vertical alignment string list
        /// </summary>
        private List<System.Windows.VerticalAlignment> _cellVerticalAlignmentStringList;

        /// <summary>
        /// The cell horizontal alignment object
        /// </summary>
        private Dictionary<ControlPositionInfo, System.Windows.HorizontalAlignment> _cellHorizontalAlignment;

        /// <summary>
        /// The cell vertical alignment object
        /// </summary>
        private Dictionary<ControlPositionInfo, System.Windows.VerticalAlignment> _cellVerticalAlignment;

        /// <summary>
        /// The row span list
        /// </summary>
        private List<int> _rowSpanList;

        /// <summary>
        /// The column span list
        /// </summary>
        private List<int> _columnSpanList;

        /// <summary>
        /// The children strings
        /// </summary>
        private List<string> _childrenStringList;

        /// <summary>
        /// The children position objects
        /// </summary>
        private List<ItemPosition> _childrenPositionList;

        /// <summary>
        /// The number of rows
        /// </summary>
        private int _numOfRows;

        /// <summary>
        /// The number of columns 
        /// </summary>
        private int _numOfCols;

        /// <summary>
        /// The row heights objects
        /// </summary>
        private Dictionary<int, string> _rowHeights;

        /// <summary>
        /// The column widths objects
        /// </summary>
        private Dictionary<int, string> _colWidths;

        /// <summary>
        /// The parser object
        /// </summary>
        private XMLParser _parser;

        /// <summary>
        /// The required children list
        /// </summary>
        private List<string> _requiredChildren;

        /// <summary>
        /// The is complete flag
        /// </summary>
        private bool _isComplete = true;

        /// <summary>
        /// Gets a value indicating whether all children of the container were found.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return _isComplete;
            }
        }

        /// <summary>
        /// Gets or sets the required children.
        /// </summary>
        /// <value>
        /// The required children.
        /// </value>
        internal List<string> RequiredChildren
        {
            get { return _requiredChildren; }
            set { _requiredChildren = value; }
        }

        /// <summary>
        /// Gets or sets the parser.
        /// </summary>
        /// <value>
        /// The parser.
        /// </value>
        internal XMLParser Parser
        {
            get { return _parser; }
            set { _parser = value; }
        }

        /// <summary>
        /// Gets the layout grid.
        /// </summary>
        /// <value>
        /// The layout grid.
        /// </value>
        internal Grid LayOutGrid
        {
            get { return grid; }
        }

        /// <summary>
        /// Gets or sets the NameLabelBoldness
        /// </summary>
        /// <value>
        /// The NameLabelBoldness
        /// </value>
        public override bool NameLabelBoldness
        {
            get
            {
                return this._nameLabelBoldness;
            }

            set
            {
                this._nameLabelBoldness = value;

                if (this._nameLabelBoldness)
                {
                    this.nameLabel.FontWeight = System.Windows.FontWeights.Bold;
                }
                else
                {
                    this.nameLabel.FontWeight = System.Windows.FontWeights.Normal;
                }
            }
        }

        /// <summary>
        /// Gets or sets the child names.
        /// </summary>
        /// <value>
        /// The child names.
        /// </value>
        public List<string> ChildrenStringList
        {
            get { return _childrenStringList; }
            set { _childrenStringList = value; }
        }

        /// <summary>
        /// Gets or sets the cell positions.
        /// </summary>
        /// <value>
        /// The cell positions.
        /// </value>
        internal List<ItemPosition> ChildrenPositionList
        {
            get { return _childrenPositionList; }
            set { _childrenPositionList = value; }
        }

        /// <summary>
        /// Gets or sets the NameLabel
        /// </summary>
        /// <value>
        /// The NameLabel
        /// </value>
        public override string ControlNameLabel
        {
            get
            {
                // An unset label reads as an empty string rather than null.
                if (this.nameLabel.Content != null)
                {
                    return this.nameLabel.Content.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }

            set
            {
                this.nameLabel.Content = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of rows.
        /// </summary>
        /// <value>
        /// The number of rows.
        /// </value>
        public int NumberOfRows
        {
            get { return _numOfRows; }
            set { _numOfRows = value; }
        }

        /// <summary>
        /// Gets or sets the number of columns.
        /// </summary>
        /// <value>
        /// The number of columns.
        /// </value>
        public int NumberOfColumns
        {
            get { return _numOfCols; }
            set { _numOfCols = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show border]. Indicates whether a border will be visible around all the children of the Container. The default value
        /// of this property is “false”. When this is set to “true”, a border will be visible around the Container children component.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show border]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowBorder
        {
            get { return _borderVisible; }
            set
            {
                _borderVisible = value;
                if (_borderVisible)
                {
                    // One pixel shows the border, and zero hides it while keeping the same layout
                    // element.
                    border.BorderThickness = new Thickness(1);
                }
                else
                {
                    border.BorderThickness = new Thickness(0);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show grid line].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show grid line]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowGridLine
        {
            get { return grid.ShowGridLines; }
            set { grid.ShowGridLines = value; }
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public Dictionary<int, string> RowHeights
        {
            get
            {
                return _rowHeights;
            }

            set
            {
                _rowHeights = value;
            }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public Dictionary<int, string> ColumnWidths
        {
            get
            {
                return _colWidths;
            }

            set
            {
                _colWidths = value;
            }
        }

        /// <summary>
        /// Gets or sets the cell horizontal alignment string list.
        /// </summary>
        /// <value>
        /// The cell horizontal alignment string list.
        /// </value>
        public List<System.Windows.HorizontalAlignment> CellHorizontalAlignmentStringList
        {
            get { return _cellHorizontalAlignmentStringList; }
            set { _cellHorizontalAlignmentStringList = value; }
        }

        /// <summary>
        /// Gets or sets the cell vertical alignment string list.
        /// </summary>
        /// <value>
        /// The cell vertical alignment string list.
        /// </value>
        public List<System.Windows.VerticalAlignment> CellVerticalAlignmentStringList
        {
            get { return _cellVerticalAlignmentStringList; }
            set { _cellVerticalAlignmentStringList = value; }
        }

        /// <summary>
        /// Gets or sets the ControlMargin
        /// </summary>
        /// <value>
        /// The ControlMargin
        /// </value>
        public double ControlMargin
        {
            get
            {
                // Only the left margin is reported, because the setter always applies the same
                // value to all four sides.
                return this.Margin.Left;
            }

            set
            {
                this.Margin = new System.Windows.Thickness(value);
            }
        }

        /// <summary>
        /// Gets or sets the row span list.
        /// </summary>
        /// <value>
        /// The row span list.
        /// </value>
        public List<int> RowSpanList
        {
            get { return _rowSpanList; }
            set { _rowSpanList = value; }
        }

        /// <summary>
        /// Gets or sets the column span list.
        /// </summary>
        /// <value>
        /// The column span list.
        /// </value>
        public List<int> ColumnSpanList
        {
            get { return _columnSpanList; }
            set { _columnSpanList = value; }
        }

        /// <summary>
        /// Gets or sets the dependency controls list.
        /// </summary>
        /// <value>
        /// The dependency controls list.
        /// </value>
        public CameraControlCollection Dependency
        {
            get
            {
                return _dependencyControlList;
            }

            set
            {
                _dependencyControlList = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableContainer"/> class.
        /// </summary>
        public TableContainer()
        {
            this.InitializeComponent();
            _requiredChildren = new List<string>();
            _children = new List<ControlPositionInfo>();
            _cellVerticalAlignment = new Dictionary<ControlPositionInfo, System.Windows.VerticalAlignment>();
            _cellHorizontalAlignment = new Dictionary<ControlPositionInfo, System.Windows.HorizontalAlignment>();
            _cellHorizontalAlignmentStringList = new List<System.Windows.HorizontalAlignment>();
            _cellVerticalAlignmentStringList = new List<System.Windows.VerticalAlignment>();
            _columnSpanList = new List<int>();
            _rowSpanList = new List<int>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableContainer"/> class.
        /// </summary>
        /// <param name="originalControl">The original control.</param>
        internal TableContainer(TableContainer originalControl)
        {
            this.InitializeComponent();
            _requiredChildren = new List<string>();
            _children = new List<ControlPositionInfo>();
            _cellVerticalAlignment = new Dictionary<ControlPositionInfo, System.Windows.VerticalAlignment>();
            _cellHorizontalAlignment = new Dictionary<ControlPositionInfo, System.Windows.HorizontalAlignment>();
            _cellHorizontalAlignmentStringList = new List<System.Windows.HorizontalAlignment>();
            _cellVerticalAlignmentStringList = new List<System.Windows.VerticalAlignment>();
            _columnSpanList = new List<int>();
            _rowSpanList = new List<int>();

            // Control Featurs
            this.SetMapper(originalControl.GetMapper());
            this.SetNameLabelBoldness(originalControl.NameLabelBoldness);
            this.SetVisibility(originalControl.Visibility);
            this.SetControlID(originalControl.ControlID);
            this.SetMin(originalControl.GetMin());
            this.SetMax(originalControl.GetMax());
            this.SetControlNameLabel(originalControl.ControlNameLabel);
            this.SetNameLabelVisibility(originalControl.GetNameLabelVisibility());
            this.SetNameLabelBoldness(originalControl.GetNameLabelBoldness());
            // GetToolTip throws when the source has no tooltip, because it calls ToString on a
            // null ToolTip. The copy then simply keeps no tooltip.
            try
            {
                this.SetToolTip(originalControl.GetToolTip());
            }
            catch (Exception)
            {
            }

            this.SetMaximumControlSize(originalControl.GetMaximumControlSize());
            this.SetMinimumControlSize(originalControl.GetMinimumControlSize());
            this.SetControlHeight(originalControl.GetControlHeight());
            this.SetControlWidth(originalControl.GetControlWidth());
            this.SetRefreshTime(originalControl.GetRefreshTime());
            this.SetMargin(originalControl.GetMargin());

            // These assignments share the source's lists and dictionaries by reference, so
            // changing one table's layout data changes the other's. Resolved children and
            // alignment maps are not shared: they start empty and are filled by this instance's
            // own BuildTable.
            this.Parser = originalControl.Parser;
            this.NumberOfColumns = originalControl.NumberOfColumns;
            this.NumberOfRows = originalControl.NumberOfRows;
            this.ChildrenStringList = originalControl.ChildrenStringList;
            this.ChildrenPositionList = originalControl.ChildrenPositionList;
            this.RowHeights = originalControl.RowHeights;
            this.ColumnWidths = originalControl.ColumnWidths;
            this.CellHorizontalAlignmentStringList = originalControl._cellHorizontalAlignmentStringList;
            this.CellVerticalAlignmentStringList = originalControl._cellVerticalAlignmentStringList;
            this.ShowBorder = originalControl.ShowBorder;
            this.ShowGridLine = originalControl.ShowGridLine;
            this.RowSpanList = originalControl.RowSpanList;
            this.ColumnSpanList = originalControl.ColumnSpanList;
        }

        /// <summary>
        /// Set the Border visibility.
        /// </summary>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        public void SetBorderVisibility(bool visible)
        {
            if (visible == true)
            {
                _borderVisible = true;
                border.BorderThickness = new Thickness(1);
            }
            else
            {
                _borderVisible = false;
                border.BorderThickness = new Thickness(0);
            }
        }

        /// <summary>
        /// Get the Border visibility.
        /// </summary>
        /// <returns></returns>
        public bool GetBorderVisibility()
        {
            return _borderVisible;
        }

        /// <summary>
        /// Builds the table.
        /// </summary>
        /// <param name="childControls">The child controls.</param>
        /// <returns>The flag which inticates the table creation status.</returns>
        /// <exception cref="System.Exception">Problem building Grid layout! + ex.Message</exception>
        public bool BuildTable(CameraControlCollection childControls)
        {
            try
            {
                // Set the column widths.
                if (ColumnWidths != null && ColumnWidths.Count > 0)
                {
                    // Keys outside the range 0 to NumberOfColumns - 1 are ignored. Once any custom
                    // width exists, columns without an entry get Auto. When there are no custom
                    // widths at all, every column gets one star.
                    for (int i = 0; i < _numOfCols; i++)
                    {
                        bool customColumnDefinitionExists = false;
                        foreach (KeyValuePair<int, string> columnDefinitionValue in _colWidths)
                        {
                            KeyValuePair<int, string> columnDefinitionsKeyValue = columnDefinitionValue;
                            if (columnDefinitionsKeyValue.Key == i)
                            {
                                ColumnDefinition colDefinition = new ColumnDefinition();

                                // Matching ignores case, so "AUTO" and "Auto" both give Auto
                                // sizing. Any other text is parsed as pixels with the current
                                // culture. If parsing fails, the column keeps the ColumnDefinition
                                // default of one star.
                                if (columnDefinitionsKeyValue.Value.ToLower() == "*")
                                {
                                    colDefinition.Width = new GridLength(1, GridUnitType.Star);
                                }
                                else if (columnDefinitionsKeyValue.Value.ToLower() == "auto")
                                {
                                    colDefinition.Width = new GridLength(1, GridUnitType.Auto);
                                }
                                else
                                {
                                    double min = 0;
                                    if (double.TryParse(columnDefinitionsKeyValue.Value, out min))
                                    {
                                        colDefinition.Width = new GridLength(min);
                                    }
                                }

                                grid.ColumnDefinitions.Add(colDefinition);
                                customColumnDefinitionExists = true;
                                break;
                            }
                        }

                        if (!customColumnDefinitionExists)
                        {
                            ColumnDefinition colDefinition = new ColumnDefinition();
                            colDefinition.Width = new GridLength(1, GridUnitType.Auto);
                            grid.ColumnDefinitions.Add(colDefinition);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < _numOfCols; i++)
                    {
                        ColumnDefinition colDefinition = new ColumnDefinition();
                        colDefinition.Width = new GridLength(1, GridUnitType.Star);
                        grid.ColumnDefinitions.Add(colDefinition);
                    }
                }

                // Set the row height.
                if (_rowHeights != null && _rowHeights.Count > 0)
                {
                    // Keys outside the range 0 to NumberOfRows - 1 are ignored. Rows without an
                    // entry get Auto when any custom height exists, and star when none do.
                    for (int i = 0; i < _numOfRows; i++)
                    {
                        bool customRowHieght = false;
                        foreach (KeyValuePair<int, string> rowHeight in _rowHeights)
                        {
                            KeyValuePair<int, string> rowHeightKeyValue = rowHeight;
                            if (rowHeightKeyValue.Key == i)
                            {
                                System.Windows.Controls.RowDefinition rowDefinition = new System.Windows.Controls.RowDefinition();

                                // Row heights follow the same rules as column widths. "*" gives
                                // one star, "auto" gives Auto, and a number gives a fixed height.
                                // Unparsable text keeps the default star height.
                                if (rowHeightKeyValue.Value.ToLower() == "*")
                                {
                                    rowDefinition.Height = new GridLength(1, GridUnitType.Star);
                                }
                                else if (rowHeightKeyValue.Value.ToLower() == "auto")
                                {
                                    rowDefinition.Height = new GridLength(1, GridUnitType.Auto);
                                }
                                else
                                {
                                    double min = 0;
                                    if (double.TryParse(rowHeightKeyValue.Value, out min))
                                    {
                                        rowDefinition.Height = new GridLength(min);
                                    }
                                }

                                grid.RowDefinitions.Add(rowDefinition);
                                customRowHieght = true;
                                break;
                            }
                        }

                        if (!customRowHieght)
                        {
                            System.Windows.Controls.RowDefinition rowDefinition = new System.Windows.Controls.RowDefinition();
                            rowDefinition.Height = new GridLength(1, GridUnitType.Auto);
                            grid.RowDefinitions.Add(rowDefinition);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < _numOfRows; i++)
                    {
                        System.Windows.Controls.RowDefinition rowDefinition = new System.Windows.Controls.RowDefinition();
                        rowDefinition.Height = new GridLength(1, GridUnitType.Star);
                        grid.RowDefinitions.Add(rowDefinition);
                    }
                }

                // Create table children.
                if (_children.Count == 0)
                {
                    // Both the name list and the position list must be non-empty. Otherwise the
                    // table is reported unavailable before any child is examined. The position
                    // list is indexed alongside the names, so it must be at least as long.
                    if (_childrenStringList != null && _childrenStringList.Count > 0 && _childrenPositionList != null && _childrenPositionList.Count > 0)
                    {
                        for (int i = 0; i < _childrenStringList.Count; i++)
                        {
                            bool childAdded = false;

                            foreach (ICameraControl controlInItem in childControls)
                            {
                                if (controlInItem == null)
                                {
                                    continue;
                                }

                                // The first control whose ID matches wins, and any later
                                // duplicates are ignored. Null entries in the collection are
                                // skipped. A null name in ChildrenStringList would throw at this
                                // Equals call.
                                if (_childrenStringList[i].Equals(controlInItem.GetControlID()))
                                {
                                    _children.Add(new ControlPositionInfo(controlInItem, _childrenPositionList[i]));
                                    _childrenNameIndex.Add(i);

                                    // The alignment lists are indexed by the same position as
                                    // ChildrenStringList, so each must hold at least as many
                                    // entries as there are child names. A shorter list throws
                                    // here, and the catch block below turns that into the generic
                                    // "Problem building Grid layout!" exception.
                                    System.Windows.HorizontalAlignment horiAlignment = _cellHorizontalAlignmentStringList[i];
                                    System.Windows.VerticalAlignment verAlignment = _cellVerticalAlignmentStringList[i];
                                    // These keys are new ControlPositionInfo instances, separate
                                    // from the one added to _children. The lookups in the
                                    // placement loop find them only through whatever equality
                                    // ControlPositionInfo defines. When a lookup fails, the cell
                                    // falls back to Stretch.
                                    _cellHorizontalAlignment.Add(new ControlPositionInfo(controlInItem, _childrenPositionList[i]), horiAlignment);
                                    _cellVerticalAlignment.Add(new ControlPositionInfo(controlInItem, _childrenPositionList[i]), verAlignment);
                                    childAdded = true;

                                    break;
                                }
                            }

                            if (!childAdded)
                            {
                                // The table counts as incomplete whenever a name has no matching
                                // control, even if a dummy is substituted for it.
                                _isComplete = false;

                                // child is not added need new Dummy object
                                if (_requiredChildren.Contains(_childrenStringList[i]))
                                {
                                    // Debug mode keeps the table usable by substituting a dummy
                                    // for the missing essential child. The true argument marks the
                                    // dummy as standing for a required control.
                                    if (this._parser != null && this._parser.DebugModeEnabled)
                                    {
                                        log.Warn(string.Format("{2}Essential child \"{0}\" was missing from \"{1}\" table container.", _childrenStringList[i], this.ControlID, this.FormattedSerialNumber));
                                        log.Warn(string.Format("{2}Creating dummy child \"{0}\" for \"{1}\" table container.", _childrenStringList[i], this.ControlID, this.FormattedSerialNumber));
                                        BaseClass dummyObject = _parser.CreateDummyControl(_childrenStringList[i], true);

                                        _children.Add(new ControlPositionInfo(dummyObject, _childrenPositionList[i]));
                                        _childrenNameIndex.Add(i);

                                        System.Windows.HorizontalAlignment horiAlignment = _cellHorizontalAlignmentStringList[i];
                                        System.Windows.VerticalAlignment verAlignment = _cellVerticalAlignmentStringList[i];
                                        _cellHorizontalAlignment.Add(new ControlPositionInfo(dummyObject, _childrenPositionList[i]), horiAlignment);
                                        _cellVerticalAlignment.Add(new ControlPositionInfo(dummyObject, _childrenPositionList[i]), verAlignment);
                                    }
                                    else
                                    {
                                        // In non-debug mode, one missing required child withholds
                                        // the whole table. It returns false with the feature
                                        // marked unavailable, and no dummy is created.
                                        log.Warn(string.Format("{2}Essential child \"{0}\" was missing from \"{1}\" table control. Returning empty table.", _childrenStringList[i], this.ControlID, this.FormattedSerialNumber));
                                        this._featureAvailable = false;
                                        return false;
                                    }
                                }
                                else
                                {
                                    // A missing optional child gets a dummy only in debug mode.
                                    // Otherwise it is skipped without a log entry, and its cell
                                    // stays empty.
                                    if (this._parser != null && this._parser.DebugModeEnabled)
                                    {
                                        log.Warn(string.Format("{2}Creating dummy child \"{0}\" for \"{1}\" table container.", _childrenStringList[i], this.ControlID, this.FormattedSerialNumber));
                                        BaseClass dummyObject = _parser.CreateDummyControl(_childrenStringList[i], false);

                                        _children.Add(new ControlPositionInfo(dummyObject, _childrenPositionList[i]));
                                        _childrenNameIndex.Add(i);

                                        System.Windows.HorizontalAlignment horiAlignment = _cellHorizontalAlignmentStringList[i];
                                        System.Windows.VerticalAlignment verAlignment = _cellVerticalAlignmentStringList[i];
                                        _cellHorizontalAlignment.Add(new ControlPositionInfo(dummyObject, _childrenPositionList[i]), horiAlignment);
                                        _cellVerticalAlignment.Add(new ControlPositionInfo(dummyObject, _childrenPositionList[i]), verAlignment);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        this._featureAvailable = false;
                        return false;
                    }
                }

                for (int i = 0; i < _children.Count; i++)
                {
                    ControlPositionInfo childControl = _children[i];
                    // The cast requires every child control to be a UserControl; any other type
                    // throws InvalidCastException, which the catch block wraps. A null control is
                    // skipped and gets no cell.
                    UserControl currentElement = (UserControl)childControl.CameraControl;

                    if (currentElement == null)
                    {
                        continue;
                    }

                    // A WPF element can have only one logical parent, so adding an already
                    // parented control to the grid would fail. In that case the parser's control
                    // registered under the same ID is placed instead. The row, column, alignment
                    // and span settings below are applied to that replacement.
                    if (currentElement.Parent != null)
                    {
                        UserControl referenceControl = this.Parser.GetControlByName(childControl.CameraControl.GetControlID());
                        currentElement = referenceControl;
                    }

                    // Setting the cell positions.
                    Grid.SetRow(currentElement, childControl.Position.rowIndex);
                    Grid.SetColumn(currentElement, childControl.Position.colIndex);
                    // Stretch is the fallback whenever no alignment was recorded for this child.
                    System.Windows.HorizontalAlignment horiAlignment = System.Windows.HorizontalAlignment.Stretch;
                    if (_cellHorizontalAlignment.TryGetValue(childControl, out horiAlignment))
                    {
                        currentElement.HorizontalAlignment = horiAlignment;
                    }
                    else
                    {
                        currentElement.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                    }

                    System.Windows.VerticalAlignment verAlignment = System.Windows.VerticalAlignment.Stretch;
                    if (_cellVerticalAlignment.TryGetValue(childControl, out verAlignment))
                    {
                        currentElement.VerticalAlignment = verAlignment;
                    }
                    else
                    {
                        currentElement.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                    }

                    // The span lists are indexed by the child's position in ChildrenStringList,
                    // so skipped names do not shift later children. A span list shorter than
                    // ChildrenStringList throws here.
                    Grid.SetRowSpan(currentElement, _rowSpanList[_childrenNameIndex[i]]);
                    Grid.SetColumnSpan(currentElement, _columnSpanList[_childrenNameIndex[i]]);

                    grid.Children.Add(currentElement);
                }

                // An empty grid is withheld only when a parser exists and debug mode is off. With
                // no parser, or in debug mode, an empty table is still returned as available.
                if (grid.Children.Count == 0)
                {
                    if (this._parser != null && this._parser.DebugModeEnabled == false)
                    {
                        log.Debug(string.Format("{1}Empty table container \"{0}\" is not returned due to Debug Flag = false", this.ControlID, this.FormattedSerialNumber));
                        this._featureAvailable = false;
                        return false;
                    }
                }

                // The feature is marked available only when construction reaches this point
                // without an early return or an exception.
                this._featureAvailable = true;
                return true;
            }
            catch (Exception ex)
            {
                this._featureAvailable = false;
                log.Error(string.Format("{0}Problem building grid layout.", this.FormattedSerialNumber), ex);
                // Callers receive a plain Exception carrying only the inner message. The original
                // exception, with its stack trace, is preserved only in the log entry written just
                // above.
                throw new Exception("Problem building Grid layout! " + ex.Message);
            }
        }

        /// <summary>
        /// Sets the tool tip
        /// </summary>
        /// <param name="tooltip">The tool tip.</param>
        public override void SetToolTip(string tooltip)
        {
            grid.ToolTip = tooltip;
        }

        /// <param name="nameLabel">The name label.</param>
        /// <summary>
        /// Sets the control name label.
        /// </summary>
        public override void SetControlNameLabel(string nameLabel)
        {
            // A null label leaves the current content unchanged instead of clearing it.
            if (nameLabel != null)
            {
                this.nameLabel.Content = nameLabel;
            }
        }

        /// <param name="visibility">The visibility.</param>
        /// <summary>
        /// Sets the name label visibility.
        /// </summary>
        public override void SetNameLabelVisibility(Visibility visibility)
        {
            nameLabel.Visibility = visibility;
        }

        /// <param name="seconds">The seconds.</param>
        /// <summary>
        /// Sets the refresh time.
        /// </summary>
        public override void SetRefreshTime(int seconds)
        {
            _refreshTime = seconds;
            if (_refreshTime > 0)
            {
                _timer = new System.Windows.Forms.Timer();
                // A Windows Forms timer interval is in milliseconds, so a value of 1000 refreshes
                // once per second. Ticks run on the UI thread, which lets Refresh touch child
                // controls directly. A value of zero or less starts no timer.
                _timer.Interval = _refreshTime;
                _timer.Tick += new EventHandler(this.timer_Tick);
                _timer.Start();
            }
        }

        /// <summary>
        /// Handles the Tick event of the timer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void timer_Tick(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Refreshes all children of the container.
        /// </summary>
        public override void Refresh()
        {
            if (_children != null && _children.Count > 0)
            {
                foreach (ControlPositionInfo child in _children)
                {
                    // Every child is refreshed on each tick, including dummy controls. A child
                    // whose CameraControl is null would throw here.
                    child.CameraControl.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets the tool tip
        /// </summary>
        public override string GetToolTip()
        {
            // This throws NullReferenceException when no tooltip has been set.
            return grid.ToolTip.ToString();
        }

        /// <summary>
        /// Gets the name of the control name label.
        /// </summary>
        public override string GetControlNameLabel()
        {
            return this.ControlNameLabel;
        }

        /// <summary>
        /// Gets the name label visibility.
        /// </summary>
        /// <returns>the visibility</returns>
        public override Visibility GetNameLabelVisibility()
        {
            return this.nameLabel.Visibility;
        }

        /// <summary>
        /// Gets the visibility.
        /// </summary>
        /// <returns>the visibility.</returns>
        public override Visibility GetVisibility()
        {
            return this.Visibility;
        }

        /// <summary>
        /// Gets the node to control.
        /// </summary>
        public override string GetNodeToControl()
        {
            // A table binds no node of its own. Only its children connect to nodes.
            return string.Empty;
        }

        /// <param name="nodemap">The nodemap.</param>
        /// <param name="nodename">The nodename.</param>
        /// <param name="namelabel">The name label.</param>
        /// <summary>
        /// Connects control to the node they refer to.
        /// </summary>
        public override void Connect(INodeMap nodemap, string nodename, string namelabel = "")
        {
        }

        /// <summary>
        /// Disconnects the control node from the parent nodemap.
        /// </summary>
        public override void Disconnect()
        {
            // The timer is stopped before the children are disconnected, so no refresh tick
            // reaches a child that is being torn down.
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
            }

            if (_children != null && _children.Count > 0)
            {
                foreach (ControlPositionInfo childCameraControl in _children)
                {
                    // Exceptions from each child are swallowed, so one failing child does not stop
                    // the remaining children from disconnecting.
                    try
                    {
                        if (childCameraControl.CameraControl != null)
                        {
                            childCameraControl.CameraControl.Disconnect();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
