/*
 * Shows a tree of transport-layer interfaces and the cameras found on them, and offers toolbar and
 * context-menu actions for each one. RefreshCameraList resets the view and starts a
 * BackgroundWorker. worker_DoWork builds DeviceRecord trees under _rootAdapter and _rootSystem and
 * fills the shared static _cameraList. It passes each interface record to the UI thread through
 * ReportProgress into _adapterList, and worker_RunWorkerCompleted then binds the tree or shows an
 * empty-state message. Device and interface arrival or removal events are marshalled to the
 * Dispatcher, and they either refresh at once or set _refreshRequired, which timer_Tick checks.
 * Most actions, such as start/stop, disconnect, IP configuration, driver switch and firmware
 * update, call handlers the host registers, with starting and finished events around each modal
 * dialog.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Xml.Linq;
using log4net;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using SpinnakerNET.GUI.Tools;
using Visibility = System.Windows.Visibility;

#endregion

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for CameraSelectionInternalControl.xaml
    /// </summary>
    internal partial class CameraSelectionInternal : UserControl, INotifyPropertyChanged, IDisposable
    {
        #region Private fields

        #region Constants
        /// <summary>
        /// Action strings written by AnalyticsUpdate, one for a menu item that is now checked and
        /// one for a menu item that is now unchecked.
        /// </summary>
        private const string CheckedAction = "checked";
        private const string UncheckedAction = "unchecked";
        private const string U3V_PID = "vid_1e10"; // USB3 Vision vendor ID
        #endregion

        #region Private properties
        /// <summary>
        /// The logger is named after the CameraSelectionControl type rather than this class, so
        /// entries from this control are grouped under that logger name.
        /// </summary>
        private static readonly log4net.ILog log =
            log4net.LogManager.GetLogger(typeof(CameraSelectionControl));

        // Logger for analytics events
        private static readonly log4net.ILog analytics =
            log4net.LogManager.GetLogger("Analytics");

        /// <summary>
        /// Backing field of DisplayAllAdapters. When true, the scan keeps interfaces that have
        /// neither cameras nor incompatible devices, and the tree is shown even when nothing was
        /// found.
        /// </summary>
        private bool _displayAllAdapters = false;
        /// <summary>
        /// Cleared at the start of every scan. It is set again when any interface record is kept or
        /// any third-party-driver device is found, and it decides whether the tree or the
        /// empty-state message is shown.
        /// </summary>
        private bool _camerasDetected = false;
        /// <summary>
        /// Interface count from the last GetInterfaces call, shown as "N interface(s) detected" in
        /// the empty-state message.
        /// </summary>
        private int _interfaceCount = 0;

        // local list of adapters found at scan time
        private List<DeviceRecord> _adapterList = new List<DeviceRecord>();
        /// <summary>
        /// Static, so every instance of this control and the static GetInterfaceLinkSpeedFromCamera
        /// share one list. It is cleared when a refresh starts, filled from the worker thread, and
        /// after the scan it also holds "No Devices Detected" placeholder records whose
        /// CameraObject is null.
        /// </summary>
        private static List<DeviceRecord> _cameraList = new List<DeviceRecord>();
        /// <summary>
        /// Stays null if creating the system throws. Event registration is then skipped, and scans
        /// run with a null system, so no interfaces are listed.
        /// </summary>
        private ManagedSystem _system;
        /// <summary>
        /// Hidden root whose Items are bound to the tree. It is recreated on every scan pass, and
        /// its single child _rootSystem is the parent of all interface records.
        /// </summary>
        private DeviceRecord _rootAdapter;
        /// <summary>
        /// Created as a child of _rootAdapter and carrying the ManagedSystem. Interface records,
        /// including the synthetic group for unknown USB3 Vision devices, are parented to it, and
        /// ForceIPOnAll walks its Items.
        /// </summary>
        private DeviceRecord _rootSystem;
        /// <summary>
        /// Placeholder put in rootContainer while a scan runs and left there as the empty-state
        /// message when nothing is found. Its Inlines are rebuilt in worker_RunWorkerCompleted.
        /// </summary>
        private TextBlock _message;
        private InterfaceEventListener _interfaceEventListener;
        private SystemEventListener _systemEventListener;
        /// <summary>
        /// Holds each record's RowColor as it was before ApplyNewRowColors overwrote it, so
        /// sortNone_Click can put those colors back.
        /// </summary>
        private Dictionary<DeviceRecord, string> _colorDictionary;
        /// <summary>
        /// Result of the last OrderBy over the flattened tree. OrderBy is deferred, so every
        /// enumeration sorts again over the records that are current at that moment.
        /// </summary>
        private IOrderedEnumerable<DeviceRecord> _sortedChildren;
        /// <summary>
        /// Progress display swapped into rootContainer during force IP and firmware update. Each
        /// operation creates a new one, and the progress handlers write to whichever instance is
        /// current.
        /// </summary>
        private CircularProgressBar _circularProgressBar;
        /// <summary>
        /// Operating-system network adapters, fetched the first time an adapter IP change is
        /// requested and reused on later requests.
        /// </summary>
        private NetworkInterface[] _adapters;
        private FirmwareUpdateHelper _helper;
        /// <summary>
        /// Backing field of IsFirmwareUpdateInProgress. While true, arrival and removal events
        /// trigger no refresh, and the next scan starts with a 15 second wait.
        /// </summary>
        private bool _updateInProgress = false;
        /// <summary>
        /// Result text of the last firmware update. It is set before the follow-up refresh so that
        /// the countdown message can show it.
        /// </summary>
        private string _firmwareUpdateMessage;
        /// <summary>
        /// Recreated on every RefreshCameraList call. The worker uses it to find USB3 Vision
        /// cameras bound to another driver, and the driver-switch dialog hosts it.
        /// </summary>
        private DeviceDriverControl _devDriverControl;
        /// <summary>
        /// The only discovery worker. Its IsBusy flag is what stops scans from overlapping and what
        /// decides whether an event refreshes now or is deferred.
        /// </summary>
        private BackgroundWorker _worker;
        /// <summary>
        /// Polls on the UI thread message loop. It runs deferred refreshes and keeps each record's
        /// IsStreaming in step with the live camera state.
        /// </summary>
        private System.Windows.Forms.Timer _timer;
        /// <summary>
        /// Backing field of CurrentSelectedItem. The CanExecute methods read it each time WPF asks
        /// them again.
        /// </summary>
        private DeviceRecord _currentSelectedItem;
        /// <summary>
        /// Record whose IsUpdating flag is cleared when the firmware update completes, and whose
        /// serial is reported if the update thread throws.
        /// </summary>
        private DeviceRecord _deviceSelectedForUpdate;
        /// <summary>
        /// Set after a double click. While it is true, the CurrentSelectedItem setter returns
        /// before storing the new value. The next tick of the 300 ms timer clears it.
        /// </summary>
        private bool _skipNextSingleClick = false;
        private System.Windows.Forms.Timer _skipNextSingleClickTimer;
        /// <summary>
        /// True from the start of RefreshCameraList until its completion handler finishes.
        /// timer_Tick returns at once while it is set.
        /// </summary>
        private bool _skipUpdate = false;
        /// <summary>
        /// Timing lines of the current scan. The worker clears it at the start of a scan and
        /// appends to it, the completion handler adds the total, and GetDebugTimingInformation
        /// returns the text.
        /// </summary>
        private StringBuilder timeProfilingResult = new StringBuilder();
        private DateTime _startRefreshTimeStamp;
        /// <summary>
        /// Interfaces from the last scan. systemForceIPWorker_DoWork iterates it and the discovery
        /// summary counts it.
        /// </summary>
        private ManagedInterfaceList _interfaceList;
        /// <summary>
        /// Modal dialog opened when a bad-subnet record is selected. It is closed if the selection
        /// is later cleared while the dialog is active.
        /// </summary>
        private CameraConfigurationDialog _cameraConfigDialog;

        /// <summary>
        /// Makes Dispose(bool) do its work only once.
        /// </summary>
        private bool m_isDisposed = false;
        #endregion

        #region Card Management Private Properties
        /// <summary>
        /// Identifies what the total count of incompatible devices detected in scan.
        /// </summary>
        private int totalNumberOfIncompatibleDevices = 0;

        /// <summary>
        /// List of DeviceIDs to search for after forcing IP on cameras. 
        /// Cameras that change IP addresses will not be found in Add/Remove events, so
        /// this list helps search for cameras when refreshes occur after the requested IP
        /// has been forced on a subnet for GEV cameras.
        /// </summary>
        private List<string> _deviceIDsToSearch = new List<string>();

        /// <summary>
        /// Whether or not to find cameras after ForceIP has been executed.
        /// </summary>
        private bool _searchForCamerasUponRefresh = false;

        /// <summary>
        /// List of DeviceSerialNumbers to save persistent IP configurations for.
        /// Save is executed after populating device tree upon refreshing camera list.
        /// </summary>
        private List<string> _devicesToSavePersistentIP = new List<string>();

        /// <summary>
        /// Refresh camera list after a device arrival/removal event occurs.
        /// </summary>
        private bool _refreshRequired = false;

        /// <summary>
        /// Unique list of device arrival events requiring RefreshCameraList() calls. 
        /// </summary>
        private List<string> _devicesRequestingRefresh = new List<string>();

        /// <summary>
        /// Set during a scan when a camera model name contains the matching substring, and reset
        /// after the completion handler has handled them, so each scan must detect the models
        /// again.
        /// </summary>
        private bool _oryxDetected = false;
        private bool _fireflyDLDetected = false;
        /// <summary>
        /// True when no info dialog of that kind is open. It is set false just before the modal
        /// dialog opens and true after it closes, so a second dialog cannot open while one is
        /// showing.
        /// </summary>
        private bool _oryxDialogDismissed = true;
        private bool _fireflyDLDialogDismissed = true;
        #endregion

        /// <summary>
        /// Local reference of settings instance with seetings exposed.
        /// </summary>
        private PersistentSettings _settings = PersistentSettings.Instance;
        #endregion

        /// <summary>
        /// Initializes a new instance of the CameraSelectionInternal class.
        /// </summary>
        public CameraSelectionInternal()
        {
            // Has to run first, because every following line reaches named XAML elements.
            this.InitializeComponent();

            // Mark log entries made on this tread with this context.
            log4net.ThreadContext.Properties["controlid"] = "CameraSelectionControl";

            // Context menus and toolbar menus sit outside the visual tree and do not inherit
            // DataContext, so each one is pointed at this control to let bindings to StopCommand
            // and the other command properties resolve.
            this.treeGrid.ContextMenu.DataContext = this;
            this.ShowAllAdapterMenuItem.DataContext = this;
            this.toolbarShowAllAdaptersButton.DataContext = this;
            this.ToolbarMenuItemStop.DataContext = this;
            this.ToolbarmenuSwitchDriver.DataContext = this;
            this.ToolbarMenuItemUpdateFirmware.DataContext = this;
            this.ToolbarMenuItemSaveCameraConfig.DataContext = this;

            this.btnGigeConfigure.DataContext = this;
            this.disconnectButton.DataContext = this;

            // A Windows Forms timer raises Tick on the UI thread, so timer_Tick can touch WPF
            // elements and the record lists without marshalling.
            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = 1200; // 1200 milliseconds event interval
            _timer.Tick += new EventHandler(timer_Tick);
            _timer.Enabled = true;
            // Created but not started. The double-click handler starts it, and its first tick
            // clears _skipNextSingleClick.
            _skipNextSingleClickTimer = new System.Windows.Forms.Timer();
            _skipNextSingleClickTimer.Interval = 300; // 300 milliseconds event interval
            _skipNextSingleClickTimer.Tick += new EventHandler(_skipNextSingleClickTimer_Tick);

            _message = new TextBlock();
            _message.Text = "Please wait...scanning for devices";

            //
            // Attach the text block context menu resource to the message.
            //
            ContextMenu menu = (ContextMenu)this.TryFindResource("textBlockContextMenu");
            // The menu stays collapsed until worker_RunWorkerCompleted makes it visible for the
            // empty-state message.
            menu.DataContext = this;
            _message.ContextMenu = menu;
            _message.ContextMenu.Visibility = System.Windows.Visibility.Collapsed;

            // If constructing the system throws, the error is logged and _system stays null, so
            // the event registrations below are skipped.
            if (_system == null)
            {
                try
                {
                    _system = new ManagedSystem();
                }
                catch (Exception exSDK)
                {
                    log.Error(@"Problem initializing system instance.", exSDK);
                }

            }

            // The worker reports progress so that interface records and the firmware countdown can
            // reach the UI thread. DoWork runs on a pool thread, while ProgressChanged and
            // RunWorkerCompleted run on the thread that started the worker.
            _worker = new BackgroundWorker();
            _worker.WorkerReportsProgress = true;
            _worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            _worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);

            // The helper raises its events from the update thread. Each handler wraps its UI work
            // in Dispatcher.BeginInvoke.
            _helper = new FirmwareUpdateHelper();
            _helper.ProgressChanged += UpdateHelper_ProgressChanged;
            _helper.ReceiveUpdatorMessage += UpdateHelper_ReceiveUpdatorMessage;
            _helper.UpdatedCompleted += UpdateHelper_UpdatedCompleted;

            _colorDictionary = new Dictionary<DeviceRecord, string>();
            this.Loaded += MainWindow_Loaded;

            // Gives the context menu this control's name scope so that names used inside the menu
            // resolve against the control, because a context menu does not share its owner's
            // scope.
            NameScope.SetNameScope(DeviceTreeViewContextMenu, NameScope.GetNameScope(this));
            // Interface arrival and removal come from this listener. Device arrival and removal
            // come from the interface listener registered below.
            _systemEventListener = new SystemEventListener();
            _systemEventListener.InterfaceArrivalHandler += OnInterfaceArrival;
            _systemEventListener.InterfaceRemovalHandler += OnInterfaceRemoval;

            if (_system != null)
            {
                _system.RegisterEventHandler(_systemEventListener);
            }

            // Registered through the system so it covers device events on the system's interfaces,
            // not on one interface object.
            _interfaceEventListener = new InterfaceEventListener();
            _interfaceEventListener.DeviceArrivalHandler += OnDeviceArrival;
            _interfaceEventListener.DeviceRemovalHandler += OnDeviceRemoval;


            if (_system != null)
            {
                _system.RegisterInterfaceEventHandler(_interfaceEventListener);
            }

            // Cleanup is tied to the dispatcher shutting down, so cameras and the system are
            // released when the application closes even if Dispose is never called.
            this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
            // The first scan starts from the constructor, so the tree fills without any user
            // action.
            RefreshCameraList();
        }

        /// <summary>
        /// Disposes every camera object in the shared list and then the system. Dispose(true) also
        /// calls this method, and setting _system to null makes a later call skip the system part.
        /// </summary>
        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            // cleans up the camera object when closing the window and displaying "Disconnected" icon
            if (_cameraList != null && _cameraList.Count > 0)
            {
                foreach (DeviceRecord item in _cameraList)
                {
                    if (item.CameraObject != null)
                    {
                        item.CameraObject.Dispose();
                    }
                }
            }

            if (_system != null)
            {
                _system.Dispose();
                _system = null;
            }
        }

        /// <summary>
        /// Returns the time profiling string for these discovery operations.
        /// </summary>
        public string GetDebugTimingInformation()
        {
            // Returns the timing text of the most recent scan. While a scan is running it holds
            // only the lines written so far.
            return timeProfilingResult.ToString();
        }


        /// <summary>
        /// If true, will restrict the single click select event.
        /// </summary>
        private void _skipNextSingleClickTimer_Tick(object sender, EventArgs e) =>
            _skipNextSingleClick = false;

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Toggles toolbar visibility.
        /// </summary>
        /// <param name="visible">Toggle state for visibility of toolbarray.</param>
        internal void SetToolBarVisibility(bool visible)
        {
            // Collapsed also removes the tray's layout space, so the tree takes the freed height.
            if (visible)
            {
                this.toolbartray.Visibility = Visibility.Visible;
            }
            else
            {
                this.toolbartray.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Runs in two phases. First it handles a deferred refresh and returns if it did so.
        /// Otherwise it compares each camera's cached IsStreaming with the live value and asks WPF
        /// to check the commands again when they differ.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (_skipUpdate)
                return;

            try
            {
                // _refreshRequired is set by arrival or removal handlers that fired while the
                // worker was busy. It is only acted on once the worker is idle.
                if (_refreshRequired && !_worker.IsBusy)
                {
                    _refreshRequired = false;
                    // A refresh runs only if some queued ID is absent from _cameraList as a serial
                    // or from _adapterList as an interface ID. For example, if arrival "123" was
                    // queued and no camera record has serial "123", the list is refreshed. An
                    // empty queue leaves UpdateNecessary false.
                    bool UpdateNecessary = false;
                    foreach (string deviceId in _devicesRequestingRefresh)
                    {
                        // if cameras awaiting refresh were not populated in TreeView, use refresh.
                        if (_cameraList.Find(item => item.Serial == deviceId) == null)
                        {
                            UpdateNecessary = true;
                            break; // one list miss is enough
                        }

                        // need to use this for devices with blank serials.
                        // deviceId == interface ID when serial is blank.
                        if (_adapterList.Find(item => item.InterfaceID == deviceId) == null)
                        {
                            UpdateNecessary = true;
                            break; // one list miss is enough
                        }
                    }

                    // The queue is cleared whether or not a refresh follows, so each queued ID is
                    // checked only once.
                    _devicesRequestingRefresh.Clear();

                    if (UpdateNecessary)
                    {
                        RefreshCameraList();
                    }

                    return; // don't continue polling device streaming status if a refresh (is in progress || was executed)
                }
            }
            catch (Exception ex)
            {
                // To avoid disruption make the exception silent by showing log Debug level messages.
                log.Debug(ex);
            }

            // Any SDK exception here is swallowed, so a disconnected camera cannot stop the timer
            // from ticking.
            try
            {
                // check if an added device is already streaming
                if (_cameraList != null && _cameraList.Count > 0)
                {
                    // check the camera object for streaming values. MVA devices may present a problen when
                    // starting via GUI and switching profiles
                    foreach (DeviceRecord item in _cameraList)
                    {
                        if (item.CameraObject != null)
                        {
                            // The expression reads as (!cached) == live, which is true exactly
                            // when the two differ. With cached false and live true, !false == true
                            // is true, so the flag is updated.
                            if (!item.IsStreaming == item.CameraObject.IsStreaming())
                            {
                                item.IsStreaming = item.CameraObject.IsStreaming();
                                // Makes WPF call every CanExecute again, so start/stop and the
                                // other buttons follow the new streaming state without user input.
                                CommandManager.InvalidateRequerySuggested();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // To avoid disruption the exception is ignored.
            }

        }

        #region DeviceContextMenuEvents

        // ContextMenu event
        public void RegisterStartStopContextMenuEvent(CameraSelectionWindow.DeviceStartStopEventHandler handler) =>
        OnDeviceStartStop += handler;

        /// <summary>
        /// The events behind these methods are private, so the host window adds and removes its
        /// handlers only through these Register and Unregister pairs.
        /// </summary>
        public void RegisterConfigureDeviceContextMenuEvent(CameraSelectionWindow.DeviceSelectedToConfigHandler handler) =>
        OnDeviceSelectedToConfig += handler;

        public void RegisterOnDeviceDisconnectCommandExecutedEvent(CameraSelectionWindow.DeviceDisconnectEventHandler handler) =>
        OnDeviceDisconnectCommandExecuted += handler;

        public void UnregisterStartStopContextMenuEvent(CameraSelectionWindow.DeviceStartStopEventHandler handler) =>
        OnDeviceStartStop -= handler;

        public void UnregisterConfigureDeviceContextMenuEvent(CameraSelectionWindow.DeviceSelectedToConfigHandler handler) =>
        OnDeviceSelectedToConfig -= handler;

        public void UnregisterOnDeviceDisconnectCommandExecutedEvent(CameraSelectionWindow.DeviceDisconnectEventHandler handler) =>
        OnDeviceDisconnectCommandExecuted -= handler;
        #endregion

        #region FirmwareUpdate
        /// <summary>
        /// Subscribers receive the starting event before any confirmation dialog and the finished
        /// event after the update thread reports back.
        /// </summary>
        public void RegisterFirmwareUpdateStartingEvent(CameraSelectionWindow.DeviceFirmwareUpdateEventHandler handler)
        {
            OnDeviceFirmwareUpdateStarting += handler;
        }

        public void RegisterFirmwareUpdateFinishedEvent(CameraSelectionWindow.DeviceFirmwareUpdateEventHandler handler)
        {
            OnDeviceFirmwareUpdateFinished += handler;
        }

        public void UnregisterFirmwareUpdateStartingEvent(CameraSelectionWindow.DeviceFirmwareUpdateEventHandler handler)
        {
            OnDeviceFirmwareUpdateStarting -= handler;
        }

        public void UnregisterFirmwareUpdateFinishedEvent(CameraSelectionWindow.DeviceFirmwareUpdateEventHandler handler)
        {
            OnDeviceFirmwareUpdateFinished -= handler;
        }
        #endregion

        #region Driver Switch

        /// <summary>
        /// The starting event lets the host close its connection to the camera. If the camera is
        /// still initialized afterwards, the switch is abandoned.
        /// </summary>
        public void RegisterDriverSwitchStartingEvent(CameraSelectionWindow.DeviceDriverSwitchEventHandler handler)
        {
            OnDeviceDriverSwitchStarting += handler;
        }

        public void RegisterDriverSwitchFinishedEvent(CameraSelectionWindow.DeviceDriverSwitchEventHandler handler)
        {
            OnDeviceDriverSwitchFinished += handler;
        }

        public void UnregisterDriverSwitchStartingEvent(CameraSelectionWindow.DeviceDriverSwitchEventHandler handler)
        {
            OnDeviceDriverSwitchStarting -= handler;
        }

        public void UnregisterDriverSwitchFinishedEvent(CameraSelectionWindow.DeviceDriverSwitchEventHandler handler)
        {
            OnDeviceDriverSwitchFinished -= handler;
        }
        #endregion

        #region IPConfiguration

        /// <summary>
        /// The same starting and finished pattern as for the driver switch, raised around the
        /// camera and adapter IP dialogs.
        /// </summary>
        public void RegisterIPConfigStartingEvent(CameraSelectionWindow.DeviceIPConfigEventHandler handler)
        {
            OnDeviceIPConfigStarting += handler;
        }

        public void RegisterIPConfigFinishedEvent(CameraSelectionWindow.DeviceIPConfigEventHandler handler)
        {
            OnDeviceIPConfigFinished += handler;
        }


        public void UnregisterIPConfigStartingEvent(CameraSelectionWindow.DeviceIPConfigEventHandler handler)
        {
            OnDeviceIPConfigStarting -= handler;
        }

        public void UnregisterIPConfigFinishedEvent(CameraSelectionWindow.DeviceIPConfigEventHandler handler)
        {
            OnDeviceIPConfigFinished -= handler;
        }
        #endregion

        /// <summary>
        /// For GigE cameras (extracted from SerialNumber), get the LinkSpeed of the host interface.
        /// </summary>
        public static long GetInterfaceLinkSpeedFromCamera(StringNode camSerialNum)
        {
            // Searches the shared static list for the first record whose serial equals the node's
            // string conversion and returns its host link speed. It returns -1 when no record
            // matches, for example between a refresh clearing the list and the scan filling it
            // again.
            foreach (DeviceRecord dr in _cameraList)
            {
                if (dr.Serial == (string)camSerialNum)
                    return dr.InterfaceReceiveLinkSpeed;
            }
            return -1;
        }

        #region Event Handlers

        /// <summary>
        /// Use commands to utilize MVVM for RelayCommand binding.
        /// </summary>
        public System.Windows.Input.ICommand StopCommand
        {
            // Each read returns a new RelayCommand. The delegates read _currentSelectedItem when
            // they are called, not when the command is created.
            get => new RelayCommand(StopCommandExecute, StopCommandCanExecute);
        }

        public System.Windows.Input.ICommand SwitchDriverCommand
        {
            get => new RelayCommand(SwitchDriverCommandExecute, SwitchDriverCommandCanExecute);
        }

        public System.Windows.Input.ICommand UpdateFirmwareCommand
        {
            get => new RelayCommand(UpdateFirmwareCommandExecute, UpdateFirmwareCommandCanExecute);
        }
        public System.Windows.Input.ICommand SaveCameraConfigCommand
        {
            get => new RelayCommand(SaveCameraConfigCommandExecute, SaveCameraConfigCommandCanExecute);
        }

        public System.Windows.Input.ICommand GigEConfigureCommand
        {
            get => new RelayCommand(GigEConfigureCommandExecute, GigEConfigureCommandCanExecute);
        }

        /// <summary>
        /// Streaming blocks IP configuration outright. A camera record needs a live CameraObject,
        /// and an adapter record needs an AdapterInterface; both must be GigE and IsGood.
        /// </summary>
        private bool GigEConfigureCommandCanExecute()
        {
            if (_currentSelectedItem == null)
                return false;

            else if (_currentSelectedItem.IsStreaming)
                return false;

            // camera ip configuration
            else if (_currentSelectedItem.IsGigECamera && _currentSelectedItem.IsGood && _currentSelectedItem.CameraObject != null)
                return true;

            // interface ip configuration
            else if (_currentSelectedItem.IsGigEAdapter && _currentSelectedItem.IsGood && _currentSelectedItem.AdapterInterface != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Log button presses/controls with analytics log
        /// </summary>
        private void AnalyticsLogUserAction(string action, string label = "")
        {
            // When a camera with a live object is selected, its model replaces the given label and
            // also fills version. A DisplayAllAdapters toggle therefore logs the model instead of
            // "True" or "False" while a camera is selected.
            string actionLabel = label;
            string version = "";
            if (_currentSelectedItem != null && _currentSelectedItem.IsCamera && _currentSelectedItem.CameraObject != null)
            {
                actionLabel = _currentSelectedItem.Model;
                version = _currentSelectedItem.Model;
            }
            // The anonymous object is passed as the log message, so how it is rendered depends on
            // the layout configured for the "Analytics" logger.
            var logline = new
            {
                category = "CameraSelectionControl",
                action = action,
                label = actionLabel,
                version = version
            };

            analytics.Logger.Log(null, log4net.Core.Level.Notice, logline, null);
        }

        /// <summary>
        /// Log cascading menu control activation changes
        /// </summary>
        protected void AnalyticsUpdate(log4net.ILog analytics, System.Object sender)
        {
            // The action is derived from the sender's checked state after the click, so a menu
            // item that has just been checked logs CheckedAction.
            string action = isMenuItemChecked(sender) ? CheckedAction : UncheckedAction;
            string label = getMenuItemName(sender);
            string version = "";
            if (_currentSelectedItem != null && _currentSelectedItem.IsCamera && _currentSelectedItem.CameraObject != null)
            {
                version = _currentSelectedItem.Model;
            }
            var logline = new
            {
                category = "CameraSelectionControl",
                action = action,
                label = label,
                version = version
            };
            analytics.Logger.Log(null, log4net.Core.Level.Notice, logline, null);
        }

        /// <summary>
        /// A sender that is not a MenuItem counts as unchecked.
        /// </summary>
        private bool isMenuItemChecked(object sender)
        {
            MenuItem mi = sender as MenuItem;

            if (mi == null)
            {
                return false;
            }
            else
                return (bool)mi.IsChecked;
        }

        /// <summary>
        /// Falls back to "default_menuItem" when the sender is not a MenuItem. Otherwise it uses
        /// the header text, with the item's Name as the alternative branch of the conditional.
        /// </summary>
        private string getMenuItemName(object sender)
        {
            string menuItemName = "default_menuItem";

            MenuItem mi = sender as MenuItem;
            if (mi != null)
            {
                menuItemName = mi.Header.ToString() == null ? mi.Name.ToString() : mi.Header.ToString();
            }

            return menuItemName;
        }


        /// <summary>
        /// Reuses the click handler with null event args. The handler reads the selection from
        /// DeviceTreeView rather than from its arguments.
        /// </summary>
        private void GigEConfigureCommandExecute()
        {
            this.MenuItem_DeviceIPConfig_Click(this, null);
            return;
        }

        /// <summary>
        /// Writes the camera's current settings into User Set 1 and makes it the default. Steps run
        /// in order: confirm, initialize if needed, select the set, save it, then set the default.
        /// Any failure shows a message box and returns, and the finally block undoes an
        /// initialization made here.
        /// </summary>
        private void SaveCameraConfigCommandExecute()
        {
            MessageBoxResult result = System.Windows.MessageBox.Show($"This will overwrite User Set 1 and make it the default configuration. {Environment.NewLine}Continue?", "Saving Camera Settings", MessageBoxButton.YesNo, MessageBoxImage.Information);
            if (result == MessageBoxResult.Yes)
            {
                DeviceRecord record;
                try
                {
                    // SelectedItem can be something other than a DeviceRecord while the tree is
                    // rebuilt; a failed cast simply ends the action.
                    record = (DeviceRecord)this.DeviceTreeView.SelectedItem;
                }
                catch
                {
                    return;
                }
                if (record == null || record.CameraObject == null)
                {
                    return;
                }

                // Records whether this method initialized the camera, so the finally block
                // deinitializes only what it opened and leaves a camera the host already had open
                // untouched.
                bool determineInitData = false;

                try
                {
                    if (!record.CameraObject.IsInitialized())
                    {
                        try
                        {
                            record.CameraObject.Init();
                            determineInitData = true;
                        }
                        catch
                        {
                            System.Windows.MessageBox.Show("A problem occured while trying to initialize the camera.", "Failed to Initialize the Camera", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }

                    INodeMap appLayerNodeMap;
                    try
                    {
                        appLayerNodeMap = record.CameraObject.GetNodeMap();
                    }
                    catch
                    {
                        System.Windows.MessageBox.Show("A problem occured while trying to get the node map from the camera", "Failed to Retrieve the NodeMap", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    // The one symbolic value used both to select the set and to make it the
                    // default.
                    EnumValue userSetValue = new EnumValue("UserSet1");

                    // A selector node that is missing or not writable is treated as the feature
                    // not being supported, and nothing is written.
                    Enumeration userSetSelectorPtr = appLayerNodeMap.GetNode<Enumeration>("UserSetSelector");
                    if (userSetSelectorPtr != null && userSetSelectorPtr.IsWritable)
                    {
                        try
                        {
                            userSetSelectorPtr.Value = userSetValue;
                        }
                        catch
                        {
                            System.Windows.MessageBox.Show("A problem occured while trying to use User Set 1 as the current user set", "Failed to Change the Current User Set", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("This feature is not supported on this device.", "Failed to Select User Set 1", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    // Under the GenICam feature naming standard, UserSetSave stores the current
                    // settings into the set chosen by UserSetSelector, so this has to run after
                    // the selector was written.
                    SpinnakerNET.GenApi.ICommand userSetSavePtr = appLayerNodeMap.GetNode<SpinnakerNET.GenApi.ICommand>("UserSetSave");
                    // Shared by both failure paths, because in either case the selector already
                    // points at User Set 1 but nothing was stored.
                    string errorMsg = $"The current user set is changed to user set 1; however, the user set was not saved to the device. {Environment.NewLine}Please make sure that this functionality is enabled on your device.";
                    if (userSetSavePtr != null)
                    {
                        try
                        {
                            userSetSavePtr.Execute();
                        }
                        catch
                        {
                            System.Windows.MessageBox.Show(errorMsg, "Failed to Save to the Device", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(errorMsg, "Failed to Save to the Device", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    // UserSetDefault chooses the set the device loads at startup, so setting it
                    // after the save makes the stored settings the power-on configuration.
                    Enumeration userSetDefaultPtr = appLayerNodeMap.GetNode<Enumeration>("UserSetDefault");
                    if (userSetDefaultPtr != null && userSetDefaultPtr.IsWritable)
                    {
                        try
                        {
                            userSetDefaultPtr.Value = userSetValue;
                        }
                        catch
                        {
                            System.Windows.MessageBox.Show("A problem occured while trying to use User Set 1 as the default user set", "Failed to Change the Default User Set", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show($"The current user set is changed to User Set 1 and the settings are saved; however, the default user set was not set. {Environment.NewLine}Please make sure that this functionality is enabled on your device.", "Failed to Select User Set 1 as Default", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
                finally
                {
                    // The finally block also runs on the early returns inside the try, so an
                    // initialization done here is undone on every exit path.
                    if (determineInitData)
                    {
                        try
                        {
                            record.CameraObject.DeInit();
                        }
                        catch
                        {
                            System.Windows.MessageBox.Show("The camera was initialized in order to save the user set; however, a problem occured during deinitialization.", "Failed to Deinitialize Camera", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }
            else
                return;
        }

        /// <summary>
        /// Saving needs an idle camera object. Streaming cameras and updater-mode devices are
        /// excluded.
        /// </summary>
        private bool SaveCameraConfigCommandCanExecute()
        {
            if (_currentSelectedItem == null || _currentSelectedItem.CameraObject == null)
            {
                return false;
            }

            else if (_currentSelectedItem.CameraObject.IsStreaming())
            {
                return false;
            }

            else if (_currentSelectedItem.IsUpdater)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Only USB cameras with a camera object qualify. Records found with a third-party driver
        /// have no camera object and so fail this check.
        /// </summary>
        private bool SwitchDriverCommandCanExecute()
        {
            if (_currentSelectedItem == null || _currentSelectedItem.IsUSBCamera == false || _currentSelectedItem.CameraObject == null)
            {
                return false;
            }
            else
                return true;
        }

        private void SwitchDriverCommandExecute()
        {
            this.MenuItem_SwitchDriver_Click(this, null);
        }

        /// <summary>
        /// Checks run in order. An update already running blocks everything. Records without a
        /// camera object are rejected. Updater-mode devices are allowed before IsGood is looked at.
        /// Other records need IsGood, must not be adapters, and must not be streaming.
        /// </summary>
        private bool UpdateFirmwareCommandCanExecute()
        {
            if (_currentSelectedItem == null)
            {
                return false;
            }
            else if (_currentSelectedItem.IsUpdating)
            {
                return false;
            }

            else if (_currentSelectedItem.CameraObject == null)
            {
                // not a camera
                return false;
            }

            else if (_currentSelectedItem.IsUpdater)
            {
                // always allow the user to recover a bricked camera
                return true;

            }

            else if (_currentSelectedItem.IsGood && !_currentSelectedItem.IsAdapter)
            {
                if (_currentSelectedItem.CameraObject.IsStreaming())
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
                return false;
        }

        private void UpdateFirmwareCommandExecute()
        {
            AnalyticsLogUserAction("Update Device Firmware");
            this.MenuItemUpdateFirmware_Click(this, null);
            return;
        }

        /// <summary>
        /// Stop is enabled only while the camera is streaming. The MVA branch comes before the
        /// generic one and does not require IsGood.
        /// </summary>
        private bool StopCommandCanExecute()
        {
            if (_currentSelectedItem == null)
            {
                // creation of context menu before any dropdowns are populated
                return false;
            }
            else if (_currentSelectedItem.IsAdapter)
            {
                return false;
            }

            else if (_currentSelectedItem.IsStreamModeMVA)
            {
                // check the camera object for streaming values. MVA devices may present a problen when
                // starting via GUI and switching profiles
                if (_currentSelectedItem.CameraObject.IsStreaming())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if ((_currentSelectedItem.IsGigECamera || _currentSelectedItem.IsUSBCamera) && _currentSelectedItem.IsGood && _currentSelectedItem.CameraObject != null)
            {
                if (_currentSelectedItem.CameraObject.IsStreaming())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Start and stop share one click handler, which forwards to the host's start/stop handler.
        /// </summary>
        private void StopCommandExecute()
        {
            AnalyticsLogUserAction("Stop Command Execute");
            this.MenuItemStartStop_Click(this, null);
        }

        /// <summary>
        /// Start/Stop Stream Control for camera only apply to camera.
        /// </summary>
        private void Command_StartStopCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Start is the opposite of stop: it is enabled only for an initialized camera that is
            // not streaming. MVA cameras must also pass the NoCCP, incompatible, bad-subnet and
            // updater checks. GigE cameras in LWF mode also need the filter driver. USB cameras
            // only need IsGood.
            if (_currentSelectedItem == null || this.OnDeviceStartStop == null)
            {
                // creation of context menu before any dropdowns are populated
                e.CanExecute = false;
            }
            else if ((_currentSelectedItem.IsAdapter) || _currentSelectedItem.IsSystem)
            {
                e.CanExecute = false;
            }

            // mirror IsGigECamera logic with IsStreamModeMVA
            else if (!_currentSelectedItem.NoCCP && !_currentSelectedItem.IsIncompatible && !_currentSelectedItem.BadSubnet && !_currentSelectedItem.IsUpdater &&
                    _currentSelectedItem.CameraObject != null && _currentSelectedItem.IsStreamModeMVA)
            {
                // check the camera object for streaming values. MVA devices may present a problen when
                // starting via GUI and switching profiles
                try
                {
                    // The || short-circuits, so IsInitialized is only asked when the camera is not
                    // streaming. If either call throws, the catch below disables the item.
                    if (_currentSelectedItem.CameraObject.IsStreaming() || // don't need to check IsInitialized(), IsStreaming throws and error if the camera object is not connected
                        !_currentSelectedItem.CameraObject.IsInitialized())
                    {
                        e.CanExecute = false;
                    }
                    else
                    {
                        e.CanExecute = true;
                    }
                }
                catch
                {
                    // if camera not connected, just disable this menu item
                    e.CanExecute = false;
                }

            }
            else if (_currentSelectedItem.IsGood && _currentSelectedItem.CameraObject != null
                    && ((_currentSelectedItem.IsGigECamera && _currentSelectedItem.IsStreamModeLWF && _currentSelectedItem.IsFilterDriverEnabled) || _currentSelectedItem.IsUSBCamera))
            {
                // check the camera object for streaming values. MVA devices may present a problen when
                // starting via GUI and switching profiles
                try
                {
                    if (_currentSelectedItem.CameraObject.IsStreaming() || // don't need to check IsInitialized(), IsStreaming throws and error if the camera object is not connected
                        !_currentSelectedItem.CameraObject.IsInitialized())
                    {
                        e.CanExecute = false;
                    }
                    else
                    {
                        e.CanExecute = true;
                    }
                }
                catch
                {
                    // if camera not connected, just disable this menu item
                    e.CanExecute = false;
                }

            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Copying needs only some selected item. Menu_Copy_Click itself rejects records that have
        /// neither a camera nor an interface.
        /// </summary>
        private void CommandBinding_CanToolbarCopyPropertyCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DeviceTreeView != null && DeviceTreeView.SelectedItem != null);
        }

        /// <summary>
        /// Preview variant of the start check. It makes no MVA or LWF distinction: any good GigE or
        /// USB camera that is initialized and idle qualifies.
        /// </summary>
        private void CommandBinding_StartStopPreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_currentSelectedItem == null || this.OnDeviceStartStop == null)
            {
                // creation of context menu before any dropdowns are populated
                e.CanExecute = false;
            }
            else if ((_currentSelectedItem.IsAdapter) || _currentSelectedItem.IsSystem)
            {
                e.CanExecute = false;
            }
            else if ((_currentSelectedItem.IsGigECamera || _currentSelectedItem.IsUSBCamera) && _currentSelectedItem.IsGood && _currentSelectedItem.CameraObject != null)
            {
                try
                {
                    if (_currentSelectedItem.CameraObject.IsStreaming() || !_currentSelectedItem.CameraObject.IsInitialized())
                    {
                        e.CanExecute = false;
                    }
                    else
                    {
                        e.CanExecute = true;
                    }
                }
                catch
                {
                    // if camera not connected, just disable this menu item
                    e.CanExecute = false;
                }

            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void CommandBinding_CopyPropertyPreviewCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DeviceTreeView != null && DeviceTreeView.SelectedItem != null);
        }

        /// <summary>
        /// Disconnect is offered only for an initialized camera and only when the host registered a
        /// disconnect handler. A cast or SDK exception while the tree is being rebuilt disables it.
        /// </summary>
        private void CommandBinding_CanDisconnectCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool selectedItemNotNull = DeviceTreeView != null && DeviceTreeView.SelectedItem != null;

            if (selectedItemNotNull)
            {
                try
                {
                    DeviceRecord _record = (DeviceRecord)DeviceTreeView.SelectedItem;
                    if (_record != null
                        && _record.CameraObject != null
                        && _record.CameraObject.IsInitialized()
                        && OnDeviceDisconnectCommandExecuted != null)
                    {
                        e.CanExecute = true;
                        return;
                    }

                    e.CanExecute = false;
                }
                catch (Exception ex)
                {
                    // scenario where tree in between updates and user presses button
                    e.CanExecute = false;
                }
            }
            else
            {
                e.CanExecute = false;
            }

        }

        private void CommandBinding_DisconnectPreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool selectedItemNotNull = DeviceTreeView != null && DeviceTreeView.SelectedItem != null;

            if (selectedItemNotNull)
            {
                try
                {
                    DeviceRecord _record = (DeviceRecord)DeviceTreeView.SelectedItem;
                    if (_record != null
                        && _record.CameraObject != null
                        && _record.CameraObject.IsInitialized()
                        && OnDeviceDisconnectCommandExecuted != null)
                    {
                        e.CanExecute = true;
                        return;
                    }

                    e.CanExecute = false;
                }
                catch (Exception ex)
                {
                    // scenario where tree in between updates and user presses button
                    e.CanExecute = false;
                }
            }
            else
            {
                e.CanExecute = false;
            }
        }


        /// <summary>
        /// Intentionally empty; the disconnect work is in disconnectButton_Click.
        /// </summary>
        private void CommandBinding_DisconnectCommandExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
        }


        /// <summary>
        /// Does nothing unless the host registered a disconnect handler. The handler is queued on
        /// the dispatcher with a wait cursor, and the cursor is reset in a finally block even if
        /// the handler throws.
        /// </summary>
        private void disconnectButton_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("Disconnect");
            if (OnDeviceDisconnectCommandExecuted != null)
            {

                DeviceRecord _record;
                try
                {
                    _record = (DeviceRecord)DeviceTreeView.SelectedItem;
                }
                catch (Exception ex)
                {
                    return;
                }

                if (_record == null || _record.CameraObject == null)
                {
                    return;
                }

                if (CurrentSelectedItem != null)
                    Notice(log, $"[SN:{CurrentSelectedItem.Serial} Disconnecting Device");
                else
                    Notice(log, "Disconnecting Device");


                CameraSelectionWindow.DeviceEventArgs args = new CameraSelectionWindow.DeviceEventArgs();

                // A record counts as a camera when it is neither an adapter nor the system node.
                args.IsCamera = !_record.IsAdapter && !_record.IsSystem;
                args.Interface = _record.AdapterInterface;
                args.Camera = _record.CameraObject;
                args.IsSystem = _record.IsSystem;
                args.System = _record.SystemObject;
                // BeginInvoke lets the click handler return before the host's disconnect runs, so
                // the button's own processing finishes first.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                        OnDeviceDisconnectCommandExecuted(this, args);
                    }
                    catch (Exception ex)
                    {
                        log.Error("Problem disconnecting device.", ex);
                    }
                    finally
                    {
                        System.Windows.Input.Mouse.OverrideCursor = null;
                    }

                }), System.Windows.Threading.DispatcherPriority.Normal, null);
            }
        }

        /// <summary>
        /// Standard dispose pattern. SuppressFinalize stops a finalizer from running the cleanup a
        /// second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the first call does any work. With disposing false, the managed cleanup is skipped
        /// but the object is still marked disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_isDisposed)
                return;

            if (disposing)
            {
                // Clean up managed resources.
                Dispatcher_ShutdownStarted(this, null);
            }

            m_isDisposed = true;
        }
        #endregion

        /// <summary>
        /// The setter also turns off both scrollbars while an update runs and turns them back on
        /// afterwards. worker_ProgressChanged clears the flag once the 15 second post-update
        /// countdown ends.
        /// </summary>
        public bool IsFirmwareUpdateInProgress
        {
            get => _updateInProgress;
            set
            {
                _updateInProgress = value;
                rootContainer.HorizontalScrollBarVisibility = _updateInProgress ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Auto;
                rootContainer.VerticalScrollBarVisibility = _updateInProgress ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Auto;
            }
        }

        /// <summary>
        /// Tooltip for the copy to clipboard button.
        /// </summary>
        public string CopyButtonTooltip
        {
            // Computed from the current selection on every read. The setter ignores its value and
            // only raises PropertyChanged, which is how UpdateTooltips makes bindings read the
            // getter again.
            get
            {
                DeviceRecord record;
                try
                {
                    record = (DeviceRecord)DeviceTreeView.SelectedItem;
                }
                catch (Exception ex)
                {
                    return "Copy device properties to clipboard";
                }
                if (record != null
                    && (record.CameraObject != null || record.AdapterInterface != null))
                    return $"Copy {record.Model} properties to clipboard";
                else
                    return "Copy device properties to clipboard";
            }
            set
            {
                NotifyPropertyChanged("CopyButtonTooltip");
            }

        }
        /// <summary>
        /// Tooltip for the start button.
        /// </summary>
        public string StartButtonTooltip
        {
            // A null selection makes record.IsAdapter throw inside the try, so it returns the text
            // ending in a period. Adapters ask for a camera, GigE cameras in LWF mode without the
            // filter driver ask for that driver, and everything else gets the plain start text.
            get
            {
                DeviceRecord record;
                try
                {
                    record = (DeviceRecord)DeviceTreeView.SelectedItem;
                    if (record.IsAdapter)
                        return "Please select a camera to start streaming";
                }
                catch (Exception ex)
                {
                    return "Start Streaming Device.";
                }
                if (record.IsGigECamera && record.IsStreamModeLWF && !record.IsFilterDriverEnabled)
                    return "GigE Filter Driver needs to be installed";
                else
                    return "Start Streaming Device";
            }
            set
            {
                NotifyPropertyChanged("StartButtonTooltip");
            }

        }
        /// <summary>
        /// Tooltip for the property button.
        /// </summary>
        public string PropertyButtonTooltip
        {
            // Same structure as CopyButtonTooltip: the model name appears only when the record has
            // a camera or an interface object.
            get
            {
                DeviceRecord record;
                try
                {
                    record = (DeviceRecord)DeviceTreeView.SelectedItem;
                }
                catch (Exception ex)
                {
                    return "Display device property information";
                }
                if (record != null
                    && (record.CameraObject != null || record.AdapterInterface != null))
                    return $"Show {record.Model} properties";
                else
                    return "Display device property information";
            }
            set
            {
                NotifyPropertyChanged("PropertyButtonTooltip");
            }

        }

        /// <summary>
        /// Each read calls GetCameras on the selected interface, so the tooltip reflects the
        /// cameras connected right now, not those found at the last scan.
        /// </summary>
        public string AdapterForceIPContextMenuTooltip
        {
            get
            {
                DeviceRecord record;
                // when the section is on cameras, return
                try
                {
                    record = (DeviceRecord)DeviceTreeView.SelectedItem;
                }
                catch (Exception ex)
                {
                    return "Force cameras connected to this interface to be on the same subnet";
                }
                if (record != null && record.IsAdapter && record.AdapterInterface != null
                   && record.AdapterInterface.GetCameras().Count() == 0)
                    return "Cannot force IP on an interface with no cameras connected";
                else
                    return "Force cameras connected to this interface to be on the same subnet";

            }
            set
            {
                NotifyPropertyChanged("AdapterForceIPContextMenuTooltip");
            }
        }

        /// <summary>
        /// Setting the value starts a refresh, which returns at once if a scan is already running,
        /// and then notifies OnSettingsChanged subscribers.
        /// </summary>
        public bool DisplayAllAdapters
        {
            get => _displayAllAdapters;
            set
            {
                _displayAllAdapters = value;
                NotifyPropertyChanged("DisplayAllAdapters");

                try
                {
                   RefreshCameraList();
                }
                catch (Exception problem)
                {
                    // Ignored intentionally.
                }
                if (OnSettingsChanged != null)
                    OnSettingsChanged();
            }
        }

        /// <summary>
        /// Write-only. Both menu entries are disabled while the external adapter tool runs and
        /// enabled again by AdapterConfigGUIExited.
        /// </summary>
        public bool ShowAdapterConfigGUIClick
        {
            set
            {
                AdapterConfigGUIContextMenuItem.IsEnabled = value;
                CameraAdapterConfigGUIMenuItem.IsEnabled = value;
            }
        }

        /// <summary>
        /// The setter runs in this order. It closes an active config dialog when the value is null.
        /// It honours the double-click skip flag, stores the value, and for a bad-subnet record
        /// opens the config dialog modally. Otherwise it queues OnDeviceClicked unless the record
        /// is an updater and raises PropertyChanged.
        /// </summary>
        public DeviceRecord CurrentSelectedItem
        {
            get => _currentSelectedItem;
            set
            {
                // Dismiss the camera configuration dialog box if an item in device tree is deselected
                if (value == null && _cameraConfigDialog != null && _cameraConfigDialog.IsActive)
                {
                    _cameraConfigDialog.Close();
                }

                // The skip check follows the dialog close, so assigning null within 300 ms of a
                // double click still closes the dialog but leaves the stored selection unchanged.
                if (_skipNextSingleClick)
                    return;

                _currentSelectedItem = value;

                // ShowDialog blocks the setter until the dialog closes. In this branch neither
                // OnDeviceClicked nor PropertyChanged is raised.
                if (value != null && value.BadSubnet)
                {
                    _cameraConfigDialog = new CameraConfigurationDialog(this);
                    _cameraConfigDialog.ShowDialog();

                }
                else
                {
                    // The click event needs both a subscriber and a non-null selection. Assigning
                    // null therefore raises only PropertyChanged.
                    if ((OnDeviceClicked != null) && (_currentSelectedItem != null))
                    {
                        // The serial part is added only when a serial exists, giving for example
                        // "Model [SN:123] selected." or just "Model selected.".
                        log.Debug($"\"{_currentSelectedItem.Model}{(string.IsNullOrEmpty(_currentSelectedItem.Serial) ? "" : $" [SN:{_currentSelectedItem.Serial}]")}\" selected.");

                        CameraSelectionWindow.DeviceEventArgs args = new CameraSelectionWindow.DeviceEventArgs();

                        args.IsCamera = !_currentSelectedItem.IsAdapter && !_currentSelectedItem.IsSystem;
                        args.IsSystem = _currentSelectedItem.IsSystem;
                        args.Interface = _currentSelectedItem.AdapterInterface;
                        args.Camera = _currentSelectedItem.CameraObject;
                        args.System = _currentSelectedItem.SystemObject;

                        // Exactly one analytics action is chosen: interface first, then a camera
                        // with an object, then the system node with an object.
                        if (_currentSelectedItem.IsAdapter)
                        {
                            AnalyticsLogUserAction("Interface Selected");
                        }
                        else if (args.IsCamera && _currentSelectedItem.CameraObject != null)
                        {
                            AnalyticsLogUserAction("Camera Selected");
                        }
                        else if (args.IsSystem && _currentSelectedItem.SystemObject != null)
                        {
                            AnalyticsLogUserAction("System Selected");
                        }
                        // Updater-mode devices raise no click event, so the host does not try to
                        // open a device that is waiting for firmware.
                        if (!_currentSelectedItem.IsUpdater)
                        {
                            // The host handler runs later on the dispatcher, and its exceptions
                            // are logged rather than passed back into the setter.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    OnDeviceClicked(this, args);
                                }
                                catch (Exception ex)
                                {
                                    log.Error("Problem executing single click event.", ex);
                                }

                            }), System.Windows.Threading.DispatcherPriority.Normal, null);
                        }

                    }

                    NotifyPropertyChanged("CurrentSelectedItem");
                }
            }
        }

        #region Handler Definitions
        public event CameraSelectionWindow.DeviceDoubleClickedEventHandler OnDeviceDoubleClicked;
        public event CameraSelectionWindow.DeviceClickedEventHandler OnDeviceClicked;
        private event CameraSelectionWindow.DeviceStartStopEventHandler OnDeviceStartStop;
        private event CameraSelectionWindow.DeviceDisconnectEventHandler OnDeviceDisconnectCommandExecuted;
        private event CameraSelectionWindow.DeviceSelectedToConfigHandler OnDeviceSelectedToConfig;
        private event CameraSelectionWindow.DeviceFirmwareUpdateEventHandler OnDeviceFirmwareUpdateStarting;
        private event CameraSelectionWindow.DeviceFirmwareUpdateEventHandler OnDeviceFirmwareUpdateFinished;
        private event CameraSelectionWindow.DeviceDriverSwitchEventHandler OnDeviceDriverSwitchStarting;
        private event CameraSelectionWindow.DeviceDriverSwitchEventHandler OnDeviceDriverSwitchFinished;
        private event CameraSelectionWindow.DeviceIPConfigEventHandler OnDeviceIPConfigStarting;
        private event CameraSelectionWindow.DeviceIPConfigEventHandler OnDeviceIPConfigFinished;
        public event Action OnSettingsChanged;
        #endregion

        /// <summary>
        /// property change notification
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            // The handler is copied implicitly by the null check and call on the same field; with
            // no subscribers nothing happens.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when cameras are removed.
        /// </summary>
        /// <param name="serialNumber">Serial number of the removed camera.</param>
        private void OnDeviceRemoval(ulong serialNumber)
        {
            // The UI work is marshalled to the dispatcher. If the removed serial is the current
            // selection, the selection is cleared before the list refreshes, so no command acts on
            // a record whose camera is gone.
            log.Warn($"Device removal event received. [SN:{serialNumber.ToString()}]");
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The ulong serial is compared through its decimal text, so serial 12345678
                // matches a record whose Serial is "12345678".
                if (_currentSelectedItem != null && serialNumber.ToString() == _currentSelectedItem.Serial)
                    this.CurrentSelectedItem = null;
                // forces buttons to update
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                // prevent new events from interrupting the updater worker before the torn down sycle completes
                if (this != null && !_updateInProgress && _worker != null)
                {
                    //
                    // if busy wait untill next update
                    //
                    if (_worker.IsBusy && !_refreshRequired)
                    {
                        _refreshRequired = true;
                    }
                    else
                        RefreshCameraList();
                }

            }), System.Windows.Threading.DispatcherPriority.Normal, null);
        }

        private void OnDeviceArrival(ulong serialNumber)
        {
            // Arrival follows the same defer-or-refresh rule as removal, but it also queues the
            // serial so that timer_Tick can decide whether the finished scan already included it.
            Notice(log, $"Device arrival event received. [SN:{serialNumber.ToString()}]");
            var deferred = this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // prevent new events from interrupting the updater worker before the torn down sycle completes
                if (this != null && !_updateInProgress && _worker != null)
                {
                    //
                    // if busy wait untill next update
                    //
                    if (_worker.IsBusy && !_refreshRequired)
                    {
                        _refreshRequired = true;
                        // The serial is queued only when this event sets the flag. A second
                        // arrival while the flag is pending goes to the else branch and is not
                        // queued.
                        _devicesRequestingRefresh.Add(serialNumber.ToString());
                    }
                    else
                        RefreshCameraList();
                }

            }), System.Windows.Threading.DispatcherPriority.Normal, null);
        }

        private void OnInterfaceRemoval(string interfaceID)
        {
            // Interface removal works like device removal, except that the selection is cleared
            // only when it is the adapter record with the removed ID.
            log.Warn($"Interface removal event received. [ID:{interfaceID}]");
            // do the gui clean up on the UI thread
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_currentSelectedItem != null && _currentSelectedItem.IsAdapter && interfaceID == _currentSelectedItem.InterfaceID)
                    this.CurrentSelectedItem = null;
                // forces buttons to update
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                if (this != null && !_updateInProgress && _worker != null)
                {
                    //
                    // if busy wait untill next update
                    //
                    if (_worker.IsBusy && !_refreshRequired)
                    {
                        _refreshRequired = true;
                    }
                    else
                        RefreshCameraList();
                }

            }), System.Windows.Threading.DispatcherPriority.Normal, null);
        }

        private void OnInterfaceArrival(string interfaceID)
        {
            // Interface arrivals queue the interface ID. timer_Tick matches it against both camera
            // serials and adapter interface IDs, which also covers devices whose serial is blank.
            Notice(log, $"Interface arrival event received. [ID:{interfaceID}]");
            var deferred = this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // prevent new events from interrupting the updater worker before the torn down sycle completes
                if (this != null && !_updateInProgress && _worker != null)
                {
                    //
                    // if busy wait until next update
                    //
                    if (_worker.IsBusy && !_refreshRequired)
                    {
                        _refreshRequired = true;
                        _devicesRequestingRefresh.Add(interfaceID);
                    }
                    else
                        RefreshCameraList();
                }
            }), System.Windows.Threading.DispatcherPriority.Normal, null);
        }

        /// <summary>
        /// Starts a scan only when the worker is idle; otherwise the call does nothing. The lists
        /// are cleared before the worker starts, so _adapterList is filled again only by this
        /// scan's progress reports.
        /// </summary>
        internal void RefreshCameraList(bool firmwareUpdateInProgress = false)
        {
            if (!_worker.IsBusy)
            {
                log.Debug("Discovering devices...");
                // Pauses timer_Tick until worker_RunWorkerCompleted clears the flag, so polling
                // does not run against lists that are being rebuilt.
                _skipUpdate = true;
                DeviceTreeViewContextMenu.Visibility = System.Windows.Visibility.Hidden;
                _startRefreshTimeStamp = DateTime.Now;
                _message.Text = "";
                rootContainer.Content = _message;
                // Removing the tree's data source before the lists are cleared keeps the grid from
                // displaying records that are being discarded.
                treeGrid.DataContext = null;
                _message.Text = "Please wait...";

                // UpdateHelper_UpdatedCompleted passes true, so the post-update refresh shows the
                // countdown without a wait cursor.
                if (!firmwareUpdateInProgress)
                {
                    System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                }
                _adapterList.Clear();
                _cameraList.Clear();
                DeviceRecord.ResetDeviceCount();

                // A new driver control is created on the UI thread before the worker starts, and
                // the worker then uses this instance to look for third-party-driver devices.
                InitializeDeviceDriverControl();
                // The timestamp is taken again just before the worker starts, so the total logged
                // on completion covers the worker and the completion handler.
                _startRefreshTimeStamp = DateTime.Now;
                // The system is passed as the worker argument. A null system gives a scan that
                // lists no interfaces.
                _worker.RunWorkerAsync(_system);
            }
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Clears the wait cursor on every completion, including after a firmware-update
            // refresh that never set it.
            System.Windows.Input.Mouse.OverrideCursor = null;
            foreach (DeviceRecord item in _adapterList)
            {
                // Every adapter left without children gets one placeholder row. Its null
                // CameraObject keeps it out of the compatible-camera count below.
                if (item.Items.Count == 0)
                {
                    // No Cameras need to come from camlist objects!
                    DeviceRecord r = new DeviceRecord("No Devices Detected", "", "", true, item);
                    r.ShowContextMenu = false;
                    r.IsGigECamera = true;
                    r.CameraObject = null;
                    _cameraList.Add(r);
                }
            }

            // show the adapter list
            if (_camerasDetected || _displayAllAdapters)
            {
                _message.ContextMenu.Visibility = System.Windows.Visibility.Collapsed;
                // Binds the unsorted tree. The sort options below are used only to look for the
                // earlier selection, not to order the display.
                treeGrid.DataContext = _rootAdapter.Items;
                rootContainer.Content = treeGrid;

                // there is a device selected, check if it is no longer in the filter
                if (this.CurrentSelectedItem != null)
                {
                    // Selected item may have changed if the sorting order changed.  Update
                    // _currentSelectedItem only if the previously selected item not found at all, 
                    bool found = false;
                    // Builds the sequence ordered by whichever sort option is checked. Model order
                    // is the fallback when none is checked.
                    if (sortSerialColumn.IsChecked)
                    {
                        _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.Serial);
                    }
                    else if (sortDeviceCountColumn.IsChecked)
                    {
                        _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.DeviceIndexCount);
                    }
                    else if (sortIPAddressColumn.IsChecked)
                    {
                        _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.IPAddress);
                    }
                    else if (sortSubnetMaskColumn.IsChecked)
                    {
                        _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.SubnetMask);
                    }
                    else if (sortLinkSpeedColumn.IsChecked)
                    {
                        _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.LinkSpeed);
                    }
                    else if (sortFirmwareVersionColumn.IsChecked)
                    {
                        _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.FirmwareVersion);
                    }
                    else if (sortBusNumberColumn.IsChecked)
                    {
                        _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.BusNumber);
                    }
                    else
                    {
                        _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.Model);
                    }

                    foreach (var item in _sortedChildren)
                    {
                        DeviceRecord record = item;
                        // Matches on a non-empty serial, so a selected record with a blank serial,
                        // such as an adapter, is never found and the selection is cleared after
                        // every refresh.
                        if (record.Serial != "" && record.Serial == this.CurrentSelectedItem.Serial)
                        {
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        this.CurrentSelectedItem = null;
                    }
                }

            }
            else
            {
                // Runs r7 and r8 appear only when incompatible devices exist. Counts take a plural
                // "s" only above one, so 0 interfaces reads "0 interface detected." and 2 reads "2
                // interfaces detected.".
                _message.Text = "";
                Run r1 = new Run($"0 device detected. ");
                Run r2 = new Run($"{_interfaceCount} interface{(_interfaceCount > 1 ? "s" : "")} detected. ");
                Run r3 = new Run($"Click Here");
                Run r4 = new Run(" to show interfaces.");
                Run r5 = new Run($"Click Here");
                Run r6 = new Run(" to refresh.");
                Run r7 = new Run($"{totalNumberOfIncompatibleDevices}");
                Run r8 = new Run($" incompatible device{(totalNumberOfIncompatibleDevices > 1 ? "s" : "")} detected.");

                Hyperlink showInterfacesLink = new Hyperlink(r3);
                // The link checks the show-all menu item rather than setting the field directly,
                // so it follows the same path as the menu.
                showInterfacesLink.Click += (eventSender, args) =>
                {
                    ShowAllAdapterMenuItem.IsChecked = true;
                };
                Hyperlink refreshLink = new Hyperlink(r5);
                // The refresh link calls RefreshCameraList, which does nothing while the worker is
                // still busy.
                refreshLink.Click += (eventSender, args) =>
                {
                    RefreshCameraList();
                };
                _message.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                _message.Inlines.Add(r1);
                _message.Inlines.Add(System.Environment.NewLine);
                if (totalNumberOfIncompatibleDevices > 0)
                {
                    _message.Inlines.Add(r7); _message.Inlines.Add(r8);
                    _message.Inlines.Add(System.Environment.NewLine);
                }

                _message.Inlines.Add(r2);
                _message.Inlines.Add(System.Environment.NewLine);
                _message.Inlines.Add(showInterfacesLink);
                _message.Inlines.Add(r4);
                _message.Inlines.Add(System.Environment.NewLine);
                _message.Inlines.Add(refreshLink);
                _message.Inlines.Add(r6);
                _message.Inlines.Add(System.Environment.NewLine);
                // Shows the message's own context menu only in the empty state; it is collapsed
                // when the tree is displayed.
                _message.ContextMenu.Visibility = System.Windows.Visibility.Visible;
            }
            // The tree's context menu was hidden when the scan started and is restored here in
            // both branches.
            DeviceTreeViewContextMenu.Visibility = System.Windows.Visibility.Visible;
            // The total in milliseconds since the worker was started is logged and appended to the
            // timing text.
            String result = (DateTime.Now - _startRefreshTimeStamp).TotalMilliseconds.ToString();

            timeProfilingResult.AppendLine($"Total Time: {result} ms");
            log.Debug($"Total time elapsed for device discovery: {result} ms");

            // if devices exist in the list while saving perist IP, run the tasks to execute.
            int numCompatibleCameras = 0;
            // Counts records that have a camera object, which leaves out placeholders and
            // third-party-driver records. It also starts a persistent-IP save for each camera
            // whose serial was queued by a force-IP request.
            foreach (DeviceRecord item in _cameraList)
            {
                if (item.CameraObject != null)
                {
                    numCompatibleCameras++;
                    // Find returns null when the serial is not queued. A matched serial is saved
                    // once and then removed.
                    if (_devicesToSavePersistentIP.Find(serial => serial == item.Serial) != null)
                    {
                        SavePersistentIPConfig(item);
                        // List.Remove drops only the first occurrence, so a serial queued twice
                        // stays queued once for a later refresh.
                        _devicesToSavePersistentIP.Remove(item.Serial);
                    }
                }
            }

            // Uses "s" whenever the count is not one, so 0 and 2 are plural and 1 is singular.
            if (this._interfaceList != null)
                Notice(log, $"Discovered {this._interfaceList.Count} interface{(this._interfaceList.Count != 1 ? "s" : "")} and {numCompatibleCameras} compatible device{(numCompatibleCameras != 1 ? "s" : "")}.");
            else
                Notice(log, $"Discovered 0 interface and {numCompatibleCameras} compatible device.");

            // Polling in timer_Tick resumes only after the tree or message is in place.
            _skipUpdate = false;

            // spawn an Oryx info dialog box if appropriate based on user settings and device presence
            if (_oryxDetected)
            {
                if (_settings.CameraSelectionControlPersistentSettings.ShowOryxInfo && _oryxDialogDismissed)
                {
                    _oryxDialogDismissed = false;
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        OryxInfoWindow oryxInfo = new OryxInfoWindow();
                        oryxInfo.ShowDialog();
                        _oryxDialogDismissed = true;
                    }));
                }

                // Reset whether or not the dialog was shown, so the next scan must detect the
                // model again.
                _oryxDetected = false;
            }

            // spawn an FFY-DL info dialog box if appropriate based on user settings and device presence
            if (_fireflyDLDetected)
            {
                // Same rule as the dialog above, using the other setting and flag pair.
                if (_settings.CameraSelectionControlPersistentSettings.ShowFireflyDLInfo && _fireflyDLDialogDismissed)
                {
                    _fireflyDLDialogDismissed = false;
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        FireflyDLInfoWindow fireflyDLInfo = new FireflyDLInfoWindow();
                        fireflyDLInfo.ShowDialog();
                        _fireflyDLDialogDismissed = true;
                    }));
                }

                _fireflyDLDetected = false;
            }

        }

        /// <summary>
        /// Support handling for progress changed events from Wait Timers.
        /// </summary>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // System updated, break through and update UI, keep the updater on screen.
            try
            {
                // During an update, progress values 0 to 15 count down the reboot wait. For
                // example, k = 4 shows "...11". At 15 the text changes to scanning and the update
                // flag is cleared, which also turns the scrollbars back on. The first
                // ReportProgress(0) of a scan also shows 15.
                if (_updateInProgress)
                {
                    if (e.ProgressPercentage < 15)
                    {
                        _message.Text = $"{_firmwareUpdateMessage}{Environment.NewLine}{Environment.NewLine}Waiting 15 seconds to let device finish reboot...{15 - e.ProgressPercentage}";
                    }
                    else
                    {
                        _message.Text = $"Please wait...scanning for devices";
                        IsFirmwareUpdateInProgress = false;
                    }
                }
                else
                {
                    _message.Text = $"Please wait...scanning for devices";
                }
            }
            catch (Exception ex) { log.Error(ex); }


            // add adapters to tree view
            DeviceRecord updateDeviceRecord = e.UserState as DeviceRecord;
            // Only reports carrying a DeviceRecord add an adapter; plain numeric reports skip
            // this. Contains stops the same record from being added twice.
            if (updateDeviceRecord != null && _adapterList != null)
            {
                if (!_adapterList.Contains(updateDeviceRecord))
                {
                    _adapterList.Add(updateDeviceRecord);
                }
            }
        }

        /// <summary>
        /// Populate the TreeView with Interface objects. This implements BackgroundWorker for 
        /// long running task.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a pool thread. It reads SDK objects, writes several fields and _cameraList
            // directly, and sends interface records to the UI through ReportProgress. The
            // attribute lets the catch blocks here receive corrupted-state exceptions under .NET
            // Framework.
            BackgroundWorker worker = (BackgroundWorker)sender;
            ManagedSystem system = e.Argument as ManagedSystem;

            // Sent at the start of every scan so the message changes from the previous state to
            // the scanning text.
            worker.ReportProgress(0); // send a message to clear existing progress bars

            int k;

            // giver the system 15 seconds to update itself on a FU
            if (_updateInProgress)
            {
                // Sixteen reports, k = 0 to 15, each after a one second sleep, give the rebooted
                // device about 16 seconds before interfaces are queried.
                for (k = 0; k <= 15; k++)
                {
                    Thread.Sleep(1000);
                    worker.ReportProgress(k);
                }
            }

            // if camerasDetected == false, no cameras are found.
            _camerasDetected = false;

            // start profiling
            timeProfilingResult.Clear();
            DateTime StartTimestamp = DateTime.Now;
            TimeSpan ETFromInterfaceListProfiling = DateTime.Now - StartTimestamp;

            // check current system and add interfaces to a list
            if (system != null)
            {
                // Without a system, _interfaceList and _interfaceCount keep their values from the
                // previous scan.
                _interfaceList = system.GetInterfaces();
                _interfaceCount = _interfaceList.Count;
            }

            timeProfilingResult.AppendLine($"Get Interfaces() took {ETFromInterfaceListProfiling.TotalMilliseconds} ms");
            log.Debug($"Obtaining interface list took {ETFromInterfaceListProfiling.TotalMilliseconds} ms");

            // adapters to report to the UI thread once scanning finishes
            List<DeviceRecord> updaterDevices = new List<DeviceRecord>();
            // Counts scan passes so a force-IP search stops after eight passes even if some
            // searched IDs never appear.
            int numWhileIterations = 0;
            // Reset on the worker thread and read by the completion handler after the worker
            // finishes.
            totalNumberOfIncompatibleDevices = 0;
            // Becomes true when the last device ID waiting for a force-IP search is found, which
            // ends the loop.
            bool idntifiedDeviceForceIP = false;
            // Each pass rebuilds both roots from scratch, so records from an earlier pass are
            // dropped. A pass repeats only while a force-IP search is active.
            do
            {
                _rootAdapter = new DeviceRecord("System", "", "", true, null);
                _rootAdapter.IsAdapter = true;
                _rootAdapter.IsSystem = false;

                _rootSystem = new DeviceRecord("System", "", "", false, _rootAdapter);
                _rootSystem.IsAdapter = false;
                _rootSystem.IsSystem = true;
                _rootSystem.SystemObject = system;

                if (_interfaceList == null)
                {
                    // No interface is detected.
                }
                else
                {

                    // For each interface: query its cameras and probe for incompatible devices,
                    // skip it if both are absent, then build the interface record, its
                    // incompatible children and its camera children.
                    foreach (var item in _interfaceList)
                    {
                        // An empty list is created first so that Count works if GetCameras throws
                        // below.
                        ManagedCameraList camList = new ManagedCameraList();

                        // start profiling
                        DateTime timestamp = DateTime.Now;
                        try
                        {
                            camList = item.GetCameras();
                        }
                        catch (Exception exCamListQuery)
                        {
                            log.Error($"There was a problem querying interface {item.ToString()}. Make sure no unsupported devices are connected to this interface", exCamListQuery);
                        }
                        // End Pair to profile

                        item.GetTLNodeMap().InvalidateNodes();
                        // Elapsed time covers the camera query and the node invalidation for this
                        // interface.
                        TimeSpan elapsed = DateTime.Now - timestamp;

                        // check if the interface has an incompatible camera to report. This scenario does not necessarily
                        // indicate the existence of any other cameras then the incompatible one.
                        bool interfaceHasIncompatibleCam = false;
                        // A selector node that is available and writable is taken as a sign that
                        // incompatible devices exist. Any exception leaves the flag false.
                        try
                        {
                            var interfaceNodeMap = item.GetTLNodeMap();
                            Integer incompDevSelector = interfaceNodeMap.GetNode<Integer>("IncompatibleDeviceSelector");
                            if (incompDevSelector.IsAvailable && incompDevSelector.IsWritable)
                            {
                                interfaceHasIncompatibleCam = true;
                            }
                        }
                        catch (Exception ex) { }

                        // Interface with no cameras and no incompatible camera detected is just discarded, if not chosen to display.
                        if (camList.Count == 0 && !interfaceHasIncompatibleCam && !_displayAllAdapters)
                        {
                            // The interface is not added, and _camerasDetected stays unchanged by
                            // it.
                            continue; // no interface is added, the system has 0 device for the UI.
                        }

                        // Set for every kept interface, so with show-all on an interface without
                        // cameras still counts as detected.
                        _camerasDetected = true;

                        // non-cameras can be queried with nodemap
                        INodeMap itlNodemap = item.GetTLNodeMap();
                        DeviceInformation iinfo = new DeviceInformation(itlNodemap, (camList.Count > 0));
                        // Waits at most 30 ms for the lock. If the lock is not obtained the timing
                        // line is skipped rather than blocking the scan, and Exit runs only after
                        // a successful enter.
                        if (Monitor.TryEnter(timeProfilingResult, 30))
                        {
                            timeProfilingResult.AppendLine($"Scanning {iinfo.InterfaceDisplayName} took {elapsed.TotalMilliseconds} ms");
                            log.Debug($"Scanning {iinfo.InterfaceDisplayName} took {elapsed.TotalMilliseconds} ms");
                            Monitor.Exit(timeProfilingResult);
                        }

                        // The interface record is parented to _rootSystem. The DeviceRecord
                        // constructor is given the parent and no separate add follows.
                        DeviceRecord child = new DeviceRecord(iinfo.InterfaceDisplayName, "", "", true, _rootSystem);
                        child.AdapterInterface = item;
                        child.InterfaceID = iinfo.InterfaceID;
                        child.IsAdapter = true;
                        // MVA is taken from the display name containing "MVA".
                        child.IsInterfaceMVA = iinfo.InterfaceDisplayName.Contains("MVA");

                        // GigE interfaces take their address, mask, MAC and filter-driver status
                        // from the interface information. USB3 Vision interfaces are only marked
                        // as USB.
                        if (iinfo.InterfaceType.Equals(InterfaceTypeEnum.GigEVision))
                        {
                            child.IsGigE = true;
                            child.IPAddress = iinfo.GevInterfaceSubnetIPAddress;
                            child.SubnetMask = iinfo.GevInterfaceSubnetMask;
                            child.MacAddress = iinfo.GevInterfaceMacAddress;

                            child.IsFilterDriverEnabled = iinfo.FilterDriverStatus;
                        }

                        else if (iinfo.InterfaceType.Equals(InterfaceTypeEnum.USB3Vision))
                        {
                            child.IsUSB = true;
                        }

                        try
                        {
                            //
                            // Add incompatible cameras to the tree. This type of cameras always live at the
                            // adapter level. 
                            //
                            Integer incompatibleDeviceCount = itlNodemap.GetNode<Integer>("IncompatibleDeviceCount");
                            Integer incompatibleDeviceSelector = itlNodemap.GetNode<Integer>("IncompatibleDeviceSelector");
                            if (incompatibleDeviceCount.IsAvailable && incompatibleDeviceCount.IsReadable && incompatibleDeviceSelector.IsAvailable && incompatibleDeviceSelector.IsWritable)
                            {
                                // Writing index k to the selector makes the ID and model registers
                                // read that device. The count node is read again on every loop
                                // test.
                                for (k = 0; k < incompatibleDeviceCount.Value; k++)
                                {
                                    try
                                    {
                                        incompatibleDeviceSelector.Value = k;

                                        StringReg idReg = itlNodemap.GetNode<StringReg>("IncompatibleDeviceID");
                                        StringReg incModelReg = itlNodemap.GetNode<StringReg>("IncompatibleDeviceModelName");

                                        DeviceRecord newCamClass;
                                        // The incompatible device's ID goes into the serial slot
                                        // of the record, which is created as a child of the
                                        // interface record.
                                        newCamClass = new DeviceRecord(incModelReg.Value, idReg.Value, "", false, child);


                                        newCamClass.AdapterInterface = item;
                                        // Incompatible devices have no camera object, so the
                                        // interface node map is kept on the record instead.
                                        newCamClass.TLNodeMap = itlNodemap;
                                        newCamClass.CameraObject = null;
                                        newCamClass.IsGigE = child.IsGigE;
                                        newCamClass.IsUSB = child.IsUSB;
                                        newCamClass.IsFilterDriverEnabled = child.IsFilterDriverEnabled;

                                        try
                                        {
                                            if (newCamClass.IsGigE)
                                            {
                                                // populate readonly flag
                                                newCamClass.IsGigECamera = true;

                                                INode ipAddressNode = itlNodemap.GetNode<Integer>("IncompatibleGevDeviceIPAddress");
                                                if (ipAddressNode != null && ipAddressNode.IsReadable)
                                                {
                                                    if (BitConverter.IsLittleEndian)
                                                    {
                                                        var bytes = BitConverter.GetBytes((uint)((Integer)ipAddressNode).Value);
                                                        Array.Reverse(bytes);
                                                        newCamClass.IPAddress = string.Join(".", bytes.Select(n => n.ToString()));
                                                    }
                                                    else
                                                        newCamClass.IPAddress = new IPAddress(BitConverter.GetBytes(((Integer)ipAddressNode).Value)).ToString();
                                                }
                                                else
                                                    newCamClass.IPAddress = "N/A";

                                                // Converted the same way as the IP address; if the
                                                // node is unreadable, no mask is set.
                                                INode subnetMaskNode = itlNodemap.GetNode<Integer>("IncompatibleGevDeviceSubnetMask");
                                                if (subnetMaskNode != null && subnetMaskNode.IsReadable)
                                                {
                                                    if (BitConverter.IsLittleEndian)
                                                    {
                                                        var bytes = BitConverter.GetBytes((uint)((Integer)subnetMaskNode).Value);
                                                        Array.Reverse(bytes);
                                                        newCamClass.SubnetMask = string.Join(".", bytes.Select(n => n.ToString()));
                                                    }
                                                    else
                                                        newCamClass.SubnetMask = new IPAddress(BitConverter.GetBytes(((Integer)subnetMaskNode).Value)).ToString();
                                                }

                                                INode macNode = itlNodemap.GetNode<Integer>("IncompatibleGevDeviceMACAddress");
                                                if (macNode != null && macNode.IsReadable)
                                                {
                                                    // The MAC is formatted by a shared utility from the
                                                    // 64-bit node value.
                                                    newCamClass.MacAddress = UtilityClass.LongToMacAddressString(((Integer)macNode).Value);
                                                }

                                                // determine if camera on different subnet than adapter
                                                try
                                                {
                                                    // "N/A" or an empty address fails to parse. The
                                                    // exception is logged at debug level and BadSubnet
                                                    // keeps its value.
                                                    IPAddress camIP = IPAddress.Parse(newCamClass.IPAddress);
                                                    IPAddress adapterIP = IPAddress.Parse(child.IPAddress);
                                                    IPAddress adapterSubnetMask = IPAddress.Parse(child.SubnetMask);

                                                    IPAddress adapterNetwork = GetNetworkAddress(camIP, adapterSubnetMask);
                                                    IPAddress cameraNetwork = GetNetworkAddress(adapterIP, adapterSubnetMask);

                                                    if (!adapterNetwork.Equals(cameraNetwork))
                                                    {
                                                        newCamClass.BadSubnet = true;
                                                    }
                                                    else
                                                        newCamClass.BadSubnet = false;
                                                }
                                                catch (Exception ex)
                                                {
                                                    log.Debug(ex);
                                                }
                                            }
                                            else
                                            {
                                                newCamClass.IsUSBCamera = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            log.Debug(ex);
                                        }
                                                                                
                                        // Updater mode is recognised only when the subnet is fine
                                        // and the model text is exactly "Updater".
                                        if (!newCamClass.BadSubnet)
                                        {
                                            if (newCamClass.Model == "Updater")
                                                newCamClass.IsUpdater = true;
                                        }
                                        // The incompatible flag and the tally are updated only
                                        // when every read above succeeded; an exception skips both
                                        // for that index.
                                        newCamClass.IsIncompatible = true;
                                        totalNumberOfIncompatibleDevices++; //update tally of incompatible devices
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Debug($"{iinfo.InterfaceDisplayName} - Problem enumerating incompatible device at index {k}.", ex);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Debug("Problem querying incompatible device.", ex);
                        }

                        //
                        // gather information for cameras and populate sub menus
                        //
                        if (camList.Count > 0)
                        {
                            // Each camera is wrapped in its own try, so a failure reading one
                            // camera drops only that camera from the tree.
                            foreach (IManagedCamera cam in camList)
                            {
                                try
                                {
                                    string camDeviceID = default(string);
                                    INodeMap nodeMapTLDevice = cam.GetTLDeviceNodeMap();

                                    DeviceInformation camInfo = new DeviceInformation(nodeMapTLDevice);
                                    camDeviceID = camInfo.DeviceID;
                                    // Removes a found ID from the force-IP search list. For two
                                    // searched IDs, finding the first leaves one and the flag
                                    // false; finding the second empties the list and sets the
                                    // flag.
                                    if (_deviceIDsToSearch.Exists(id => id == camDeviceID))
                                    {
                                        _deviceIDsToSearch.Remove(camDeviceID);

                                        // the flag indicates whether to search for cameras again upon refresh.
                                        idntifiedDeviceForceIP = !_deviceIDsToSearch.Any();
                                    }

                                    // The camera record is parented to the interface record and
                                    // keeps the interface so that force IP and persistent-IP
                                    // saving can reach it.
                                    DeviceRecord camClass = new DeviceRecord(camInfo.DeviceModelName, camInfo.DeviceSerialNumber, "", false, child);
                                    camClass.AdapterInterface = item;

                                    // Generic Parameters
                                    camClass.FirmwareVersion = camInfo.DeviceFirmwareVersion;

                                    if (camInfo.DeviceTLType == DeviceTypeEnum.GigEVision)
                                    {
                                        INodeMap nodeMapTLStream = cam.GetTLStreamNodeMap();
                                        // for Gige cameras only
                                        Enumeration _streamMode = nodeMapTLStream.GetNode<Enumeration>("StreamMode");
                                        // Stream mode is read only from a writable node and
                                        // compared with the text "LWF" and "MVA"; other values set
                                        // neither flag.
                                        if (_streamMode != null && _streamMode.IsWritable)
                                        {
                                            // lwf indicates current camera is Gige camera.
                                            if (_streamMode.ToString().Equals("LWF"))
                                            {
                                                camClass.IsStreamModeLWF = true;
                                            }
                                            // mva indicates current camera is legacy Gige camera.
                                            if (_streamMode.ToString().Equals("MVA"))
                                            {
                                                camClass.IsStreamModeMVA = true;
                                            }
                                        }

                                        camClass.IsGigECamera = true;
                                        camClass.IPAddress = camInfo.GevDeviceIPAddress;
                                        camClass.SubnetMask = camInfo.GevDeviceSubnetMask;
                                        camClass.MacAddress = camInfo.GecDeviceMacAddress;

                                        camClass.IsFilterDriverEnabled = child.IsFilterDriverEnabled;

                                        // The device's wrong-subnet node can only set BadSubnet,
                                        // never clear it.
                                        IBool badsubnet = nodeMapTLDevice.GetNode<IBool>("GevDeviceIsWrongSubnet");
                                        if (badsubnet != null && badsubnet.IsReadable)
                                        {
                                            if (camClass.BadSubnet == true || badsubnet.Value == true)
                                                camClass.BadSubnet = true;
                                        }

                                        try
                                        {
                                            // Link speed is stored as text, so sorting by it
                                            // compares strings.
                                            IInteger TLlinkspeed = nodeMapTLDevice.GetNode<IInteger>("DeviceLinkSpeed");
                                            if (TLlinkspeed != null && TLlinkspeed.IsReadable)
                                            {
                                                camClass.LinkSpeed = TLlinkspeed.Value.ToString();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            log.Debug(ex);
                                        }

                                        // The host-side receive speed, which
                                        // GetInterfaceLinkSpeedFromCamera later returns by serial.
                                        Integer hostLinkSpeed = itlNodemap.GetNode<Integer>("GevInterfaceReceiveLinkSpeed");
                                        if (hostLinkSpeed != null && hostLinkSpeed.IsReadable)
                                        {
                                            camClass.InterfaceReceiveLinkSpeed = hostLinkSpeed.Value;
                                        }
                                    }
                                    else
                                    {
                                        camClass.IsUSBCamera = true;

                                        try
                                        {
                                            // USB cameras report speed through an enumeration
                                            // node; its value is stored as text.
                                            IEnum TLlinkspeed = nodeMapTLDevice.GetNode<IEnum>("DeviceCurrentSpeed");
                                            if (TLlinkspeed != null && TLlinkspeed.IsReadable)
                                            {
                                                camClass.LinkSpeed = TLlinkspeed.Value.ToString();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            log.Debug(ex);
                                        }
                                    }

                                    // Updater mode is read only for cameras on a good subnet.
                                    if (!camClass.BadSubnet)
                                    {
                                        IBool isUpdater = nodeMapTLDevice.GetNode<IBool>("DeviceIsUpdater");
                                        if (isUpdater != null && isUpdater.IsReadable)
                                        {
                                            if (isUpdater.Value == true)
                                                camClass.IsUpdater = true;
                                        }
                                    }

                                    IBool isU3VProtocol = nodeMapTLDevice.GetNode<IBool>("DeviceU3VProtocol");
                                    if (isU3VProtocol != null && isU3VProtocol.IsReadable)
                                    {
                                        // A camera that reports not using the USB3 Vision protocol
                                        // is marked incompatible but still keeps its camera object
                                        // and list entry.
                                        if (isU3VProtocol.Value == false)
                                        {
                                            camClass.IsIncompatible = true;
                                        }
                                    }

                                    // Only at this point does the camera enter the shared list;
                                    // every read above had to succeed first.
                                    camClass.CameraObject = cam;
                                    _cameraList.Add(camClass);

                                    Notice(log, $"\"{camClass.Model}{(string.IsNullOrEmpty(camClass.Serial) ? "" : $" [SN:{camClass.Serial}]")}\" has been detected on \"{camClass.parent.Model}\".");

                                    // Oryx ad-hoc detection
                                    _oryxDetected |= camClass.Model.ToUpper().Contains("ORYX");
                                    // Both substrings must appear, compared in upper case. The
                                    // flags OR-accumulate over every camera of every pass.
                                    _fireflyDLDetected |= camClass.Model.ToUpper().Contains("FFY") && camClass.Model.ToUpper().Contains("DL");
                                }
                                catch (SpinnakerException spinExp)
                                {
                                    log.Error($"Error enumerating device on {child.Model}: {spinExp.Message}");
                                }
                                catch (Exception exp)
                                {
                                    log.Error($"Error enumerating device on {child.Model}: {exp.Message}");
                                }

                            }
                        }

                        // Interface records are collected and reported only after the loop, so the
                        // UI receives records from the last pass only.
                        if (child != null)
                        {
                            updaterDevices.Add(child);
                        }
                    }

                    // Break out of the loop in any of the scenarios:
                    // 1) more than 7 iterations were made
                    // 2) all devices searched for after forcing IP were found
                    // 3) no search for devices is required
                    if ((++numWhileIterations > 7) || idntifiedDeviceForceIP || !_searchForCamerasUponRefresh)
                    {
                        // Clears the search request so later scans run a single pass. With no
                        // force-IP pending the flag is already false and the first pass ends the
                        // loop.
                        _searchForCamerasUponRefresh = false;
                        break;
                    }
                    else
                    {
                        // Before another pass, the collected interfaces and the shared camera list
                        // are cleared so the next pass does not duplicate them.
                        updaterDevices.Clear();
                        _cameraList.Clear();
                    }
                }
            } while (_searchForCamerasUponRefresh);

            // Each interface record reaches _adapterList on the UI thread through
            // worker_ProgressChanged.
            foreach (DeviceRecord updater in updaterDevices)
            {
                // force worker progress to update the tree
                worker.ReportProgress(0, updater);
            }

            DateTime startDriverCheck = DateTime.Now;

            //
            // Check for cameras that are in a wrong driver so that they can be populated in the tree.
            //
            Dictionary<string, SpinSwitchLibrary.DeviceElement> problemDeviceDict = _devDriverControl.FindU3VCamerasWith3rdPartyDriver();

            // Time spent looking for USB3 Vision devices bound to another driver is appended to
            // the profiling text.
            TimeSpan driverCheckTime = DateTime.Now - startDriverCheck;
            timeProfilingResult.AppendLine($"Scanning for 3rd party devices took: {driverCheckTime.TotalMilliseconds}ms");
            log.Debug($"Scanning for 3rd party devices took: {driverCheckTime.TotalMilliseconds}ms");

            // Any such device makes the tree display even when no interface was kept.
            if (problemDeviceDict.Count > 0)
            {
                _camerasDetected = true;

                List<SpinSwitchLibrary.DeviceElement> problemDevices = new List<SpinSwitchLibrary.DeviceElement>();

                //
                // Either identify the parent of the problem device or create an interface object for 
                // unknown device
                //
                foreach (KeyValuePair<string, SpinSwitchLibrary.DeviceElement> item in problemDeviceDict)
                {
                    bool parentFound = false;

                    // An empty result means no parent adapter was identified, and the device goes
                    // to the unknown group.
                    string parentFindResult = _devDriverControl.FindParentAdapterID(item.Key);

                    //
                    // CameraSelection window's internal model is not always up-to-date in relation to SpinSwitch's
                    // device's model. Hence, we cannot expect the model device from CameraSelectionWindow 
                    // always point to the right device. 
                    //
                    if (parentFindResult.Length > 0)
                    {
                        // Only USB adapters already in _adapterList are checked. A match is a
                        // case-insensitive substring test of the adapter's interface ID within the
                        // parent ID.
                        foreach (DeviceRecord item2 in _adapterList)
                        {
                            if (!item2.IsUSBAdapter)
                                continue;
                            DeviceInformation iinfo = new DeviceInformation(item2.AdapterInterface.GetTLNodeMap());
                            if (parentFindResult.ToLower().Contains(iinfo.InterfaceID.ToLower()))
                            {
                                parentFound = true;

                                // The record is parented to the matched adapter and marked as
                                // having the wrong driver. Its device element is what the
                                // driver-switch dialog later receives.
                                DeviceRecord newCamClass = new DeviceRecord(item.Value.device.Name, "", "", false, item2);

                                Notice(log, $"3rd-party device \"{item.Value.device.Name}\" has been detected.");

                                newCamClass.IsUSBCamera = true;
                                newCamClass.WrongDriver = true;
                                newCamClass.DeviceElementObject = item.Value;

                                // break out of the for loop
                                break;
                            }
                        }
                    }

                    // Devices whose parent was not matched are gathered into one synthetic group
                    // below.
                    if (parentFound == false)
                    {
                        problemDevices.Add(item.Value);
                    }
                }

                if (problemDevices.Count > 0)
                {
                    // A synthetic adapter record under _rootSystem. It has no interface object and
                    // is reported to the UI like a scanned interface.
                    DeviceRecord child = new DeviceRecord("Unknown U3V Devices", "", "", true, _rootSystem);
                    child.IsAdapter = true;
                    child.IsUSB = true;

                    foreach (SpinSwitchLibrary.DeviceElement item in problemDevices)
                    {
                        DeviceRecord newCamClass = new DeviceRecord(item.device.Name, "", "", false, child);
                        Notice(log, $"Unknown U3V devices \"{item.device.Name}\" has been detected.");
                        newCamClass.WrongDriver = true;
                        newCamClass.IsUSB = true;
                        newCamClass.DeviceElementObject = item;

                    }
                    // Sent once with all its children already attached.
                    worker.ReportProgress(0, child);
                }
            }
        }

        /// <summary>
        /// Given a network interface and array of existing network interfaces, 
        /// determines which network interface in the array is a match for the 
        /// given network interface.
        /// </summary>
        /// <param name="adapters">Array of network interfaces to look through</param>
        /// <param name="interfaceInfo">Device information of the interface to identify.</param>
        private NetworkInterface IdentifyNetworkInterface(NetworkInterface[] adapters, DeviceInformation interfaceInfo)
        {
            // Returns the first operating-system adapter whose physical address text contains the
            // interface ID with its first four characters removed, compared in lower case, or null
            // if none matches.
            NetworkInterface foundAdapter = null;

            string ifaceMAC = interfaceInfo.InterfaceID.Remove(0, 4);

            foreach (var adapter in adapters)
            {
                // PhysicalAddress.ToString gives the hex digits without separators, so the
                // remaining part of the ID has to be in that same form to match.
                if (adapter.GetPhysicalAddress().ToString().ToLower().Contains(ifaceMAC.ToLower()))
                {
                    foundAdapter = adapter;
                    break;
                }
            }

            return foundAdapter;
        }

        /// <summary>
        /// Get selected device and copy its properties to clipboard.
        /// </summary>
        private void Menu_Copy_Click(object sender, RoutedEventArgs e)
        {
            // Builds a property window object only to use its text and copies that to the
            // clipboard; the window is never shown.
            AnalyticsLogUserAction("Copy Device Properties");
            DeviceRecord record;
            try
            {
                record = (DeviceRecord)DeviceTreeView.SelectedItem;
            }
            catch
            {
                return;
            }
            if (record == null || (record.CameraObject == null && record.AdapterInterface == null))
            {
                return;
            }

            DevicePropertyWindow propertyWindow = null;

            if (record.IsAdapter)
            {
                // Adapters use their interface node map. Cameras use the device node map,
                // invalidated first so the text is read from the device again.
                propertyWindow = new DevicePropertyWindow(record.AdapterInterface.GetTLNodeMap());
            }
            else
            {
                //
                // Get the TL Device Node Map from the TL Device Object
                //
                INodeMap nodeMap = record.CameraObject.GetTLDeviceNodeMap();

                //
                // Force invalidation of all nodes since the TL Device Node map is
                // not automatically invalidated upon device tree rearrangement.
                //
                nodeMap.InvalidateNodes();

                //
                // Use the invalidated TL Device Node Map to initialize the property window
                // so that the various device properties can be populated
                //
                propertyWindow = new DevicePropertyWindow(nodeMap, true);
            }

            try
            {
                // copy text to clipboard
                Clipboard.SetText(propertyWindow.ToString());
            }
            catch (Exception ex)
            {
                log.Error("Error copying text to clipboard.", ex);
                System.Windows.MessageBox.Show($"Error copying text to clipboard. {ex.Message}");
            }
        }

        /// <summary>
        /// Only records the analytics action; the configuration itself runs through the bound
        /// command.
        /// </summary>
        private void MenuItemGigEConfigCmd_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            AnalyticsLogUserAction("IP Config");
        }

        private void MenuItemSaveCameraConfig_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            AnalyticsLogUserAction("Camera Config Save");
        }

        /// <summary>
        /// Get selected device and show its properties.
        /// </summary>
        private void Menu_Property_Click(object sender, RoutedEventArgs e)
        {
            // Opens a modeless property window for the selected adapter or camera. Records with
            // neither object are ignored.
            AnalyticsLogUserAction("Display Device Properties");
            DeviceRecord record;
            try
            {
                record = (DeviceRecord)DeviceTreeView.SelectedItem;
            }
            catch
            {
                return;
            }
            if (record == null || (record.CameraObject == null && record.AdapterInterface == null))
            {
                return;
            }

            if (record.IsAdapter)
            {
                DevicePropertyWindow propertyWindow = new DevicePropertyWindow(record.AdapterInterface.GetTLNodeMap());

                // Obtain the point (left corner) of the main window in local screen coordinate (as opposed to OS desktop screen coordinate)
                System.Windows.Point windowTopLeftPoint = this.PointToScreen(new System.Windows.Point(0, 0));
                // Left is one third of the control's width from its left screen edge. ActualHeight
                // is still zero before the window is shown, so Top lands at the control's own top
                // edge.
                propertyWindow.Left = windowTopLeftPoint.X + (this.ActualWidth / 3);
                propertyWindow.Top = windowTopLeftPoint.Y - propertyWindow.ActualHeight;
                propertyWindow.Show();
            }
            else
            {
                //
                // Get the TL Device Node Map from the selected device
                //
                INodeMap nodeMap = record.CameraObject.GetTLDeviceNodeMap();

                //
                // Force invalidation of all nodes since the TL Device Node map is
                // not automatically invalidated upon device tree rearrangement
                //
                nodeMap.InvalidateNodes();

                //
                // Use the invalidated TL Device Node Map to initialize the property window
                // so that the various device properties can be populated
                //
                DevicePropertyWindow propertyWindow = new DevicePropertyWindow(nodeMap, true);

                // Obtain the point (left corner) of the main window in local screen coordinate (as opposed to OS desktop screen coordinate)
                System.Windows.Point windowTopLeftPoint = this.PointToScreen(new System.Windows.Point(0, 0));
                // Same placement rule as the adapter branch.
                propertyWindow.Left = windowTopLeftPoint.X + (this.ActualWidth / 3);
                propertyWindow.Top = windowTopLeftPoint.Y - propertyWindow.ActualHeight;
                propertyWindow.Show();
            }
        }

        /// <summary>
        /// Focusing a TreeViewItem selects it. Detaching the handler first means this right-click
        /// selection does not run DeviceTreeView_SelectedItemChanged. Marking the event handled
        /// stops the press from being processed further.
        /// </summary>
        private void TreeViewItem_MouseRightButtonDown(object sender, MouseEventArgs e)
        {
            TreeViewItem item = sender as TreeViewItem;
            if (item != null)
            {
                // temporarily detach the selection changed handler
                this.DeviceTreeView.SelectedItemChanged -= DeviceTreeView_SelectedItemChanged;

                // force the item to gain focus
                item.Focus();

                // hooking up the event backup.
                this.DeviceTreeView.SelectedItemChanged += DeviceTreeView_SelectedItemChanged;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Updates the current selection when a tree item is clicked.
        /// </summary>
        private void DeviceTreeView_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // The current selection is what a left press acts on. Incompatible records and records
            // saving a persistent IP never become CurrentSelectedItem, so the click event and
            // dialogs are not raised for them.
            DeviceRecord record;

            try
            {
                record = (DeviceRecord)DeviceTreeView.SelectedItem;
                // Refreshes the four tooltip bindings before anything can return early.
                UpdateTooltips();
            }
            catch (Exception ex)
            {
                // without unit test, cast exeption should not happen during UI interaction. Swallow the exception.
                log.Debug(ex);
                return;
            }

            // could be no item is selected, no further process needed.
            if (record == null)
                return;

            // return if incompatible or save persistent process in progress
            if (record.IsIncompatible || record.SavePersistentInProgress)
                return;

            try
            {
                // Goes through the setter, which may open the bad-subnet dialog or queue
                // OnDeviceClicked.
                this.CurrentSelectedItem = (DeviceRecord)DeviceTreeView.SelectedItem;
                // The toolbar's adapter menu binds directly to the selected record.
                toolbarAdapterMenuItem.DataContext = CurrentSelectedItem;
            }
            catch (Exception ex)
            {
                // without unit test, cast exeption should not happen during UI interaction. Swallow the exception.
                log.Debug(ex);
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// For double clicking
        /// </summary>
        private void DeviceTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Opens a device on double click. Records with neither a camera nor an interface, and
            // bad records, are ignored. The host handler runs later on the dispatcher with a wait
            // cursor.
            DeviceRecord record;

            try
            {
                record = (DeviceRecord)DeviceTreeView.SelectedItem;
            }
            catch (Exception ex)
            {
                log.Debug(ex);
                return;
            }

            if (record == null)
            {
                return;
            }

            if (record.CameraObject == null && record.AdapterInterface == null)
            {
                return;
            }

            if (record.IsBad)
            {
                return;
            }

            if (OnDeviceDoubleClicked != null)
            {
                // update the listview and the item was selected to the selectedItemCache.
                CameraSelectionWindow.DeviceEventArgs args = new CameraSelectionWindow.DeviceEventArgs();
                // Only the adapter flag decides IsCamera here, and no system object is passed.
                args.IsCamera = !record.IsAdapter;
                args.Interface = record.AdapterInterface;
                args.Camera = record.CameraObject;

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                        OnDeviceDoubleClicked(this, args);
                    }
                    catch (Exception ex)
                    {
                        log.Error("Problem executing double click event.", ex);
                    }
                    finally
                    {
                        System.Windows.Input.Mouse.OverrideCursor = null;

                    }
                }), System.Windows.Threading.DispatcherPriority.Normal, null);

                //
                // Flag to skip the next random single click DetectChanges event
                // (since the default camera selection configuration screen is not needed if a camera object exists)
                //
                _skipNextSingleClick = true;
                // The timer clears the skip flag on its next tick, 300 ms after the double click,
                // so the single-click selection that accompanies the double click is ignored by
                // the setter.
                _skipNextSingleClickTimer.Start();
                e.Handled = true;
            }


        }

        /// <summary>
        /// For the situation when items on the tree are displayed and user continuedly
        /// changes the selected item. 
        /// </summary>
        private void DeviceTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Selection changes only refresh tooltips; CurrentSelectedItem is updated by the mouse
            // handler.
            UpdateTooltips();
            e.Handled = true;
        }

        private void MenuItemWrongDriver_Click(object sender, RoutedEventArgs e)
        {
            DeviceRecord record = (DeviceRecord)DeviceTreeView.SelectedItem;
        }

        private void MenuItemBadSubnet_Click(object sender, RoutedEventArgs e)
        {
            // The correction acts on the record's parent interface and does not queue a
            // persistent-IP save.
            AnalyticsLogUserAction("Menu Item Bad Subnet");
            DeviceRecord record = (DeviceRecord)DeviceTreeView.SelectedItem;

            ForceIPOnDevice(record, false);
        }

        private void columnVisibilityControls_click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // Only logs; the column's visibility follows the menu item's checked state.
            AnalyticsUpdate(analytics, sender);
        }

        /// <summary>
        /// Checks every column except the bus-number column.
        /// </summary>
        private void showAllColumns_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);
            showSerialColumn.IsChecked = true;
            showDeviceCountColumn.IsChecked = true;
            showIPAddressColumn.IsChecked = true;
            showSubnetMaskColumn.IsChecked = true;
            showFirmwareVersionColumn.IsChecked = true;
            showLinkSpeedColumn.IsChecked = true;
        }

        private void HideAllColumns()
        {
            showBusNumberColumn.IsChecked = false;
            showSerialColumn.IsChecked = false;
            showIPAddressColumn.IsChecked = false;
            showFirmwareVersionColumn.IsChecked = false;
            showLinkSpeedColumn.IsChecked = false;
            showSubnetMaskColumn.IsChecked = false;
            showDeviceCountColumn.IsChecked = false;
            showLinkSpeedColumn.IsChecked = false;
        }

        private void RefreshMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The refresh is ignored if a scan is already running.
            AnalyticsLogUserAction("Refresh");
            RefreshCameraList();
        }

        private void ToggleMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's checked state after the click decides whether the toolbar is shown.
            AnalyticsLogUserAction(getMenuItemName(sender));
            //mimic the SetToolbarVisibility function
            SetToolBarVisibility((sender as MenuItem).IsChecked);
        }

        /// <summary>
        /// Initialize the selected item to context menu.
        /// </summary>
        private void DeviceTreeView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // A click on blank grid space opens the grid menu instead. Otherwise the start/stop
            // and disconnect items are shown or hidden for the selected record, and the event is
            // left unhandled so the tree's own menu opens.
            try
            {
                UpdateTooltips();
                var grid = e.OriginalSource as Grid;
                if (grid != null)
                {
                    try
                    {
                        ContextMenu menu = (ContextMenu)this.TryFindResource("gridContextMenu");
                        menu.DataContext = this;
                        menu.IsOpen = true;
                    }
                    catch (Exception ex)
                    {
                        log.Debug(ex);
                    }
                    e.Handled = true;
                    return;
                }

                if (e.OriginalSource == null)
                {
                    // A null source is marked handled, so no menu opens.
                    e.Handled = true;
                    return;
                }

                // pre-populated, no need for poll
                if (MenuItemNoCCP.IsVisible && MenuItemBadSubnet.IsVisible && MenuItemWrongDriver.IsVisible)
                {
                    // When all three fault items are already visible the menu is treated as
                    // prepared and is suppressed.
                    e.Handled = true;
                    return;
                }

                DeviceRecord currentRecord;
                try
                {
                    currentRecord = (DeviceRecord)DeviceTreeView.SelectedItem;
                }
                catch (Exception ex)
                {
                    MenuItemStartStop.Visibility = System.Windows.Visibility.Collapsed;
                    MenuItemDisconnect.Visibility = System.Windows.Visibility.Collapsed;
                    return;
                }

                // Empty selections, records without objects and bad records hide both items and
                // leave the other items as they were.
                if (currentRecord == null || (currentRecord.CameraObject == null && currentRecord.AdapterInterface == null) || currentRecord.IsBad)
                {
                    MenuItemStartStop.Visibility = System.Windows.Visibility.Collapsed;
                    MenuItemDisconnect.Visibility = System.Windows.Visibility.Collapsed;
                    return;
                }

                // Start/stop needs a registered host handler and a camera object.
                if (this.OnDeviceStartStop == null || currentRecord.CameraObject == null)
                {
                    MenuItemStartStop.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    MenuItemStartStop.Visibility = System.Windows.Visibility.Visible;
                }

                if (this.OnDeviceDisconnectCommandExecuted == null || currentRecord.CameraObject == null)
                {
                    MenuItemDisconnect.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    // Disconnect is shown only for a camera that is currently initialized.
                    if (currentRecord.CameraObject.IsInitialized())
                    {
                        MenuItemDisconnect.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        MenuItemDisconnect.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn("Problem opening context menu.", ex);
            }

        }


        private void MenuItemShowAllButtons_Click(object sender, RoutedEventArgs e)
        {
            // Logs the flag's text, "True" or "False", as the label. With a camera selected,
            // AnalyticsLogUserAction replaces that label with the model.
            AnalyticsLogUserAction("Display All Adapters Toggle", _displayAllAdapters.ToString());
        }

        private void ShowAllAdaptersContextMenu1_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("Display All Adapters ContextMenu1", _displayAllAdapters.ToString());
        }

        private void ShowAllAdaptersBlankSpaceRightOfCameraList_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("Display All Adapters Blank Space Right Of Camera List", _displayAllAdapters.ToString());
        }

        private void ShowAllAdaptersBlankSpaceBelowCameraList_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("Display All Adapters Blank Space Below Camera List", _displayAllAdapters.ToString());
        }

        private void ShowAllAdapterMenuItem_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("Display All Adapters On List Item", _displayAllAdapters.ToString());
        }

        /// <summary>
        /// Unlike disconnect, start/stop calls the host handler synchronously on the click.
        /// </summary>
        private void MenuItemStartStop_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("Menu Item Start/Stop");
            if (this.OnDeviceStartStop != null)
            {
                DeviceRecord record;
                try
                {
                    record = (DeviceRecord)DeviceTreeView.SelectedItem;
                }
                catch (Exception ex)
                {
                    return;
                }
                if (record == null || record.CameraObject == null)
                {
                    return;
                }

                CameraSelectionWindow.DeviceEventArgs args = new CameraSelectionWindow.DeviceEventArgs();

                args.IsCamera = !record.IsAdapter && !record.IsSystem;
                args.Interface = record.AdapterInterface;
                args.Camera = record.CameraObject;
                args.System = record.SystemObject;
                args.IsSystem = record.IsSystem;
                this.OnDeviceStartStop(this, args);
            }
        }

        /// <summary>
        /// Adapters qualify as well as cameras, and the host decides what configuring each kind
        /// means.
        /// </summary>
        private void MenuItemConfigDevice_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("Menu Item Config Device");
            if (this.OnDeviceSelectedToConfig != null)
            {
                DeviceRecord record;
                try
                {
                    record = (DeviceRecord)DeviceTreeView.SelectedItem;
                }
                catch (Exception ex)
                {
                    return;
                }
                if (record == null || (record.CameraObject == null && record.AdapterInterface == null))
                {
                    return;
                }

                CameraSelectionWindow.DeviceEventArgs args = new CameraSelectionWindow.DeviceEventArgs();

                args.IsCamera = !record.IsAdapter && !record.IsSystem;
                args.Interface = record.AdapterInterface;
                args.Camera = record.CameraObject;
                args.System = record.SystemObject;
                args.IsSystem = record.IsSystem;
                this.OnDeviceSelectedToConfig(this, args);
            }
        }

        /// <summary>
        /// Hosts a Windows Forms adapter-settings control in a modal WPF window through
        /// WindowsFormsHost, matched to the operating-system adapter by interface ID.
        /// </summary>
        private void MenuItem_Adapter_IPChange_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("Adapter IP Change");
            DeviceRecord record;
            try
            {
                record = (DeviceRecord)DeviceTreeView.SelectedItem;
            }
            catch (Exception ex)
            {
                return;
            }
            if (record == null || record.AdapterInterface == null)
            {
                return;
            }

            DeviceInformation deviceInfo = new DeviceInformation(record.AdapterInterface.GetTLNodeMap());

            string ifaceID = deviceInfo.InterfaceID.Remove(0, 4);

            NetworkInterfaceControl settingsDialog = new NetworkInterfaceControl();
            Window settingsWindow = new Window();
            DockPanel root = new DockPanel();
            WindowsFormsHost form = new WindowsFormsHost();

            // The adapter array is read once and reused for later calls.
            if (_adapters == null)
            {
                _adapters = NetworkInterface.GetAllNetworkInterfaces();
            }

            var adapter = IdentifyNetworkInterface(_adapters, deviceInfo);

            settingsDialog.SetAdapter(adapter);

            //
            // Create a windows form and host it inside WPF component containing user control
            //
            form.Child = settingsDialog;
            // LastChildFill makes the host fill the panel, and SizeToContent then sizes the window
            // to the control.
            root.LastChildFill = true;
            root.Children.Add(form);

            settingsWindow.Content = root;
            settingsWindow.Title = $"Adapter Configuration - {record.Model}";
            settingsWindow.SizeToContent = SizeToContent.WidthAndHeight;
            settingsWindow.ResizeMode = ResizeMode.NoResize;
            settingsWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            settingsWindow.ShowDialog();

            return;
        }

        /// <summary>
        /// Shows the filter-driver settings modally; closing the window triggers a refresh through
        /// Wnd_Closed.
        /// </summary>
        private void MenuItem_FilterDriver_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("Filter Driver Configuration");
            DeviceRecord record;
            try
            {
                record = (DeviceRecord)DeviceTreeView.SelectedItem;
            }
            catch (Exception ex)
            {
                return;
            }
            if (record == null || record.AdapterInterface == null)
            {
                return;
            }

            FilterDriverControl settingsDialog = new FilterDriverControl();

            Window settingsWindow = new Window();
            DockPanel root = new DockPanel();
            WindowsFormsHost form = new WindowsFormsHost();

            form.Child = settingsDialog;
            root.LastChildFill = true;
            root.Children.Add(form);

            settingsWindow.Content = root;
            settingsWindow.Title = $"Filter Driver Configuration - {record.Model}";
            settingsWindow.SizeToContent = SizeToContent.WidthAndHeight;
            settingsWindow.ResizeMode = ResizeMode.NoResize;
            settingsWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            settingsWindow.Closed += new EventHandler(Wnd_Closed);
            settingsWindow.ShowDialog();

            return;
        }

        /// <summary>
        /// Starts the external adapter tool next to the executable, passing the selected
        /// interface's MAC when there is one, and disables the menu entries until the process
        /// exits.
        /// </summary>
        private void MenuItem_AdapterConfigGUI_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("MenuItem AdapterConfigGUI");
            // search the directory for the latest supported AdapterConfigGUI version, sorted alphabetically
            string[] fileList = Directory.GetFiles(System.AppDomain.CurrentDomain.BaseDirectory, "AdapterConfigGUI_v???.exe");

            if (fileList.Length == 0)
            {
                System.Windows.MessageBox.Show("Could not find path for AdapterConfigGUI. Please ensure SpinView_WPF is running from the same folder where AdapterConfigGUI is installed.",
                    "Could not launch AdapterConfigGUI", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            DeviceRecord currentRecord = (DeviceRecord)DeviceTreeView.SelectedItem;

            string optionalArgument = "";

            if (currentRecord != null)
            {
                // A camera record is replaced by its parent adapter, because the MAC belongs to
                // the interface.
                if (currentRecord.IsCamera)
                {
                    // check the parent to get the interface MAC
                    currentRecord = currentRecord.parent;
                }

                if (currentRecord != null && currentRecord.AdapterInterface != null)
                {
                    // "x12" gives twelve lowercase hex digits with leading zeros, so 0x1A2B3C
                    // becomes "0000001a2b3c".
                    String interfaceMAC = currentRecord.AdapterInterface.GetTLNodeMap().GetNode<Integer>("GevInterfaceMACAddress").Value.ToString("x12");

                    optionalArgument = "--selected_adapter " + interfaceMAC;
                }
            }

            System.Diagnostics.Process appProcess = new System.Diagnostics.Process();

            // Uses the first path returned by the file search.
            appProcess.StartInfo.FileName = fileList[0];
            appProcess.StartInfo.Arguments = optionalArgument;

            // Exited is raised only when EnableRaisingEvents is set before the process starts.
            appProcess.EnableRaisingEvents = true;
            appProcess.Exited += new EventHandler(AdapterConfigGUIExited);
            appProcess.Start();

            this.ShowAdapterConfigGUIClick = false; // hide the context menu for Adapter Configuration GUI

        }

        private void AdapterConfigGUIExited(object sender, EventArgs e)
        {
            // Process.Exited without a synchronizing object fires on a pool thread, so the menu
            // update is marshalled to the UI thread.
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                // show the context menu for Adapter Configuration GUI
                this.ShowAdapterConfigGUIClick = true;
            }));
        }

        private void Wnd_Closed(object sender, EventArgs e)
        {
            // Runs a refresh after the filter-driver window closes, so driver changes show up in
            // the tree.
            RefreshCameraList();
        }

        /// <summary>
        /// Connects the IP control to the camera before the modal window opens and disconnects it
        /// after the window closes.
        /// </summary>
        private void MenuItem_CamIPConfig_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("IP Configuration");
            DeviceRecord record;
            try
            {
                record = (DeviceRecord)DeviceTreeView.SelectedItem;
            }
            catch (Exception ex)
            {
                return;
            }
            if (record == null || record.CameraObject == null)
            {
                return;
            }

            MELREMEXDeviceControl settingsDialog = new MELREMEXDeviceControl();

            Window settingsWindow = new Window();
            DockPanel root = new DockPanel();
            WindowsFormsHost form = new WindowsFormsHost();

            settingsDialog.Connect(record.CameraObject);

            form.Child = settingsDialog;
            root.LastChildFill = true;
            root.Children.Add(form);

            settingsWindow.Content = root;
            settingsWindow.Title = $"Device IP Configuration - {record.Model}";
            settingsWindow.SizeToContent = SizeToContent.WidthAndHeight;
            settingsWindow.ResizeMode = ResizeMode.NoResize;
            settingsWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            settingsWindow.ShowDialog();

            settingsDialog.Disconnect();

            return;
        }

        /// <summary>
        /// First raises the starting event so the host can release the camera, and aborts if the
        /// camera is still initialized. Without a handler it warns and aborts for an initialized
        /// camera. Then it opens the camera or adapter dialog and raises the finished event
        /// afterwards.
        /// </summary>
        private void MenuItem_DeviceIPConfig_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("MenuItem DeviceIPConfig");
            DeviceRecord record;
            try
            {
                record = (DeviceRecord)DeviceTreeView.SelectedItem;
            }
            catch (Exception ex)
            {
                return;
            }
            if (record == null || (record.CameraObject == null && record.AdapterInterface == null))
            {
                return;
            }

            if (OnDeviceIPConfigStarting != null)
            {
                CameraSelectionWindow.IPConfigEventArgs ipArgs = new CameraSelectionWindow.IPConfigEventArgs();
                ipArgs.IsStarting = true;
                ipArgs.IsFinished = false;
                ipArgs.Camera = record.CameraObject;
                OnDeviceIPConfigStarting(this, ipArgs);
                // Checking after the handler returns tells whether the host actually released the
                // camera.
                if (record.CameraObject != null && record.CameraObject.IsInitialized())
                {
                    return;
                }
            }
            else if (record.CameraObject != null && record.CameraObject.IsInitialized())
            {
                System.Windows.Forms.MessageBox.Show($"WARNING: Device In Use!{Environment.NewLine}{Environment.NewLine}Close any connection to this device before continuing GigE IP configuration.", "Device In Use", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            // Records with a camera object get the device IP dialog; adapter records get the
            // adapter settings dialog.
            if (record.CameraObject != null)
            {
                MenuItem_CamIPConfig_Click(sender, e);
            }
            else
            {
                MenuItem_Adapter_IPChange_Click(sender, e);
            }

            // The finished event is raised after either dialog closes, whatever was changed in it.
            if (OnDeviceIPConfigFinished != null)
            {
                CameraSelectionWindow.IPConfigEventArgs ipArgs = new CameraSelectionWindow.IPConfigEventArgs();

                ipArgs.IsStarting = false;
                ipArgs.IsFinished = true;
                ipArgs.Camera = record.CameraObject;

                OnDeviceIPConfigFinished(this, ipArgs);
            }
        }

        /// <summary>
        /// Sets the driver control's target from the record's third-party device element or from
        /// the camera's instance ID, runs the starting handshake, and shows the control modally.
        /// The finished event is raised in a finally block so it follows even a failed dialog.
        /// </summary>
        private void MenuItem_SwitchDriver_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("Driver Switch");
            DeviceRecord record;
            try
            {
                record = (DeviceRecord)DeviceTreeView.SelectedItem;
            }
            catch (Exception ex)
            {
                return;
            }
            if (record == null || !record.IsUSBCamera)
            {
                return;
            }

            // The control fills its lists on first use. A new control is created on every refresh,
            // so this runs again after each scan.
            if (_devDriverControl.UIReady == false)
            {
                _devDriverControl.PopulateControls();
            }
            if (record.DeviceElementObject != null)
            {
                _devDriverControl.SetDeviceElement(record.DeviceElementObject);
            }
            else
            {
                // Cameras seen through the SDK are identified to the driver control by their
                // device instance ID.
                DeviceInformation camInfo = new DeviceInformation(record.CameraObject.GetTLDeviceNodeMap());
                _devDriverControl.SetDeviceElement(camInfo.DeviceInstanceId);
            }

            if (OnDeviceDriverSwitchStarting != null)
            {
                CameraSelectionWindow.DriverSwitchEventArgs args = new CameraSelectionWindow.DriverSwitchEventArgs();
                args.IsStarting = true;
                args.IsFinished = false;
                args.ErrorMessage = "";
                args.Camera = record.CameraObject;
                args.DriverName = _devDriverControl.GetDeviceElement().driver.Name;
                args.DriverProvider = _devDriverControl.GetDeviceElement().driver.Provider;
                args.DriverVersion = _devDriverControl.GetDeviceElement().driver.Version;
                args.DriverDate = _devDriverControl.GetDeviceElement().driver.Date;
                OnDeviceDriverSwitchStarting(this, args);
                // The record's own IsInitialized is checked first, then the live camera state
                // after the host handler has run.
                if (record.IsInitialized)
                {
                    if (record.CameraObject.IsInitialized())
                    {
                        return;
                    }
                }
            }
            else
            {
                // initialized or not, camera is reachable via the Spinnaker driver.
                if (record.IsInitialized)
                {
                    System.Windows.Forms.MessageBox.Show($"WARNING: Device In Use!{Environment.NewLine}{Environment.NewLine}Close any connections to this device before continuing driver switch.", "Device In Use", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
            }

            Window settingsWindow = new Window();
            DockPanel root = new DockPanel();
            WindowsFormsHost form = new WindowsFormsHost();

            // The shared driver control is hosted directly, and the next refresh replaces it with
            // a new instance.
            form.Child = _devDriverControl;
            root.LastChildFill = true;
            root.Children.Add(form);

            settingsWindow.Content = root;

            settingsWindow.Title = $"Device Driver Configuration";
            settingsWindow.SizeToContent = SizeToContent.WidthAndHeight;
            settingsWindow.ResizeMode = ResizeMode.NoResize;
            settingsWindow.WindowStartupLocation = WindowStartupLocation.Manual;


            // Obtain the point (left corner) of the main window in local screen coordinate (as opposed to OS desktop screen coordinate)
            System.Windows.Point windowTopLeftPoint = this.PointToScreen(new System.Windows.Point(0, 0));
            // Same placement rule as the property windows: a third of the way across, at the
            // control's top edge while ActualHeight is still zero.
            settingsWindow.Left = windowTopLeftPoint.X + (this.ActualWidth / 3);
            settingsWindow.Top = windowTopLeftPoint.Y - settingsWindow.ActualHeight;

            // Gives the control a reference to the window that hosts it.
            _devDriverControl.ParentWindow = settingsWindow;

            try
            {
                try
                {
                    // prevent end user from doing anything in the main window while device driver dialog box is rendering.
                    this.IsEnabled = false;
                    settingsWindow.ShowDialog();
                }
                catch (Exception ex)
                {
                    log.Debug(ex);
                }
            }
            finally
            {
                // Restore main window for UI interaction after device driver dialog box is closed.
                this.IsEnabled = true;
                if (OnDeviceDriverSwitchFinished != null)
                {
                    CameraSelectionWindow.DriverSwitchEventArgs args = new CameraSelectionWindow.DriverSwitchEventArgs();
                    args.IsStarting = false;
                    args.IsFinished = true;
                    args.ErrorMessage = "";
                    args.Camera = record.CameraObject;
                    args.DriverName = _devDriverControl.GetDeviceElement().driver.Name;
                    args.DriverProvider = _devDriverControl.GetDeviceElement().driver.Provider;
                    args.DriverVersion = _devDriverControl.GetDeviceElement().driver.Version;
                    args.DriverDate = _devDriverControl.GetDeviceElement().driver.Date;
                    OnDeviceDriverSwitchFinished(this, args);
                }
            }

            return;
        }

        private void InitializeDeviceDriverControl()
        {
            // The driver control is limited to USB3 Vision devices.
            _devDriverControl = new DeviceDriverControl(SpinSwitchLibrary.InterfaceType.USB3Vision);
        }

        /// <summary>
        /// Runs auto force IP for every camera on the selected GigE interface on a background
        /// worker. It replaces the tree with a progress display and disables the control until the
        /// worker completes.
        /// </summary>
        private void MenuItem_Adapter_ForceIP_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("Adapter Force IP");
            DeviceRecord record;
            try
            {
                record = (DeviceRecord)DeviceTreeView.SelectedItem;
            }
            catch (Exception ex)
            {
                return;
            }
            if (record == null || record.AdapterInterface == null || record.IsGigEAdapter == false)
            {
                return;
            }

            DeviceInformation iInfo = new DeviceInformation(record.AdapterInterface.GetTLNodeMap());

            log.Debug($"{(string.IsNullOrEmpty(iInfo.DeviceSerialNumber) ? "" : $" [SN:{iInfo.DeviceSerialNumber}] ")}Performing ForceIP");
            BackgroundWorker forceIPWorker;

            if (record.CameraObject != null)
            {
                try
                {
                    INodeMap nodeMap = record.CameraObject.GetTLDeviceNodeMap();
                    StringReg deviceID = nodeMap.GetNode<StringReg>("DeviceID");
                    if (deviceID != null && deviceID.IsReadable)
                    {
                        // forcing IP, need to rescan on refresh
                        _deviceIDsToSearch.Add(deviceID.Value);
                        _searchForCamerasUponRefresh = true;
                    }
                    else
                        _searchForCamerasUponRefresh = false;
                }
                catch (Exception ex)
                {
                    log.Debug($"{(string.IsNullOrEmpty(iInfo.DeviceSerialNumber) ? "" : $"[SN:{iInfo.DeviceSerialNumber}] ")}Error accessing device", ex);
                }

            }


            // A new worker is created per request, unlike the single discovery worker.
            forceIPWorker = new BackgroundWorker();
            forceIPWorker.WorkerReportsProgress = true;
            forceIPWorker.ProgressChanged += new ProgressChangedEventHandler(forceIPWorker_ProgressChanged);
            forceIPWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(forceIPWorker_RunWorkerCompleted);

            // build UI for feedback to user
            _circularProgressBar = new CircularProgressBar();
            _circularProgressBar.Value = 0;
            _circularProgressBar.TopMessage = "Please wait...";
            _circularProgressBar.BottomMessage = $"Start auto forcing IP on {iInfo.InterfaceDisplayName}";

            // lock the tree while the camera is updated
            rootContainer.Content = _circularProgressBar;
            // The control stays disabled until forceIPWorker_RunWorkerCompleted restores the tree.
            this.IsEnabled = false;

            forceIPWorker.DoWork += new DoWorkEventHandler(forceIPWorker_DoWork);

            forceIPWorker.RunWorkerAsync(record);
        }

        /// <summary>
        /// Optionally queues every bad-subnet camera on GigE interfaces for a persistent-IP save
        /// after the next refresh, then runs auto force IP across all interfaces on a background
        /// worker.
        /// </summary>
        internal void ForceIPOnAll(bool saveAsPersistent = false)
        {
            log.Debug($"Performing Force IP on the system");

            // Set the flag and populate its instance list.
            if (saveAsPersistent == true)
            {
                foreach (var item in _rootSystem.Items)
                {
                    // Interfaces without an interface object, non-GigE interfaces and interfaces
                    // without children are skipped.
                    if (item.AdapterInterface == null || item.IsGigEAdapter == false || item.Items.Count == 0)
                        continue;

                    // Save Persistent IP config option is presented only when a camera is found in a wrong subnet.
                    foreach (var child in item.Items)
                    {
                        if (child.BadSubnet)
                        {
                            _devicesToSavePersistentIP.Add(child.Serial);
                        }
                    }
                }
            }

            BackgroundWorker forceIPWorker;

            forceIPWorker = new BackgroundWorker();
            forceIPWorker.WorkerReportsProgress = true;
            forceIPWorker.ProgressChanged += new ProgressChangedEventHandler(forceIPWorker_ProgressChanged);
            forceIPWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(forceIPWorker_RunWorkerCompleted);

            // build UI for feedback to user
            _circularProgressBar = new CircularProgressBar();
            _circularProgressBar.Value = 0;
            _circularProgressBar.TopMessage = "Please wait...";
            _circularProgressBar.BottomMessage = $"Start auto forcing IP on the system";

            // lock the tree while the camera is updated
            rootContainer.Content = _circularProgressBar;
            this.IsEnabled = false;

            forceIPWorker.DoWork += new DoWorkEventHandler(systemForceIPWorker_DoWork);

            // The system-wide worker iterates _interfaceList and needs no argument.
            forceIPWorker.RunWorkerAsync(null);
        }

        /// <summary>
        /// Takes a camera record and acts on its parent interface. The camera record carries
        /// AdapterInterface from the scan, so the worker takes its interface branch and forces IP
        /// on every camera of that interface.
        /// </summary>
        internal void ForceIPOnDevice(DeviceRecord deviceRecord, bool saveAsPersistent = false)
        {
            DeviceRecord record = deviceRecord.parent;
            if (record == null || record.AdapterInterface == null)
            {
                return;
            }

            // Set the flag
            if (saveAsPersistent == true)
            {
                // Save Persistent IP config option is presented only when a camera is found in a wrong subnet.
                _devicesToSavePersistentIP.Add(deviceRecord.Serial);
            }

            DeviceInformation iInfo = new DeviceInformation(record.AdapterInterface.GetTLNodeMap());

            BackgroundWorker forceIPWorker;

            forceIPWorker = new BackgroundWorker();
            forceIPWorker.WorkerReportsProgress = true;
            forceIPWorker.ProgressChanged += new ProgressChangedEventHandler(forceIPWorker_ProgressChanged);
            forceIPWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(forceIPWorker_RunWorkerCompleted);

            // build UI for feedback to user
            _circularProgressBar = new CircularProgressBar();
            _circularProgressBar.Value = 0;
            _circularProgressBar.TopMessage = "Please wait...";
            _circularProgressBar.BottomMessage = $"Start auto forcing IP on {iInfo.InterfaceDisplayName}";

            // lock the tree while the camera is updated
            rootContainer.Content = _circularProgressBar;
            this.IsEnabled = false;

            forceIPWorker.DoWork += new DoWorkEventHandler(forceIPWorker_DoWork);

            forceIPWorker.RunWorkerAsync(deviceRecord);
        }

        /// <summary>
        /// For each interface whose selector is writable, selects each camera index in turn and
        /// runs auto force IP. It reports 100 once at the end, and the first exception ends the
        /// loop and is logged.
        /// </summary>
        private void systemForceIPWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            string[] results = new string[2];
            results[0] = string.Empty;
            results[1] = string.Empty;

            try
            {
                results[0] = "Executing command...";
                results[1] = $"Performing Auto Force IP for all cameras on the system";

                foreach (IManagedInterface item in _interfaceList)
                {
                    if (!item.TLInterface.DeviceSelector.IsWritable)
                        continue;

                    int numOfCameras = item.GetCameras().Count;
                    for (int i = 0; i < numOfCameras; i++)
                    {
                        item.TLInterface.DeviceSelector.Value = i;
                        item.TLInterface.GevDeviceAutoForceIP.Execute();
                    }
                }

                worker.ReportProgress(100, results);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Resolves display names on a best-effort basis, then prefers the interface path: run auto
        /// force IP for each camera index and queue each readable device ID for the follow-up scan.
        /// It falls back to the camera's own command only when no interface is set.
        /// </summary>
        private void forceIPWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            DeviceRecord record = e.Argument as DeviceRecord;
            if (record == null)
            {
                return;
            }

            // result text
            string result = "Problem encountered while forcing IP";

            // device info
            string interfaceName = "";
            // Display name for progress text; failure leaves it empty.
            try
            {
                DeviceInformation iInfo = new DeviceInformation(record.AdapterInterface.GetTLNodeMap());
                if (iInfo != null)
                {
                    interfaceName = iInfo.InterfaceDisplayName;
                }
            }
            catch (Exception ex)
            {
                log.Debug("Error accessing InterfaceDisplayName.", ex);
            }

            // Adapter records have no camera object, so this throws for them and only logs at
            // debug level.
            string cameraSerial = "";
            try
            {
                DeviceInformation iInfo = new DeviceInformation(record.CameraObject.GetTLDeviceNodeMap());
                if (iInfo != null)
                {
                    cameraSerial = iInfo.DeviceSerialNumber;
                }
            }
            catch (Exception ex)
            {
                log.Debug("Error accessing DeviceSerialNumber.", ex);
            }

            // start at 0
            worker.ReportProgress(0);

            try
            {
                INodeMap nodeMap;

                // handle situations when the driver disconnects inadvertently
                if (record.AdapterInterface != null)
                {
                    nodeMap = record.AdapterInterface.GetTLNodeMap();

                    // Update UI
                    string[] progressMessages = new string[2];

                    progressMessages[0] = $"Accessing NodeMap...";
                    progressMessages[1] = $"Performing Auto Force IP for all cameras on {interfaceName}";
                    worker.ReportProgress(30, progressMessages);

                    SpinnakerNET.GenApi.ICommand autoForceIP = nodeMap.GetNode<SpinnakerNET.GenApi.ICommand>("GevDeviceAutoForceIP");
                    // The interface command has to be writable to run.
                    if (autoForceIP != null && autoForceIP.IsWritable)
                    {
                        IInteger deviceSelector = nodeMap.GetNode<IInteger>("DeviceSelector");
                        if (deviceSelector != null && deviceSelector.IsWritable)
                        {
                            // we've already covered serial == null case with similar validation steps.
                            StringReg deviceID = nodeMap.GetNode<StringReg>("DeviceID");

                            int totalCameras = record.AdapterInterface.GetCameras().Count();

                            // Spreads 60 points over the cameras. With 3 cameras prog is 20 and
                            // the reports are 30, 50 and 70.
                            int prog = 60 / totalCameras;

                            for (int i = 0; i < totalCameras; i++)
                            {
                                deviceSelector.Value = i;

                                string id = "";
                                if (deviceID != null && deviceID.IsReadable)
                                {
                                    id = deviceID.Value;
                                }

                                // Update UI
                                progressMessages[0] = $"Executing command...";
                                progressMessages[1] = $"Performing Auto Force IP for camera index {i} on {interfaceName}";
                                worker.ReportProgress(30 + (i * prog), progressMessages);

                                // execute the forced IP discovery mode
                                autoForceIP.Execute();
                                // Each ID is queued so the next scan retries until the camera has
                                // come back at its new address.
                                if (id != "")
                                {
                                    // forcing IP, need to rescan on refresh
                                    _deviceIDsToSearch.Add(id);
                                    _searchForCamerasUponRefresh = true;
                                }
                            }
                        }
                        else
                        {
                            progressMessages[0] = "Unable to select devices to perform ForceIP";
                            // Nothing was executed, so the next scan is not asked to search.
                            _searchForCamerasUponRefresh = false;
                        }
                    }
                    else
                    {
                        progressMessages[0] = "GevDeviceAutoForceIP unavailable for this interface";
                        _searchForCamerasUponRefresh = false;
                    }

                }
                else if (record.CameraObject != null)
                {
                    nodeMap = record.CameraObject.GetTLDeviceNodeMap();

                    // Update UI
                    string[] progressMessages = new string[2];

                    progressMessages[0] = $"Accessing Device NodeMap...";
                    progressMessages[1] = $"Performing Force IP for camera {cameraSerial} on {interfaceName}";
                    worker.ReportProgress(30, progressMessages);

                    SpinnakerNET.GenApi.ICommand autoForceIP = nodeMap.GetNode<SpinnakerNET.GenApi.ICommand>("GevDeviceAutoForceIP");
                    // In the camera branch the command needs only to be readable, and 100 is
                    // reported before it runs.
                    if (autoForceIP != null && autoForceIP.IsReadable)
                    {
                        // Update UI
                        progressMessages[0] = $"Executing command...";
                        progressMessages[1] = $"Performing Force IP for camera {cameraSerial} on {interfaceName}";
                        worker.ReportProgress(100, progressMessages);

                        // execute the forced IP discovery mode
                        autoForceIP.Execute();
                    }
                    else
                    {
                        progressMessages[0] = "ForceIP unavailable for this camera";
                    }
                }
                else
                {
                    log.Error("Invalid target for performing Auto Forcing IP");
                    // Thrown into the catch below, which stores the message in result and logs it.
                    throw new Exception("Invalid target for performing Auto Forcing IP");
                }


            }
            catch (Exception ex)
            {
                result = ex.Message;
                log.Error(ex);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Restores the tree and re-enables the control. No refresh is started here; a later scan,
        /// triggered by events, the timer or the user, uses the queued IDs.
        /// </summary>
        private void forceIPWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.IsEnabled = true;
            rootContainer.Content = treeGrid; // Back to the initial grid hosting treeview.
        }

        /// <summary>
        /// Messages are optional, and a plain numeric report moves only the bar.
        /// </summary>
        private void forceIPWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int progress = e.ProgressPercentage;
            string[] progressMessages = e.UserState as string[];

            // update progress bar
            _circularProgressBar.Value = progress;

            if (progressMessages != null)
            {
                _circularProgressBar.TopMessage = progressMessages[0];
                _circularProgressBar.BottomMessage = progressMessages[1];
            }
        }

        /// <summary>
        /// Accepts only GigE cameras with a camera object and a parent interface. It marks the
        /// record busy, which also stops the mouse handler from selecting it, and runs the save on
        /// its own worker.
        /// </summary>
        private void SavePersistentIPConfig(DeviceRecord record)
        {
            if (record == null)
            {
                return;
            }
            string errorVal = $"Problem saving persistent IP configuration for camera {record.Serial}.";

            if (!record.IsGigECamera || record.CameraObject == null)
            {
                log.Error(errorVal);
                return;
            }

            DeviceRecord adapter = record.parent;
            if (adapter == null || adapter.AdapterInterface == null)
            {
                log.Error(errorVal);
                return;
            }

            record.SavePersistentInProgress = true;

            BackgroundWorker savePersistentWorker;

            savePersistentWorker = new BackgroundWorker();
            savePersistentWorker.WorkerReportsProgress = true;
            savePersistentWorker.DoWork += new DoWorkEventHandler(savePersistentWorker_DoWork);
            savePersistentWorker.ProgressChanged += new ProgressChangedEventHandler(savePersistent_ProgressChanged);
            savePersistentWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(savePersistent_RunWorkerCompleted);

            savePersistentWorker.RunWorkerAsync(record);
        }

        /// <summary>
        /// Initializes the camera and copies its current IP and mask into the persistent settings.
        /// It turns on persistent IP, sets a free gateway address, and reports 10, 25, 50, 75 and
        /// 100 with the record so the row can show progress.
        /// </summary>
        private void savePersistentWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            DeviceRecord deviceRecord = e.Argument as DeviceRecord;

            DeviceRecord deviceAdapter = deviceRecord.parent;
            IManagedCamera device = deviceRecord.CameraObject;
            IManagedInterface deviceAdapterInterface = deviceAdapter.AdapterInterface;
            INodeMap interfaceNodeMap = deviceAdapterInterface.GetTLNodeMap();

            worker.ReportProgress(10, deviceRecord);

            // Init is inside the try, so a camera that cannot be opened ends in the catch, which
            // resets the progress fields.
            try
            {
                device.Init();
                INodeMap deviceNodeMap = device.GetNodeMap();

                IInteger camCurrentIp = deviceNodeMap.GetNode<IInteger>("GevCurrentIPAddress");
                IInteger camCurrentSubnet = deviceNodeMap.GetNode<IInteger>("GevCurrentSubnetMask");
                IBool camCurrentIpConfiguration = deviceNodeMap.GetNode<IBool>("GevCurrentIPConfigurationPersistentIP");
                IInteger camPersistentIp = deviceNodeMap.GetNode<IInteger>("GevPersistentIPAddress");
                IInteger camPersistentSubnetMask = deviceNodeMap.GetNode<IInteger>("GevPersistentSubnetMask");
                IInteger camPersistentDefaultGateway = deviceNodeMap.GetNode<IInteger>("GevPersistentDefaultGateway");

                worker.ReportProgress(25, deviceRecord);

                if (camCurrentIpConfiguration != null && camCurrentIpConfiguration.IsWritable)
                {
                    // Under the GigE Vision feature naming standard, this enables the persistent
                    // IP configuration, so the values written below are the ones that take effect.
                    camCurrentIpConfiguration.Value = true;
                }

                if (camPersistentIp != null && camPersistentIp.IsWritable && camCurrentIp != null && camCurrentIp.IsReadable)
                {
                    camPersistentIp.Value = camCurrentIp.Value;
                }

                worker.ReportProgress(50, deviceRecord);

                if (camPersistentSubnetMask != null && camPersistentSubnetMask.IsWritable && camCurrentSubnet != null && camCurrentSubnet.IsReadable)
                {
                    camPersistentSubnetMask.Value = camCurrentSubnet.Value;
                }


                worker.ReportProgress(75, deviceRecord);

                if (camPersistentDefaultGateway != null && camPersistentDefaultGateway.IsWritable)
                {
                    // Zero means no address was found, and the gateway is left as it was.
                    long investigatedIP = GetUniqueIPAddressOnInterface(deviceAdapterInterface);

                    if (investigatedIP != 0)
                    {
                        camPersistentDefaultGateway.Value = investigatedIP;
                    }
                }
                worker.ReportProgress(100, deviceRecord);

            }
            catch (Exception ex)
            {
                log.Error($"Problem saving persistent IP configuration for camera {deviceRecord.Serial}.", ex);
                deviceRecord.SavePersistentInProgress = false;
                deviceRecord.SavePersistentProgressValue = 0;
                return;
            }
            finally
            {
                // Deinitializes whenever the camera ended up initialized, on success or failure.
                if (device.IsInitialized())
                {
                    device.DeInit();
                }
            }

            // Set only on success. After a failure Result is null, and the completion handler
            // finds nothing to reset.
            e.Result = deviceRecord;
        }

        private void savePersistent_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int progress = e.ProgressPercentage;
            DeviceRecord record = e.UserState as DeviceRecord;

            if (record != null)
            {
                // The record carries its own progress value, so each row being saved shows its own
                // progress.
                record.SavePersistentProgressValue = progress;
            }
        }

        private void savePersistent_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DeviceRecord record = e.Result as DeviceRecord;

            if (record != null)
            {
                // Clears the busy state so the row can be selected again.
                record.SavePersistentInProgress = false;
                record.SavePersistentProgressValue = 0;
            }
        }

        /// <summary>
        /// Checks that the camera can be released, asks for a firmware file and confirmation, then
        /// locks the UI. It marks the update as running and hands the helper to a thread-pool
        /// thread. Completion returns through UpdateHelper_UpdatedCompleted.
        /// </summary>
        private void MenuItemUpdateFirmware_Click(object sender, RoutedEventArgs e)
        {

            AnalyticsLogUserAction("Firmware Update Camera Selection");
            DeviceRecord record;
            try
            {
                record = (DeviceRecord)DeviceTreeView.SelectedItem;
            }
            catch (Exception ex)
            {
                return;
            }
            if (record == null || record.CameraObject == null)
            {
                return;
            }

            // Taken before the starting event so that afterwards the code can tell whether the
            // host closed a camera that was open.
            bool isInitialized = record.CameraObject.IsInitialized();

            if (OnDeviceFirmwareUpdateStarting != null)
            {
                CameraSelectionWindow.FirmwareUpdateEventArgs args = new CameraSelectionWindow.FirmwareUpdateEventArgs();
                args.IsStarting = true;
                args.IsFinished = false;
                args.ErrorMessage = "";
                args.Camera = record.CameraObject;
                OnDeviceFirmwareUpdateStarting(this, args);
                // If the camera was open and is still open after the host handler, the update is
                // abandoned.
                if (isInitialized)
                {
                    if (record.CameraObject.IsInitialized())
                    {
                        return;
                    }
                }
            }
            else
            {
                // initiailized or not, camera is reachable via the Spinnaker driver.
                if (isInitialized)
                {
                    System.Windows.Forms.MessageBox.Show($"WARNING: Device In Use!{Environment.NewLine}{Environment.NewLine}Close any connections to this device before continuing firmware update.", "Device In Use", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
            }

            // Invalidation makes the information shown in the dialog come from the device rather
            // than from cached node values.
            INodeMap nodeMap = record.CameraObject.GetTLDeviceNodeMap();

            //
            // Force invalidation of all nodes since the TL Device Node map is
            // not automatically invalidated upon device tree rearrangement.
            //
            nodeMap.InvalidateNodes();

            DeviceInformation deviceInformation = new DeviceInformation(nodeMap);
            FirmwareUpdateConfirmationDialog dialog = new FirmwareUpdateConfirmationDialog(deviceInformation);

            // Obtain the point (left corner) of the main window in local screen coordinate (as opposed to OS desktop screen coordinate)
            System.Windows.Point windowTopLeftPoint = this.PointToScreen(new System.Windows.Point(0, 0));
            dialog.Left = windowTopLeftPoint.X + (this.ActualWidth / 3);
            dialog.Top = windowTopLeftPoint.Y - dialog.ActualHeight;

            dialog.ShowDialog();

            // if cancel clicked, don't show firmware update message, and return
            if (dialog.Cancelled)
            {
                return;
            }

            // checking to see if there is a file path 
            bool error = dialog.FilePath.Length == 0 || !File.Exists(dialog.FilePath);

            // An empty path or a file that does not exist shows an error and starts nothing.
            if (error == true)
            {
                System.Windows.MessageBox.Show($"Please provide a valid firmware file for {deviceInformation.DeviceModelName} ({deviceInformation.DeviceSerialNumber})", "Invalid file path", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                MessageBoxResult result = System.Windows.MessageBox.Show($"WARNING. {Environment.NewLine}Do not connect or disconnect ANY cameras while updating firmware!{Environment.NewLine}Continue?", $"Firmware Update Notice for {deviceInformation.DeviceDisplayName}", MessageBoxButton.YesNo, MessageBoxImage.Information);
                if (result != MessageBoxResult.Yes)
                {
                    return;
                }

                log.Debug($"{(string.IsNullOrEmpty(deviceInformation.DeviceSerialNumber) ? "" : $" [SN:{deviceInformation.DeviceSerialNumber}] ")}Performing firmware update");
                // Kept so the completion handler clears IsUpdating on this record even if the
                // selection changes meanwhile.
                _deviceSelectedForUpdate = record;
                record.IsUpdating = true;
                record.FirmwareUpdateProgress = 0;

                // build UI for feedback to user
                _circularProgressBar = new CircularProgressBar();
                _circularProgressBar.Value = 0;
                _circularProgressBar.TopMessage = "Please wait...";
                _circularProgressBar.BottomMessage = $"Loading firmware for {deviceInformation.DeviceModelName} ({deviceInformation.DeviceSerialNumber})";

                // lock the tree while the camera is updated
                rootContainer.Content = _circularProgressBar;




                // handle the update
                _helper.Path = dialog.FilePath;
                _helper.Info = deviceInformation;
                this.IsEnabled = false;
                // Setting the flag blocks event-driven refreshes and disables scrolling. It also
                // makes the follow-up scan wait 15 seconds before querying interfaces.
                IsFirmwareUpdateInProgress = true;
                // The update runs on a pool thread so the UI stays responsive; its events come
                // back through the dispatcher.
                ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadProc), _helper);
            }
        }

        private void ThreadProc(Object stateInfo)
        {
            // start the function that will update the firmware
            FirmwareUpdateHelper updateHelper = (FirmwareUpdateHelper)stateInfo;

            // The pool thread is named after the device serial, so log lines from the update can
            // be told apart.
            Thread.CurrentThread.Name = "ThreadPool: " + updateHelper.Info.DeviceSerialNumber;

            //
            // We're running within a delegate and we don't want exceptions
            // that occur in here to potentially crash the app so catch explicitly
            //
            try
            {
                updateHelper.DoFirmwareUpdate();
            }
            catch (Exception ex)
            {
                log.Warn(ex);
                // An exception is reported as a failed completion, so the UI is unlocked and
                // refreshed as it would be for a normal failure.
                UpdateHelper_UpdatedCompleted(false, _deviceSelectedForUpdate.Serial, ex.Message);
            }
        }

        /// <summary>
        /// May be called from the update thread or from ThreadProc, so all work is queued on the
        /// dispatcher. The message is set before RefreshCameraList(true), so the 15 second
        /// countdown shows the result while the flag is still set.
        /// </summary>
        private void UpdateHelper_UpdatedCompleted(bool success, string serial, string result)
        {
            var deferred = this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.IsEnabled = true;

                    _firmwareUpdateMessage = success ? "Device was updated successfully." : $"A problem was encountered during firmware update.{Environment.NewLine}Error: {result}.{Environment.NewLine}Please power cycle the device and try again.";

                    Notice(log, _firmwareUpdateMessage);

                    // update reference on the device list
                    RefreshCameraList(true);

                    _deviceSelectedForUpdate.IsUpdating = false;

                    // clear the circular progress bar
                    _circularProgressBar.Value = 0;
                    _circularProgressBar.BottomMessage = "";
                    _circularProgressBar.TopMessage = "";

                    if (OnDeviceFirmwareUpdateFinished != null)
                    {
                        CameraSelectionWindow.FirmwareUpdateEventArgs args = new CameraSelectionWindow.FirmwareUpdateEventArgs();
                        args.IsStarting = false;
                        args.IsFinished = true;
                        args.IsSuccessful = success;
                        args.ErrorMessage = _firmwareUpdateMessage;
                        // The finished event carries the camera of the current selection, not of
                        // _deviceSelectedForUpdate.
                        args.Camera = this.CurrentSelectedItem.CameraObject;
                        OnDeviceFirmwareUpdateFinished(this, args);
                    }
                }), System.Windows.Threading.DispatcherPriority.Normal, null);
        }

        private void UpdateHelper_ReceiveUpdatorMessage(string serial, string message)
        {
            // Only the text is marshalled; the debug log line below is written on the calling
            // thread.
            var deferred = this.Dispatcher.BeginInvoke(new Action(() =>
            {
                _circularProgressBar.BottomMessage = message;
            }), System.Windows.Threading.DispatcherPriority.Normal, null);

            log.Debug($"Firmware update message: {serial} :: {message}");
        }

        private void UpdateHelper_ProgressChanged(string serial, string action, int globalPercent, int currentPercent)
        {
            // Only the overall percentage drives the bar; currentPercent is not shown.
            var deferred = this.Dispatcher.BeginInvoke(new Action(() =>
            {
                _circularProgressBar.Value = globalPercent;
                _circularProgressBar.BottomMessage = action;
            }), System.Windows.Threading.DispatcherPriority.Normal, null);

            log.Debug($"Firmware update progress: {serial} :Progress: {globalPercent}");
        }

        /// <summary>
        /// Given an IP address and subnet mask for an adapter, return the network that the
        /// adapter resides on.
        /// </summary>
        /// <param name="address">IP address</param>
        /// <param name="subnetMask">Subnet mask</param>
        /// <returns>Network address</returns>
        private IPAddress GetNetworkAddress(IPAddress address, IPAddress subnetMask)
        {
            byte[] ipAdressBytes = address.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

            if (ipAdressBytes.Length != subnetMaskBytes.Length)
                throw new ArgumentException("Lengths of IP address and subnet mask do not match.");

            byte[] broadcastAddress = new byte[ipAdressBytes.Length];
            for (int i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipAdressBytes[i] & (subnetMaskBytes[i]));
            }
            return new IPAddress(broadcastAddress);
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            // F5 starts a refresh, which is ignored while a scan is running.
            if (e.Key == System.Windows.Input.Key.F5)
            {
                RefreshCameraList();
            }
        }

        /// <summary>
        /// Finds a gateway address on the interface's subnet that nothing on it uses. Used
        /// addresses are the interface IP and gateway plus each camera's IP and gateway. The base
        /// and mask come from the interface, else from the first camera that has them. Any
        /// exception returns 0.
        /// </summary>
        private long GetUniqueIPAddressOnInterface(IManagedInterface iface)
        {
            try
            {
                List<long> addressList = new List<long>();

                INodeMap ifaceNodeMap = iface.GetTLNodeMap();

                IInteger gevIpAddress = ifaceNodeMap.GetNode<IInteger>("GevInterfaceSubnetIPAddress");
                IInteger gevSubnetMask = ifaceNodeMap.GetNode<IInteger>("GevInterfaceSubnetMask");
                IInteger gevGateway = ifaceNodeMap.GetNode<IInteger>("GevInterfaceGateway");

                long gevPrimaryAddress = 0;
                if (gevIpAddress != null && gevIpAddress.IsReadable)
                {
                    gevPrimaryAddress = gevIpAddress.Value;
                    addressList.Add(gevIpAddress.Value);
                }

                if (gevGateway != null && gevGateway.IsReadable)
                {
                    addressList.Add(gevGateway.Value);
                }

                long gevSubnet = 0;
                if (gevSubnetMask != null && gevSubnetMask.IsReadable)
                {
                    gevSubnet = gevSubnetMask.Value;
                }

                ManagedCameraList camList = iface.GetCameras();

                foreach (IManagedCamera cam in camList)
                {
                    INodeMap nodeMap = cam.GetTLDeviceNodeMap();

                    IInteger gevCamIpAddress = nodeMap.GetNode<IInteger>("GevDeviceIPAddress");
                    IInteger gevCamGateway = nodeMap.GetNode<IInteger>("GevDeviceGateway");
                    if (gevCamIpAddress != null && gevCamIpAddress.IsReadable)
                    {
                        addressList.Add(gevCamIpAddress.Value);
                        // A camera address becomes the base only when the interface had none.
                        if (gevPrimaryAddress == 0)
                        {
                            gevPrimaryAddress = gevCamIpAddress.Value;
                        }
                    }

                    if (gevCamGateway != null && gevCamGateway.IsReadable)
                    {
                        addressList.Add(gevCamGateway.Value);
                        if (gevPrimaryAddress == 0)
                        {
                            gevPrimaryAddress = gevCamGateway.Value;
                        }
                    }

                    // The mask is taken from the first camera with a readable one, and only if the
                    // interface had none.
                    if (gevSubnet == 0)
                    {
                        IInteger gevCamSubnetMask = nodeMap.GetNode<IInteger>("GevDeviceSubnetMask");

                        if (gevCamSubnetMask != null && gevCamSubnetMask.IsReadable)
                        {
                            gevSubnet = gevCamSubnetMask.Value;
                        }
                    }
                }

                long gateway = ((gevPrimaryAddress) & (gevSubnet)) + 1;

                while (addressList.Contains(gateway))
                {
                    gateway++;
                }

                return gateway;
            }
            catch (Exception ex)
            {
                log.Error("Problem retrieving a valid IP address.", ex);
                return 0;
            }

        }

        /// <summary>
        /// Only logs; the sort handlers below do the sorting.
        /// </summary>
        private void sortColumn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            AnalyticsLogUserAction(getMenuItemName(sender));
        }

        /// <summary>
        /// Every sort handler follows the same steps. It makes its option the only checked one,
        /// orders the flattened tree, recolours rows in that order, binds a flat list without the
        /// first item and shows the sorted column. The grid then shows a flat list rather than the
        /// hierarchy.
        /// </summary>
        private void sortSerialColumn_Click(Object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction(getMenuItemName(sender));
            UncheckAllSortingOptions();
            sortSerialColumn.IsChecked = true;
            // Serials are compared as strings, so "100" sorts before "99".
            _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.Serial);
            ApplyNewRowColors();
            _message.ContextMenu.Visibility = System.Windows.Visibility.Collapsed; // tree view has children to populate
            treeGrid.DataContext = asListRemoveFirstItem(_sortedChildren);
            rootContainer.Content = treeGrid;
            if (!showSerialColumn.IsChecked)
            {
                showSerialColumn.IsChecked = true;
            }
        }

        private void sortDeviceCountColumn_Click(Object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction(getMenuItemName(sender));
            UncheckAllSortingOptions();
            sortDeviceCountColumn.IsChecked = true;
            // Sorted by the record's device index count.
            _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.DeviceIndexCount);
            ApplyNewRowColors();
            _message.ContextMenu.Visibility = System.Windows.Visibility.Collapsed; // tree view has children to populate
            treeGrid.DataContext = asListRemoveFirstItem(_sortedChildren);
            rootContainer.Content = treeGrid;
            if (!showDeviceCountColumn.IsChecked)
            {
                showDeviceCountColumn.IsChecked = true;
            }
        }

        private void sortBusColumn_Click(Object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction(getMenuItemName(sender));
            UncheckAllSortingOptions();
            sortBusNumberColumn.IsChecked = true;
            // Sorted by bus number.
            _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.BusNumber);
            ApplyNewRowColors();
            _message.ContextMenu.Visibility = System.Windows.Visibility.Collapsed; // tree view has children to populate
            treeGrid.DataContext = asListRemoveFirstItem(_sortedChildren);
            rootContainer.Content = treeGrid;
            if (!showBusNumberColumn.IsChecked)
            {
                showBusNumberColumn.IsChecked = true;
            }
        }

        private void sortIPAddressColumn_Click(Object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction(getMenuItemName(sender));
            UncheckAllSortingOptions();
            sortIPAddressColumn.IsChecked = true;
            _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.IPAddress);
            ApplyNewRowColors();
            _message.ContextMenu.Visibility = System.Windows.Visibility.Collapsed; // tree view has children to populate
            treeGrid.DataContext = asListRemoveFirstItem(_sortedChildren);
            rootContainer.Content = treeGrid;
            if (!showIPAddressColumn.IsChecked)
            {
                showIPAddressColumn.IsChecked = true;
            }
        }

        /// <summary>
        /// root adapters and root system are included in the _rootAdapter.GetAllChildren() list and must be
        /// removed during the sorting methods.
        /// </summary>
        private List<DeviceRecord> asListRemoveFirstItem(IEnumerable<DeviceRecord> enumerable)
        {
            // Materializes the deferred ordering and drops index 0. An empty sequence makes
            // RemoveAt throw ArgumentOutOfRangeException.
            List<DeviceRecord> retVal = enumerable.ToList();
            retVal.RemoveAt(0);
            return retVal;
        }

        private void sortSubnetMaskColumn_Click(Object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction(getMenuItemName(sender));
            UncheckAllSortingOptions();
            sortSubnetMaskColumn.IsChecked = true;
            // Subnet masks are compared as text like the other string columns.
            _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.SubnetMask);
            ApplyNewRowColors();
            treeGrid.DataContext = asListRemoveFirstItem(_sortedChildren); // tree view has childred to populate
            rootContainer.Content = treeGrid;
            if (!showSubnetMaskColumn.IsChecked)
            {
                showSubnetMaskColumn.IsChecked = true;
            }
        }

        private void sortFirmwareVersionColumn_Click(Object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction(getMenuItemName(sender));
            UncheckAllSortingOptions();
            sortFirmwareVersionColumn.IsChecked = true;
            // Firmware versions are compared as text, so "1.10" sorts before "1.9".
            _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.FirmwareVersion);
            ApplyNewRowColors();
            _message.ContextMenu.Visibility = System.Windows.Visibility.Collapsed; // tree view has children to populate
            treeGrid.DataContext = asListRemoveFirstItem(_sortedChildren);
            rootContainer.Content = treeGrid;
            if (!showFirmwareVersionColumn.IsChecked)
            {
                showFirmwareVersionColumn.IsChecked = true;
            }
        }

        private void sortLinkSpeedColumn_Click(Object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction(getMenuItemName(sender));
            UncheckAllSortingOptions();
            sortLinkSpeedColumn.IsChecked = true;
            // Link speeds are stored as text, so "10000" sorts before "5000".
            _sortedChildren = _rootAdapter.GetAllChildren().OrderBy(child => child.LinkSpeed);
            ApplyNewRowColors();
            _message.ContextMenu.Visibility = System.Windows.Visibility.Collapsed; // tree view has children to populate
            treeGrid.DataContext = asListRemoveFirstItem(_sortedChildren);
            rootContainer.Content = treeGrid;
            if (!showLinkSpeedColumn.IsChecked)
            {
                showLinkSpeedColumn.IsChecked = true;
            }
        }

        /// <summary>
        /// Puts back the row colors saved before the last recolouring, then binds the top-level
        /// records of _rootAdapter ordered by model, which brings back the tree hierarchy.
        /// </summary>
        private void sortNone_Click(Object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction(getMenuItemName(sender));
            UncheckAllSortingOptions();
            sortNone.IsChecked = true;

            if (_sortedChildren != null)
            {
                foreach (var child in _sortedChildren)
                {
                    string rowColor = "";
                    // Records created after the last recolouring have no entry and keep their
                    // current color.
                    if (_colorDictionary.TryGetValue(child, out rowColor))
                        child.RowColor = rowColor;
                }
            }

            _message.ContextMenu.Visibility = System.Windows.Visibility.Collapsed; //tree view has children to populate
            ObservableCollection<DeviceRecord> children = _rootAdapter.Items;
            _sortedChildren = children.OrderBy(child => child.Model);
            treeGrid.DataContext = _sortedChildren;
            rootContainer.Content = treeGrid;
        }

        /// <summary>
        /// Enumerating _sortedChildren runs the deferred sort now. Each record's existing color is
        /// saved before being replaced, so sorting twice in a row saves the alternating colors of
        /// the first sort.
        /// </summary>
        private void ApplyNewRowColors()
        {
            _colorDictionary.Clear();
            int rowIndex = 0;
           
            foreach (var child in _sortedChildren)
            {
                _colorDictionary.Add(child, child.RowColor);

                // alternate the row colors
                if (rowIndex++ % 2 != 0)
                    child.RowColor = "LightGray";
                else
                    child.RowColor = "White";
            }
        }

        /// <summary>
        /// Clears every sort option, including none, so the caller can then check exactly one.
        /// </summary>
        private void UncheckAllSortingOptions()
        {
            sortSerialColumn.IsChecked = false;
            sortDeviceCountColumn.IsChecked = false;
            sortIPAddressColumn.IsChecked = false;
            sortSubnetMaskColumn.IsChecked = false;
            sortLinkSpeedColumn.IsChecked = false;
            sortFirmwareVersionColumn.IsChecked = false;
            sortBusNumberColumn.IsChecked = false;
            sortNone.IsChecked = false;
        }

        private void ToolBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;
            // The template parts are looked up by name; a template without them is left unchanged.
            var overFlowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overFlowGrid != null)
            {
                overFlowGrid.Visibility = toolBar.HasOverflowItems ? Visibility.Visible : Visibility.Collapsed;
            }
            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null)
            {
                // With overflow items, an 11 unit right margin leaves room for the overflow
                // button. Otherwise the margin is zero.
                mainPanelBorder.Margin = toolBar.HasOverflowItems ? new Thickness() { Left = 0, Top = 0, Right = 11, Bottom = 0 } : new Thickness(0);
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void MenuItemGetFC2_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsLogUserAction("Link to FC2");
            // Opens an external web page through the shell's default handler.
            System.Diagnostics.Process.Start("https://vendor.example/products/flycapture-sdk");
        }


        /// <summary>
        /// Applies the context-menu rule for start/stop to the toolbar menu: hidden for empty or
        /// bad selections, and shown only when a camera object and a host start/stop handler exist.
        /// </summary>
        private void toolbarAdapterMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            //
            // This is invoked when the context menu is open in general.
            // An explicitly opened action as in context menu opening event
            // does not exhibit the same behavior as the XAML control.
            //
            try
            {
                if (e.OriginalSource == null)
                {
                    e.Handled = true;
                    return;
                }

                DeviceRecord currentRecord;
                try
                {
                    currentRecord = this.CurrentSelectedItem;
                }
                catch (Exception ex)
                {
                    this.ToolbarMenuItemStartStop.Visibility = System.Windows.Visibility.Collapsed;
                    return;
                }

                if (currentRecord == null || (currentRecord.CameraObject == null && currentRecord.AdapterInterface == null) || currentRecord.IsBad)
                {
                    this.ToolbarMenuItemStartStop.Visibility = System.Windows.Visibility.Collapsed;
                    return;
                }

                if (this.OnDeviceStartStop == null || currentRecord.CameraObject == null)
                {
                    this.ToolbarMenuItemStartStop.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    this.ToolbarMenuItemStartStop.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception exc)
            {
                log.Warn(exc);
            }

        }

        /// <summary>
        /// Selects the first camera record with the given serial. It clears IsSelected on every
        /// listed record, selects the match, then reads the tree's selection back into
        /// CurrentSelectedItem. It returns false for an empty list or when no serial matches.
        /// </summary>
        internal bool SelectDeviceBySerialNumber(string serial)
        {
            if (_cameraList == null || _cameraList.Count == 0)
            {
                // no device to select, return false anyway
                return false;
            }

            foreach (DeviceRecord record in _cameraList)
            {
                if (record.Serial == serial)
                {
                    // The setter runs here and again after the tree selection is read back below,
                    // so its side effects can happen twice.
                    this.CurrentSelectedItem = record;
                    foreach (DeviceRecord cam in _cameraList)
                    {
                        cam.IsSelected = false;
                    }
                    record.IsSelected = true;
                    this.CurrentSelectedItem = (DeviceRecord)DeviceTreeView.SelectedItem;

                    // only one camera can be opened with the same serial number, so breaking is safe.
                    return true;
                }
            }
            return false;
        }

        private void UpdateTooltips()
        {
            // The values are ignored by the setters, which only raise PropertyChanged so the
            // bindings read each getter again.
            this.CopyButtonTooltip = "";
            this.PropertyButtonTooltip = "";
            this.AdapterForceIPContextMenuTooltip = "";
            this.StartButtonTooltip = "";
        }


        /// <summary>
        /// Logs a message at the Notice level.
        /// </summary>
        public static void Notice(ILog log, Object message, Exception ex = null)
        {
            // ILog has no Notice method, so the message goes to the underlying logger at the
            // Notice level.
            log.Logger.Log(null, log4net.Core.Level.Notice, message, ex);
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // During a firmware update, each size change adds 0.01 to the progress value and
            // reassigns the same message, so the progress display is updated again.
            if (_updateInProgress)
            {
                try
                {
                    var deferred = this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _circularProgressBar.Value += 0.01;
                        _circularProgressBar.BottomMessage = _circularProgressBar.BottomMessage;
                    }), System.Windows.Threading.DispatcherPriority.Normal, null);
                }
                catch (Exception ex)
                {
                    log.Debug(ex.Message);
                }
            }
        }

        private void rootContainer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Scrolls the outer viewer by the wheel delta, up for a positive delta, and marks the
            // event handled so inner controls do not scroll too.
            ScrollViewer scv = (ScrollViewer)sender;
            scv.ScrollToVerticalOffset(scv.VerticalOffset - e.Delta);
            e.Handled = true;
        }


    }
}
