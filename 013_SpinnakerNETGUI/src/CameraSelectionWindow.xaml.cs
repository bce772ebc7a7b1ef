using System;
using System.Windows;
using System.Windows.Controls;

using SpinnakerNET.GUI.WPFControls;

// to explicitly not conflict with the WPF Window class ...
using DialogResult = System.Windows.Forms.DialogResult;
using SpinnakerNET;

namespace SpinnakerNET.GUI
{
    public partial class CameraSelectionWindow : Window, IDisposable
    {
        // instance of Camera Selection control
        SpinnakerNET.GUI.WPFControls.CameraSelectionControl _camSelCtrl;

        // event to be propagated when user double-clicks any camera
        public delegate void DeviceDoubleClickedEventHandler(object sender, DeviceEventArgs args);
        /// <summary>
        /// Raised with a copy of the control's arguments, not the original object.
        /// </summary>
        public event DeviceDoubleClickedEventHandler OnDeviceDoubleClicked;

        // event to be propagated when user single-clicks any camera
        public delegate void DeviceClickedEventHandler(object sender, DeviceEventArgs args);
        public event DeviceClickedEventHandler OnDeviceClicked;

        public delegate void DeviceStartStopEventHandler(object sender, DeviceEventArgs args);

        public delegate void DeviceSelectedToConfigHandler(object sender, DeviceEventArgs args);

        public delegate void DeviceFirmwareUpdateEventHandler(object sender, FirmwareUpdateEventArgs args);

        public delegate void DeviceDriverSwitchEventHandler(object sender, DriverSwitchEventArgs args);

        public delegate void DeviceIPConfigEventHandler(object sender, IPConfigEventArgs args);

        public delegate void DeviceDisconnectEventHandler(object sender, DeviceEventArgs args);

        // hold some info when user double-clicks camera; kept for Window lifetime
        DeviceEventArgs _clickedEventArgs;

        // some bools to track stuff
        bool _keepWindowOpenAfterDoubleClickEvent = false;

        // arguments for device updates
        public class DeviceEventArgs : EventArgs
        {
            public bool IsCamera { get; set; }
            public bool IsSystem { get; set; }
            public IManagedCamera Camera { get; set; }
            public IManagedInterface Interface { get; set; }
            public IManagedSystem System { get; set; }
        }

        // arguments for config dialog updates
        public class DriverSwitchEventArgs : EventArgs
        {
            public bool IsStarting { get; set; }
            public bool IsFinished { get; set; }
            public IManagedCamera Camera { get; set; }
            public string DriverName { get; set; }
            public string DriverProvider { get; set; }
            public DateTime DriverDate { get; set; }
            public string DriverVersion { get; set; }
            public string ErrorMessage { get; set; }
        }
        public class FirmwareUpdateEventArgs : EventArgs
        {
            public bool IsStarting { get; set; }
            public bool IsFinished { get; set; }
            public IManagedCamera Camera { get; set; }
            public bool IsSuccessful { get; set; }
            public string ErrorMessage { get; set; }
        }
        public class IPConfigEventArgs : EventArgs
        {
            public bool IsStarting { get; set; }
            public bool IsFinished { get; set; }
            public IManagedCamera Camera { get; set; }
        }
    
        // Constructor
        public CameraSelectionWindow()
        {
            InitializeComponent();
            
            // instantiate view control
            _camSelCtrl = new CameraSelectionControl();
            // Both handlers copy the arguments before re-raising, so the window's subscribers
            // never share an object with the control.
            _camSelCtrl.OnDeviceDoubleClicked += DeviceDoubleClicked;
            _camSelCtrl.OnDeviceClicked += DeviceClicked;

            // wrap control with panel so we can dock the UI object
            DockPanel dpChild = new DockPanel();
            dpChild.LastChildFill = true;   
            dpChild.Children.Add(_camSelCtrl);
            // The dock panel is the window's only content; a second AddChild would throw because a
            // Window takes a single child.
            this.AddChild(dpChild);

            // make it happen
            this.Title = "Camera Selection Window";
        }

