using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using SpinnakerNET;
using SpinnakerNET.GenApi;

namespace SpinnakerNET.GUI.WinFormControls
{
    internal class PropertyGridControl : UserControl
    {
        #region Windows UI Controls
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ContextMenuStrip contextMenuNodeInformation;
        private System.Windows.Forms.ToolStripMenuItem nodeInformationToolStripMenuItem;
        #endregion

        #region Member Variables
        private PropertyBag _bag;
        private SpinnakerNET.GenApi.NodeMap _map;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first search refresh is never throttled.
        /// </summary>
        private DateTime _previousKeyStroke;
        private System.Windows.Forms.Timer _UIUnderEditing;
        private GridItem _oldItem;
        private NodeInformationControl _nodeInformationControl;
        private System.Windows.Window _nodeInformationControlWindow;

        private System.ComponentModel.IContainer components = null;
        public SpinnakerNET.GenApi.Visibility _visibility = SpinnakerNET.GenApi.Visibility.Beginner;
        private bool _refresh = true;
        private string _searchText = "";
        private bool _userIsEditing = false;
        private PropertySpec _currentSelectedItem = null;
        private bool _nodeWindowClosed = false;
        private int _level = 0;
        #endregion

        #region Properties

        public SpinnakerNET.GenApi.Visibility NodeVisibility
        {
            get { return _visibility; }
            set { _visibility = value; }
        }

        public string KeyWords
        {
            get
            {
                // Lower-cased so callers can match case-insensitively.
                if (_searchText.Length == 0)
                {
                    return string.Empty;
                }
                else
                {
                    return _searchText.ToLower();
                }
            }
            set
            {
                _searchText = value;
                TextChanged();
            }
        }

        public PropertyGrid Grid
        {
            get { return propertyGrid1; }
        }

        public PropertySort SortMethod
        {
            get { return propertyGrid1.PropertySort; }
            set { propertyGrid1.PropertySort = value; }
        }
        #endregion

        #region Constructor and Destructor

        // Constructor runs once on startup (before form loading)
        public PropertyGridControl()
        {
            // Initalize Main UI components
            InitializeComponent();

            // Initalize Timer for UserIsEditing time control
            _UIUnderEditing = new Timer();
            // The editing flag clears 7 s after the last UserIsEditing call.
            _UIUnderEditing.Interval = 7000; // milliseconds
            _UIUnderEditing.Tick += UIUnderEditing_Tick;

            // Initalize Property Bag for listing nodes to the Property Grid control
            _bag = new PropertyBag(this);

            // Initialize the Node Information control
            _nodeInformationControl = new NodeInformationControl();
            InitializeNodeInformationWindow();
        }

        internal void DeinitializeNodeInformationWindow()
        {
            try
            {
                // Close on an already closed window is tolerated here; any exception is discarded.
                _nodeInformationControlWindow.Close();
            }
            catch (Exception) { }
        }

        private void InitializeNodeInformationWindow()
        {
            _nodeInformationControlWindow = new Window();
            System.Windows.Controls.DockPanel dockPanel = new System.Windows.Controls.DockPanel();
            WindowsFormsHost host = new WindowsFormsHost();

            host.Child = _nodeInformationControl;
            dockPanel.LastChildFill = true;
            dockPanel.Children.Add(host);

            _nodeInformationControlWindow.Content = dockPanel;
            _nodeInformationControlWindow.Title = "Node Information";
            _nodeInformationControlWindow.Width = 250;
            _nodeInformationControlWindow.Height = 330;
            _nodeInformationControlWindow.ResizeMode = System.Windows.ResizeMode.CanResizeWithGrip;
            _nodeInformationControlWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // The flag tells the menu handler to build a new window next time.
            _nodeInformationControlWindow.Closing += _nodeInformationControlWindow_Closing;
        }

