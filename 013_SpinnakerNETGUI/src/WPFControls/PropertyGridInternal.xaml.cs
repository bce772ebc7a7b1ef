using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

using System.Xml;
using System.Xml.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using System.IO;

using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using log4net;

using SpinnakerNET;
using SpinnakerNET.GUI.WPFControls.Components;

using INodeMap = SpinnakerNET.GenApi.INodeMap;
using ICategory = SpinnakerNET.GenApi.ICategory;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for PropertyGridInternal.xaml
    /// </summary>
    /// 
    internal partial class PropertyGridInternal : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Log4Net logger, used to record application events
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(PropertyGridControl));

        /// <summary>
        /// Constant for Default polling rate
        /// </summary>
        private const int K_Polling_Frequency = 2000;        // milliseconds

        /// <summary>
        /// Event to notify the property grid that a setting has changed.
        /// Primary use is to notify Parent classes when no internal bindings exist
        /// </summary>
        public event Action OnSettingsChanged;

        #region Private Members
        /// <summary>
        /// Flag to represent whether the keyword dictionary has initialized
        /// </summary>
        private bool _keywordDictionaryReady = false;

        /// <summary>
        /// Model generated from the XML representation of the cameras GenApi interface
        /// </summary>
        private FeatureModel _xmlHierachyModel;

        /// <summary>
        /// Model representing the XML representation of the cameras GenApi interface, sorted alphabetically
        /// </summary>
        private FeatureModel _alphabeticalModel;

        /// <summary>
        /// Model representing the XML representation of the cameras GenApi interface, as defined by the all available feature selectors
        /// </summary>
        private FeatureModel _selectorBasedModel;

        /// <summary>
        /// Current model representing the XML representation of the cameras GenApi interface
        /// </summary>
        private FeatureModel _currentModel;

        /// <summary>
        /// Keyword Dictionary instance
        /// </summary>
        private KeywordDictionary _keywordDictionary;

        /// <summary>
        /// Background worker thread to fetch the keywords data on initialization
        /// </summary>
        private BackgroundWorker _keywordDictionaryBackgroundWorker;
        #endregion

        /// <summary>
        /// Camera nodemap
        /// </summary>
        private INodeMap _map;
        private List<INodeMap> _maps;

        /// <summary>
        /// Pop out node information window
        /// </summary>
        private Window _nodeInformationWindow;

        private SpinnakerNET.GUI.WPFControls.Components.TreeNode _lastSelectedNode;

        /// <summary>
        /// Last search keywords
        /// </summary>
        private string _keywords;

        /// <summary>
        /// Flag indicating whether search is on description area
        /// </summary>
        private bool _searchDescription = false;

        /// <summary>
        /// Flag indicating whether search is on whole stirngs
        /// </summary>
        private bool _searchWholeWords = false;

        /// <summary>
        /// Flag indicating whether search is to be case sensitive
        /// </summary>
        private bool _matchCase = false;

        /// <summary>
        /// Flag noting window closed state
        /// </summary>
        private bool _wndClosed = false;

        /// <summary>
        /// Property Sort Method (XML, Selector)
        /// </summary>
        private SortMethods _sortMethod = SortMethods.XML;

        /// <summary>
        /// Polling frequency for the camera polling timer
        /// </summary>
        private int _pollingFrequency = K_Polling_Frequency;

        /// <summary>
        /// Polling status, enabled or disabled, for the camera polling timer
        /// </summary>
        private bool _pollingEnabled = false;

        private string _serialNumber = "";

        /// <summary>
        /// Timer that triggers the nodemap polling
        /// </summary>
        private System.Windows.Forms.Timer _timer;

        /// <summary>
        /// Nodemap Information control for use on pop out window
        /// </summary>
        private SpinnakerNET.GUI.WinFormControls.NodeInformationControl _nodeInformationControl;

        /// <summary>
        /// List of node categories registered in the cameras XML
        /// </summary>
        private List<string> _categoryNames;

        /// <summary>
        /// Background worker thread for polling the camera continuously
        /// </summary>
        private BackgroundWorker _pollingWorkerThread;

        #region Constructor/Destructor
        /// <summary>
        /// Constructor - Initiate the UI structure and create instances of the PropertyGrid and KeywordDictionary, Constructor does not populate the PropertyGrid with
        /// nodes. Use one of the Connect() functions for that.
        /// </summary>
        public PropertyGridInternal()
        {
            InitializeComponent();

            // We run the keyword search on a background thread as it increases application startup speed significantly
            // It has no implications on functionality as the alreadyLoaded check ensures the search is not performed before the keyword DB has loaded.
            _keywordDictionaryBackgroundWorker = new BackgroundWorker();
            _keywordDictionaryBackgroundWorker.DoWork += _keywordDictionaryBackgroundWorker_DoWork;
            // Only the keyword loader is started here; the polling worker is started per tick by
            // Timer_Tick, which checks IsBusy so no two polls overlap.
            _keywordDictionaryBackgroundWorker.RunWorkerAsync();

            // Setup the thread that handles polling from the camera nodemap
            _pollingWorkerThread = new BackgroundWorker();
            _pollingWorkerThread.DoWork += _pollingWorkerThread_DoWork;

            // Notify the interface that we have data, and that that data is this instance of our PropertyGridControl
            DataContext = this;
        }

        /// <summary>
        /// Thread for populating the KeywordDictionary, happens async to the rest of the UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _keywordDictionaryBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Not really possible to block this as this is an automatically triggered thread, but we'll handle it just in case.
            _keywordDictionaryReady = false;

            // Create the dictionary instance and load the XML Database (embedded resource in the dll)
            _keywordDictionary = new KeywordDictionary();

            // Handle exceptions and keep track of the state
            try
            {
                // If loading throws, the ready flag stays false, and the search then filters on
                // the typed words only with no synonyms.
                _keywordDictionary.LoadKeywords();
                _keywordDictionaryReady = true;
            }
            catch
            {
                _keywordDictionaryReady = false;
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// This method directly ties a camera into the Property Grid.
        /// The CameraAPI contains its own method for connecting a nodemap to the PGC but it does not allow for a way to specify a nodemap.
        /// In this function we use the camera directly, instead of the nodemap, allowing us to gain more information about the state of the camera when needed.
        /// We utilize information from the cameras XML to setup the PGC pulling, as an example, the polling enable, and polling frequency
        /// In addition, the Camera API is much more rigid in how it prebuilds the graph when instancing the PGC:
        ///     It only exposes the visibility control, and the auto hide invisibles option.
        ///     It doesn't even hide the current sort method.
        /// </summary>
        /// <param name="cam"></param> camera being displayed in this MELREMEX
        /// <returns>Returns true on successful connection to the MELREMEX</returns>
        internal bool Connect(IManagedCamera cam)
        {
            // Pull a nodemap from the camera for each main section of the feature (GenApi) tree
            INodeMap deviceMap = cam.GetNodeMap();
            INodeMap tlDeviceMap = cam.GetTLDeviceNodeMap();
            INodeMap tlStreamMap = cam.GetTLStreamNodeMap();

            // The serial number is read before logging so that every later log line carries the
            // "[SN:…] " prefix from FormattedSerialNumber.
            _serialNumber = BaseClass.RetrieveSerialNumber(deviceMap);

            log.Debug(String.Format("{0}Populating PropertyGrid", FormattedSerialNumber));

            // Start a new maps list for this camera
            _maps = new List<INodeMap>();

            // Populate the set from the main nodemaps for the features tree
            if (null != deviceMap)
                _maps.Add(deviceMap);

            if (null != tlDeviceMap)
                _maps.Add(tlDeviceMap);

            if (null != tlStreamMap)
                _maps.Add(tlStreamMap);

            // A null-map error is raised only when all three maps are null. One or two non-null
            // maps are enough to build the grid.
            if (_maps.Count == 0)
            {
                log.Error("Failed to populating PropertyGrid. Camera nodemaps are null");
                throw (new NullReferenceException("Camera returned null nodemap handles."));
            }

            // Generate the User Friendly names for the available nodes
            // this is based on the Model Name if available and if not defaults to the more generic Device name
            String modelName = "Device features";

            // Set the device name to the DeviceModelName, if it is available
            try
            {
                var deviceInformation = new DeviceInformation(deviceMap);
                modelName = !String.IsNullOrEmpty(deviceInformation.DeviceModelName) ? deviceInformation.DeviceModelName : "Device features";
            }
            catch (Exception)
            {
                modelName = "Device features";
            }

            // Create the category names list for the feature model
            List<string> categoryNames = new List<string>()
                                         {
                                             modelName,
                                             "Transport Layer",
                                             "Stream Parameters"
                                         };

            // Store the Category names so that we can reload the Selector Based model if the sort method is changed
            _categoryNames = categoryNames;

            // Create the XML hierachy feature model
            _xmlHierachyModel = new FeatureModel
            {
                _serialNumber = _serialNumber,
            };

            // Pass the Grid XML from the camera object (or the XML instance if its got one more specific to the GUI)
            if (Tag != null)
            {
                String xml = Tag as String;
                if (!String.IsNullOrEmpty(xml))
                    _xmlHierachyModel.GuiXml = xml;
                else
                {
                    // A Tag that is not a string, or is an empty string, falls back to the
                    // camera's own GUI XML. A non-empty string Tag overrides the camera's XML.
                    var cameraXml = cam.GetGuiXml();
                    if (cameraXml != null && cameraXml.Length > 0)
                        _xmlHierachyModel.GuiXml = cameraXml;
                }
            }
            else
            {
                String xml = cam.GetGuiXml();
                if (xml != null && xml.Length > 0)
                    _xmlHierachyModel.GuiXml = xml;
            }

            //  Populate the XML Hierachy Model using the main GenApi sections
            _xmlHierachyModel.CreateModel(_maps, SpinnakerNET.GenApi.Visibility.Invisible, categoryNames);

            // Show the XML Hierachy (the original XML Hierachy) as opposed to the easier to read formats we have connected
            _tree.Model = _xmlHierachyModel;
            _currentModel = _xmlHierachyModel;

            // Get the divice poll info
            _pollingFrequency = DeterminePollingFrequency(cam);

            // The timer is created stopped. It starts only when PollingEnabled is set below, so
            // nothing polls before the tree has its model.
            _timer = new System.Windows.Forms.Timer
            {
                Interval = _pollingFrequency
            };
            _timer.Tick += Timer_Tick;

            _tree.SelectedIndex = 0;
            // This must follow the timer creation: the PollingEnabled setter reaches the timer
            // only when _timer is not null.
            PollingEnabled = DeterminePollingStatus(cam);

            log.Debug(String.Format("{0}PropertyGrid populated.", FormattedSerialNumber));

            // Assume success for now
            return true;
        }

        /// <summary>
        /// Connects a single nodemap. Polling settings come only from Input.XML or the embedded
        /// default, because no camera is passed.
        /// </summary>
        internal bool Connect(INodeMap map)
        {
            if (null == map)
            {
                log.Error("Failed to populating PropertyGrid. Nodemap is null");
                throw (new NullReferenceException("Nodemap is null"));
            }

            _serialNumber = BaseClass.RetrieveSerialNumber(map);

            log.Debug(String.Format("{0}Populating PropertyGrid.", FormattedSerialNumber));

            _map = map;
           
            // Create the XML hierachy feature model
            _xmlHierachyModel = new FeatureModel
            {
                _serialNumber = _serialNumber,
            };

            // Pass the Grid XML from the camera object (or the XML instance if its got one more specific to the GUI)
            if (Tag != null)
            {
                String xml = Tag as String;
                if (!String.IsNullOrEmpty(xml))
                    _xmlHierachyModel.GuiXml = xml;
            }

            // Populate the XML Hierachy Model using the main GenApi sections
            _xmlHierachyModel.CreateModel(map, SpinnakerNET.GenApi.Visibility.Invisible);

            // Show the XML Hierachy (the original XML Hierachy) as opposed to the easier to read formats we have connected
            _tree.Model = _xmlHierachyModel;
            _currentModel = _xmlHierachyModel;
            // With no camera, the frequency and status come from Input.XML in the working
            // directory, or from the embedded default.
            _pollingFrequency = DeterminePollingFrequency(null);

            // Setup the polling timer, pulling info from the main poll test node map
            _timer = new System.Windows.Forms.Timer
            {
                Interval = _pollingFrequency
            };
            _timer.Tick += Timer_Tick;
            _tree.SelectedIndex = 0;
            PollingEnabled = DeterminePollingStatus(null);

            log.Debug(String.Format("{0}PropertyGrid populated.", FormattedSerialNumber));

            // Assume success for now
            return true;
        }

        /// <summary>
        /// Connects a caller-supplied list of maps. The list is stored by reference, so Disconnect
        /// clearing _maps also empties the caller's list.
        /// </summary>
        internal bool Connect(List<INodeMap> maps)
        {
            if (null == maps)
            {
                log.Error("Failed to populating PropertyGrid. Nodemaps are null");
                throw (new NullReferenceException("Nodemaps are null"));
            }

            foreach (INodeMap map in maps)
            {
                // Uses the serial number of the first map that yields one that is not empty; if
                // none does, the last result is kept and the log prefix is empty.
                _serialNumber = BaseClass.RetrieveSerialNumber(map);

                // Break if we've found a valid SN
                if (!String.IsNullOrEmpty(_serialNumber))
                    break;
            }

            log.Debug(String.Format("{0}Populating PropertyGrid.", FormattedSerialNumber));

            _maps = maps;
           
            // Create the XML hierachy feature model
            _xmlHierachyModel = new FeatureModel
            {
                _serialNumber = _serialNumber,
            };

            // Pass the Grid XML from the camera object (or the XML instance if its got one more specific to the GUI)
            if (Tag != null)
            {
                String xml = Tag as String;
                if (!String.IsNullOrEmpty(xml))
                    _xmlHierachyModel.GuiXml = xml;
            }

            // Populate the XML Hierachy Model using the main GenApi sections
            _xmlHierachyModel.CreateModel(maps, SpinnakerNET.GenApi.Visibility.Invisible, null);

            // Show the XML Hierachy (the original XML Hierachy) as opposed to the easier to read formats we have connected
            _tree.Model = _xmlHierachyModel;
            _currentModel = _xmlHierachyModel;
            _pollingFrequency = DeterminePollingFrequency(null);

            // Setup the polling timer, pulling info from the main poll test node map
            _timer = new System.Windows.Forms.Timer
            {
                Interval = _pollingFrequency
            };
            _timer.Tick += Timer_Tick;

            _tree.SelectedIndex = 0;
            PollingEnabled = DeterminePollingStatus(null);

            log.Debug(String.Format("{0}PropertyGrid populated.", FormattedSerialNumber));

            // Assume success for now
            return true;
        }

        /// <summary>
        /// Detach the PGC from the current camera. Need not be called for normal operation.
        /// </summary>
        internal void Disconnect()
        {
            // The timer is stopped first so that no new poll starts while the models and maps are
            // torn down.
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
            }

            // Clean out the camera controls, which will allow us to reset the PGC connected live to the model.
            // Failure to do so causes them to remain (even when the camera is disconnected).
            // Propogate the disconnection to all controls in the model
            if (_xmlHierachyModel != null)
                foreach (ICameraControl control in _xmlHierachyModel.AllControls)
                    control.Disconnect();

            if (_selectorBasedModel != null)
                foreach (ICameraControl control in _selectorBasedModel.AllControls)
                    control.Disconnect();

            if ((_nodeInformationWindow != null) && _nodeInformationWindow.IsVisible) _nodeInformationWindow.Close();

            if (_maps != null)
            {
                try
                {
                    // Clearing the list before dropping it also empties any list a caller passed
                    // to Connect(List).
                    _maps.Clear();
                }
                catch (Exception e)
                {
                    log.Debug(String.Format("Problem clearing property grid nodemap list on device disconnect. "), e);
                }
            }

            // Get rid of the nodemap references to ensure they are removed and the objects are disposed of
            _xmlHierachyModel = null;
            _selectorBasedModel = null;
            _alphabeticalModel = null;
            _map = null;
            _maps = null;
        }

        /// <summary>
        /// Internal method to Enable/Disable the nodemap polling
        /// </summary>
        /// <param name="status"></param>
        internal void SetPollingStatus(bool status)
        {
            if (_timer != null)
            {
                // The interval is set again before enabling, so a frequency changed while the
                // timer was off takes effect.
                _timer.Interval = _pollingFrequency;
                _timer.Enabled = status;
            }
        }

        /// <summary>
        /// Throws if called before any Connect, because _timer is created there.
        /// </summary>
        internal bool GetPollingStatus()
        {
            return _timer.Enabled;
        }

        internal int GetPollingFrequency()
        {
            return _pollingFrequency;
        }

        /// <summary>
        /// Internal method to handle the nodemap polling frequency
        /// </summary>
        /// <param name="frequencyInMS"></param>
        internal void SetPollingFrequency(int frequencyInMS)
        {
            // The value goes straight to Timer.Interval, which rejects values below 1, so zero or
            // a negative number throws once a timer exists.
            _pollingFrequency = frequencyInMS;
            if (_timer != null)
                _timer.Interval = _pollingFrequency;
        }

        #region Polling Management
        /// <summary>
        /// Reader settings for GUI XML that do not resolve external resources
        /// </summary>
        /// <returns></returns>
        private static XmlReaderSettings SafeXmlSettings()
        {
            // XmlResolver is null, so DTDs are parsed but no external entity or file they refer to
            // is fetched.
            return new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
        }

        /// <summary>
        /// Processes the XML representation of the camera to determine if the GenApi interface should be polled
        /// </summary>
        /// <param name="cam"></param>
        /// <returns></returns>
        private bool DeterminePollingStatus(IManagedCamera cam)
        {
            // Default status to false
            String guiXml = String.Empty; 
            XElement inputXml = null;
            bool status = false;

            // Value not checked by Camera, and with no Camera nodemap Xml, we know either the older Xml file is not available, or there is no handle
            if (cam == null || String.IsNullOrEmpty(cam.GetGuiXml()))
            {
                // Check for an XML file definition
                if (File.Exists("Input.XML"))
                {
                    // A missing or unreadable Input.XML falls back to the embedded DefaultInput
                    // resource, so a document is always loaded on this path.
                    bool foundXml = true;
                    try
                    {
                        using (var reader = XmlReader.Create("Input.XML", SafeXmlSettings()))
                            inputXml = XElement.Load(reader);
                    }
                    catch (Exception)
                    {
                        log.Debug("Host-side GUI XML not found.");
                        foundXml = false;
                    }
                    // If we didn't find the Xml, just use the default resource
                    if (!foundXml)
                        inputXml = XElement.Parse(SpinnakerNET.GUI.Properties.Resources.DefaultInput);
                }
                else
                    inputXml = XElement.Parse(SpinnakerNET.GUI.Properties.Resources.DefaultInput);
            }
            else
            {
                guiXml = cam.GetGuiXml();
                if ((null != guiXml) && (guiXml.Length > 0))
                {
                    using (var reader = XmlReader.Create(new StringReader(guiXml), SafeXmlSettings()))
                        inputXml = XElement.Load(reader);
                }
                else
                    return status;
            }

            // Ensure an XML definition was found
            if (null == inputXml)
                return status;

            // An absent PollingEnable gives a null string, which leaves status false. A value
            // that is not "true"/"false" (any case) leaves status false.
            var statusString = (string)inputXml.Attribute("PollingEnable");
            bool.TryParse(statusString, out status);
            return status;
        }

        /// <summary>
        /// Processes the XML representation of the camera to determine if there is a custom polling frequency defined and if so what it is
        /// </summary>
        /// <param name="cam"></param>
        /// <returns></returns>
        private int DeterminePollingFrequency(IManagedCamera cam)
        {
            // Default to the standard polling frequency
            String guiXml = String.Empty;
            XElement inputXml = null;
            int pollingFrequency = K_Polling_Frequency;

            // Value not checked by Camera, and with no Camera nodemap Xml, we know either the older Xml file is not available, or there is no handle
            if (cam == null || String.IsNullOrEmpty(cam.GetGuiXml()))
            {
                // Check for an XML file definition
                if (File.Exists("Input.XML"))
                {
                    bool foundXml = true;
                    try
                    {
                        using (var reader = XmlReader.Create("Input.XML", SafeXmlSettings()))
                            inputXml = XElement.Load(reader);
                    }
                    catch (Exception)
                    {
                        log.Debug("Host-side GUI XML not found.");
                        foundXml = false;
                    }
                    // If we didn't find the Xml, just use the default resource
                    if (!foundXml)
                        inputXml = XElement.Parse(SpinnakerNET.GUI.Properties.Resources.DefaultInput);
                }
                else
                    inputXml = XElement.Parse(SpinnakerNET.GUI.Properties.Resources.DefaultInput);
            }
            else
            {
                guiXml = cam.GetGuiXml();
                if ((null != guiXml) && (guiXml.Length > 0))
                {
                    using (var reader = XmlReader.Create(new StringReader(guiXml), SafeXmlSettings()))
                        inputXml = XElement.Load(reader);
                }
                else
                    return K_Polling_Frequency;
            }

            // Ensure an XML definition was found
            if (null == inputXml)
                return K_Polling_Frequency;

            // An absent attribute gives a null string. That, or a value that does not parse as an integer,
            // falls back to 2000 ms.
            var frequencyString = (string)inputXml.Attribute("PollingFrequency");
            if (int.TryParse(frequencyString, out pollingFrequency))
                return pollingFrequency;
            else
                return K_Polling_Frequency;
        }

        /// <summary>
        /// Poll the nodemap periodically for updated information on features
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _pollingWorkerThread_DoWork(object sender, DoWorkEventArgs e)
        {
            // Errors are logged and swallowed on the worker thread; if they were not,
            // RunWorkerCompleted would get the exception and the poll would fail without a trace.
            try
            {
                // If there is a parent nodemap, poll it
                if (null != _map)
                    _map.Poll(_pollingFrequency);

                // Poll each member nodemap
                if (null != _maps)
                    foreach (var map in _maps)
                        if (null != map)
                            map.Poll(_pollingFrequency);
            }
            catch (Exception error)
            {
                log.Error(error.Message);
            }
        }

        /// <summary>
        /// Starts the polling thread if its currently idle. This is done to ensure there are no causalities of out of scope objects in nodes being pulled.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [HandleProcessCorruptedStateExceptions]
        private void Timer_Tick(object sender, EventArgs e)
        {
            // If the polling thread is not busy, then start a new polling sequence
            // This is done to prevent causalities to out of scope objects if one camera is slower to poll than another
            if ((_pollingWorkerThread != null) && (!_pollingWorkerThread.IsBusy))
                _pollingWorkerThread.RunWorkerAsync();
        } 
        #endregion
        #endregion

        #region GUI Interactions
        /// <summary>
        /// Change the method in which information is displayed on the PGC (XML, Alpha, Selector)
        /// </summary>
        /// <param name="method"></param>
        internal void SetSortMethod(SortMethods method)
        {
            log.Debug(String.Format("{1}PropertyGrid Sort method = {0}", method.ToString(), FormattedSerialNumber));

            // Setting the same method again returns early, so OnSettingsChanged does not fire and
            // the filter is not reapplied.
            if (_sortMethod == method)
                return;

            _sortMethod = method;
            switch (method)
            {
                case SortMethods.Alphabetical:
                    #region Create Selector based model if it doesn't exist
                    // The alphabetical case also builds the selector model so that both derived
                    // models exist once the user leaves XML order.
                    if (_selectorBasedModel == null)
                    {
                        // Create a copy of the XML model to create the selector-based model
                        _selectorBasedModel = new FeatureModel(_xmlHierachyModel);
                        if (_maps == null)
                            _selectorBasedModel.CreateSelectorModel(_map, SpinnakerNET.GenApi.Visibility.Invisible);
                        else
                            _selectorBasedModel.CreateSelectorModel(_maps, SpinnakerNET.GenApi.Visibility.Invisible, _categoryNames);

                        // Pass in the current visibility to maintain consistency between models
                        if (_currentModel != null)
                            _selectorBasedModel.CurrentGridVisibility = _currentModel.CurrentGridVisibility;
                    }
                    #endregion

                    #region Create the Alphabetical Model if it doesn't exist
                    if (_alphabeticalModel == null)
                    {
                        _alphabeticalModel = new FeatureModel();

                        // Retrieve all controls children from the XML model
                        var controls = _xmlHierachyModel.GetAllChildren();

                        // Sort the controls by their display name
                        var sortedControls = from child in controls
                                             orderby child.FeatureDisplayName
                                             select child;

                        // Add only leaves, not categories, to the alphabetical feature model
                        foreach (var control in sortedControls)
                        {
                            // Categories and entries without a node are skipped, so the
                            // alphabetical list is flat with only leaf features under the root.
                            if (control.Node is ICategory)
                                continue;

                            if (control.Node == null)
                                continue;

                            // The same control objects are shared with the XML model, not copied,
                            // so values and keyword state stay in step.
                            _alphabeticalModel.RootFeature.ChildFeatures.Add(control);
                        }
                    }
                    #endregion

                    // Switch out the model and tell the tree to reset its view
                    _currentModel = _alphabeticalModel;
                    _tree.Model = _currentModel;

                    break;

                case SortMethods.XML:
                    _currentModel = _xmlHierachyModel;
                    _tree.Model = _currentModel;
                    // Expansion is restored from each feature's own IsExpanded flag, because
                    // swapping the model rebuilds the tree nodes.
                    ExpandPreviouslyExpandedNodes(_tree.Nodes);

                    break;

                case SortMethods.SelectorBased:
                    #region Create Selector based model if it doesn't exist
                    if (_selectorBasedModel == null)
                    {
                        // Create a copy of the XML model to create the selector-based model
                        _selectorBasedModel = new FeatureModel(_xmlHierachyModel);
                        if (_maps == null)
                            _selectorBasedModel.CreateSelectorModel(_map, SpinnakerNET.GenApi.Visibility.Invisible);
                        else
                            _selectorBasedModel.CreateSelectorModel(_maps, SpinnakerNET.GenApi.Visibility.Invisible, _categoryNames);

                        // Pass in the current visibility to maintain consistency between models
                        if (_currentModel != null)
                            _selectorBasedModel.CurrentGridVisibility = _currentModel.CurrentGridVisibility;
                    }
                    #endregion

                    // Switch out the model and tell the tree to reset its view
                    _currentModel = _selectorBasedModel;
                    _tree.Model = _currentModel;
                    ExpandPreviouslyExpandedNodes(_tree.Nodes);
                    break;
                default:
                    _currentModel = _xmlHierachyModel;
                    _tree.Model = _currentModel;
                    ExpandPreviouslyExpandedNodes(_tree.Nodes);
                    break;
            } // Switch(method)

            // Link the current model to the property grid properties
            _currentModel.MatchCase = MatchCase;
            _currentModel.SearchWholeWords = SearchWholeWords;
            _currentModel.SearchDescriptionArea = SearchDescriptionArea;

            // Reset the search filter if needed
            if (!String.IsNullOrEmpty(_keywords))
                ApplyFilterKeyWords(_keywords);

            // Propogate up to parent
            if (OnSettingsChanged != null)
                OnSettingsChanged();
        }

        /// <summary>
        /// Returns the current grid visibility (Beginner, Expert, Guru or Invisible).
        /// Defaults to Guru when no model is available.
        /// </summary>
        /// <returns></returns>
        internal SpinnakerNET.GenApi.Visibility GetVisibility()
        {
            // The XML model's visibility is taken first. The alphabetical model is never
            // consulted, as it has no visibility of its own here.
            if (_xmlHierachyModel != null)
                return _xmlHierachyModel.CurrentGridVisibility;
            else if (_selectorBasedModel != null)
                return _selectorBasedModel.CurrentGridVisibility;
            else
                return SpinnakerNET.GenApi.Visibility.Guru;
        }

        /// <summary>
        /// Sets the Property Grid Visibility (Beginner, Expert, Guru or Invisible)
        /// </summary>
        /// <param name="visibility"></param>
        internal void SetVisibility(SpinnakerNET.GenApi.Visibility visibility)
        {
            log.Debug(String.Format("{1}PropertyGrid Visibility = {0}", visibility.ToString(), FormattedSerialNumber));

            // Both hierarchical models get the level so that switching the sort order keeps the
            // same level.
            if (_xmlHierachyModel != null)
                _xmlHierachyModel.CurrentGridVisibility = visibility;
            if (_selectorBasedModel != null)
                _selectorBasedModel.CurrentGridVisibility = visibility;

            // Reset the model to reprocess the filtering
            _tree.Model = null;
            _tree.Model = _currentModel;
            ExpandPreviouslyExpandedNodes(_tree.Nodes);

            // Remove the binding so that we don't set it off with an update
            // This method is generally called on an external property being changed, so we wanna update the UI, but not propogate the event
            chk_beginner.Checked -= chk_beginner_Checked;
            chk_expert.Checked -= chk_expert_Checked;
            chk_guru.Checked -= chk_guru_Checked;
            chk_invisible.Checked -= chk_invisible_Checked;
            // All boxes are cleared first so exactly one is checked afterwards, or none for an
            // unknown value.
            UncheckAllVisibilityItems();
            switch (visibility)
            {
                case SpinnakerNET.GenApi.Visibility.Beginner:
                    chk_beginner.IsChecked = true;
                    break;
                case SpinnakerNET.GenApi.Visibility.Expert:
                    chk_expert.IsChecked = true;
                    break;
                case SpinnakerNET.GenApi.Visibility.Guru:
                    chk_guru.IsChecked = true;
                    break;
                case SpinnakerNET.GenApi.Visibility.Invisible:
                    chk_invisible.IsChecked = true;
                    break;
                // Something has gone wrong with the visibility controls
                default:
                    chk_guru.IsChecked = false;
                    break;
            }

            // Reapply the binding
            chk_beginner.Checked += chk_beginner_Checked;
            chk_expert.Checked += chk_expert_Checked;
            chk_guru.Checked += chk_guru_Checked;
            chk_invisible.Checked += chk_invisible_Checked;
        }

        /// <summary>
        /// Invalidate the nodes of the connected nodemaps so new values are pulled when the GUI is connected to a camera
        /// </summary>
        internal void RefreshProperties()
        {
            // This will grab a nodemap reference if it is available, otherwise it will grab them from the set of nodemaps.
            try
            {
                if (null != _map)
                    _map.InvalidateNodes();
            }
            catch (Exception e)
            {
                log.Warn(String.Format("{0}Problem invalidating nodemap.", FormattedSerialNumber), e);
            }

            try
            {
                // Process the same information on a list of maps
                if (null != _maps)
                    foreach (var map in _maps)
                        map.InvalidateNodes();
            }
            catch (Exception e)
            {
                log.Warn(String.Format("{0}Problem invalidating nodemaps.", FormattedSerialNumber), e);
            }
        }

        /// <summary>
        /// Close throws if no window was ever opened (null); the catch ignores that and any other
        /// failure.
        /// </summary>
        internal void DeinitializeNodeInformationWindow()
        {
            try
            {
                _nodeInformationWindow.Close();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Filters all existing models with the same words so that switching the sort order keeps
        /// the filter. An empty string clears the filter.
        /// </summary>
        internal void ApplyFilterKeyWords(string keywords)
        {
            // Try and find alternative keywords
            var alternativeKeywords = String.Empty;

            // Ask the keyword database if it has any alternative keywords
            alternativeKeywords = _keywordDictionary.SearchForKeywords(keywords);

            if (_sortMethod == SortMethods.SelectorBased && _selectorBasedModel != null)
            {
                _selectorBasedModel.KeyWords = keywords;
                // Alternative keywords are set only once the dictionary has loaded. Until then
                // each model keeps whatever synonyms it had before.
                if (_keywordDictionaryReady) _selectorBasedModel.AlternativeKeywords = alternativeKeywords;

                // Update the selector based model with the new keywords
                var selectorBasedChildren = _selectorBasedModel.GetAllChildren();
                foreach (PropertyGridFeature child in selectorBasedChildren)
                {
                    child.KeyWord = keywords;
                }

                // Clearing the tree model before setting it again makes the tree rebuild and apply
                // the new filter. Setting the same instance again might not refresh it.
                _tree.Model = null;

                if (_xmlHierachyModel != null)
                {
                    _xmlHierachyModel.KeyWords = keywords;
                    if (_keywordDictionaryReady) _xmlHierachyModel.AlternativeKeywords = alternativeKeywords;
                }
                    

                if (_alphabeticalModel != null)
                {
                    _alphabeticalModel.KeyWords = keywords;
                    if (_keywordDictionaryReady) _alphabeticalModel.AlternativeKeywords = alternativeKeywords;
                }
                
                // Set the current pgc model
                _currentModel = _selectorBasedModel;
                _tree.Model = _currentModel;
            }
            else if (_sortMethod == SortMethods.XML && _xmlHierachyModel != null)
            {
                _xmlHierachyModel.KeyWords = keywords;
                if (_keywordDictionaryReady) _xmlHierachyModel.AlternativeKeywords = alternativeKeywords;
                
                // Update the XML based model with the new keywords
                var xmlBasedChildren = _xmlHierachyModel.GetAllChildren();
                foreach (var child in xmlBasedChildren)
                {
                    child.KeyWord = keywords;
                }
                _tree.Model = null;

                if (_selectorBasedModel != null)
                {
                    _selectorBasedModel.KeyWords = keywords;
                    if (_keywordDictionaryReady) _selectorBasedModel.AlternativeKeywords = alternativeKeywords;
                }
                    

                if (_alphabeticalModel != null)
                {
                    _alphabeticalModel.KeyWords = keywords;
                    if (_keywordDictionaryReady) _alphabeticalModel.AlternativeKeywords = alternativeKeywords;
                }

                // Set the current pgc model
                _currentModel = _xmlHierachyModel;
                _tree.Model = _currentModel;
            }
            else
            {
                // Update the children on the current node
                var children = _alphabeticalModel.RootFeature.ChildFeatures;
                foreach (var child in children)
                {
                    child.KeyWord = keywords;
                }
                _tree.Model = null;

                _alphabeticalModel.KeyWords = keywords;

                if (_selectorBasedModel != null)
                {
                    _selectorBasedModel.KeyWords = keywords;
                    if (_keywordDictionaryReady) _selectorBasedModel.AlternativeKeywords = alternativeKeywords;
                }

                if (_xmlHierachyModel != null)
                {
                    _xmlHierachyModel.KeyWords = keywords;
                    if (_keywordDictionaryReady) _xmlHierachyModel.AlternativeKeywords = alternativeKeywords;
                }
                    
                if (_keywordDictionaryReady) _alphabeticalModel.AlternativeKeywords = alternativeKeywords;

                // Set the current pgc model
                _currentModel = _alphabeticalModel;
                _tree.Model = _currentModel;
            }
            
            // If alphabetical, we just expand out the set of child controls
            if (_sortMethod != SortMethods.Alphabetical)
                ExpandAllTreeNodes(_tree.Nodes);

            // Update the search string on the description area if this feature is enabled
            toolTipTextControl.SearchText = SearchDescriptionArea ? keywords : "";

            // Reset the last selected node and scroll to the top
            if ((_xmlHierachyModel.KeyWords == "") && (_lastSelectedNode != null))
            {
                LocateNodeInTree(_lastSelectedNode, _tree.Nodes);
                if (_lastSelectedNode != null)
                {
                    // Scrolls to the node the search located so the user returns to where they
                    // were before filtering.
                    _tree.ScrollToCenterOfView(_lastSelectedNode);
                    _tree.SelectedItem = _lastSelectedNode;
                    this.Focus();
                } 

            }

        }

        private void LocateNodeInTree(SpinnakerNET.GUI.WPFControls.Components.TreeNode lastSelected, ReadOnlyCollection<SpinnakerNET.GUI.WPFControls.Components.TreeNode> nodes)
        {
            try
            {
                // NOTE: Nodes greater than level 1 are duplicated
                PropertyGridFeature lastSelectedMelremexFeature = lastSelected.Tag as PropertyGridFeature;
                if (lastSelectedMelremexFeature == null)
                {
                    return;
                }
                foreach (SpinnakerNET.GUI.WPFControls.Components.TreeNode node in nodes)
                {
                    PropertyGridFeature nodeMelremexFeature = node.Tag as PropertyGridFeature;
                    // Any tag that is not a PropertyGridFeature gives null here and throws; the
                    // catch logs it and stops the search.
                    if (nodeMelremexFeature.FeatureDisplayName == lastSelectedMelremexFeature.FeatureDisplayName
                        && nodeMelremexFeature.Node == lastSelectedMelremexFeature.Node)
                    {
                        _lastSelectedNode = node;
                        break;
                    }
                    if (node.HasChildren)
                    {
                        // The recursive call writes any match straight to _lastSelectedNode. The
                        // child loop that follows can overwrite it with a direct child, and a
                        // break only leaves the inner loop.
                        LocateNodeInTree(lastSelected, new ReadOnlyCollection<SpinnakerNET.GUI.WPFControls.Components.TreeNode>(node.Children));
                    }
                    foreach (SpinnakerNET.GUI.WPFControls.Components.TreeNode childNode in node.Children)
                    {
                        nodeMelremexFeature = childNode.Tag as PropertyGridFeature;
                        if (nodeMelremexFeature.FeatureDisplayName == lastSelectedMelremexFeature.FeatureDisplayName
                            && nodeMelremexFeature.Node == lastSelectedMelremexFeature.Node)
                        {
                            _lastSelectedNode = childNode;
                            break;
                        }
                    } // foreach(childNode)
                } // foreach(node)
            }
            catch (Exception e)
            {
                log.Debug("Cannot determine lastly selected node.", e);
            } // try-catch
        } // LocateNodeInTree


        /// <summary>
        /// Expands recursively; a node that cannot be expanded is not descended into, even if it
        /// has children.
        /// </summary>
        private void ExpandAllTreeNodes(IEnumerable<SpinnakerNET.GUI.WPFControls.Components.TreeNode> nodes)
        {
            foreach (SpinnakerNET.GUI.WPFControls.Components.TreeNode node in nodes)
            {
                if (node.IsExpandable)
                {
                    node.IsExpanded = true;
                    if (node.HasChildren)
                        ExpandAllTreeNodes(node.Children);
                }
            }
        }

        private void CollapseAllTreeNodes(IEnumerable<SpinnakerNET.GUI.WPFControls.Components.TreeNode> nodes)
        {
            foreach (SpinnakerNET.GUI.WPFControls.Components.TreeNode node in nodes)
            {
                if (node.IsExpandable)
                {
                    node.IsExpanded = false;
                    if (node.HasChildren)
                        CollapseAllTreeNodes(node.Children);
                }
            }
        }

        /// <summary>
        /// Does nothing in alphabetical order, which has no hierarchy to expand.
        /// </summary>
        internal void ExpandAll()
        {
            if (_sortMethod == SortMethods.Alphabetical)
                return;

            ExpandAllTreeNodes(_tree.Nodes);
        }

        internal void CollapseAll()
        {
            if (_sortMethod == SortMethods.Alphabetical)
                return;

            CollapseAllTreeNodes(_tree.Nodes);
        }

        private void ExpandPreviouslyExpandedNodes(IEnumerable<SpinnakerNET.GUI.WPFControls.Components.TreeNode> nodes)
        {
            foreach (SpinnakerNET.GUI.WPFControls.Components.TreeNode node in nodes)
            {
                if (node.IsExpandable)
                {
                    PropertyGridFeature melremexFeature = node.Tag as PropertyGridFeature;
                    // Assumes every expandable node's tag is a PropertyGridFeature; any other tag
                    // throws here.
                    node.IsExpanded = melremexFeature.IsExpanded;
                    if (node.HasChildren)
                    {
                        ExpandPreviouslyExpandedNodes(node.Children);
                    }
                } // if expandable
            } // foreach(node)
        } // ExpandPreviouslyExpandedNodes()


        /// <summary>
        /// Event handler for when the selected item in the Property grid changes. This is so we can ensure that if the node information window
        /// is open, it auto-updates with the new node in focus.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Trap on the node being the tree instead of an item
            PropertyGridFeature melremexFeature;
            if (_tree.SelectedItem != null)
            {
                melremexFeature = _tree.SelectedNode.Tag as PropertyGridFeature;
                if (melremexFeature == null)
                    return;
            }
            else
                return;

            // Update the description across the bottom
            try
            {
                toolTipTitle.Text = melremexFeature.FeatureDisplayName;
                toolTipTextControl.Text = melremexFeature.NodeDescriptionString;
            }
            catch (Exception)
            {
                toolTipTextControl.Text = "";
            }

            try
            {
                // If the node information window is open, update the node information
                if (_nodeInformationControl != null && _nodeInformationWindow != null && _nodeInformationWindow.IsVisible)
                {
                    // The comparison is with the previous selection, so selecting the same node
                    // again does not reload the info window.
                    if (_tree.SelectedNode != _lastSelectedNode)
                    {
                        _nodeInformationControl.UpdateNodeInformation(melremexFeature.Node);
                    } // if( _tree.SelectedNode != _lastSelectedNode )
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // Push the node so we have it cached, so we can ensure proper node removal
            _lastSelectedNode = _tree.SelectedNode;

        }

        /// <summary>
        /// Event handler for when a node in the PropertyGrid is double clicked, called here so that we can open
        /// the information window on double-click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Don't trigger on already handled events
            if (e.Handled)
                return;
            DisplayNodeInformationWindow();
            // Marked handled so parent tree items, which also get the bubbled double-click, do not
            // open the window again.
            e.Handled = true;
        }

        /// <summary>
        /// This handles the KeyDown events for when the tree list has focus. We are restricting it only to
        /// the Space and Enter events so that we can gain additional functionality for node expansion.
        /// This behaves as hitting the expand option, or Left-Right arrow keys on the tree
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tree_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Nodes can only expand or collapse if they have children
            if (_lastSelectedNode == null || !_lastSelectedNode.IsExpandable)
                return;

            // Currently only applying to Enter and Space as Right/Left handled by UI and expanding a tree is equal to all off these events
            if ((e.Key == Key.Enter) || (e.Key == Key.Space))
            {
                // Determine if the item is or is not expanded
                Key key;
                // Right expands and Left collapses, so Enter and Space toggle the node as the
                // arrow keys do.
                if (!_lastSelectedNode.IsExpanded)
                    key = Key.Right;
                else
                    key = Key.Left;

                // Fake a key down event (although the e.Handled will suppress the actual event, so this is safe (preventing recursion)
                IInputElement target = Keyboard.FocusedElement;
                var routedEvent = Keyboard.KeyDownEvent;
                try
                {
                    // The raised KeyDown has key Right or Left, not Enter or Space. It cannot
                    // re-enter the branch above, so the call does not recurse.
                    target.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual((Visual)target), 0, key) { RoutedEvent = routedEvent });
                }
                catch (Exception ex)
                {
                    log.Debug(ex);
                }
                
            }
        }

        /// <summary>
        /// Handle the MenuItem click, which updates the nodemap information pop up window with new information if there is an active window.
        /// Handles calling both the create and update function.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            DisplayNodeInformationWindow();
        }

        /// <summary>
        /// Handles displaying the information window and updating it with new node information whenever the user selects to show node info on the context menu.
        /// Alternatively, double clicking will also update node info.
        /// </summary>
        private void DisplayNodeInformationWindow()
        {
            // Ensure that we are on a node, not just anywhere on the tree
            if (_tree.SelectedItem != null)
            {
                PropertyGridFeature melremexFeature = _tree.SelectedNode.Tag as PropertyGridFeature;
                if (melremexFeature == null || melremexFeature.Node == null)
                    return;

                // If the node is a category, just toggle the open-close
                if (melremexFeature.Node.GetType() == typeof(SpinnakerNET.GenApi.Category))
                    _tree.SelectedNode.IsExpanded = !_tree.SelectedNode.IsExpanded;
                else
                {
                    // A window that was closed cannot be shown again, so a new one is built when
                    // the closing flag is set.
                    if ((_nodeInformationWindow == null) || _wndClosed)
                    {
                        _nodeInformationWindow = new Window();
                        _nodeInformationWindow.Closing += nodeInformationWindow_Closing;
                        DockPanel _dock = new DockPanel();
                        System.Windows.Forms.Integration.WindowsFormsHost _host = new System.Windows.Forms.Integration.WindowsFormsHost();
                        _nodeInformationControl = new SpinnakerNET.GUI.WinFormControls.NodeInformationControl();
                        _host.Child = _nodeInformationControl;
                        _dock.LastChildFill = true;
                        _dock.Children.Add(_host);
                        _nodeInformationWindow.Content = _dock;
                        _nodeInformationWindow.Title = "Node Information";
                        _nodeInformationWindow.Width = 494;
                        _nodeInformationWindow.Height = 484;
                        _nodeInformationWindow.ResizeMode = ResizeMode.CanResizeWithGrip;
                        _nodeInformationWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        // This second assignment replaces CenterScreen, so the window opens at the
                        // system default position.
                        _nodeInformationWindow.WindowStartupLocation = WindowStartupLocation.Manual;

                        _nodeInformationWindow.Show();
                        _wndClosed = false;
                    }
                    else
                    {
                        if (_nodeInformationWindow.WindowState == WindowState.Minimized)
                            _nodeInformationWindow.WindowState = WindowState.Normal;
                        _nodeInformationWindow.Activate();
                    }

                    // Flag to log if cast happens, but that only happens when we hit a category along with not adding anything other than a nodemap to the render context, so we skip anyway
                    if (melremexFeature != null)
                        _nodeInformationControl.UpdateNodeInformation(melremexFeature.Node);
                }
            }
        }

        private void nodeInformationWindow_Closing(object sender, CancelEventArgs e)
        {
            _wndClosed = true;
        }

        protected void SelectCurrentItem(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                //  Clear the tree selected item, select the first item again, otherwise an exception gets thrown everytime the model gets reset
                _tree.SelectedItem = null;

                // Mark the item as selected, so the gui reflects this accordingly
                TreeListItem item = (TreeListItem)sender;
                item.IsSelected = true;
                item.Node.IsSelected = true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Print(ex.Message);
            }
        }


        /// <summary>
        /// Uncheck all the visibility menu items, for use in updating the GUI from code.
        /// </summary>
        private void UncheckAllVisibilityItems()
        {
            chk_beginner.IsChecked = false;
            chk_expert.IsChecked = false;
            chk_guru.IsChecked = false;
            chk_invisible.IsChecked = false;
        }

        #endregion

        #region Binding interface compliance
        /// <summary>
        /// Required for correct GUI refresh behavior given the model gets generated on the middle tier.
        /// </summary>
        /// <param name="propertyName"></param>
        public void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// Events to trigger on a property changed event.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gives "[SN:123] " for serial 123, or an empty prefix when there is no serial number.
        /// </summary>
        internal string FormattedSerialNumber { get { if (!String.IsNullOrEmpty(_serialNumber)) return String.Format("[SN:{0}] ", _serialNumber); else return ""; } }

        /// <summary>
        /// Change the method in which information is displayed on the PGC (XML, Alpha, Selector)
        /// </summary>
        public SortMethods CurrentSortMethod
        {
            get { return _sortMethod; }
            set { SetSortMethod(value); }
        }

        /// <summary>
        /// Change the property grid polling enable flag externally.
        /// </summary>
        public bool PollingEnabled
        {
            get { return _pollingEnabled; }
            set
            {
                // The value is stored even with no timer yet. Connect sets it again after the
                // timer is created.
                _pollingEnabled = value;

                if (_timer != null)
                {
                    // Set the timer
                    SetPollingStatus(value);
                }

                // Update the UI
                NotifyPropertyChanged("PollingEnabled");

                // Dispatch off an event to notify the binding objects, and not those that require an explicit function
                if (OnSettingsChanged != null)
                    OnSettingsChanged();
            }
        }

        /// <summary>
        /// Provide a method for allowing programs to use a textbox (or other source) to provide a search string for filtering
        /// </summary>
        public string KeyWords
        {
            // Write-only. Each set runs the full filter at once, including clearing it with an
            // empty string.
            set
            {
                _keywords = value;
                // Setting this before Connect reaches the else branch with no alphabetical model
                // and throws.
                ApplyFilterKeyWords(_keywords);
            }
        }

        /// <summary>
        /// Toggle search of text in description area.
        /// This provides additional control for the GUI.
        /// </summary>
        public bool SearchDescriptionArea
        {
            get { return _searchDescription; }
            set
            {
                _searchDescription = value;


                if (_xmlHierachyModel != null)
                    _xmlHierachyModel.SearchDescriptionArea = _searchDescription;
                if (_alphabeticalModel != null)
                    _alphabeticalModel.SearchDescriptionArea = _searchDescription;
                if (_selectorBasedModel != null)
                    _selectorBasedModel.SearchDescriptionArea = _searchDescription;
            }
        }

        /// <summary>
        /// Toggle search of whole words instead of partial string matches
        /// This provides additional control for the GUI.
        /// </summary>
        public bool SearchWholeWords
        {
            get { return _searchWholeWords; }
            set
            {
                _searchWholeWords = value;

                if (_xmlHierachyModel != null)
                    _xmlHierachyModel.SearchWholeWords = _searchWholeWords;
                if (_alphabeticalModel != null)
                    _alphabeticalModel.SearchWholeWords = _searchWholeWords;
                if (_selectorBasedModel != null)
                    _selectorBasedModel.SearchWholeWords = _searchWholeWords;
            }
        }

        /// <summary>
        /// Toggle match case
        /// This provides additional control for the GUI.
        /// </summary>
        public bool MatchCase
        {
            get { return _matchCase; }
            set
            {
                _matchCase = value;

                // Propogate down to the search control
                toolTipTextControl.IsMatchCase = _matchCase;

                if (_xmlHierachyModel != null)
                    _xmlHierachyModel.MatchCase = _matchCase;
                if (_alphabeticalModel != null)
                    _alphabeticalModel.MatchCase = _matchCase;
                if (_selectorBasedModel != null)
                    _selectorBasedModel.MatchCase = _matchCase;
            }
        }
        #endregion


        #region Event Handlers
        /// <summary>
        /// Handles the menu item click to change the visibility setting to beginner.
        /// Note we go through a little bit of gymnastics to ensure only one of the options
        /// is checked, otherwise the code is the same as re-syncing the models.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_beginner_Checked(object sender, RoutedEventArgs e)
        {
            // Propogate up to parent
            if ((_tree != null) && (_tree.Model != null))
            {
                SetVisibility(SpinnakerNET.GenApi.Visibility.Beginner);
            }
        }

        /// <summary>
        /// *Not Triggered by Derived Types*
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_beginner_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the menu item click to change the visibility setting to expert.
        /// Note we go through a little bit of gymnastics to ensure only one of the options
        /// is checked, otherwise the code is the same as re-syncing the models.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_expert_Checked(object sender, RoutedEventArgs e)
        {
            // Propogate up to parent
            if ((_tree != null) && (_tree.Model != null))
            {
                SetVisibility(SpinnakerNET.GenApi.Visibility.Expert);
            }
        }

        /// <summary>
        /// *Not Triggered by Derived Types*
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_expert_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the menu item click to change the visibility setting to guru.
        /// Note we go through a little bit of gymnastics to ensure only one of the options
        /// is checked, otherwise the code is the same as re-syncing the models.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_guru_Checked(object sender, RoutedEventArgs e)
        {
            // Propogate up to parent
            if ((_tree != null) && (_tree.Model != null))
            {
                SetVisibility(SpinnakerNET.GenApi.Visibility.Guru);
            }
        }

        /// <summary>
        /// *Not Triggered by Derived Types*
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_guru_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the menu item click to change the visibility setting to invisible.
        /// Note we go through a little bit of gymnastics to ensure only one of the options
        /// is checked, otherwise the code is the same as re-syncing the models.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_invisible_Checked(object sender, RoutedEventArgs e)
        {
            // Propogate up to parent
            if ((_tree != null) && (_tree.Model != null))
            {
                SetVisibility(SpinnakerNET.GenApi.Visibility.Invisible);
            }
        }

        /// <summary>
        /// *Not Triggered by Derived Types*
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_invisible_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Refresh the selected node on request from the context menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_refresh_node_Click(object sender, RoutedEventArgs e)
        {
            // Ensure that we are on a node, not just anywhere on the tree
            if (_tree.SelectedItem != null)
            {
                PropertyGridFeature melremexFeature = _tree.SelectedNode.Tag as PropertyGridFeature;
                if (melremexFeature == null)
                {
                    log.Warn(String.Format("{0}There was a problem refreshing node value. Null value.", FormattedSerialNumber));
                    return;
                }

                // Only controls that implement ICameraControl can refresh; others are logged and
                // skipped.
                if (melremexFeature.MELREMEXNodeControl as ICameraControl == null)
                {
                    log.Warn(String.Format("{0}There was a problem refreshing node value. Null value.", FormattedSerialNumber));
                    return;
                }

                // Call the refresh method
                var cam = melremexFeature.MELREMEXNodeControl as ICameraControl;
                cam.Refresh();
            }
            else
            {
                log.Warn(String.Format("{0}There was a problem refreshing node value. Null value.", FormattedSerialNumber));
            }
        }

        /// <summary>
        /// Refresh all nodes on the PGC from the context menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_refresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshProperties();
        }

        /// <summary>
        /// Check the beginner menu item and uncheck all other visibility menu items to avoid settings conflicts.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_beginner_Click(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as MenuItem;
            // Clicking a checked item unchecks it, so it is checked again here: one visibility
            // level always stays selected.
            if (item.IsChecked)
            {
                chk_expert.IsChecked = false;
                chk_guru.IsChecked = false;
                chk_invisible.IsChecked = false;
            }
            else
            {
                item.IsChecked = true;
            }
            if (OnSettingsChanged != null)
                OnSettingsChanged();
        }

        /// <summary>
        /// Check the expert menu item and uncheck all other visibility menu items to avoid settings conflicts.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_expert_Click(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as MenuItem;
            if (item.IsChecked)
            {
                chk_beginner.IsChecked = false;
                chk_guru.IsChecked = false;
                chk_invisible.IsChecked = false;
            }
            else
            {
                item.IsChecked = true;
            }
            if (OnSettingsChanged != null)
                OnSettingsChanged();
        }

        /// <summary>
        /// Check the guru menu item and uncheck all other visibility menu items to avoid settings conflicts.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_guru_Click(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as MenuItem;
            if (item.IsChecked)
            {
                chk_beginner.IsChecked = false;
                chk_expert.IsChecked = false;
                chk_invisible.IsChecked = false;
            }
            else
            {
                item.IsChecked = true;
            }
            if (OnSettingsChanged != null)
                OnSettingsChanged();
        }

        /// <summary>
        /// Check the invisible menu item and uncheck all other visibility menu items to avoid settings conflicts.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_invisible_Click(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as MenuItem;
            if (item.IsChecked)
            {
                chk_beginner.IsChecked = false;
                chk_expert.IsChecked = false;
                chk_guru.IsChecked = false;
            }
            else
            {
                item.IsChecked = true;
            }
            if (OnSettingsChanged != null)
                OnSettingsChanged();
        }
        private void MenuItem_Click_Copy_Value(object sender, RoutedEventArgs e)
        {
            // Ensure that we are on a node, not just anywhere on the tree
            if (_tree.SelectedItem != null)
            {
                PropertyGridFeature melremexFeature = _tree.SelectedNode.Tag as PropertyGridFeature;
                if (melremexFeature == null)
                {
                    log.Warn(String.Format("{0}There was a problem copying node value. Null value.", FormattedSerialNumber));
                    return;
                }

                // If the node has a value, copy it to the clipboard
                try
                {
                    if (melremexFeature.MELREMEXNodeControl as ICameraControl != null)
                    {
                        var cam = melremexFeature.MELREMEXNodeControl as ICameraControl;
                        // Copies the text after the last tab of the control's string, which the
                        // control formats with tab-separated fields; with no tab the whole string is
                        // copied.
                        Clipboard.SetText(cam.ToString().Split('\t').Last());
                    }
                    else
                    {
                        // Entries with no camera control, such as categories, copy their display name
                        // instead.
                        Clipboard.SetText(melremexFeature.FeatureDisplayName);
                    }
                }
                catch (Exception ex)
                {
                    log.Warn(String.Format("{0}There was a problem copying to the clipboard. {1}", FormattedSerialNumber, ex.Message));
                }
            }
            else
            {
                log.Warn(String.Format("{0}There was a problem copying node value. Null value.", FormattedSerialNumber));
            }
        }
        private void MenuItem_Click_Copy_Description(object sender, RoutedEventArgs e)
        {
            // Ensure that we are on a node, not just anywhere on the tree
            if (_tree.SelectedItem != null)
            {
                PropertyGridFeature melremexFeature = _tree.SelectedNode.Tag as PropertyGridFeature;
                if (melremexFeature == null)
                {
                    log.Warn(String.Format("{0}There was a problem copying node description. Null description.", FormattedSerialNumber));
                    return;
                }

                // If the node has a camera control, copy its text to the clipboard
                try
                {
                    if (melremexFeature.MELREMEXNodeControl as ICameraControl != null)
                    {
                        var cam = melremexFeature.MELREMEXNodeControl as ICameraControl;
                        // Copies the control's full string, not only its description; the description
                        // is used only when there is no camera control.
                        Clipboard.SetText(cam.ToString());
                    }
                    else
                    {
                        Clipboard.SetText(melremexFeature.NodeDescriptionString);
                    }
                }
                catch (Exception ex)
                {
                    log.Warn(String.Format("{0}There was a problem copying to the clipboard. {1}", FormattedSerialNumber, ex.Message));
                }
            }
            else
            {
                log.Warn(String.Format("{0}There was a problem copying node description. Null description.", FormattedSerialNumber));
            }
        }
        #endregion
    }
}