        // Destructor
        ~CameraSelectionWindow()
        {
            // Runs on the finalizer thread; disposing is passed as false, so the control is
            // not disposed from here.
            Dispose(false);
            _camSelCtrl = null;
        }
        // IDisposable
        private bool m_isDisposed = false;

        #region IDisposable implementation...

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // override in derived class for more complex cleanup
        protected virtual void Dispose(bool disposing)
        {
            // Guards against repeat calls, since the finalizer and explicit callers both reach
            // this method.
            if (m_isDisposed)
                return;
            if (disposing)
            {
                // dispose-only, i.e. non-finalizable logic
                _camSelCtrl.Dispose();
            }
            // Set outside the disposing branch so later calls return early on either path.
            m_isDisposed = true;
        }

        #endregion

        // register start/stop acquisition callback for context menu
        public void RegisterStartStopContextMenuEvent(DeviceStartStopEventHandler handler)
        {
            // All register and unregister methods forward to the hosted control; calling them
            // after Dispose reaches a disposed control.
            _camSelCtrl.RegisterStartStopContextMenuEvent(handler);
        }

        // register device configuration callback for context menu
        public void RegisterConfigureDeviceContextMenuEvent(DeviceSelectedToConfigHandler handler)
        {
            _camSelCtrl.RegisterConfigureDeviceContextMenuEvent(handler);
        }

        // register device disconnection callback for context menu
        public void RegisterDisconnectDeviceMenuEvent(DeviceDisconnectEventHandler handler)
        {
            _camSelCtrl.RegisterDisconnectDeviceMenuEvent(handler);
        }

        // unregister start/stop acquisition callback for context menu
        public void UnregisterStartStopContextMenuEvent(DeviceStartStopEventHandler handler)
        {
            _camSelCtrl.UnregisterStartStopContextMenuEvent(handler);
        }

        // unregister device configuration callback for context menu
        public void UnregisterConfigureDeviceContextMenuEvent(DeviceSelectedToConfigHandler handler)
        {
            _camSelCtrl.UnregisterConfigureDeviceContextMenuEvent(handler);
        }

        // register firmware starting event
        public void RegisterFirmwareUpdateStartingEvent(DeviceFirmwareUpdateEventHandler handler)
        {
            _camSelCtrl.RegisterFirmwareUpdateStartingEvent(handler);
        }

        // register firmware completed event
        public void RegisterFirmwareUpdateFinishedEvent(DeviceFirmwareUpdateEventHandler handler)
        {
            _camSelCtrl.RegisterFirmwareUpdateFinishedEvent(handler);
        }

        public void RegisterDriverSwitchStartingEvent(DeviceDriverSwitchEventHandler handler)
        {
            _camSelCtrl.RegisterDriverSwitchStartingEvent(handler);
        }

        public void RegisterDriverSwitchFinishedEvent(DeviceDriverSwitchEventHandler handler)
        {
            _camSelCtrl.RegisterDriverSwitchFinishedEvent(handler);
        }

        public void RegisterIPConfigStartingEvent(DeviceIPConfigEventHandler handler)
        {
            _camSelCtrl.RegisterIPConfigStartingEvent(handler);
        }

        public void RegisterIPConfigFinishedEvent(DeviceIPConfigEventHandler handler)
        {
            _camSelCtrl.RegisterIPConfigFinishedEvent(handler);
        }


        // unregister firmware starting event
        public void UnregisterFirmwareUpdateStartingEvent(DeviceFirmwareUpdateEventHandler handler)
        {
            _camSelCtrl.UnregisterFirmwareUpdateStartingEvent(handler);
        }

        // unregister firmware completed event
        public void UnregisterFirmwareUpdateFinishedEvent(DeviceFirmwareUpdateEventHandler handler)
        {
            _camSelCtrl.UnregisterFirmwareUpdateFinishedEvent(handler);
        }