        private void _nodeInformationControlWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _nodeWindowClosed = true;
        }
        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.contextMenuNodeInformation = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.nodeInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.contextMenuNodeInformation.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.ContextMenuStrip = this.contextMenuNodeInformation;
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.Location = new System.Drawing.Point(3, 3);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(301, 465);
            this.propertyGrid1.TabIndex = 3;
            this.propertyGrid1.ToolbarVisible = false;
            this.propertyGrid1.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.propertyGrid1_SelectedGridItemChanged);
            this.propertyGrid1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.propertyGrid1_MouseClick);
            // 
            // contextMenuNodeInformation
            // 
            this.contextMenuNodeInformation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.nodeInformationToolStripMenuItem});
            this.contextMenuNodeInformation.Name = "contextMenuNodeInformation";
            this.contextMenuNodeInformation.Size = new System.Drawing.Size(179, 26);
            // 
            // nodeInformationToolStripMenuItem
            // 
            this.nodeInformationToolStripMenuItem.Name = "nodeInformationToolStripMenuItem";
            this.nodeInformationToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.nodeInformationToolStripMenuItem.Text = "Node Information...";
            this.nodeInformationToolStripMenuItem.Click += new System.EventHandler(this.nodeInformationToolStripMenuItem_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanel1.Controls.Add(this.propertyGrid1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(307, 471);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // PropertyGridControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "PropertyGridControl";
            this.Size = new System.Drawing.Size(307, 471);
            this.Load += new System.EventHandler(this.PropertyGridControl_Load);
            this.contextMenuNodeInformation.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Custom Member Methods

        public void EnablePropertyGridControls()
        {
            Enabled = true;
        }


        public void DisablePropertyGridControls()
        {
            // Clearing SelectedObject first empties the grid so no stale values stay visible while
            // disabled.
            propertyGrid1.SelectedObject = null;
            Enabled = false;
        }


        /// <summary>
        /// Configure this control for the specified camera
        /// </summary>
        public bool Connect(SpinnakerNET.GenApi.NodeMap nodeMap)
        {
            try
            {
                // _map is assigned before anything can fail, so after a false return it still
                // refers to the new map.
                _map = nodeMap;

                // If the map is not an IDeviceInfo, "as" yields null. The next line then throws,
                // and Connect returns false before the bag is built.
                IDeviceInfo deviceInfo = _map as IDeviceInfo;
                Debug.WriteLine("Using GenApi " + deviceInfo.GenApiVersion);
                Debug.WriteLine("");

                _bag.Properties.Clear();
                _level = 0;
                CreatePropertyBag(_map["Root"] as ICategory, _bag, "");

                Grid.SelectedObject = _bag;
                Grid.SelectedGridItemChanged += Grid_SelectedGridItemChanged;

                // Every connect forces Guru visibility, whatever NodeVisibility held, and rebuilds
                // the bag a second time.
                SetVisibility(SpinnakerNET.GenApi.Visibility.Guru);

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        private void Grid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            // Records the new selection, but only when something was selected before. The first
            // selection after the grid is filled is not recorded.
            if (e.OldSelection != null)
                _oldItem = e.NewSelection;
        }

        public void RefreshProperties()
        {
            try
            {
                // The bag is cleared before rebuilding, so a failure part way leaves a partial
                // list. With no map connected the exception is swallowed and the grid ends up
                // empty.
                _bag.Properties.Clear();
                _level = 0;
                CreatePropertyBag(_map["Root"] as ICategory, _bag, "");
                // Reassigning SelectedObject makes the grid re-read the bag.
                Grid.SelectedObject = _bag;
            }
            catch (Exception e) { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void PropertyGridControl_Load(object sender, EventArgs e)
        {
            // The bag's get/set handlers are attached only at Load. Before that, grid reads and
            // writes are not routed to the camera.
            _bag.GetValue += bag_GetValue;
            _bag.SetValue += bag_SetValue;
        }

        public void SetSortMethod(PropertySort sortMethod)
        {
            SortMethod = sortMethod;
            RefreshProperties();
        }

        public void SetVisibility(SpinnakerNET.GenApi.Visibility visibility)
        {
            _visibility = visibility;

            RefreshProperties();
        }

        /// <summary>
        /// Updates properties only when changes occur
        /// </summary>
        public void Poll(int interval)
        {
            if (_map != null)
            {
                try
                {
                    // No-op before Connect; polling errors are swallowed.
                    _map.Poll(interval);
                }
                catch (Exception ex_unused)
                { }
            }
        }

        private void TextChanged()
        {
            var time = DateTime.Now - _previousKeyStroke;
            var speed = new TimeSpan(0, 0, 0, 0, 50);

            // Refreshes are throttled to one per 50 ms while search text is non-empty; clearing
            // the search always refreshes. _previousKeyStroke moves only on a refresh. So
            // keystrokes at 0, 30 and 60 ms refresh at 0 and 60 and skip 30.
            if ((time < speed) && _searchText.Length > 0)
                return;

            _previousKeyStroke = DateTime.Now;

            Grid.Refresh();
            Grid.ExpandAllGridItems();
        }

        public void ExpandGroup(PropertyGrid propertyGrid, string groupName)
        {
            // Locates the all levels from SelectedGridItem
            GridItem selectedItem = propertyGrid.SelectedGridItem;

            // Requires a selected grid item, since its Parent is read before any null test. The
            // walk ends at the root item.
            while (selectedItem.Parent != null)
            {
                selectedItem = selectedItem.Parent;
            }

            // Selects a certain group from the Grid
            if (selectedItem != null)
            {
                foreach (GridItem g in selectedItem.GridItems)
                {
                    // Locates the group to Expand
                    if (g.GridItemType == GridItemType.Category &&
                        g.Label == groupName)
                    {
                        // Expand the group
                        g.Expanded = true;
                    }
                    else
                    {
                        // Only the matching category stays open; every other top-level item is
                        // collapsed.
                        g.Expanded = false;
                    }
                }
            }
        }

        void CreatePropertyBag(ICategory category, PropertyBag bag, string nodeCategory)
        {
            // _level is shared by the whole recursion. The root call raises it to 1, so categories
            // directly under Root are descended into (level 2). Categories nested deeper fail the
            // check at 366 and are skipped with all their nodes. It has to be back at 0 when the
            // root call returns, or the next rebuild would skip every subcategory.
            _level += 1;
            string padding = new string(' ', (int)2);
            foreach (IValue value in category.Features)
            {
                if (value is ICategory)
                {
                    if (_level <= 1)
                    CreatePropertyBag(value as ICategory, bag, value.DisplayName);
                    continue;
                }

                // Unimplemented nodes are left out entirely.
                if (!value.IsImplemented) continue;

                // These are exact type comparisons, so a node whose runtime type derives from one
                // of these classes falls through to the "Ignoring unknown node" branch.
                if (value.GetType() == typeof(StringReg))
                {
                    try
                    {
                        IString node = value.NodeMap.GetNode<IString>(value.Name);
                        string valueText = "";
                        // If the value can't be read, the property is still listed with an empty
                        // string. The same pattern below lists unreadable numbers as 0 and
                        // booleans as false.
                        try { valueText = node.Value; }
                        catch (Exception e) { }
                        bag.Properties.Add(new PropertySpec(
                            node.DisplayName,
                            node.Name,
                            PropertySpec.NodeType.IString,
                            value.Visibility,
                            typeof(System.String),
                            nodeCategory,
                            node.Description,
                            valueText,
                            !node.IsWritable));
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine("<Error Reading {0}>!", value.Name);
                    }
                }
                else if (value.GetType() == typeof(Enumeration))
                {
                    try
                    {
                        IEnum node = value.NodeMap.GetNode<IEnum>(value.Name);

                        PropertySpecOptions enumOption = new PropertySpecOptions(
                            node.DisplayName,
                            node.Name,
                            PropertySpec.NodeType.IEnum,
                            value.Visibility,
                            nodeCategory,
                            node.Description,
                            typeof(ComboBoxConverter),
                            value.NodeMap);

                        if (node.Symbolics != null)
                        {
                            for (int i = 0; i < node.Symbolics.Length; i++)
                            {
                                // Entries keep the order the node lists them in.
                                enumOption.ValuesList.Add(node.Symbolics[i]);
                            }
                        }

                        bag.Properties.Add(enumOption);
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine("<Error Reading {0}>!", value.Name);
                    }
                }
                else if (value.GetType() == typeof(Float))
                {
                    try
                    {
                        IFloat node = value.NodeMap.GetNode<IFloat>(value.Name);
                        string unitString = string.Format("{0}", node.Unit.Length > 0 ? "(" + node.Unit + ")" : "");
                        // The unit is appended to the shown name, e.g. "Exposure Time" with unit
                        // "us" gives "Exposure Time (us)". With no unit it gives "Exposure Time "
                        // with a trailing space. Get and set always look nodes up by Name, never
                        // by this label.
                        string propertyName = string.Format("{0} {1}", node.DisplayName, node.Unit.Length > 0 ? unitString : "");

                        double valueDouble = 0;
                        // The double is narrowed to float at 447 and again in bag_GetValue, so the
                        // grid holds about 7 significant digits.
                        try { valueDouble = node.Value; }
                        catch (Exception e) { }

                        bag.Properties.Add(new PropertySpec(
                            propertyName,
                            node.Name,
                            PropertySpec.NodeType.IFloat,
                            value.Visibility,
                            typeof(System.Single),
                            nodeCategory,
                            node.Description,
                            (float)valueDouble,
                            typeof(ValueEditor),
                            "",
                            !node.IsWritable,
                            value.NodeMap));
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine("<Error Reading {0}>!", value.Name);
                    }
                }
                else if (value.GetType() == typeof(Integer))
                {
                    try
                    {
                        IInteger node = value.NodeMap.GetNode<IInteger>(value.Name);

                        long valueInt = 0;
                        try { valueInt = node.Value; }
                        catch (Exception e) { }

                        bag.Properties.Add(new PropertySpec(
                            node.DisplayName,
                            node.Name,
                            PropertySpec.NodeType.IInteger,
                            value.Visibility,
                            typeof(System.Int32),
                            nodeCategory,
                            node.Description,
                            FormatString(node.DisplayName, (int)valueInt),
                            typeof(ValueEditor),
                            "",
                            !node.IsWritable,
                            value.NodeMap));
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine("<Error Reading {0}>!", value.Name);
                    }
                }
                else if (value.GetType() == typeof(BoolNode))
                {
                    try
                    {
                        IBool node = value.NodeMap.GetNode<IBool>(value.Name);

                        bool valueBool = false;
                        try { valueBool = node.Value; }
                        catch (Exception e) { }
                        
                        bag.Properties.Add(new PropertySpec(
                            node.DisplayName,
                            node.Name,
                            PropertySpec.NodeType.IBool,
                            value.Visibility,
                            typeof(System.Boolean),
                            nodeCategory,
                            node.Description,
                            valueBool,
                            !node.IsWritable));
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine("<Error Reading {0}>!", value.Name);
                    }
                }
                else if (value.GetType() == typeof(Command))
                {
                    // Unlike the other branches this one has no try, so a failure here ends the
                    // whole build. The caller's catch then leaves the bag holding only the
                    // properties added so far.
                    var node = value.NodeMap.GetNode<ICommand>(value.Name);

                    bag.Properties.Add(new PropertySpec(
                        node.DisplayName,
                        node.Name,
                        PropertySpec.NodeType.ICommand,
                        value.Visibility,
                        typeof(System.String),
                        nodeCategory,
                        node.Description,
                        "Command",
                        typeof(ValueEditor),
                        "",
                        false,
                        value.NodeMap));
                }
                else
                {
                    string s = string.Format("Ignoring unknown node: {0}.", value.DisplayName);
                    Debug.WriteLine(s);
                }
            }

            _level -= 1;
        }

        private void Node_Updated(SpinnakerNET.GenApi.INode node)
        {
            if (_userIsEditing) return;
        }

        private PropertySpec FindPropertySpecFromName(string nodeName)
        {
            PropertySpec result = null;

            foreach (PropertySpec p in _bag.Properties)
            {
                // Compare node names in lower case
                if (p.InternalName.ToLower().Contains(nodeName.ToLower()))
                {
                    result = p;
                    break;
                }
            }

            return result;
        }

        void bag_SetValue(object sender, PropertySpecEventArgs e)
        {
            try
            {
                var node = _map.GetNode<IValue>(e.Property.InternalName);
                // Read-only nodes are ignored silently, whatever value the grid sent.
                if (node.IsWritable == false)
                {
                    // Don't try to set a read-only property.
                    return;
                }

                switch (e.Property.InterfaceType)
                {
                    case PropertySpec.NodeType.IEnum:
                        var nodeIEnum = _map.GetNode<IEnum>(e.Property.InternalName);
                        nodeIEnum.Value = (EnumValue)e.Value.ToString();
                        break;

                    case PropertySpec.NodeType.IInteger:
                        var nodeIInteger = _map.GetNode<IInteger>(e.Property.InternalName);

                        bool isDone = false;
                        int count = 0;
                        // Up to three attempts, each failure logged with its count (0, 1, 2).
                        // After the third the value is dropped without notice. Text that int.Parse
                        // rejects fails all three times.
                        while (!isDone)
                        {
                            try
                            {
                                nodeIInteger.Value = int.Parse(e.Value.ToString());
                                isDone = true;
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteLine(string.Format("Problem setting property {0}. Count = {1}", nodeIInteger.DisplayName, count));
                                count += 1;
                                if (count >= 3)
                                {
                                    isDone = true;
                                }
                                continue;
                            }
                        }
                        break;

                    case PropertySpec.NodeType.IFloat:
                        var nodeIFloat = _map.GetNode<IFloat>(e.Property.InternalName);

                        // A boxed value can only be unboxed to its exact type, so a boxed Int32
                        // must be cast to int. Casting it straight to float would throw
                        // InvalidCastException, and so would any other boxed type reaching line
                        // 617.
                        Type type = e.Value.GetType();
                        if (type.Name == "Int32")
                        {
                            nodeIFloat.Value = (int)e.Value;
                        }
                        else
                        {
                            nodeIFloat.Value = (float)e.Value;
                        }
                        break;

                    case PropertySpec.NodeType.ICommand:
                        var command = _map.GetNode<ICommand>(e.Property.InternalName);
                        command.Execute();
                        break;

                    case PropertySpec.NodeType.IBool:
                        var nodeIBool = _map.GetNode<IBool>(e.Property.InternalName);

                        nodeIBool.Value = (Boolean)e.Value;
                        break;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        void bag_GetValue(object sender, PropertySpecEventArgs e)
        {
            if (_refresh == false) return;
            try
            {
                IValue node = _map.GetNode<IValue>(e.Property.InternalName);

                // Unreadable nodes return without touching e.Value or IsReadOnly, so the grid
                // keeps whatever the bag last held.
                if (!node.IsReadable) { return; }

                switch (e.Property.InterfaceType)
                {
                    case PropertySpec.NodeType.IBool:
                        var nodeIBool = _map.GetNode<IBool>(e.Property.InternalName);

                        // Writability is re-read on every get, so the read-only flag follows the
                        // node's current state, not its state when the bag was built.
                        e.Property.IsReadOnly = !nodeIBool.IsWritable;
                        e.Value = nodeIBool.Value;
                        break;
                    case PropertySpec.NodeType.ICommand:
                        var nodeICommand = _map.GetNode<ICommand>(e.Property.InternalName);

                        e.Property.IsReadOnly = !nodeICommand.IsWritable;
                        // Commands have no value; the grid always shows this fixed text in place
                        // of the "Command" set when the bag was built.
                        e.Value = "Execute...";
                        break;
                    case PropertySpec.NodeType.IEnum:
                        var nodeIEnum = _map.GetNode<IEnum>(e.Property.InternalName);

                        e.Property.IsReadOnly = !nodeIEnum.IsWritable;
                        e.Value = nodeIEnum.Value.String;
                        break;
                    case PropertySpec.NodeType.IFloat:
                        var nodeIFloat = _map.GetNode<IFloat>(e.Property.InternalName);

                        e.Property.IsReadOnly = !nodeIFloat.IsWritable;
                        e.Value = (float)nodeIFloat.Value;
                        break;
                    case PropertySpec.NodeType.IInteger:
                        var nodeIInteger = _map.GetNode<IInteger>(e.Property.InternalName);

                        e.Property.IsReadOnly = !nodeIInteger.IsWritable;
                        e.Value = FormatString(nodeIInteger.DisplayName, nodeIInteger.Value);
                        break;
                    case PropertySpec.NodeType.IString:
                        var nodeIString = _map.GetNode<IString>(e.Property.InternalName);

                        e.Property.IsReadOnly = !nodeIString.IsWritable;
                        e.Value = nodeIString.Value;
                        break;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// nodename is not used; the result is the plain decimal text, e.g. 1024 gives "1024". The
        /// build and the get path both use it, so integers always display the same way.
        /// </summary>
        string FormatString(string nodename, long input)
        {
            return input.ToString();
        }

        // Role: Get the grid width minus the label width
        public int GetGridLabelWidth()
        {
            // Get the internal GridView field of the PropertyGrid
            object pgGridView = typeof(PropertyGrid).InvokeMember(
            "gridView",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                null, propertyGrid1, null);


            // Get the GridView.InternalLabelWidth property value
         
            BindingFlags InstanceNonPublic = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            // Get the GridView's type
            Type pgGridViewType = pgGridView.GetType();

            // Get the InternalLabelWidth property descriptor
            PropertyInfo pgGridViewLabelWidthPI = pgGridViewType.GetProperty(
            "InternalLabelWidth",
            InstanceNonPublic);
       
            // Get the property value
            object pgGridViewLabelWidth = pgGridViewLabelWidthPI.GetValue(
            pgGridView,
            BindingFlags.GetProperty,
            null, null, null);

            // This is the width of the value column, not of the labels. E.g. a 301 px grid with
            // 150 px labels gives 151. It depends on the non-public gridView field and
            // InternalLabelWidth property of PropertyGrid; if either is absent, this throws.
            return ((propertyGrid1.Width) - (int)pgGridViewLabelWidth);      
        }

        public void UserIsEditing()
        {
            _userIsEditing = true;
            // Starting an already running WinForms Timer does not reset its countdown, so it is
            // stopped first. Each call then pushes the deadline a full 7 s out.
            if (_UIUnderEditing.Enabled == true)
            {
                _UIUnderEditing.Stop();
            }
            _UIUnderEditing.Start();
        }

        private void UIUnderEditing_Tick(object sender, EventArgs e)
        {
            _userIsEditing = false;
            _UIUnderEditing.Stop();
        }

        //------------------------------------------------------------------------------
        // Method:      FindFocusedControl
        // Description: Recursively descends thru the last active control chain to find the
        //              control that currently has the focus.  Uses the fact that controls
        //              may maintain an active host chain that descends into their child controls.
        //              This method descends until there is no active control.  The conclusion is
        //              that the last active control in the chain must be the control
        //              that most recently posted a WM_SETFOCUS
        //
        //------------------------------------------------------------------------------
        public static Control FindFocusedControl(Control control)
        {
            // A control that isn't a ContainerControl is returned as is. A container with no
            // active control yields null, not the container.
            var container = control as ContainerControl;
            while (container != null)
            {
                control = container.ActiveControl;
                container = control as ContainerControl;
            }
            return control;
        }
        #endregion

        #region UI Control Methods

        private void nodeInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Does nothing until a property has been selected.
            if(_currentSelectedItem != null)
            {
                IValue node = _map.GetNode<SpinnakerNET.GenApi.IValue>(_currentSelectedItem.InternalName);
                _nodeInformationControl.UpdateNodeInformation(node);

                // A closed WPF Window cannot be shown again (Show throws
                // InvalidOperationException), so after a close a new window is built around the
                // same information control.
                if (_nodeWindowClosed == false)
                {
                    _nodeInformationControlWindow.Show();
                }
                else
                {
                    InitializeNodeInformationWindow();
                    _nodeInformationControlWindow.Show();
                    _nodeWindowClosed = false;
                }
            }
        }

        private void propertyGrid1_MouseClick(object sender, MouseEventArgs e)
        {
            // Category rows have no PropertyDescriptor, so the menu opens only over a property.
            // The screen cursor position is converted to this control's coordinates.
            if (e.Button == MouseButtons.Right && propertyGrid1.SelectedGridItem != null &&
                propertyGrid1.SelectedGridItem.PropertyDescriptor != null)
            {
                contextMenuNodeInformation.Show(this, this.PointToClient(Cursor.Position));
            }
        }

        private void propertyGrid1_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            PropertyGrid properyGrid = sender as PropertyGrid;

            // Get the currently selected grid item
            GridItem gridItem = Grid.SelectedGridItem;

            // Get the currently selected property
            GridItem selectedProperty = gridItem;
            if (selectedProperty != null)
            {
                // A direct cast: the grid must only show PropertyBag items, or this throws
                // InvalidCastException. A null descriptor, as for categories, passes through and
                // is skipped below.
                PropertyBag.PropertySpecDescriptor descriptorProp =
                        (PropertyBag.PropertySpecDescriptor)selectedProperty.PropertyDescriptor;


                if (descriptorProp != null)
                {
                    _currentSelectedItem = descriptorProp.GetItem();

                    // Need to refresh the Node Information window to display information from 
                    // newly selected property.
                    if(_nodeWindowClosed == false && _nodeInformationControlWindow.IsVisible == true)
                    {
                        IValue node = _map.GetNode<SpinnakerNET.GenApi.IValue>(_currentSelectedItem.InternalName);
                        _nodeInformationControl.UpdateNodeInformation(node);
                    }
                }
            }
        }
        #endregion
    }
}
