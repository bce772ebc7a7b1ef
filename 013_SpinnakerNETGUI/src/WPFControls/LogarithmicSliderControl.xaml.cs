/*
 * Presents one GenICam float or integer node as a slider whose 0 to 100 position maps
 * exponentially onto the node's Min..Max, with an edit box, a unit label and, for float nodes
 * whose alias is a readable integer node, spin buttons. Connect resolves the node, loads range and
 * value through UpdateControlValues and subscribes to node updates. Each update is snapshotted on
 * a BackgroundWorker and applied in its completion handler, and an optional timer calls Refresh.
 * User input flows through CurrentValue into UpdateNodeValue, which writes the device and reads
 * back. Shared flags such as _initializing, _skipCallback and _isEditing keep programmatic changes
 * from writing back and device updates from overriding input in progress.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using System.Windows.Shapes;
using System.Diagnostics;
using Visibility = System.Windows.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for LogarithmicSliderControl.xaml
    /// </summary>
    public sealed partial class LogarithmicSliderControl : BaseClass
    {
        /// <summary>
        /// Number of attempts UpdateNodeValue makes for one write; each attempt that throws counts
        /// as one, and after the last failure the loop ends without reporting the error.
        /// </summary>
        private const int k_numOfRetried = 5;
        /// <summary>
        /// Node looked up by name in Connect; used for availability and writability checks in
        /// UpdateControlStatus and as the subject of log and analytics entries.
        /// </summary>
        private INode _node = null;
        /// <summary>
        /// Typed views of the same node, filled by UpdateControlValues according to the node's
        /// type; RegisterGenICamCallbacks and Disconnect attach to and detach from whichever one is
        /// set, checking the float node first.
        /// </summary>
        private IInteger _integerNode = null;
        private IFloat _floatNode = null;

        // Background worker for node callbacks
        private BackgroundWorker _updateWorker;

        // pAlias node of the float node, used by the spinner control
        private Integer _pAliasNode;

        /// <summary>
        /// Backing field for EditBoxTooltip; the completion handler refreshes it with the bounds
        /// whenever the device reports a new Max.
        /// </summary>
        private string _editBoxTooltip;

        private bool _isSliderBarEnabled;
        /// <summary>
        /// Bindable enable flags; UpdateControlStatus and the worker completion handler set them
        /// together, and each setter raises a property change so the XAML bindings pick up the new
        /// state.
        /// </summary>
        public bool IsSliderBarEnabled
        {
            get
            {
                return _isSliderBarEnabled;
            }
            set
            {
                _isSliderBarEnabled = value;
                NotifyPropertyChanged("IsSliderBarEnabled");
            }
        }

        private bool _isEditboxEnabled;
        public bool IsEditboxEnabled
        {
            get
            {
                return _isEditboxEnabled;
            }
            set
            {
                _isEditboxEnabled = value;
                NotifyPropertyChanged("IsEditboxEnabled");
            }
        }

        private bool _isEditboxReadOnly;
        /// <summary>
        /// Set instead of IsEditboxEnabled when the node is readable but not writable, so the edit
        /// box stays enabled but cannot be typed into.
        /// </summary>
        public bool IsEditboxReadOnly
        {
            get
            {
                return _isEditboxReadOnly;
            }
            set
            {
                _isEditboxReadOnly = value;
                NotifyPropertyChanged("IsEditboxReadOnly");
            }
        }

        private bool _isSpinnerControlEnabled;
        public bool IsSpinnerControlEnabled
        {
            get
            {
                return _isSpinnerControlEnabled;
            }
            set
            {
                _isSpinnerControlEnabled = value;
                NotifyPropertyChanged("IsSpinnerControlEnabled");
            }
        }

        public string EditBoxTooltip
        {
            get
            {
                return _editBoxTooltip;
            }
            set
            {
                _editBoxTooltip = value;
                NotifyPropertyChanged("EditBoxTooltip");
            }
        }

        private Visibility _SpinButtonVisibility = Visibility.Hidden;
        /// <summary>
        /// The getter reports Hidden whenever no alias node was found in Connect, so setting
        /// Visible in UpdateControlStatus for an integer node, or a float node without a usable
        /// alias, has no visible effect.
        /// </summary>
        public Visibility SpinButtonVisibility
        {
            get
            {
                if (_pAliasNode == null)  // Visible only when pAlias node is valid
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return _SpinButtonVisibility;
                }
            }
            set
            {
                _SpinButtonVisibility = value;
                NotifyPropertyChanged("SpinButtonVisibility");
            }
        }

        private long _spinnerValue;
        /// <summary>
        /// Value of the float node's integer alias; SyncSpinnerValue copies the alias into it and
        /// spinnerControl_ValueChanged writes it back to the alias.
        /// </summary>
        public long SpinnerValue
        {
            get
            {
                return _spinnerValue;
            }
            set
            {
                _spinnerValue = value;
                NotifyPropertyChanged("SpinnerValue");
            }
        }

        public bool IsNodeReadable
        {
            get
            {
                return _isNodeReadable;
            }
            set
            {
                _isNodeReadable = value;
                NotifyPropertyChanged("IsNodeReadable");
            }
        }

        /// <summary>
        /// The value is not stored anywhere; each read converts the current slider position back
        /// through log2Double, so it carries the rounding of the position.
        /// </summary>
        public double CurrentValue
        {
            get
            {
                try
                {
                    // For example, with Min 10 and Max 1000 a slider position of 50 reads as 100,
                    // and position 100 reads as 1000.
                    return log2Double(sliderbar.Value);
                }
                catch (Exception)
                {
                    return double.NaN;   // Using NaN value to indicate failure
                }
            }
            set
            {
                // When the node is not readable the assignment is dropped and the slider keeps its
                // previous position.
                if (IsNodeReadable)
                {
                    // Inverse of the getter: with Min 10 and Max 1000, a value of 100 becomes
                    // position 50. With Min zero the logarithm of Min is negative infinity and the
                    // position comes out NaN.
                    double pos = double2Log(value);
                    // NaN or infinite positions, such as those from a zero Min or a non-positive
                    // value, are silently discarded instead of being pushed into the slider.
                    if (!double.IsNaN(pos) && !double.IsNegativeInfinity(pos) &&
                        !double.IsPositiveInfinity(pos))
                    {
                        // Moving the slider raises its ValueChanged event, so unless
                        // _skipCallback, _initializing or _dragStarted is set,
                        // sliderbar_ValueChanged then writes the node; this is how typed values
                        // reach the device.
                        sliderbar.Value = pos;
                        NotifyPropertyChanged("CurrentValue");  // Checked, pos will be always in bound
                    }
                }
            }
        }

        /// <summary>
        /// Plain storage: changing Min or Max does not move the slider, but every later conversion
        /// in log2Double, double2Log and CheckValueBounds uses the new value.
        /// </summary>
        public double Min
        {
            get
            {
                return _minimum;
            }
            set
            {
                _minimum = value;
            }
        }

        public double Max
        {
            get
            {
                return _maximum;
            }
            set
            {
                _maximum = value;
            }
        }

        /// <summary>
        /// Stored from integer nodes only; the logarithmic mapping and the bounds check do not use
        /// it.
        /// </summary>
        public double Increment
        {
            get
            {
                return _increment;
            }
            set
            {
                _increment = value;
            }
        }

        public string Unit
        {
            get
            {
                return unitLabel.Content.ToString();
            }
            set
            {
                unitLabel.Content = value;
            }
        }

        public Visibility UnitLabelVisibility
        {
            get
            {
                return unitLabel.Visibility;
            }
            set
            {
                unitLabel.Visibility = value;
            }
        }

        public Visibility EditBoxVisibility
        {
            get
            {
                return editbox.Visibility;
            }
            set
            {
                editbox.Visibility = value;
            }
        }

        public Visibility SliderVisibility
        {
            get
            {
                return sliderbar.Visibility;
            }
            set
            {
                sliderbar.Visibility = value;
            }
        }

        public double MinLabelWidth
        {
            get
            {
                return nameLabel.MinWidth;
            }
            set
            {
                nameLabel.MinWidth = value;
            }
        }

        public double MaxLabelWidth
        {
            get
            {
                return nameLabel.MaxWidth;
            }
            set
            {
                nameLabel.MaxWidth = value;
            }
        }

        /// <summary>
        /// The getter returns the rendered ActualWidth while the setter writes Width, so reading
        /// back right after setting can return a different number until layout has run.
        /// </summary>
        public double EditBoxWidth
        {
            get
            {
                return editbox.ActualWidth;
            }
            set
            {
                editbox.Width = value;
            }
        }

        public double MinEditBoxWidth
        {
            get
            {
                return editbox.MinWidth;
            }
            set
            {
                editbox.MinWidth = value;
            }
        }

        public double MaxEditBoxWidth
        {
            get
            {
                return editbox.MaxWidth;
            }
            set
            {
                editbox.MaxWidth = value;
            }
        }

        /// <summary>
        /// Setting true rebuilds the layout with the name label on top; setting false only records
        /// the flag and leaves the current layout as it is.
        /// </summary>
        public bool NameLabelOnTop
        {
            get
            {
                return _nameLabelOnTop;
            }
            set
            {
                _nameLabelOnTop = value;
                if (_nameLabelOnTop)
                {
                    LabelAppearOnTop();
                }
            }
        }

        /// <summary>
        /// Setting true rebuilds the layout with the name label at the bottom; as with
        /// NameLabelOnTop, false does not restore another layout.
        /// </summary>
        public bool NameLabelOnBottom
        {
            get
            {
                return _nameLabelOnBottom;
            }
            set
            {
                _nameLabelOnBottom = value;
                if (_nameLabelOnBottom)
                {
                    LabelAppearOnBottom();
                }
            }
        }

        // Special properties defined for LogarithmicSlider control
        private bool _nameLabelOnTop = false;
        /// <summary>
        /// These two flags only remember the last assignment; the layout itself is whatever the
        /// most recent layout method built.
        /// </summary>
        private bool _nameLabelOnBottom = false;

        // Member variable for checking if node is readable
        private bool _isNodeReadable = false;

        // Member variables for the min and max value
        private double _minimum = 0;
        /// <summary>
        /// Zero until Connect reads the node's range; with Min at zero the logarithmic mapping
        /// produces NaN positions, so CurrentValue ignores assignments until a positive range is
        /// loaded.
        /// </summary>
        private double _maximum = 0;

        // Member variables for the increment of slider
        private double _increment = 0;

        // Disposed flag
        bool _disposed = false;

        // Old values for undo editing
        private double _oldValue = 0;

        // Editing status
        private bool _isEditing = false;

        // Dragging status
        private bool _dragStarted = false;

        // Edit box editing status
        private bool _editStarted = false;

        // Flag to skip callback
        private bool _skipCallback = false;

        // Lock counter
        private int _counter = 0;

        // Logger
        private static readonly log4net.ILog log =
           log4net.LogManager.GetLogger(typeof(LogarithmicSliderControl));

        /// <summary>
        /// Separate named logger that receives AnalyticsNodeUpdateAction records of user-initiated
        /// changes, apart from the class's diagnostic log.
        /// </summary>
        private static readonly log4net.ILog analytics =
            log4net.LogManager.GetLogger("Analytics");

        /// <summary>
        /// DataContext is set to the control itself so the XAML bindings resolve against properties
        /// such as IsSliderBarEnabled and SpinnerValue. The worker handlers are wired once here;
        /// the timer is created but not started until SetRefreshTime gets a positive interval.
        /// </summary>
        public LogarithmicSliderControl()
        {
            InitializeComponent();
            this.DataContext = this;

            _timer = new System.Windows.Forms.Timer();
            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork +=
                new DoWorkEventHandler(_updateWorker_DoWork);
            _updateWorker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(_updateWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// _counter goes up in RegisterGenICamCallbacks and down in Disconnect, so it is nonzero
        /// here only when node callbacks are still registered.
        /// </summary>
        ~LogarithmicSliderControl()
        {
            // Call Disconnect() to prevent locks remaining on upgrade instance
            if (_counter != 0)
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Builds a second control attached to the same node map and node as originalControl, then
        /// copies its appearance settings. Connect runs first and can throw when the node is not
        /// found, and that exception leaves this constructor.
        /// </summary>
        internal LogarithmicSliderControl( LogarithmicSliderControl originalControl )
        {
            InitializeComponent();
            this.DataContext = this;

            _timer = new System.Windows.Forms.Timer();
            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork +=
                new DoWorkEventHandler(_updateWorker_DoWork);
            _updateWorker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(_updateWorker_RunWorkerCompleted);

            // Copy over original control settings
            this.SetMapper(originalControl.GetMapper());
            // Connect runs before the setters below, so SetMin and SetMax then replace the range
            // just read from the node with the original control's values.
            this.Connect(originalControl.NodeMap,
                         originalControl.GetNodeToControl(),
                         originalControl.GetControlNameLabel());
            SetNameLabelBoldness(originalControl.NameLabelBoldness);
            SetVisibility(originalControl.ControlVisibility);
            SetControlID(originalControl.ControlID);
            SetMin(originalControl.GetMin());
            SetMax(originalControl.GetMax());
            SetControlNameLabel(originalControl.ControlNameLabel);
            SetNameLabelVisibility(originalControl.NameLabelVisibility);
            SetNameLabelBoldness(originalControl.GetNameLabelBoldness());
            // A failure while reading or applying the original tooltip is ignored so the rest of
            // the settings are still copied.
            try
            {
                SetToolTip(originalControl.GetToolTip());
            }
            catch (Exception)
            { }            
            SetMaximumControlSize(originalControl.GetMaximumControlSize());
            SetMinimumControlSize(originalControl.GetMinimumControlSize());
            SetControlHeight(originalControl.GetControlHeight());
            SetControlWidth(originalControl.GetControlWidth());
            SetRefreshTime(originalControl.GetRefreshTime());
            SetMargin(originalControl.GetMargin());

            // Each of these setters rebuilds the layout when true; if both are true, the bottom
            // layout is applied last and is the one that remains.
            this.NameLabelOnTop = originalControl.NameLabelOnTop;
            this.NameLabelOnBottom = originalControl.NameLabelOnBottom;
            this.UnitLabelVisibility = originalControl.UnitLabelVisibility;
            this.MinLabelWidth = originalControl.MinLabelWidth;
            this.MaxLabelWidth = originalControl.MaxLabelWidth;
            this.MinEditBoxWidth = originalControl.MinEditBoxWidth;
            this.MaxEditBoxWidth = originalControl.MinEditBoxWidth;
        }


        // Interface functions
        protected override void Dispose(bool disposing)
        {
            // _disposed makes repeated Dispose calls run Disconnect once; the base implementation
            // is called every time.
            if (!this._disposed)
            {
                if (disposing)
                {
                    // If disposed is called manually, dispose all managed resources.
                }

                // Release unmanaged resources. If disposing is false,
                // only the following code is executed.
                Disconnect();

                // Note disposing has been done.
                _disposed = true;
            }

            // Call base class implementation
            base.Dispose(disposing);
        }


        public override void SetMin(double min)
        {
            this.Min = min;
        }


        public override void SetMax(double max)
        {
            this.Max = max;
        }


        /// <summary>
        /// The stored refresh time is used unchanged as the Forms timer Interval, which that timer
        /// treats as milliseconds; a zero or negative value starts no timer.
        /// </summary>
        public override void SetRefreshTime(int seconds)
        {
            this.RefreshTime = seconds;

            if (_refreshTime > 0)
            {
                try
                {
                    // Every call with a positive interval creates and starts another timer wired
                    // to timer_Tick; errors while starting it are ignored.
                    _timer = new System.Windows.Forms.Timer();
                    _timer.Interval = _refreshTime;
                    _timer.Tick += new EventHandler(timer_Tick);
                    _timer.Start();
                }
                catch (Exception)
                { }
            }
        }


        /// <summary>
        /// Re-reads the node with _initializing set, so the slider and text changes this causes are
        /// not written back. The current label is passed as namelabel, so a custom label survives;
        /// failures only reach the debug output.
        /// </summary>
        public override void Refresh()
        {
            try
            {
                _initializing = true;
                this.UpdateControlValues(_nodeType, _nodeMap, this.PropertyToControl, this.ControlNameLabel);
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
            this.Unit = unitLabel;
        }

        public void SetUnitLabelVisibility(Visibility visibility)
        {
            this.UnitLabelVisibility = visibility;
        }

        /// <summary>
        /// The edit box visibility changes only when overrideDefault is true; otherwise the call
        /// does nothing.
        /// </summary>
        public void SetEditBoxVisibility(bool overrideDefault, Visibility visibility)
        {
            if (overrideDefault)
            {
                this.editbox.Visibility = visibility;
            }
        }

        public void SetSliderVisibility(Visibility visibility)
        {
            this.sliderbar.Visibility = visibility;
        }

        public override double GetMin()
        {
            return Min;
        }


        public override double GetMax()
        {
            return Max;
        }


        /// <summary>
        /// Name and node map are stored before the sanity check, so Refresh and log messages use
        /// them even when nothing gets connected.
        /// </summary>
        public override void Connect(INodeMap nodemap, string nodename, string namelabel = "")
        {
            _propertyToControl = nodename;
            _nodeMap = nodemap;

            // Sanity check
            if (nodemap == null || nodename.Length == 0)
            {
                // Do not connect as nothing has been specified
                return;
            }

            // Retrieve device serial number for filtering log file entries
            if (string.IsNullOrWhiteSpace(_serialNumber))
            {
                // Serial number and model name are fetched only when still blank, so reconnecting
                // keeps the values from the first connection.
                _serialNumber = RetrieveSerialNumber(nodemap);
            }
            if (string.IsNullOrWhiteSpace(_deviceModelName))
            {
                _deviceModelName = RetrieveModelName(nodemap);
            }

            // Get the node using the node name
            try
            {
                // A missing node is turned into an exception so the catch below disables the
                // control, since UpdateControlStatus sees a null node, and rethrows with the node
                // name.
                _node = nodemap.GetNode<INode>(nodename);
                if (_node == null)
                {
                    throw new Exception("Feature not found");
                }

                // Get node type
                _nodeType = _node.GetType();

                // Indicate that feature node is available
                _featureAvailable = _node.IsImplemented;
            }
            catch (Exception ex)
            {
                _featureAvailable = false;
                UpdateControlStatus();

                log.Debug(string.Format("{1}Problem accessing {0} node. {2}", _propertyToControl, FormattedSerialNumber, ex.Message), ex);
                // The caller receives a new exception that carries only the message text; the
                // original exception goes to the debug log.
                throw new Exception(string.Format("Problem accessing {0} node. {1}", _propertyToControl, ex.Message));
            }

            // Avoid updating is in case there is a conflict                
            _initializing = true;
            // _initializing stays set while values are loaded so the resulting slider and text
            // changes do not write back; failures here are logged, not thrown.
            try
            {
                this.UpdateControlValues(_nodeType, _nodeMap, _propertyToControl, namelabel);

                if ( _nodeType == typeof(Float) )
                {                    
                    // Spin buttons are offered only when the float node's alias exists, is
                    // available, is an Integer node and is readable; any other node type hides
                    // them.
                    if (_floatNode.Alias != null && _floatNode.Alias.IsAvailable &&
                        _floatNode.Alias.GetType().Equals(typeof(Integer)) && _floatNode.Alias.IsReadable)
                    {
                        _pAliasNode = _floatNode.Alias as Integer;
                        // Assume pAlias is valid, enable spin buttons
                        this.SpinButtonVisibility = Visibility.Visible;
                        // The spinner's value, step and range are copied from the alias once, at
                        // connect time, and its ValueChanged handler is attached here so spinner
                        // changes are written to the alias.
                        this.spinnerControl.Value = _pAliasNode.Value;
                        this.spinnerControl.Change = _pAliasNode.Increment;
                        this.spinnerControl.Maximum = _pAliasNode.Max;
                        this.spinnerControl.Minimum = _pAliasNode.Min;
                        this.spinnerControl.ValueChanged += spinnerControl_ValueChanged; 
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

                // Callbacks are registered after UpdateControlValues because
                // RegisterGenICamCallbacks attaches to the typed node that UpdateControlValues
                // looks up; in the other order nothing would be subscribed.
                UpdateControlStatus();
                this.RegisterGenICamCallbacks();
                RegisterInterfaceEvents();
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{1}Problem accessing {0} node.", _propertyToControl, FormattedSerialNumber), ex);
            }
            finally
            {
                _initializing = false;
            }
        }


        /// <summary>
        /// Detaches the update handler from whichever typed node is set, clears the node references
        /// and the mapper, and releases one count of _counter; any exception, including from the
        /// base class, is swallowed.
        /// </summary>
        public override void Disconnect()
        {
            // Unsubscribe from node callbacks, clear node and nodemap
            try
            {
                // Free memory
                if (_floatNode != null)
                {
                    // Removing with a newly created delegate works because delegate equality
                    // compares target object and method.
                    _floatNode.Updated -= new NodeEventHandler(node_Updated);
                    _floatNode = null;
                }
                else if (_integerNode != null)
                {
                    _integerNode.Updated -= new NodeEventHandler(node_Updated);
                    _integerNode = null;
                }
                _node = null;
                // With the mapper cleared, CheckValueBounds parses edit box text as it is, without
                // converting it to node format.
                _mapper = null;

                // Release lock
                _counter -= 1;

                base.Disconnect();
            }
            catch(Exception)
            { }
        }


        /// <summary>
        /// Register GenICam call backs.
        /// </summary>
        private void RegisterGenICamCallbacks()
        {
            // Attaches to the typed node set by UpdateControlValues; when neither is set, nothing
            // is subscribed but the counter is still increased.
            if (_floatNode != null)
            {
                _floatNode.Updated += new NodeEventHandler(node_Updated);
            }
            else if (_integerNode != null)
            {
                _integerNode.Updated += new NodeEventHandler(node_Updated);
            }

            // The counter rises on every call, so a control connected twice needs two Disconnect
            // calls before the finalizer stops calling Disconnect.
            _counter += 1;
        }


        /// <summary>
        /// Evaluate background work after node callback.
        /// </summary>
        private void _updateWorker_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            // The worker cancels itself when the snapshot recorded an exception; the control then
            // keeps its current state and no fallback refresh runs.
            if (e.Cancelled)
            {
                // Do nothing
                return;
            }

            try
            {
                NodeStatus currentNodeStatus = (NodeStatus)e.Result;

                // Update control to reflect feature node
                _isUpdating = true;
                // _isUpdating keeps node_Updated from starting another worker while this result is
                // applied, and _skipCallback stops the slider handler from writing the displayed
                // value back.
                _skipCallback = true;

                // Update control name in case the name is alternated by setting Alias
                if (_controlNameLabel != currentNodeStatus.NodeDisplayName)
                {
                    ControlNameLabel = currentNodeStatus.NodeDisplayName;
                }

                // Update control tool tip in case the name is alternated by setting Alias
                if (_tooltip != currentNodeStatus.Tooltip)
                {
                    ControlToolTip = currentNodeStatus.Tooltip;
                }
                
                // Update control values
                if (this.Min != currentNodeStatus.Min)
                {
                    this.Min = currentNodeStatus.Min;  
                }
                                
                if (this.Max != currentNodeStatus.Max)
                {
                    this.Max = currentNodeStatus.Max;
                    // Here the bounds use current-culture formatting and go to EditBoxTooltip,
                    // while UpdateControlValues writes invariant-culture bounds straight to
                    // editbox.ToolTip.
                    EditBoxTooltip = string.Format("Min: {0}, Max: {1}", Min.ToString("G5"), Max.ToString("G5"));
                }

                if (currentNodeStatus.CurrentValue != double.NaN)
                {
                    // According to test, updating sliderbar requires Dispatcher if execution 
                    // context is not the thread of ctrl
                    if (!this.Dispatcher.CheckAccess())
                    {
                        // The queued action runs after the finally block below has cleared
                        // _skipCallback, so the slider's ValueChanged handler is detached around
                        // the assignment instead to avoid writing the value back.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            sliderbar.ValueChanged -= sliderbar_ValueChanged;
                            CurrentValue = currentNodeStatus.CurrentValue;
                            sliderbar.ValueChanged += sliderbar_ValueChanged;
                        }), System.Windows.Threading.DispatcherPriority.Background, null);
                    }
                    else
                    {
                        sliderbar.ValueChanged -= sliderbar_ValueChanged;
                        CurrentValue = currentNodeStatus.CurrentValue;
                        sliderbar.ValueChanged += sliderbar_ValueChanged;
                    }
                }

                // Update control node status
                if (!currentNodeStatus.IsWritable)
                {
                    // Disable slider and spin control
                    IsEditable = false;
                    // A read-only node disables the slider and spinner and makes the edit box
                    // read-only, leaving IsEditboxEnabled as it was.
                    IsSliderBarEnabled = false;
                    IsEditboxReadOnly = true;
                    IsSpinnerControlEnabled = false;
                    SpinButtonVisibility = Visibility.Hidden;
                    // Both status branches return, so the fallback Refresh at the end runs only
                    // after an exception was caught while applying the result.
                    return;
                }
                else if (currentNodeStatus.IsWritable)
                {
                    // Enable slider and spin control
                    IsEditable = true;
                    IsSliderBarEnabled = true;
                    IsEditboxEnabled = true;
                    IsSpinnerControlEnabled = true;
                    SpinButtonVisibility = Visibility.Visible;
                    IsEditboxReadOnly = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                log.Debug(string.Format("{1}There was a problem updating control status for \"{0}\"", _propertyToControl, FormattedSerialNumber), ex);
            }
            finally
            {
                _skipCallback = false;
                _isUpdating = false;
            }

            // Update failed, redo update in main thread
            if (!this.Dispatcher.CheckAccess())
            {
                // After a failed update everything is re-read through Refresh on the dispatcher
                // thread.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Refresh();
                }), System.Windows.Threading.DispatcherPriority.Background, null);
            }
            else
            {
                Refresh();
            }
        }


        /// <summary>
        /// Retrieve new node's data
        /// </summary>
        private void _updateWorker_DoWork(object sender,
            DoWorkEventArgs e)
        {
            // The argument is the node that node_Updated passed to RunWorkerAsync.
            INode node = e.Argument as INode;
            BackgroundWorker bw = sender as BackgroundWorker;

            // Different from Worker thread, asynchronizing allows GUI to update

            // Initialize new node object and store results in result 
            NodeStatus currentNodeStatus = new NodeStatus(node);

            // Check node exception.
            if (currentNodeStatus.ExceptionObject != null)
            {
                // Setting Cancel makes RunWorkerCompletedEventArgs.Cancelled true, so the
                // completion handler leaves the control untouched.
                e.Cancel = true;
                return;
            }

            // Store significant node levels
            string msg = string.Format("Spinnaker Callback: Feature=\"{0}\"", currentNodeStatus.NodeName);
            // Log line carries the feature name and its string value as read into the snapshot,
            // and goes out through LogNodeCallback.
            msg += string.Format(", Value=\"{0}\"", currentNodeStatus.CurrentStringValue);

            // Log node status
            LogNodeCallback(log, currentNodeStatus.NodeName, msg);

            // Save result to pass to completed event
            e.Result = currentNodeStatus;
        }


        /// <summary>
        /// Handle node update through callbacks
        /// </summary>
        private void node_Updated(INode node)
        {
            // Skip event handling when dragging (onMouseDown method should be called after this callback) or 
            // control is initializing or node set by this control or 
            // _isEditing (currentValue will be wrong as edit box updates the CurrentValue
            if (_dragStarted || _initializing || _skipCallback || _isEditing)
            {
                // Updates arriving during a drag, initialization, this control's own write or
                // typing are dropped, not queued; a later callback or timer refresh brings the
                // control up to date.
                return;
            }

            // If disabled due to access mode or visibility
            if (_nodeMap == null)
            {
                // Only one worker runs at a time; RunWorkerAsync throws on a busy
                // BackgroundWorker, so a callback arriving while it is busy, or while the
                // completion handler is applying a result, is dropped.
                return;
            }

            // Start the worker if it is done
            if (_updateWorker.IsBusy || _isUpdating)
            {
                // Next callback will update the control
                return;
            }

            // Launch background worker process to do work
            _updateWorker.RunWorkerAsync(node);
        }


        /// <summary>
        /// Start editing and remember the current value for undo.
        /// </summary>
        public void BeginEdit()
        {
            // Only allow one of the two controls to be modified at one time,
            // The incomplete edit could be saved by cancelEdit()
            _isEditing = true;
            // _oldValue is replaced only when the current text parses, so empty or non-numeric
            // text keeps the previous undo value.
            double temp = 0;
            if (double.TryParse(editbox.Text, out temp))
            {
                _oldValue = temp;
            }
        }

        /// <summary>
        /// Help for cancelling edit on textbox. Reset control to original value.
        /// </summary>
        public void CancelEdit()
        {
            // Undo textbox change faliure
            editbox.Text = _oldValue.ToString();
            // Assigning Text raises TextChanged, which for an in-range old value calls BeginEdit
            // and moves the slider; clearing _isEditing afterwards leaves editing switched off.
            _isEditing = false;
        }


        /// <summary>
        /// Help for apllying changes in slider and properties window.
        /// </summary>
        public void EndEdit()
        {
            // The parsed text becomes the next undo point, so a later CancelEdit restores the
            // committed value rather than an older one.
            double temp = 0;
            if (double.TryParse(editbox.Text, out temp))
            {
                _oldValue = temp;
            }
            _isEditing = false;
        }


        /// <summary>
        /// Update control and node if editbox content changes.
        /// </summary>
        void editbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Programmatic text changes during initialization or Refresh are not checked or
            // written.
            if (_initializing)
            {
                return;
            }

            // Each keystroke is checked against the bounds immediately, and out-of-range text is
            // reverted at once to the last text within the bounds.
            if (!CheckValueBounds(editbox.Text))
            {
                // Out-of-range or unparsable text is reverted to the last accepted value; with Min
                // 10 and Max 1000, typing 5000 restores the previous text.
                CancelEdit();
            }
            else
            {
                // Every valid keystroke becomes the new undo point and sets _isEditing, which
                // makes node_Updated ignore device callbacks until EndEdit or CancelEdit.
                BeginEdit();
                try
                {
                    double temp = 0;
                    // The parsed value goes to CurrentValue; when this moves the slider, its
                    // ValueChanged handler writes the node, so each valid keystroke reaches the
                    // device at once.
                    if (double.TryParse(editbox.Text, out temp))
                    {
                        // Must assign editbox.Text to CurrentValue
                        CurrentValue = temp;
                        // The alias may have changed on the device through the write, so the
                        // spinner is re-read afterwards.
                        SyncSpinnerValue();
                    }
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Initiate buffered editing if it (double) clicked on corresponding editbox.
        /// </summary>
        private void editbox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Select all content if get focus
            if (e.ClickCount == 2)
            {
                // Marking the double click handled stops the text box's own double-click selection
                // from replacing the select-all.
                e.Handled = true;
                editbox.SelectAll();
            }
            
            // Store the value to restore when editing is cancelled
            BeginEdit();
        }

        /// <summary>
        /// Log analytics when the slider is released.
        /// </summary>
        private void Sliderbar_OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Update analytics when value is changed
            if (_nodeType == typeof(Integer))
            {
                // Records an analytics entry for the released slider; float values are formatted
                // with two decimals.
                AnalyticsNodeUpdateAction(analytics, _node, _integerNode.ToString());
            }
            else if (_nodeType == typeof(Float))
            {
                AnalyticsNodeUpdateAction(analytics, _node, string.Format("{0:0.00}", _floatNode.Value));
            }
        }
        
        private void Sliderbar_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Swallow double clicks on the slider
            if (e.ClickCount == 2)
            {
                // Double clicks on the slider are marked handled so they take no further effect.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Make sure value input are inside allowed bounds.
        /// </summary>
        private bool CheckValueBounds(string input)
        {
            // During initialization every input counts as out of range, so callers revert rather
            // than write.
            if (_initializing)
            {
                return false;
            }

            // The result starts as true, so input passes when the node is missing or not writable,
            // its type is neither Integer nor Float, or the check throws.
            bool isWithinBound = true;
            if (_nodeType == typeof(Integer))
            {
                try
                {
                    if (_integerNode != null && _integerNode.IsWritable)
                    {
                        string temp;
                        if (_mapper != null)
                        {
                            // The mapper converts display text into node format before parsing, so
                            // the bounds are compared in node units.
                            temp = _mapper.ConvertStringToNodeFormat(_propertyToControl, input);
                        }
                        else
                        {
                            temp = input;
                        }

                        long temp2 = 0;
                        // Integer nodes need a whole number: "12.5" or empty text fails to parse
                        // and counts as out of bounds; with Min 10 and Max 1000, "50" passes and
                        // "5" fails.
                        if (long.TryParse(temp, out temp2))
                        {
                            if (temp2 < Min || temp2 > Max)
                            {
                                isWithinBound = false;
                            }
                        }
                        else
                        {
                            isWithinBound = false;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            else if (_nodeType == typeof(Float))
            {
                try
                {
                    if (_floatNode != null && _floatNode.IsWritable)
                    {
                        string temp;
                        if (_mapper != null)
                        {
                            temp = _mapper.ConvertStringToNodeFormat(_propertyToControl, input);
                        }
                        else
                        {
                            temp = input;
                        }

                        float temp2 = 0;
                        // Float input is parsed as a float and compared against the double bounds.
                        if (float.TryParse(temp, out temp2))
                        {
                            if (temp2 < Min || temp2 > Max)
                            {
                                isWithinBound = false;
                            }
                        }
                        else
                        {
                            isWithinBound = false;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return isWithinBound;
        }



        /// <summary>
        /// Update the control on whether the GenICam node can be read or written.
        /// </summary>
        private void UpdateControlStatus()
        {
            // Check control node status
            try
            {
                // Three states: unavailable disables everything including the edit box; available
                // but read-only disables the slider and spinner and makes the edit box read-only;
                // writable enables all of it.
                if (_node == null || !_node.IsAvailable)
                {
                    IsEditable = false;
                    IsSliderBarEnabled = false;
                    IsEditboxEnabled = false;                    
                    IsSpinnerControlEnabled = false;
                    SpinButtonVisibility = Visibility.Hidden;
                }
                else if (!_node.IsWritable)
                {
                    // Disable slider and spin control
                    IsEditable = false;
                    IsSliderBarEnabled = false;
                    IsEditboxReadOnly = true;
                    IsSpinnerControlEnabled = false;
                    SpinButtonVisibility = Visibility.Hidden;
                }
                else // Node is both available and writable
                {
                    // Enable slider and spin control
                    IsEditable = true;
                    IsSliderBarEnabled = true;
                    IsEditboxEnabled = true;
                    IsSpinnerControlEnabled = true;
                    SpinButtonVisibility = Visibility.Visible;
                    IsEditboxReadOnly = false;
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{0}There was a problem updating control status.", FormattedSerialNumber), ex);
                // Rethrown with only the message, which Connect's catch wraps again with the node
                // name.
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Access the node map to get double node values.
        /// </summary>
        private void UpdateControlValues(Type type, INodeMap nodemap, string nodename, string namelabel = "")
        {
            // The node type chooses which typed node is looked up; when the lookup throws, the
            // method returns early and leaves the range, value and edit box tooltip as they were.
            if (type == typeof(Float))
            {
                try
                {
                    _floatNode = nodemap.GetNode<IFloat>(nodename);
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("{1}Problem obtaining {0} from NodeMap.", nodename, FormattedSerialNumber), ex);
                    return;
                }

                // Range is updated before the value is read so CurrentValue converts against the
                // node's current bounds.
                if (this.Min != _floatNode.Min)
                {
                    this.Min = _floatNode.Min;
                }

                if (this.Max != _floatNode.Max)
                {
                    this.Max = _floatNode.Max;
                }

                // An empty namelabel falls back to the node's display name; Refresh passes the
                // current label, so a custom label is kept.
                this.ControlNameLabel = (namelabel.Length == 0) ? _floatNode.DisplayName : namelabel;
                this.Unit = _floatNode.Unit;
                this.ControlToolTip = _floatNode.ToolTip;
                this.IsNodeReadable = _floatNode.IsReadable;
                if (this.IsNodeReadable)
                {
                    try
                    {
                        // _skipCallback stays set while the slider is moved to the device value so
                        // the move is not written back.
                        _skipCallback = true;

                        // Update related spinner node
                        if (_pAliasNode != null && _pAliasNode.IsReadable)
                        {
                            SpinnerValue = _pAliasNode.Value;
                        }
                        CurrentValue = _floatNode.Value;
                    }
                    catch
                    { }
                    finally
                    {
                        _skipCallback = false;
                    }
                }                
            }
            else if (type == typeof(Integer))
            {
                try
                {
                    _integerNode = nodemap.GetNode<IInteger>(nodename);
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("{1}Problem obtaining {0} from NodeMap.", nodename, FormattedSerialNumber), ex);
                    return;
                }

                if (this.Min != _integerNode.Min)
                {
                    this.Min = _integerNode.Min;
                }

                if (this.Max != _integerNode.Max)
                {
                    this.Max = _integerNode.Max;
                }

                // Integer nodes keep their increment and turn on snap-to-tick on the slider; the
                // node is written with the rounding done in UpdateNodeValue.
                this.Increment = _integerNode.Increment;
                sliderbar.IsSnapToTickEnabled = true;
                this.IsNodeReadable = _integerNode.IsReadable;
                if (this.IsNodeReadable)
                {
                    try
                    {
                        _skipCallback = true;
                        CurrentValue = _integerNode.Value;
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        _skipCallback = false;
                    }
                }
                
                // Update name label, unit and tooltip
                ControlNameLabel = (namelabel.Length == 0) ? _integerNode.DisplayName : namelabel;               
                // Integer nodes are shown without a unit.
                Unit = string.Empty;
                ControlToolTip = _integerNode.ToolTip;
            }
            else
            {
                log.Warn(string.Format("{0}Unexpected control type.", FormattedSerialNumber));
            }

            // Show the bounds in the edit box tooltip
            try
            {
                // Bounds use invariant-culture G5 formatting, so a Max of 1234567 shows as
                // 1.2346E+06.
                editbox.ToolTip = string.Format("Min: {0}, Max: {1}", Min.ToString("G5", System.Globalization.CultureInfo.InvariantCulture), Max.ToString("G5", System.Globalization.CultureInfo.InvariantCulture));
            }
            catch
            {
            }
        }


        /// <summary>
        /// Update control values occasionally
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                # region Skip conditions

                // Refresh is skipped while the slider is being dragged or _editStarted is set, so
                // the timer does not pull the slider back under the mouse.
                if (_dragStarted || _editStarted)
                {
                    // Skip if dragging started
                    return;
                }

                # endregion

                // Update controls
                Refresh();
            }
            catch (Exception)
            {
                System.Diagnostics.Debug.WriteLine(string.Format("Problem retrieving new value from {0} node", _propertyToControl));
            }
        }


        /// <summary>
        /// Process editbox closing event
        /// </summary>
        private void editbox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the edit box value, Escape reverts it; other keys are left to the text
            // box.
            if (e.Key == Key.Return)
            {
                // Try to assign textbox value back to current value 
                try
                {
                    // If value is out of bound, cancel the update
                    if (!CheckValueBounds(editbox.Text))
                    {
                        CancelEdit();
                    }
                    else
                    {
                        // EndEdit runs first so the undo point matches the committed text.
                        EndEdit();
                        // Need this to reflect with the textbox binding
                        BindingExpression ex = editbox.GetBindingExpression(TextBox.TextProperty);
                        // Pushes the edit box's Text binding to its source immediately instead of
                        // waiting for the binding's normal update trigger.
                        ex.UpdateSource();

                        // Update spinner control
                        SyncSpinnerValue();

                        // Update analytics tracking
                        if (_nodeType == typeof(Integer))
                        {
                            // Analytics records the committed value, with float values formatted
                            // to two decimals.
                            AnalyticsNodeUpdateAction(analytics, _node, CurrentValue.ToString());
                        }
                        else if (_nodeType == typeof(Float))
                        {
                            AnalyticsNodeUpdateAction(analytics, _node, string.Format("{0:0.00}", CurrentValue));
                        }
                    }
                }
                catch
                {
                }
            }
            else if (e.Key == Key.Escape)
            {
                CancelEdit();
            }
        }


        /// <summary>
        /// Update when editbox lost focus
        /// </summary>
        private void editbox_LostFocus(object sender, RoutedEventArgs e)
        {
            // If value is out of bound, cancel the update
            if (!CheckValueBounds(editbox.Text))
            {
                // Losing focus commits or reverts the same way as Enter, without an analytics
                // entry.
                CancelEdit();
            }
            else
            {
                EndEdit();
                // Need this to reflect with the textbox binding
                BindingExpression ex = editbox.GetBindingExpression(TextBox.TextProperty);
                ex.UpdateSource();

                // Update spinner control
                SyncSpinnerValue();
            }
        }


        /// <summary>
        /// Callback for when slider bar is dragged and dropped.
        /// </summary>
        private void sliderbar_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Assigning CurrentValue moves the slider while _dragStarted is still set, so
            // sliderbar_ValueChanged skips it; the single write for the whole drag happens in
            // UpdateNodeValue here, and the flag is cleared only afterwards.
            CurrentValue = log2Double(sliderbar.Value);
            UpdateNodeValue();
            _dragStarted = false;

            // Update spinner control
            SyncSpinnerValue();
        }


        /// <summary>
        /// Callback for when slider bar is draging
        /// </summary>
        private void sliderbar_DragStarted(object sender, DragStartedEventArgs e)
        {
            // While set, slider value changes, device callbacks and timer refreshes are ignored so
            // the device is written once, at drag end.
            _dragStarted = true;
        }


        /// <summary>
        /// Callback for when slider value is updated
        /// </summary>
        private void sliderbar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Programmatic moves of the slider from callbacks, read-backs and initialization must
            // not be written to the node.
            if (_skipCallback || _initializing)
            {
                return; // Called due to callback event or initialization, skip
            }

            if (_dragStarted && !_initializing)
            {
                // Skip while dragging, the node is updated when the drag completes
                return;
            }

            // Only update when no mouse event is there as drag / BtnMouseDown / EditBoxChange will call it
            CurrentValue = log2Double(sliderbar.Value);
            // Clicks and keyboard changes on the slider are written immediately: the position is
            // converted to a value, written, and read back into the slider.
            UpdateNodeValue();
        }


        /// <summary>
        /// Set node value based on increment, inform change with callback.
        /// </summary>
        private bool UpdateNodeValue()
        {
            // The result is false only when the typed node is missing or not writable; it stays
            // true when every retry failed, and callers in this class ignore it.
            if (_initializing)
            {// No valid node, skip
                return false;
            }

            bool isUpdated = true;

            if (_nodeType == typeof(Integer))
            {
                try
                {
                    if (_integerNode != null && _integerNode.IsWritable)
                    {
                        // Keep the value in UI in sync with linear in camera side
                        double tempCurrent = CurrentValue;
                        // The device's current value serves as the direction reference: a target
                        // below it is rounded down to a valid step, anything else is rounded up.
                        double tempCurrentMaybeBad = (_integerNode.Value);
                        // This node's valid values lie on a grid starting at Min with steps of
                        // Increment, so the target is placed between two grid points.
                        if (this.PropertyToControl == "DeviceLinkThroughputLimit")
                        {
                            long lower = 0;
                            long upper = 0;

                            int q = 0;
                            // Walks the grid until passing the target; with Min 1000, Increment
                            // 500 and a target of 2300, the loop ends with lower 2000 and upper
                            // 2500.
                            while (upper < tempCurrent)
                            {
                                lower = upper;
                                upper = ( _integerNode.Increment * q++ ) + _integerNode.Min;
                            }

                            // Continuing that example with a device value of 2600, the target 2300
                            // is lower, so 2000 is written; with a device value of 1800, 2500 is
                            // written.
                            if (tempCurrent < tempCurrentMaybeBad)
                            {
                                tempCurrent = lower;
                            }
                            else
                            {
                                tempCurrent = upper;
                            }
                        }
                        else
                        {
                            // Other integer nodes are rounded, then stepped by one until divisible
                            // by Increment, counted from zero rather than Min: with Increment 4
                            // and a device value of 100, 97.3 becomes 97 then 96, while 102.6
                            // becomes 103 then 104.
                            tempCurrent = Math.Round(tempCurrent);
                            while (tempCurrent % _integerNode.Increment != 0)
                            {
                                if (tempCurrent < tempCurrentMaybeBad)
                                {
                                    tempCurrent--;
                                }
                                else
                                {
                                    tempCurrent++;
                                }
                            }
                        }

                        bool written = false;
                        int retry = 0;
                        // Each failed write is retried up to k_numOfRetried attempts in total;
                        // after the last failure the loop ends without an error.
                        while (!written && retry < k_numOfRetried)
                        {
                            try
                            {
                                // _skipCallback is set during the write so handlers that check it
                                // ignore changes raised while the node is being written.
                                _skipCallback = true;
                                _integerNode.Value = (long)tempCurrent;
                                LogNodeUpdateAction(log, _node, tempCurrent.ToString());

                                written = true;
                            }
                            catch (Exception)
                            {
                                // Update failed, could be write collision, retry to writing
                                retry++;
                            }
                            finally
                            {
                                _skipCallback = false;
                            }
                        }
                    }
                    else
                    {
                        // Node not available, 
                        System.Diagnostics.Debug.WriteLine(string.Format("{0} node is currently not writable.", _propertyToControl));
                        isUpdated = false;
                    }
                }
                catch (Exception ex)
                {
                    isUpdated = false;
                    // The rethrow happens after the finally block below has read the node back
                    // into the slider.
                    throw new Exception(string.Format("Error updating node value for {0}. {1}", _propertyToControl, ex.Message));
                }
                finally
                {
                    // Refresh value
                    if (_integerNode != null && _integerNode.IsReadable)
                    {
                        // The read-back makes the slider show the value the device holds, for
                        // example 96 instead of the dragged 97.3.
                        _skipCallback = true;
                        this.CurrentValue = _integerNode.Value;
                        _skipCallback = false;
                    }
                }
            }
            else if (_nodeType == typeof(Float))
            {
                try
                {
                    // Float nodes are written with the slider value as it is, without rounding to
                    // an increment.
                    if (_floatNode != null && _floatNode.IsWritable)
                    {
                        bool written = false;
                        int retry = 0;
                        while (!written && retry < k_numOfRetried)
                        {
                            try
                            {
                                _skipCallback = true;
                                _floatNode.Value = CurrentValue;
                                LogNodeUpdateAction(log, _node, CurrentValue.ToString());

                                written = true;
                            }
                            catch (Exception)
                            {
                                // Update failed, could be write collision, retry to writing
                                retry++;
                            }
                            finally
                            {
                                _skipCallback = false;
                            }
                        }
                    }
                    else
                    {
                        // Node not available, 
                        System.Diagnostics.Debug.WriteLine(string.Format("{0} node is currently not writable.", _propertyToControl));
                        isUpdated = false;
                    }
                }
                catch (Exception ex)
                {
                    isUpdated = false;
                    throw new Exception(string.Format("Error updating node value for {0}. {1}", _propertyToControl, ex.Message));
                }
                finally
                {
                    // Refresh value
                    if (_floatNode != null && _floatNode.IsReadable)
                    {
                        _skipCallback = true;
                        // The read-back shows the value the device accepted, which can differ from
                        // the value just written.
                        this.CurrentValue = _floatNode.Value;
                        _skipCallback = false;
                    }
                }
            }

            // Check for dependents
            if (_dependencyControlList != null && _dependencyControlList.Count > 0)
            {
                // Dependent controls are refreshed after every write attempt that did not throw,
                // so features whose range depends on this node are re-read.
                _dependencyControlList.Refresh();
            }

            return isUpdated;
        }


        /// <summary>
        /// Each layout method clears rootLayout first because a WPF element can have only one
        /// logical parent. DockPanel docks children in the order they are added, and the slider,
        /// added last, takes the remaining space when LastChildFill is on.
        /// </summary>
        public void SliderAppearRight()
        {
            try
            {
                // _skipCallback stays set while elements are removed and re-added so slider events
                // raised by the rebuild are not written to the node.
                _skipCallback = true;
                this.rootLayout.Children.Clear();

                // The previous three items are now docked to the left
                DockPanel.SetDock(nameLabel, Dock.Left);
                DockPanel.SetDock(editboxContainer, Dock.Left);
                DockPanel.SetDock(unitLabel, Dock.Left);
                DockPanel.SetDock(lockIcon, Dock.Left);

                this.rootLayout.Children.Add(nameLabel);
                this.rootLayout.Children.Add(editboxContainer);
                this.rootLayout.Children.Add(unitLabel);
                this.rootLayout.Children.Add(lockIcon);
                this.rootLayout.Children.Add(sliderbar);

                // Control status is applied again after the rebuild so enabled and read-only
                // states match the node.
                UpdateControlStatus();
            }
            catch
            {
            }
            finally
            {
                _skipCallback = false;
            }
        }

        /// <summary>
        /// Right-docked items are placed from the right edge in the order added: the unit label
        /// outermost, then the edit box, then the lock icon, with the slider filling the space
        /// between them and the name label.
        /// </summary>
        public void SliderAppearLeft()
        {
            try
            {
                _skipCallback = true;
                this.rootLayout.Children.Clear();

                // Name label docked to the left, the other items to the right
                DockPanel.SetDock(nameLabel, Dock.Left);
                DockPanel.SetDock(unitLabel, Dock.Right);
                DockPanel.SetDock(editboxContainer, Dock.Right);
                DockPanel.SetDock(lockIcon, Dock.Right);
                this.rootLayout.Children.Add(nameLabel);
                this.rootLayout.Children.Add(unitLabel);
                this.rootLayout.Children.Add(editboxContainer);
                this.rootLayout.Children.Add(lockIcon);
                this.rootLayout.Children.Add(sliderbar);


                UpdateControlStatus();
            }
            catch
            {
            }
            finally
            {
                _skipCallback = false;
            }
        }

        /// <summary>
        /// Builds a name label row on top and a bottom row in which the lock icon, unit label and
        /// edit box sit at the right and the slider fills the rest.
        /// </summary>
        public void LabelAppearOnTop()
        {
            try
            {
                _skipCallback = true;
                this.rootLayout.Children.Clear();

                // Dock bottom row panel and label to find spots, 
                // this includes unitLabel, editboxContainer, and sliderbar.
                // And consider the scenario of visiblity as well                
                DockPanel.SetDock(nameLabel, Dock.Top);
                DockPanel.SetDock(lockIcon, Dock.Right);
                DockPanel.SetDock(unitLabel, Dock.Right);
                DockPanel.SetDock(editboxContainer, Dock.Right);
                DockPanel.SetDock(sliderbar, Dock.Left);

                // Hard code, panel always appear at the botom
                DockPanel bottomPanel = new DockPanel();
                DockPanel.SetDock(bottomPanel, Dock.Bottom);
                bottomPanel.Children.Add(lockIcon);
                bottomPanel.Children.Add(unitLabel);
                bottomPanel.Children.Add(editboxContainer);
                bottomPanel.Children.Add(sliderbar);

                // With LastChildFill off the bottom panel stays a row at the bottom instead of
                // stretching; the setting stays off for any later layout.
                rootLayout.LastChildFill = false;
                this.rootLayout.Children.Add(nameLabel);
                this.rootLayout.Children.Add(bottomPanel);

                UpdateControlStatus();
            }
            catch
            {
            }
            finally
            {
                _skipCallback = false;
            }
        }


        /// <summary>
        /// Builds the same bottom row as LabelAppearOnTop, with the name label docked below it.
        /// </summary>
        public void LabelAppearOnBottom()
        {
            try
            {
                _skipCallback = true;
                this.rootLayout.Children.Clear();

                // Dock the entire bottom row panel and label to find spots, 
                // this includes unitLabel, editboxContainer, and sliderbar.
                // And consider the scenario of visiblity as well
                // Panel always appear at the botom
                DockPanel bottomPanel = new DockPanel();
                // The name label is docked to the bottom and added before the row panel, so the
                // row panel is placed above it.
                DockPanel.SetDock(nameLabel, Dock.Bottom);
                DockPanel.SetDock(lockIcon, Dock.Right);
                DockPanel.SetDock(unitLabel, Dock.Right);
                DockPanel.SetDock(editboxContainer, Dock.Right);
                DockPanel.SetDock(sliderbar, Dock.Left);

                bottomPanel.Children.Add(lockIcon);
                bottomPanel.Children.Add(unitLabel);
                bottomPanel.Children.Add(editboxContainer);
                bottomPanel.Children.Add(sliderbar);

                this.rootLayout.Children.Add(nameLabel);
                this.rootLayout.Children.Add(bottomPanel);

                UpdateControlStatus();
            }
            catch
            {
            }
            finally
            {
                _skipCallback = false;
            }
        }


        /// <summary>
        /// Update spinner control if value in text box changed.
        /// NOTE: pAlias node should be valid when call this method.
        /// </summary>
        private void SyncSpinnerValue()
        {
            // The spinner's ValueChanged handler is detached while SpinnerValue is refreshed from
            // the alias so the refreshed value is not written back to the alias.
            if (_pAliasNode != null && _pAliasNode.IsReadable)
            {
                spinnerControl.ValueChanged -= spinnerControl_ValueChanged;
                SpinnerValue = _pAliasNode.Value;
                spinnerControl.ValueChanged += spinnerControl_ValueChanged;
            }
        }

        private void spinnerControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double clicks on the spinner are marked handled so they take no further effect.
            e.Handled = true;
        }

        private void spinnerControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                // Single clicks are marked handled here, so the spinner's own arrow handling does
                // not run; the arrows are recognized as Rectangle elements named UpRect and
                // DownRect.
                e.Handled = true;

                // Only update editbox when valid
                object target = e.OriginalSource;
                if (target != null && target.GetType() == typeof(Rectangle))
                {
                    Rectangle rect = target as Rectangle;
                    if (rect == null)
                    {
                        return;
                    }
                    // Update spinner value when click on the arrows
                    SyncSpinnerValue();

                    // Update textbox control value
                    if (rect.Name == "UpRect")
                    {
                        // The step starts from the alias value just read and is always 1,
                        // regardless of the alias Increment that Connect copied into the spinner's
                        // Change.
                        SpinnerValue += 1;
                    }
                    else if (rect.Name == "DownRect")
                    {
                        SpinnerValue -= 1;
                    }

                    // Update analytics
                    if (_nodeType == typeof(Integer))
                    {
                        // Analytics records the float node's value after the spin step, formatted
                        // to two decimals for float nodes.
                        AnalyticsNodeUpdateAction(analytics, _node, CurrentValue.ToString());
                    }
                    else if (_nodeType == typeof(Float))
                    {
                        AnalyticsNodeUpdateAction(analytics, _node, string.Format("{0:0.00}", CurrentValue));
                    }
                }
            }
        }

        /// <summary>
        /// Update value of corrseping node
        /// </summary>
        private void spinnerControl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            // Changes made while _skipCallback is set come from this control's own updates and are
            // not written to the alias.
            if (_skipCallback)
            {
                return; // Called due to callback event, skip
            }
            
            // Spinner value will be reset in callback. PropertyName maybe Value, not good.
            // Method SyncSpinnerValue() may cause trouble as it will trigger this callback again
            if (_pAliasNode != null)
            {
                try
                {
                    // Writes the SpinnerValue property rather than the event's new value; a
                    // read-only alias is skipped and write failures are only logged at debug
                    // level.
                    if (_pAliasNode.IsWritable)
                    {
                        LogNodeUpdateAction(log, _pAliasNode, SpinnerValue.ToString());
                        _pAliasNode.Value = SpinnerValue;
                    }
                }
                catch (Exception ex)
                {
                    log.Debug(string.Format("{1}Problem updating pAlias \"{2}\" for {0} node.", _propertyToControl, FormattedSerialNumber, _pAliasNode.Name), ex);
                }
            }
        }


        /// <summary>
        /// Treats slider positions 0 to 100 as the two ends of the range and interpolates in log
        /// space, so each step of position multiplies the value by the same factor. With Min 10 and
        /// Max 1000 the factor per step is 100 to the power 1/100, and position 50 gives exp(ln 10
        /// + ln 100 / 2) = 100.
        /// </summary>
        private double log2Double(double position)
        {
            int X0 = 0;
            int X1 = 100;

            double log_Y0 = Math.Log(Min);
            double log_Y1 = Math.Log(Max);
            double log_b = (log_Y1 - log_Y0) / (X1 - X0);
            return Math.Exp(log_Y0 + log_b * (position - X0));
        }


        /// <summary>
        /// Inverse of log2Double: with Min 10 and Max 1000, the value 100 gives (ln 100 - ln 10) /
        /// (ln 100 / 100) = 50. A zero Min or a non-positive value gives NaN or an infinity, which
        /// the CurrentValue setter discards.
        /// </summary>
        private double double2Log(double value)
        {
            int X0 = 0;
            int X1 = 100;

            double log_Y0 = Math.Log(Min);
            double log_Y1 = Math.Log(Max);
            double log_b = (log_Y1 - log_Y0) / (X1 - X0);
            return (Math.Log(value) - log_Y0) / log_b + X0;
        }


        private void editbox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the box selects its text and records the current value as the undo point
            // for a later Escape or out-of-range entry.
            editbox.SelectAll();
            BeginEdit();
        }
    }
}
