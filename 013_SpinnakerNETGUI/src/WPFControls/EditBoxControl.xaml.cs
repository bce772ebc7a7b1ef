/*
 * Binds a WPF text box, and for float nodes an optional integer spinner, to one GenICam feature in
 * a Spinnaker node map: it reads the feature's value and access mode and writes user edits back.
 * Connect resolves the node by name and records its concrete runtime type, which then picks the
 * float, integer or string branch in every read and write. It also fills the display, sets the
 * enabled and read-only flags and subscribes to node updates. Updates arrive three ways: node
 * callbacks off the UI thread, which go through a BackgroundWorker and end in a refresh; an
 * optional timer that calls Refresh; and the control's own range-checked writes after Enter or
 * loss of focus. All three paths share the _skipCallback and _initializing flags, so the control's
 * own reads and writes don't start callback work and no write happens during a refresh.
 */
using SpinnakerNET.GenApi;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using SpinnakerNET.GUI.Utilities;
using System.Windows.Threading;
using System.Windows.Shapes;
using Visibility = System.Windows.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for EditBoxControl.xaml
    /// </summary>
    public sealed partial class EditBoxControl : BaseClass, IEditableObject
    {
        /// <summary>
        /// Node resolved by name in Connect; its runtime type becomes _nodeType. The three typed
        /// handles below are fetched from the node map on first use, cached, and cleared only by
        /// Disconnect.
        /// </summary>
        private IValue _node;
        private IInteger _integerNode;
        private IFloat _floatNode;
        private IString _stringNode;
        private double _min;
        private double _max;
        private double _increment;
        /// <summary>
        /// Text last read from or written to the node. The worker completion compares it with the
        /// new status to skip redundant updates, and CancelEdit restores string nodes from it.
        /// </summary>
        private string _currentValue;
        private bool _isEditboxEnabled;
        private bool _isEditboxReadOnly;
        private bool _isSpinnerControlEnabled;
        /// <summary>
        /// Builds a NodeStatus for each node callback. Node_Updated checks IsBusy and drops
        /// callbacks that arrive while a run is still in flight.
        /// </summary>
        private BackgroundWorker _updateWorker;
        /// <summary>
        /// Integer alias of a float node. Connect sets it only when the alias is available,
        /// readable and exactly of type Integer. While it is null the spin button is hidden and the
        /// spinner handlers never touch the device.
        /// </summary>
        private Integer _pAliasNode;
        /// <summary>
        /// Backing value of SpinnerValue. It is filled from the alias node and written back to it
        /// by spinnerControl_ValueChanged.
        /// </summary>
        private long _spinnerValue;

        /// <summary>
        /// In this class it is only stored, read back and passed on by the duplicating constructor.
        /// </summary>
        private bool _integerDisplay = false; // This determines if value displayed in integer or hex
        /// <summary>
        /// Raised while the control itself reads or writes the node, so Node_Updated and
        /// spinnerControl_ValueChanged ignore the events those operations cause. Every place that
        /// sets it clears it again in a finally.
        /// </summary>
        private bool _skipCallback = false;
        private bool _disposed = false;
        /// <summary>
        /// Last number accepted in the box, captured by BeginEdit and EndEdit. It is used to
        /// restore the box after a cancelled numeric edit or a write whose text doesn't parse.
        /// </summary>
        private double _oldValue = 0f;
        /// <summary>
        /// Set by every TextChanged event and cleared at the end of LostFocus handling, so losing
        /// focus writes the node only when the text changed since the last focus loss.
        /// </summary>
        private bool _textChanged = false;
        /// <summary>
        /// Requested visibility only; the SpinButtonVisibility getter overrides it with Hidden
        /// while no alias node exists.
        /// </summary>
        private Visibility _SpinButtonVisibility = Visibility.Hidden;

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(EditBoxControl));
        /// <summary>
        /// Separate logger named for analytics. UpdateNodeValue reports each user write both here
        /// and to the class logger.
        /// </summary>
        private static readonly log4net.ILog analytics = log4net.LogManager.GetLogger("Analytics");

        /// <summary>
        /// Sets DataContext to the control itself so the XAML bindings resolve against properties
        /// such as CurrentValue and IsEditboxEnabled. The timer is created but not started; only
        /// SetRefreshTime with a positive value starts one. The worker handlers are wired once for
        /// the control's lifetime.
        /// </summary>
        public EditBoxControl()
        {
            this.InitializeComponent();
            this.DataContext = this;
            _timer = new System.Windows.Forms.Timer();
            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork += _updateWorker_DoWork;
            _updateWorker.RunWorkerCompleted += _updateWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Finalizer path: Disconnect detaches the node callbacks and drops the node references
        /// when Dispose was never called.
        /// </summary>
        ~EditBoxControl()
        {
            Disconnect(); // Make sure to release resources
        }

        internal EditBoxControl(EditBoxControl originalControl)
        {
            // Create a duplicate of the passed in control.  Note that this is not a copy
            this.InitializeComponent();
            this.DataContext = this;
            _timer = new System.Windows.Forms.Timer();
            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork += _updateWorker_DoWork;
            _updateWorker.RunWorkerCompleted += _updateWorker_RunWorkerCompleted;

            // The mapper has to be set before Connect, because Connect's first value read formats
            // through _mapper when one is present.
            this.SetMapper(originalControl.GetMapper());

            // Connects to the same node map and node name, so the new control gets its own node
            // handles and its own callback subscriptions.
            this.Connect(originalControl.NodeMap, originalControl.GetNodeToControl(), originalControl.GetControlNameLabel());
            this.SetNameLabelBoldness(originalControl.NameLabelBoldness);
            this.SetVisibility(originalControl.ControlVisibility);
            this.SetControlID(originalControl.ControlID);
            this.SetMin(originalControl.GetMin());
            this.SetMax(originalControl.GetMax());
            this.SetControlNameLabel(originalControl.ControlNameLabel);
            this.SetNameLabelVisibility(originalControl.NameLabelVisibility);
            this.SetNameLabelBoldness(originalControl.GetNameLabelBoldness());
            // A tooltip that fails to copy is ignored, so the remaining settings still transfer.
            try { this.SetToolTip(originalControl.GetToolTip()); } catch (Exception) { };
            this.SetMaximumControlSize(originalControl.GetMaximumControlSize());
            this.SetMinimumControlSize(originalControl.GetMinimumControlSize());
            this.SetControlHeight(originalControl.GetControlHeight());
            this.SetControlWidth(originalControl.GetControlWidth());
            // Starts a timer for this control when the source's refresh time is positive.
            this.SetRefreshTime(originalControl.GetRefreshTime());
            this.SetMargin(originalControl.GetMargin());
            this.UnitLabelVisibility = originalControl.UnitLabelVisibility;
            this.SetIntegerDisplay(originalControl.GetIntegerDisplay());
        }

        /// <summary>
        /// The _disposed guard makes repeated calls skip Disconnect but still reach the base.
        /// Disconnect runs whether or not disposing is true, because the node subscriptions point
        /// at this control's handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                }
                // Release unmanaged resources
                this.Disconnect();
                this._disposed = true;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each flag raises change notification, so the bound edit box and spinner follow the
        /// access mode that UpdateControlStatus and the worker completion compute.
        /// </summary>
        public bool IsEditboxEnabled
        {
            get { return _isEditboxEnabled; }
            set
            {
                _isEditboxEnabled = value;
                NotifyPropertyChanged("IsEditboxEnabled");
            }
        }

        public bool IsEditboxReadOnly
        {
            get { return _isEditboxReadOnly; }
            set
            {
                _isEditboxReadOnly = value;
                NotifyPropertyChanged("IsEditboxReadOnly");
            }
        }

        public bool IsSpinnerControlEnabled
        {
            get { return _isSpinnerControlEnabled; }
            set
            {
                _isSpinnerControlEnabled = value;
                NotifyPropertyChanged("IsSpinnerControlEnabled");
            }
        }

        /// <summary>
        /// Returns Hidden whenever no alias node is connected, whatever was last assigned. Integer
        /// and string nodes, and floats without a usable alias, therefore never show the spinner.
        /// </summary>
        public Visibility SpinButtonVisibility
        {
            get { return _pAliasNode == null ? Visibility.Hidden : _SpinButtonVisibility; }
            set
            {
                _SpinButtonVisibility = value;
                NotifyPropertyChanged("SpinButtonVisibility");
            }
        }

        /// <summary>
        /// Filled from the alias node by SyncSpinnerValue and moved by the double-click handler.
        /// spinnerControl_ValueChanged writes this property's value to the alias.
        /// </summary>
        public long SpinnerValue
        {
            get { return _spinnerValue; }
            set
            {
                _spinnerValue = value;
                NotifyPropertyChanged("SpinnerValue");
            }
        }

        // bound to the textbox value
        public string CurrentValue
        {
            get { return _currentValue; }
            set
            {
                _currentValue = value;
                NotifyPropertyChanged("CurrentValue");
            }
        }

        // bound to the minimum range of the control as defined by the node
        public double Min
        {
            get { return _min; }
            set
            {
                _min = value;
                NotifyPropertyChanged("Min");
            }
        }

        // bound to the maximum range of the control as defined by the node
        public double Max
        {
            get { return _max; }
            set
            {
                _max = value;
                NotifyPropertyChanged("Max");
            }
        }

        // bound to the increment of the control as defined by the node
        public double Increment
        {
            get { return _increment; }
            set
            {
                _increment = value;
                NotifyPropertyChanged("Increment");
            }
        }

        /// <summary>
        /// Reads and writes the unit label's content directly, with no change notification.
        /// </summary>
        public string Unit
        {
            get { return unitLabel.Content.ToString(); }
            set { unitLabel.Content = value; }
        }

        public Visibility UnitLabelVisibility
        {
            get { return unitLabel.Visibility; }
            set { unitLabel.Visibility = value; }
        }

        public Visibility EditBoxVisibility
        {
            get { return editbox.Visibility; }
            set { editbox.Visibility = value; }
        }

        /// <summary>
        /// Plain accessor for the stored interval; unlike SetRefreshTime it starts no timer.
        /// </summary>
        public override int RefreshTime
        {
            get { return _refreshTime; }
            set { _refreshTime = value; }
        }

        /// <summary>
        /// Setting through the property raises change notification. UpdateControlValues overwrites
        /// the value with the node's own range on each read of a readable float or integer node.
        /// </summary>
        public override void SetMin(double min)
        {
            this.Min = min;
        }

        public override void SetMax(double max)
        {
            this.Max = max;
        }

        /// <summary>
        /// Stores the value and uses it as the Windows Forms timer interval, which counts
        /// milliseconds: 500 makes timer_Tick call Refresh twice a second. Zero or a negative value
        /// is stored and starts nothing. Each positive call creates and starts a new timer and
        /// replaces the _timer reference.
        /// </summary>
        public override void SetRefreshTime(int seconds)
        {
            this.RefreshTime = seconds;
            // Create a timer around the updates of the text and min/max.  If it
            // is not necessary to update the information, set the time to -1.  
            // This is necessary for many elements except those that are of the
            // "worry not" type like frame rate info.
            if (_refreshTime > 0)
            {
                // If the timer can't be created the error is swallowed, and the control gets no
                // periodic refresh.
                try
                {
                    _timer = new System.Windows.Forms.Timer();
                    _timer.Interval = _refreshTime;
                    _timer.Tick += timer_Tick;
                    _timer.Start();
                }
                catch (Exception) { };
            }
        }

        /// <summary>
        /// Re-reads the value, range, labels and access flags from the node map. _initializing
        /// stays true throughout, so CheckValueBounds and UpdateNodeValue refuse to act if an edit
        /// event fires mid-refresh; the finally always clears it. Any exception goes only to the
        /// debug output.
        /// </summary>
        public override void Refresh()
        {
            // If this is not connected, just end the update thread
            if (_nodeMap == null)
            {
                return;
            }
            // Update the control values from the node map
            try
            {
                _initializing = true;
                // Set directly on the box, apart from the bound IsEditboxEnabled flag that
                // UpdateControlStatus recomputes next.
                editbox.IsEnabled = true;

                // Passing ControlNameLabel keeps a custom label; an empty one falls back to the
                // node's DisplayName.
                UpdateControlValues(_nodeType, _nodeMap, PropertyToControl, ControlNameLabel);

                UpdateControlStatus();
            }
            catch (Exception)
            {
                System.Diagnostics.Debug.WriteLine("Problem updating control values.");
            }
            finally
            {
                _initializing = false;
            }
        }

        public void SetUnitLabel(string unitLabel)
        {
            Unit = unitLabel;
        }

        public void SetUnitLabelVisibility(Visibility visibility)
        {
            this.UnitLabelVisibility = visibility;
        }

        public void SetEditBoxVisibility(Visibility visibility)
        {
            this.editbox.Visibility = visibility;
        }

        public override double GetMin()
        {
            return this._min;
        }

        public override double GetMax()
        {
            return this._max;
        }

        public void SetIntegerDisplay(bool status)
        {
            _integerDisplay = status;
        }

        public bool GetIntegerDisplay()
        {
            return _integerDisplay;
        }

        /// <summary>
        /// Must run before any read or write. It stores the map and node name, resolves the node
        /// and records its concrete type in _nodeType. Elsewhere that type is compared exactly
        /// against Float, Integer, IntReg, StringNode and StringReg. Serial number and model name
        /// are fetched only while blank, so a reconnect keeps the first values. A missing node
        /// marks the feature unavailable, updates the flags and throws; a failure later in setup is
        /// logged and rethrown with the node name.
        /// </summary>
        public override void Connect(INodeMap nodemap, string nodename, string label = "")
        {
            _propertyToControl = nodename;
            _nodeMap = nodemap;

            // Establish what the node being controlled
            if (nodemap != null && nodename.Length > 0)
            {
                // Creates serial number string for debugging - only for first connection
                _serialNumber = string.IsNullOrWhiteSpace(_serialNumber) ? RetrieveSerialNumber(_nodeMap) : _serialNumber;
                _deviceModelName = string.IsNullOrWhiteSpace(_deviceModelName) ? RetrieveModelName(_nodeMap) : _deviceModelName;
                // Set the mapper for the node that is being controlled
                try
                {
                    _node = nodemap.GetNode<IValue>(nodename);// Need the specific node name, not the label

                    // A null result is turned into an exception, so the catch below handles a
                    // missing feature the same way as a lookup error.
                    if (_node == null)
                    { throw new Exception("Feature not found"); }

                    _nodeType = _node.GetType();
                    SetToolTip(_node.ToolTip.ToString());
                    _featureAvailable = _node.IsImplemented;
                }
                catch (Exception ex)
                {
                    _featureAvailable = false;
                    UpdateControlStatus();
                    log.Debug($"{FormattedSerialNumber}Problem fetching {PropertyToControl} feature.", ex);
                    throw new Exception($"Problem connecting to {PropertyToControl}!");
                }
            }

            // Keeps CheckValueBounds and UpdateNodeValue inactive while the first values load.
            _initializing = true;
            try
            {
                // Associate corresponding spinner control
                if (_nodeType == typeof(Float))
                {
                    if (_floatNode == null)
                        _floatNode = _nodeMap.GetNode<IFloat>(_propertyToControl);

                    // A float feature gets a spinner only when its alias is available, readable
                    // and exactly an Integer. The spinner then takes the alias's value, step and
                    // range. The ValueChanged handler is attached here, so later spinner moves
                    // write to the alias.
                    if (_floatNode.Alias != null && _floatNode.Alias.IsAvailable
                        && _floatNode.Alias.GetType() == typeof(Integer) && _floatNode.Alias.IsReadable)
                    {
                        _pAliasNode = _floatNode.Alias as Integer;
                        this.SpinButtonVisibility = Visibility.Visible;
                        this.spinnerControl.Value = _pAliasNode.Value;
                        this.spinnerControl.Change = _pAliasNode.Increment;
                        this.spinnerControl.Maximum = _pAliasNode.Max;
                        this.spinnerControl.Minimum = _pAliasNode.Min;
                        this.spinnerControl.ValueChanged += this.spinnerControl_ValueChanged;
                    }
                    else
                    {
                        this.SpinButtonVisibility = Visibility.Hidden;
                    }
                }
                else
                {
                    this.SpinButtonVisibility = Visibility.Hidden;
                }
                // Connect the value
                UpdateControlValues(_nodeType, _nodeMap, _propertyToControl, label);
                // Set availability of editbox interface based on capabilities of node
                UpdateControlStatus();
                // Register callbacks
                RegisterGenICamCallbacks();
                // Reached only when the value read, status update and callback registration above
                // all succeeded.
                _featureAvailable = _node.IsImplemented;
            }
            catch (Exception ex)
            {
                log.Error($"{FormattedSerialNumber}Problem accessing {_propertyToControl} node.", ex);
                throw new Exception($"Problem accessing {_propertyToControl} node. {ex.Message}");
            }
            finally
            {
                _initializing = false;
            }
        }

        /// <summary>
        /// Detaches Node_Updated from whichever typed handles exist, but only when registration
        /// happened. It then clears all node references, the mapper and the node map, and defers to
        /// the base. The finally does the clearing even if detaching throws. Once _nodeMap is null,
        /// Refresh, Node_Updated and the worker completion all return early, so late callbacks and
        /// timer ticks do nothing.
        /// </summary>
        public override void Disconnect()
        {
            // Clean up - unregister callbacks
            try
            {
                if (_floatNode != null && _callbackRegistered)
                {
                    _floatNode.Updated -= Node_Updated;
                }
                if (_integerNode != null && _callbackRegistered)
                {
                    _integerNode.Updated -= Node_Updated;
                }
                if (_stringNode != null && _callbackRegistered)
                {
                    _stringNode.Updated -= Node_Updated;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine("Problem unregsitering callbacks for {0}. {1}", PropertyToControl, e.Message);
            }
            finally
            {
                _mapper = null;
                _node = null;
                _integerNode = null;
                _floatNode = null;
                _stringNode = null;
                _pAliasNode = null;
                _nodeMap = null;

                base.Disconnect();
            }

        }

        /// <summary>
        /// Declared new, so it hides the base method of the same name; this is the version Connect
        /// calls. It subscribes Node_Updated on the handle that matches _nodeType. It depends on
        /// UpdateControlValues having run first, because that is where the integer and string
        /// handles are fetched; called earlier, nothing would be attached. _callbackRegistered is
        /// set even when no handle matched.
        /// </summary>
        private new void RegisterGenICamCallbacks()
        {
            // Register for node updates
            if (_nodeType == typeof(Float))
            {
                if (_floatNode != null)
                {
                    _floatNode.Updated += Node_Updated;
                }
            }
            else if (_nodeType == typeof(Integer) || _nodeType == typeof(IntReg))
            {
                if (_integerNode != null)
                {
                    _integerNode.Updated += Node_Updated;
                }
            }
            else if (_nodeType == typeof(StringNode) || _nodeType == typeof(StringReg))
            {
                if (_stringNode != null)
                {
                    _stringNode.Updated += Node_Updated;
                }
            }
            _callbackRegistered = true;
        }

        /// <summary>
        /// Applies the NodeStatus built by DoWork. It returns at once if DoWork cancelled because
        /// reading the status threw, or if the control was disconnected in the meantime. The three
        /// flags held during the update keep the property changes from starting callbacks, edits or
        /// new worker runs, and the finally clears them.
        /// </summary>
        private void _updateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == true)
                return;

            if (_nodeMap == null)
                return;

            try
            {
                _isUpdating = true;
                _initializing = true;
                _skipCallback = true;
                // Get the updated node status
                NodeStatus status = (NodeStatus)e.Result;

                // Update the label of the node as well in case it changed its meaning
                if (_controlNameLabel != status.NodeDisplayName)
                    ControlNameLabel = status.NodeDisplayName;

                // The control fields may be grayed out and read only dependent on the accessMode
                bool isEditboxFocused = editbox.IsFocused && IsEditable;

                // Set the current value
                if (status.IsReadable && _currentValue != status.CurrentStringValue && !isEditboxFocused)
                {
                    // The value is replaced only when the node is readable, the text differs and
                    // the user isn't typing in a focused, editable box. The flags set here are
                    // provisional: the checks below override them for an unavailable or read-only
                    // node.
                    IsEditboxReadOnly = false;
                    IsEditboxEnabled = true;
                    IsSpinnerControlEnabled = true;
                    CurrentValue = status.CurrentStringValue;
                }

                // Unavailable disables everything and returns. That return also skips the Refresh
                // at the end of the method, while the finally still clears the flags.
                if (!status.IsAvailable)
                {
                    IsEditable = false;
                    IsEditboxEnabled = false;
                    IsSpinnerControlEnabled = false;
                    return;
                }

                // Read-only makes the box read-only and disables the spinner, leaving
                // IsEditboxEnabled as it is. This return also skips the final Refresh.
                if (!status.IsWritable)
                {
                    IsEditboxReadOnly = true;
                    IsSpinnerControlEnabled = false;
                    IsEditable = false;
                    return;
                }

                // Only a writable node reaches the Refresh after the finally. BackgroundWorker
                // raises completion on the context captured by RunWorkerAsync, and Node_Updated
                // calls that from a non-UI thread. So when this handler isn't on the UI thread,
                // Refresh is queued on the dispatcher at Background priority.
                IsEditable = true;
                IsEditboxReadOnly = false;
                IsEditboxEnabled = true;
                IsSpinnerControlEnabled = true;
            }
            catch (Exception ex)
            {
                log.Debug($"{FormattedSerialNumber}Problem updating label for {_propertyToControl} node", ex);
            }
            finally
            {
                _initializing = false;
                _skipCallback = false;
                _isUpdating = false;
            }

            // Refresh the control to account for changes of the node its views
            if (!this.Dispatcher.CheckAccess())
                this.Dispatcher.BeginInvoke((Action)(() => { this.Refresh(); }), DispatcherPriority.Background);
            else
                this.Refresh();
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the node is read here rather than on the UI thread. If
        /// building the status recorded an exception, the run is marked cancelled and the
        /// completion handler ignores it. Otherwise the callback is logged and the status becomes
        /// the result.
        /// </summary>
        private void _updateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Retrieve the node to be updated
            INode updatedNode = e.Argument as INode;
            var bw = sender as BackgroundWorker;

            // Retrieve the node status of the updated node (doing this in the worker to ensure better multi-threading behavior)
            NodeStatus status = new NodeStatus(updatedNode);
            if (status.ExceptionObject != null)
            {
                e.Cancel = true;
                return;
            }
            else
            {
                // For a readable node the message reads like Spinnaker Callback: Feature="X",
                // Value="12"; the Value part is left out when the node can't be read.
                string message = $@"Spinnaker Callback: Feature=""{status.NodeName}""";
                if (status.IsReadable)
                {
                    message += $@", Value=""{status.CurrentStringValue}""";

                }
                LogNodeCallback(log, status.NodeName, message);
                e.Result = status;
            }
        }

        /// <summary>
        /// Callbacks are dropped, not queued, in these cases: while the control is reading or
        /// writing the node itself, after a disconnect, and while an earlier worker run or its
        /// completion is still in progress. The timer, if it runs, picks up changes missed this
        /// way. The node itself is passed to the worker as its argument.
        /// </summary>
        private void Node_Updated(INode node)
        {
            // NOTE: This node callback is on a NON-ui thread

            if (_skipCallback)
                return;

            // make sure node map exists
            if (_nodeMap == null)
                return;

            // Refresh ourselves only if the the update worker is not running to not get swamped within
            // too many redraw requests. Note that this kind of check should not be required
            // for this control as only child elements of an item control should be updated upon node callbacks
            if (_updateWorker.IsBusy || _isUpdating)
                return;

            // Do updates in the background
            _updateWorker.RunWorkerAsync(node);
        }

        /// <summary>
        /// A double-click selects all the text and is marked handled, so the text box's own
        /// double-click handling doesn't replace that selection. Every click, single or double,
        /// stores the current number through BeginEdit.
        /// </summary>
        private void editbox_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                e.Handled = true;
                editbox.SelectAll();
            }

            this.BeginEdit();
        }

        // This method queries the IValue interface (base type for the UI nodes) for the AccessMode
        // of the node and sets the visiblity and read/write access to the text field and edit button
        private void UpdateControlStatus()
        {
            try
            {
                // Looks the node up again by name, into a local that hides the _node field.
                // Missing or unavailable disables everything. Read-only sets the box read-only and
                // disables the spinner without touching IsEditboxEnabled. Otherwise everything is
                // enabled. Exceptions, including one from a null _nodeMap, leave the flags as they
                // were.
                IValue _node = _nodeMap.GetNode<IValue>(this._propertyToControl);
                if (_node == null || !_node.IsAvailable)
                {
                    IsEditable = false;
                    IsEditboxEnabled = false;
                    IsSpinnerControlEnabled = false;
                    return;
                }
                else if (!_node.IsWritable)
                {
                    IsEditboxReadOnly = true;
                    IsSpinnerControlEnabled = false;
                    IsEditable = false;
                    return;
                }
                IsEditable = true;
                IsEditboxReadOnly = false;
                IsSpinnerControlEnabled = true;
                IsEditboxEnabled = true;
            }
            catch (Exception) { }
        }

        // Update the control based on the node value
        private void UpdateControlValues(Type type, INodeMap nodemap, string nodename, string namelabel = "")
        {
            // If the control is editable and is focused, skip updating value
            bool isEditboxFocused = editbox.IsFocused && IsEditable;
            // Skipping while the user types in a focused, editable box stops a refresh or callback
            // from overwriting unsaved input. Range and labels stay stale until focus moves.
            if (isEditboxFocused)
                return;

            // Each branch sets _skipCallback around its reads and clears it in its finally. Each
            // fetches and caches its typed handle on first use and shows N/A when the node can't
            // be read. A read failure is logged as a warning and ends the update at that point.
            if (type == typeof(Float))
            {
                try
                {
                    _skipCallback = true;
                    // Get node interface
                    if (_floatNode == null)
                        _floatNode = nodemap.GetNode<IFloat>(nodename);

                    if (_floatNode.IsAvailable && _floatNode.IsReadable)
                    {
                        // Retrieve the node value and set it to the count label
                        Min = _floatNode.Min;
                        Max = _floatNode.Max;

                        if (_mapper != null)
                        {
                            // With a mapper, the text is the mapper's formatting of the named
                            // node; without one, the raw value is rounded to DecimalPlaces by
                            // NumericFormatter.
                            this.CurrentValue = _mapper.FormatNodeValueToString(_propertyToControl, "", DecimalPlaces);
                        }
                        else
                        {
                            this.CurrentValue = NumericFormatter.FormatNumericToString(_floatNode.Value, DecimalPlaces);
                        }
                    }
                    else
                    {
                        this.CurrentValue = "N/A";
                    }

                    // An explicit label wins; an empty one falls back to the node's DisplayName.
                    this.ControlNameLabel = namelabel.Length == 0 ? _floatNode.DisplayName : namelabel;
                    this.Unit = _floatNode.Unit;
                    this.SyncSpinnerValue();

                    nameLabel.ToolTip = _floatNode.ToolTip;
                    try
                    {
                        // G5 keeps five significant digits, so Min 0 and Max 1234567 show as "Min:
                        // 0, Max: 1.2346E+06".
                        editbox.ToolTip = string.Format("Min: {0}, Max: {1}", this.Min.ToString("G5"), this.Max.ToString("G5"));
                    }
                    catch (Exception e)
                    {
                        log.Debug($"{FormattedSerialNumber}{PropertyToControl} - Problem updating tooltip. {e.Message}");
                    }


                }
                catch (Exception ex)
                {
                    log.Warn($"{FormattedSerialNumber}{PropertyToControl} - Problem retrieving node value. {ex.Message}");
                    return;
                }
                finally
                {
                    _skipCallback = false;
                }
            }
            else if (type == typeof(StringNode) || type == typeof(StringReg))
            {
                try
                {
                    _skipCallback = true;
                    // Get node interface
                    if (_stringNode == null)
                        _stringNode = nodemap.GetNode<IString>(nodename);

                    // Retrieve the node value and set it to the count label
                    if (_stringNode.IsAvailable && _stringNode.IsReadable)
                    {
                        if (_mapper != null)
                        {
                            // String nodes are formatted by the mapper with the name format. They
                            // get no range, unit or spinner sync.
                            this.CurrentValue = _mapper.FormatNodeValueToString(_propertyToControl, "", EnumFormattingCode.NameFormat);
                        }
                        else
                        {
                            this.CurrentValue = _stringNode.Value.ToString();
                        }
                    }
                    else
                    {
                        this.CurrentValue = "N/A";
                    }

                    this.ControlNameLabel = namelabel.Length == 0 ? _stringNode.DisplayName : namelabel;

                    nameLabel.ToolTip = _stringNode.ToolTip;

                    try
                    {
                        editbox.ToolTip = _stringNode.ToolTip;
                    }
                    catch (Exception e)
                    {
                        log.Debug($"{FormattedSerialNumber}{PropertyToControl} - Problem updating tooltip. {e.Message}");
                    }

                }
                catch (Exception ex)
                {
                    log.Warn($"{FormattedSerialNumber}{PropertyToControl} - Problem retrieving node value. {ex.Message}");
                    return;
                }
                finally
                {
                    _skipCallback = false;
                }
            }
            else if (type == typeof(Integer) || type == typeof(IntReg))
            {
                try
                {
                    _skipCallback = true;
                    // Get interface to the node
                    if (_integerNode == null)
                        _integerNode = nodemap.GetNode<IInteger>(nodename);

                    // Retrieve the node value and set it to the count label
                    if (_integerNode.IsAvailable && _integerNode.IsReadable)
                    {
                        // Integer and IntReg nodes also supply Increment. Unit is cleared below
                        // because none is read from the node.
                        Min = _integerNode.Min;
                        Max = _integerNode.Max;
                        Increment = _integerNode.Increment;
                        if (_mapper != null)
                        {
                            // Unlike the float and string branches, this mapper overload also
                            // takes the node type and the node map.
                            this.CurrentValue = _mapper.FormatNodeValueToString(_propertyToControl, type, nodemap, "", 0, EnumFormattingCode.NameFormat);
                        }
                        else
                        {
                            this.CurrentValue = _integerNode.Value.ToString();
                        }
                    }
                    else
                    {
                        this.CurrentValue = "N/A";
                    }

                    this.ControlNameLabel = namelabel.Length == 0 ? _integerNode.DisplayName : namelabel;
                    this.Unit = string.Empty;

                    nameLabel.ToolTip = _integerNode.ToolTip;

                    try
                    {
                        editbox.ToolTip = string.Format("Min: {0}, Max: {1}", this.Min.ToString("G5"), this.Max.ToString("G5"));
                    }
                    catch (Exception e)
                    {
                        log.Debug($"{FormattedSerialNumber}{PropertyToControl} - Problem updating tooltip. {e.Message}");
                    }

                }
                catch (Exception ex)
                {
                    log.Warn($"{FormattedSerialNumber}{PropertyToControl} - Problem retrieving node value. {ex.Message}");
                    return;
                }
                finally
                {
                    _skipCallback = false;
                }
            }
            else
            {
                // Any other runtime node type is only logged, and the box keeps its previous
                // content.
                log.Debug($"{FormattedSerialNumber}{PropertyToControl} - Unexpected control type!");
            }
        }

        /// <summary>
        /// A Windows Forms timer raises Tick on the thread that created it, so Refresh can work
        /// with the controls directly. Exceptions go only to the debug output.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                Refresh();
            }
            catch (Exception)
            {
                Debug.WriteLine(string.Format("Problem retrieving new value from {0} node", _propertyToControl));
            }
        }

        /// <summary>
        /// Selecting everything on focus lets typed input replace the value, and BeginEdit stores
        /// the number to restore on cancel.
        /// </summary>
        private void editbox_GotFocus(object sender, RoutedEventArgs e)
        {
            editbox.SelectAll();
            BeginEdit();
        }

        private void editbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any change counts, including text set by CancelEdit.
            _textChanged = true;
        }

        /// <summary>
        /// Does nothing for a read-only or unavailable node. Valid text commits the stored number;
        /// if the text changed, the node is written, re-read for display and the spinner resynced.
        /// Invalid text, or any text while a refresh holds _initializing, is reverted by
        /// CancelEdit. Both paths drop focus and reset _textChanged, so the next focus starts
        /// clean.
        /// </summary>
        private void editbox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!IsEditable)
                return;
            if (CheckValueBounds(editbox.Text))
            {
                EndEdit();

                if (_textChanged)
                {
                    UpdateNodeValue();
                    UpdateControlValues(_nodeType, _nodeMap, _propertyToControl, ControlNameLabel);
                    SyncSpinnerValue();
                }
                UnfocusControl(editbox);

            }
            else
            {
                CancelEdit();
                UnfocusControl(editbox);
            }
            _textChanged = false;
        }

        /// <summary>
        /// Enter writes without checking _textChanged, so unchanged text is written back as the
        /// same value. Text that fails the bounds check is reverted instead. Escape always reverts.
        /// Every path clears focus afterwards.
        /// </summary>
        private void editbox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (CheckValueBounds(editbox.Text))
                {
                    EndEdit();
                    UpdateNodeValue();
                    UpdateControlValues(_nodeType, _nodeMap, _propertyToControl, ControlNameLabel);
                    UnfocusControl(editbox);
                    SyncSpinnerValue();
                }
                else
                {
                    CancelEdit();
                    UnfocusControl(editbox);
                }
            }
            else if (e.Key == Key.Escape)
            {
                CancelEdit();
                UnfocusControl(editbox);
            }
        }

        // Called whenever the edit control is focused.  Save the current value so that
        // if the edit is canceled, we can restore the value.
        public void BeginEdit()
        {
            // Text that doesn't parse as a double keeps the previous _oldValue. For example, N/A
            // or 0x1F leaves the old number in place.
            double x = 0;
            if (double.TryParse(editbox.Text, out x))
            {
                _oldValue = x;
            }
        }

        // If edit is canceled, restore the value to the previous one
        public void CancelEdit()
        {
            // String nodes restore the last value read from the node.
            if (_nodeType == typeof(StringNode) || _nodeType == typeof(StringReg))
            {
                // _textChanged is cleared here because setting Text raises TextChanged.
                editbox.Text = _currentValue;
                _textChanged = false;
                return;
            }
            // _oldValue is a double, so for other nodes a cancelled edit shows the number in
            // default format and not in the node's own formatting.
            editbox.Text = _oldValue.ToString();
        }

        // If edit is successful, update _oldValue
        public void EndEdit()
        {
            // Same parse as BeginEdit. It runs after validation, so the accepted number becomes
            // the restore point for the next cancel.
            double x = 0;
            if (double.TryParse(editbox.Text, out x))
            {
                _oldValue = x;
            }
        }

        /// <summary>
        /// Decides whether the edit text may be written. It returns false while _initializing, so
        /// an edit during a refresh is reverted. Only exact Integer and Float nodes get a range
        /// check. IntReg, string and other types, a missing or read-only node, and any exception
        /// during the check all leave the result true, and the decision passes to UpdateNodeValue.
        /// </summary>
        private bool CheckValueBounds(string input)
        {
            if (_initializing)
                return false;

            bool inputIsValid = true;

            if (_nodeType == typeof(Integer))
            {
                try
                {
                    if ((_integerNode != null) && _integerNode.IsWritable)
                    {
                        string value;
                        if (_mapper != null)
                        {
                            // The mapper turns displayed text back into the node's own format
                            // before parsing.
                            value = _mapper.ConvertStringToNodeFormat(_propertyToControl, input);
                        }
                        else
                        {
                            value = input;
                        }

                        // Convert.ToInt64 with base 16 accepts an optional 0x prefix, so "0x1F"
                        // becomes "31" before the decimal parse. Text that isn't valid hex throws,
                        // and that exception is swallowed below.
                        if (value.ToLower().Contains("0x"))
                        {
                            long hexval = Convert.ToInt64(value, 16);
                            value = hexval.ToString();
                        }
                        long val = 0;
                        if (long.TryParse(value, out val))
                        {
                            // With Min 0 and Max 100, "150" fails here and a warning is logged.
                            // "abc" fails the parse and is logged as invalid input.
                            if (val < _integerNode.Min)
                            {
                                inputIsValid = false;
                                log.Warn(string.Format($"{FormattedSerialNumber}{PropertyToControl} - {{0}} is below minimum range of {{1}}.", value, _integerNode.Min));
                            }
                            else if (val > _integerNode.Max)
                            {
                                inputIsValid = false;
                                log.Warn(string.Format($"{FormattedSerialNumber}{PropertyToControl} - {{0}} is above maximum range of {{1}}.", value, _integerNode.Max));
                            }
                        }
                        else
                        {
                            inputIsValid = false;
                            log.Warn($"{FormattedSerialNumber}{PropertyToControl} - Invalid Input: {input}");
                        }
                    }
                }
                catch { }
            }
            else if (_nodeType == typeof(Float))
            {
                try
                {
                    if ((_floatNode != null) && _floatNode.IsWritable)
                    {
                        // Assume string represnetation is decimal. Check user input is valid
                        string value = "0";
                        if (_mapper != null)
                        {
                            value = _mapper.ConvertStringToNodeFormat(_propertyToControl, input);
                        }
                        else
                        {
                            value = input;
                        }

                        if (value.ToLower().Contains("0x"))
                        {
                            // The prefix is removed before the base-16 conversion, so "0x10" is
                            // checked as 16.0.
                            value = value.ToLower().Replace("0x", "");
                            long hexval = Convert.ToInt64(value, 16);
                            value = hexval.ToString();
                        }
                        double val = 0;
                        if (double.TryParse(value, out val))
                        {
                            if (val < _floatNode.Min)
                            {
                                inputIsValid = false;
                                log.Warn(string.Format($"{FormattedSerialNumber}{PropertyToControl} - {{0}} is below minimum range of {{1}}.", value, _floatNode.Min));
                            }
                            else if (val > _floatNode.Max)
                            {
                                inputIsValid = false;
                                log.Warn(string.Format($"{FormattedSerialNumber}{PropertyToControl} - {{0}} is above maximum range of {{1}}.", value, _floatNode.Max));
                            }
                        }
                        else
                        {
                            inputIsValid = false;
                            log.Warn($"{FormattedSerialNumber}{PropertyToControl} - Invalid Input: {input}");
                        }
                    }
                }
                catch (Exception) { }
            }

            return inputIsValid;
        }

        /// <summary>
        /// Writes the edit box text to the node, using the branch for the current type, then
        /// re-reads the node into CurrentValue so the display shows what the device now holds. It
        /// does nothing while _initializing. _skipCallback is held across the write so the
        /// resulting node callback is ignored. A read-only node or an exception returns false, and
        /// an exception also clears focus. Text that doesn't parse is logged but still returns
        /// true; callers in this class discard the result.
        /// </summary>
        private bool UpdateNodeValue()
        {
            if (_initializing)
                return false;

            bool updated = true;

            if (_nodeType == typeof(Integer) || _nodeType == typeof(IntReg))
            {
                try
                {
                    _skipCallback = true;
                    if ((_integerNode != null) && _integerNode.IsWritable)
                    {
                        string texttoconvert = editbox.Text;
                        if (_mapper != null)
                        {
                            texttoconvert = _mapper.ConvertStringToNodeFormat(_propertyToControl, texttoconvert);
                        }

                        // Same base-16 handling as in CheckValueBounds: "0x1F" is written as 31.
                        if (texttoconvert.ToLower().Contains("0x"))
                        {
                            long hexval = Convert.ToInt64(texttoconvert, 16);
                            texttoconvert = hexval.ToString();
                        }
                        long value = 0;
                        // Both loggers record the attempt with the raw text before parsing, so
                        // failed conversions are logged too.
                        LogNodeUpdateAction(log, _integerNode, editbox.Text);
                        AnalyticsNodeUpdateAction(analytics, _integerNode, editbox.Text);
                        if (long.TryParse(texttoconvert, out value))
                        {
                            _integerNode.Value = value;
                        }
                        else
                        {
                            // The re-read just below follows straight away and sets CurrentValue
                            // again from the node.
                            CurrentValue = _oldValue.ToString();
                            log.Error(string.Format($"Node {_propertyToControl}: can't convert string {{0}} to long", texttoconvert));
                        }
                    }
                    else
                    {
                        Debug.WriteLine(string.Format("{0} node is currently not writable.", _propertyToControl));
                        updated = false;
                    }

                    if (_mapper != null)
                    {
                        this.CurrentValue = _mapper.FormatNodeValueToString(_propertyToControl, "", EnumFormattingCode.NameFormat);
                    }
                    else
                    {
                        this.CurrentValue = _integerNode.Value.ToString();
                    }
                }
                catch (Exception ex)
                {
                    updated = false;
                    UnfocusControl(this);
                    log.Error($"{FormattedSerialNumber}{PropertyToControl} - Problem updating node value. {ex.Message}");
                }
                finally
                {
                    _skipCallback = false;
                }
            }
            else if (_nodeType == typeof(StringNode) || _nodeType == typeof(StringReg))
            {
                try
                {
                    _skipCallback = true;
                    if ((_stringNode != null) && _stringNode.IsWritable)
                    {
                        string texttoconvert = editbox.Text;
                        if (_mapper != null)
                        {
                            texttoconvert = _mapper.ConvertStringToNodeFormat(_propertyToControl, texttoconvert);
                        }

                        LogNodeUpdateAction(log, _stringNode, editbox.Text);
                        AnalyticsNodeUpdateAction(analytics, _stringNode, editbox.Text);
                        // String text is written as converted, with no parse or bounds step.
                        _stringNode.Value = texttoconvert;
                        if (_mapper != null)
                        {
                            this.CurrentValue = _mapper.FormatNodeValueToString(_propertyToControl, "", EnumFormattingCode.NameFormat);
                        }
                        else
                        {
                            this.CurrentValue = _stringNode.Value.ToString();
                        }
                    }
                    else
                    {
                        log.Warn($"{FormattedSerialNumber}{PropertyToControl} node is currently not writable.");
                        updated = false;
                    }
                }
                catch (Exception e)
                {
                    updated = false;
                    UnfocusControl(this);
                    log.Error($"{FormattedSerialNumber}{PropertyToControl} - Problem updating node value.", e);
                }
                finally
                {
                    _skipCallback = false;
                }
            }
            else if (_nodeType == typeof(Float))
            {
                try
                {
                    _skipCallback = true;
                    if ((_floatNode != null) && _floatNode.IsWritable)
                    {
                        string texttoconvert;
                        // Here the prefix is removed and what remains is parsed as a decimal float
                        // rather than converted from base 16, so "0x10" is written as 10.
                        if (editbox.Text.ToLower().Contains("0x"))
                        {
                            texttoconvert = editbox.Text.ToLower().Replace("0x", "");
                        }
                        else
                        {
                            texttoconvert = editbox.Text;
                        }

                        if (_mapper != null)
                        {
                            texttoconvert = _mapper.ConvertStringToNodeFormat(_propertyToControl, texttoconvert);
                        }

                        float value = 0;
                        // float.TryParse works in single precision, so the text is rounded to
                        // about seven significant digits before assignment.
                        if (float.TryParse(texttoconvert, out value))
                        {
                            // Unlike the integer branch, the write is logged only after the text
                            // parses.
                            LogNodeUpdateAction(log, _floatNode, editbox.Text);
                            AnalyticsNodeUpdateAction(analytics, _floatNode, editbox.Text);
                            _floatNode.Value = value;
                        }
                        else
                        {
                            CurrentValue = _oldValue.ToString();
                            log.Error(string.Format($"Node {_propertyToControl}: can't convert string {{0}} to long", texttoconvert));
                        }

                        if (_mapper != null)
                        {
                            this.CurrentValue = _mapper.FormatNodeValueToString(_propertyToControl,"", EnumFormattingCode.NameFormat);
                        }
                        else
                        {
                            this.CurrentValue = _floatNode.Value.ToString();
                        }
                    }
                    else
                    {
                        log.Warn($"{FormattedSerialNumber}{PropertyToControl} node is currently not writable.");
                        updated = false;
                    }
                }
                catch (Exception ex)
                {
                    updated = false;
                    UnfocusControl(this);
                    log.Error($"{FormattedSerialNumber}{PropertyToControl} - Problem updating node value. {PropertyToControl}", ex);
                }
                finally
                {
                    _skipCallback = false;
                }
            }

            // Dependent controls are refreshed after every write attempt, successful or not, so
            // controls in that list re-read their nodes.
            if (_dependencyControlList != null && _dependencyControlList.Count > 0)
            {
                _dependencyControlList.Refresh();
            }

            return updated;
        }

        /// <summary>
        /// Forwards to rootLayout's Orientation with no change notification.
        /// </summary>
        public override Orientation ContentOrientation
        {
            get
            {
                return rootLayout.Orientation;
            }
            set
            {
                this.rootLayout.Orientation = value;
            }
        }

        public void SetContentOrientation(Orientation newOrientation)
        {
            this.ContentOrientation = newOrientation;
        }

        public Orientation GetContetntOrientation()
        {
            return this.ContentOrientation;
        }

        /// <summary>
        /// Copies the alias value into SpinnerValue with the ValueChanged handler detached. That
        /// way, if the change moves the spinner, the same value isn't written back to the alias
        /// node. Does nothing without a readable alias.
        /// </summary>
        private void SyncSpinnerValue()
        {
            if (_pAliasNode != null && _pAliasNode.IsReadable)
            {
                spinnerControl.ValueChanged -= this.spinnerControl_ValueChanged;
                SpinnerValue = _pAliasNode.Value;
                spinnerControl.ValueChanged += this.spinnerControl_ValueChanged;
            }
        }

        private void spinnerControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marks spinner double-clicks handled, so they go no further.
            e.Handled = true;
        }

        /// <summary>
        /// On a double-click over the UpRect or DownRect rectangle, it first resyncs from the
        /// alias, so the step starts from the device's value. It then moves SpinnerValue by exactly
        /// 1, not by the alias increment: alias value 10 becomes 11 or 9. Double-clicks on anything
        /// else are only marked handled.
        /// </summary>
        private void spinnerControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //NOTE: we are using PreviewMouseLeftButtonDown for double click to bypass 
            // the original spinnerControl UpButton_Click and DownButton_Click event
            if (e.ClickCount == 2)
            {
                e.Handled = true;
                object originalSource = e.OriginalSource;
                if (originalSource != null && originalSource.GetType() == typeof(Rectangle))
                {
                    Rectangle clickedRect = originalSource as Rectangle;
                    if (clickedRect == null) { return; }
                    SyncSpinnerValue();
                    if (clickedRect.Name == "UpRect")
                    {
                        SpinnerValue += 1;
                    }
                    else if (clickedRect.Name == "DownRect")
                    {
                        SpinnerValue -= 1;
                    }
                }
            }
        }

        /// <summary>
        /// Applies a status for the alias node. It is skipped when disconnected, unavailable or
        /// unreadable, and updates SpinnerValue only for integer types whose value differs. The
        /// flags held meanwhile keep the change from being written back. Any exception is
        /// swallowed, including the one reading Result throws for a cancelled run.
        /// </summary>
        private void _aliasNodeUpdateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_nodeMap == null)
                return;

            try
            {
                _skipCallback = true;
                _initializing = true;
                // Get the updated node status
                NodeStatus status = (NodeStatus)e.Result;

                if (!status.IsAvailable || !status.IsReadable)
                    return;

                Type type = status.NodeType;

                if (type == typeof(Integer) || type == typeof(IntReg))
                {
                    if (_spinnerValue != (long)status.CurrentValue)
                    {
                        this.SpinnerValue = (long)status.CurrentValue;
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                _skipCallback = false;
                _initializing = false;
            }
        }

        /// <summary>
        /// Writes SpinnerValue, not the event's new value, to the alias when the alias is writable.
        /// Ignored while _skipCallback marks an internal update, and failures are logged only at
        /// debug level.
        /// </summary>
        private void spinnerControl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            if (_skipCallback)
                return;

            if (_pAliasNode != null)
            {
                try
                {
                    if (_pAliasNode.IsWritable)
                    {
                        _pAliasNode.Value = this.SpinnerValue;
                    }
                }
                catch (Exception ex)
                {
                    log.Debug($"{FormattedSerialNumber}Problem updating pAlias \"{((Node)_pAliasNode).Name}\" for {_propertyToControl} node.", ex);
                }
            }
        }


        /// <summary>
        /// Clears logical focus in the element's focus scope, then keyboard focus.
        /// editbox.IsFocused then reads false, and refreshes and callbacks stop skipping the value
        /// update.
        /// </summary>
        static void UnfocusControl(UIElement element)
        {
            DependencyObject scope = FocusManager.GetFocusScope(element);
            FocusManager.SetFocusedElement(scope, null);
            Keyboard.ClearFocus();
        }
    }
}
