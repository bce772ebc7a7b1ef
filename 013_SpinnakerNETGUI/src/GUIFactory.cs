using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows;
using System.Deployment;

using SpinnakerNET.GenApi;
using SpinnakerNET.GUI.WPFControls;

namespace SpinnakerNET.GUI
{
    /// <summary>
    /// This is the GUI factory class that can be used for downloading and displaying GUI elements from GenApi.
    /// To use a GUI element, one should create a GUIFactory instance and call necessary methods.
    /// Or one can just simply call GUIHelpers to do the same thing.
    /// </summary>
    public sealed class GUIFactory : IGUIFactory, log4net.Appender.IAppender
    {
        /// <summary>
        /// Raised once the XML parser reports that control creation has finished. It passes the
        /// connected camera and this factory.
        /// </summary>
        public delegate void GUICreationCompleted(IManagedCamera camera, GUIFactory guiFactory);

        /// <summary>
        /// Becomes true only after the controls are created and interface events are registered.
        /// While it is false, most query methods return 0 or null.
        /// </summary>
        private bool _connected;
        private IXMLParser _xmlParser;
        private INodeMap _nodeMap;
        private IManagedCamera _camera;
        private IManagedSystem _system;
        private ManagedInterfaceList _infList;
        private InterfaceEventListener _eventListener;
        private string _serialNumber;
        /// <summary>
        /// True only when the camera itself supplied non-empty GUI XML. While it is false,
        /// ConnectGUILibrary falls back to the file at _path.
        /// </summary>
        private bool _retrievedXmlFromCamera;
        /// <summary>
        /// This relative path is resolved against the process's current working directory, not the
        /// assembly folder.
        /// </summary>
        private string _path = "Input.xml";

        /// <summary>
        /// Threshold for DoAppend. At All, every event is forwarded. At Off, none is.
        /// </summary>
        private log4net.Core.Level _level = log4net.Core.Level.All;

        internal IXMLParser XMLParser
        {
            get { return _xmlParser; }
            set { _xmlParser = value; }
        }

        internal IManagedCamera ManagedCameraInterface
        {
            get { return _camera; }
            set { _camera = value; }
        }

        internal IManagedSystem ManagedSystemInterface
        {
            get { return _system; }
            set { _system = value; }
        }

        internal string XMLPath
        {
            get { return _path; }
            set { _path = value; }
        }

        internal bool ConnectionStatus
        {
            get { return _connected; }
            set { _connected = value; }
        }

        internal bool RetrievedXMLFromCamera
        {
            get { return _retrievedXmlFromCamera; }
            set { _retrievedXmlFromCamera = value; }
        }

        public event GUICreationCompleted GUICreationCompletedEventCallback;

        private string _appenderName = "GUIFactory";
        private bool _appenderRegistered = false;
        private bool _interfaceEventRegistered = false;
        List<ManagedLoggingEventHandler> _loggingHandlers = null;

        /// <summary>
        /// GUIFactory constructor. Doesn't connect to any GenApi device immediately.
        /// It must call ConnectGUILibrary to connect to GenApi device.
        /// </summary>
        public GUIFactory()
        {
            _connected = false;
            _loggingHandlers = new List<ManagedLoggingEventHandler>();
        }

        /// <summary>
        /// GUIFactory destructor.
        /// </summary>
        ~GUIFactory()
        {
            // Unregistering must come first. DisconnectGUILibrary nulls _system and _infList, and
            // without them UnregisterInterfaceEvents does nothing.
            UnregisterInterfaceEvents();
            DisconnectGUILibrary();
        }

