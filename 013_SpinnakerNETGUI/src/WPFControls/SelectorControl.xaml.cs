/*
 * Shows one checkbox per entry of a camera enumeration node, each reflecting and toggling a
 * boolean node whose value depends on which entry is selected. The three-argument Connect resolves
 * both nodes and builds the checkboxes by temporarily stepping the enumeration through every
 * entry, then restores its original selection and subscribes to node updates. A checkbox click
 * selects its entry and writes the boolean. Node callbacks go to two BackgroundWorkers, and a
 * timer or Refresh re-reads every checkbox. The shared _skipCallback flag is raised while the
 * control writes the nodes itself, so its own writes are ignored by the update handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using system  = System;

using log4net;
using SpinnakerNET.GenApi;
using Visibility = System.Windows.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for SelectorControl.xaml
    /// </summary>
    public sealed partial class SelectorControl : BaseClass
    {
        /// <summary>
        /// Collapses the name label when its text is empty; Connect fills that text with the
        /// boolean node's display name.
        /// </summary>
        public override Visibility GetNameLabelVisibility()
        {
            if (controlLabel.Content.ToString().Length > 0)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }

        /// <summary>
        /// Null until the three-argument Connect has resolved the node.
        /// </summary>
        public IBool SelectorEnable
        {
            get
            {
                return _selectorEnableNode;
            }
        }
        public IEnum SelectorEntry
        {
            get
            {
                return _selectorEntryNode;
            }
        }

        /// <summary>
        /// Set while this control writes the nodes or refreshes checkboxes, so the Updated handlers
        /// return early instead of reacting to the control's own writes.
        /// </summary>
        private bool _skipCallback = false;
        private bool _disposed = false;
        private BackgroundWorker _selectorEntryNodeUpdateWorker;
        private BackgroundWorker _selectorEnableNodeUpdateWorker;
        private static readonly ILog log = LogManager.GetLogger(typeof(SelectorControl));
        private IBool _selectorEnableNode;
        private IEnum _selectorEntryNode;
        private INodeMap _nodemap;
        /// <summary>
        /// Each checkbox's Tag holds its enumeration entry. The list is created lazily on the first
        /// checkbox added in Connect.
        /// </summary>
        private List<CheckBox> _checkboxes;
        
        public SelectorControl()
        {
            InitializeComponent();
            // Only the enable worker has a RunWorkerCompleted handler, so only boolean-node
            // callbacks lead to a checkbox update.
            _selectorEntryNodeUpdateWorker = new BackgroundWorker();
            _selectorEntryNodeUpdateWorker.DoWork += new DoWorkEventHandler(selectorEntryNodeUpdateWorker_DoWork);

            _selectorEnableNodeUpdateWorker = new BackgroundWorker();
            _selectorEnableNodeUpdateWorker.DoWork += new DoWorkEventHandler(selectorEnableNodeUpdateWorker_DoWork);
            _selectorEnableNodeUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(selectorEnableNodeUpdateWorker_RunWorkerCompleted);
        }

        ~SelectorControl()
        {
            // The finalizer still detaches the node event handlers, so an undisposed control stops
            // receiving callbacks.
            Disconnect();
        }

        protected override void Dispose(bool disposing)
        {
            // The _disposed guard makes repeated Dispose calls detach the handlers only once,
            // while the base Dispose still runs on every call.
            if (!this._disposed)
            {
                if (disposing)
                {
                    this.Disconnect();
                }

                this._disposed = true;
            }
            base.Dispose(disposing);
        }

        public override void SetRefreshTime(int seconds)
        {
            _refreshTime = seconds;
            // A value of zero or less leaves no timer. Each positive call creates and starts
            // another timer whose ticks call Refresh, and any failure creating it is swallowed.
            if (_refreshTime > 0)
            {
                try
                {
                    _timer = new System.Windows.Forms.Timer();
                    _timer.Interval = _refreshTime;
                    _timer.Tick += new EventHandler(timer_Tick);
                    _timer.Start();
                }
                catch (Exception)
                {

                }
            }
        }

        public override void Refresh()
        {
            // With no changed node given, UpdateControlStatus sweeps every entry rather than only
            // the selected one.
            UpdateControlStatus();
        }

        public override void Connect(INodeMap nodemap, string nodename, string namelabel = "")
        {
            // This control needs two node names, so this overload always throws and callers must
            // use the three-argument Connect.
            throw new NotImplementedException(string.Format("See \"Connect(string EnableNode, string EntryNode, NodeMap nodemap)\"", ""));            
        }

        public void Connect(string EnableNode, string EntryNode, INodeMap nodemap)
        {
            if (nodemap == null)
            {
                log.Error("Nodemap object is null");
                throw new ArgumentNullException("Nodemap object is null");
            }
            // The serial number and model name are read from the nodemap only when still blank, so
            // an earlier Connect keeps its values for log prefixes.
            if (string.IsNullOrWhiteSpace(_serialNumber))
            {
                _serialNumber = RetrieveSerialNumber(nodemap);
            }
            if (string.IsNullOrWhiteSpace(_deviceModelName))
            {
                _deviceModelName = RetrieveModelName(nodemap);
            }
            if ((null == EnableNode) || EnableNode.Length == 0)
            {
                log.Error(string.Format("{0}Selector Enable Node string can not be null nor empty", FormattedSerialNumber));
                throw new ArgumentNullException("Selector Enable Node string can not be null nor empty");
            }
            if ((null == EntryNode) || EntryNode.Length == 0)
            {
                log.Error(string.Format("{0}Selector Entry Node string can not be null nor empty", FormattedSerialNumber));
                throw new ArgumentNullException("Selector Entry Node string can not be null nor empty");
            }
            // A missing or unimplemented node marks the feature unavailable. Any failure here,
            // including those thrown inside, is rethrown as one InvalidOperationException with the
            // serial-number prefix.
            try
            {
                _nodemap = nodemap;
                _selectorEnableNode = nodemap.GetNode<BoolNode>(EnableNode);
                if (null == _selectorEnableNode || !_selectorEnableNode.IsImplemented)
                {
                    _featureAvailable = false;
                    log.Debug(string.Format("{1}{0} is not implemented.", EnableNode, FormattedSerialNumber));
                    throw new InvalidOperationException(string.Format("{1}{0} is not implemented.", EnableNode, FormattedSerialNumber));
                }            
                _selectorEntryNode = nodemap.GetNode<Enumeration>(EntryNode);
                if (null == _selectorEntryNode || !_selectorEntryNode.IsImplemented)
                {
                    _featureAvailable = false;
                    log.Debug(string.Format("{1}{0} is not implemented.", EntryNode, FormattedSerialNumber));
                    throw new InvalidOperationException(string.Format("{1}{0} is not implemented.", EntryNode, FormattedSerialNumber));
                }
            }
            catch (Exception ex)
            {
                log.Debug(string.Format("{0}Problem creating Selector Control. {1}", FormattedSerialNumber, ex.Message));
                throw new InvalidOperationException(string.Format("{0}Problem creating Selector Control. {1}", FormattedSerialNumber, ex.Message));
            }
            try
            {
                _featureAvailable = true;
                controlLabel.Content = _selectorEnableNode.DisplayName;
                expander.Header = _selectorEnableNode.DisplayName;
                //
                //  Add checkboxes to stackpanels to show the selector status
                //
                long value = _selectorEntryNode.Value.Int;
                foreach(EnumEntry ev in _selectorEntryNode.Entries)
                {
                    CheckBox cBox = new CheckBox();
                    cBox.Content = ev.DisplayName;
                    // Each entry is selected in turn so the boolean node reports that entry's
                    // state. If entries A, B, C start with B selected, the loop leaves C selected
                    // until the restore sets B again.
                    if (_selectorEntryNode.IsWritable && _selectorEnableNode.IsReadable)
                    {
                        try
                        {
                            _selectorEntryNode.Value = (EnumValue)ev.Value;
                            cBox.IsChecked = _selectorEnableNode.Value;
                        }
                        catch (Exception)
                        {
                            // An entry whose selection or read fails gets no checkbox at all. When
                            // the nodes lack the needed access, the checkbox is still added but
                            // left unchecked.
                            continue;
                        }
                    }
                    cBox.Margin = new Thickness(3);
                    cBox.Tag = ev;
                    cBox.ToolTip = string.Format("Toggle {0}", ev.DisplayName);
                    cBox.Click += new RoutedEventHandler(checkbox_Click);
                    itemContainer.Children.Add(cBox);
                    if (null == _checkboxes)
                    {
                        _checkboxes = new List<CheckBox>();
                    }
                    _checkboxes.Add(cBox);
                }
                // Updated handlers are attached only after the sweep and the restore, so those
                // writes raise no callbacks into this control.
                RegisterInterfaceEvents();
                //
                //  Set the selector entry node back to the original value
                //
                try
                {
                    _selectorEntryNode.Value = (EnumValue)value;
                }
                catch (Exception ex)
                {
                    log.Warn(string.Format("{0}Problem updating node value.", FormattedSerialNumber), ex);
                }
                _selectorEntryNode.Updated += new NodeEventHandler(selectorEntryNode_Updated);
                _selectorEnableNode.Updated += new NodeEventHandler(selectorEnableNode_Updated);
                // Disconnect detaches the Updated handlers only after this flag is set.
                _callbackRegistered = true;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{0}Problem creating SelectorControl.", FormattedSerialNumber), ex);
                throw new Exception(string.Format("{1}Problem creating SelectorControl: {0}", ex.Message, FormattedSerialNumber));
            }
        }

        public override void Disconnect()
        {
            try
            {
                // Fresh delegates for the same instance method compare equal, so these removals
                // detach the handlers added in Connect. All errors here are swallowed, so
                // Disconnect can run from the finalizer or Dispose without throwing.
                if (null != _selectorEnableNode && _callbackRegistered)
                {
                    _selectorEnableNode.Updated -= new NodeEventHandler(selectorEnableNode_Updated);
                }
                if (null != _selectorEntryNode && _callbackRegistered)
                {
                    _selectorEntryNode.Updated -= new NodeEventHandler(selectorEntryNode_Updated);
                }
                _mapper = null;
                base.Disconnect();
            }
            catch (Exception)
            { }
        }

        void timer_Tick(object sender, EventArgs e)
        {
            Refresh();
        }

        private void selectorEnableNodeUpdateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The flag is raised while checkboxes are refreshed so any node events that follow
                // are ignored until the finally block clears it.
                _skipCallback = true;
                // The result is the NodeStatus built by the enable worker; its CurrentNode limits
                // the refresh to the selected entry's checkbox.
                NodeStatus ns = (NodeStatus)e.Result;
                UpdateControlStatus(ns.CurrentNode);
            }
            catch (Exception)
            {
                //leave selector status as is
            }
            finally
            {
                _skipCallback = false;
            }
        }

        void selectorEntryNodeUpdateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            INode n = e.Argument as INode;
            BackgroundWorker worker = sender as BackgroundWorker;
            // Builds a status snapshot of the node off the UI thread and logs the callback. The
            // snapshot is handed on as the worker's result.
            NodeStatus ns = new NodeStatus(n, null, 2);
            string message = string.Format("Spinnaker Callback: Feature=\"{0}\"", ns.NodeName);
            message += string.Format(", Value=\"{0}\"", ns.CurrentStringValue);
            LogNodeCallback(log, ns.NodeName, message);
            e.Result = ns;
        }

        void selectorEnableNodeUpdateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            INode n = e.Argument as INode;
            BackgroundWorker worker = sender as BackgroundWorker;
            // Same snapshot and logging as the entry worker. Here the result is consumed by the
            // completed handler on the UI thread.
            NodeStatus ns = new NodeStatus(n, null, 2);
            string message = string.Format("Spinnaker Callback: Feature=\"{0}\"", ns.NodeName);
            message += string.Format(", Value=\"{0}\"", ns.CurrentStringValue);
            LogNodeCallback(log, ns.NodeName, message);
            e.Result = ns;
        }

        void selectorEnableNode_Updated(INode node)
        {
            if (_skipCallback)
                return;
            // Callbacks are ignored while the base field _nodeMap is null.
            if (null == _nodeMap)
                return;
            // Callbacks arriving while an update is running are dropped, not queued.
            if (_selectorEnableNodeUpdateWorker.IsBusy)
                return;
            // Starting the worker through the dispatcher puts its completion on the UI thread.
            // IsBusy is checked again because another queued start may run first.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!_selectorEnableNodeUpdateWorker.IsBusy)
                    _selectorEnableNodeUpdateWorker.RunWorkerAsync(node);
            }));
        }

        void selectorEntryNode_Updated(INode node)
        {
            if (_skipCallback)
                return;
            if (null == _nodeMap)
                return;
            if (_selectorEntryNodeUpdateWorker.IsBusy)
                return;
            // Unlike the enable path, this starts the worker on the callback's own thread. It only
            // logs, so no checkbox changes come from it.
            _selectorEntryNodeUpdateWorker.RunWorkerAsync(node);
        }

        void checkbox_Click(object sender, RoutedEventArgs e)
        {
            _skipCallback = true;
            try
            {
                CheckBox cBox = sender as CheckBox;
                if (null == cBox)
                    throw new ArgumentNullException("Item is not a check box");
                // If either node is not writable, nothing is written and the checkbox keeps its
                // new clicked state.
                if (!_selectorEnableNode.IsWritable || !_selectorEntryNode.IsWritable)
                    return;
                EnumEntry ev = cBox.Tag as EnumEntry;
                _skipCallback = true;
                // The entry must be selected before the boolean is written, because the boolean
                // node applies to whichever entry is currently selected.
                _selectorEntryNode.Value = (EnumValue)ev.Value;
                _selectorEnableNode.Value = cBox.IsChecked.Value;
                _skipCallback = false;
            }
            catch (Exception)
            {
                //leave selector status as is
            }
            finally
            {
                _skipCallback = false;
            }
        }

        private void UpdateControlStatus(INode nodeChanged = null)
        {
            // If any of these access checks fails, no checkbox changes and only the flag is
            // cleared at the end.
            if (_selectorEnableNode.IsReadable &&
                _selectorEntryNode.IsWritable &&
                _selectorEntryNode.IsReadable)
            {
                _skipCallback = true;
                long value = _selectorEntryNode.Value.Int;
                // With a changed node given, only the checkbox whose entry symbol matches the
                // current selection is updated, and the enumeration is left untouched.
                if (null != nodeChanged)
                {
                    foreach(CheckBox cBox in _checkboxes)
                    {
                        EnumEntry ievTemp = cBox.Tag as EnumEntry;
                        if (null != ievTemp && ievTemp.Symbolic == _selectorEntryNode.Value.String)
                        {
                            try
                            {
                                cBox.IsChecked = _selectorEnableNode.Value;
                            }
                            catch (Exception)
                            { }
                            break;
                        }
                    }
                }
                else
                {
                    // A full sweep selects every entry to read its state, ignoring per-entry
                    // failures, then restores the selection saved above. A saved value of 2 is
                    // written back after the last entry.
                    foreach(CheckBox cBox in _checkboxes)
                    {
                        try
                        {
                            EnumEntry ievTemp = cBox.Tag as EnumEntry;
                            _selectorEntryNode.Value = (EnumValue)ievTemp.Value;
                            cBox.IsChecked = _selectorEnableNode.Value;
                        }
                        catch (Exception)
                        { }
                    }
                    try
                    {
                        _selectorEntryNode.Value = (EnumValue)value;
                    }
                    catch (Exception)
                    { }
                }
            }
            _skipCallback = false;
        }
    }
}
