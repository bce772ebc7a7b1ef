/*
 * Binds a WPF button to a GenApi command node and executes the command on click. Connect looks up
 * the node, requires its runtime type to be exactly Command, caches it, sets the label and
 * tooltip, updates the enabled state and subscribes to the node's Updated event. Each Updated
 * callback hands the node to a BackgroundWorker: DoWork builds a NodeStatus snapshot, and
 * RunWorkerCompleted applies availability and writability to IsEditable and IsButtonEnabled.
 * Disconnect unsubscribes and clears the cached node. The file also defines a ForEach extension
 * and an observable collection of controls that can be looked up by control ID or node name and
 * checked for duplicate IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using SpinnakerNET.GenApi;
using log4net;
using Visibility = System.Windows.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for ButtonControl.xaml
    /// </summary>
    public sealed partial class ButtonControl : BaseClass
    {
        /// <summary>
        /// Guards Dispose so that Disconnect runs only once per instance, even if Dispose is called
        /// again.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Initial text of ButtonLabel. Connect sets ControlNameLabel rather than this, so the text
        /// stays until SetButtonLabel or the setter changes it.
        /// </summary>
        private string _buttonLabel = "Execute";

        /// <summary>
        /// Set by UpdateControlValues during Connect and cleared by Disconnect. While it is null, a
        /// click does nothing and no Updated callback is registered.
        /// </summary>
        private SpinnakerNET.GenApi.ICommand _commandNode;

        bool _isButtonEnabled;
        /// <summary>
        /// Builds NodeStatus snapshots for node callbacks. node_Updated does not start it while it
        /// is busy, so callbacks that arrive during a run are dropped rather than queued.
        /// </summary>
        private System.ComponentModel.BackgroundWorker _updateWorker;
        private static readonly ILog log = LogManager.GetLogger(typeof(ButtonControl));
        /// <summary>
        /// Separate logger that receives a record each time the command is executed from the
        /// button.
        /// </summary>
        private static readonly ILog analytics = LogManager.GetLogger("Analytics");

        protected override void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                }

                // Disconnect from camera NodeMap
                this.Disconnect();

                _disposed = true;
            }


            // Called on every Dispose call, including repeated ones, even though Disconnect is
            // skipped after the first.
            base.Dispose(disposing);
        }

        public bool IsButtonEnabled
        {
            get
            {
                return _isButtonEnabled;
            }
            set
            {
                _isButtonEnabled = value;
                // Raised on every set, even when the value is unchanged, so bindings re-read the
                // value each time.
                NotifyPropertyChanged("IsButtonEnabled");
            }
        }

        public Visibility ButtonVisibility
        {
            get
            {
                // Reads straight from the button element, so a change made directly to the button
                // is reflected here without any notification.
                return button.Visibility;
            }
            set
            {
                button.Visibility = value;
                NotifyPropertyChanged("ButtonVisibility");
            }
        }

        public string ButtonLabel
        {
            get
            {
                return _buttonLabel;
            }
            set
            {
                _buttonLabel = value;
                NotifyPropertyChanged("ButtonLabel");
            }
        }

        public ButtonControl()
        {
            InitializeComponent();

            // Both constructors must wire the worker handlers, or node callbacks would run no work
            // and apply no results.
            this._updateWorker = new System.ComponentModel.BackgroundWorker();
            this._updateWorker.DoWork += _updateWorker_DoWork;
            this._updateWorker.RunWorkerCompleted += _updateWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Copies a control by connecting to the same node map and node, then copying mapper,
        /// layout, label, size and refresh settings. If Connect throws, construction fails and none
        /// of the later settings are copied.
        /// </summary>
        internal ButtonControl(ButtonControl originalControl)
        {
            InitializeComponent();

            this._updateWorker = new System.ComponentModel.BackgroundWorker();
            this._updateWorker.DoWork += _updateWorker_DoWork;
            this._updateWorker.RunWorkerCompleted += _updateWorker_RunWorkerCompleted;

            this.SetMapper(originalControl.GetMapper());
            this.Connect(originalControl.NodeMap, originalControl.GetNodeToControl(), originalControl.GetControlNameLabel());
            this.SetNameLabelBoldness(originalControl.NameLabelBoldness);
            this.SetVisibility(originalControl.ControlVisibility);
            this.SetControlID(originalControl.ControlID);

            this.SetMin(originalControl.GetMin());
            this.SetMax(originalControl.GetMax());

            this.SetControlNameLabel(originalControl.ControlNameLabel);
            this.SetNameLabelVisibility(originalControl.NameLabelVisibility);

            this.SetNameLabelBoldness(originalControl.GetNameLabelBoldness());

            // A failure while copying the tooltip is ignored so that the size, refresh and margin
            // settings are still copied.
            try
            {
                this.SetToolTip(originalControl.GetToolTip());
            }
            catch (Exception)
            { }
            this.SetMaximumControlSize(originalControl.GetMaximumControlSize());
            this.SetMinimumControlSize(originalControl.GetMinimumControlSize());
            this.SetControlHeight(originalControl.GetControlHeight());
            this.SetControlWidth(originalControl.GetControlWidth());

            this.SetRefreshTime(originalControl.GetRefreshTime());

            this.SetMargin(originalControl.GetMargin());
        }

        public void SetButtonLabel(String label)
        {
            this.ButtonLabel = label;
        }

        /// <summary>
        /// Re-reads the node synchronously on the calling thread instead of going through the
        /// background worker.
        /// </summary>
        public override void Refresh()
        {
            UpdateControlStatus();
        }

        public String GetButtonLabel()
        {
            return this.ButtonLabel;
        }

        public override void Connect(INodeMap nodemap, string nodename, string label = "")
        {
            _propertyToControl = nodename;
            _nodeMap = nodemap;

            // With a null map or an empty node name, only the fields above are stored and the
            // feature is marked unavailable; nothing is subscribed.
            if (nodemap != null && nodename.Length > 0)
            {
                // Serial number and model name are fetched only when not already known, so
                // reconnecting keeps the first values.
                if (string.IsNullOrWhiteSpace(_serialNumber))
                {
                    _serialNumber = RetrieveSerialNumber(nodemap);
                }
                if (string.IsNullOrWhiteSpace(_deviceModelName))
                {
                    _deviceModelName = RetrieveModelName(nodemap);
                }

                IValue _node;
                try
                {
                    _node = nodemap.GetNode<IValue>(nodename);
                    if (_node == null)
                    {
                        throw new Exception("Feature not found");
                    }

                    _nodeType = _node.GetType();

                    // Exact runtime type comparison, so a node whose type differs from Command in
                    // any way is rejected.
                    if (_nodeType != typeof(Command))
                    {
                        log.Error(String.Format("{1}{0} is not a command node!", nodename, FormattedSerialNumber));
                        throw new Exception(String.Format("{1}{0} is not a command node!", nodename, FormattedSerialNumber));
                    }

                    _featureAvailable = _node.IsImplemented;
                }
                catch (Exception ex)
                {
                    // On lookup failure the control is marked unavailable and UpdateControlStatus
                    // disables the button (it swallows its own errors) before the wrapped
                    // exception is rethrown to the caller.
                    log.Debug(String.Format("{2}Problem connecting to node {0} {1}!", nodename, ex.Message, FormattedSerialNumber));
                    _featureAvailable = false;
                    UpdateControlStatus();

                    throw new Exception(String.Format("Problem accessing {0} node. {1}", _propertyToControl, ex.Message));
                }

                // Held true during setup; the finally block clears it even when setup throws.
                _initializing = true;
                try
                {
                    try
                    {
                        // Order matters: UpdateControlValues caches _commandNode, and
                        // RegisterGenICamCallbacks subscribes only when that field is non-null.
                        UpdateControlValues(_nodeType, _nodeMap, _propertyToControl, label);
                        UpdateControlStatus();
                        RegisterGenICamCallbacks();
                    }
                    catch (Exception ex)
                    {
                        log.Error(String.Format("{2}Problem accessing {0} node. {1}", _propertyToControl, ex.Message, FormattedSerialNumber));
                        throw new Exception(String.Format("Problem accessing {0} node. {1}", _propertyToControl, ex.Message));
                    }
                }
                finally
                {
                    _initializing = false;
                }
            }
            else
            {
                _featureAvailable = false;
            }
        }

        public override void Disconnect()
        {
            try
            {
                // Unsubscribes before clearing the reference so the old node stops calling
                // node_Updated. Any exception here, including from base.Disconnect, is swallowed.
                if (_commandNode != null)
                {
                    _commandNode.Updated -= node_Updated;
                }

                _commandNode = null;
                base.Disconnect();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Maps node state to button state: a missing or unavailable node, or a node that is not
        /// writable, disables both flags; otherwise both become true. If the lookup throws (for
        /// example with no node map), the previous state is kept.
        /// </summary>
        private void UpdateControlStatus()
        {

            try
            {
                var _node = _nodeMap.GetNode<IValue>(_propertyToControl);

                if (_node == null || !_node.IsAvailable)
                {
                    IsEditable = false;
                    IsButtonEnabled = false;
                    return;
                }

                if (!_node.IsWritable)
                {
                    IsButtonEnabled = false;
                    IsEditable = false;
                    return;
                }
                IsEditable = true;
                // Checked first so PropertyChanged is not raised when the button is already
                // enabled.
                if (!IsButtonEnabled)
                {
                    IsButtonEnabled = true;
                }
            }
            catch (Exception)
            {

            }
        }

        private void UpdateControlValues(Type type, INodeMap nodemap, String nodename, String namelabel = "")
        {
            if (type == typeof(Command))
            {
                try
                {
                    _commandNode = nodemap.GetNode<SpinnakerNET.GenApi.ICommand>(nodename);
                }
                catch (Exception)
                {
                    // Returning here leaves _commandNode unchanged (null on a fresh connect), so
                    // no callback is registered later.
                    Console.Out.WriteLine(String.Format("Problem obtaining {0} from NodeMap.", nodename));
                    return;
                }

                // An empty label falls back to the node's display name; for example, label ""
                // gives DisplayName, while "Run" gives "Run".
                this.ControlNameLabel = (namelabel.Length == 0) ? _commandNode.DisplayName : namelabel;
                this.button.ToolTip = _commandNode.ToolTip;
            }
            else
            {
                log.Error(String.Format("{0}Unexpected control type for {1} node from Nodemap.", FormattedSerialNumber, nodename));
                throw new Exception(String.Format("Unexpected control type!"));
            }
        }

        private void RegisterGenICamCallbacks()
        {
            if (_commandNode != null)
            {
                _commandNode.Updated += node_Updated;
            }
        }

        private void _updateWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // DoWork cancels when NodeStatus captured an exception. Reading e.Result on a
            // cancelled run throws, so the handler returns first.
            if (e.Cancelled)
            {
                return;
            }

            if (_nodeMap == null) return;

            try
            {
                // While these flags are set, node_Updated ignores further callbacks and other code
                // sees the control as initializing. The finally block resets both.
                _isUpdating = true;
                _initializing = true;
                var node = (NodeStatus)e.Result;
                if (_controlNameLabel != node.NodeDisplayName)
                {
                    // Replaces ControlNameLabel with the node's display name whenever the two
                    // differ, including a label that was supplied to Connect.
                    this.ControlNameLabel = node.NodeDisplayName;
                }
                if (!node.IsAvailable)
                {
                    IsEditable = false;
                    IsButtonEnabled = false;
                    // This return still runs the finally block but skips the Refresh below. Only
                    // the writable path reaches Refresh.
                    return;
                }

                if (!node.IsWritable)
                {
                    IsButtonEnabled = false;
                    IsEditable = false;
                    return;
                }
                IsEditable = true;
                if (!IsButtonEnabled)
                {
                    IsButtonEnabled = true;
                }
            }
            catch (Exception ex)
            {
                log.Debug(String.Format("{1}There was a problem updating control status for \"{0}\"", _propertyToControl, FormattedSerialNumber), ex);
            }
            finally
            {
                _initializing = false;
                _isUpdating = false;
            }

            // Refresh queries the node again. When called off the UI thread, it is marshalled to
            // the dispatcher at background priority.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.Refresh();
                    }),
                    System.Windows.Threading.DispatcherPriority.Background);
            }
            else
            {
                Refresh();
            }
        }

        private void _updateWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // If the argument is not an INode, node is null. Each NodeStatus property read then
            // throws inside its own catch, which sets ExceptionObject and leads to cancellation
            // below.
            INode node = e.Argument as INode;

            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;

            NodeStatus nodeStatus = new NodeStatus(node);

            // Any exception captured while reading the node cancels the run, so the UI is not
            // updated from partial data.
            if (nodeStatus.ExceptionObject != null)
            {
                e.Cancel = true;
                return;
            }

            string loginfo = String.Format("Spinnaker Callback: Feature=\"{0}\"", nodeStatus.NodeName);
            loginfo += String.Format(", Value=\"{0}\"", nodeStatus.CurrentStringValue);
            LogNodeCallback(log, nodeStatus.NodeName, loginfo);
            // The snapshot becomes e.Result, which RunWorkerCompleted casts back to NodeStatus.
            e.Result = nodeStatus;
        }

        private void node_Updated(SpinnakerNET.GenApi.INode node)
        {
            if (_nodeMap == null) return;

            // Callbacks arriving while the worker runs or while a result is being applied are
            // discarded, not queued.
            if (_updateWorker.IsBusy || _isUpdating) return;

            _updateWorker.RunWorkerAsync(node);
        }

        public void PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marks double-clicks as handled so they stop routing to parent elements.
            e.Handled = true;
        }

        // on a click the command node is executed if it is writable
        private void button_Click(object sender, RoutedEventArgs e)
        {
            if (_commandNode != null)
            {
                try
                {
                    // Writability is read at click time, so a node that became read-only since the
                    // last status update shows the message box instead of executing.
                    if (_commandNode.IsWritable)
                    {
                        // Both log entries are written before Execute, so they appear even when
                        // Execute throws.
                        LogNodeUpdateAction(log, _commandNode, "Executed");
                        AnalyticsNodeUpdateAction(analytics, _commandNode, "Executed");
                        _commandNode.Execute();
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Command is currently not executable.");
                    }
                }
                catch (Exception ex)
                {
                    // Execution errors go only to the log; the user sees no message.
                    log.Error(String.Format("There was a problem executing {0}", _commandNode.Name), ex);
                }
            }
        }

        public override Orientation ContentOrientation
        {
            get
            {
                // Orientation is stored on rootLayout rather than in a field, so the setter raises
                // no property notification.
                return this.rootLayout.Orientation;
            }
            set
            {
                this.rootLayout.Orientation = value;
            }
        }

        public void SetContentOrientation(System.Windows.Controls.Orientation newOrientation)
        {
            this.ContentOrientation = newOrientation;
        }

        public Orientation GetContentOrientation()
        {
            return this.ContentOrientation;
        }

    }

    public static class ExtensionMethods
    {
        /// <summary>
        /// Runs the action eagerly over each item in order; CameraControlCollection.Refresh uses it
        /// to refresh every control.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (T item in enumerable)
            {
                action(item);
            }
        }
    }

    public class CameraControlCollection : System.Collections.ObjectModel.ObservableCollection<BaseClass>
    {
        public void Refresh()
        {
            this.ForEach(x => x.Refresh());
        }

        /// <summary>
        /// Matches by control ID, not by reference. First throws when nothing matches, and that
        /// exception is turned into false. Controls with a null ID never match.
        /// </summary>
        public bool Contains(BaseClass control)
        {
            try
            {
                BaseClass obj = this.First(x => x.GetControlID() != null && x.GetControlID().Equals(control.GetControlID()));
                if (obj != null)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public BaseClass FindControlByControlID(String name)
        {
            // Uses First, so it throws InvalidOperationException when no control has the given ID,
            // unlike Contains.
            BaseClass obj = this.First(x => x.GetControlID() != null && x.GetControlID().Equals(name));
            return obj;
        }

        public List<BaseClass> FindControlByNodeName(String nodeName)
        {
            try
            {
                // Returns an empty list when no control matches. If any comparison throws, such as
                // a control returning a null node name, the message goes to the console and null
                // is returned.
                return this.Where(x => x.GetNodeToControl().Equals(nodeName)).ToList();
            }
            catch (Exception ex)
            {
                Console.Out.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Compares every non-empty ID against all other controls and throws on the first duplicate
        /// found. For example, IDs "A", "B", "A" throw at i=0, j=2 with "Duplicated ControlID for
        /// A"; null or empty IDs are skipped as the outer value.
        /// </summary>
        internal void CheckDuplicatedControlID()
        {
            for (int i = 0; i < Count; i++)
            {
                String id = this[i].GetControlID();
                if (id != null && id.Length > 0)
                {
                    for (int j = 0; j < Count; j++)
                    {
                        if (i == j)
                            continue;
                        if (id.Equals(this[j].GetControlID()))
                        {
                            throw new InvalidOperationException(String.Format("Duplicated ControlID for {0}", id));
                        }
                    }
                }
            }
        }
    }
}