        /// <summary>
        /// Connect GUIFactory to a GenApi node map.
        /// </summary>
        /// <param name="camera">Camera instance.</param>
        public bool ConnectGUILibrary(IManagedCamera camera, string guiXmlString = "")
        {
            // XML source precedence: the guiXmlString argument, then the camera's own GUI XML,
            // then the local file. A null camera is the only case that returns false. Every other
            // failure rethrows after clearing _connected.
            try
            {
                if (camera == null)
                    return false;

                _nodeMap = camera.GetNodeMap();
                _camera = camera;

                XElement _xmlRoot = null;
                _retrievedXmlFromCamera = false;
                // A non-empty argument wins even if the camera could supply XML.
                if (guiXmlString != null && guiXmlString.Length > 0)
                {
                    _xmlRoot = XElement.Parse(guiXmlString);
                }
                else
                {
                    string xmlString = _camera.GetGuiXml();
                    if (xmlString != null && xmlString.Length > 0)
                    {
                        _xmlRoot = XElement.Parse(xmlString);
                        _retrievedXmlFromCamera = true;
                    }

                    // The local file is the last resort. FetchXMLFromLocal throws
                    // InvalidOperationException when it is missing or unparsable.
                    if (!_retrievedXmlFromCamera)
                    {
                        _xmlRoot = FetchXMLFromLocal(_xmlRoot);
                    }
                }

                // An existing parser is kept as is. The root parsed above is used only when a new
                // parser is created here.
                if (_xmlParser == null)
                {
                    _xmlParser = new XMLParser(_camera, _nodeMap, _xmlRoot);
                }

                // Subscribe before CreateControls so that a completion signal raised during
                // creation reaches the public event.
                _xmlParser.GUICompletedEventCallback += this.GUICompletedEventCallback;
                _xmlParser.CreateControls();

                // Runs after the node map is set, because registration reads DeviceSerialNumber
                // from it to match removal events.
                RegisterInterfaceEvents();

                // Set last, so any exception above leaves the factory reported as disconnected.
                _connected = true;
                return true;
            }
            catch
            {
                _connected = false;
                // Bare throw keeps the original stack trace for the caller.
                throw;
            }

        }

        /// <summary>
        /// Any failure, whether a missing file or malformed XML, is rewrapped as
        /// InvalidOperationException carrying only the inner message. The incoming parameter value
        /// is never used; it is overwritten on success.
        /// </summary>
        private XElement FetchXMLFromLocal(XElement _xmlRoot)
        {
            try
            {
                // Fetch string
                string temp = System.Environment.CurrentDirectory;

                if (!File.Exists(_path))
                {
                    throw new FileNotFoundException(String.Format("XML file {0} can not be found. Current Working Directory is: {1}",
                        _path,
                        Directory.GetCurrentDirectory()));
                }

                _xmlRoot = XElement.Load(_path);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(String.Format("Error Parsing XML! {0}Details: {1}", Environment.NewLine, e.Message));
            }
            return _xmlRoot;
        }

        /// <summary>
        /// Disconnects the GUIFactory from the gen api node map.
        /// </summary>
        public void DisconnectGUILibrary()
        {
            // Interface event handlers are not unregistered here. This method clears _infList and
            // _system, which unregistering needs.
            _connected = false;
            _camera = null;
            if (_xmlParser != null)
            {
                _xmlParser.Dispose();
            }
            if (_infList != null)
            {
                // Each interface is disposed and the list dropped, so the next registration
                // fetches a fresh list from a new ManagedSystem.
                foreach (var inf in _infList)
                {
                    inf.Dispose();
                }
                _infList = null;
                _interfaceEventRegistered = false;
            }
            _system = null;
            _xmlParser = null;
        }

        /// <summary>
        /// Check if the GUILibrary has been connected.
        /// </summary>
        /// <returns>Whether or not the GUIFactory has been connected to a GenApi node map eventually.</returns>
        public bool IsConnected()
        {
            return _connected;
        }

        /// <summary>
        /// The null check covers the case with no subscribers, where the delegate field is null.
        /// </summary>
        private void GUICompletedEventCallback()
        {
            if (this.GUICreationCompletedEventCallback != null)
            {
                this.GUICreationCompletedEventCallback(_camera, this);
            }
            return;
        }

