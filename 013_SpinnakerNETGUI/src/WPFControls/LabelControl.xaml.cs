using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;
using log4net;
using SpinnakerNET;


using SpinnakerNET.GenApi;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Resources;

namespace SpinnakerNET.GUI.WPFControls
{
    public class MyPointCollectionConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A new PointCollection is built on each conversion, so later changes to the source
            // collection are not reflected until the binding converts again.
            PointCollection pc = new PointCollection();

            // The binding source must be an ObservableCollection of Point; any other type throws
            // an InvalidCastException.
            var oc = (ObservableCollection<System.Windows.Point>)value;

            foreach (System.Windows.Point p in oc)
                pc.Add(p);

            return pc;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // The conversion is one-way; nothing is written back to the source.
            return null;
        }
    }
    public sealed partial class LabelControl : BaseClass
    {
        /*! 
         * \page WPFLabelNotes WPFLabelControl Notes
         * 
         * \section display_value_of_camera_property_Short Display a Value of a Camera Property
         * 
         * To use control for displaying a value of a camera property,
         * simply use Connect() to designate a camera property name to
         * link to the control.
         *
         * \sa HeadInitialization, Connect()
         *  
         * \section label_with_namelabel Use as a Label Control
         *
         * To display a text label without linking to camera properties,
         * use Connect \a nodename parameter as a null value and
         * use \a namelabel parameter for the label text.
         *
         * \sa Connect()
        */

        private static readonly ILog log = LogManager.GetLogger(typeof(LabelControl));

        /*!
         * Camera property node of the camera property designated in Connect()
         */
        private IValue _node = null;
        private IFloat _floatNode = null;
        private IInteger _integerNode = null;
        private IEnum _enumNode = null;
        private IString _stringNode = null;

        public delegate void ControlUpdated(INode node);

        public event ControlUpdated OnControlUpdated;

        private string _contentLabel = null;
        public string ContentLabel { 
            get { return _contentLabel; }
            set { _contentLabel = value; NotifyPropertyChanged("ContentLabel"); } }
        public System.Windows.Visibility ContentVisibility
        {
            get { return this.content.Visibility; }
            set { this.content.Visibility = value; }
        }

        private BackgroundWorker _updateWorker = null;
        private DateTime lastPollTime;

        private bool _disposed = false;
        private string _unit = "";

        /*!
           \class WPFLabelControl
           \brief WPF label control for a camera property.
           \version 1.0
           \date Sep 2014
         
           SpinView_WPF WPF label control for a camera property
           
           \sa WpfControlFactory::CreateLabelControl        
           */
        public LabelControl()
        {
            
            InitializeComponent();

            //set member values
            this._timer = new Timer();
            ContentLabel = "";
            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(_updateWorker_DoWork);
            _updateWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(_updateWorker_RunWorkerCompleted);
            // The poll clock starts at construction, so the first InvalidateNode call invalidates
            // only after one polling period has passed.
            lastPollTime = DateTime.Now;
            
        }
        /// <summary>
        /// The copy constructor connects to the same nodemap and node as the original before
        /// copying appearance settings, because Connect can itself set the name label and content
        /// visibility.
        /// </summary>
        internal LabelControl(LabelControl originalControl)
        {
            InitializeComponent();

            //set member values
            this._timer = new Timer();
            ContentLabel = "";
            _updateWorker = new BackgroundWorker();
            _updateWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(_updateWorker_DoWork);
            _updateWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(_updateWorker_RunWorkerCompleted);

  
            SetMapper(originalControl.GetMapper());
            Connect(originalControl.NodeMap, originalControl.GetNodeToControl(), originalControl.GetControlNameLabel());

            SetNameLabelBoldness(originalControl.NameLabelBoldness);
            SetVisibility(originalControl.GetVisibility());
            SetControlID(originalControl.GetControlID());
            SetMin(originalControl.GetMin());
            SetMax(originalControl.GetMax());
            SetControlNameLabel(originalControl.ControlNameLabel);
            SetNameLabelVisibility(originalControl.NameLabelVisibility);
            SetNameLabelBoldness(originalControl.GetNameLabelBoldness());
            try
            {
                // A tooltip failure is ignored so the copy is still created.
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
            // Content visibility is copied last so that it overrides the collapse Connect applies
            // in label mode.
            ContentVisibility = originalControl.ContentVisibility;

        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                }
                // Disconnect from all values
                Disconnect();

                // Indicate that this object has been disposed
                _disposed = true;
            }

            // Pass this destructor call up the chain if necessary
            base.Dispose(disposing);
        }

        public override void SetRefreshTime(int seconds)
        {
            _refreshTime = seconds;
            // A refresh time of zero or less leaves polling off, and the display then updates only
            // from node callbacks.
            if (this._refreshTime > 0)
            {
                try
                {
                    this._timer = new System.Windows.Forms.Timer();
                    // Timer.Interval is in milliseconds, and the stored value is used unchanged.
                    this._timer.Interval = this._refreshTime;
                    this._timer.Tick += new EventHandler(timer_Tick);
                    this._timer.Start();
                }
                catch (Exception)
                { }
            }
        }
       
        ///*!
        // * \brief Connect the control to a camera property node.  Establish callback to receive camera property node updates.
        // * \overload Connect()
        // * \param nodemap Camera nodemap of IValue type.
        // * \param nodename Name of camera property node to link this control with.
        // * \sa Disconnect(), UnregisterGeniCamCallback(), RegisterGeniCamCallback()
        //*/
        public override void Connect(INodeMap nodemap, string nodename, string namelabel = "")
        {
            // Only a non-null nodemap together with a non-empty node name links the control to a
            // camera property. Any other combination turns it into a plain text label that shows
            // namelabel.
            if (nodemap != null && nodename != null && nodename.Length > 0)
            {
                // Serial number and model name are read once and kept. A later Connect to another
                // node of the same control does not read them again.
                if (String.IsNullOrWhiteSpace(_serialNumber))
                {
                    //get the serialnumber from the nodmap
                    _serialNumber = RetrieveSerialNumber(nodemap);
                }

                if (String.IsNullOrWhiteSpace(_deviceModelName))
                {
                    //get the camera model name from the nodmap
                    _deviceModelName = RetrieveModelName(nodemap);
                }
                

                //------------------------------------------
                // get node for property
                //------------------------------------------
                try
                {
                    _node = nodemap.GetNode<IValue>(nodename);

                    // GetNode returns null for an unknown name. Throwing here routes that case
                    // into the catch below, which logs it, so an unknown node name does not stop
                    // Connect.
                    if (_node == null)
                    {
                        _featureAvailable = false;
                        throw new Exception("Feature not found");
                    }

                    //save member values
                    _nodeMap = nodemap;

                    //save enum_type
                    _propertyToControl = nodename;
                }
                catch (Exception e)
                {
                    log.Debug($"{FormattedSerialNumber}Problem accessing {nodename}.", e);
                }

                // _node stays null when lookup failed. The feature is then marked unavailable and
                // no callback is registered.
                if (_node != null)
                {
                    try
                    {
                        // _initializing is held true while the callback is registered and the
                        // first value is shown, and it is always reset in finally.
                        _initializing = true;

                        _nodeType = _node.GetType();
                        RegisterGeniCamCallback(nodemap, nodename, _node);
                        UpdateLabelDisplay(nodemap, nodename, _node);
                        this.SetToolTip(_node.ToolTip.ToString());
                        _featureAvailable = _node.IsImplemented;

                    }
                    catch (Exception e)
                    {
                        log.Debug($"{FormattedSerialNumber}Problem accessing {_propertyToControl} node.", e);
                        // A failure after the node was found is logged and then rethrown to the
                        // caller, unlike a failed lookup, which is only logged.
                        throw new Exception($"Problem accessing {_propertyToControl} node");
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
            else
            {
                ControlNameLabel = namelabel;
                SetControlNameLabel(_controlNameLabel);
                // In label mode the value text is collapsed so only the name shows.
                this.content.Visibility = System.Windows.Visibility.Collapsed;
                // Marked available so the label is not greyed out even though it has no node.
                _featureAvailable = true; //to prevent control from being grayed out
            }
        }

        public override void Disconnect()
        {
            try
            {
                // Callbacks are detached before the node references are cleared, because
                // unregistering needs the typed node fields. Any exception is swallowed so that
                // Dispose always completes.
                UnregisterGeniCamCallback(this.NodeMap, this.PropertyToControl, _node);

                _node = null;
                _floatNode = null;
                _integerNode = null;
                _boolNode = null;
                _mapper = null;
                this._nodeMap = null;

                base.Disconnect();
            }
            catch (Exception)
            { }
        }

        /*!
         * \brief This is called to remove a control callback to a node. This is used when a user picks a new camera or the app shutsdown and the control needs to be disconnted from the nodemap.
         * \param nodemap Camera nodemap
         * \param nodename Name of camera property node.
         * \param node Camera node handle
         * \brief This is called to unregister callbacks from a node property
         * \sa Connect() 
         */
        private void UnregisterGeniCamCallback(INodeMap nodemap, string nodename, IValue node)
        {
            // Nothing was registered when the control was never connected to a node, so there is
            // nothing to detach.
            if (nodemap == null || node == null)
            {
                return;
            }
                Type nodeType = node.GetType();
            if (nodeType == typeof(Float) && _floatNode != null && _callbackRegistered)
            {
                _floatNode.Updated -= new NodeEventHandler(LabelControlNode_Updated);
            }
            else if (nodeType == typeof (Integer) && _integerNode != null && _callbackRegistered)
            {
                _integerNode.Updated -= new NodeEventHandler(LabelControlNode_Updated);
            }
            else if (nodeType == typeof (BoolNode) && _boolNode != null && _callbackRegistered)
            {
                _boolNode.Updated -= new NodeEventHandler(LabelControlNode_Updated);
            }
            else if (nodeType == typeof (Enumeration) && _enumNode != null && _callbackRegistered)
            {
                _enumNode.Updated -= new NodeEventHandler(LabelControlNode_Updated);
            }
            else if (nodeType == typeof (StringNode) && _stringNode != null && _callbackRegistered)
            {
                _stringNode.Updated -= new NodeEventHandler(LabelControlNode_Updated);
            }
            else
            {
               //not a generic node
            }
        }

        /*!
         * \brief This is called to establish a control callback to a node. This is used when a user picks a new camera and the control needs to be connect to a node in the new camera's nodemap. 
         * \param nodemap Camera nodemap
         * \param nodename Name of camera property node.
         * \param node Camera node handle
         * \brief This is called to register callbacks from a node property
         * \sa Connect()
         */
        private void RegisterGeniCamCallback(INodeMap nodemap, string nodename, IValue node)
        {
            Type nodeType = node.GetType();
            if (nodeType == typeof(Float))
            {
                // The node is fetched again through its typed interface so that the typed field
                // holds the handle the handler is attached to. Unregister detaches from the same
                // field.
                _floatNode = nodemap.GetNode<IFloat>(nodename);
                _floatNode.Updated += new NodeEventHandler(LabelControlNode_Updated);
            }
            else if (nodeType == typeof(Integer) || nodeType == typeof(IntReg))
            {
                _integerNode = nodemap.GetNode<IInteger>(nodename);
                _integerNode.Updated += new NodeEventHandler(LabelControlNode_Updated);
            }
            else if (nodeType == typeof(BoolNode))
            {
                _boolNode = nodemap.GetNode<IBool>(nodename);
                _boolNode.Updated += new NodeEventHandler(LabelControlNode_Updated);
            }
            else if (nodeType == typeof(Enumeration))
            {
                _enumNode = nodemap.GetNode<Enumeration>(nodename);
                _enumNode.Updated += new NodeEventHandler(LabelControlNode_Updated);
            }
            else if (nodeType == typeof(StringNode))
            {
                _stringNode = nodemap.GetNode<StringNode>(nodename);
                _stringNode.Updated += new NodeEventHandler(LabelControlNode_Updated);
            }
            else
            {
                //not a generic node
            }
            // The flag is set even when the node type matched no branch. Unregister then finds no
            // typed field set and detaches nothing.
            _callbackRegistered = true;
        }

        internal override CameraControlCollection GetDependencyControls()
        {
            //Not used...only for label control.
            return null;
        }

        void timer_Tick(object sender, EventArgs e)
        {
            Refresh();
        }

        private void _updateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //-----------------------------------------------
            // update from camera node and after new value
            // is set, register the callback for the node
            //-----------------------------------------------
            _isUpdating = false;
            if (e.Cancelled)
                return;

            // The control may have been disconnected while the worker ran. In that case there is
            // no nodemap to read from, and the update is abandoned.
            if (_nodeMap == null)
            {
                return;
            }

            NodeStatus ns = null;
            try
            {
                _isUpdating = true;
                _initializing = true;

                ns = (NodeStatus)e.Result;

                if (ControlNameLabel != ns.NodeDisplayName)
                {
                    SetControlNameLabel(ns.NodeDisplayName);
                }

                if (_unit != ns.Unit)
                {
                    _unit = ns.Unit;
                }
                

                // The full display is rebuilt only when the node is readable and its string value
                // differs from what is already shown. This avoids redundant reformatting on
                // repeated callbacks with an unchanged value.
                if (ns.IsReadable && this.ContentLabel != ns.CurrentStringValue)
                {
                    UpdateLabelDisplay(this._nodeMap, _propertyToControl, _node);
                }

                if (OnControlUpdated != null)
                {
                    OnControlUpdated(ns.CurrentNode);
                }
            }
            catch (Exception ex)
            {
                //-----------------------------------------------------
                // exception trap just in case something goes wrong
                // updating the control from the camera
                //-----------------------------------------------------

                log.Debug($"{FormattedSerialNumber}Problem updating label for {_propertyToControl} node", ex);
            }
            finally
            {
                // These flags are cleared in finally so that a failed update cannot leave the
                // control permanently ignoring later node callbacks.
                _initializing = false;
                _isUpdating = false;
            }

            // The completion handler can be reached off the dispatcher thread. In that case the
            // refresh is posted at Background priority instead of touching WPF elements directly.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new System.Action(() => { Refresh(); }), System.Windows.Threading.DispatcherPriority.Background, null);
            }
            else
            {
                Refresh();
            }
           
        }

        private void _updateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            /**
             * Update to label control asynchronously. If the work is canceled, do not retrieve any information.
             * */
            _isUpdating = true;
            INode node = e.Argument as INode;

            BackgroundWorker worker = sender as BackgroundWorker;
            // NodeStatus collects the node's state off the UI thread. If that fails, the run is
            // marked cancelled, and the completion handler then leaves the display unchanged.
            NodeStatus ns = new NodeStatus(node, _mapper, 2);
            if (ns.ExceptionObject != null)
            {
                e.Cancel = true;
            }
            else
            {
                string callbackLog = $"Spinnaker Callback: Feature=\"{ns.NodeName}\"";
                if (ns.IsReadable)
                {
                    callbackLog += $", Value=\"{ns.CurrentValue}\"";
                }

                LogNodeCallback(log, ns.NodeName, callbackLog);
                e.Result = ns;
            }
        }

        private void LabelControlNode_Updated(INode node)
        {
            if (_nodeMap == null)
            {
                return;
            }
            /**
             * Only update the control if it is not updating from an UpdateControl event.
             * This is true when the value is out the work of the callback sequence.
             * */
            if (_updateWorker.IsBusy || _isUpdating)
                return;

            // The node status is built on the worker thread, so a slow camera read does not block
            // the callback thread. The result is applied in RunWorkerCompleted.
            _updateWorker.RunWorkerAsync(node);
        }

        private void UpdateLabelDisplay(INodeMap nodemap, string nodename, IValue node)
        {
            if (nodemap == null || nodename.Length == 0)
            {
                return;
            }
            //------------------------------------------------
            // update the display depending on node type
            //  Float
            //  Integer
            //  Enum
            //  Bool
            //------------------------------------------------
            Type nodeType = node.GetType();

            if (nodeType == typeof(Float))
            {
                if (_floatNode == null)
                {
                    _floatNode = nodemap.GetNode<IFloat>(nodename);
                }
                SetControlNameLabel(_floatNode.DisplayName);
                _unit = _floatNode.Unit;
                // The name and unit are updated even for an unreadable node, and the previous
                // value text is left in place.
                if (!_floatNode.IsReadable)
                {
                    return;
                }
                
                string stringValue = "";
                if (_mapper!=null){
                    // A mapper, when set, takes over formatting from the raw node value.
                    stringValue = _mapper.FormatNodeValueToString(_propertyToControl, "", this.DecimalPlaces);
                }else{
                    stringValue = NumericFormatter.FormatNumericToString(_floatNode.Value, DecimalPlaces);
                }
                // The unit is appended with a separating space only when it is non-empty. For
                // example, value "12.50" with unit "ms" gives "12.50 ms", and an empty unit gives
                // just "12.50".
                ContentLabel = stringValue + $"{((_unit.Length > 0) ? " " + _unit: "")}";
            }
            else if (nodeType == typeof(Integer) ||
                     nodeType == typeof(IntReg))
            {
                if (_integerNode == null)
                {
                    _integerNode = nodemap.GetNode<IInteger>(nodename);
                }
                this.SetControlNameLabel(_integerNode.DisplayName);
                if (!_integerNode.IsReadable)
                {
                    return;
                }
                if (_mapper != null)
                {
                    ContentLabel = _mapper.FormatNodeValueToString(_propertyToControl, "", 2);
                }
                else
                {
                    ContentLabel = _integerNode.Value.ToString();
                }
            }
            else
            {
                // Node types other than float and integer show a value only through the mapper.
                // Without a mapper, the previous text is kept.
                if (_node == null)
                {
                    _node = _nodeMap.GetNode<IValue>(nodename);
                }

                this.SetControlNameLabel(_node.DisplayName);

                if (!_node.IsReadable)
                {
                    return;
                }
                if (_mapper != null)
                {
                    ContentLabel = _mapper.FormatNodeValueToString(_propertyToControl, "", 2);
                }
            }
        }


        public void InvalidateNode()
        {
            TimeSpan ts = DateTime.Now - lastPollTime;
            if (_node!=null){
                // A PollingTime of -1 means the node sets no polling period, so a 2000 ms default
                // is used. With that default, calls within two seconds of the last invalidation
                // leave the cached value alone, and the first call after that forces a re-read.
                long pollingTime = _node.PollingTime == -1 ? 2000 : _node.PollingTime;
                if (ts.TotalMilliseconds > pollingTime)
                {
                    // Invalidate drops the cached node value so the next read goes to the camera,
                    // and the poll time is reset only when that happens.
                    _node.Invalidate();
                    lastPollTime = System.DateTime.Now;
                }
            }
        }

        /*!
         * \brief This method is called to refresh the control. It will update from camera and update the Avalon control.
         * \brief Use this method to refresh the control when the camera node has not be updated in the control.
         * \param  None
         * \code
                // Get current framerate
                lblGrabRate.Refresh();
         * \endcode
         * \sa cmdTemp_Click
        */
        public override void Refresh()
        {
            try
            {
                // _initializing marks this as a control-driven update while the display is
                // rewritten.
                _initializing = true;

                UpdateLabelDisplay(this._nodeMap, _propertyToControl, _node);
            }
            catch (Exception e)
            {
                log.Warn($"{FormattedSerialNumber}Problem retrieving new value from {_propertyToControl} node", e);
            }
            finally
            {
                _initializing = false;
            }
        }

    }
}
