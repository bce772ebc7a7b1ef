/*
 * Shows one numeric GenICam feature, either an Integer or a Float node, as a WPF slider with an
 * edit box and a unit label, plus a spin button when a Float has a readable Integer alias. Connect
 * looks the node up in the node map, fills local state through UpdateControlValues and
 * UpdateControlStatus, and subscribes node_Updated to the node's Updated event. User input reaches
 * the camera through UpdateNodeValue. Slider moves call it directly, and edit-box text does so
 * once SetDecimalPlaces has bound the text two-way to the slider's Value. Camera-side changes come
 * back through a BackgroundWorker that builds a NodeStatus off the UI thread and applies it in the
 * completion handler. SetRefreshTime can add a timer whose ticks call Refresh, and the flags
 * _initializing, _skipCallback and _dragStarted are shared by all of these paths so that values
 * set by the program are not written back to the node.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using log4net;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using Visibility = System.Windows.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for SliderControl.xaml
    /// </summary>
    public sealed partial class SliderControl : BaseClass, IEditableObject
    {
        /// <summary>
        /// This and the following simple properties store a backing field and raise
        /// NotifyPropertyChanged with the property's own name; because the constructor makes the
        /// control its own DataContext, bindings by these names see every change.
        /// </summary>
        public bool IsSliderBarEnabled
        {
            get => _isSliderBarEnabled;
            set
            {
                _isSliderBarEnabled = value;
                NotifyPropertyChanged("IsSliderBarEnabled");
            }
        }

        public bool IsEditboxEnabled {
            get => _isEditboxEnabled;
            set {
                _isEditboxEnabled = value;
                NotifyPropertyChanged("IsEditboxEnabled");
            }
        }

        public bool IsEditboxReadOnly {
            get => _isEditboxReadOnly;
            set {
                _isEditboxReadOnly = value;
                NotifyPropertyChanged("IsEditboxReadOnly");
            }
        }

        public bool IsSpinnerControlEnabled {
            get => _isSpinnerControlEnabled;
            set {
                _isSpinnerControlEnabled = value;
                NotifyPropertyChanged("IsSpinnerControlEnabled");
            }
        }

        /// <summary>
        /// While no pAlias integer node is attached the getter reports Hidden whatever was last
        /// assigned, so UpdateControlStatus asking for Visible only shows the spin button for Float
        /// nodes that Connect found an alias for.
        /// </summary>
        public Visibility SpinButtonVisibility {
            get {
                if( _pAliasNode == null ) {
                    return Visibility.Hidden;
                }
                else {
                    return _SpinButtonVisibility;
                }
            }
            set {
                _SpinButtonVisibility = value;
                NotifyPropertyChanged("SpinButtonVisibility");
            }
        }

        /// <summary>
        /// Set only from UpdateControlValues and the worker completion handler, and true only when
        /// the node is both readable and available.
        /// </summary>
        public bool IsNodeReadable {
            get => _isNodeReadable;
            private set {
                _isNodeReadable = value;
                NotifyPropertyChanged("IsNodeReadable");
            }
        }

        /// <summary>
        /// Backed by the registered ValueProperty dependency property rather than a field, so it
        /// defaults to 0.0 and takes part in WPF property change handling.
        /// </summary>
        public double CurrentValue {
            get => ((double)GetValue(ValueProperty));
            set {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Mirrors the pAlias integer value; spinnerControl_ValueChanged writes this value to the
        /// alias node, and SyncSpinnerValue reloads it from the alias.
        /// </summary>
        public long SpinnerValue {
            get => _spinnerValue;
            set {
                _spinnerValue = value;
                NotifyPropertyChanged("SpinnerValue");
            }
        }

        public string EditBoxTooltip {
            get => _editBoxTooltip;
            set {
                _editBoxTooltip = value;
                NotifyPropertyChanged("EditBoxTooltip");
            }
        }

        /// <summary>
        /// Min and Max are filled from the node's limits and checked by CheckValueBounds; GetMin
        /// and GetMax read the slider's own Minimum and Maximum instead of these fields.
        /// </summary>
        public double Min {
            get => _min;
            set {
                _min = value;
                NotifyPropertyChanged("Min");
            }
        }

        public double Max {
            get => _max;
            set {
                _max = value;
                NotifyPropertyChanged("Max");
            }
        }

        public double IncrementSmall {
            get => _smallIncrement;
            set {
                _smallIncrement = value;
                NotifyPropertyChanged("IncrementSmall");
            }
        }

        /// <summary>
        /// UpdateNodeValue recomputes both increments on every integer write: the small step is the
        /// node's Increment and the large step is twice that, so an increment of 4 gives a large
        /// step of 8.
        /// </summary>
        public double IncrementLarge {
            get => _largeIncrement;
            set {
                _largeIncrement = value;
                NotifyPropertyChanged("IncrementLarge");
            }
        }

        public string Unit {
            get => _unit;
            set {
                _unit = value;
                NotifyPropertyChanged("Unit");
            }
        }

        /// <summary>
        /// These size and visibility properties hold no state of their own and read or write the
        /// named XAML elements directly.
        /// </summary>
        public Visibility UnitLabelVisibility  {
            get => unitLabel.Visibility;
            set => unitLabel.Visibility = value;
        }

        public Visibility EditBoxVisibility {
            get => editbox.Visibility;
            set => editbox.Visibility = value;
        }

        public Visibility SliderVisibility {
            get => sliderbar.Visibility;
            set => sliderbar.Visibility = value;
        }

        public double MinLabelWidth {
            get => nameLabel.MinWidth;
            set => nameLabel.MinWidth = value;
        }

        public double MaxLabelWidth {
            get => nameLabel.MaxWidth;
            set => nameLabel.MaxWidth = value;
        }

        /// <summary>
        /// The getter returns the rendered ActualWidth, which is 0 before the first layout pass,
        /// while the setter assigns the requested Width, so a value read back may differ from the
        /// one just set.
        /// </summary>
        public double EditBoxWidth {
            get => editbox.ActualWidth;
            set => editbox.Width = value;
        }

        public double MinEditBoxWidth {
            get => editbox.MinWidth;
            set => editbox.MinWidth = value;
        }

        public double MaxEditBoxWidth {
            get => editbox.MaxWidth;
            set => editbox.MaxWidth = value;
        }

        private bool _nameLabelOnTop = false;
        /// <summary>
        /// Setting true rebuilds the layout at once through LabelAppearOnTop; setting false only
        /// records the flag and leaves the current layout in place.
        /// </summary>
        public bool NameLabelOnTop {
            get => _nameLabelOnTop;
            set {
                _nameLabelOnTop = value;
                if (_nameLabelOnTop) {
                    LabelAppearOnTop();
                }
            }
        }

        private bool _nameLabelOnBottom = false;
        /// <summary>
        /// Works like NameLabelOnTop: only a true value rebuilds the layout, here through
        /// LabelAppearOnBottom.
        /// </summary>
        public bool NameLabelOnBottom {
            get => _nameLabelOnBottom;
            set {
                _nameLabelOnBottom = value;
                if (_nameLabelOnBottom) {
                    LabelAppearOnBottom();
                }
            }
        }

        /// <summary>
        /// Registers the dependency property named "CurrentValue" that backs the CurrentValue
        /// wrapper, with a default of 0.0.
        /// </summary>
        new public static DependencyProperty ValueProperty = DependencyProperty.Register(
            "CurrentValue", typeof(double), typeof(SliderControl), new FrameworkPropertyMetadata((double)0.0) );

        private static readonly ILog log = LogManager.GetLogger(typeof(SliderControl));
        private static readonly ILog analytics = LogManager.GetLogger("Analytics");

        /// <summary>
        /// Number of write attempts UpdateNodeValue makes for a Float node before it stops
        /// retrying.
        /// </summary>
        const int k_numOfRetried = 5;

        private bool _isNodeReadable = false;
        private INode _node;
        private bool _disposed = false;
        /// <summary>
        /// The last edit-box value that parsed as a double; BeginEdit and EndEdit record it and
        /// CancelEdit puts it back into the edit box.
        /// </summary>
        private double _oldValue = 0.00000;
        private double _smallIncrement = 1.0;
        private double _largeIncrement = 1.0;
        private double _min = 0.0;
        private double _max = 1.0;
        private IInteger _integerNode;
        private IFloat _floatNode;
        private string _unit;
        /// <summary>
        /// Set when the user types in the edit box and cleared after a LostFocus commit, so that
        /// losing focus without typing does not push the text to the slider.
        /// </summary>
        private bool _textChanged = false;
        /// <summary>
        /// True from DragStarted to DragCompleted; while set, slider changes, node callbacks and
        /// timer refreshes are ignored, so one value is written when the drag ends.
        /// </summary>
        private bool _dragStarted = false;
        private bool _editStarted = false;
        /// <summary>
        /// Raised around writes made by the program, such as a node write or setting the slider
        /// from a readback, so that the resulting ValueChanged, TextChanged and node callbacks
        /// return early instead of echoing the value.
        /// </summary>
        private bool _skipCallback = false;
        private string _editBoxTooltip;
        private bool _isEditboxEnabled;
        private bool _isEditboxReadOnly;
        private bool _isSpinnerControlEnabled;
        private bool _isSliderBarEnabled;
        /// <summary>
        /// Integer alias of a Float node, found in Connect; while it is set, the spin button is
        /// shown and drives this node.
        /// </summary>
        private SpinnakerNET.GenApi.Integer _pAliasNode;
        private long _spinnerValue;
        private Visibility _SpinButtonVisibility = Visibility.Hidden;
        /// <summary>
        /// Counts callback registrations: each RegisterGenICamCallbacks call adds one and each
        /// Disconnect call removes one, and the finalizer disconnects only while the count is
        /// non-zero.
        /// </summary>
        private int _counter = 0;
        /// <summary>
        /// Reads node status away from the UI thread whenever node_Updated fires; while it is busy,
        /// further callbacks are dropped rather than queued.
        /// </summary>
        BackgroundWorker _updateWorker;

        /// <summary>
        /// Prepares the control without any node; Connect must be called before values appear or
        /// input is written to a camera.
        /// </summary>
        public SliderControl()
        {
            InitializeComponent();

            this.DataContext = this;    // bind to itself

            // Placeholder timer: only SetRefreshTime attaches a Tick handler and starts a timer.
            _timer = new System.Windows.Forms.Timer();
            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork += _updateWorker_DoWork;
            _updateWorker.RunWorkerCompleted += _updateWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Finalizer: if callbacks are still registered, unhooks node_Updated so the node no longer
        /// refers to this instance.
        /// </summary>
        ~SliderControl(){
            if( _counter != 0 ){
                Disconnect();
            }
        }

        /// <summary>
        /// Builds a second control bound to the same node map and node name as an existing one,
        /// then copies its appearance and limit settings.
        /// </summary>
        internal SliderControl( SliderControl originalControl )
        {
            InitializeComponent();

            this.DataContext = this;    // bind to itself
            _timer = new System.Windows.Forms.Timer();
            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork += _updateWorker_DoWork;
            _updateWorker.RunWorkerCompleted += _updateWorker_RunWorkerCompleted;

            // Copy infomation 
            SetMapper( originalControl.GetMapper());
            // Connect runs before the settings are copied, so the node fields exist when the later
            // setters run; an exception from Connect stops the copy.
            Connect( originalControl.NodeMap, originalControl.GetNodeToControl(), originalControl.GetControlNameLabel() );
            SetNameLabelBoldness( originalControl.NameLabelBoldness );
            SetVisibility( originalControl.ControlVisibility );
            SetControlID( originalControl.ControlID );
            SetMin( originalControl.GetMin() );
            SetMax( originalControl.GetMax() );
            SetControlNameLabel( originalControl.ControlNameLabel );
            SetNameLabelVisibility( originalControl.NameLabelVisibility );
            SetNameLabelBoldness( originalControl.GetNameLabelBoldness() );
            // A failure while copying the tooltip is swallowed so that the remaining settings are
            // still copied.
            try {
                SetToolTip( originalControl.GetToolTip() );
            } catch (Exception) { }
            SetMaximumControlSize( originalControl.GetMaximumControlSize());
            SetMinimumControlSize( originalControl.GetMinimumControlSize());
            SetControlHeight( originalControl.GetControlHeight() );
            SetControlWidth( originalControl.GetControlWidth() );
            SetRefreshTime( originalControl.GetRefreshTime() );
            SetMargin( originalControl.GetMargin() );
            NameLabelOnTop = originalControl.NameLabelOnTop;
            NameLabelOnBottom = originalControl.NameLabelOnBottom;
            UnitLabelVisibility  = originalControl.UnitLabelVisibility;
            MinLabelWidth = originalControl.MinLabelWidth;
            MaxLabelWidth = originalControl.MaxLabelWidth;
            MinEditBoxWidth = originalControl.MinEditBoxWidth;
            MaxEditBoxWidth = originalControl.MaxEditBoxWidth;
        }

        /// <summary>
        /// Disconnects only on the first call, guarded by _disposed, whether it comes from Dispose
        /// or from finalization, and then lets the base class release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed) {
                if (disposing) {
                }
                //Handle resources now
                Disconnect();
                _disposed = true;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Binds the edit box text two-way to the slider's Value with a custom format of "0."
        /// followed by one '#' per decimal place; for 2 the format is {0:0.##}, so 3.14159 shows as
        /// "3.14" and 3.0 as "3".
        /// </summary>
        public override void SetDecimalPlaces( int decimalPlaces )
        {
            DecimalPlaces = decimalPlaces;

            var myBinding = new Binding("Value") {
                Source = sliderbar,
                Mode = BindingMode.TwoWay,
            };
            string formatString = "0.";
            for( int i = 0; i < decimalPlaces; i++ )
            {
                formatString += "#";
            }
            myBinding.StringFormat = @"{0:" + formatString + "}";

            // Replaces any earlier binding on the edit box text, so calling this again only
            // changes the format.
            editbox.SetBinding(TextBox.TextProperty, myBinding);
        }

        public override void SetMin(double min)
        {
            Min = min;
        }

        public override void SetMax(double max)
        {
            Max = max;
        }


        /// <summary>
        /// Stores the interval and, only when it is positive, starts a Windows Forms timer whose
        /// Tick calls timer_Tick; the value in _refreshTime is used directly as the timer Interval,
        /// which that timer reads as milliseconds.
        /// </summary>
        public override void SetRefreshTime(int seconds)
        {
            RefreshTime = seconds;
            if (_refreshTime > 0) {
                try {
                    // Each call with a positive value creates, hooks and starts a new timer rather
                    // than reusing the one made in the constructor.
                    _timer = new System.Windows.Forms.Timer();
                    _timer.Interval = _refreshTime;
                    _timer.Tick += timer_Tick;
                    _timer.Start();
                } catch (Exception) { }
            }
        }

        /// <summary>
        /// Queues the reload on the dispatcher at Background priority, so it runs on the UI thread
        /// after pending input and rendering work, and can be called from any thread.
        /// </summary>
        public override void Refresh()
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                try {
                    // While _initializing is set, the slider and edit-box handlers and
                    // node_Updated return early, so loading values from the node does not write
                    // them back.
                    _initializing = true;

                    UpdateControlValues(_nodeType, _nodeMap, PropertyToControl, ControlNameLabel);
                    UpdateControlStatus();
                } catch (Exception) {
                    Debug.WriteLine("Problem updating control values.");
                } finally {
                    _initializing = false;
                }
            }), DispatcherPriority.Background);
        }

        public void SetUnitLabel(string unitLabel)
        {
            Unit = unitLabel;
        }

        public void SetUnitLabelVisibility(Visibility visibility)
        {
            UnitLabelVisibility = visibility;
        }

        /// <summary>
        /// Changes the edit box visibility only when overrideDefault is true; otherwise the call
        /// has no effect.
        /// </summary>
        public void SetEditBoxVisibility(bool overrideDefault, Visibility visibility)
        {
            if (overrideDefault) {
                editbox.Visibility = visibility;
            }
        }

        public void SetSliderVisibility(Visibility visibility)
        {
            sliderbar.Visibility = visibility;
        }

        /// <summary>
        /// Reports the slider's own range, not the Min field, so the result depends on what the
        /// slider currently holds.
        /// </summary>
        public override double GetMin()
        {
            return sliderbar.Minimum;
        }

        public override double GetMax()
        {
            return sliderbar.Maximum;
        }

        /// <summary>
        /// Connects to an existing Spinnaker Enumeration Node and the associated controls
        /// </summary>
        /// <param name="nodemap">The Spinnaker NodeMap object used to connect to and retrieve values from Spinnaker Nodes</param>
        /// <param name="nodename">The name of the corresponding PropertyToControl that is responsible for updating and retrieving values from the NodeMap</param>
        /// <param name="namelabel">The name associated with the control displaying a user-readable name of the control</param>
        public override void Connect(INodeMap nodemap, string nodename, string namelabel = "")
        {
            // Both fields are stored before any checks, so a null node map or an empty name still
            // replaces the previous connection data and simply marks the feature unavailable.
            _propertyToControl = nodename;  // set the name of the PropertyToControl (INI file)
            _nodeMap = nodemap;             // set the INodeMap object

            if ( nodemap != null && nodename.Length > 0 ) {
                // Serial number and model name are looked up only once; later Connect calls keep
                // the first values.
                if ( string.IsNullOrWhiteSpace(_serialNumber) ) {
                    _serialNumber = RetrieveSerialNumber(nodemap);
                }

                if (string.IsNullOrWhiteSpace(_deviceModelName)) {
                    _deviceModelName = RetrieveModelName(nodemap);
                }

                try {
                    // Gets the INode object from the INodeMap that has the property name specified by nodename
                    _node = nodemap.GetNode<INode>(nodename);
                    // A missing node is turned into an exception so that the catch below marks the
                    // feature unavailable, updates the control state and rethrows to the caller.
                    if (_node == null) {
                        throw new Exception("Feature not found");
                    }

                    // The runtime node type decides every later branch: Float and Integer are
                    // handled, and UpdateControlValues throws for any other type.
                    _nodeType = _node.GetType();
                    _featureAvailable = _node.IsImplemented;

                    // Initially tries to populate the tooltip from the INode object
                    SetToolTip(_node.ToolTip);
                } catch (Exception ex) {
                    _featureAvailable = false;
                    UpdateControlStatus();
                    log.Debug( $"{FormattedSerialNumber}Problem accessing {_propertyToControl} node. {ex.Message}", ex );
                    throw new Exception($"Problem accessing {_propertyToControl} node. {ex.Message}");
                }

                // Suppresses the write-back handlers while the node's values are first loaded; the
                // finally block clears the flag even if loading throws.
                _initializing = true;
                try {
                    //populate the local variables (variables used to populate data in this class) from the Node object
                    UpdateControlValues(_nodeType, _nodeMap, _propertyToControl, namelabel);
                    /* 
                     * Special handling for pAlias functionality; if this INode object is an IFloat, a check
                     * is performed to see if it has a pAlias/IInteger object attached:
                     */
                    if (_nodeType == typeof(SpinnakerNET.GenApi.Float)) {
                        /* 
                         * If the IInteger object is available, a SpinButton object is made
                         * visible to allow for increments of its value
                         */
                        if ((_floatNode.Alias != null) && (_floatNode.Alias.IsAvailable) && (_floatNode.Alias.GetType() == typeof(Integer)) && (_floatNode.Alias.IsReadable)) {
                            // An alias is used only when it exists, is available, is exactly an
                            // Integer and is readable; the spinner then takes the alias's value,
                            // step, maximum and minimum.
                            _pAliasNode = _floatNode.Alias as Integer;
                            SpinButtonVisibility = Visibility.Visible;
                            spinnerControl.Value = _pAliasNode.Value;
                            spinnerControl.Change = _pAliasNode.Increment;
                            spinnerControl.Maximum = _pAliasNode.Max;
                            spinnerControl.Minimum = _pAliasNode.Min;
                            // Subscribed here and not in the constructor, so only Float nodes with
                            // an alias ever write spinner changes to a node.
                            spinnerControl.ValueChanged += this.spinnerControl_ValueChanged;
                        }
                        else {
                            /* 
                             * If the IInteger object is not available or isn't an IInteger object, 
                             * the button remains hidden
                             */
                            SpinButtonVisibility = Visibility.Hidden;
                        }
                    }
                    else {
                        // hides it for all other cases
                        SpinButtonVisibility = Visibility.Hidden;
                    }

                    // Gets the enabled status for the callback control, editbox, and drop-down box
                    UpdateControlStatus();

                    // Enables callback functionality and increments the counter
                    RegisterGenICamCallbacks();

                    // Marks the feature available only after loading and registration succeed; any
                    // failure is logged and rethrown with _initializing cleared.
                    _featureAvailable = true;
                } catch (Exception ex) {
                    log.Warn( $"{FormattedSerialNumber}Problem accessing {_propertyToControl} node.", ex );
                    throw ex;
                } finally {
                    _initializing = false;
                }
            } else {
                _featureAvailable = false;
            }
        }

        /// <summary>
        /// Disconnect from the Spinnaker nodemap and delete the WPF control
        /// </summary>
        public override void Disconnect()
        {
            // Unhooks node_Updated from whichever typed node is set, checking the Float node first
            // to match RegisterGenICamCallbacks, then drops the node and mapper references; any
            // exception is swallowed so that teardown always completes.
            try {
                //Remove callback event (node_Updated) from node
                if (_floatNode != null) {
                    _floatNode.Updated -= node_Updated;
                    _floatNode = null;
                }
                else if (_integerNode != null) {
                    _integerNode.Updated -= node_Updated;
                    _integerNode = null;
                }
                _node = null;
                _mapper = null;
                // Decremented on every call, even when no callback was registered, so the
                // finalizer's check depends on Connect and Disconnect being paired.
                _counter--;
                base.Disconnect();   // do the basics
            } catch (Exception) { }
        }

        /// <summary>
        /// Hooks node_Updated to the typed node filled by UpdateControlValues, preferring the Float
        /// node, and counts the registration even when neither typed node is set.
        /// </summary>
        private void RegisterGenICamCallbacks()
        {
            //Add callback event (node_Updated) from node
            if (_floatNode != null) {
                _floatNode.Updated += node_Updated;
            }
            else if (_integerNode != null) {
                _integerNode.Updated += node_Updated;
            }
            _counter++;
        }

        /// <summary>
        /// Applies a NodeStatus read by the worker to the control's properties, then sets the
        /// slider value and finally the enabled and read-only state.
        /// </summary>
        private void _updateWorker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            // A cancelled run means DoWork found an exception while reading the node, so nothing
            // is applied and no refresh follows.
            if(e.Cancelled)
            {
                // Do nothing
            }
            else
            {
                try {
                    if( _nodeMap == null )
                    {
                        return;
                    }

                    if( e.Error != null )
                    {
                        log.Debug( $"{FormattedSerialNumber}There was a problem updating control status for \"{_propertyToControl}\"", e.Error );
                        return;
                    }

                    // Result is filled by DoWork whenever it did not cancel, so this cast only
                    // runs for a completed read.
                    var currentNodeStatus = (NodeStatus)e.Result;

                    if (currentNodeStatus.IsReadable) {
                        // All three flags are raised so that setting labels, limits and the slider
                        // value from the camera does not trigger writes or new worker runs; the
                        // finally block lowers them on every path.
                        _skipCallback = true;
                        _initializing = true;   // Setting control values shouldn't write back to the camera
                        _isUpdating = true;

                        if (_controlNameLabel != currentNodeStatus.NodeDisplayName) {
                            ControlNameLabel = currentNodeStatus.NodeDisplayName;
                        }

                        if (_unit != currentNodeStatus.Unit) {
                            Unit = currentNodeStatus.Unit;
                        }

                        if (_tooltip != currentNodeStatus.Tooltip) {
                            ControlToolTip = currentNodeStatus.Tooltip;
                        }

                        // Inside this branch IsReadable is already true, so the value assigned
                        // here follows IsAvailable alone.
                        if (IsNodeReadable != ( currentNodeStatus.IsReadable && currentNodeStatus.IsAvailable) ) {
                            IsNodeReadable = (currentNodeStatus.IsReadable && currentNodeStatus.IsAvailable);
                        }

                        if (Min != currentNodeStatus.Min) {
                            Min = currentNodeStatus.Min;
                        }

                        if (Max != currentNodeStatus.Max) {
                            Max = currentNodeStatus.Max;
                            // The edit-box tooltip is rebuilt only when Max changes, using five
                            // significant digits, for example Min 0.5 and Max 1000 give "Min: 0.5,
                            // Max: 1000".
                            EditBoxTooltip = $"Min: {Min.ToString("G5")}, Max: {Max.ToString("G5")}";
                        }

                        if ( currentNodeStatus.IsReadable ) {
                            // node_Updated may be raised off the UI thread and starts the worker
                            // there, so this handler can run on a worker thread and must reach the
                            // slider through the dispatcher.
                            if (!this.Dispatcher.CheckAccess()) {
                                this.Dispatcher.BeginInvoke((Action)(() => {
                                    // unbind event here and rebind after everything changed, otherwise this might be deadlocked
                                    sliderbar.ValueChanged -= sliderbar_ValueChanged; 
                                    // The queued action runs after the finally block below has
                                    // already cleared the suppression flags, so detaching
                                    // sliderbar_ValueChanged is what keeps a slider change caused
                                    // by setting CurrentValue from being written back to the node.
                                    CurrentValue = currentNodeStatus.CurrentValue;
                                    sliderbar.ValueChanged += sliderbar_ValueChanged;
                                }), DispatcherPriority.Background);
                            }
                            else {
                                // On the UI thread the handler is detached in the same way, so
                                // that setting the value received from the camera does not go
                                // through UpdateNodeValue.
                                sliderbar.ValueChanged -= sliderbar_ValueChanged;
                                CurrentValue = currentNodeStatus.CurrentValue;
                                sliderbar.ValueChanged += sliderbar_ValueChanged;
                            }
                        }

                        // The writable state sets the same flags as UpdateControlStatus, based on
                        // the freshly read status rather than on _node.
                        if ( !currentNodeStatus.IsWritable ) {
                            IsEditable = false;
                            IsSliderBarEnabled = false;
                            IsEditboxReadOnly = true;
                            IsSpinnerControlEnabled = false;
                            SpinButtonVisibility = Visibility.Hidden; 
                            // Each return inside the try leaves the method after the finally block
                            // resets the flags, so the Refresh below runs only when the node was
                            // not readable or an exception was caught.
                            return;
                        }
                        else if( currentNodeStatus.IsWritable ) {
                            IsEditable = true;
                            IsSliderBarEnabled = true;
                            IsEditboxEnabled = true;
                            IsSpinnerControlEnabled = true;
                            SpinButtonVisibility = Visibility.Visible;
                            IsEditboxReadOnly = false;
                            return;
                        }
                    } else {
                        IsEditable = false;
                        IsSliderBarEnabled = false;
                        IsEditboxReadOnly = true;
                        IsSpinnerControlEnabled = false;
                        SpinButtonVisibility = Visibility.Hidden;
                    }

                } catch (Exception ex) {
                    // Logs the last seven characters of the exception's stack trace alongside the
                    // exception itself.
                    log.Debug($"{FormattedSerialNumber}There was a problem updating control status for \"{_propertyToControl}\" at line number: {ex.StackTrace.Substring(ex.StackTrace.Length-7)}", ex);   
                } finally {
                    _skipCallback = false;
                    _initializing = false;
                    _isUpdating = false;
                }

                // Falls back to a full Refresh, queued through the dispatcher when this handler is
                // not on the UI thread.
                if( !this.Dispatcher.CheckAccess()){
                    this.Dispatcher.BeginInvoke((Action)(() => {
                        Refresh();
                    }), DispatcherPriority.Background);
                }
                else{
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread: builds a NodeStatus from the node passed to RunWorkerAsync and
        /// hands it to the completion handler through e.Result.
        /// </summary>
        private void _updateWorker_DoWork( object sender, DoWorkEventArgs e )
        {
            var node = e.Argument as INode;

            var worker = sender as BackgroundWorker;

            var currentNodeStatus = new NodeStatus( node );

            if( currentNodeStatus.ExceptionObject != null )
            {
                // Cancelling instead of throwing makes the completion handler skip the update
                // quietly when NodeStatus recorded an exception.
                e.Cancel = true;
            }
            else
            {
                var msg = $"Spinnaker Callback: Feature=\"{currentNodeStatus.NodeName}\"";

                if( currentNodeStatus.IsReadable )
                {
                    // The current value is added to the callback log line only when the node
                    // reported itself readable.
                    msg += $", Value=\"{currentNodeStatus.CurrentStringValue}\"";
                }

                LogNodeCallback( log, currentNodeStatus.NodeName, msg );

                e.Result = currentNodeStatus;
            }
        }

        /// <summary>
        /// Callback function when NodeMap values are updated.
        /// </summary>
        /// <param name="node">The Spinnaker INode object that was updated</param>
        private void node_Updated( INode node )
        {
            // Ignores node events during a drag, while values are being loaded, and during writes
            // made by this control, which would otherwise echo those writes straight back.
            if (_dragStarted || _initializing || _skipCallback) {
                return;
            }

            // Only one status read runs at a time; an event that arrives while the worker is busy
            // or an update is being applied is dropped, and a later event or refresh picks up the
            // value.
            if( _updateWorker.IsBusy || _isUpdating )
            {
                return;
            }

            // The node is passed as the worker argument, so DoWork reads the node that raised the
            // event.
            _updateWorker.RunWorkerAsync(node);
        }

        /// <summary>
        /// Callback for change in text within the editbox and updates the sliderbar (and its corresponding label & node value)
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event that triggered the callback</param>
        private void editbox_TextChanged( object sender, TextChangedEventArgs e )
        {
            // Text set by the program, for example by CancelEdit or a binding update during
            // loading, is ignored here.
            if (_initializing || _skipCallback) {
                return;
            }
            _textChanged = true;
            // An out-of-range entry is reverted at once to the last good value; an in-range entry
            // becomes the new fallback through BeginEdit.
            if (!CheckValueBounds(editbox.Text)) {
                CancelEdit();
            }
            else {
                BeginEdit();
            }
        }

        /// <summary>
        /// Selects all text in the editbox when double clicked with the mouse
        /// </summary>
        /// <param name="sender">Object that called the event (editbox)</param>
        /// <param name="e">Event that triggered the callback</param>
        private void editbox_PreviewMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            // Select all text in the editbox when double clicked.
            if (e.ClickCount == 2) {
                // Marking the double click handled keeps the TextBox's own word selection from
                // replacing the select-all.
                e.Handled = true;
                editbox.SelectAll();
            }
            // Records the current text as the fallback value before the user starts typing.
            BeginEdit();
        }

        private void Sliderbar_OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Reports the value set by the mouse to the analytics logger, as plain text for
            // Integer nodes and with two decimals for Float nodes, so 12.3456 is logged as
            // "12.35".
            if (_nodeType == typeof(SpinnakerNET.GenApi.Integer)) {
                AnalyticsNodeUpdateAction(analytics, _node, CurrentValue.ToString());
            }
            else if (_nodeType == typeof(SpinnakerNET.GenApi.Float)) {
                AnalyticsNodeUpdateAction(analytics, _node, $"{CurrentValue:0.00}");
            }
        }

        private void Sliderbar_OnPreviewMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            // Swallows the second click of a double click so that the slider does not act on it.
            if (e.ClickCount == 2) {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Determines whether a value is within the maximum and minimum
        /// </summary>
        private bool CheckValueBounds(string input) {
            // Returns false while values are being loaded, which makes the TextChanged and KeyDown
            // callers revert the text; when the node type is neither Integer nor Float, or the
            // typed node is missing or not writable, the result stays true.
            if ( _initializing )
            {
                return false;
            }

            bool check = true;

            if (_nodeType == typeof(SpinnakerNET.GenApi.Integer)) {
                try {
                    if (_integerNode != null && _integerNode.IsWritable) {
                        // convert display value to node value
                        string checkValue;
                        if( _mapper != null )
                        {
                            // A mapper, when set, converts the displayed text into the node's own
                            // format before parsing; without one the text is parsed as typed.
                            checkValue = _mapper.ConvertStringToNodeFormat(_propertyToControl, input);
                        }
                        else
                        {
                            checkValue = input;
                        }
                        long value = 0;
                        if (_integerNode.Representation == Representation.HexNumber) {
                            checkValue.Replace("0x", "");
                        }
                        bool success = true;
                        try {
                            long.TryParse(checkValue, out value);
                        }
                        catch {
                            success = false;
                        }
                        if (!success) {
                            try {
                                long.TryParse(input, out value);
                                success = true;
                            }
                            catch {
                                success = false;
                            }
                        }

                        // The parsed value is checked against the Min and Max fields; with Min 0
                        // and Max 255, an entry of "300" logs a warning and returns false.
                        if (success) {
                            if (value < Min) {
                                check = false;
                                log.Warn($"{FormattedSerialNumber}{checkValue} is below minimum allowable value of {Min} for feature {_propertyToControl}.");
                            }
                            else if (value > Max) {
                                check = false;
                                log.Warn($"{FormattedSerialNumber}{checkValue} is above maximum allowable value of {Max} for feature {_propertyToControl}.");
                            }
                        }
                        else {
                            check = false;
                            log.Warn($"{FormattedSerialNumber}Invalid Input: {checkValue} for feature {_propertyToControl}");
                        }
                    }
                } catch (Exception) {
                }
            }
            else if (_nodeType == typeof(SpinnakerNET.GenApi.Float)) {
                try {
                    // The Float branch mirrors the Integer branch, but parses the text as a float
                    // before checking it against Min and Max.
                    if (_floatNode != null && _floatNode.IsWritable) {
                        // convert display value to node value
                        string checkValue;
                        if (_mapper != null) {
                            checkValue = _mapper.ConvertStringToNodeFormat(_propertyToControl, input);
                        }
                        else {
                            checkValue = input;
                        }
                        float value = 0.0f;
                        if (_floatNode.Representation == Representation.HexNumber) {
                            checkValue.Replace("0x", "");
                        }
                        bool success = true;
                        try {
                            float.TryParse(checkValue, out value);
                        }
                        catch {
                            success = false;
                        }
                        if (!success) {
                            try {
                                float.TryParse(input, out value);
                                success = true;
                            }
                            catch {
                                success = false;
                            }
                        }

                        if (success) {
                            if (value < Min) {
                                check = false;
                                log.Warn($"{FormattedSerialNumber}{checkValue} is below minimum allowable value of {Min} for feature {_propertyToControl}.");
                            }
                            else if (value > Max) {
                                check = false;
                                log.Warn($"{FormattedSerialNumber}{checkValue} is above maximum allowable value of {Max} for feature {_propertyToControl}.");
                            }
                        }
                        else {
                            check = false;
                            log.Warn($"{FormattedSerialNumber}Invalid Input: {checkValue} for feature {_propertyToControl}");
                        }
                    }
                } catch (Exception) {
                }
            }
            return check;
        }

        /// <summary>
        /// Sets the enabled flags in three states: node missing, unavailable or not implemented
        /// disables everything, including the edit box; readable but not writable leaves the edit
        /// box enabled but read-only; writable enables all input.
        /// </summary>
        private void UpdateControlStatus()
        {
            try {
                if (_node == null || !_node.IsAvailable || !_node.IsImplemented) {
                    IsEditable = false;
                    IsSliderBarEnabled = false;
                    IsEditboxEnabled = false;
                    IsSpinnerControlEnabled = false;
                    SpinButtonVisibility = Visibility.Hidden; 
                }
                else if( !_node.IsWritable ) {
                    IsEditable = false;
                    IsSliderBarEnabled = false;
                    IsEditboxReadOnly = true;
                    IsSpinnerControlEnabled = false;
                    SpinButtonVisibility = Visibility.Hidden; 
                }
                else {
                    IsEditable = true;
                    IsSliderBarEnabled = true;
                    IsEditboxEnabled = true;
                    IsSpinnerControlEnabled = true;
                    SpinButtonVisibility = Visibility.Visible;
                    IsEditboxReadOnly = false;
                }
            } catch (Exception ex) {
                log.Error($"{FormattedSerialNumber}There was a problem updating control status for \"{_propertyToControl}\"", ex);
                // Rethrows with only the original message after logging, so callers such as
                // Connect and Refresh get a plain exception.
                throw new Exception($"{ex.Message}");
            }
        }


        /// <summary>
        /// Updates control values by retrieving CurrentValue, Min, and Max variables from the Spinnaker NodeMap
        /// </summary>
        /// <param name="type">The INode object type</param>
        /// <param name="nodemap">The Spinnaker NodeMap with connections to the Spinnaker Node</param>
        /// <param name="nodename">The Spinnaker Node name (Equivalent to the PropertyToControl)</param>
        /// <param name="namelabel">The name label of the control</param>
        private void UpdateControlValues(Type type, SpinnakerNET.GenApi.INodeMap nodemap, string nodename, string namelabel = "")
        {
            // Without a node map nothing is loaded and the typed node fields keep their previous
            // values.
            if ( nodemap == null ) {
                return;
            }

            if (type == typeof(Float)) {
                try {
                    _floatNode = nodemap.GetNode<IFloat>(nodename);
                } catch ( Exception ex ) {
                    log.Error( $"{FormattedSerialNumber}Problem accessing {nodename} from Nodemap.", ex );
                    return;
                }
                // An empty name label falls back to the node's display name; any other label
                // passed in is used as given.
                ControlNameLabel = (namelabel.Length == 0) ? _floatNode.DisplayName : namelabel;
                Unit = _floatNode.Unit;
                ControlToolTip = _floatNode.ToolTip;
                IsNodeReadable = (_floatNode.IsReadable && _floatNode.IsAvailable);
                if (IsNodeReadable) {
                    try {
                        // _skipCallback covers the range and value updates so that the slider
                        // changes they cause are not written back.
                        _skipCallback = true;
                        if (Min != _floatNode.Min) {
                            Min = _floatNode.Min;
                        }

                        if (Max != _floatNode.Max) {
                            Max = _floatNode.Max;
                        }

                        // During the first Connect this runs before _pAliasNode is assigned, so
                        // the spinner value is loaded from the alias only on later refreshes.
                        if( (_pAliasNode != null) && _pAliasNode.IsReadable )
                        {
                            SpinnerValue = _pAliasNode.Value;
                        }

                        // Set value on slider
                        CurrentValue = _floatNode.Value;
                    }
                    catch( Exception ){ }
                    finally {
                        _skipCallback = false;
                    }

                }
            } else if (type == typeof(Integer)) {
                try {
                    _integerNode = nodemap.GetNode<IInteger>(nodename);
                } catch ( Exception ex ) {
                    log.Error( $"{FormattedSerialNumber}Problem accessing {nodename} from Nodemap.", ex );
                    return;
                }

                // Integer nodes snap the slider to its ticks, so dragging lands on discrete values
                // before UpdateNodeValue aligns them to the node's increment.
                sliderbar.IsSnapToTickEnabled = true;  // since integer values are control, enable this
                IsNodeReadable = (_integerNode.IsReadable && _integerNode.IsAvailable);
                if (IsNodeReadable) {
                    try {
                        _skipCallback = true;
                        if (Min != _integerNode.Min) {
                            Min = _integerNode.Min;
                        }

                        if (Max != _integerNode.Max) {
                            Max = _integerNode.Max;
                        }

                        // Set value on slider
                        CurrentValue = _integerNode.Value;
                    } catch (Exception ex) {
                        log.Error($"{FormattedSerialNumber}There was a problem fetching node value for \"{_propertyToControl}\"", ex);
                    }
                    finally {
                        _skipCallback = false;
                    }
                }
                // For Integer nodes the label and tooltip are set after the value, and the unit is
                // always cleared.
                ControlNameLabel = (namelabel.Length == 0) ? _integerNode.DisplayName : namelabel;
                Unit = string.Empty;
                ControlToolTip = _integerNode.ToolTip;  // get tooltip
            } else {
                log.Error($"{FormattedSerialNumber}Unexpected control type for {nodename} node from Nodemap.");
                // Any other node type is rejected, and Connect passes the exception on to its
                // caller.
                throw new Exception($"Unexpected control type!");
            }

            try {
                // Rebuilds the edit-box tooltip from the range loaded above, showing five
                // significant digits.
                EditBoxTooltip = $"Min: {Min.ToString("G5")}, Max: {Max.ToString("G5")}";
            } catch (Exception) { }
        }

        /// <summary>
        /// Periodic reload that is skipped while a drag or edit flag is set, so a refresh does not
        /// overwrite a value the user is changing.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            try {
                if (_dragStarted || _editStarted) {
                    return;
                }

                Refresh();
            } catch (Exception) {
                log.Warn($"{FormattedSerialNumber}Problem retrieving new value from {_propertyToControl} node");
            }
        }

        #region User Interface Event Handlers

        /// <summary>
        /// Callback for a key being pressed in the editbox object
        /// </summary>
        private void editbox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return commits the text only when it passes CheckValueBounds; otherwise the last
            // good value is restored.
            if (e.Key == Key.Return) {
                try {
                    if( !CheckValueBounds(editbox.Text) ) {
                        CancelEdit();
                    }
                    else {
                        EndEdit();
                        var textBoxBinding = editbox.GetBindingExpression(TextBox.TextProperty);
                        // Pushes the text through the two-way binding into the slider's Value; the
                        // slider's ValueChanged handler then writes it to the node through
                        // UpdateNodeValue.
                        textBoxBinding.UpdateSource();
                        // Writing a Float can change its alias on the camera, so the spinner is
                        // reloaded after the write.
                        SyncSpinnerValue();

                        if (_nodeType == typeof(SpinnakerNET.GenApi.Integer)) {
                            AnalyticsNodeUpdateAction(analytics, _node, CurrentValue.ToString());
                        }
                        else if (_nodeType == typeof(SpinnakerNET.GenApi.Float)) {
                            AnalyticsNodeUpdateAction(analytics, _node, $"{CurrentValue:0.00}");
                        }
                    }
                } catch (Exception) {
                }
            } else if( e.Key == Key.Escape ) {
                // Escape discards the typed text and restores the last recorded value.
                CancelEdit();
            }
        }

        /// <summary>
        /// Callback for when the editbox loses focus
        /// </summary>
        /// <param name="sender">Object that called the callback</param>
        /// <param name="e">The RouetedEvent trigger</param>
        private void editbox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus commits the same way as Return, but pushes the text only if the user
            // actually typed since the last commit.
            if( !CheckValueBounds(editbox.Text) ) {
                CancelEdit();
            }
            else {
                EndEdit();
                if (_textChanged) {
                    var textBoxBinding = editbox.GetBindingExpression(TextBox.TextProperty);
                    textBoxBinding.UpdateSource();
                    SyncSpinnerValue();
                }
                _textChanged = false;
            }
        }

        /// <summary>
        /// Callback for when the sliderbar has completed dragging
        /// </summary>
        /// <param name="sender">Object that called the callback</param>
        /// <param name="e">Event handler for the dragging completed event</param>
        private void sliderbar_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // The node is written once, with the final slider position, before dragging is marked
            // finished.
            UpdateNodeValue( sliderbar.Value );
            _dragStarted = false;
            SyncSpinnerValue();
        }

        /// <summary>
        /// Callback for when the sliderbar has begun dragging
        /// </summary>
        /// <param name="sender">Object that called the callback</param>
        /// <param name="e">Event handler for the dragging initiated event</param>
        private void sliderbar_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // From here until DragCompleted, ValueChanged, node_Updated and timer ticks leave the
            // node alone.
            _dragStarted = true;
        }

        /// <summary>
        /// Callback for when the sliderbar value is changed
        /// </summary>
        /// <param name="sender">Object that called the callback</param>
        /// <param name="e">Event arguments for the new and old sliderbar values</param>
        private void sliderbar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Changes made by the program, such as readbacks, loading and layout changes, are not
            // written back.
            if ( _skipCallback || _initializing)
            {
                return;
            }

            // During a drag only DragCompleted writes; other slider changes, for example from the
            // keyboard or the bound edit box, are written immediately.
            if (_dragStarted == false) {
                UpdateNodeValue( e.NewValue, e.OldValue );
            }
        }

        #endregion

        #region Public Override Functions

        /// <summary>
        /// Sets the text to the last registered non-empty value
        /// </summary>
        public void BeginEdit()
        {
            // Records the current text as the fallback value only if it parses; text that does not
            // parse leaves the previous fallback in place.
            double val = 0.0;
            if (double.TryParse(editbox.Text, out val)) {
                _oldValue = val;
            }
        }

        /// <summary>
        /// Sets the text to the last registered non-empty value
        /// </summary>
        public void CancelEdit()
        {
            // Restoring the text raises TextChanged again, which checks the restored value once
            // more.
            editbox.Text = _oldValue.ToString();
        }

        /// <summary>
        /// Grabs the data and sets the last registered value to the latest non-empty data value
        /// </summary>
        public void EndEdit()
        {
            // Same recording as BeginEdit, used after a value is committed so that later cancels
            // return to it.
            double val = 0.0;
            if (double.TryParse(editbox.Text, out val)) {
                _oldValue = val;
            }
        }
        #endregion


        /// <summary>
        /// Updates node value based on the type of Spinnaker node it is
        /// </summary>
        /// <param name="newValue">The new value to be written to the Spinnaker node</param>
        private bool UpdateNodeValue(double newValue, double oldValue = 0.0)
        {
            // Writes a slider value to the node: Integer values are first moved onto the node's
            // increment grid, Float writes are retried, and in both cases the slider is reloaded
            // from the node afterwards.
            if (_initializing) {
                return false;
            }

            bool success = true;

            // Handle integer value changes
            if (_nodeType == typeof(Integer)) {
                try {
                    if (_integerNode != null && _integerNode.IsWritable) {
                        // Limits and the current value are read from the node at write time, not
                        // from the Min and Max fields.
                        double nodeValue = _integerNode.Value;
                        double nodeMin = _integerNode.Min;
                        double nodeMax = _integerNode.Max;
                        double val = newValue;
                        IncrementSmall = _integerNode.Increment;
                        IncrementLarge = IncrementSmall * 2;

                        // Adjust value to be within increment 
                        if ((nodeMax - nodeMin) % IncrementSmall != 0) {
                            while ((val - nodeMin) % IncrementSmall != 0) {
                                if (val < nodeValue) {
                                    val--;
                                }
                                else {
                                    val++;
                                }

                                // This inner loop walks down one unit at a time until the value is
                                // a multiple of the increment above nodeMin, so the result never
                                // lands on an off-grid maximum.
                                if (val >= nodeMax) {
                                    val--;
                                    while ((val - nodeMin) % IncrementSmall != 0) {
                                        val--;
                                    }
                                    break;
                                }
                                else if (val < nodeMin) {
                                    val = nodeMin;
                                    break;
                                }
                            }
                        }
                        else {
                            // When the range divides evenly, the value is stepped one unit at a
                            // time toward the nearest multiple, down when it is below the current
                            // node value and up otherwise; for example, Min 0, Max 100, increment
                            // 4, current 20 and a request of 10 gives 8, while a request of 30
                            // gives 32.
                            while ((val - nodeMin) % IncrementSmall != 0) {
                                if (val < nodeValue) {
                                    val--;
                                }
                                else {
                                    val++;
                                }

                                if (val >= nodeMax) {
                                    val = nodeMax;
                                    break;
                                }
                                else if (val < nodeMin) {
                                    val = nodeMin;
                                    break;
                                }
                            }
                        }
                        // Set the appropriate newValue with corrected IncrementSmall and IncrementLarge
                        newValue = val;

                        // Guards the node write so that the Updated event it may raise does not
                        // start a status read for a value this control just set.
                        _skipCallback = true;
                        _integerNode.Value = (long)newValue;
                        LogNodeUpdateAction(log, _node, newValue.ToString());
                        _skipCallback = false;
                    } else {
                        log.Debug($"{FormattedSerialNumber}{_propertyToControl} node is currently not writable.");
                        success = false;
                    }
                } catch (Exception ex) {
                    success = false;
                    log.Error($"{FormattedSerialNumber}Problem updating {_propertyToControl} node.", ex);
                }
                finally {
                    // Always reloads the slider from the node when it is readable, so the display
                    // shows the value the camera accepted, whether the write succeeded, was
                    // rounded or failed.
                    if ((_integerNode != null) && (_integerNode.IsReadable)) {

                        _skipCallback = true;
                        sliderbar.Value = _integerNode.Value;
                        _skipCallback = false;
                    }
                }
            }//Handle floating point value changes
            else if (_nodeType == typeof(Float)) {
                // Handle instances when the writes to the GenICam camera node are failed, then re-write (up to 5 times) the latest set value from the GenICam camera node
                bool nodeSetFlag = false;
                try {
                    if (_floatNode != null && _floatNode.IsWritable) {
                        int i = 0;
                        // The loop ends on the first write that does not throw or after five
                        // failed attempts; each failure only increments the counter.
                        while (nodeSetFlag == false && i < k_numOfRetried) {
                            try {
                                _skipCallback = true;
                                _floatNode.Value = newValue;
                                LogNodeUpdateAction(log, _node, newValue.ToString());
                                nodeSetFlag = true;
                            } catch (Exception) {
                                i++;
                            } finally {
                                _skipCallback = false;
                            }
                        }
                    } else {
                        log.Debug($"{FormattedSerialNumber}{_propertyToControl} node is currently not writable.");
                        success = false;
                    }
                } catch (Exception ex) {
                    success = false;
                    log.Error($"{FormattedSerialNumber}Problem updating node value for feature {_propertyToControl}.", ex);
                }
                finally {
                    // As in the Integer branch, the slider is reset to the node's readback with
                    // callbacks suppressed.
                    if ((_floatNode != null) && (_floatNode.IsReadable)) {
                        _skipCallback = true;
                        sliderbar.Value = _floatNode.Value;
                        _skipCallback = false;
                    }
                }
            }

            // Refresh any dependent controls
            if (_dependencyControlList != null && _dependencyControlList.Count > 0) {
                // Dependent controls are refreshed after every attempt, whichever branch ran.
                _dependencyControlList.Refresh();
            }

            // False when the typed node was not writable or an exception escaped the write logic.
            return success;
        }


        /// <summary>
        /// Changes the ordering order of the labels - appear in the order Variable Label, Camera Edit Box, Camera Unit Label, Camera Slider
        /// </summary>
        public void SliderAppearRight()
        {
            // Rebuilds the row as name label, edit box, unit label, lock icon and slider, all
            // docked left; because the slider is added last, it fills the remaining width when the
            // panel fills its last child.
            try {
                // Clear the layout controls
                _skipCallback = true;
                // The children are removed first so that each can be added again in the new order.
                rootLayout.Children.Clear();

                // Set the outside docking property of the child controls
                DockPanel.SetDock(nameLabel, Dock.Left);
                DockPanel.SetDock(editboxContainer, Dock.Left);
                DockPanel.SetDock(unitLabel, Dock.Left);
                DockPanel.SetDock(lockIcon, Dock.Left);
                DockPanel.SetDock(sliderbar, Dock.Left);

                // Re-add the child controls in the appropriate order
                rootLayout.Children.Add(nameLabel);
                rootLayout.Children.Add(editboxContainer);
                rootLayout.Children.Add(unitLabel);
                rootLayout.Children.Add(lockIcon);
                rootLayout.Children.Add(sliderbar);
                // The enable state is reapplied after the rebuild, inside the _skipCallback
                // window.
                UpdateControlStatus();
            } catch {
            } finally {
                _skipCallback = false;
            }
        }

        /// <summary>
        /// Changes the ordering order of the labels - appear in the order Variable Label, Camera Slider, Camera Edit Box, Camera Unit Label
        /// </summary>
        public void SliderAppearLeft()
        {
            // Rebuilds the row with the name label on the left and the unit label, edit box and
            // lock icon docked right; the slider, added last, takes the space between them when
            // the panel fills its last child.
            try {
                // Clear the layout controls
                _skipCallback = true;
                rootLayout.Children.Clear();

                //Set the outside docking property of the child controls
                DockPanel.SetDock(nameLabel, Dock.Left);
                DockPanel.SetDock(unitLabel, Dock.Right);
                DockPanel.SetDock(editboxContainer, Dock.Right);
                DockPanel.SetDock(lockIcon, Dock.Right);

                // Re-add the child controls in the appropriate order
                rootLayout.Children.Add(nameLabel);
                rootLayout.Children.Add(unitLabel);
                rootLayout.Children.Add(editboxContainer);
                rootLayout.Children.Add(lockIcon);
                rootLayout.Children.Add(sliderbar);
                UpdateControlStatus();
            } catch {
            } finally {
                _skipCallback = false;
            }
        }

        /// <summary>
        /// Places the Variable Label above the Camera Slider, Camera Edit Box and Camera Unit Label
        /// </summary>
        public void LabelAppearOnTop()
        {
            // Puts the name label on top and moves the other controls into a new inner DockPanel
            // docked to the bottom, with the slider filling the inner panel's remaining width.
            try {
                // Clear the layout controls
                _skipCallback = true;
                rootLayout.Children.Clear();

                // Set the dock alignment of the child controls
                DockPanel.SetDock(nameLabel, Dock.Top);
                DockPanel.SetDock(lockIcon, Dock.Right);
                DockPanel.SetDock(unitLabel, Dock.Right);
                DockPanel.SetDock(editboxContainer, Dock.Right);
                DockPanel.SetDock(sliderbar, Dock.Left);

                // Group the remaining controls in a panel docked at the bottom
                var bottomDockPanel = new DockPanel();
                DockPanel.SetDock(bottomDockPanel, Dock.Bottom);
                bottomDockPanel.Children.Add(lockIcon);
                bottomDockPanel.Children.Add(unitLabel);
                bottomDockPanel.Children.Add(editboxContainer);
                bottomDockPanel.Children.Add(sliderbar);

                // Turning off last-child fill keeps the inner panel docked at the bottom instead
                // of stretching over the whole remaining area.
                rootLayout.LastChildFill = false;

                // re-add the child controls in the appropriate order
                rootLayout.Children.Add(nameLabel);
                rootLayout.Children.Add(bottomDockPanel);
                UpdateControlStatus();
            } catch {
            } finally {
                _skipCallback = false;
            }
        }

        /// <summary>
        /// Places the Variable Label below the Camera Slider, Camera Edit Box and Camera Unit Label
        /// </summary>
        public void LabelAppearOnBottom()
        {
            // Docks the name label to the bottom and places the other controls in a new inner
            // panel added last; rootLayout's last-child fill setting is left as it is, so that
            // panel keeps whatever fill behaviour the root already has.
            try {
                // Clear the layout controls
                _skipCallback = true;
                rootLayout.Children.Clear();

                var bottomDockPanel = new DockPanel();
                DockPanel.SetDock(nameLabel, Dock.Bottom);
                DockPanel.SetDock(lockIcon, Dock.Right);
                DockPanel.SetDock(unitLabel, Dock.Right);
                DockPanel.SetDock(editboxContainer, Dock.Right);
                DockPanel.SetDock(sliderbar, Dock.Left);

                bottomDockPanel.Children.Add(lockIcon);
                bottomDockPanel.Children.Add(unitLabel);
                bottomDockPanel.Children.Add(editboxContainer);
                bottomDockPanel.Children.Add(sliderbar);

                rootLayout.Children.Add(nameLabel);
                rootLayout.Children.Add(bottomDockPanel);
                UpdateControlStatus();
            } catch {
            } finally {
                _skipCallback = false;
            }
        }

        /// <summary>
        /// Callback for when the value in the spinner control value is changed
        /// </summary>
        /// <param name="sender">The object that triggered the event</param>
        /// <param name="e">The event in which the spinner control value was changed</param>
        private void spinnerControl_ValueChanged( object sender, RoutedPropertyChangedEventArgs<decimal> e )
        {
            // Spinner changes made by the program are ignored; changes made by the user are
            // written to the alias node when it is writable.
            if (_skipCallback) {
                return;
            }

            if (_pAliasNode != null) {
                try {
                    if (_pAliasNode.IsWritable) {
                        LogNodeUpdateAction(log, _pAliasNode, SpinnerValue.ToString());
                        // The write uses SpinnerValue, not the event's new value, so it writes
                        // whatever SpinnerValue holds when this handler runs.
                        _pAliasNode.Value = SpinnerValue;
                    }
                } catch (Exception ex) {
                    log.Debug($"{FormattedSerialNumber}Problem updating pAlias \"{_pAliasNode.Name}\" for {_propertyToControl} node.", ex);
                }
            }
        }

        /// <summary>
        /// Synchronizes the spinner control value with the value received from the INode object
        /// </summary>
        private void SyncSpinnerValue()
        {
            // The handler is detached while SpinnerValue is reloaded from the alias, so a spinner
            // change caused by that reload is not written back to the alias.
            if ( (_pAliasNode != null) && _pAliasNode.IsReadable ) {
                spinnerControl.ValueChanged -= spinnerControl_ValueChanged;
                SpinnerValue = _pAliasNode.Value;
                spinnerControl.ValueChanged += spinnerControl_ValueChanged;
            }
        }

        /// <summary>
        /// Callback which prevents double clicking on the SpinnerControl (which adds two units to the IInteger value every mouse click)
        /// </summary>
        private void spinnerControl_MouseDoubleClick( object sender, MouseButtonEventArgs e )
        {
            // Swallowing double clicks stops one double click from stepping the value twice.
            e.Handled = true;
        }

        /// <summary>
        /// Callback to see if the rectangle (Up/Down arrow) was clicked within the spinnerControl object - used to make sure a user can't accidentally increment the number 
        /// by selecting a border around the rectangle (that is apart of the SpinnerControl)
        /// </summary>
        private void spinnerControl_PreviewMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            // Every single click is marked handled, and only a click whose source is a Rectangle
            // named UpRect or DownRect changes the value, by +1 or -1 from the freshly synced
            // alias value; clicks on the spinner's border do nothing.
            if (e.ClickCount == 1) {
                e.Handled = true;
                var temp = e.OriginalSource; // the thing that raised the event.
                if (temp != null && temp.GetType() == typeof(System.Windows.Shapes.Rectangle)) {
                    var rect = temp as System.Windows.Shapes.Rectangle;
                    if(rect == null){
                        return;
                    }
                    SyncSpinnerValue();
                    if (rect.Name == "UpRect") {
                        SpinnerValue += 1;
                    }
                    else if (rect.Name == "DownRect") {
                        SpinnerValue -= 1;
                    }

                    // Reports the value shown on the slider, formatted as in the mouse-up handler,
                    // after the spinner step.
                    if (_nodeType == typeof(SpinnakerNET.GenApi.Integer)) {
                        AnalyticsNodeUpdateAction(analytics, _node, CurrentValue.ToString());
                    }
                    else if (_nodeType == typeof(SpinnakerNET.GenApi.Float)) {
                        AnalyticsNodeUpdateAction(analytics, _node, $"{CurrentValue:0.00}");
                    }
                }
            }
        }

        /// <summary>
        /// Callback which highlights the text within the EditBox (easier deleting functionality for users). This method will fire when the EditBox gains focus.
        /// </summary>
        private void editbox_GotFocus( object sender, RoutedEventArgs e )
        {
            // Selecting all lets the user overwrite the value directly, and BeginEdit records it
            // as the fallback for a cancel.
            editbox.SelectAll();
            BeginEdit();
        }
    }
}
