/*
 * Provides the shared base for WPF camera-feature controls. BaseClass holds the node map, the name
 * of the node being shown, and label, size and editability settings, and it raises PropertyChanged
 * so XAML bindings can follow them; derived controls supply Connect, Refresh and node-specific
 * checks. Device removal is detected by registering an InterfaceEventListener on every interface
 * of a system object and interface list that are static, so all controls share them, and
 * Disconnect on any control clears them for all the rest. A removal event whose serial number
 * matches the one read from the node map disables the control on its dispatcher thread. Helpers
 * read serial and model names, turn a node's value into text, write log4net and analytics records,
 * and build "0.##"-style number formats; LabelBoldnessConverter turns a bool binding into a font
 * weight.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using log4net;
using log4net.Core;
using SpinnakerNET.GenApi;
using INode = SpinnakerNET.GenApi.INode;
using Timer = System.Windows.Forms.Timer;
using Visibility = System.Windows.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Builds a custom format of "0." followed by one "#" per requested decimal place, so at least
    /// one integer digit always shows and trailing fractional zeros are dropped; BaseClass has a
    /// parallel set of protected static overloads.
    /// </summary>
    internal class NumericFormatter
    {
        internal static string FormatNumericToString(float input, int decimalPlaces)
        {
            // Example: decimalPlaces 2 gives "0.##", so 3.14159 formats as "3.14" and 2.5 as
            // "2.5". A zero or negative count adds no "#" and leaves the format as "0.".
            string formattedString = "0.";
            for (int i = 0; i < decimalPlaces; i++)
            {
                formattedString += "#";
            }

            // ToString with a format uses the current culture, so the decimal separator may be a
            // comma rather than a point.
            return input.ToString(formattedString);
        }

        internal static string FormatNumericToString(double input, int decimalPlaces)
        {
            string formattedString = "0.";
            for (int i = 0; i < decimalPlaces; i++)
            {
                formattedString += "#";
            }

            return input.ToString(formattedString);
        }

        /// <summary>
        /// Integral inputs have no fraction for the "#" placeholders to show, so 42 formats as "42"
        /// whatever decimalPlaces is.
        /// </summary>
        internal static string FormatNumericToString(long input, int decimalPlaces)
        {
            string formattedString = "0.";
            for (int i = 0; i < decimalPlaces; i++)
            {
                formattedString += "#";
            }

            return input.ToString(formattedString);
        }

        internal static string FormatNumericToString(uint input, int decimalPlaces)
        {
            string formattedString = "0.";
            for (int i = 0; i < decimalPlaces; i++)
            {
                formattedString += "#";
            }

            return input.ToString(formattedString);
        }
    }

    /// <summary>
    ///     This class provides the general methods that both categories and other controls inherit
    /// </summary>
    public abstract class BaseClass : UserControl, ICameraControl, INotifyPropertyChanged, IDisposable
    {
        // Set default datatype
        internal Type _nodeType = typeof(Integer); 

        // The property/node to control
        internal string _propertyToControl = string.Empty;

        // Internal refresh time.
        internal int _refreshTime = 0;

        // Flag to tell if control is currently initializing.
        internal bool _initializing = false;

        // Flag to tell if the feature is currently available in the camera.
        internal bool _featureAvailable = false;

        // ID to identify control
        internal string _controlID = string.Empty;

        // Flag to tell if the callback has been registered
        internal bool _callbackRegistered = false;

        // Flag to tell if the interface has the event handler registered
        internal bool _interfaceEventRegistered = false;

        /// <summary>
        /// Backing store for DecimalPlaces; 2 is the default until SetDecimalPlaces or the property
        /// changes it.
        /// </summary>
        private int _decimalPlaces = 2;

        /// <summary>
        /// Set by Dispose(bool) so that only the first dispose call runs Disconnect.
        /// </summary>
        private bool _disposed = false;

        protected BaseClass()
        {
        }

        /// <summary>
        /// Default name label text until SetControlNameLabel or ControlNameLabel replaces it.
        /// </summary>
        internal string _controlNameLabel = "Label";

        internal bool _nameLabelBoldness = false;

        internal Visibility _nameLabelVisibility = Visibility.Visible;

        internal bool _isUpdating = false;

        /// <summary>
        /// Optional; when set, ToString formats values through it and Disconnect disconnects it and
        /// drops it.
        /// </summary>
        internal IMapper _mapper;

        /// <summary>
        /// Disconnect sets this to null; RegisterInterfaceEvents and ToString read it, so it must
        /// be set before they are called for them to do useful work.
        /// </summary>
        internal INodeMap _nodeMap;

        /// <summary>
        /// Static, so a single ManagedSystem is shared by every control in the process;
        /// RegisterInterfaceEvents creates it on first use, and Disconnect and
        /// UnregisterInterfaceEvents set it to null for everyone.
        /// </summary>
        internal static IManagedSystem _system;

        /// <summary>
        /// Static interface list taken once from _system and shared by every control; Disconnect
        /// disposes each entry and sets the list to null, so the next registration fetches it
        /// again.
        /// </summary>
        internal static List<IManagedInterface> _infList;

        /// <summary>
        /// Per-control listener whose DeviceRemovalHandler routes removal events to
        /// OnDeviceRemoval.
        /// </summary>
        internal InterfaceEventListener _eventListener;

        /// <summary>
        /// Serial number as text, compared against removal events; RegisterInterfaceEvents fills it
        /// from the node map if it is empty.
        /// </summary>
        internal string _serialNumber;

        /// <summary>
        /// Overwritten on every read of FormattedSerialNumber.
        /// </summary>
        internal string _formattedSerialNumber;

        internal string _deviceModelName;

        internal IBool _boolNode;

        internal Timer _timer;

        /// <summary>
        /// Controls that depend on this one; this class sets it only through
        /// AssignDependencyControls.
        /// </summary>
        internal CameraControlCollection _dependencyControlList;

        /// <summary>
        /// IDs of dependent controls, built lazily by DependencyStringList.
        /// </summary>
        internal List<string> _dependencyStringList;

        internal bool _isEditable;

        internal string _tooltip;

        public virtual INodeMap NodeMap
        {
            get { return _nodeMap; }
        }

        public virtual Type GenICamNodeType
        {
            get { return _nodeType; }
        }

        public virtual string PropertyToControl
        {
            get { return _propertyToControl; }
        }

        /// <summary>
        /// The base orientation is fixed at Horizontal and the setter discards its value; a derived
        /// control must override both accessors to make orientation settable.
        /// </summary>
        public virtual Orientation ContentOrientation
        {
            get { return Orientation.Horizontal; }
            set {}
        }

        /// <summary>
        /// Raises PropertyChanged even when the value is unchanged, unlike NameLabelBoldness, which
        /// notifies only on a real change.
        /// </summary>
        public virtual string ControlNameLabel
        {
            get { return _controlNameLabel; }
            set
            {
                _controlNameLabel = value;
                NotifyPropertyChanged("ControlNameLabel");
            }
        }

        public virtual string ControlToolTip
        {
            get { return _tooltip; }
            set
            {
                _tooltip = value;
                NotifyPropertyChanged("ControlToolTip");
            }
        }

        public virtual bool NameLabelBoldness
        {
            get { return _nameLabelBoldness; }
            set
            {
                if (_nameLabelBoldness != value)
                {
                    _nameLabelBoldness = value;
                    NotifyPropertyChanged("NameLabelBoldness");
                }
            }
        }

        public virtual Visibility NameLabelVisibility
        {
            get
            {
                return _nameLabelVisibility;
            }
            set
            {
                _nameLabelVisibility = value;
                NotifyPropertyChanged("NameLabelVisibility");
            }
        }

        /// <summary>
        /// Wraps the UIElement Visibility property so that bindings on ControlVisibility are
        /// notified when it changes through here; setting Visibility directly does not raise this
        /// notification.
        /// </summary>
        public virtual Visibility ControlVisibility
        {
            get
            {
                return Visibility;
            }
            set
            {
                Visibility = value;
                NotifyPropertyChanged("ControlVisibility");
            }
        }

        /// <summary>
        /// Writes the same WPF MinWidth and MinHeight as SetMinimumControlSize, so either route has
        /// the same effect.
        /// </summary>
        public virtual Size MinControlSize
        {
            get
            {
                return new Size(MinWidth, MinHeight);
            }
            set
            {
                MinWidth = value.Width;
                MinHeight = value.Height;
            }
        }

        public virtual Size MaxControlSize
        {
            get
            {
                return new Size(MaxWidth, MaxHeight);
            }
            set
            {
                MaxWidth = value.Width;
                MaxHeight = value.Height;
            }
        }

        public virtual string ControlID
        {
            get
            {
                return _controlID;
            }
            set
            {
                _controlID = value;
            }
        }

        /// <summary>
        /// Built once, on first read, from the IDs of _dependencyControlList and then cached, so
        /// later changes to that collection are not reflected. If the collection is still null on
        /// that first read, an empty list is cached, and AssignDependencyControls then treats the
        /// control as having no dependencies.
        /// </summary>
        public virtual List<string> DependencyStringList
        {
            get
            {
                if (_dependencyStringList == null)
                {
                    _dependencyStringList = new List<string>();

                    if (_dependencyControlList != null)
                    {
                        // Each item is cast to BaseClass, so the collection must hold only
                        // BaseClass-derived controls or the cast throws.
                        foreach (BaseClass control in _dependencyControlList)
                        {
                            _dependencyStringList.Add(control.GetControlID());
                        }
                    }
                }

                return _dependencyStringList;
            }
        }

        /// <summary>
        /// Stored without validation or notification; SetRefreshTime writes the same field.
        /// </summary>
        public virtual int RefreshTime
        {
            get
            {
                return _refreshTime;
            }
            set
            {
                _refreshTime = value;
            }
        }

        public abstract void Refresh();

        public abstract void Connect(INodeMap nodemap, string nodename, string namelabel = "");

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The finalizer tries to detach the interface listener, then calls Dispose(false), which
        /// only marks the object as disposed and skips Disconnect, as the dispose pattern does for
        /// the finalizer path.
        /// </summary>
        ~BaseClass()
        {
            UnregisterInterfaceEvents();

            Dispose(false);
        }

        /// <summary>
        /// The null check skips raising the event when nothing has subscribed.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Runs Disconnect through Dispose(true), then suppresses finalization so the finalizer's
        /// unregister and Dispose(false) do not run later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Tells if the control is editable or not
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }
            // Both names are raised because IsNotEditable reads the same field, so bindings to
            // either property must re-read it.
            set
            {
                _isEditable = value;
                NotifyPropertyChanged("IsNotEditable");
                NotifyPropertyChanged("IsEditable");
            }
        }

        /// <summary>
        ///     Tells if the control is editable or not (opposite of IsEditable)
        /// </summary>
        public bool IsNotEditable
        {
            // True only when the control is not editable and NodeIsMeantForControl agrees. The
            // base check always returns true, so here this is simply the inverse of IsEditable
            // unless a derived control overrides that check.
            get
            {
                if (_isEditable || !NodeIsMeantForControl())
                {
                    return false;
                }
                return true;
            }
            // Stores the inverse in the shared field, so setting IsNotEditable to true makes
            // IsEditable false.
            set
            {
                _isEditable = !value;
                NotifyPropertyChanged("IsEditable");
                NotifyPropertyChanged("IsNotEditable");
            }
        }

        /// <summary>
        /// Example: serial "1234" gives "[SN:1234] " with a trailing space so it can prefix a log
        /// message directly; a null or empty serial gives "".
        /// </summary>
        protected string FormattedSerialNumber
        {
            get
            {
                if (!string.IsNullOrEmpty(_serialNumber))
                {
                    _formattedSerialNumber = string.Format("[SN:{0}] ", _serialNumber);
                }
                else
                {
                    _formattedSerialNumber = "";
                }
                return _formattedSerialNumber;
            }
        }


        /// <summary>
        ///     Used to dispose of managed and unamanaged resources
        /// </summary>
        /// <param name="disposing">false if called by the finalizer, true if called by Dispose()</param>
        protected virtual void Dispose(bool disposing)
        {
            // The guard makes Dispose idempotent: only the first call does any work.
            if (!_disposed)
            {
                // Only an explicit Dispose disconnects; the finalizer path skips this.
                if (disposing)
                {
                    Disconnect();
                }
                _disposed = true;
            }
        }

        /// <summary>
        ///     Searches the provided nodemap for the serial number
        /// </summary>
        /// <param name="nodemap">Nodemap to search</param>
        /// <returns>Serial number from nodemap, an empty string if not found</returns>
        public static string RetrieveSerialNumber(INodeMap nodemap)
        {
            // A null node, an unavailable or unreadable node, or any exception (including one from
            // a null nodemap) leaves the result as "", so callers never see an exception from this
            // method.
            string serialNumberFromNodemap = "";

            try
            {
                var valueNode = nodemap.GetNode<StringReg>("DeviceSerialNumber");
                if (valueNode != null && valueNode.IsAvailable && valueNode.IsReadable)
                {
                    serialNumberFromNodemap = valueNode.Value;
                }
            }
            catch
            {
            }

            return serialNumberFromNodemap;
        }

        /// <summary>
        ///     Searches the provided nodemap for the model name
        /// </summary>
        /// <param name="nodemap">Nodemap to search</param>
        /// <returns>Model name from nodemap, empty string if not found</returns>
        public static string RetrieveModelName(INodeMap nodemap)
        {
            // Same fallback as RetrieveSerialNumber: any failure yields "".
            string modelName = "";

            try
            {
                var valueNode = nodemap.GetNode<StringReg>("DeviceModelName");
                if (valueNode != null && valueNode.IsAvailable && valueNode.IsReadable)
                {
                    modelName = valueNode.Value;
                }
            }
            catch
            {
            }

            return modelName;
        }

        #region meant for / node map must be connected for this to work

        /// <summary>
        ///     Tells if a selected node is meant for a certain control
        /// </summary>
        protected virtual bool NodeIsMeantForControl()
        {
            // All child objects must override this way of checking node association.
            try
            {
                // The base accepts every node; IsNotEditable depends on this answer, so derived
                // controls narrow it by overriding the method.
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }
        #endregion

        #region Name Label Visibility Properties

        /// <summary>
        ///     Sets visibility of name label
        /// </summary>
        /// <param name="visibility">desired visibility state</param>
        public virtual void SetNameLabelVisibility(Visibility visibility)
        {
            NameLabelVisibility = visibility;
        }

        /// <summary>
        ///     Gets visibility of name label
        /// </summary>
        /// <returns>visibility of name label</returns>
        public virtual Visibility GetNameLabelVisibility()
        {
            return NameLabelVisibility;
        }

        #endregion

        #region Interface Event Registration

        /// <summary>
        /// Attaches this control's listener to every interface of the shared system so that
        /// device-removal events reach OnDeviceRemoval. Once a pass succeeds,
        /// _interfaceEventRegistered makes later calls return at once.
        /// </summary>
        public virtual void RegisterInterfaceEvents()
        {
            if (_interfaceEventRegistered)
            {
                return;
            }
            
            IString node;
            try
            {
                // If the node map exposes an InterfaceID node, the method returns without
                // registering. An exception from this lookup is only written to debug output, and
                // registration continues.
                node =_nodeMap.GetNode<IString>("InterfaceID");
                if (node != null)
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }

            try
            {
                // The serial is read only when none is stored yet. If the read yields "",
                // registration still proceeds, but no removal event can match an empty string.
                if (string.IsNullOrEmpty(_serialNumber))
                {
                    _serialNumber = RetrieveSerialNumber(_nodeMap);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return;
            }
            
            try
            {
                _eventListener = new InterfaceEventListener();
                _eventListener.DeviceRemovalHandler += OnDeviceRemoval;

                // The shared system and interface list are created by whichever control registers
                // first, and every later control reuses them.
                if (_system == null)
                {
                    _system = new ManagedSystem();
                }


                if (_infList == null)
                {
                    _infList = _system.GetInterfaces();
                }

                foreach (IManagedInterface inf in _infList)
                {
                    inf.RegisterEventHandler(_eventListener);
                }

                // The flag is set only after every interface has accepted the listener; on an
                // exception it stays false, so a later call creates a new listener and tries
                // again.
                _interfaceEventRegistered = true;
            }
            catch (Exception e)
            {
                Debug.Print("Problem registering interface event for {0}: {1}", PropertyToControl, e.Message);
            }
        }

        /// <summary>
        /// Detaches this control's listener, but only when _callbackRegistered is also set;
        /// otherwise the flag and the listener are left as they are. Unless an exception occurs,
        /// the shared _system is then set to null for every control.
        /// </summary>
        public virtual void UnregisterInterfaceEvents()
        {
            if (!_interfaceEventRegistered)
            {
                return;
            }

            try
            {
                if (_callbackRegistered && _eventListener != null && _system != null)
                {
                    // Interfaces are fetched afresh from _system rather than taken from the cached
                    // _infList.
                    foreach (IManagedInterface inf in _system.GetInterfaces())
                    {
                        inf.UnregisterEventHandler(_eventListener);
                    }

                    if (_eventListener != null)
                    {
                        _eventListener.DeviceRemovalHandler -= OnDeviceRemoval;
                        _eventListener = null;
                    }

                    _interfaceEventRegistered = false;
                }

                if (_system != null)
                {
                    _system = null;
                }
            }
            catch (Exception e)
            {
                Debug.Print("Problem unregistering interface event for {0}: {1}", PropertyToControl, e.Message);
            }
        }

        /// <summary>
        /// Events carry a numeric serial, which is compared as decimal text: 12345678 matches only
        /// a stored "12345678" exactly, with no leading zeros or whitespace.
        /// </summary>
        protected virtual void OnDeviceRemoval(ulong serialNumber)
        {
            string serialNumberString = serialNumber.ToString();
            try
            {
                if (serialNumberString == _serialNumber)
                {
                    // BeginInvoke queues the change onto the control's dispatcher thread, because
                    // WPF dependency objects must be changed on the thread that owns them, and it
                    // returns without waiting.
                    Dispatcher.BeginInvoke(new ThreadStart(() =>
                    {
                        IsEnabled = false;
                    }));                    
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }
        #endregion

        #region Set and Get Methods

        /// <summary>
        ///     Used to set the control's tooltip label
        /// </summary>
        public virtual void SetToolTip(string tooltip)
        {
            ControlToolTip = tooltip;
        }

        /// <summary>
        ///     Used to set the control's name label
        /// </summary>
        public virtual void SetControlNameLabel(string nameLabel)
        {
            ControlNameLabel = nameLabel;
        }

        /// <summary>
        ///     Used to set boldness of name label. Sets label to bold if set to true
        /// </summary>
        /// <param name="status">default = false; true sets name label to bold</param>
        public virtual void SetNameLabelBoldness(bool status)
        {
            NameLabelBoldness = status;
        }

        internal virtual void SetMapper(IMapper mapper)
        {
            _mapper = mapper;
        }

        internal virtual IMapper GetMapper()
        {
            return _mapper;
        }

        /// <summary>
        ///     Gets the name of the node being controlled
        /// </summary>
        public virtual string GetNodeToControl()
        {
            return _propertyToControl;
        }

        /// <summary>
        ///     Gets the boldness of name label
        /// </summary>
        public virtual bool GetNameLabelBoldness()
        {
            return NameLabelBoldness;
        }

        /// <summary>
        ///     Sets margin of control
        /// </summary>
        public virtual void SetMargin(Thickness margin)
        {
            Margin = margin;
        }

        /// <summary>
        ///     Gets margin of control
        /// </summary>
        public virtual Thickness GetMargin()
        {
            return Margin;
        }

        /// <summary>
        ///     Sets visibility of control
        /// </summary>
        public virtual void SetVisibility(Visibility visibility)
        {
            ControlVisibility = visibility;
        }

        /// <summary>
        ///     Sets minimum size of control
        /// </summary>
        public virtual void SetMinimumControlSize(Size newSize)
        {
            MinHeight = newSize.Height;
            MinWidth = newSize.Width;
        }

        /// <summary>
        ///     Sets maximum size of control
        /// </summary>
        public virtual void SetMaximumControlSize(Size newSize)
        {
            MaxHeight = newSize.Height;
            MaxWidth = newSize.Width;
        }

        /// <summary>
        ///     Sets size of control
        /// </summary>
        public virtual void SetControlSize(Size newSize)
        {
            Width = newSize.Width;
            Height = newSize.Height;
        }

        /// <summary>
        ///     Sets new control width
        /// </summary>
        public virtual void SetControlWidth(double width)
        {
            Width = width;
        }

        /// <summary>
        ///     Sets new control height
        /// </summary>
        public virtual void SetControlHeight(double height)
        {
            Height = height;
        }

        /// <summary>
        ///     Sets identifier of this control
        /// </summary>
        public virtual void SetControlID(string id)
        {
            // Writes the field directly, as the ControlID setter does; no PropertyChanged event is
            // raised.
            _controlID = id;
        }

        /// <summary>
        ///     Sets minimum value of control
        /// </summary>
        public virtual void SetMin(double min)
        {
        }

        /// <summary>
        ///     Sets new maximum value for control
        /// </summary>
        public virtual void SetMax(double max)
        {
        }

        /// <summary>
        ///     Sets the refresh time for control
        /// </summary>
        public virtual void SetRefreshTime(int seconds)
        {
            // Stored without conversion or validation, in the same field as RefreshTime.
            _refreshTime = seconds;
        }

        /// <summary>
        ///     This method assigns camera controls that depend on this control.
        /// </summary>
        public virtual void AssignDependencyControls(CameraControlCollection controlList)
        {
            // Does nothing unless _dependencyStringList already holds IDs, so that list must be
            // filled before this call for the collection to be kept.
            if (_dependencyStringList == null || _dependencyStringList.Count == 0)
            {
                return;
            }

            try
            {
                _dependencyControlList = controlList;
            }
            catch (Exception)
            {                
            }
        }

        /// <summary>
        ///     Gets minimum possible value from control
        /// </summary>
        public virtual double GetMin()
        {
            // Base default of 0 for controls without a range; GetMax returns the same, and SetMin
            // and SetMax do nothing here.
            return 0;
        }

        /// <summary>
        ///     Gets maximum possible value from control
        /// </summary>
        public virtual double GetMax()
        {
            return 0;
        }

        /// <summary>
        ///     Gets tooltip from control
        /// </summary>
        public virtual string GetToolTip()
        {
            return _tooltip;
        }

        /// <summary>
        ///     Gets name label of control
        /// </summary>
        public virtual string GetControlNameLabel()
        {
            return _controlNameLabel;
        }

        /// <summary>
        ///     Gets visibility state of control
        /// </summary>
        public virtual Visibility GetVisibility()
        {
            return ControlVisibility;
        }

        /// <summary>
        ///     Gets minimum possible control size
        /// </summary>
        public virtual Size GetMinimumControlSize()
        {
            return new Size(MinWidth, MinHeight);
        }

        /// <summary>
        ///     Gets maximum possible control size
        /// </summary>
        public virtual Size GetMaximumControlSize()
        {
            return new Size(MaxWidth, MaxHeight);
        }

        /// <summary>
        ///     Gets current size of control
        /// </summary>
        public virtual Size GetControlSize()
        {
            return new Size(Width, Height);
        }

        /// <summary>
        ///     Gets current control width
        /// </summary>
        public virtual double GetControlWidth()
        {
            return Width;
        }

        /// <summary>
        ///     Gets current control height
        /// </summary>
        public virtual double GetControlHeight()
        {
            return Height;
        }

        /// <summary>
        ///     Gets control identifier
        /// </summary>
        public virtual string GetControlID()
        {
            return _controlID;
        }

        /// <summary>
        ///     Gets the refresh rate of this control
        /// </summary>
        public virtual int GetRefreshTime()
        {
            return _refreshTime;
        }

        internal virtual CameraControlCollection GetDependencyControls()
        {
            return _dependencyControlList;
        }

        /// <summary>
        ///     Tells if feature is available from nodemap
        /// </summary>
        public virtual bool GetFeatureAvailability()
        {
            return _featureAvailable;
        }

        /// <summary>
        /// Releases this control's node map and mapper, then disposes every interface in the static
        /// list and sets the shared system to null, which also affects every other control relying
        /// on them.
        /// </summary>
        public virtual void Disconnect()
        {
            _nodeMap = null;

            if (_mapper != null)
            {
                _mapper.Disconnect();
                _mapper = null;
            }

            if (_infList != null)
            {
                foreach (IManagedInterface inf in _infList)
                {
                    ((IDisposable)inf).Dispose();
                }

                _infList = null;
            }

            _system = null;
        }

        public virtual void SetDecimalPlaces(int decimalPlaces)
        {
            DecimalPlaces = decimalPlaces;
        }

        public virtual int GetDecimalPlaces()
        {
            return DecimalPlaces;
        }

        /// <summary>
        /// No validation and no PropertyChanged notification.
        /// </summary>
        public int DecimalPlaces
        {
            get { return _decimalPlaces; }
            set { _decimalPlaces = value; }
        }

        #endregion

        #region To String Methods

        /// <summary>
        /// Produces "name&lt;TAB&gt;value" when both a node name and a node map are present, the
        /// name alone when the map is missing, and "" when the name is null.
        /// </summary>
        public override string ToString()
        {
            string nodeToString = string.Empty;

            // Check if both the node and the nodemap exist
            if (_propertyToControl != string.Empty && _nodeMap != null)
            {

                // Check if the mapper class was used to connect
                if (_mapper != null)
                {
                    // With a mapper, the value text comes entirely from its
                    // FormatNodeValueToString.
                    nodeToString = _propertyToControl + "\t" + _mapper.FormatNodeValueToString(_propertyToControl, "", 2);
                }
                else // The mapper class was not used, so ToString might fail for some nodes.
                {
                    // Example: a Float node "Gain" at 5.5 yields "Gain\t5.5"; a node type
                    // FetchNodeValue does not handle yields "Gain\t" with an empty value.
                    nodeToString = _propertyToControl + "\t" + FetchNodeValue(_propertyToControl, _nodeMap);
                        
                }
            }
            else
            {
                if (_propertyToControl != null)
                {
                    nodeToString = _propertyToControl;
                }
            }

            return nodeToString;
        }

        #endregion

        #region Log Utility Methods

        /// <summary>
        /// Names containing "chunk" or "event" in any case are logged at Info and all others at
        /// Debug: "ChunkModeActive" and "EventSelector" go to Info, "Gain" to Debug.
        /// </summary>
        protected void LogNodeCallback(ILog logger, string nodename, string logMessage)
        {
            if (nodename.ToLower().Contains("chunk") || nodename.ToLower().Contains("event"))
            {
                logger.Info(logMessage);
            }
            else
            {
                logger.Debug(logMessage);
            }
        }

        protected void LogNodeUpdateAction(ILog logger, INode node, string newValue)
        {
            // Example: serial "1234", node Gain and value "5" log "[SN:1234] Updating Gain. Value
            // = 5" at Notice.
            logger.Logger.Log(null, Level.Notice, string.Format("{0}Updating {1}. Value = {2}", FormattedSerialNumber, node.Name, newValue), null);
        }

        protected void AnalyticsEventLog(ILog analytics, string category, string action, string label, string cameraModelName = "")
        {
            // The message is an anonymous object rather than a string, carrying the category,
            // action, label and camera model name (empty by default) as separate fields.
            analytics.Logger.Log(null, Level.Notice, new
            {
                _category = category,
                _action = action,
                _label = label,
                _dn = cameraModelName
            }, null);
        }

        protected void AnalyticsNodeUpdateAction(ILog analytics, INode node, string newValue)
        {
            // Uses the same record shape as AnalyticsEventLog with fixed category and action; a
            // Gain update to 5 gives the label "Gain=5", and _dn comes from _deviceModelName.
            analytics.Logger.Log(null, Level.Notice, new
            {
                _category = "FeatureTree",
                _action = "Update Node",
                _label = string.Format("{0}={1}", node.Name, newValue),
                _dn = _deviceModelName
            }, null);
        }

        #endregion

        protected string FetchNodeValue(string nodeName, INodeMap map)
        {
            // An empty name or a null map returns "" before any lookup.
            if (string.IsNullOrEmpty(nodeName) || map == null)
            {
                return string.Empty;
            }

            try
            {
                IValue val = map.GetNode<IValue>(nodeName);

                // GetType is compared with exact runtime types, so a subclass of one of these
                // types falls through to "". A null result from GetNode throws here, and the catch
                // block turns that into "" as well.
                if (val.GetType() == typeof(StringReg))
                {
                    // Each match re-fetches the node by name through its typed interface to read
                    // the value; a Category returns its name and a Command returns its tooltip
                    // instead of a value.
                    IString strVal = val.NodeMap.GetNode<IString>(val.Name);
                    return strVal.Value;
                }
                
                if (val.GetType() == typeof(Category))
                {
                    ICategory catVal = val.NodeMap.GetNode<ICategory>(val.Name);
                    return catVal.Name;
                }

                if (val.GetType() == typeof(Enumeration))
                {
                    IEnum enVal = val.NodeMap.GetNode<IEnum>(val.Name);
                    return enVal.Value;
                }

                if (val.GetType() == typeof(Float))
                {
                    IFloat flVal = val.NodeMap.GetNode<IFloat>(val.Name);
                    // Float and integer values use plain ToString, without the decimal-place
                    // formatting of the helpers below.
                    return flVal.Value.ToString();
                }

                if (val.GetType() == typeof(Integer))
                {
                    IInteger intVal = val.NodeMap.GetNode<IInteger>(val.Name);
                    return intVal.Value.ToString();
                }

                if (val.GetType() == typeof(BoolNode))
                {
                    IBool boolVal = val.NodeMap.GetNode<IBool>(val.Name);
                    return boolVal.Value.ToString();
                }

                if (val.GetType() == typeof(Command))
                {
                    ICommand comVal = val.NodeMap.GetNode<ICommand>(val.Name);
                    return comVal.ToolTip;
                }

                // Any node type not listed above yields "".
                return string.Empty;
            }
            catch (Exception e)
            {
                Debug.WriteLine(string.Format("Problem connecting to {0}. {1}", nodeName, e.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same "0.##" format rule as NumericFormatter but is protected for derived
        /// controls, and this set takes int where NumericFormatter takes double.
        /// </summary>
        protected static string FormatNumericToString(float input, int decimalPlaces)
        {
            string formattedString = "0.";
            for (int i = 0; i < decimalPlaces; i++)
            {
                formattedString += "#";
            }

            return input.ToString(formattedString);
        }

        protected static string FormatNumericToString(int input, int decimalPlaces)
        {
            string formattedString = "0.";
            for (int i = 0; i < decimalPlaces; i++)
            {
                formattedString += "#";
            }

            return input.ToString(formattedString);
        }

        protected static string FormatNumericToString(long input, int decimalPlaces)
        {
            string formattedString = "0.";
            for (int i = 0; i < decimalPlaces; i++)
            {
                formattedString += "#";
            }

            return input.ToString(formattedString);
        }

        protected static string FormatNumericToString(uint input, int decimalPlaces)
        {
            string formattedString = "0.";
            for (int i = 0; i < decimalPlaces; i++)
            {
                formattedString += "#";
            }

            return input.ToString(formattedString);
        }
    }

    #region Value Converters

    /// <summary>
    ///     Value Converter for how to make the label bold
    /// </summary>
    [ValueConversion(typeof(bool), typeof(FontWeights))]
    class LabelBoldnessConverter : DependencyObject, IValueConverter
    {
        /// <summary>
        /// Any value that is not a bool, including null, fails the cast and falls back to
        /// FontWeights.Normal.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                bool isBold = (bool)value;

                if (isBold)
                {
                    return FontWeights.Bold;
                }
                return FontWeights.Normal;
            }
            catch (Exception)
            {
                return FontWeights.Normal;
            }        
        }

        /// <summary>
        /// One-way only: converting a font weight back to a bool is not supported and throws.
        /// </summary>
        public object ConvertBack(object value, Type targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion
}
