/*
 * Holds one row of a device tree for data binding. A row is a system, an adapter (interface) or a
 * camera, with display text, status flags and the SpinnakerNET objects behind it. Records form a
 * tree through Items and parent; the constructor that takes a parent appends the new record to
 * that parent's Items and numbers cameras from a static counter, which ResetDeviceCount clears.
 * Many setters raise PropertyChanged. Derived getters such as IsBad, IsCamera, IsStreaming and the
 * menu-visibility flags are recomputed on each read from the backing fields and the child records.
 * An adapter recolours its children in alternating rows whenever its Items change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;

using SpinnakerNET.GenApi;
using SpinSwitchLibrary;

namespace SpinnakerNET.GUI.WPFControls
{
    internal class DeviceRecord : INotifyPropertyChanged
    {
        /// <summary>
        /// Written by the setter or directly by the parent adapter's collection handler; the
        /// RowColor getter ignores it for adapters.
        /// </summary>
        private string _rowColor;
        public bool IsHighlighted { get; set; } = false;

        /// <summary>
        /// An adapter that is also a system reads White, any other adapter reads LightSkyBlue, and
        /// a non-adapter returns whatever colour was stored for it.
        /// </summary>
        public string RowColor
        {
            get 
                {
                if (IsAdapter)
                {
                    if (IsSystem)
                    {
                        return "White";
                    } 
                    else
                    {
                        return "LightSkyBlue";
                    }
                }
                return _rowColor;
            }
            set { _rowColor = value; }
        }

        /// <summary>
        /// -1 means no camera number was assigned: the record was built without a parent or is an
        /// adapter.
        /// </summary>
        private int _deviceCountIndex = -1;
        public string DeviceIndexCount
        {
            get
            {
                if (_deviceCountIndex == -1)
                    return string.Empty;
                else
                {
                    // The number is hidden whenever the context menu is disabled for this row,
                    // even though it stays assigned.
                    if (_showContextMenu)
                        return _deviceCountIndex.ToString();
                    else
                        return string.Empty;
                }
            }
        }
        private string _serial;
        public string Serial
        {
            get { return _serial; }
            set
            {
                _serial = value;
                // The strings passed to NotifyPropertyChanged must match the property names, or
                // bindings on those properties will not refresh.
                NotifyPropertyChanged("Serial");
            }
        }

        private string _interfaceID;
        public string InterfaceID
        {
            get { return _interfaceID; }
            set
            {
                _interfaceID = value;
                NotifyPropertyChanged("InterfaceID");
            }
        }

        private string _busNumber;
        public string BusNumber
        {
            get { return _busNumber; }
            set
            {
                _busNumber = value;
                NotifyPropertyChanged("BusNumber");
            }
        }

        private string _model;
        public string Model
        {
            get { return _model; }
            set
            {
                _model = value;
                NotifyPropertyChanged("Model");
            }
        }

        private string _ipAddress;
        public string IPAddress
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
                NotifyPropertyChanged("IPAddress");
            }
        }

        private string _subnetMask;
        public string SubnetMask
        {
            get { return _subnetMask; }
            set
            {
                _subnetMask = value;
                NotifyPropertyChanged("SubnetMask");
            }
        }

        private string _macAddress;
        public string MacAddress
        {
            get { return _macAddress; }
            set
            {
                _macAddress = value;
                NotifyPropertyChanged("MacAddress");
            }
        }

        private string _firmwareVersion;
        public string FirmwareVersion
        {
            get { return _firmwareVersion; }
            set
            {
                _firmwareVersion = value;
                NotifyPropertyChanged("FirmwareVersion");
            }
        }

        private string _linkSpeed;
        public string LinkSpeed
        {
            get { return _linkSpeed; }
            set
            {
                _linkSpeed = value;
                NotifyPropertyChanged("LinkSpeed");
            }
        }

        private bool _isAdapter;
        private bool _isBad;
        private bool _isStreaming;
        private bool _noCCP;
        private bool _badSubnet = false;
        private bool _wrongDriver;
        private bool _isGigE;
        private bool _isUSB;
        private bool _enableDhcp;
        private bool _enablePersistentIP;
        private SpinnakerNET.IManagedCamera _camera;
        private SpinnakerNET.IManagedInterface _interface;
        private SpinnakerNET.IManagedSystem _system;
        /// <summary>
        /// Child records. IsStreaming, Depth, GetAllChildren and the row-colouring handler all read
        /// this collection.
        /// </summary>
        private ObservableCollection<DeviceRecord> _items = new ObservableCollection<DeviceRecord>();
        private int _firmwareUpdateProgress = 0;
        private bool _isUpdating = false;
        private INodeMap _TLNodeMap = null;
        private bool _showContextMenu = true;
        private DeviceElement _devElement = null;

        /// <summary>
        /// True only for a camera record whose camera object exists and reports that it is
        /// initialized.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                try
                {
                    // Any exception from the camera query is reported as not initialized instead
                    // of being passed on to the binding.
                    return (IsCamera && (CameraObject != null) && (CameraObject.IsInitialized()));
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Stays -1 until a caller assigns a speed; changes raise no notification.
        /// </summary>
        private long _interfaceReceiveLinkSpeed = -1;
        public long InterfaceReceiveLinkSpeed
        {
            get { return _interfaceReceiveLinkSpeed; }
            set { _interfaceReceiveLinkSpeed = value; }
        }

        private bool _isSelected = false;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Both cases need IsFilterDriverEnabled to be false, so while the driver is enabled this
        /// always returns false.
        /// </summary>
        public bool ShowContextMenuNoFilter
        {
            get
            {
                if (!IsAdapter && IsStreamModeLWF && !IsFilterDriverEnabled)// Enumerating as LWF but Filter driver is disabled
                    return true;
                else if (IsAdapter && !IsInterfaceMVA && !IsFilterDriverEnabled) // Enumerating as MVA and filter driver is disabled
                    return true;
                return false;
            }
        }

        private bool _isFilterDriverEnabled = true;
        public bool IsFilterDriverEnabled
        {
            get { return _isFilterDriverEnabled; }
            set
            {
                _isFilterDriverEnabled = value;
                NotifyPropertyChanged("IsFilterDriverEnabled");
            }
        }

        private bool _isMouseOver = false;
        public bool IsMouseOver
        {
            get { return _isMouseOver; }
            set
            {
                _isMouseOver = value;
                NotifyPropertyChanged("IsMouseOver");
            }
        }

        public INodeMap TLNodeMap
        {
            get { return _TLNodeMap; }
            set
            {
                _TLNodeMap = value;
                NotifyPropertyChanged("TLNodeMap");
            }
        }

        private bool _isUpdater = false;
        public bool IsUpdater
        {
            get { return _isUpdater; }
            set
            {
                _isUpdater = value;
                NotifyPropertyChanged("IsUpdater");
            }
        }
        private bool _isIncompatible = false;
        public bool IsIncompatible
        {
            get { return _isIncompatible; }
            set
            {
                _isIncompatible = value;
                NotifyPropertyChanged("IsIncompatible");
            }
        }

        internal DeviceElement DeviceElementObject 
        {
            get 
            { 
                return _devElement; 
            }
            set
            {
                _devElement = value;
            }
        }

        /// <summary>
        /// This setter and the other object-reference setters nearby store the value without
        /// raising PropertyChanged.
        /// </summary>
        public IManagedCamera CameraObject
        {
            get { return _camera; }
            set
            {
                _camera = value;
            }
        }

        public IManagedInterface AdapterInterface
        {
            get { return _interface; }
            set
            {
                _interface = value;
            }
        }

        public IManagedSystem SystemObject
        {
            get { return _system; }
            set
            {
                _system = value;
            }
        }
        
        /// <summary>
        /// Writes the same _isGigE field as the IsGigECamera setter, but raises no notification.
        /// </summary>
        public bool IsGigE
        {
            get { return _isGigE; }
            set
            {
                _isGigE = value;
            }
        }

        public bool IsUSB
        {
            get { return _isUSB; }
            set
            {
                _isUSB = value;
            }
        }

        public int FirmwareUpdateProgress
        {
            get { return _firmwareUpdateProgress; }
            set
            {
                _firmwareUpdateProgress = value;
                NotifyPropertyChanged("FirmwareUpdateProgress");
            }
        }

        /// <summary>
        /// True when the record is backed by no camera, no interface and no system, such as a plain
        /// placeholder row.
        /// </summary>
        public bool IsEmptyDevice
        {
            get
            {
                return ((CameraObject == null) && (AdapterInterface == null) && (SystemObject == null));
            }
        }

        public bool IsUpdating
        {
            get { return _isUpdating; }
            set
            {
                _isUpdating = value;
                NotifyPropertyChanged("IsUpdating");
            }
        }

        public bool IsNotUpdating
        {
            get { return !IsUpdating; }
        }

        /// <summary>
        /// IsGigEAdapter and IsUSBAdapter both require _isAdapter, so in effect this returns
        /// _isAdapter. For example, _isGigE true with _isAdapter false gives false.
        /// </summary>
        public bool IsAdapter
        {
            get 
            {
                if (_isAdapter)
                {
                    return true;
                }
                else
                {
                    return IsGigEAdapter || IsUSBAdapter;
                }
            }
            set
            {
                _isAdapter = value;
                NotifyPropertyChanged("IsAdapter");
            }
        }

        /// <summary>
        /// A non-adapter returns its own stored flag. An adapter ignores that flag and reports
        /// streaming if any direct child reports it; this recurses through nested adapters, and an
        /// adapter with no children reads false.
        /// </summary>
        public bool IsStreaming
        {
            get 
            {
                if (!IsAdapter) 
                    return _isStreaming;

                if (_items != null)
                {
                    if (_items.Count > 0)
                    {
                        foreach (DeviceRecord rec in _items)
                        {
                            if (rec.IsStreaming)
                                return true;
                        }
                        return false;
                    }
                    else
                        return false;
                }
                return false;
            }
            set 
            { 
                _isStreaming = value; 
                NotifyPropertyChanged("IsStreaming");
            }
        }

        public bool IsNotStreaming
        {
            get { return !IsStreaming; }
        }

        /// <summary>
        /// The getter is computed only from the flags below; the setter just stores _isBad and
        /// raises the IsBad notification.
        /// </summary>
        public bool IsBad
        {
            get 
            {
                if (_noCCP)
                    return true;
                if (_badSubnet)
                    return true;
                if (_wrongDriver)
                    return true;
                if (_isIncompatible)
                    return true;
                if (_isUpdater)
                    return true;

                // A disabled filter driver makes the record bad unless its interface is MVA. For
                // example, with all other flags false, driver disabled and MVA false, the result
                // is true.
                if (!_isFilterDriverEnabled && !_isInterfaceMVA)
                    return true;

                return false; 
            }
            set
            {
                _isBad = value;
                NotifyPropertyChanged("IsBad");
            }
        }

        public bool IsGood { get { return !IsBad; } }

        /// <summary>
        /// Only cameras can be started, and only while they are not bad and not updating; this is
        /// always false for adapters.
        /// </summary>
        public bool CanBeStarted { get { return (!IsBad && !IsAdapter && IsNotUpdating); } }

        public bool NoCCP
        {
            get
            {
                return _noCCP;
            }
            set
            {
                _noCCP = value;
                // Setting the flag true goes through the IsBad setter so that bindings on IsBad
                // refresh; setting it false raises only the NoCCP notification. BadSubnet and
                // WrongDriver below follow the same pattern.
                if (_noCCP)
                    IsBad = true;
                NotifyPropertyChanged("NoCCP");
            }
        }

        public bool BadSubnet
        {
            get
            {
                return _badSubnet;
            }
            set
            {
                _badSubnet = value;
                if (_badSubnet)
                    IsBad = true;
                NotifyPropertyChanged("BadSubnet");
            }
        }

        public bool WrongDriver
        {
            get
            {
                return _wrongDriver;
            }
            set
            {
                _wrongDriver = value;
                if (_wrongDriver)
                    IsBad = true;
                NotifyPropertyChanged("WrongDriver");
            }
        }

        public bool ShowContextMenu
        {
            get { return _showContextMenu; }
            set
            {
                _showContextMenu = value;
                NotifyPropertyChanged("ShowContextMenu");
            }
        }

        /// <summary>
        /// Because both parts exclude _isAdapter, a record is never both a camera and an adapter.
        /// </summary>
        public bool IsCamera
        {
            get
            {
                return (IsGigECamera || IsUSBCamera);
            }
        }

        #region System

        bool _isSystem = false;
        public bool IsSystem
        {
            get { return _isSystem; }
            set 
            { 
                _isSystem = value;
                NotifyPropertyChanged("IsSystem");
            }
        }

        #endregion

        #region Interface 

        private bool _isInterfaceMVA = false;
        public bool IsInterfaceMVA
        {
            get { return _isInterfaceMVA; }
            set { 
                _isInterfaceMVA = value;
                NotifyPropertyChanged("IsInterfaceMVA");
            }
        }        

        #endregion

        #region GigE Camera

        private bool _isStreamModeMVA = false;
        public bool IsStreamModeMVA
        {
            get { return _isStreamModeMVA; }
            set { 
                _isStreamModeMVA = value;
                NotifyPropertyChanged("IsStreamModeMVA");
            }
        }

        private bool _isStreamModeLWF = false;
        public bool IsStreamModeLWF
        {
            get { return _isStreamModeLWF; }
            set { 
                _isStreamModeLWF = value;
                NotifyPropertyChanged("IsStreamModeLWF");
            }
        }

        public bool IsGigECamera
        {
            // The setter writes the shared _isGigE field and raises IsGigE and IsCamera, not
            // IsGigECamera; IsUSBCamera below does the same for USB.
            get { return (_isGigE && !_isAdapter); }
            set
            {
                _isGigE = value;
                NotifyPropertyChanged("IsGigE");
                NotifyPropertyChanged("IsCamera");
            }
        }

        public bool IsUSBCamera
        {
            get { return (_isUSB && !_isAdapter); }
            set
            {
                _isUSB = value;
                NotifyPropertyChanged("IsUSB");
                NotifyPropertyChanged("IsCamera");
            }
        }

        public bool IsGigEAdapter
        {
            get { return (_isGigE && _isAdapter); }
        }

        public bool IsUSBAdapter
        {
            get { return (_isUSB && _isAdapter); }
        }

        public bool EnableDhcp
        {
            get { return _enableDhcp; }
            set
            {
                _enableDhcp = value;
                NotifyPropertyChanged("EnableDhcp");
            }
        }

        public bool EnablePersistentIP
        {
            get { return _enablePersistentIP; }
            set
            {
                _enablePersistentIP = value;
                NotifyPropertyChanged("EnablePersistentIP");
            }
        }

        /// <summary>
        /// A camera qualifies only while it is not streaming. An adapter or a system qualifies only
        /// while it currently sees at least one camera. Any other record never qualifies.
        /// </summary>
        public bool CanForceIP
        {
            get
            {
                if (IsCamera)
                {
                    return !IsStreaming;
                }
                else if (IsAdapter && AdapterInterface != null)
                {
                    // GetCameras is queried again on every read of this property.
                    return AdapterInterface.GetCameras().Count() != 0; // if there is no camera, force IP will fail
                }
                else if (IsSystem && SystemObject != null)
                {
                    return SystemObject.GetCameras().Count() != 0;
                }
                else
                {
                    return false;
                }
            }
        }

        public ObservableCollection<DeviceRecord> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                NotifyPropertyChanged("Items");
            }
        }

        public bool GigEContextMenuItemsVisibility
        {
            // Shown only for GigE cameras that are not bad and whose context menu is enabled.
            get { return !IsBad && IsGigECamera && ShowContextMenu; }
        }

        private bool _savePersistentInProgress = false;
        public bool SavePersistentInProgress 
        {
            get { return _savePersistentInProgress; }
            set
            {
                _savePersistentInProgress = value;
                NotifyPropertyChanged("SavePersistentInProgress");
            }
        }

        private int _savePersistentProgressValue = 0;
        public int SavePersistentProgressValue
        {
            get { return _savePersistentProgressValue; }
            set
            {
                _savePersistentProgressValue = value;
                NotifyPropertyChanged("SavePersistentProgressValue");
            }
        }

        public bool AdapterConfigGUIVisibility
        {
            get
            {
                // Scans the application's base directory on every read and returns true if any
                // file matches the pattern.
                string[] fileNames = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "AdapterConfigGUI_v???.exe");
                return (fileNames.Length != 0);
            }
        }

        #endregion

        public bool FirmwareUpdateContextMenuVisibility
        {
            // Firmware update is offered only for cameras that are not bad, and only while the
            // context menu is enabled.
            get { return (!IsBad && !IsAdapter && !IsSystem && ShowContextMenu); }
        }

        public bool CopyContextMenuVisibility
        {
            get { return (!IsSystem && ShowContextMenu); }
        }

        public bool PropertyContextMenuVisibility
        {
            get { return (!IsSystem && ShowContextMenu); }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raises the event only when there is at least one subscriber.
        /// </summary>
        protected void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Null for a root record; Level walks upward through this field.
        /// </summary>
        internal DeviceRecord parent;
        public DeviceRecord(string model, string serial, string ip, bool isAdapter) : this(model, serial, ip, isAdapter, null) { }
        /// <summary>
        /// With a parent, the record adds itself to the parent's Items before its own fields are
        /// set, which fires the parent's row-colouring handler. A non-adapter also takes the next
        /// number from the static counter. Example: after ResetDeviceCount, three cameras created
        /// under any mix of adapters get 1, 2 and 3.
        /// </summary>
        public DeviceRecord(string model, string serial, string ip, bool isAdapter, DeviceRecord parent)
        {
            if (parent != null)
            {
                this.parent = parent;
                this.parent.Items.Add(this);
                if (!isAdapter)
                {
                    NumberOfDevices += 1;
                    _deviceCountIndex = NumberOfDevices;
                }
                else
                    _deviceCountIndex = -1;
            }
            Model = model;
            Serial = serial;
            IPAddress = ip;

            // Subscribes row colouring for records that are later added under this one.
            _items.CollectionChanged += _items_CollectionChanged;
        }

        /// <summary>
        /// Only adapters recolour their children. Children alternate by position, starting with
        /// White at index 0: three children get White, LightGray, White. The field is written
        /// directly, so no RowColor notification fires, and adapter children still show their own
        /// colour through the RowColor getter.
        /// </summary>
        void _items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (!IsAdapter)
            {
                return;
            }

            // It's an adapter
            if (_items.Count > 1)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    if (i % 2 == 0)
                        _items[i]._rowColor = "White";
                    else
                        _items[i]._rowColor = "LightGray";
                }
            }
            else if (_items.Count == 1)
            {
                _items[0]._rowColor = "White";
            }
        }

        #region Level, Depth, etc.

        /// <summary>
        /// Shared by all records, so camera numbers run across the whole tree; ResetDeviceCount
        /// makes the next camera get 1.
        /// </summary>
        static int NumberOfDevices = 0;
        internal static void ResetDeviceCount()
        {
            NumberOfDevices = 0;
        }

        /// <summary>
        /// Height of this subtree: a leaf is 1, and a record whose deepest child is a leaf is 2. It
        /// is recomputed recursively on each read.
        /// </summary>
        public int Depth
        {
            get
            {
                int maxDepth = Items.Count == 0 ? 0 : Items.Max(r => r.Depth);
                return maxDepth + 1;
            }
        }

        public int Level
        {
            get
            {
                // A root returns its own Depth, and each step down subtracts one. With a root of
                // depth 3, its children are level 2 and its grandchildren level 1, even when a
                // child's own subtree is shallower.
                if (parent == null) return Depth;
                return parent.Level - 1;
            }
        }

        #endregion

        #region Children

        /// <summary>
        /// Depth-first list of all non-adapter descendants. Adapters are left out themselves, but
        /// their children are still collected, so system → adapter → two cameras yields the two
        /// cameras. OfType also skips any null entries.
        /// </summary>
        internal IEnumerable<DeviceRecord> GetAllChildren()
        {
            List<DeviceRecord> records = new List<DeviceRecord>();
            foreach (DeviceRecord rec in Items.OfType<DeviceRecord>())
            {
                if(!rec.IsAdapter)
                {
                    records.Add(rec);
                }
                records.AddRange(rec.GetAllChildren());
            }
            return records;
        }

        #endregion
    }
}
