using System.Windows.Controls;
using SpinnakerNET.GenApi;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for CameraSelectionControl.xaml
    /// </summary>
    public partial class CameraSelectionControl : UserControl, System.IDisposable, ISettings
    {
        /// <summary>
        /// Created in the constructor and hosted in the dock. Nearly every member here forwards to
        /// it.
        /// </summary>
        private CameraSelectionInternal _camSelCtrl;
        private PersistentSettings _settings;

        #region Public Camera selection control members

        /// <summary>
        /// User's preference for whether to show all adapters, or only ones with cameras
        /// </summary>
        public bool DisplayAllAdapters
        {
            get { return _camSelCtrl.DisplayAllAdapters; }
            set
            {
                _camSelCtrl.DisplayAllAdapters = value;
                // Every change is persisted at once. SaveSettings returns early during
                // construction and while ApplySettings runs, so those assignments are not written
                // back.
                SaveSettings();
            }
        }

        /// <summary>
        /// Implement IDisposable.
        /// Do not make this method virtual.
        /// A derived class should not be able to override this method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            System.GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!m_isDisposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    _camSelCtrl.Dispose();
                }

                // Set after the first call so repeated Dispose calls do not dispose the inner
                // control twice.
                m_isDisposed = true;
            }
        }
        #endregion

        #region Provided Event registration

        /// <summary>
        /// Camera is double clicked
        /// </summary>
        public event CameraSelectionWindow.DeviceDoubleClickedEventHandler OnDeviceDoubleClicked;

        /// <summary>
        /// Camera is clicked (not double)
        /// </summary>
        public event CameraSelectionWindow.DeviceClickedEventHandler OnDeviceClicked;

        #endregion

        /// <summary>
        /// m_isDisposed guards against disposing twice. The other two flags suppress SaveSettings.
        /// </summary>
        private bool m_isDisposed = false;
        private bool _applyingSettings = false;
        private bool _initializing = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public CameraSelectionControl()
        {
            // _settings is assigned only after the inner control is wired up. A settings change
            // raised before then would reach SaveSettings with a null _settings, so this flag
            // makes it return early.
            _initializing = true;

            InitializeComponent();

            _camSelCtrl = new CameraSelectionInternal();
            _camSelCtrl.OnDeviceDoubleClicked += DeviceDoubleClicked;
            _camSelCtrl.OnDeviceClicked += DeviceClicked;
            // Settings changed inside the inner control are persisted through SaveSettings, like
            // the DisplayAllAdapters setter.
            _camSelCtrl.OnSettingsChanged += CamSelCtrl_OnSettingsChanged;
            // LastChildFill makes the inner control fill the whole dock panel.
            dock.Children.Add(_camSelCtrl);

            _settings = PersistentSettings.Instance;

            _initializing = false;
        }


        #region Register required by caller to drive certain functionality

        /// <summary>
        /// Register context menu Stop/Start event. This is required to drive the Stop/Start context menu
        /// </summary>
        /// <param name="handler"></param>
        public void RegisterStartStopContextMenuEvent(CameraSelectionWindow.DeviceStartStopEventHandler handler)
        {
            // Handlers are passed straight to the inner control and are not kept in this class.
            _camSelCtrl.RegisterStartStopContextMenuEvent(handler);
        }

        /// <summary>
        /// Register context menu Configure event. This is required to drive the "Configure" context menu
        /// </summary>
        /// <param name="handler"></param>
        public void RegisterConfigureDeviceContextMenuEvent(CameraSelectionWindow.DeviceSelectedToConfigHandler handler)
        {
            _camSelCtrl.RegisterConfigureDeviceContextMenuEvent(handler);
        }

        /// <summary>
        /// Register context menu Disconnect device event. This is required to drive the "Disconnect" context menu
        /// </summary>
        /// <param name="handler"></param>
        public void RegisterDisconnectDeviceMenuEvent(CameraSelectionWindow.DeviceDisconnectEventHandler handler)
        {
            _camSelCtrl.RegisterOnDeviceDisconnectCommandExecutedEvent(handler);
        }

        /// <summary>
        /// Unregister context menu Stop/Start event.
        /// </summary>
        /// <param name="handler"></param>
        public void UnregisterStartStopContextMenuEvent(CameraSelectionWindow.DeviceStartStopEventHandler handler)
        {
            _camSelCtrl.UnregisterStartStopContextMenuEvent(handler);
        }

        /// <summary>
        /// Unregister context menu Configure event.
        /// </summary>
        /// <param name="handler"></param>
        public void UnregisterConfigureDeviceContextMenuEvent(CameraSelectionWindow.DeviceSelectedToConfigHandler handler)
        {
            _camSelCtrl.UnregisterConfigureDeviceContextMenuEvent(handler);
        }

        /// <summary>
        /// Unregister context menu Disconnect device event.
        /// </summary>
        /// <param name="handler"></param>
        public void UnregisterDisconnectDeviceMenuEvent(CameraSelectionWindow.DeviceDisconnectEventHandler handler)
        {
            _camSelCtrl.UnregisterOnDeviceDisconnectCommandExecutedEvent(handler);
        }
        #endregion

        #region Firmware update registration

        // Register handler of firmware starting
        public void RegisterFirmwareUpdateStartingEvent(CameraSelectionWindow.DeviceFirmwareUpdateEventHandler handler)
        {
            _camSelCtrl.RegisterFirmwareUpdateStartingEvent(handler);
        }

        // Register handler of firmware finished
        public void RegisterFirmwareUpdateFinishedEvent(CameraSelectionWindow.DeviceFirmwareUpdateEventHandler handler)
        {
            _camSelCtrl.RegisterFirmwareUpdateFinishedEvent(handler);
        }

        // Unregister handler of firmware starting
        public void UnregisterFirmwareUpdateStartingEvent(CameraSelectionWindow.DeviceFirmwareUpdateEventHandler handler)
        {
            _camSelCtrl.UnregisterFirmwareUpdateStartingEvent(handler);
        }

        // Unregister handler of firmware finished
        public void UnregisterFirmwareUpdateFinishedEvent(CameraSelectionWindow.DeviceFirmwareUpdateEventHandler handler)
        {
            _camSelCtrl.UnregisterFirmwareUpdateFinishedEvent(handler);
        }
        #endregion

        #region Driver switch registration

        // Register handler of driver starting
        public void RegisterDriverSwitchStartingEvent(CameraSelectionWindow.DeviceDriverSwitchEventHandler handler)
        {
            _camSelCtrl.RegisterDriverSwitchStartingEvent(handler);
        }

        // Register handler of driver finished
        public void RegisterDriverSwitchFinishedEvent(CameraSelectionWindow.DeviceDriverSwitchEventHandler handler)
        {
            _camSelCtrl.RegisterDriverSwitchFinishedEvent(handler);
        }

        // Unregister handler of driver starting
        public void UnregisterDriverSwitchStartingEvent(CameraSelectionWindow.DeviceDriverSwitchEventHandler handler)
        {
            _camSelCtrl.UnregisterDriverSwitchStartingEvent(handler);
        }

        // Unregister handler of driver finished
        public void UnregisterDriverSwitchFinishedEvent(CameraSelectionWindow.DeviceDriverSwitchEventHandler handler)
        {
            _camSelCtrl.UnregisterDriverSwitchFinishedEvent(handler);
        }
        #endregion

        #region IP Config registration

        // Register handler of IP Config starting
        public void RegisterIPConfigStartingEvent(CameraSelectionWindow.DeviceIPConfigEventHandler handler)
        {
            _camSelCtrl.RegisterIPConfigStartingEvent(handler);
        }

        // Register handler of IP Config finished
        public void RegisterIPConfigFinishedEvent(CameraSelectionWindow.DeviceIPConfigEventHandler handler)
        {
            _camSelCtrl.RegisterIPConfigFinishedEvent(handler);
        }

        // Unregister handler of IP Config starting
        public void UnregisterIPConfigStartingEvent(CameraSelectionWindow.DeviceIPConfigEventHandler handler)
        {
            _camSelCtrl.UnregisterIPConfigStartingEvent(handler);
        }

        // Unregister handler of IP Config finished
        public void UnregisterIPConfigFinishedEvent(CameraSelectionWindow.DeviceIPConfigEventHandler handler)
        {
            _camSelCtrl.UnregisterIPConfigFinishedEvent(handler);
        }
        #endregion

        #region Event handlers to pipe out

        private void DeviceClicked(object sender, CameraSelectionWindow.DeviceEventArgs args)
        {
            // The arguments are built only when someone is subscribed.
            if (OnDeviceClicked != null)
            {
                // Subscribers get a fresh args object holding the same five values, with this
                // control as sender instead of the inner control.
                CameraSelectionWindow.DeviceEventArgs newArg = new CameraSelectionWindow.DeviceEventArgs();
                newArg.Camera = args.Camera;
                newArg.Interface = args.Interface;
                newArg.System = args.System;
                newArg.IsCamera = args.IsCamera;
                newArg.IsSystem = args.IsSystem;

                OnDeviceClicked(this, newArg);
            }
        }

        /// <summary>
        /// When device is double clicked, relay it up the stack
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void DeviceDoubleClicked(object sender, CameraSelectionWindow.DeviceEventArgs args)
        {
            if (OnDeviceDoubleClicked != null)
            {
                // Same relay as DeviceClicked, for double clicks.
                CameraSelectionWindow.DeviceEventArgs newArg = new CameraSelectionWindow.DeviceEventArgs();
                newArg.Camera = args.Camera;
                newArg.Interface = args.Interface;
                newArg.System = args.System;
                newArg.IsCamera = args.IsCamera;
                newArg.IsSystem = args.IsSystem;

                OnDeviceDoubleClicked(this, newArg);
            }

        }
        #endregion

        /// <summary>
        /// Refresh camera list
        /// </summary>
        public void Refresh()
        {
            if (_camSelCtrl != null)
            {
                _camSelCtrl.RefreshCameraList(false);
            }
        }

        /// <summary>
        /// Hide Toolbar for filter controls
        /// </summary>
        public void HideToolbar()
        {
            _camSelCtrl.SetToolBarVisibility(false);
        }

        /// <summary>
        /// Show Toolbar for filter controls
        /// </summary>
        public void ShowToolbar()
        {
            _camSelCtrl.SetToolBarVisibility(true);
        }
        
        /// <summary>
        /// Returns link speed in bytes/second of the NIC interface that the camera is registered on
        /// </summary>
        /// <param name="camSerialNum"></param>
        /// <returns></returns>
        public static long GetInterfaceLinkSpeedFromCamera(StringNode camSerialNum)
        {
            // Static, so it needs no control instance. It delegates to the inner class's static
            // method.
            return CameraSelectionInternal.GetInterfaceLinkSpeedFromCamera(camSerialNum);
        }

        #region Firmware update

        /// <summary>
        /// IsFirmwareUpdateInProgress flag to prevent other actions in GUI while firmware update have been started
        /// </summary>
        /// <returns></returns>
        public bool IsFirmwareUpdateInProgress()
        {
            // Callers are expected to check this and hold off other GUI actions while an update
            // runs.
            return _camSelCtrl.IsFirmwareUpdateInProgress;
        }
        #endregion

        // Debug timing information for display in the UI
        internal string GetDebugTimingInformation()
        {
            return _camSelCtrl.GetDebugTimingInformation();
        }

        /// <summary>
        /// Apply settings
        /// </summary>
        /// <param name="settings"></param>
        public void ApplySettings(PersistentSettings settings)
        {
            try
            {
                // Assigning DisplayAllAdapters below runs its setter, which calls SaveSettings.
                // This flag makes that call return, so loading does not immediately write back.
                _applyingSettings = true;
                DisplayAllAdapters = settings.CameraSelectionControlPersistentSettings.ShowAllAdapters;
            }
            catch (System.Exception ex)
            {
                // Errors are shown to the user rather than thrown. The flag is still cleared in
                // finally.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Problem Applying Settings",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            finally
            {
                _applyingSettings = false;
            }
        }

        /// <summary>
        /// Fetch settings
        /// </summary>
        /// <param name="settings"></param>
        public void FetchSettings(PersistentSettings settings)
        {
            try
            {
                // Reads the inner control's current value through the property.
                settings.CameraSelectionControlPersistentSettings.ShowAllAdapters = DisplayAllAdapters;
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Problem Fetching Settings",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Save settings
        /// </summary>
        public void SaveSettings()
        {
            // Returns early during construction, when _settings may still be null, and while
            // applying, so only later changes are saved.
            if (_initializing || _applyingSettings) return;
            // Reload first so the save keeps the other stored values and replaces only
            // ShowAllAdapters.
            _settings.LoadPersistentSettings();
            FetchSettings(_settings);
            _settings.SavePersistentSettings();
        }

        /// <summary>
        /// Raised by the inner control when its own settings change.
        /// </summary>
        private void CamSelCtrl_OnSettingsChanged()
        {
            SaveSettings();
        }
    }
}
