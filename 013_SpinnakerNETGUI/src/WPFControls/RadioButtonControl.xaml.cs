using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Documents;

using SpinnakerNET;
using SpinnakerNET.GenApi;

using Forms = System.Windows.Forms;
using Visibility = System.Windows.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for RadioButtonControl.xaml
    /// </summary>
    public sealed partial class RadioButtonControl : BaseClass
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly log4net.ILog log =
            log4net.LogManager.GetLogger(typeof(RadioButtonControl));

        /// <summary>
        /// Retrieved node
        /// </summary>
        private IEnum _enumNode;

        /// <summary>
        /// Dictionary of possible entries and their integer values
        /// </summary>
        private Dictionary<string, long> _entryTable;

        /// <summary>
        /// Dictionary of the radio buttons in the panel and their text values
        /// </summary>
        private Dictionary<string, RadioButton> _buttonTable;

        /// <summary>
        /// Handler for asynchronous updates to radio buttons
        /// </summary>
        private BackgroundWorker _updateWorker;

        /// <summary>
        /// Default constructor for System.Activator.
        /// </summary>
        public RadioButtonControl()
        {
            InitializeComponent();

            // Initialise node tables
            _entryTable = new Dictionary<string, long>();
            _buttonTable = new Dictionary<string, RadioButton>();

            // Create handle for worker thread
            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork += _updateWorker_DoWork;
            _updateWorker.RunWorkerCompleted += _updateWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~RadioButtonControl()
        {
            // The finalizer runs on the finalizer thread; Disconnect swallows every exception, so
            // a failure here cannot end the process.
            Disconnect();
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        internal RadioButtonControl(RadioButtonControl originalControl)
        {
            InitializeComponent();

            // Initialise node tables
            _entryTable = new Dictionary<string, long>();
            _buttonTable = new Dictionary<string, RadioButton>();

            // Create handle for worker thread
            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork += _updateWorker_DoWork;
            _updateWorker.RunWorkerCompleted += _updateWorker_RunWorkerCompleted;

            // Set values to that of original control
            SetMapper(originalControl.GetMapper());
            // Connect runs before the remaining settings are copied, so the name label and its
            // visibility taken from the original override those Connect set.
            Connect(originalControl.NodeMap,
                    originalControl.GetNodeToControl(),
                    originalControl.GetControlNameLabel());
            SetNameLabelBoldness(originalControl.NameLabelBoldness);
            SetVisibility(originalControl.Visibility);
            SetControlID(originalControl.ControlID);
            SetMin(originalControl.GetMin());
            SetMax(originalControl.GetMax());
            SetControlNameLabel(originalControl.ControlNameLabel);
            SetNameLabelVisibility(originalControl.GetNameLabelVisibility());
            SetNameLabelBoldness(originalControl.GetNameLabelBoldness());
            // A missing tooltip on the original is not an error; the copy just goes without one.
            try
            {
                SetToolTip(originalControl.GetToolTip());
            }
            catch (Exception)
            {
                // Do nothing if no tooltip
            }
            SetMaximumControlSize(originalControl.GetMaximumControlSize());
            SetMinimumControlSize(originalControl.GetMinimumControlSize());
            SetControlHeight(originalControl.GetControlHeight());
            SetControlWidth(originalControl.GetControlWidth());
            // A positive refresh time starts a timer of this control's own.
            SetRefreshTime(originalControl.GetRefreshTime());
            SetMargin(originalControl.GetMargin());
        }

        #region IDisposable

        /// <summary>
        /// Dispose Method
        /// </summary>
        private bool _disposed = false;
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Do nothing since all objects handled by the Disconnect method
                }
                // Clean up unmanaged resources
                Disconnect();
                _disposed = true;
            }
            // Clean up base class
            base.Dispose(disposing);
        }

        #endregion IDisposable

        #region Methods

        /// <summary>
        /// Connect the camera to the RadioButtonControl
        /// </summary>
        public override void Connect(INodeMap nodemap, string nodename, string namelabel = "")
        {
            // Check for valid input
            if (nodename.Length > 0 && nodemap != null)
            {
                // Set the _initializing flag to true during this connect process to
                // prevent extra calls to the Controls Value Changed callback
                _initializing = true;

                // Retrieve serial number and model name for logging diagnostic info
                if (string.IsNullOrWhiteSpace(_serialNumber))
                {
                    _serialNumber = RetrieveSerialNumber(nodemap);
                }

                if (string.IsNullOrWhiteSpace(_deviceModelName))
                {
                    _deviceModelName = RetrieveModelName(nodemap);
                }

                // Use a try finally to make sure we reset _initializing.
                try
                {
                    try
                    {
                        // Set properties of this control
                        _nodeMap = nodemap;
                        _propertyToControl = nodename;

                        // Attempt retrieval of node from nodemap
                        _enumNode = nodemap.GetNode<IEnum>(_propertyToControl);
                        if (_enumNode == null)
                        {
                            // A missing node is turned into an exception so it goes through the
                            // same logging and rethrow path as any other access failure.
                            throw new Exception("Feature not found");
                        }
                        _nodeType = _enumNode.GetType();

                        // An empty label falls back to the node's display name and leaves the name
                        // label's visibility unchanged.
                        if (namelabel.Length > 0)
                        {
                            // Display user-set node name
                            SetControlNameLabel(namelabel);

                            // Show the node name next to the control
                            SetNameLabelVisibility(Visibility.Visible);
                        }
                        else
                        {
                            // Display non-editable node name
                            SetControlNameLabel(_enumNode.DisplayName);
                        }

                        // Set handler for value changed events
                        _enumNode.Updated += enumNode_Updated;

                        // Create the radio buttons
                        if (_enumNode != null && _enumNode.IsReadable)
                        {
                            CreateRadioButtons();
                        }

                        // Set feature flags last because they may
                        // fire events from getting the node value
                        _featureAvailable = _enumNode.IsImplemented;

                        RegisterInterfaceEvents(); // Add events handlers last
                    }
                    catch (Exception ex)
                    {
                        // Set flags
                        _featureAvailable = false;

                        log.Debug(String.Format("{1}Problem accessing {0} node. {2}",
                            _propertyToControl, FormattedSerialNumber, ex.Message), ex);

                        // The inner exception is logged in full at debug level, then replaced by a
                        // plain exception carrying only its message.
                        throw new Exception(string.Format("{2}Problem accessing {0} node. {1}",
                            _propertyToControl, ex.Message, FormattedSerialNumber));
                    }
                }
                finally
                {
                    // Reset the _initializing flag to allow the OnValueChanged callbacks to fire
                    _initializing = false;
                }
            }
            else
            {
                // No name was passed to this method, or no nodemap available
            }
        }

        /// <summary>
        /// Disconnect from camera
        /// </summary>
        public override void Disconnect()
        {
            // Every exception is swallowed so disconnecting never throws to the caller, including
            // from the finalizer.
            try
            {
                // Remove camera handle
                if (_enumNode != null)
                {
                    _enumNode.Updated -= enumNode_Updated;
                    _enumNode = null;
                }

                // Call base class disconnect
                _mapper = null;
                base.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Set the refresh time to the desired seconds
        /// If this control is disabled, there is no need to set the refresh time
        /// </summary>
        public override void SetRefreshTime(int seconds)
        {
            _refreshTime = seconds;
            if (_refreshTime > 0)
            {
                try
                {
                    // Each call with a positive value creates and starts a new timer.
                    _timer = new Forms.Timer();
                    // The Forms timer interval is in milliseconds, so the value given here is used
                    // as milliseconds, not seconds. A value of zero or less starts no timer.
                    _timer.Interval = _refreshTime;
                    _timer.Tick += timer_Tick;
                    _timer.Start();
                }
                catch (Exception)
                {
                    // Do not throw exception to avoid blowing up any application the programmer
                    // might have put this control in.
                }
            }
        }

        /// <summary>
        /// Refresh this control
        /// By default this method sets the display with the underlying node's value
        /// </summary>
        public override void Refresh()
        {
            try
            {
                // Use try finally to make sure _initializing is set to false
                try
                {
                    // Refresh looks the node up again by name each time, so a node that became
                    // readable or unreadable since Connect is picked up on the next timer tick.
                    _initializing = true;
                    
                    // Attempt retrieval of node from nodemap
                    _enumNode = _nodeMap.GetNode<IEnum>(_propertyToControl);

                    if (_enumNode != null && _enumNode.IsReadable)
                    {
                        rootPanel.IsEnabled = true;
                        CreateRadioButtons();
                    }
                    else
                    {
                        rootPanel.IsEnabled = false;
                    }
                }
                catch (Exception)
                {
                    // Do nothing
                }
            }
            finally
            {
                _initializing = false;
            }
        }

        #endregion Methods

        #region EventHandlers

        /// <summary>
        /// Timer tick callback
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                Refresh();
            }
            catch (Exception)
            {
                System.Diagnostics.Debug.WriteLine(
                    string.Format("Problem retrieving new value from {0} node", _propertyToControl));
            }
        }

        /// <summary>
        /// Runs when user clicks on radio button
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // If we are in the process of initializing, do nothing
            if (_initializing)
            {
                return;
            }

            // Check for valid input
            if (_enumNode != null && _enumNode.IsWritable)
            {
                RadioButton button = (RadioButton)sender;
                long entryLong = 0;
                // A label with no matching entry leaves the node untouched and the check marks as
                // they were.
                if (_entryTable.TryGetValue(button.Content.ToString(), out entryLong))
                {
                    //
                    // Uncheck all buttons
                    //
                    foreach (KeyValuePair<string, RadioButton> element in _buttonTable)
                    {
                        element.Value.IsChecked = false;
                    }

                    //
                    // Check desired button
                    //
                    button.IsChecked = true;

                    // The entry table maps each entry name to its integer value; the button's
                    // Content holds the same entry name, so the lookup turns the clicked label
                    // into the value written to the node. Buttons are unchecked and the clicked
                    // one checked before the write, so the display shows the user's pick even
                    // while the device applies it.
                    _enumNode.Value = (EnumValue)entryLong;
                }
            }
        }

        /// <summary>
        /// Runs when the nodemap is updated and this control needs to update to match
        /// </summary>
        private void _updateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            NodeStatus status = null;

            // Update the GUI from the latest information
            try
            {
                // Both flags stay set while buttons are rebuilt, so checking a button here is not
                // taken as a user click and new node events are ignored.
                _isUpdating = true;
                _initializing = true;

                // Unpack the event argument into a NodeStatus status structure
                status = (NodeStatus)e.Result;
                // Make modifications to this control with respect to the node's 
                // attributes, that is, enabled and readable.
                if (status.IsReadable)
                {
                    rootPanel.IsEnabled = true;
                    CreateRadioButtons();
                }
                else
                {
                    rootPanel.IsEnabled = false;
                }
            }
            catch (Exception)
            {
                // Do nothing
            }
            finally
            {
                _initializing = false;
                _isUpdating = false;
            }
            // After rebuilding from the event, Refresh fetches the node again and rebuilds once
            // more; from a thread without dispatcher access it is queued at background priority
            // instead of run directly.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke((Action)(() => Refresh()),
                    System.Windows.Threading.DispatcherPriority.Background);
            }
            else
            {
                Refresh();
            }
        }

        /// <summary>
        /// Runs when the nodemap is updated and this control needs to update to match
        /// </summary>
        private void _updateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Get reference to worker thread
            INode node = e.Argument as INode;
            BackgroundWorker backgroundWorker = sender as BackgroundWorker;

            // Retrieve relevant node info
            NodeStatus status = new NodeStatus(node);

            //
            // Make a diagnostic log type entry
            //
            string msg = string.Format("Spinnaker Callback: Feature=\"{0}\"",
                status.NodeName);
            msg += string.Format(", Value=\"{0}\"", status.CurrentStringValue);

            // Log the callback to the application log level DEBUG
            LogNodeCallback(log, status.NodeName, msg);

            // Pass status info back to main thread
            e.Result = status;
        }

        /// <summary>
        /// Event handler for when the underlying node of this control fires an
        /// updated event
        /// </summary>
        private void enumNode_Updated(INode node)
        {
            // Check for child class to provide node map to monitor
            if (_nodeMap == null)
            {
                return;
            }

            // Check if we are already updating - if so, ignore this event
            if (_updateWorker.IsBusy || _isUpdating)
            {
                return;
            }

            // Run a backgrounder thread to retrieve information needed from the node
            _updateWorker.RunWorkerAsync(node);
        }

        #endregion EventHandlers

        /// <summary>
        /// Method for generating the radio buttons and updating which one is checked
        /// </summary>
        private void CreateRadioButtons()
        {
            //
            // Retrieve currently available entries
            //
            string[] symbolics = _enumNode.Symbolics;

            // Clear lookup tables and remove all children from the panel
            // to clean up from any previous content
            _entryTable.Clear();
            _buttonTable.Clear();
            // Clearing the panel drops the old buttons, so the tables must be cleared with it or
            // they would still point at buttons no longer shown.
            rootPanel.Children.Clear();

            // Set up tables with values
            for (int i = 0; i < _enumNode.Entries.Length; ++i)
            {
                // Both tables and the panel are rebuilt from scratch on every call; Add throws on
                // a duplicate key, which is why the Clear calls above must run first.
                _entryTable.Add((string)_enumNode.Entries[i], _enumNode.Entries[i].Value);
            }

            //
            // Create radio buttons and dictionary entries
            //
            foreach (EnumEntry entry in _enumNode.Entries)
            {
                RadioButton newButton = new RadioButton();
                newButton.Content = entry.Symbolic;
                if (entry.ToolTip != null && entry.ToolTip.Length > 0)
                {
                    newButton.ToolTip = entry.ToolTip;
                }
                newButton.Click += RadioButton_Click;
                _buttonTable.Add((string)entry, newButton);
                rootPanel.Children.Add(newButton);

                // Disable the button if the available entries don't contain
                // this entry
                if (symbolics.Contains(entry.Symbolic))
                {
                    newButton.IsEnabled = true;
                }
                else
                {
                    newButton.IsEnabled = false;
                }
            }

            //
            // Set one button to have accurate check
            //
            int currentIndex = 0;
            foreach (String symbolic in symbolics)
            {
                // Only symbolics the device can use right now are searched, so a current value
                // outside that set leaves every button unchecked.
                if (_enumNode.Value.String.Equals(symbolic))
                {
                    // Set button checked
                    RadioButton newButton = new RadioButton();
                    // The button table is keyed by the same entry names the symbolics hold, so a
                    // match here finds the button built for that entry.
                    if (_buttonTable.TryGetValue(symbolic, out newButton))
                    {
                        newButton.IsChecked = true;
                    }
                    break;
                }
                currentIndex++;
            }
        }

        #region Properties

        public override Orientation ContentOrientation
        {
            get
            {
                return rootLayout.Orientation;
            }
            set
            {
                rootLayout.Orientation = value;
            }
        }

        #endregion Properties

        #region Setters and Getters

        public void SetContentOrientation(Orientation newOrientation)
        {
            ContentOrientation = newOrientation;
        }

        public Orientation GetContentOrientation()
        {
            return ContentOrientation;
        }

        #endregion Setters and Getters
    }
}