        private void RegisterInterfaceEvents()
        {
            // Registration happens once. The flag is cleared by a complete
            // UnregisterInterfaceEvents or when DisconnectGUILibrary drops the interface list.
            if (_interfaceEventRegistered)
            {
                return;
            }
            _eventListener = new InterfaceEventListener();
            _eventListener.DeviceRemovalHandler += new InterfaceEventListener.DeviceRemoval(OnDeviceRemoval);
            if (_system == null)
            {
                _system = new ManagedSystem();
            }
            if (_infList == null)
            {
                _infList = _system.GetInterfaces();
            }
            // The flag is set inside the loop. With zero interfaces it stays false, so a later
            // connect tries again.
            foreach (var inf in _infList)
            {
                inf.RegisterEventHandler(_eventListener);
                _interfaceEventRegistered = true;
            }
            try
            {
                // The serial number is cached as a string to compare with removal events. If the
                // read fails, it is only logged and _serialNumber keeps its old value (null if
                // never read), so no removal will match.
                IString serialNumberString = _nodeMap.GetNode<IString>("DeviceSerialNumber");
                if (serialNumberString != null && serialNumberString.IsReadable)
                {
                    _serialNumber = serialNumberString.Value;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        private void UnregisterInterfaceEvents()
        {
            if (!_interfaceEventRegistered)
            {
                return;
            }
            try
            {
                // All three must still exist. Otherwise nothing is unregistered and
                // _interfaceEventRegistered stays true.
                if (_eventListener != null && _system != null && _infList != null)
                {
                    foreach (var inf in _infList)
                    {
                        inf.UnregisterEventHandler(_eventListener);
                    }
                    if (_eventListener != null)
                    {
                        // Removing a fresh delegate instance works because delegate equality
                        // compares target and method, not the instance.
                        _eventListener.DeviceRemovalHandler -= new InterfaceEventListener.DeviceRemoval(OnDeviceRemoval);
                        _eventListener = null;
                    }
                    _interfaceEventRegistered = false;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Problem unregistering interface event in GUIFactory: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Compares the decimal text of the reported serial with the cached string, e.g. 12345678UL
        /// becomes "12345678". Only this factory's camera triggers a disconnect. Exceptions are
        /// logged rather than thrown, because this runs inside an interface event callback.
        /// </summary>
        private void OnDeviceRemoval(ulong serialNumber)
        {
            string serialNumString = serialNumber.ToString();
            try
            {
                if (serialNumString == _serialNumber)
                {
                    DisconnectGUILibrary();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// Get Properties Grid Window.
        /// </summary>
        /// <returns>A populated PropertyGridWindow</returns>
        public PropertyGridWindow GetPropertyGridWindow()
        {
            // Instantiate .NET window
            PropertyGridWindow window = new PropertyGridWindow()
            {
                Title = "Camera PropertyGrid",
            };

            return window;
        }

        /// <summary>
        /// Get Camera Selection Widnow.
        /// </summary>
        /// <returns>A populated CameraSelectionWindow</returns>
        public CameraSelectionWindow GetCameraSelectionWindow()
        {
            // Instantiate .NET window
            CameraSelectionWindow window = new CameraSelectionWindow();

            return window;
        }

        /// <summary>
        /// Get Image Drawing Window.
        /// </summary>
        /// <returns>A populated ImageDrawingWindow</returns>
        public ImageDrawingWindow GetImageDrawingWindow()
        {
            // Instantiate .NET window
            ImageDrawingWindow window = new ImageDrawingWindow();

            return window;
        }

        /// <summary>
        /// Get Camera Selection Control.
        /// Only this control can be in window/user control (other controls are wpf windows, which already extend window class).
        /// </summary>
        /// <returns>A populated CameraSelectionControl user control</returns>
        public UserControl GetCameraSelectionControl()
        {
            CameraSelectionControl control = new CameraSelectionControl();

            return control;
        }

        /// <summary>
        /// Get Properties Grid Control.
        /// Only this control can be in window/user control (other controls are wpf windows, which already extend window class).
        /// </summary>
        /// <returns></returns>
        public UserControl GetPropertyGridControl()
        {
            PropertyGridControl control =  new PropertyGridControl();

            return control;
        }

        /// <summary>
        /// Get Image Drawing Control.
        /// Only this control can be in window/user control (other controls are wpf windows, which already extend window class).
        /// </summary>
        /// <returns></returns>
        public UserControl GetImageDrawingControl()
        {
            ImageDrawingControl control = new ImageDrawingControl(false);

            return control;
        }

        /// <summary>
        /// Get the number of dialog boxes defined in the GenApi xml file.
        /// Only when the GUILibrary is connected to a gen api node map can this method be called.
        /// </summary>
        /// <returns>Number of dialog boxes</returns>
        public int GetNumOfDialogs()
        {
            // Queries return 0 or null instead of throwing when not connected.
            if (!_connected)
            {
                return 0;
            }

            return _xmlParser.GetNumOfDialogs();
        }

        /// <summary>
        /// Get the dialog box names defined in the GenApi xml file.
        /// Only when the GUILibrary is connected to a gen api node map can this method be called.
        /// </summary>
        /// <returns>List of dialog box names</returns>
        public List<string> GetDialogNameList()
        {
            if (!_connected)
            {
                return null;
            }

            return _xmlParser.GetDialogNameList();
        }

        /// <summary>
        /// Get the dialog required vital nodes defined in the GenApi xml file.
        /// Only when the GUILibrary is connected to a gen api node map can this method be called.
        /// </summary>
        /// <returns>List of dialog box vital node names</returns>
        public List<string> GetDialogRequiredNodes(string dialogName)
        {
            // Call only while connected. _xmlParser is null before ConnectGUILibrary and after
            // DisconnectGUILibrary.
            return _xmlParser.GetDialogRequiredNodes(dialogName);
        }

        /// <summary>
        /// Get the .NET Window dialog box instance with a specific dialog box name.
        /// Only when the GUILibrary is connected to a gen api node map can this method be called.
        /// </summary>
        /// <param name="dialogName">The name of the dialog box to be retrieved</param>
        /// <returns>Window dialog box instance</returns>
        public Window GetDialogByName(string dialogName)
        {
            if (!_connected)
            {
                return null;
            }

            return _xmlParser.GetDialogByName(dialogName);
        }

        /// <summary>
        /// Get the .NET Window dialog box instance with a specific dialog box sequence index.
        /// Only when the GUILibrary is connected to a gen api node map can this method be called.
        /// </summary>
        /// <param name="index">The index of the dialog box to be retrieved</param>
        /// <returns>Window dialog box instance</returns>
        public Window GetDialogByIndex(int index)
        {
            if (!_connected)
            {
                return null;
            }

            return _xmlParser.GetDialogByIndex(index);
        }

        /// <summary>
        /// Get the number of controls defined in the GenApi xml file.
        /// Only when the GUILibrary is connected to a gen api node map can this method be called.
        /// </summary>
        /// <returns>Number of controls defined</returns>
        public int GetNumOfControls()
        {
            if (!_connected)
            {
                return 0;
            }

            return _xmlParser.GetNumOfControls();
        }

        /// <summary>
        /// Get the control names defined in the GenApi xml file.
        /// Only when the GUILibrary is connected to a gen api node map can this method be called.
        /// </summary>
        /// <returns>List of control names</returns>
        public List<string> GetControlNameList()
        {
            if (!_connected)
            {
                return null;
            }

            return _xmlParser.GetControlNameList();
        }

        /// <summary>
        /// Get the .NET UserControl control instance with a specific control name.
        /// Only when the GUILibrary is connected to a gen api node map can this method be called.
        /// </summary>
        /// <param name="controlName">The name of the control to be retrieved</param>
        /// <returns>UserControl instance</returns>
        public UserControl GetControlByName(string controlName)
        {
            if (!_connected)
            {
                return null;
            }

            return _xmlParser.GetControlByName(controlName);
        }

        /// <summary>
        /// Get the .NET UserControl control instance with a specific control sequence index.
        /// Only when the GUILibrary is connected to a gen api node map can this method be called.
        /// </summary>
        /// <param name="index">The index of the control to be retrieved</param>
        /// <returns>UserControl instance</returns>
        public UserControl GetControlByIndex(int index)
        {
            if (!_connected)
            {
                return null;
            }

            return _xmlParser.GetControlByIndex(index);
        }

        /// <summary>
        /// Get the .NET UserControl control instance with a specific SFNC name.
        /// Only when the GUILibrary is connected to a gen api node map can this method be called.
        /// </summary>
        /// <param name="SFNCName">The SFNC name of the control to be retrieved</param>
        /// <returns>UserControl instance</returns>
        public List<UserControl> GetControlBySFNCName(string SFNCName)
        {
            if (!_connected)
            {
                return null;
            }

            return _xmlParser.GetControlByGenICamSFNCName(SFNCName);
        }

        /// <summary>
        /// The name of the appender.
        /// </summary>
        public string Name 
        { 
            // log4net appender name, defaulting to "GUIFactory".
            get { return _appenderName; } 
            set { _appenderName = value; } 
        }

        /// <summary>
        /// This is the method that writes the log message.
        /// </summary>
        /// <param name="loggingEvent">The log4net logging event instance</param>
        public void DoAppend(log4net.Core.LoggingEvent loggingEvent)
        {
            // Check null
            if ((_loggingHandlers == null) || (_loggingHandlers.Count == 0))
            {
                // With no listeners, returns before any event data is built.
                return;
            }

            // Check logging level
            if (_level == log4net.Core.Level.Off || loggingEvent.Level < _level)
            {
                // Off suppresses everything. Otherwise, events below the threshold are dropped.
                return;
            }

            // Construct exception data
            StackTrace stackTrace = null;
            // A stack trace is built only when an exception is attached to the event.
            if (loggingEvent.ExceptionObject != null)
            {
                stackTrace = new StackTrace(loggingEvent.ExceptionObject);
            }

            // Construct logging event data
            ManagedLoggingEventData eventData = new ManagedLoggingEventData(
                loggingEvent.MessageObject.ToString(),
                "SpinnakerNETGUI",
                ToSpinnakerLoggingLevel(loggingEvent.Level),
                loggingEvent.TimeStamp,
                loggingEvent.LoggerName,
                stackTrace,
                loggingEvent.Domain,
                loggingEvent.ExceptionObject);

            // Trigger event regardless
            foreach (var i in _loggingHandlers)
            {
                // Handlers run synchronously, in registration order, on the thread that logged. An
                // exception from one stops the rest.
                i.OnLogEvent(eventData);
            }
            return;
        }

        /// <summary>
        /// Matches by level equality. Levels not listed here, such as Trace or Verbose, map to All.
        /// </summary>
        private ManagedLoggingLevel ToSpinnakerLoggingLevel(log4net.Core.Level level)
        {
            if (level == log4net.Core.Level.Off)
                return ManagedLoggingLevel.Off;
            else if (level == log4net.Core.Level.Fatal)
                return ManagedLoggingLevel.Fatal;
            else if (level == log4net.Core.Level.Alert)
                return ManagedLoggingLevel.Alert;
            else if (level == log4net.Core.Level.Critical)
                return ManagedLoggingLevel.Critical;
            else if (level == log4net.Core.Level.Error)
                return ManagedLoggingLevel.Error;
            else if (level == log4net.Core.Level.Warn)
                return ManagedLoggingLevel.Warn;
            else if (level == log4net.Core.Level.Notice)
                return ManagedLoggingLevel.Notice;
            else if (level == log4net.Core.Level.Info)
                return ManagedLoggingLevel.Info;
            else if (level == log4net.Core.Level.Debug)
                return ManagedLoggingLevel.Debug;
            else if (level == log4net.Core.Level.All)
                return ManagedLoggingLevel.All;
            else
                return ManagedLoggingLevel.All;
        }

        /// <summary>
        /// Adds a listener of the GUI library's log4net events; one already added is not added
        /// again. The first one puts this factory on log4net's root logger as an appender, so the
        /// events reach DoAppend.
        /// </summary>
        public void RegisterLoggingEventHandler(ManagedLoggingEventHandler handler)
        {
            if (handler == null)
            {
                throw new SpinnakerException("Handler is null");
            }
            if (!_loggingHandlers.Contains(handler))
            {
                _loggingHandlers.Add(handler);
            }
            if (!_appenderRegistered)
            {
                log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(GUIFactory).Assembly), this);
                _appenderRegistered = true;
            }
        }

        /// <summary>
        /// Sets the DoAppend threshold from a Spinnaker level.
        /// </summary>
        public void SetLoggingEventPriority(ManagedLoggingLevel level)
        {
            switch (level)
            {
                case ManagedLoggingLevel.Off: _level = log4net.Core.Level.Off; break;
                case ManagedLoggingLevel.Fatal: _level = log4net.Core.Level.Fatal; break;
                case ManagedLoggingLevel.Alert: _level = log4net.Core.Level.Alert; break;
                case ManagedLoggingLevel.Critical: _level = log4net.Core.Level.Critical; break;
                case ManagedLoggingLevel.Error: _level = log4net.Core.Level.Error; break;
                case ManagedLoggingLevel.Warn: _level = log4net.Core.Level.Warn; break;
                case ManagedLoggingLevel.Notice: _level = log4net.Core.Level.Notice; break;
                case ManagedLoggingLevel.Info: _level = log4net.Core.Level.Info; break;
                case ManagedLoggingLevel.Debug: _level = log4net.Core.Level.Debug; break;
                default: _level = log4net.Core.Level.All; break;
            }
        }

        /// <summary>
        /// log4net closes the appender when its repository shuts down: the listeners go.
        /// </summary>
        public void Close()
        {
            UnregisterLoggingEventHandler();
        }

        /// <summary>
        /// A null handler throws. An unknown handler is ignored.
        /// </summary>
        public void UnregisterLoggingEventHandler(ManagedLoggingEventHandler handler)
        {
            if (handler == null)
            {
                throw new SpinnakerException("Handler is null");
            }
            if (_loggingHandlers.Contains(handler))
            {
                _loggingHandlers.Remove(handler);
            }
        }

        /// <summary>
        /// Removes every listener, after which DoAppend returns immediately.
        /// </summary>
        public void UnregisterLoggingEventHandler()
        {
            _loggingHandlers.Clear();
        }

        /// <summary>
        /// Reports the current DoAppend threshold in Spinnaker terms.
        /// </summary>
        public ManagedLoggingLevel GetLoggingEventPriority()
        {
            return ToSpinnakerLoggingLevel(_level);
        }
    }
}
