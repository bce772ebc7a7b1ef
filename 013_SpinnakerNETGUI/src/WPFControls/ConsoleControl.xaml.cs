/*
 * A WPF console panel for a Spinnaker camera that shows device event messages and writes typed
 * input to one chosen node. Connect stores the camera and node map. Checking the Rx box turns
 * events on through EventSelector and EventNotification and registers DeviceEventHandler
 * instances. Their messages reach OnMessageReceived on the UI thread, are optionally written line
 * by line to an EventLogger file, and are appended to ConsoleOutput. Checking the Tx box picks a
 * node with SetTxNode, after which Return sends the input box text to UpdateNodeValue. Registered
 * handlers are kept in a dictionary and a list so UnregisterEvents can remove them on uncheck,
 * Disconnect or dispatcher shutdown.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using log4net;

using SpinnakerNET;
using SpinnakerNET.GenApi;

#endregion

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for ConsoleControl.xaml
    /// </summary>
    public sealed partial class ConsoleControl : BaseClass
    {
        #region private fields

        /// <summary>
        /// log4net diagnostics for this control, separate from _eventLogger, which writes console
        /// traffic to the file the user picked.
        /// </summary>
        readonly ILog log = LogManager.GetLogger(typeof(ConsoleControl));
        private bool _enableLogging = false;

        /// <summary>
        /// Lines shown in the console view, reached through DataContext; it starts with a single
        /// welcome line, Clear empties it and Copy joins it.
        /// </summary>
        ObservableCollection<string> consoleOutput =
            new ObservableCollection<string> { "Welcome to SpinConsole Control" };

        string consoleInput = string.Empty;
        bool echoInput = false;
        bool _autoScroll = true;
        public System.Collections.ObjectModel.ObservableCollection<System.Windows.Media.Color> myColors;
        string _txNodeName = "";
        string _rxNodeName = "";
        /// <summary>
        /// Null until a log file is opened, and reset to null when opening fails; each re-enable
        /// shuts down the previous instance before creating a new one.
        /// </summary>
        EventLogger _eventLogger;

        /// <summary>
        ///     Camera to control.
        /// </summary>
        IManagedCamera _camera;
        /// <summary>
        /// Set by UnregisterEvents and cleared by every new registration, so repeated unregister
        /// calls with nothing newly registered return at once.
        /// </summary>
        private bool _eventCleanedUp = false;

        // Supported node types
        IValue _txNode;
        /// <summary>
        /// Typed views of the Tx node; SetTxNode fetches only the one that matches the node's
        /// runtime type, and UpdateNodeValue chooses among them by _nodeType.
        /// </summary>
        IInteger _integerNode;
        IFloat _floatNode;
        IString _stringNode;

        /// <summary>
        /// Keyed by the Rx event name, so each named event has at most one handler.
        /// </summary>
        Dictionary<string, DeviceEventHandler> _specificEventHandlers;
        /// <summary>
        /// Handlers for all events; chk_rxNode_Click lets this list hold at most one entry.
        /// </summary>
        List<DeviceEventHandler> _generalHandlers;

        #endregion
        #region public properties
        public string ConsoleInput
        {
            get { return consoleInput; }
            set
            {
                consoleInput = value;
                NotifyPropertyChanged("ConsoleInput");
            }
        }

        public ObservableCollection<string> ConsoleOutput
        {
            get
            {
                return consoleOutput;
            }
            set
            {
                consoleOutput = value;
                NotifyPropertyChanged("ConsoleOutput");
            }
        }
        /// <summary>
        /// Raises notifications for both this property and LoggingNotEnabled, so bindings to either
        /// side refresh; setting it does not open a file by itself.
        /// </summary>
        public bool LoggingEnabled
        {
            get { return _enableLogging; }
            set
            {
                _enableLogging = value;
                NotifyPropertyChanged("LoggingEnabled");
                NotifyPropertyChanged("LoggingNotEnabled");
            }
        }
        
        /// <summary>
        /// No backing field of its own; its change notification comes from the LoggingEnabled
        /// setter.
        /// </summary>
        public bool LoggingNotEnabled
        {
            get { return !_enableLogging; }
        }
        public bool AutoScroll
        {
            get { return _autoScroll; }
            set
            {
                _autoScroll = value;
                NotifyPropertyChanged("AutoScroll");
            }
        }

        public bool EchoInput
        {
            get { return echoInput; }
            set
            {
                echoInput = value;
                NotifyPropertyChanged("EchoInput");
            }
        }
        /// <summary>
        /// Read by chk_txNode_Click when the Tx box is checked; changing it later has no effect
        /// until the box is checked again.
        /// </summary>
        public string TxNodeName
        {
            get { return _txNodeName; }
            set
            {
                _txNodeName = value;
                NotifyPropertyChanged("TxNodeName");
            }
        }

        /// <summary>
        /// Empty means a general handler for all events; otherwise the name is matched in
        /// EnableEvent and used as the specific handler key.
        /// </summary>
        public string RxNodeName
        {
            get { return _rxNodeName; }
            set
            {
                _rxNodeName = value;
                NotifyPropertyChanged("RxNodeName");
            }
        }
        #endregion
        #region constructors
        /// <summary>
        /// Fills mycbo with the name of every public static property of System.Drawing.Color, binds
        /// the XAML to this instance through DataContext, and attaches the input box key handler on
        /// Loaded.
        /// </summary>
        public ConsoleControl()
        {         
            InitializeComponent();
            myColors = new ObservableCollection<System.Windows.Media.Color>();
            Type type = typeof(Color);
            PropertyInfo[] props = type.GetProperties(BindingFlags.Static | BindingFlags.Public);
            foreach (var prop in props)
            {
                mycbo.Items.Add(prop.Name);
            }
            DataContext = this;
            Loaded += ConsoleControl_Loaded;
            _specificEventHandlers = new Dictionary<string, DeviceEventHandler>();
            _generalHandlers = new List<DeviceEventHandler>();
        }
        #endregion
        #region public methods
        /// <summary>
        /// The serial number is read from the node map only when none is set yet, so the first
        /// value is kept across reconnects.
        /// </summary>
        public void Connect(IManagedCamera cam)
        {
            _camera = cam;
            _nodeMap = cam.GetNodeMap();

            if (string.IsNullOrWhiteSpace(_serialNumber))
            {
                _serialNumber = RetrieveSerialNumber(_nodeMap);
            }
            // Unregister event on window close
            Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
        }

        /// <summary>
        /// UnregisterEvents runs before _camera is cleared, because it returns early once _camera
        /// is null; the log file is closed before the camera and node map are dropped.
        /// </summary>
        public override void Disconnect()
        {
            UnregisterEvents();
            if (_eventLogger != null)
            {
                _eventLogger.ShutDownLogger();
            }
            _camera = null;
            _nodeMap = null;         
        }

       /// <summary>
       /// Walks every EventSelector entry, skipping those that are unavailable or neither readable
       /// nor writable. An entry matches when eventName contains its symbolic name, or for every
       /// entry when eventName is empty. For example, with eventName "AB", entries "A", "B" and
       /// "AB" all match. Each match is selected and notification is set to On. Errors are printed
       /// per entry and the loop continues, and the result is true on every path.
       /// </summary>
       private bool EnableEvent(string eventName)
        {
            IEnum notification = _nodeMap.GetNode<IEnum>("EventNotification");
            IEnum eventSel = _nodeMap.GetNode<IEnum>("EventSelector");

            // Retrieve available enumeration entries
            for (uint i = 0; i < eventSel.Entries.Length; i++)
            {
                EnumEntry entry = eventSel.Entries[i];
                if (!CheckNodeAccessibility(entry))
                    continue;
                if (string.IsNullOrEmpty(eventName) || eventName.Contains(entry.Symbolic))
                {
                    try
                    {
                        // Set event
                        if (eventSel.IsWritable)
                        {
                            // The selector decides which event the following EventNotification
                            // write applies to, so it has to be set first.
                            eventSel.Value = entry.Value;
                            if (notification.IsWritable)
                            {
                                notification.Value = (long)EventNotificationEnums.On;
                                Console.Out.WriteLine("{0} : enabled", eventSel.Value.String);
                            }
                            else
                                Console.Out.WriteLine("{0} : not writable", eventSel.Value.String);
                        }
                    }
                    catch (SpinnakerException ex)
                    {
                        Console.Out.WriteLine("Spinnaker Error: {0}", ex.Message);
                    }
                    catch (Exception ex)
                    {
                        Console.Out.WriteLine("Error: {0}", ex.Message);
                    }
                }
            }
            return true;
        }

        void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            Disconnect();
        }

        /// <summary>
        /// Only the camera overload is supported; this one throws.
        /// </summary>
        public override void Connect(INodeMap nodemap, string nodename, string label = "")
        {
            throw new NotImplementedException("See Connect(IManagedCamera cam)");
        }

        /// <summary>
        /// Intentionally empty: the console changes only through events and input.
        /// </summary>
        public override void Refresh()
        {
            
        }
        #endregion
        #region private methods

        /// <summary>
        /// Opens a Windows Forms save dialog; cancelling leaves the path and logging state
        /// untouched.
        /// </summary>
        void Button_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = "Log file Path (*.txt,*.log)|*.txt;*.log";
            dialog.Title = "Select log file to save";
            dialog.DefaultExt = ".txt";
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK)
                return;
            //Update the log path, and update the ui accordingly
            txt_logPath.Text = dialog.FileName;
            // The checkbox follows LoggingEnabled through its binding, and the EventLogger is
            // created as if the checkbox had been clicked.
            LoggingEnabled = true;
            btn_enableLogging_Click(sender, e);
       }

        /// <summary>
        /// Acts only when the box is checked; unchecking does nothing here.
        /// </summary>
        private void btn_enableLogging_Click(object sender, RoutedEventArgs e)
        {
            if (btn_enableLogging.IsChecked.Value)
            {
                // If btn is checked for enabling log and the log text box is empty create a default file name
                if (txt_logPath.Text.Length == 0)
                {
                    // The name is SN, the serial, an underscore, a 14-digit timestamp and .txt;
                    // "hh" is a 12-hour clock, and a relative name resolves against the process
                    // working directory.
                    string srt = "SN" + _serialNumber + "_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".txt";
                    txt_logPath.Text = srt;
                }

                //try to create event logger
                if (_eventLogger != null)
                {
                    // Closes the earlier file handle before a new writer is opened, possibly on
                    // the same path.
                    _eventLogger.ShutDownLogger();
                }

                try
                {
                    _eventLogger = new EventLogger(txt_logPath.Text);
                }
                catch (Exception ex)
                {
                    // Clears the logger and unchecks the box so the UI does not show logging that
                    // has no file behind it.
                    _eventLogger = null;
                    btn_enableLogging.IsChecked = false;
                    MessageBox.Show(ex.Message, "Error creating log file", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
        }

        void ConsoleControl_Loaded(object sender, RoutedEventArgs e)
        {
            InputBlock.KeyDown += InputBlock_KeyDown;
            InputBlock.Focus();
        }

        /// <summary>
        /// Only Return acts. UpdateNodeValue must run before ResetInput, because ResetInput empties
        /// ConsoleInput. Setting Handled keeps the key from reaching other handlers.
        /// </summary>
        void InputBlock_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ConsoleInput = InputBlock.Text;
                UpdateNodeValue(ConsoleInput);
                ResetInput();
                InputBlock.Focus();
                e.Handled = true;
            }
        }

        void Clear_Click(object sender, RoutedEventArgs e)
        {
            Clear();
        }

        /// <summary>
        /// Copy wraps clipboard failures in a new exception, and this handler reports it as a
        /// warning box.
        /// </summary>
        void Copy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Copy();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }


        /// <summary>
        /// Checking validates the text box and the connection, then calls SetTxNode with the bound
        /// TxNodeName. Each failure unchecks the box. Unchecking keeps the current Tx node
        /// selected.
        /// </summary>
        void chk_txNode_Click(object sender, RoutedEventArgs e)
        {
            if (chk_txNode.IsChecked.Value)
            {
                // Check if tx node is valid
                if (string.IsNullOrEmpty(txt_txNode.Text))
                {
                    System.Windows.MessageBox.Show("Please make sure a valid TxNode name was entered.", "Invalid TxNode", MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    chk_txNode.IsChecked = false;
                    e.Handled = true;
                    return;
                }
                // Check if a device is connected
                else if (_camera == null)
                {
                    MessageBox.Show("Please make sure a valid device was connected.", "Not Connected", MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    chk_txNode.IsChecked = false;
                    e.Handled = true;
                    return;
                }
                else
                {
                    try
                    {
                        if (!SetTxNode(TxNodeName))
                        {
                            chk_txNode.IsChecked = false;
                            e.Handled = true;
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Problem registering event", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                        chk_txNode.IsChecked = false;
                        e.Handled = true;
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// Checking first enables the event on the device, then registers a handler. With an empty
        /// name it registers a general handler for all events; otherwise it registers a specific
        /// handler for that event name. Unchecking removes every handler of both kinds.
        /// </summary>
        void chk_rxNode_Click(object sender, RoutedEventArgs e)
        {
            if (chk_rxNode.IsChecked.Value)
            {
                // Check if a device is connected
                if (_camera == null)
                {
                    MessageBox.Show("Please make sure a valid device was connected.", "Not Connected", MessageBoxButton.OK, MessageBoxImage.Warning);
                    chk_rxNode.IsChecked = false;
                    e.Handled = true;
                    return;
                }
                else
                {

                    try
                    {
                        // Enable event on device
                        if (!EnableEvent(RxNodeName))
                        {
                            MessageBox.Show(string.Format("There was a problem enabling {0} on device.", RxNodeName), "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                            chk_rxNode.IsChecked = false;
                            e.Handled = true;
                            return;
                        }

                        // register event
                        // General event
                        if (string.IsNullOrEmpty(RxNodeName))
                        {
                            // allow one handler only
                            if (_generalHandlers.Count == 1)
                            {
                                MessageBox.Show("There was already a general event handler registered.", "Error", MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                                chk_rxNode.IsChecked = false;
                                e.Handled = true;
                                return;
                            }
                            DeviceEventHandler handler = new DeviceEventHandler();
                            // Register event
                            handler.OnMessageReceived += OnMessageReceived;
                            _camera.RegisterEventHandler(handler);
                            _generalHandlers.Add(handler);
                            // Re-arms UnregisterEvents so the new handler is removed on the next
                            // cleanup.
                            _eventCleanedUp = false;
                        }
                        //specific event
                        else
                        {
                            // Check that specific event hasn't already been registered
                            if (_specificEventHandlers.ContainsKey(RxNodeName))
                            {
                                MessageBox.Show(string.Format("{0} was already been monitored.", txt_rxNode.Text), "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                                return;
                            }
                            DeviceEventHandler handler = new DeviceEventHandler();
                            // Register event
                            handler.OnMessageReceived += OnMessageReceived;
                            _camera.RegisterEventHandler(handler, RxNodeName);
                            _specificEventHandlers.Add(RxNodeName, handler);
                            _eventCleanedUp = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Problem registering device event", MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                        chk_rxNode.IsChecked = false;
                        e.Handled = true;
                        return;
                    }
                }
            }
            else
            {
                UnregisterEvents();
            }
        }

        public void Clear()
        {
            ConsoleOutput.Clear();
        }

        /// <summary>
        /// Each line is followed by Environment.NewLine; any failure is rethrown with a prefixed
        /// message for Copy_Click to show.
        /// </summary>
        public void Copy()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                foreach (string str in ConsoleOutput)
                {
                    sb.Append(str);
                    sb.AppendLine();
                }
                System.Windows.Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error copying text to clipboard. {0}", ex.Message));
            }
        }
        /// <summary>
        /// When echo is on, the input is added with a "&gt;" prefix and, if logging is on, written
        /// to the file. A write failure, including a missing logger, is only logged as a warning.
        /// ConsoleInput is cleared last so the echo still sees it.
        /// </summary>
        internal void ResetInput()
        {
            if (EchoInput)
            {
                ConsoleOutput.Add(">" + ConsoleInput);
                // Log message if enable
                if (LoggingEnabled)
                {
                    try
                    {
                        _eventLogger.LogMessage(">" + ConsoleInput);
                    }
                    catch (Exception ex)
                    {
                        log.Warn("There was a problem logging console message to file.", ex);
                    }
                }
            }

            if (AutoScroll)
            {
                Scroller.ScrollToBottom();
            }
            ConsoleInput = string.Empty;
        }

        /// <summary>
        /// Adds one entry and scrolls to the bottom only when AutoScroll is set.
        /// </summary>
        internal void AppendMessage(string message)
        {
            ConsoleOutput.Add(message);

            if (AutoScroll)
            {
                Scroller.ScrollToBottom();
            }

        }

        /// <summary>
        /// Runs on the UI thread, posted there by DeviceEventHandler. The file gets one line per
        /// piece split on CRLF, CR or LF; for example "a\r\nb" is written as "a" and "b". The
        /// console still gets the whole message as one entry. Inside the loop, `log` is the string
        /// piece, while the catch uses the log4net field.
        /// </summary>
        private void OnMessageReceived(string message)
        {
            // Log message if enable
            if (LoggingEnabled)
            {
                try
                {
                    // split message line by line, GenICam message doesn't get logged if not split.
                    string[] loglist = System.Text.RegularExpressions.Regex.Split(message, "\r\n|\r|\n");
                    foreach (string log in loglist)
                    {
                        _eventLogger.LogMessage(log);
                    }
                }
                catch (Exception ex)
                {
                    log.Warn("There was a problem logging console message to file.", ex);
                } 
            }

            AppendMessage(message);
        }

        /// <summary>
        /// Returns at once when there is no camera or nothing new to remove. An exception is
        /// swallowed and stops the loop, and both collections are cleared either way, so any
        /// remaining handlers are dropped from tracking.
        /// </summary>
        private void UnregisterEvents()
        {
            // Device already unregistered
            if (_camera == null)
                return;
            // If events haven't been cleaned up already do so.

            if (_eventCleanedUp)
                return;

            try
            {
                // unregister from event
                // specific event
                foreach (var ev in _specificEventHandlers.Values)
                {
                    var handler = ev;
                    _camera.UnregisterEventHandler(handler);
                }
                // general event
                foreach (var eventHandler in _generalHandlers)
                {
                    var handler = eventHandler;
                    _camera.UnregisterEventHandler(handler);
                }
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch (Exception)
            {             
            }
            // ReSharper restore EmptyGeneralCatchClause

            _specificEventHandlers.Clear();
            _generalHandlers.Clear();
            _eventCleanedUp = true;
        }

        /// <summary>
        /// Branches on the runtime type recorded by SetTxNode. Integers use long.TryParse: "42"
        /// writes 42, while "4.2" fails and is logged as a warning. Floats use float.TryParse with
        /// the current culture. Strings are written as typed. For any other type nothing happens.
        /// </summary>
        void UpdateNodeValue(string input)
        {
            if (_nodeType == typeof(Integer) || _nodeType == typeof(IntReg))
            {
                try
                {
                    if (_integerNode != null && _integerNode.IsWritable)
                    {
                        // Convert string to long
                        long tempValue = 0;
                        if (long.TryParse(input, out tempValue))
                        {
                            _integerNode.Value = tempValue;
                        }
                        else
                        {
                            // Integer parse failures are thrown here and logged by the catch
                            // below, like string and float failures.
                            throw new Exception(string.Format("Node {0}: can't convert string {1} to long",
                                this._propertyToControl, input));      
                        }
                    }
                    else
                    {
                        log.Debug(string.Format("{0} node is currently not writable.", _propertyToControl));
                    }
                }
                catch (Exception ex)
                {
                    log.Warn(string.Format("Problem updating node value. {0}", ex.Message));
                }
            }
            else if (_nodeType == typeof(StringNode) || _nodeType == typeof(StringReg))
            {
                try
                {
                    if (_stringNode != null && _stringNode.IsWritable)
                    {
                        _stringNode.Value = input;
                    }
                    else
                    {
                        log.Debug(string.Format("{1}{0} node is currently not writable.", _propertyToControl, FormattedSerialNumber));
                    }
                }
                catch (Exception ex)
                {
                    log.Warn(string.Format("{1}Problem updating node value. {0}", ex.Message, FormattedSerialNumber));
                }
            }
            else if (_nodeType == typeof(Float))
            {
                try
                {
                    if (_floatNode != null && _floatNode.IsWritable)
                    {
                        // Convert string to float
                        float tempValue = 0;
                        if (float.TryParse(input, out tempValue))
                        {
                            _floatNode.Value = tempValue;
                        }
                        else
                        {
                            log.Error(string.Format("Node {0}: can't convert string {1} to long",
                                this._propertyToControl, input));
                        }
                    }
                    else
                    {
                        log.Error(string.Format("{1}{0} node is currently not writable.", _propertyToControl, FormattedSerialNumber));
                    }
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Problem updating node value. {0}", ex.Message));
                }
            }

        }
        /// <summary>
        /// Looks the node up as IValue and shows an error box if it is missing. It records the name
        /// and concrete type, then fetches the matching typed interface. Float,
        /// StringNode/StringReg and Integer/IntReg are accepted, and any other type returns false.
        /// </summary>
        public bool SetTxNode(string nodeName)
        {
            _txNode = _nodeMap.GetNode<IValue>(nodeName);
            if (_txNode == null)
            {
                System.Windows.MessageBox.Show(string.Format("Feature \"{0}\" not found on device.", nodeName), "Error connecting to Tx Node", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }


            _propertyToControl = nodeName;
            _nodeType = _txNode.GetType();

            if (_nodeType == typeof(Float))
            {
                try
                {
                    // The typed field is fetched on every selection, so it always matches the
                    // selected node.
                    _floatNode = _nodeMap.GetNode<IFloat>(nodeName);
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "Error connecting to Tx Node", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    return false;
                }
            }
            else if (_nodeType == typeof(StringNode) || _nodeType == typeof(StringReg))
            {
                try
                {
                    _stringNode = _nodeMap.GetNode<IString>(nodeName);
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "Error connecting to Tx Node", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    return false;
                }
            }
            else if (_nodeType == typeof(Integer) || _nodeType == typeof(IntReg))
            {
                try
                {
                    _integerNode = _nodeMap.GetNode<IInteger>(nodeName);
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "Error connecting to Tx Node", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    return false;
                }
            }
            else
            {
                Console.Out.WriteLine("Unexpected control type!");
                System.Windows.MessageBox.Show("Unexpected control type. Please choose another node.", "Error connecting to node", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when the node is available and can be read or written.
        /// </summary>
        private bool CheckNodeAccessibility(INode node)
        {
            return node.IsAvailable && (node.IsReadable || node.IsWritable);
        }

        #endregion
        #region Clean up code to fix scrollbar
        /// <summary>
        /// Pins the scroller to its current rendered height when the input box's enabled state
        /// changes; any exception is ignored.
        /// </summary>
        private void InputBlock_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (Scroller != null)
                {
                    Scroller.Height = Scroller.ActualHeight;
                }
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch (Exception)
            {
            }
            // ReSharper restore EmptyGeneralCatchClause
        }

        /// <summary>
        /// Setting NaN gives the scroller back automatic height; any exception is ignored.
        /// </summary>
        private void InputBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                Scroller.Height = double.NaN;
            }
                // ReSharper disable EmptyGeneralCatchClause
            catch (Exception)
            {
            }
            // ReSharper restore EmptyGeneralCatchClause
        }
        #endregion
    }
}
