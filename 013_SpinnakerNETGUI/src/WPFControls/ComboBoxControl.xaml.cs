/*
 * Binds a WPF combo box to an enumeration node of a node map. It fills a list of name/value
 * entries from the node's implemented and available entries, keeps the selection matched to the
 * node's current value, and writes the user's choice back to the node. Connect finds the node,
 * fills the list and subscribes to its Updated event. Each callback starts a BackgroundWorker that
 * builds a NodeStatus, and the completion handler applies that status and then calls Refresh. The
 * flags _userEditing, _initializing, _skipCallback and _isUpdating are shared by these paths so
 * that the control's own writes, an open drop-down or an update in progress don't start another
 * worker run. Disconnect undoes the subscription and is called from both Dispose and the
 * finalizer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SpinnakerNET.GenApi;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for ComboBoxControl.xaml
    /// </summary>
    public sealed partial class ComboBoxControl : BaseClass
    {
        /// <summary>
        /// The `new` modifier hides an inherited static member named log, so calls in this class
        /// log under the ComboBoxControl type.
        /// </summary>
        private static new readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ComboBoxControl));
        /// <summary>
        /// Logger fetched by the name "Analytics"; it is used only when a user selection is written
        /// to the node.
        /// </summary>
        private static readonly log4net.ILog analytics = log4net.LogManager.GetLogger("Analytics");
        /// <summary>
        /// Bubbling routed event raised by OnSelectionChange after a user selection has been
        /// written, so ancestor elements can handle it as well.
        /// </summary>
        public static RoutedEvent SelectionChangeEvent = EventManager.RegisterRoutedEvent(
                                                         "SelectionChange",
                                                         RoutingStrategy.Bubble,
                                                         typeof(RoutedEventHandler),
                                                         typeof(ComboBoxControl));

        /// <summary>
        /// The node this control reads and writes; it is null until Connect resolves it and again
        /// after Disconnect.
        /// </summary>
        private IEnum _enumNode = null;
        private Dictionary<string, long> _entryTable = null;
        /// <summary>
        /// Set while the control itself changes the node or applies a worker result, so
        /// enumNode_Updated ignores the callbacks this causes.
        /// </summary>
        private bool _skipCallback = false;
        private bool _disposed = false;
        /// <summary>
        /// True while the drop-down is open; node callbacks are dropped then, so the list is not
        /// replaced while the user is choosing.
        /// </summary>
        private bool _userEditing = false;

        #region CustomComboBoxItems
        /// <summary>
        /// One combo box item holding an enumeration entry's display name and integer value; its
        /// setters raise PropertyChanged so bound views follow later changes.
        /// </summary>
        public class Entry : INotifyPropertyChanged
        {
            public void NotifyPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            private string _name = "";
            private long _value = 0;

            public Entry(string name, long value)
            {
                _name = name;
                _value = value;
            }

            public string Name { get { return _name; } set { _name = value; NotifyPropertyChanged("Name"); } }
            public long Value { get { return _value; } set { _value = value; NotifyPropertyChanged("Value"); } }
        }
        #endregion

        /// <summary>
        /// Created on first read. The private setter raises change notification so bindings pick up
        /// a replaced collection, as when a worker result swaps in the collection from NodeStatus.
        /// </summary>
        public ObservableCollection<Entry> Entries
        {
            get
            {
                if (_entries == null)
                {
                    _entries = new ObservableCollection<Entry>();
                }

                return _entries;
            }

            private set
            {
                _entries = value;
                NotifyPropertyChanged("Entries");
            }
        }
        private ObservableCollection<Entry> _entries = null;

        /// <summary>
        /// combobox_SelectionChanged reads this entry's Value as the value to write, and the update
        /// paths set it to the entry whose value matches the node.
        /// </summary>
        public Entry CurrentlySelectedEntry
        {
            get
            {
                return _currentlySelectedEntry;
            }

            set
            {
                _currentlySelectedEntry = value;
                NotifyPropertyChanged("CurrentlySelectedEntry");
            }
        }
        private Entry _currentlySelectedEntry = null;

        /// <summary>
        /// Only true after an update finds the node both readable and writable; the N/A state and
        /// read-only nodes leave it false.
        /// </summary>
        public bool IsCBOEnabled
        {
            get
            {
                return _isEnabled;
            }

            private set
            {
                _isEnabled = value;
                NotifyPropertyChanged("IsCBOEnabled");
            }
        }
        private bool _isEnabled = false;

        /// <summary>
        /// The getter reports only the left side, while the setter applies one uniform thickness;
        /// setting 4 gives 4 on every side, and reading then returns 4.
        /// </summary>
        public double ControlMargin
        {
            get
            {
                return this.Margin.Left;
            }

            set
            {
                this.Margin = new Thickness(value);
            }
        }

        /// <summary>
        /// Builds a NodeStatus off the UI thread for each accepted node callback; enumNode_Updated
        /// never starts it while IsBusy, so there is at most one run at a time.
        /// </summary>
        private BackgroundWorker _updateWorker = null;

        public ComboBoxControl()
        {
            InitializeComponent();

            _entryTable = new Dictionary<string, long>();

            // Bindings in the markup resolve against this control's own properties, such as
            // Entries and CurrentlySelectedEntry.
            this.DataContext = this;

            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork += _updateWorker_DoWork;
            _updateWorker.RunWorkerCompleted += _updateWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Runs Disconnect so the node's Updated event no longer holds a handler on this control.
        /// </summary>
        ~ComboBoxControl()
        {
            Disconnect();
        }

        /// <summary>
        /// Create a copy of the original control using the current control state.
        /// This function is used by the Dependency Validity Checker.
        /// </summary>
        internal ComboBoxControl(ComboBoxControl originalControl)
        {
            InitializeComponent();

            _entryTable = new Dictionary<string, long>();

            this.DataContext = this;

            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork += _updateWorker_DoWork;
            _updateWorker.RunWorkerCompleted += _updateWorker_RunWorkerCompleted;

            // Takes the original's collection object itself rather than a copy; the Connect call
            // below clears and refills that collection from the node.
            Entries = originalControl.Entries;
            CurrentlySelectedEntry = originalControl.CurrentlySelectedEntry;

            this.SetMapper(originalControl.GetMapper());
            // Resolves the node again and subscribes this copy to its own Updated callback; a
            // failure here throws out of the constructor.
            this.Connect(originalControl.NodeMap, originalControl.GetNodeToControl(), originalControl.GetControlNameLabel());
            this.SetNameLabelBoldness(originalControl.NameLabelBoldness);
            this.SetVisibility(originalControl.Visibility);

            this.SetControlID(originalControl.ControlID);
            this.SetMin(originalControl.GetMin());
            this.SetMax(originalControl.GetMax());
            this.SetControlNameLabel(originalControl.ControlNameLabel);
            this.SetNameLabelVisibility(originalControl.GetNameLabelVisibility());
            this.SetNameLabelBoldness(originalControl.GetNameLabelBoldness());

            // This may throw an exception. Catch it and continue to copy the control.
            try
            {
                this.SetToolTip(originalControl.GetToolTip());
            }
            catch (System.Exception)
            {
            }

            this.SetMaximumControlSize(originalControl.GetMaximumControlSize());
            this.SetMinimumControlSize(originalControl.GetMinimumControlSize());
            this.SetControlHeight(originalControl.GetControlHeight());
            this.SetControlWidth(originalControl.GetControlWidth());
            // A positive refresh time also starts a new timer for this copy.
            this.SetRefreshTime(originalControl.GetRefreshTime());
            this.SetMargin(originalControl.GetMargin());
        }

        /// <summary>
        /// The _disposed guard lets Disconnect run only on the first call, whether the call comes
        /// from Dispose or the finalizer, while base.Dispose runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // No managed objects to dispose.
                }

                // Disconnect will release unmanaged objects.
                Disconnect();

                // To release managed resources for objects not inherited from BaseClass.
                _disposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Connect a Control on a particular property and name label. This to be used for user defined labels.
        /// </summary>
        public override void Connect(INodeMap nodemap, string nodename, string namelabel = "")
        {
            // If the nodename is empty give the control the N/A look
            if ((nodename.Length == 0) || (nodemap == null))
            {
                // N/A state: a single placeholder entry with value -1, selected and disabled. The
                // method returns before _initializing is set, so there is no flag to reset.
                Entries.Clear();
                Entry NAnode = new Entry("N/A", -1);
                Entries.Add(NAnode);
                CurrentlySelectedEntry = NAnode;

                IsCBOEnabled = false;
                _featureAvailable = false;
                return;
            }
            // Held for the whole connection so that selection changes caused by filling the list
            // are not written back to the node; the finally block clears it even on failure.
            _initializing = true;
            // Serial number and model name are fetched only while still blank, so a later
            // reconnection keeps the first values.
            if (string.IsNullOrWhiteSpace(_serialNumber))
            {
                _serialNumber = RetrieveSerialNumber(nodemap);
            }

            if (string.IsNullOrWhiteSpace(_deviceModelName))
            {
                _deviceModelName = RetrieveModelName(nodemap);
            }

            try
            {
                _nodeMap = nodemap;
                _propertyToControl = nodename;
                _enumNode = _nodeMap.GetNode<IEnum>(_propertyToControl);

                // Turns a missing node into an exception so that it takes the same logging and
                // rethrow path as other failures.
                if (_enumNode == null)
                {
                    throw new System.Exception("Feature not found");
                }

                _nodeType = _enumNode.GetType();

                this.ControlToolTip = _enumNode.ToolTip;
                _featureAvailable = _enumNode.IsImplemented;

                // Attribute the name label with the user provided name
                if (namelabel.Length > 0)
                {
                    SetControlNameLabel(namelabel);
                    SetNameLabelVisibility(System.Windows.Visibility.Visible);
                    SetToolTip(_enumNode.ToolTip.ToString());
                }
                else
                {
                    SetControlNameLabel(_enumNode.DisplayName);
                }

                // Populate CBO Entries
                PopulateEntries();
                _enumNode.Updated += enumNode_Updated;
                _callbackRegistered = true;
                RegisterInterfaceEvents();
            }
            catch (System.Exception ex)
            {
                _featureAvailable = false;
                log.Debug(string.Format("{1}Problem accessing {0} node.", _propertyToControl, FormattedSerialNumber), ex);
                // The original exception is kept only in the debug log; the new exception carries
                // its message but not its stack trace.
                throw new System.Exception(string.Format("{2}Problem accessing {0} node. {1}", _propertyToControl, ex.Message, FormattedSerialNumber));
            }
            finally
            {
                _initializing = false;
            }
        }

        /// <summary>
        /// Rebuilds Entries from the node. For entries A (available), B (not implemented) and C
        /// (available), the list becomes A and C. UpdateControlStatus then selects the current
        /// value and sets the enabled state; errors while reading entries go to debug output, and
        /// the status update still runs.
        /// </summary>
        private void PopulateEntries()
        {
            // This writes the field directly, so no Entries change notification is raised here.
            if(_entries == null)
            {
                _entries = new ObservableCollection<Entry>();
            }
            else {
                Entries.Clear();
            }

            // Without a node, the list stays empty and UpdateControlStatus is not reached.
            if (_enumNode== null)
            {
                log.Debug(string.Format("{1} {0} node is null.",_propertyToControl, FormattedSerialNumber));
                return;
            }

            try
            {
                // Populate ComboBox
                foreach (EnumEntry node in _enumNode.Entries)
                {
                    // if node is not implemented
                    if (node.IsImplemented == false || node.IsAvailable == false)
                    {
                        continue;
                    }

                    Entry cboEntry = new Entry(node.DisplayName, node.Value);

                    if (cboEntry != null)
                    {
                        Entries.Add(cboEntry);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(string.Format("Problem updating ComboBox for {0}. {1}",PropertyToControl, ex.Message));
            }

            // Update
            UpdateControlStatus();
        }

        /// <summary>
        /// Removes the handler only if one was registered, then clears the node and mapper before
        /// handing off to the base. Any exception is swallowed, so Disconnect does not throw into
        /// Dispose or the finalizer.
        /// </summary>
        public override void Disconnect()
        {
            try
            {
                if (_enumNode != null && _callbackRegistered)
                {
                    _enumNode.Updated -= enumNode_Updated;
                }

                _enumNode = null;
                _mapper = null;
                _callbackRegistered = false;
                base.Disconnect();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The value is passed unchanged as the timer's Interval, which Windows Forms measures in
        /// milliseconds; 500 gives a tick about every 500 ms. Zero or a negative value starts no
        /// timer.
        /// </summary>
        public override void SetRefreshTime(int seconds)
        {
            _refreshTime = seconds;

            if (_refreshTime > 0)
            {
                try
                {
                    _timer = new System.Windows.Forms.Timer();
                    _timer.Interval = _refreshTime;
                    _timer.Tick += new EventHandler(timer_Tick);
                    _timer.Start();
                }
                catch (System.Exception)
                {
                }

            }
        }

        /// <summary>
        /// Refresh the control to show current data. This can be useful if the camera configuration has changed and the data wasn't updated automatically.
        /// </summary>
        public override void Refresh()
        {
            // Does nothing until Connect has set both the node and the node map.
            if (_enumNode == null || _nodeMap == null)
            {
                return;
            }

            PopulateEntries();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Each tick rebuilds the whole list and selection from the node.
                PopulateEntries();
            }
            catch (System.Exception)
            {
                System.Diagnostics.Debug.WriteLine(string.Format("Problem retrieving new value from {0} node", _propertyToControl));
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the synchronization context that started the worker. The
        /// flags set first make the selection changes and node callbacks caused by applying the
        /// status be ignored. The status's display name, entries, current value and writability
        /// then update the control, and Refresh rereads the node afterward.
        /// </summary>
        private void _updateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                _isUpdating = true;
                _skipCallback = true;
                _initializing = true;

                NodeStatus currentNodeStatus = (NodeStatus)e.Result;

                if (ControlNameLabel != currentNodeStatus.NodeDisplayName)
                {
                    ControlNameLabel = currentNodeStatus.NodeDisplayName;
                }

                // Off the UI thread, the list work is queued at Background priority. It runs after
                // the finally block below has cleared the flags, which is why the handler is
                // detached only around the selection assignment.
                if (!Dispatcher.CheckAccess())
                {
                    Dispatcher.BeginInvoke(new Action(() => {
                        if (_entries == null)
                        {
                            _entries = new ObservableCollection<Entry>();
                        }
                        else
                        {
                            Entries.Clear();
                        }

                        if (Entries != currentNodeStatus.Entries)
                        {
                            Entries = currentNodeStatus.Entries;
                        }

                        foreach (Entry entry in Entries)
                        {
                            // Matches by integer value, so a current value of 2 selects the entry
                            // whose Value is 2; if no entry matches, the selection is left as it
                            // was.
                            if (currentNodeStatus.CurrentEnumValue.Int == entry.Value)
                            {
                                combobox.SelectionChanged -= combobox_SelectionChanged;
                                CurrentlySelectedEntry = entry;
                                combobox.SelectionChanged += combobox_SelectionChanged;
                                break;
                            }
                        }
                    }), DispatcherPriority.Background);
                }
                else
                {
                    if (_entries == null)
                    {
                        _entries = new ObservableCollection<Entry>();
                    }
                    else
                    {
                        Entries.Clear();
                    }

                    if (Entries != currentNodeStatus.Entries)
                    {
                        Entries = currentNodeStatus.Entries;
                    }

                    foreach (Entry entry in Entries)
                    {
                        if (currentNodeStatus.CurrentEnumValue.Int == entry.Value)
                        {
                            combobox.SelectionChanged -= combobox_SelectionChanged;
                            CurrentlySelectedEntry = entry;
                            combobox.SelectionChanged += combobox_SelectionChanged;
                            break;
                        }
                    }
                }

                if (currentNodeStatus.IsWritable)
                {
                    IsEditable = true;
                    IsCBOEnabled = true;
                }
                else
                {
                    IsCBOEnabled = false;
                    IsEditable = false;
                }
            }
            catch (System.Exception ex)
            {
                log.Debug(string.Format("Problem updating ComboBox for {0}. {1}", PropertyToControl, ex.Message));
            }
            finally
            {
                _initializing = false;
                _isUpdating = false;
                _skipCallback = false;
            }

            // Refresh repopulates from the live node after the flags are cleared, so its selection
            // and enable state win over the status just applied.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Refresh();
                }), DispatcherPriority.Background);
            }
            else
            {
                Refresh();
            }
        }

        /// <summary>
        /// Runs on a worker thread. It builds a NodeStatus with all flags for the node passed to
        /// RunWorkerAsync and logs a line with the feature name and, when readable, its value. A
        /// failure to read the value is logged without failing the work, and the status reaches
        /// RunWorkerCompleted through e.Result.
        /// </summary>
        private void _updateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            INode node = e.Argument as INode;
            BackgroundWorker worker = sender as BackgroundWorker;

            NodeStatus enumStatus = new NodeStatus(node, null, NodeStatusFlags.All);
            string stringToPrint = string.Format("Spinnaker Callback: Feature=\"{0}\"", enumStatus.NodeName);
            if (enumStatus.IsReadable)
            {
                try
                {
                    stringToPrint += string.Format(", Value=\"{0}\"", enumStatus.CurrentEnumValue.String);
                }
                catch (Exception ex)
                {
                    log.Debug(string.Format("Exception while getting the value of currentNodeStatus.CurrentEnumValue: Error: {0}", ex.Message));
                }
            }
            // Perform logging for Spinnaker callback.
            LogNodeCallback(log, enumStatus.NodeName, stringToPrint);
            e.Result = enumStatus;
        }

        /// <summary>
        /// Gates are checked in order: user editing or initializing, self-caused changes, no node
        /// map, then a worker already busy or an update being applied. A callback that arrives
        /// while busy is dropped, not queued.
        /// </summary>
        private void enumNode_Updated(INode node)
        {
            if (_userEditing || _initializing)
            {
                return;
            }

            if (_skipCallback == true)
            {
                return;
            }

            if (_nodeMap == null)
            {
                return;
            }

            if (_updateWorker.IsBusy || _isUpdating)
            {
                return;
            }

            _updateWorker.RunWorkerAsync(node);
        }

        private void PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops it from reaching handlers further along its route.
            e.Handled = true;
        }

        private void combobox_DropDownOpened(object sender, EventArgs e)
        {
            // Opening the list suspends node callback updates until DropDownClosed clears the
            // flag.
            _userEditing = true;
        }

        private void combobox_DropDownClosed(object sender, EventArgs e)
        {
            _userEditing = false;
        }

        /// <summary>
        /// Provide a selection change event.
        /// </summary>
        public event RoutedEventHandler SelectionChange
        {
            add { this.AddHandler(SelectionChangeEvent, value); }
            remove { this.RemoveHandler(SelectionChangeEvent, value); }
        }

        /// <summary>
        /// Raise the selection change event.
        /// </summary>
        public void OnSelectionChange()
        {
            // The control itself is the source of the bubbling event.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ComboBoxControl.SelectionChangeEvent, this);
            RaiseEvent(newEventArgs);
        }

        private void combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes made while the list is being filled or a status is being applied
            // are not written to the node.
            if (_initializing)
            {
                return;
            }

            try
            {
                // Only writable nodes with an entry selected are written; otherwise the selection
                // changes in the view only and no event is raised.
                if (_enumNode != null && _enumNode.IsWritable == true && CurrentlySelectedEntry != null)
                {
                    // Set before the write so the Updated callback that the write raises is
                    // ignored. It is reset after the write, and also when the write throws.
                    _skipCallback = true;

                    LogNodeUpdateAction(log, _enumNode, CurrentlySelectedEntry.Name);
                    AnalyticsNodeUpdateAction(analytics, _enumNode, CurrentlySelectedEntry.Name);

                    // The selected entry's integer value is converted to EnumValue and assigned,
                    // which makes the node raise Updated while _skipCallback is set.
                    _enumNode.Value = (EnumValue)CurrentlySelectedEntry.Value;

                    _skipCallback = false;

                    // Update dependent controls.
                    if (_dependencyControlList != null && _dependencyControlList.Count > 0)
                    {
                        _dependencyControlList.Refresh();
                    }

                    // Update the control based on the new data.
                    Refresh();

                    // Publish the selection change event.
                    OnSelectionChange();
                }
            }
            catch (System.Exception ex)
            {
                _skipCallback = false;

                // The exception is rethrown from the UI event handler with only the message of the
                // original.
                throw new System.Exception(string.Format("There was a problem updating {0} node. {1}", _propertyToControl, ex.Message));
            }
        }

        /// <summary>
        /// Update the entire control. This is used to update the enable property and inialize the data.
        /// </summary>
        public void UpdateControlStatus()
        {
            // Fetches the node again by name on each call, so it needs _nodeMap set; without it
            // the call fails inside the try and the failure is swallowed. The finally block clears
            // _initializing even when the call comes from Connect, which had set it earlier.
            try
            {
                _initializing = true;
                _enumNode = _nodeMap.GetNode<IEnum>(_propertyToControl);

                if (_enumNode != null &&  _enumNode.IsReadable == true)
                {
                    // Enabled first while the selection is matched, then decided again by
                    // writability below.
                    IsCBOEnabled = true;

                    foreach (Entry entry in Entries)
                    {
                        if (_enumNode.Value.Int == entry.Value)
                        {
                            CurrentlySelectedEntry = entry;
                            break;
                        }
                    }

                    if (_enumNode.IsWritable == true)
                    {
                        IsCBOEnabled = true;
                        IsEditable = true;
                    }
                    else
                    {
                        IsCBOEnabled = false;
                        IsEditable = false;
                    }
                }
                else
                {
                    // An unreadable or missing node leaves the selection as it was and disables
                    // the control.
                    IsEditable = false;
                    IsCBOEnabled = false;
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                _initializing = false;
            }
        }

        /// <summary>
        /// Get or set the content orientation.
        /// </summary>
        public override Orientation ContentOrientation
        {
            // Reads and writes rootLayout's Orientation directly; no separate value is stored.
            get { return rootLayout.Orientation; }
            set { rootLayout.Orientation = value; }
        }

        /// <summary>
        /// Set the content orientation. (Legacy function)
        /// </summary>
        public void SetContentOrientation(Orientation newOrientation)
        {
            // Legacy wrappers that forward to ContentOrientation.
            ContentOrientation = newOrientation;
        }

        /// <summary>
        /// Get the content orientation. (Legacy function)
        /// </summary>
        public Orientation GetContentOrientation()
        {
            return ContentOrientation;
        }
    }
}
