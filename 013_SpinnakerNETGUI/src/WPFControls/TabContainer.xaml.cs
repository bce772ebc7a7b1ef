using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace SpinnakerNET.GUI.WPFControls
{
    #region Struct definitions
    // Please note that row and col are 1-based index, i.e. first item's index would be row=1, col=1
    // These values would also be corresponding to the Grid.Row, Grid.Col values of the item placed under Grid.
    internal struct ItemPosition
    {
        public ItemPosition(int row, int col)
        {
            rowIndex = row;
            colIndex = col;
        }
        public int rowIndex;
        public int colIndex;
    }
    internal struct ControlPositionInfo
    {
        public ControlPositionInfo(ICameraControl control, ItemPosition position)
        {
            this.CameraControl = control;
            this.Position = position;
        }
        public ICameraControl CameraControl;
        public ItemPosition Position;
    }
    #endregion

    /// <summary>
    /// A container for tab controls.
    /// </summary>
    public sealed partial class TabContainer : BaseClass
    {
        private CameraControlCollection _children;
        private List<String> _childrenStringList;
        private List<String> _tabNameList;
        private List<int> _childrenIndexList;
        private XMLParser _parser;
        private Dock _tabOrientation = Dock.Left;
        private List<String> _requiredChildren;
        private List<int> _childrenNameIndex = new List<int>();

        /// <summary>
        /// Define a static log4net logger.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(TabContainer));

        #region Public properties
        /// <summary>
        /// If all requiredChildren are found for this container - return true, otherwise false.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return _isComplete;
            }
        }
        private bool _isComplete = true;

        /// <summary>
        /// List of children which are supposed to be populated in this container.
        /// If we find all these items in the camera's node tree then this container will be built,
        /// otherwise it will not be built.
        /// </summary>
        internal List<String> RequiredChildren
        {
            get
            {
                return _requiredChildren;
            }
            set
            {
                _requiredChildren = value;
            }
        }

        /// <summary>
        /// Enables useful developer debugging support from this container.
        /// For instance, if required children are not available, we would build this container with
        /// NotAvailable controls instead of throwing errors.
        /// </summary>
        internal XMLParser Parser
        {
            get
            {
                return _parser;
            }
            set
            {
                _parser = value;
            }
        }

        /// <summary>
        /// Property to set/get tab orientation.
        /// Valid values: Left, Top, Right, Bottom; searches resource dictionary for compatible style on Set.
        /// </summary>
        public Dock TabOrientation
        {
            get
            {
                return _tabOrientation;
            }
            set
            {
                _tabOrientation = value;
                // The setter applies the style at once, so the control's resources must already be
                // available when it is called.
                SetTabOrientation(_tabOrientation);
            }
        }

        /// <summary>
        /// List of child control names for this container.
        /// </summary>
        public List<String> ChildrenStringList
        {
            get
            {
                return _childrenStringList;
            }
            set
            {
                _childrenStringList = value;
            }
        }

        /// <summary>
        /// List of names of individual tabs.
        /// </summary>
        public List<String> TabNameList
        {
            get
            {
                return _tabNameList;
            }
            set
            {
                _tabNameList = value;
            }
        }

        /// <summary>
        /// List of indexes of children. This shows which child is supposed to be populated in which tab.
        /// </summary>
        public List<int> ChildrenIndexList
        {
            get
            {
                return _childrenIndexList;
            }
            set
            {
                _childrenIndexList = value;
            }
        }

        ///<see cref="IBaseControl.ControlNameLabel"/>
        /// Label is useless in tab controls, so implementation is empty.
        public override string ControlNameLabel
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public TabContainer()
        {
            InitializeComponent();

            _requiredChildren = new List<String>();
            _childrenIndexList = new List<int>();
            _childrenStringList = new List<String>();
            _children = new CameraControlCollection();
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="originalControl">The original control to be copied</param>
        internal TabContainer(TabContainer originalControl)
        {
            // The copy gets its own empty child collections, so children are matched again on its
            // own first PopulateTabContainer call.
            InitializeComponent();
            _requiredChildren = new List<String>();
            _childrenIndexList = new List<int>();
            _childrenStringList = new List<String>();
            _children = new CameraControlCollection();
            // The name-label setters called below do nothing in this class; only the shared base
            // state is really copied.
            SetMapper(originalControl.GetMapper());
            SetVisibility(originalControl.Visibility);
            SetControlID(originalControl.ControlID);
            SetMin(originalControl.GetMin());
            SetMax(originalControl.GetMax());
            SetControlNameLabel(originalControl.ControlNameLabel);
            SetNameLabelVisibility(originalControl.GetNameLabelVisibility());
            SetNameLabelBoldness(originalControl.GetNameLabelBoldness());
            // GetToolTip calls ToString on the tooltip and so throws when none is set; the empty
            // catch lets the copy go on without one.
            try
            {
                SetToolTip(originalControl.GetToolTip());
            }
            catch (Exception) { }
            SetMaximumControlSize(originalControl.GetMaximumControlSize());
            SetMinimumControlSize(originalControl.GetMinimumControlSize());
            SetControlHeight(originalControl.GetControlHeight());
            SetControlWidth(originalControl.GetControlWidth());
            SetRefreshTime(originalControl.GetRefreshTime());
            SetMargin(originalControl.GetMargin());
            // The lists are shared with the original, not copied, so a change to one container's
            // lists is seen by the other.
            Parser = originalControl.Parser;
            TabNameList = originalControl.TabNameList;
            ChildrenStringList = originalControl.ChildrenStringList;
            ChildrenIndexList = originalControl.ChildrenIndexList;
            // The orientation is set last, through the property, so that the matching tab style is
            // applied to this copy's tabControl.
            TabOrientation = originalControl.TabOrientation;
        }

        /// <summary>
        /// Set the orientation of tabs
        /// </summary>
        /// <param name="dock">This provides the desired orientation</param>
        public void SetTabOrientation(Dock dock)
        {
            Style style;
            // Each case assigns the style first and then TabStripPlacement, so the placement set
            // here is kept over any placement the style sets. FindResource throws if the named
            // style cannot be found.
            switch (dock)
            {
                case Dock.Left:
                    style = this.FindResource("TabControlLeft") as Style;
                    tabControl.Style = style;
                    tabControl.TabStripPlacement = Dock.Left;
                    this._tabOrientation = Dock.Left;
                    break;
                case Dock.Top:
                    style = this.FindResource("TabControlTop") as Style;
                    tabControl.Style = style;
                    tabControl.TabStripPlacement = Dock.Top;
                    this._tabOrientation = Dock.Top;
                    break;
                case Dock.Right:
                    style = this.FindResource("TabControlRight") as Style;
                    tabControl.Style = style;
                    tabControl.TabStripPlacement = Dock.Right;
                    this._tabOrientation = Dock.Right;
                    break;
                case Dock.Bottom:
                    style = this.FindResource("TabControlBottom") as Style;
                    tabControl.Style = style;
                    tabControl.TabStripPlacement = Dock.Bottom;
                    this._tabOrientation = Dock.Bottom;
                    break;
                // A Dock value outside the four named ones falls back to the left-side layout, the
                // same as the field's starting value.
                default:
                    style = this.FindResource("TabControlLeft") as Style;
                    tabControl.Style = style;
                    tabControl.TabStripPlacement = Dock.Left;
                    this._tabOrientation = Dock.Left;
                    break;
            }
        }

        /// <summary>
        /// Get the orientation of tabs
        /// </summary>
        /// <returns>Returns the orientation of the tabs</returns>
        public Dock GetTabOrientation()
        {
            return this._tabOrientation;
        }

        /// <summary>
        /// This function tries to populate this container by probing in nodeTree for all its children
        /// </summary>
        /// <param name="ChildControls">Collection of child controls inside this container</param>
        /// <returns></returns>
        public bool PopulateTabContainer(CameraControlCollection ChildControls)
        {
            try
            {
                // Children are gathered only on the first call; later calls skip matching and go
                // straight to rebuilding the tabs from the _children already held.
                if (_children.Count == 0)
                {
                    if (_childrenStringList != null && _childrenStringList.Count > 0)
                    {
                        for (int i = 0; i < _childrenStringList.Count; i++)
                        {
                            bool childLoaded = false;
                            // Only the first control whose ID equals the configured name is taken,
                            // so a duplicate ID in ChildControls never adds a second copy.
                            foreach (BaseClass child in ChildControls)
                            {
                                if (child != null && (_childrenStringList[i].Equals(child.GetControlID())))
                                {
                                    _children.Add(child);
                                    _childrenNameIndex.Add(i);
                                    childLoaded = true;
                                    break;
                                }
                            }
                            // Any missing child, required or not, marks the container incomplete,
                            // even when a dummy control is later put in its place.
                            if (childLoaded == false)
                            {
                                _isComplete = false;
                                if (_requiredChildren.Contains(_childrenStringList[i]))
                                {
                                    // With debug mode on, a missing required child is replaced by
                                    // a dummy control so the container can still be built; without
                                    // it the whole container is given up.
                                    if (_parser != null && _parser.DebugModeEnabled == true)
                                    {
                                        log.Warn(String.Format("{2}Essential child \"{0}\" was missing from \"{1}\" Tab container.", _childrenStringList[i], this.ControlID, this.FormattedSerialNumber));
                                        log.Warn(String.Format("{2}Creating dummy child \"{0}\" for \"{1}\" Tab container.", _childrenStringList[i], this.ControlID, this.FormattedSerialNumber));
                                        BaseClass tempControl = _parser.CreateDummyControl(_childrenStringList[i], true);
                                        _children.Add(tempControl);
                                        _childrenNameIndex.Add(i);
                                    }
                                    else
                                    {
                                        log.Warn(String.Format("Essential child \"{0}\" was missing from \"{1}\" Tab control. Returning empty table.", _childrenStringList[i], this.ControlID));
                                        _featureAvailable = false;
                                        // Returning here leaves _children holding the children
                                        // matched so far, so a later call will not try the
                                        // matching again.
                                        return false;
                                    }
                                }
                                else
                                {
                                    // A missing optional child is simply left out unless debug
                                    // mode is on, in which case a dummy keeps its slot.
                                    if (_parser != null && _parser.DebugModeEnabled == true)
                                    {
                                        log.Warn(String.Format("{2}Creating dummy child \"{0}\" for \"{1}\" Tab container.", _childrenStringList[i], this.ControlID, this.FormattedSerialNumber));
                                        BaseClass tempControl = _parser.CreateDummyControl(_childrenStringList[i], false);
                                        _children.Add(tempControl);
                                        _childrenNameIndex.Add(i);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A container with no configured children counts as available and builds
                        // no tabs.
                        _featureAvailable = true;
                        return true;
                    }
                }
                // Tabs are added in TabNameList order, so a value in _childrenIndexList is a
                // 0-based position in that list: index 2 puts the child in the third tab.
                List<TabItem> tabList = new List<TabItem>();
                // Each call appends a fresh set of TabItems to tabControl, so calling this again
                // adds the tabs a second time.
                for (int i = 0; i < _tabNameList.Count; i++)
                {
                    string tempString = TabNameList[i];
                    var tabItem = new TabItem();
                    tabItem.Header = tempString;
                    tabList.Add(tabItem);
                    tabControl.Items.Add(tabItem);
                }
                // Each child in _children is matched with the _childrenIndexList entry of the
                // configured name it came from, so a skipped optional child does not move the
                // children after it.
                for (int i = 0; i < _children.Count; i++)
                {
                    UserControl childControl = _children[i];
                    if (childControl == null)
                    {
                        continue;
                    }

                    // A WPF element can have only one logical parent. A child already placed
                    // elsewhere is therefore replaced by the control the parser returns for the
                    // same ID.
                    if (childControl.Parent != null)
                    {
                        UserControl control = Parser.GetControlByName(_children[i].GetControlID());
                        childControl = control;
                    }
                    // An index outside the tab list, or a list too short for a child's configured
                    // position, throws here and lands in the catch below, which marks the
                    // container unavailable.
                    tabList[_childrenIndexList[_childrenNameIndex[i]]].Content = childControl;

                }
                // Outside debug mode, a container that ends up with no tabs is reported
                // unavailable rather than shown empty.
                if (tabControl.Items.Count == 0 && _parser != null && _parser.DebugModeEnabled == false)
                {
                    log.Debug(String.Format("{1}Empty Tab Container \"{0}\" is not returned due to [Debug Flag = false]", this.ControlID, this.FormattedSerialNumber));
                    _featureAvailable = false;
                    return false;
                }
                _featureAvailable = true;
                return true;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{0}Problem building Tab Container.", this.FormattedSerialNumber), ex);
                System.Diagnostics.Debug.WriteLine("Problem building Tab container!");
                _featureAvailable = false;
                return false;
            }
        }

        /// <summary>
        /// ///<see cref="IBaseControl.Connect"/>.
        /// </summary>
        /// <param name="nodemap">The INodeMap value</param>
        /// <param name="nodeName">The name of the node</param>
        /// <param name="nameLabel">The name for this control</param>
        public override void Connect(SpinnakerNET.GenApi.INodeMap nodemap, String nodeName, String nameLabel)
        {
        }

        ///<see cref="IBaseControl.Disconnect"/>
        public override void Disconnect()
        {
            // A child that fails to disconnect is ignored, so the rest of the children are still
            // disconnected.
            if (_children != null && _children.Count > 0)
            {
                foreach (ICameraControl child in _children)
                {
                    try
                    {
                        child.Disconnect();
                    }
                    catch (Exception) { }
                }
            }
        }
		
        ///<see cref="IBaseControl.GetNameLabelBoldness"/>
        //not implemented, Bool defaults to false
        public override bool GetNameLabelBoldness()
        {
            return false;
        }

        ///<see cref="IBaseControl.SetNameLabelBoldness"/>
        //not implemented
        public override void SetNameLabelBoldness(bool status)
        {
        }

        ///<see cref="IBaseControl.SetToolTip"/>
        public override void SetToolTip(String tooltip)
        {
            this.tabControl.ToolTip = tooltip;
        }

        ///<see cref="IBaseControl.SetControlNameLabel"/>
        public override void SetControlNameLabel(String nameLabel)
        {
            //Not implemented
        }

        ///<see cref="IBaseControl.SetNameLabelVisibility"/>
        public override void SetNameLabelVisibility(Visibility visibility)
        {
            //Not implemented
        }

        /// <summary>
        /// The Set refresh time implementation is empty because we need to set this at the child control instead
        /// of here in the container.
        /// </summary>
        /// <param name="seconds"></param>
        public override void SetRefreshTime(int seconds)
        {
            //Implementation not required
        }

        ///<see cref="IBaseControl.Refresh"/>
        public override void Refresh()
        {
            if (_children != null && _children.Count > 0)
            {
                // Unlike Disconnect, an exception from one child's Refresh is not caught, so it
                // stops the remaining children from being refreshed.
                foreach (ICameraControl child in _children)
                {
                    child.Refresh();
                }
            }
        }

        ///<see cref="IBaseControl.GetToolTip"/>
        public override String GetToolTip()
        {
            // This throws when no tooltip has been set, because ToolTip is then null.
            return this.tabControl.ToolTip.ToString();
        }

        ///<see cref="IBaseControl.GetControlNameLabel"/>
        public override String GetControlNameLabel()
        {
            return string.Empty;
            //Not implemented
        }

        ///<see cref="IBaseControl.GetNameLabelVisibility"/>
        public override Visibility GetNameLabelVisibility()
        {
            return Visibility.Visible;
            //Not implemented
        }

        ///<see cref="IBaseControl.GetNodeToControl"/>
        public override String GetNodeToControl()
        {
            return String.Empty;
            //Not implemented
        }

    }
}