        public void UnregisterDriverSwitchStartingEvent(DeviceDriverSwitchEventHandler handler)
        {
            _camSelCtrl.UnregisterDriverSwitchStartingEvent(handler);
        }

        public void UnregisterDriverSwitchFinishedEvent(DeviceDriverSwitchEventHandler handler)
        {
            _camSelCtrl.UnregisterDriverSwitchFinishedEvent(handler);
        }

        public void UnregisterIPConfigStartingEvent(DeviceIPConfigEventHandler handler)
        {
            _camSelCtrl.UnregisterIPConfigStartingEvent(handler);
        }

        public void UnregisterIPConfigFinishedEvent(DeviceIPConfigEventHandler handler)
        {
            _camSelCtrl.UnregisterIPConfigFinishedEvent(handler);
        }

        // unregister device disconnection callback for context menu
        public void UnregisterDisconnectDeviceMenuEvent(DeviceDisconnectEventHandler handler)
        {
            _camSelCtrl.UnregisterDisconnectDeviceMenuEvent(handler);
        }
                
        // set the Title property in case cannot call Title() directly (e.g. from Dcom context) without risking deadlock
        public void SetTitle(string title)
        {
            this.Title = title;
        }

        // get the Title property in case cannot call Title() directly (e.g. from Dcom context) without risking deadlock
        public string GetTitle()
        {
            return this.Title;
        }

        // handler for propagating device clicked to the rest of the application...
        private void DeviceClicked( object sender, DeviceEventArgs args )
        {
            // With no subscriber, no argument copy is made and the click is dropped.
            if ( OnDeviceClicked != null )
            {
                DeviceEventArgs cameraEventArgs = new DeviceEventArgs();
                cameraEventArgs.Camera = args.Camera;
                cameraEventArgs.Interface = args.Interface;
                cameraEventArgs.System = args.System;
                cameraEventArgs.IsCamera = args.IsCamera;
                cameraEventArgs.IsSystem = args.IsSystem;

                OnDeviceClicked(this, cameraEventArgs);
            }
        }

        // handler for propagating device double-clicked to the rest of the application...
        private void DeviceDoubleClicked( object sender, DeviceEventArgs args )
        {
            // store the info where we can get it after closing the window...
            DeviceEventArgs cameraEventArgs = new DeviceEventArgs();
            cameraEventArgs.Camera = args.Camera;
            cameraEventArgs.Interface = args.Interface;
            cameraEventArgs.System = args.System;
            cameraEventArgs.IsCamera = args.IsCamera;
            cameraEventArgs.IsSystem = args.IsSystem;
            // Stored before the subscribers run, so ShowModal returns this selection even if a
            // handler throws or reopens the window.
            _clickedEventArgs = cameraEventArgs;

            // double-clicked event for user application
            if ( OnDeviceDoubleClicked != null )
            {
                OnDeviceDoubleClicked( this, cameraEventArgs );
            }

            // "modalfy" this window...
            if( false == _keepWindowOpenAfterDoubleClickEvent )
            {
                this.Hide();
            }
        }

        // force a "modal" window whereby the control keeps looking for cameras in the non-UI thread, blocking the
        // user from interacting with the main window until user double clicks a camera.
        public DeviceEventArgs ShowModal( bool KeepWindowAlive )
        {
            // Cleared first so a dialog closed without any double-click returns null instead of a
            // previous selection.
            _clickedEventArgs = null;
            _keepWindowOpenAfterDoubleClickEvent = KeepWindowAlive;
            // Blocks until the window is hidden or closed.
            this.ShowDialog();
            return _clickedEventArgs;
        }
       
        // force a refresh of camera list
        public void Refresh()
        {
            // Null only after the finalizer has run.
            if( _camSelCtrl != null )
            {
                _camSelCtrl.Refresh();
            }
        }
    }
}
