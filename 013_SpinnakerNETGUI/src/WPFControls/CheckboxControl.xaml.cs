using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows;
using log4net;
using SpinnakerNET.GenApi;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;
using Visibility = System.Windows.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Logic for CheckboxControl.xaml
    /// </summary>
    public sealed partial class CheckboxControl : BaseClass
    {
        //=====================================================================
        // logging
        //=====================================================================

        private static readonly ILog log = LogManager.GetLogger(typeof(CheckboxControl));

        private static readonly ILog analytics = LogManager.GetLogger("Analytics");

        //=====================================================================
        // Update worker
        //=====================================================================
        private BackgroundWorker _updateWorker = null;
        //=====================================================================

        public bool LabelAppearLeft
        {
            get
            {
                return _labelAppearLeft;
            }
            set
            {
                _labelAppearLeft = value;
                // With RightToLeft, the check box draws its text to the left of the box.
                if (value == true)
                {
                    checkbox.FlowDirection = FlowDirection.RightToLeft;
                }
                else
                {
                    checkbox.FlowDirection = FlowDirection.LeftToRight;
                }
            }
        }
        private bool _labelAppearLeft = false;   // Can change this to be True in the constructor to always start with the text on the left side

        /// <summary>
        /// Skips node callbacks while the control itself updates
        /// </summary>
        private bool _skipCallback = false;

        private bool _disposed = false;

        /// <summary>
        /// Default constructor
        /// </summary>
        public CheckboxControl()
        {
            InitializeComponent();
            // The control acts as its own data context, so XAML bindings resolve against its own
            // properties.
            this.DataContext = this;
            _timer = new System.Windows.Forms.Timer();             //initialize timer and dependency objects
            _dependencyStringList = new List<string>();
            _dependencyControlList = new CameraControlCollection();
            // Create and initialize the update worker.
            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork += new DoWorkEventHandler(_updateWorker_DoWork);
            _updateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_updateWorker_RunWorkerCompleted);
        }
        //--------------------------------------------------------------------- 
        ~CheckboxControl()
        {
            // The finalizer disconnects so the node no longer holds a handler pointing at this
            // control.
            Disconnect();
        }

        /// <summary>
        /// This constructor is specifically called to copy the GUI structure for CheckBox
        /// </summary>
        /// <param name="originalControl"> The control to be copied from. </param>
        internal CheckboxControl(CheckboxControl originalControl)
        {
            InitializeComponent();
            this.DataContext = this;
            _timer = new System.Windows.Forms.Timer();             //initialize timer and dependency objects
            // Create and initialize the update worker.
            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork += new DoWorkEventHandler(_updateWorker_DoWork);
            _updateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_updateWorker_RunWorkerCompleted);

            // The mapper is copied before Connect, and Connect runs before the label and tooltip
            // setters, because those setters use the connected node. Connect throws if the node
            // cannot be used, which stops the copy.
            SetMapper(originalControl.GetMapper());                                     // These functions will copy all the features of the original control
            Connect(originalControl.NodeMap, originalControl.GetNodeToControl(), originalControl.GetControlNameLabel());
            SetNameLabelBoldness(originalControl.NameLabelBoldness);
            SetVisibility(originalControl.ControlVisibility);
            SetControlID(originalControl.ControlID);
            SetMin(originalControl.GetMin());
            SetMax(originalControl.GetMax());
            SetControlNameLabel(originalControl.ControlNameLabel);
            SetNameLabelVisibility(originalControl.GetNameLabelVisibility());
            SetNameLabelBoldness(originalControl.GetNameLabelBoldness());
            try
            {
                // A tooltip that cannot be copied is skipped, so the rest of the copy still takes
                // place.
                SetToolTip(originalControl.GetToolTip());
            }
            catch (Exception)
            {
            }
            SetMaximumControlSize(originalControl.GetMaximumControlSize());
            SetMinimumControlSize(originalControl.GetMinimumControlSize());
            SetControlHeight(originalControl.GetControlHeight());
            SetControlWidth(originalControl.GetControlWidth());
            // Setting a positive refresh time here starts this copy's own timer.
            SetRefreshTime(originalControl.GetRefreshTime());
            SetMargin(originalControl.GetMargin());
        }

        //=====================================================================
        // Dispose
        //=====================================================================
        // Here is the implementation of the System.IDisposable pattern. ------ 
        protected override void Dispose(bool disposing)
        {
            // Only dispose once!
            if (!_disposed)
            {
                // The node handler is removed only on an explicit dispose here; the finalizer
                // calls Disconnect separately.
                if (disposing)
                {
                    Disconnect();
                }
                _disposed = true;
            }

            // Call Dispose in the base class.
            base.Dispose(disposing);
        }

        //=====================================================================
        // SetRefreshTime
        //=====================================================================
        /// <summary>
        /// Sets how often the control refreshes its value
        /// </summary>
        /// <param name="seconds"> The amount of time (ms) to wait between refreshes </param>
        public override void SetRefreshTime(int seconds)
        {
            // The value is in milliseconds despite the parameter name; for example, 500 refreshes
            // twice a second.
            _refreshTime = seconds;
            // Zero or a negative value starts no timer, so the box updates only on camera
            // notifications.
            if (_refreshTime > 0)
            {
                try
                {
                    // A Windows Forms timer raises Tick on the UI thread, so timer_Tick can call
                    // Refresh without switching dispatchers.
                    _timer = new System.Windows.Forms.Timer();
                    _timer.Interval = _refreshTime;
                    _timer.Tick += new EventHandler(timer_Tick);
                    _timer.Start();
                }
                catch (Exception) { }
            }
        }

        //=====================================================================
        // Refresh
        //=====================================================================
        /// <summary>
        /// Updates the checkbox status and checks if the control needs to be updated (ex. must become hidden, or grey)
        /// </summary>
        public override void Refresh()
        {
            try
            {
                // While _initializing is true, checkbox_Checked and checkbox_Unchecked return
                // early, so refreshing the display never writes to the camera.
                _initializing = true;

                // Refresh the control if the node retrieval doesn't fail
                try
                {
                    // The box is rewritten only when the value differs, which avoids raising
                    // Checked or Unchecked for no change.
                    if (_boolNode != null && _boolNode.IsReadable)
                    {
                        if (checkbox.IsChecked != _boolNode.Value)
                        {
                            _skipCallback = true;
                            checkbox.IsChecked = _boolNode.Value;
                            _skipCallback = false;
                        }
                    }
                    else
                    {
                        _skipCallback = true;
                        // An unreadable or missing node shows the box in its indeterminate (null)
                        // state instead of a stale true or false.
                        checkbox.IsChecked = null;
                        _skipCallback = false;
                    }
                    // The enabled state is rechecked on every refresh, because the camera can lock
                    // or unlock a feature at any time.
                    UpdateControlStatus();
                }
                catch (Exception)
                {
                    Debug.WriteLine(string.Format("Problem retrieving new value from {0} node", _propertyToControl));
                }
            }
            finally
            {
                _initializing = false;
            }
        }

        //=====================================================================
        // SetControlNameLabel
        //=====================================================================
        /// <summary>
        /// Sets the label for the control (as it appears to the user)
        /// </summary>
        /// <param name="namelabel"> The name for the label. </param>
        public override void SetControlNameLabel(string namelabel)
        {
            // A null label leaves the current label unchanged. An empty label falls back to the
            // node's display name, and any other text is used as given.
            if (namelabel == null)
            {
                // Variable is not initialized
            }
            // Check to see if user provided valid string ( >0 length )
            else if (namelabel.Length > 0)
            {
                ControlNameLabel = namelabel;
            }
            else
            {
                // Assume the user wants to use the default node name
                if (_boolNode != null)
                {
                    // This only takes effect when a node is connected; otherwise the label is left
                    // as it was.
                    ControlNameLabel = _boolNode.DisplayName;
                }
            }
        }

        //=====================================================================
        // SetNameLabelVisibility
        //=====================================================================
        public override void SetNameLabelVisibility(Visibility visibility)
        {
            // WPF doesn't let you choose label visibility, it will just erase the content
            // Since hidden and collapsed have a matching effect on the checkbox control, they will both erase the content of the checkbox
            if (visibility == Visibility.Collapsed || visibility == Visibility.Hidden)
            {
                // Hidden and Collapsed both clear the text, because the label is the box's content
                // and hiding the content would hide the whole box.
                checkbox.Content = "";
            }
            else
            {
                checkbox.Content = _controlNameLabel;
            }
        }

        /// <summary>
        /// Return whether the Label is visible or not. WPF doesn't allow for us to actually hide just the Label (it will hide the whole checkbox as in its the content), so we will use the checkbox.content to determine if its visible.
        /// </summary>
        /// <returns> The visibility of the nameLabel </returns>
        public override Visibility GetNameLabelVisibility()
        {
            // Label visibility is inferred from the content, so a label whose text is empty
            // reports Collapsed.
            if (checkbox.Content.ToString().Length > 0)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }


        //=====================================================================
        // Connect
        //=====================================================================
        /// <summary>
        /// Associates the checkbox to the node so the control can read and update the node value
        /// </summary>
        /// <param name="nodemap">The node map to search for the node we are connecting to </param>
        /// <param name="nodename"> The name of the node to connect to </param>
        /// <param name="namelabel"> Determins what the name of the control will appear as to the users</param>
        public override void Connect(INodeMap nodemap, string nodename, string namelabel = "")
        {
            // An empty node name or a null node map leaves the control unconnected and unchanged,
            // without an error.
            if ((nodename == string.Empty) || (nodemap == null))
            {
                return;
            }
            _propertyToControl = nodename;
            _nodeMap = nodemap;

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
                // Ensure the type is correct for the control we are intending to create
                IValue node = nodemap.GetNode<IValue>(nodename);
                if (node == null)
                {
                    throw new Exception("Feature not found");
                }

                // The check is on the exact runtime type, so only a BoolNode is accepted; any
                // other node type is rejected and marks the feature unavailable.
                if (node.GetType() != typeof(BoolNode))
                {
                    _featureAvailable = false;
                    log.Error(string.Format("{1}{0} is not a Bool node", nodename, FormattedSerialNumber));
                    throw new Exception(string.Format("{1}{0} is not a Bool node", nodename, FormattedSerialNumber));
                }

                _nodeType = node.GetType();
                _boolNode = _nodeMap.GetNode<IBool>(nodename);

                // An unimplemented node is still connected, but _featureAvailable records that the
                // camera lacks the feature.
                _featureAvailable = _boolNode.IsImplemented;
                UpdateCheckBoxStatus(_boolNode);
                ControlNameLabel = namelabel;
                // Update name label
                SetControlNameLabel(ControlNameLabel);
                // Update tooltip
                SetToolTip(_boolNode.ToolTip.ToString());
                // Update the status of the controls
                UpdateControlStatus();
                // Register callback
                _boolNode.Updated += boolNode_Updated;
                // Disconnect reads this flag to decide whether there is a handler to remove.
                _callbackRegistered = true;

            }
            catch (Exception e)
            {
                _featureAvailable = false;
                log.Debug(string.Format("{1}Problem accessing {0} node.", _propertyToControl, FormattedSerialNumber), e);
                // Any failure while connecting is logged at debug level and rethrown with the node
                // name, so callers see which feature failed.
                throw new Exception(string.Format("Problem accessing {0} node. {1}", _propertyToControl, e.Message));
            }
            finally
            {
                
            }
        }


        //=====================================================================
        // Disconnect
        //=====================================================================
        /// <summary>
        /// Removes callback handle if it exists.
        /// </summary>
        public override void Disconnect()
        {
            try
            {
                // The handler is removed only if Connect got as far as registering it.
                if ((_boolNode != null) && (_callbackRegistered))
                {
                    _boolNode.Updated -= boolNode_Updated;
                }
                // Clearing the node makes checkbox_Checked and checkbox_Unchecked ignore later
                // clicks.
                _boolNode = null;
                _mapper = null;
                _callbackRegistered = false;
                base.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        //=====================================================================
        // UI update worker
        //=====================================================================
        private void _updateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A run is cancelled when the node status could not be read; nothing on the control
            // changes.
            if (e.Cancelled)
            {
                return;
            }

            // A null node map means the control was never connected, so there is nothing to show.
            if (_nodeMap == null)
            {
                return;
            }

            try
            {
                _initializing = true;
                _skipCallback = true;
                _isUpdating = true;
                NodeStatus ns = (NodeStatus)e.Result;
            

                ControlNameLabel = ns.NodeDisplayName;

                if (ns.IsReadable)
                {
                    if (checkbox.IsChecked != ns.CurrentBooleanValue)
                    {
                        // The Checked handler is unhooked so that pushing the camera's value into
                        // the box does not write it straight back to the camera. Unchecked stays
                        // hooked, but _initializing is true here, so checkbox_Unchecked returns
                        // without writing.
                        checkbox.Checked -= checkbox_Checked;
                        checkbox.IsChecked = ns.CurrentBooleanValue;
                        checkbox.Checked += checkbox_Checked;
                    }
                }
                else
                {
                    checkbox.Checked -= checkbox_Checked;
                    checkbox.IsChecked = null;
                    checkbox.Checked += checkbox_Checked;
                }
                // Update the control status
                if (IsEditable && (!ns.IsImplemented || !ns.IsAvailable || !ns.IsReadable))
                {
                    IsEditable = false;
                    checkbox.IsEnabled = false;
                    return;
                }

                if (IsEditable && (!ns.IsWritable))
                {
                    IsEditable = false;
                    checkbox.IsEnabled = false;
                    return;
                }

                // The box is enabled again only when the node has become writable. While it stays
                // read-only, the box stays greyed out.
                if (IsEditable == false)
                {
                    if (ns.IsWritable)
                    {
                        IsEditable = true;
                        if (checkbox.IsEnabled == false)
                        {
                            checkbox.IsEnabled = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                Debug.WriteLine(string.Format("Problem retrieving new value from {0} node", _propertyToControl));
            }
            finally
            {
                _initializing = false;
                _skipCallback = false;
                _isUpdating = false;
            }

            // Finally the control updated, update the ui
            if (!Dispatcher.CheckAccess())
            {
                // For situations where the BackgroundWorker is updating the control, but not the control from which the event is called,  
                // we will need a mechanism to rotate the control to the correct dispatcher - rather than updating it from the dispatcher 
                // that handles the other control.
                Dispatcher.BeginInvoke(new Action(() => { Refresh(); }), System.Windows.Threading.DispatcherPriority.Background);
                return;
            }

            else
            {
                Refresh();
            }
        }
        //--------------------------------------------------------------------- 
        private void _updateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            INode node = e.Argument as INode;
            BackgroundWorker worker = sender as BackgroundWorker;

            // The node status is read on the worker thread so that a slow camera read does not
            // block the UI. The result is handed to _updateWorker_RunWorkerCompleted through
            // e.Result.
            NodeStatus ns = new NodeStatus(node, null, 2);
            if (ns.ExceptionObject != null)
            {
                // Node must be unavailable or unreadable
                e.Cancel = true;
                return;
            }

            string nodeValues = string.Format("Spinnaker Callback: Feature=\"{0}\"", ns.NodeName);
            nodeValues += string.Format(", Value=\"{0}\"", ns.CurrentStringValue);

            LogNodeCallback(log, ns.NodeName, nodeValues);
            e.Result = ns;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// Callback handler that runs when the node attached to the checkbox updates its value
        /// </summary>
        /// <param name="node">The node attached to the checkbox</param>
        private void boolNode_Updated(INode node)
        {
            // These flags are set while this control is writing to the node or loading its value,
            // so the node's own Updated event, raised by that write, does not start a worker and
            // echo the value back.
            if (_initializing || _skipCallback)
            {
                return;
            }

            if (_nodeMap == null)
            {
                return;
            }

            // Only one worker run happens at a time. A notification that arrives while one is
            // running is dropped, not queued; the next notification or timer tick picks up the
            // current value.
            if (_updateWorker.IsBusy || _isUpdating)
            {
                return;
            }

            // The node passed here becomes e.Argument in _updateWorker_DoWork, where it is read
            // off the UI thread.
            _updateWorker.RunWorkerAsync(node);
        }

        //=====================================================================
        // UpdateCheckBoxStatus
        //=====================================================================
        /// <summary>
        /// Changes the UI checkbox to match the value of the attached node
        /// </summary>
        /// <param name="node"> The node to copy the value from</param>
        private void UpdateCheckBoxStatus(IBool node)
        {
            _initializing = true;
            try
            {
                // Ensure that we can read the node
                if (node != null && node.IsReadable)
                {
                    _skipCallback = true;
                    // _skipCallback suppresses the Updated event that reading the value into the
                    // box could start.
                    checkbox.IsChecked = _boolNode.Value;
                    _skipCallback = false;
                }
            }
            catch (Exception)
            {
                // Failed to read the node
            }
            finally
            {
                _initializing = false;
            }
        }

        //=====================================================================
        // UpdateControlStatus
        //=====================================================================
        /// <summary>
        /// Checks to see if the control needs to become hidden/grayed out based on the status of the node it maps to.
        /// </summary>
        private void UpdateControlStatus()
        {
            try
            {
                // The node is looked up again by name each time, so its access mode reflects the
                // camera's current state.
                IValue node = _nodeMap.GetNode<IValue>(_propertyToControl);
                if (node == null)
                {
                    // A node that cannot be found leaves the box greyed out and not editable.
                    IsEditable = false;
                    checkbox.IsEnabled = false;
                    return;
                }
                if (!node.IsImplemented || !node.IsAvailable || !node.IsReadable)
                {
                    IsEditable = false;
                    checkbox.IsEnabled = false;
                    return;
                }

                if (!node.IsWritable)
                {
                    IsEditable = false;
                    checkbox.IsEnabled = false;
                    return;
                }
                IsEditable = true;

                // Make sure the control is enabled
                if (checkbox.IsEnabled == false)
                {
                    checkbox.IsEnabled = true;
                }
            }
            catch (Exception e)
            {
                Debug.Print("Problem updating Checkbox {0}: {1}", new object[] { _propertyToControl, e.Message });
            }
        }

        //=====================================================================
        // checkbox_PrerviewMouseLeftButtonDown
        //=====================================================================
        /// <summary>
        /// Supresses double clicks on the control. Causes errors if you don't.
        /// </summary>
        /// <param name="sender"> The control itself </param>
        /// <param name="e"> The parameters</param>
        private void checkbox_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The second press of a double click is marked handled, so the box toggles once per
            // click pair, and not twice in a row against the camera.
            if (e.ClickCount == 2)
            {
                e.Handled = true;
            }
        }

        //=====================================================================
        // timer_Tick
        //=====================================================================
        /// <summary>
        /// Called by the internal timer, refreshes the control
        /// </summary>
        /// <param name="sender">The control itself</param>
        /// <param name="e">Event parameters</param>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            Refresh();
        }

        //=====================================================================
        // checkbox_Checked
        //=====================================================================
        /// <summary>
        /// Called when the checkbox is clicked (becomes checked), sets the parent node's value to true
        /// </summary>
        /// <param name="sender"> The control itself</param>
        /// <param name="e">The event parameters</param>
        private void checkbox_Checked(object sender, RoutedEventArgs e)
        {
            if (_initializing || _boolNode == null)
            {
                return;
            }
            try
            {
                // The flag is raised before the write because the node's Updated event can fire
                // during the assignment; without it, the control would start a worker to read back
                // its own change.
                _skipCallback = true;
                // The change is logged and recorded for analytics before the write, so an entry
                // exists even when the camera rejects the value.
                LogNodeUpdateAction(log, _boolNode, true.ToString());
                AnalyticsNodeUpdateAction(analytics, _boolNode, true.ToString());
                _boolNode.Value = true;
                _skipCallback = false;
                // inform all dependant nodes that this node was updated
                if (_dependencyControlList != null && _dependencyControlList.Count > 0)
                {
                    _dependencyControlList.Refresh();
                }
            }
            catch (Exception)
            {
                Debug.WriteLine("There was a problem writting to {0} node in MELREMEXCheckBox", _propertyToControl);
                _skipCallback = false;
                Refresh();
            }
        }

        //=====================================================================
        // checkbox_Unchecked
        //=====================================================================
        /// <summary>
        /// Called when the checkbox is unclicked (becomes unchecked), sets the parent node's value to false
        /// </summary>
        /// <param name="sender"> The control itself</param>
        /// <param name="e">The event parameters</param>
        private void checkbox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_initializing || _boolNode == null)
            {
                return;
            }
            try
            {
                // The flag is raised before the write for the same reason as in checkbox_Checked:
                // it ignores the Updated event caused by this control's own write.
                _skipCallback = true;
                LogNodeUpdateAction(log, _boolNode, false.ToString());
                AnalyticsNodeUpdateAction(analytics, _boolNode, false.ToString());
                _boolNode.Value = false;
                _skipCallback = false;
                // inform all dependant nodes that this node was updated
                if (_dependencyControlList != null && _dependencyControlList.Count > 0)
                {
                    _dependencyControlList.Refresh();
                }
            }
            catch (Exception)
            {
                Debug.WriteLine("There was a problem writting to {0} node in MELREMEXCheckBox", _propertyToControl);
                _skipCallback = false;
                Refresh();
            }
        }

        //=====================================================================
        // Properties
        //=====================================================================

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
        /// <summary>
        /// Sets the Orientation of the content
        /// </summary>
        /// <param name="newOrientation">The new orientation from the enumeration</param>
        public void SetContentOrientation(Orientation newOrientation)
        {
            ContentOrientation = newOrientation;
        }
        /// <summary>
        /// Gets the Orientation of the content
        /// </summary>
        /// <returns>The Orientation enumeration type</returns>
        public Orientation GetContentOrientation()
        {
            return ContentOrientation;
        }
    }

}
