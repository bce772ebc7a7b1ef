/*
 * Hosts an inner property grid inside a WPF user control, passes sort, polling, visibility and
 * search options through to it, and stores those options in shared persistent settings. Each
 * Connect overload builds a new inner grid for a camera, a single node map or a list of node maps.
 * It connects that grid, pushes the cached options and search checkbox states into it, and
 * registers interface event handlers so that removing the matching device disconnects the grid on
 * the UI thread. While disconnected, options live only in fields; while connected, the getters
 * read them back from the inner grid. Every public option setter saves settings unless the
 * constructor, a Connect or ApplySettings is running, which two flags track.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

using log4net;
using SpinnakerNET.GenApi;

using System.Windows.Markup;
using Visibility = SpinnakerNET.GenApi.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    public partial class PropertyGridControl : UserControl, IDisposable
    {
        /// <summary>
        /// Inner grid that does the real display work. Each Connect replaces it, and Disconnect
        /// sets it to null, so every method that forwards to it checks for null first.
        /// </summary>
        private PropertyGridInternal m_grid;
        /// <summary>
        /// Serial number that OnBusRemoval compares against; it starts at zero.
        /// </summary>
        private uint m_serialNumber = 0;
        /// <summary>
        /// DeviceSerialNumber text read in RegisterInterfaceEvents, compared as a string against
        /// the serial number of each removal event.
        /// </summary>
        private string _serialNumber;
        /// <summary>
        /// Set to true only at the end of a successful Connect and cleared by Disconnect; the
        /// option accessors touch m_grid only while it is true.
        /// </summary>
        private bool _isConnected = false;
        /// <summary>
        /// Chooses which way expand_collapse_nodes toggles next: true means the next toggle
        /// collapses.
        /// </summary>
        private bool _nodesExpanded = false;
        /// <summary>
        /// Makes Dispose(bool) run its teardown at most once.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Cached options, used as defaults until settings are applied and pushed into each new
        /// inner grid by Connect; polling frequency is in milliseconds, so 5000 means every five
        /// seconds.
        /// </summary>
        private SortMethods _sortMethod = SortMethods.XML;
        private bool _enablePolling = false;
        private Visibility _visibility = SpinnakerNET.GenApi.Visibility.Guru;
        private int _pollingFrequency = 5000;

        /// <summary>
        /// Created lazily by RegisterInterfaceEvents; Disconnect only drops the reference.
        /// </summary>
        private ManagedSystem _system;
        private InterfaceEventListener _eventListener;
        /// <summary>
        /// Interfaces fetched once from _system and reused until Disconnect disposes them and sets
        /// the list to null.
        /// </summary>
        private List<IManagedInterface> _infList;
        /// <summary>
        /// Node map from the last single-camera or single-node-map Connect; RegisterInterfaceEvents
        /// reads it.
        /// </summary>
        private INodeMap _nodeMap;
        private bool _interfaceEventRegistered = false;
        /// <summary>
        /// Shared settings object taken from PersistentSettings.Instance and reused by every
        /// SaveSettings call.
        /// </summary>
        private PersistentSettings _settings;
        /// <summary>
        /// Set while ApplySettings runs so that the four property setters do not save the values
        /// they are loading.
        /// </summary>
        private bool _applyingSettings = false;
        /// <summary>
        /// Set during construction and Connect so that settings-change notifications raised while
        /// wiring up are not saved.
        /// </summary>
        private bool _initializing = false;

        /// <summary>
        /// Reading returns the live value from the inner grid when connected; writing forwards the
        /// value and then saves, unless saving is suppressed.
        /// </summary>
        public SortMethods TreeViewSortMethod
        {
            get { return GetSortMethod(); }
            set
            {
                SetSortMethod(value);
                SaveSettings();
            }
        }

        /// <summary>
        /// Same pattern as TreeViewSortMethod: the getter refreshes the cache from the grid, and
        /// the setter forwards the value and saves.
        /// </summary>
        public bool PollingEnabled
        {
            get { return GetPollingStatus(); }
            set
            {
                SetPollingStatus(value);
                SaveSettings();
            }
        }

        /// <summary>
        /// Value in milliseconds; the setter forwards it to the grid when connected and then saves.
        /// </summary>
        public int PollingFrequency
        {
            get { return GetPollingFrequency(); }
            set
            {
                SetPollingFrequency(value);
                SaveSettings();
            }
        }

        /// <summary>
        /// Controls which feature visibility level (Beginner, Expert or Guru) the grid shows; the
        /// setter forwards it and then saves.
        /// </summary>
        public Visibility FeatureVisibility
        {
            get { return GetVisibility(); }
            set
            {
                SetVisibility(value);
                SaveSettings();
            }
        }

        // Constructor - Simply initializes all of the components in the WPF form.
        public PropertyGridControl()
        {
            // Raised before InitializeComponent so that any SaveSettings reached while the XAML
            // loads returns early.
            _initializing = true;
            InitializeComponent();

            //Load Persistent Settings
            _settings = PersistentSettings.Instance;

            _initializing = false;
        }

        /// <summary>
        /// Inner grid signals that a setting changed; the save is skipped while _initializing or
        /// _applyingSettings is set.
        /// </summary>
        private void m_grid_OnSettingsChanged()
        {
            SaveSettings();
        }

        /// <summary>
        /// Runs only if Dispose() was never called, because Dispose() suppresses finalization.
        /// </summary>
        ~PropertyGridControl()
        {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both the disposing and the finalizer paths do the same teardown: disconnect if
        /// connected, then unregister interface events.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                }

                if (Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread.
                {
                    if (_isConnected)
                    {
                        Disconnect();
                    }
                    UnregisterInterfaceEvents();
                }
                else
                {
                    // Off the dispatcher thread, for example on the finalizer thread, the teardown
                    // is queued at Background priority; disposed is set at once, before the queued
                    // work runs.
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                    {
                        if (_isConnected)
                        {
                            Disconnect();
                        }
                        UnregisterInterfaceEvents();
                    }));
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Sets the component based on an input settings object
        /// </summary>
        /// <param name="settings"></param>
        public void ApplySettings(PersistentSettings settings)
        {
            // Uses the public property setters, so each value also reaches the inner grid when
            // connected, while _applyingSettings blocks the save each setter would otherwise do.
            try
            {
                _applyingSettings = true;

                // PropertyGrid
                this.TreeViewSortMethod = settings.PropertyTreeViewPersistentSettings.TreeViewSortMethod;
                this.PollingEnabled = settings.PropertyTreeViewPersistentSettings.PollingEnabled;
                this.PollingFrequency = settings.PropertyTreeViewPersistentSettings.PollingFrequency;
                this.FeatureVisibility = settings.PropertyTreeViewPersistentSettings.TreeViewVisibility;

            }
            catch (Exception e)
            {
                // If a setter throws, the values set before it stay applied and the rest are
                // skipped; the finally block still clears the flag.
                System.Windows.Forms.MessageBox.Show(e.Message, "Problem Applying Settings", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            finally
            {
                _applyingSettings = false;
            }
        }

        /// <summary>
        /// Captures the component state into the given settings object
        /// </summary>
        /// <param name="settings"></param>
        public void FetchSettings(PersistentSettings settings)
        {
            // Reads through the property getters, so while connected the values come from the
            // inner grid, and the cached fields are refreshed as a side effect.
            try
            {
                settings.PropertyTreeViewPersistentSettings.TreeViewSortMethod = this.TreeViewSortMethod;
                settings.PropertyTreeViewPersistentSettings.PollingEnabled = this.PollingEnabled;
                settings.PropertyTreeViewPersistentSettings.PollingFrequency = this.PollingFrequency;
                settings.PropertyTreeViewPersistentSettings.TreeViewVisibility = this.FeatureVisibility;
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Problem Fetch Settings", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Returns early during construction, Connect or ApplySettings so that half-applied state
        /// is never written to storage.
        /// </summary>
        public void SaveSettings()
        {
            if (_initializing || _applyingSettings)
            {
                return;
            }

            // Reloads stored settings first, so only the four property-grid values in the shared
            // object are replaced with this control's state before it is written back.
            _settings.LoadPersistentSettings();
            FetchSettings(_settings);
            _settings.SavePersistentSettings();
        }

        /// <summary>
        /// Registers one listener on every interface so that device removal can be detected; the
        /// flag keeps it from registering twice.
        /// </summary>
        private void RegisterInterfaceEvents()
        {
            if (_interfaceEventRegistered == true)
            {//already registered, don't register again
                return;
            }
            try
            {
                // A readable InterfaceID string node ends registration at once; if the lookup
                // throws, the exception is only logged and registration goes on.
                IString t = _nodeMap.GetNode<IString>("InterfaceID");
                if (t != null)
                {
                    return;
                }
            }
            catch (Exception ex)
            {//camera node not found
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
            try
            {
                // If the node is missing or unreadable, _serialNumber keeps its previous value; an
                // exception here aborts registration entirely.
                IString t = _nodeMap.GetNode<IString>("DeviceSerialNumber");
                if (t != null)
                {
                    if (t.IsReadable)
                    {
                        _serialNumber = t.Value;
                    }
                }
            }
            catch (Exception ex)
            {//camera node not found
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return;
            }

            // A new listener is created on each registration and its removal callback is routed to
            // OnDeviceRemoval.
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

            foreach (IManagedInterface inf in _infList)
            {
                // Each interface gets the same listener; UnregisterInterfaceEvents removes it from
                // the same list.
                inf.RegisterEventHandler(_eventListener);
            }

            _interfaceEventRegistered = true;
        }

        /// <summary>
        /// Removes the listener from every interface and detaches the removal callback; it does
        /// nothing unless registration completed.
        /// </summary>
        private void UnregisterInterfaceEvents()
        {
            if (_interfaceEventRegistered == false)
            {//none registered, nothing to unregister
                return;
            }

            // All three references must still be set; Disconnect depends on this by unregistering
            // before it clears _system and _infList. If one is null, the flag stays true.
            if (_eventListener != null && _system != null && _infList != null)
            {
                foreach (IManagedInterface inf in _infList)
                {
                    inf.UnregisterEventHandler(_eventListener);
                }

                if (_eventListener != null)
                {
                    // Removing a freshly built delegate works because delegate equality compares
                    // the target and the method, not the instance.
                    _eventListener.DeviceRemovalHandler -= new InterfaceEventListener.DeviceRemoval(OnDeviceRemoval);
                    _eventListener = null;
                }

                _interfaceEventRegistered = false;
            }
        }

        /// <summary>
        /// Callback from the interface listener; it only acts when a node map is loaded and the
        /// removed device matches the stored serial number.
        /// </summary>
        private void OnDeviceRemoval(UInt64 serialNumber)
        {
            if (_nodeMap == null)
            {//no camera connected
                return;
            }

            // The comparison is done as text, so a removal reporting serial 12345678 matches only
            // if DeviceSerialNumber was read as "12345678".
            string sn_local = serialNumber.ToString();
            try
            {
                if (sn_local == _serialNumber)
                {
                    // Disconnect is queued on the control's dispatcher so that UI elements are
                    // changed on their own thread.
                    this.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(Disconnect), null);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Connects the property grid component to a camera object by fetching the corresponding entities and initializing the proper layouts.
        /// </summary>
        /// <param name="camera">The camera object to be monitored</param>
        /// <returns>True of the operation is successful, false otherwise</returns>
        public bool Connect(IManagedCamera camera)
        {
            // The flag stays raised until the grid is fully set up, and every early return clears
            // it.
            _initializing = true;

            //Clear UI
            panel.Children.Clear();
            // The panel is cleared and a new grid is made before the null check, so a null camera
            // leaves an empty panel and _isConnected unchanged.
            m_grid = new PropertyGridInternal();
            m_grid.OnSettingsChanged += m_grid_OnSettingsChanged;

            //Check camera validity
            if (camera == null)
            {
                _initializing = false;
                return false;
            }

            // Must be assigned before RegisterInterfaceEvents, which reads the serial number from
            // it.
            _nodeMap = camera.GetNodeMap();

            //Assign the tag to the propertygrid, to make it easier for the layout save/load
            m_grid.Tag = this.Tag;

            m_grid.Connect(camera);
            // Runs after the inner grid connects; failures inside are only logged, and Connect
            // still returns true.
            RegisterInterfaceEvents();

            this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;

            //Add to layout
            panel.Children.Add(m_grid);
            panel.LastChildFill = true;

            // Pushes the cached options into the new grid; the bool casts require the search
            // checkboxes not to be in the indeterminate (null) state.
            m_grid.SetSortMethod(_sortMethod);
            m_grid.PollingEnabled = _enablePolling;
            m_grid.SetPollingFrequency(_pollingFrequency);
            m_grid.SetVisibility(_visibility);
            m_grid.MatchCase = (bool)chk_matchCases.IsChecked;
            m_grid.SearchDescriptionArea = (bool)chk_searchDescription.IsChecked;
            m_grid.SearchWholeWords = (bool)chk_searchWholeWords.IsChecked;

            // Marked connected only after the options are pushed, so the public accessors start
            // forwarding to this grid only from here on.
            _isConnected = true;

            _initializing = false;
            return true;
        }

        /// <summary>
        /// Same sequence as the camera overload, except that a failed inner connect returns false
        /// before events are registered or the grid is added to the panel.
        /// </summary>
        public bool Connect(INodeMap nodeMap)
        {
            _initializing = true;

            //Clear UI
            panel.Children.Clear();
            m_grid = new PropertyGridInternal();
            m_grid.OnSettingsChanged += m_grid_OnSettingsChanged;

            //Check camera validity
            if (nodeMap == null)
            {
                _initializing = false;
                return false;
            }

            // Stored before the inner connect, so it is kept even when that connect fails.
            _nodeMap = nodeMap;

            //Assign the tag to the propertygrid, to make it easier for the layout save/load
            m_grid.Tag = this.Tag;

            if (m_grid.Connect(nodeMap) == false)
            {
                _initializing = false;
                return false;
            }

            RegisterInterfaceEvents();

            this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;

            //Add to layout
            panel.Children.Add(m_grid);
            panel.LastChildFill = true;

            //Apply the theme
            m_grid.SetSortMethod(_sortMethod);
            m_grid.PollingEnabled = _enablePolling;
            m_grid.SetPollingFrequency(_pollingFrequency);
            m_grid.SetVisibility(_visibility);
            m_grid.MatchCase = (bool)chk_matchCases.IsChecked;
            m_grid.SearchDescriptionArea = (bool)chk_searchDescription.IsChecked;
            m_grid.SearchWholeWords = (bool)chk_searchWholeWords.IsChecked;

            _isConnected = true;
            _initializing = false;
            return true;
        }

        /// <summary>
        /// Shows several node maps in one grid; a null or empty list returns false.
        /// </summary>
        public bool Connect(List<INodeMap> nodeMaps)
        {
            _initializing = true;

            //Clear UI
            panel.Children.Clear();
            m_grid = new PropertyGridInternal();
            m_grid.OnSettingsChanged += m_grid_OnSettingsChanged;

            //Check camera validity
            if (nodeMaps == null || nodeMaps.Count == 0)
            {
                _initializing = false;
                return false;
            }

            //Assign the tag to the propertygrid, to make it easier for the layout save/load
            m_grid.Tag = this.Tag;

            if (m_grid.Connect(nodeMaps) == false)
            {
                _initializing = false;
                return false;
            }
            // _nodeMap is not assigned by this overload, so registration uses the node map left by
            // an earlier Connect; if there is none, both lookups throw inside their try blocks and
            // registration is skipped.
            RegisterInterfaceEvents();

            this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;

            //Add to layout
            panel.Children.Add(m_grid);
            panel.LastChildFill = true;

            //Apply the theme
            m_grid.SetSortMethod(_sortMethod);
            m_grid.PollingEnabled = _enablePolling;
            m_grid.SetPollingFrequency(_pollingFrequency);
            m_grid.SetVisibility(_visibility);
            m_grid.MatchCase = (bool)chk_matchCases.IsChecked;
            m_grid.SearchDescriptionArea = (bool)chk_searchDescription.IsChecked;
            m_grid.SearchWholeWords = (bool)chk_searchWholeWords.IsChecked;

            _isConnected = true;
            _initializing = false;
            return true;
        }

        /// <summary>
        /// Disconnects the device connected to the component and clears the reference parameters
        /// </summary>
        public void Disconnect()
        {
            // Order matters: the grid disconnects, the panel is cleared, and handlers are
            // unregistered while _system and _infList are still set; only then are those released.
            if (m_grid != null)
            {
                m_grid.Disconnect();
            }

            if (panel.Children != null)
            {
                panel.Children.Clear();
            }

            UnregisterInterfaceEvents();

            // The system object is only dereferenced here, not disposed.
            if (_system != null)
            {
                _system = null;
            }

            if (_infList != null)
            {
                // Each interface is disposed, so the next registration fetches a fresh list from a
                // new system.
                foreach (IManagedInterface inf in _infList)
                {
                    inf.Dispose();
                }
                _infList = null;
            }

            _isConnected = false;
            m_grid = null;
        }

        /// <summary>
        /// Sets the polling status of the component
        /// </summary>
        /// <param name="status"></param>
        public void SetPollingStatus(bool status)
        {
            // The cached value is always updated so that the next Connect applies it; it is
            // forwarded only while connected.
            _enablePolling = status;
            if (_isConnected && (m_grid != null))
            {
                m_grid.PollingEnabled = status;
            }
        }

        /// <summary>
        /// Gets the polling status of the component and untracked features
        /// </summary>
        /// <returns>True if polling is enable, false otherwise</returns>
        public bool GetPollingStatus()
        {
            // When connected, the grid's value overwrites the cache, so the cache follows changes
            // made inside the grid.
            if (_isConnected && (m_grid != null))
            {
                _enablePolling = m_grid.PollingEnabled;
            }
            return _enablePolling;
        }

        /// <summary>
        /// Gets the polling frequency of the component
        /// </summary>
        /// <returns>The polling frequency in miliseconds</returns>
        public int GetPollingFrequency()
        {
            // Refreshes the cached frequency in milliseconds from the grid when connected.
            if (_isConnected && (m_grid != null))
            {
                _pollingFrequency = m_grid.GetPollingFrequency();
            }
            return _pollingFrequency;
        }

        /// <summary>
        /// Sets the polling frequency of the component
        /// </summary>
        /// <param name="frequencyInMS">The polling frequency in miliseconds</param>
        public void SetPollingFrequency(int frequencyInMS)
        {
            // Stored even when disconnected and applied by the next Connect.
            _pollingFrequency = frequencyInMS;
            if (_isConnected && (m_grid != null))
            {
                m_grid.SetPollingFrequency(_pollingFrequency);
            }
        }

        /// <summary>
        /// Gets the component sorting method
        /// </summary>
        /// <returns>The sorting method: alphabetical sorting, category-based sorting, or XML</returns>
        public SortMethods GetSortMethod()
        {
            // Picks up sort changes made by the toolbar buttons, which set the sort method on the
            // grid directly.
            if (_isConnected && (m_grid != null))
            {
                _sortMethod = m_grid.CurrentSortMethod;
            }
            return _sortMethod;
        }

        /// <summary>
        /// Sets the sorting method of the component
        /// </summary>
        /// <param name="method">The sorting method: alphabetical sorting, category-based sorting, or XML</param>
        public void SetSortMethod(SortMethods method)
        {
            _sortMethod = method;
            if (_isConnected && (m_grid != null))
            {
                m_grid.CurrentSortMethod = _sortMethod;
                // Button states are updated later at Render priority; setting IsChecked raises the
                // buttons' Checked handlers, which set the grid's sort method again and uncheck
                // the other buttons. Values outside the three cases leave the buttons as they are.
                Dispatcher.BeginInvoke(new Action(delegate
                {
                    // force the method buttons to reflect the current method
                    switch (method)
                    {
                        case SortMethods.Alphabetical:
                            btn_alphabetical.IsChecked = true;
                            btn_categories.IsChecked = false;
                            btn_xml.IsChecked = false;
                            break;
                        case SortMethods.SelectorBased:
                            btn_alphabetical.IsChecked = false;
                            btn_categories.IsChecked = true;
                            btn_xml.IsChecked = false;
                            break;
                        case SortMethods.XML:
                            btn_alphabetical.IsChecked = false;
                            btn_categories.IsChecked = false;
                            btn_xml.IsChecked = true;
                            break;
                    }
                }), DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// Sets the visibility of the camera features displayed
        /// </summary>
        /// <param name="visibility">The visibility - Beginner, Expert, or Guru</param>
        public void SetVisibility(Visibility visibility)
        {
            // Cached first so that a later Connect applies it even when no grid is connected now.
            _visibility = visibility;

            if ((m_grid != null) && _isConnected)
            {
                m_grid.SetVisibility(_visibility);
            }
        }

        /// <summary>
        /// Gets the visibility of the camera features being fetched
        /// </summary>
        /// <returns>The visibility value - Beginner, Expert, or Guru</returns>
        public Visibility GetVisibility()
        {
            // Refreshes the cached level from the grid when connected and otherwise returns the
            // last value set.
            if ((m_grid != null) && _isConnected)
            {
                _visibility = m_grid.GetVisibility();
            }
            return _visibility;
        }

        /// <summary>
        /// Expands all of the nodes on the component
        /// </summary>
        public void ExpandAllNodes()
        {
            // Does nothing before Connect or after Disconnect, when m_grid is null.
            if (m_grid != null)
            {
                m_grid.ExpandAll();
            }
        }

        /// <summary>
        /// Collapses all of the nodes on the component
        /// </summary>
        public void CollapseAllNodes()
        {
            // Does nothing when no grid exists.
            if (m_grid != null)
            {
                m_grid.CollapseAll();
            }
        }

        /// <summary>
        /// Reflects only the flag set by Connect and cleared by Disconnect.
        /// </summary>
        public bool IsConnected()
        {
            return _isConnected;
        }

        /// <summary>
        /// Re-reads feature values through the grid; ignored when disconnected.
        /// </summary>
        public void RefreshProperties()
        {
            if ((m_grid != null) && _isConnected)
            {
                m_grid.RefreshProperties();
            }
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            UnregisterCallbacks();
        }
        private void UnregisterCallbacks()
        {
        }

        private void RegisterCallBack(ManagedCameraBase camera)
        {
        }

        /// <summary>
        /// Disconnects synchronously on the calling thread when the serial matches, unlike
        /// OnDeviceRemoval, which queues Disconnect on the dispatcher.
        /// </summary>
        private void OnBusRemoval(IntPtr ptr, UInt32 serialNumber)
        {
            System.Console.WriteLine("{0} - *** BUS REMOVAL ({1})***", DateTime.Now.ToString(), serialNumber);
            if (serialNumber == m_serialNumber)
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Every text change resets the grid's keywords, so filtering happens while typing;
        /// clearing the text marks nodes as expanded, so the next toggle collapses.
        /// </summary>
        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if ((m_grid != null) && _isConnected)
            {
                m_grid.KeyWords = txtSearch.Text;
                if (string.IsNullOrEmpty(txtSearch.Text))
                {
                    _nodesExpanded = true;
                }
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Emptying the box raises TextChanged, which clears the grid's keywords.
            txtSearch.Text = "";
        }

        /// <summary>
        /// Search option handlers reassign a non-empty keyword so the filter runs again with the
        /// new option; empty text has nothing to refilter.
        /// </summary>
        private void chk_searchDescription_Checked(object sender, RoutedEventArgs e)
        {
            if ((m_grid != null) && _isConnected)
            {
                m_grid.SearchDescriptionArea = true;
                if (txtSearch.Text != "")
                {
                    m_grid.KeyWords = txtSearch.Text;
                }
            }
        }

        private void chk_searchDescription_Unchecked(object sender, RoutedEventArgs e)
        {
            if ((m_grid != null) && _isConnected)
            {
                m_grid.SearchDescriptionArea = false;
                if (txtSearch.Text != "")
                {
                    m_grid.KeyWords = txtSearch.Text;
                }
            }
        }

        /// <summary>
        /// Same reapply pattern, for whole-word matching turned on.
        /// </summary>
        private void chk_searchWholeWords_Checked(object sender, RoutedEventArgs e)
        {
            if ((m_grid != null) && _isConnected)
            {
                m_grid.SearchWholeWords = true;
                if (txtSearch.Text != "")
                {
                    m_grid.KeyWords = txtSearch.Text;
                }
            }
        }

        private void chk_searchWholeWords_Unchecked(object sender, RoutedEventArgs e)
        {
            if ((m_grid != null) && _isConnected)
            {
                m_grid.SearchWholeWords = false;
                if (txtSearch.Text != "")
                {
                    m_grid.KeyWords = txtSearch.Text;
                }
            }
        }

        /// <summary>
        /// Same reapply pattern, for case-sensitive matching turned on.
        /// </summary>
        private void chk_matchCases_Checked(object sender, RoutedEventArgs e)
        {
            if ((m_grid != null) && _isConnected)
            {
                m_grid.MatchCase = true;
                if (txtSearch.Text != "")
                {
                    m_grid.KeyWords = txtSearch.Text;
                }
            }
        }

        private void chk_matchCases_Unchecked(object sender, RoutedEventArgs e)
        {
            if ((m_grid != null) && _isConnected)
            {
                m_grid.MatchCase = false;
                if (txtSearch.Text != "")
                {
                    m_grid.KeyWords = txtSearch.Text;
                }
            }
        }

        /// <summary>
        /// Any key marks nodes as expanded; Return reapplies the current text as keywords.
        /// </summary>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if ((m_grid != null) && _isConnected)
            {
                _nodesExpanded = true;
                if (e.Key == Key.Return)
                {
                    m_grid.KeyWords = txtSearch.Text;
                }
            }
        }

        /// <summary>
        /// The three sort buttons exclude each other: checking one sets the grid's sort method
        /// directly and unchecks the other two.
        /// </summary>
        private void btn_categories_Checked(object sender, RoutedEventArgs e)
        {
            if ((m_grid != null) && _isConnected)
            {
                m_grid.SetSortMethod(SortMethods.SelectorBased);
                btn_alphabetical.IsChecked = false;
                btn_xml.IsChecked = false;
            }
        }

        private void btn_alphabetical_Checked(object sender, RoutedEventArgs e)
        {
            if ((m_grid != null) && _isConnected)
            {
                m_grid.SetSortMethod(SortMethods.Alphabetical);
                btn_categories.IsChecked = false;
                btn_xml.IsChecked = false;
            }
        }

        private void btn_xml_Checked(object sender, RoutedEventArgs e)
        {
            if ((m_grid != null) && _isConnected)
            {
                m_grid.SetSortMethod(SortMethods.XML);

                btn_categories.IsChecked = false;
                btn_alphabetical.IsChecked = false;
            }
        }

        /// <summary>
        /// A ToggleButton flips its state before Click fires. Clicking the checked XML button
        /// leaves it unchecked, and the else branch checks it again; clicking it while unchecked
        /// leaves it checked and the event is marked handled. The button therefore cannot be turned
        /// off by clicking.
        /// </summary>
        private void btn_xml_Click(object sender, RoutedEventArgs e)
        {
            if (btn_xml.IsChecked == true)
            {
                e.Handled = true;
            }
            else
            {
                btn_xml.IsChecked = true;
            }
        }

        /// <summary>
        /// Same click handling as btn_xml_Click, so the categories button cannot be turned off by
        /// clicking.
        /// </summary>
        private void btn_categories_Click(object sender, RoutedEventArgs e)
        {
            if (btn_categories.IsChecked == true)
            {
                e.Handled = true;
            }
            else
            {
                btn_categories.IsChecked = true;
            }
        }

        /// <summary>
        /// Same click handling as btn_xml_Click, so the alphabetical button cannot be turned off by
        /// clicking.
        /// </summary>
        private void btn_alphabetical_Click(object sender, RoutedEventArgs e)
        {
            if (btn_alphabetical.IsChecked == true)
            {
                e.Handled = true;
            }
            else
            {
                btn_alphabetical.IsChecked = true;
            }
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            //place the caret at the end of the text when expanded
            txtSearch.Select(txtSearch.Text.Length, 0);
            // Focus moves to the search box so the user can type as soon as it is expanded.
            txtSearch.Focus();
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape clears the search by calling the clear handler directly; its arguments
                // are not read, so null is passed.
                btnClear_Click(this, null);
            }
            else if (e.Key == Key.F5)
            {
                // F5 refreshes feature values, but only while a grid is connected.
                if ((m_grid != null) && _isConnected)
                {
                    m_grid.RefreshProperties();
                }
            }
        }

        /// <summary>
        /// Alternates between collapsing and expanding all nodes, starting from the state stored in
        /// _nodesExpanded.
        /// </summary>
        private void expand_collapse_nodes(object sender, RoutedEventArgs e)
        {
            if (_nodesExpanded == true)
            {
                CollapseAllNodes();
                _nodesExpanded = false;
            }
            else
            {
                ExpandAllNodes();
                _nodesExpanded = true;
            }
        }

        private void btn_expand_Unchecked(object sender, RoutedEventArgs e)
        {
            CollapseAllNodes();
        }

        /// <summary>
        /// Looks up the named parts of the standard WPF ToolBar template to hide the overflow area
        /// and remove the main panel's margin; the null checks cover templates that lack those
        /// parts.
        /// </summary>
        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;

            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = System.Windows.Visibility.Collapsed;
            }

            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null)
            {
                mainPanelBorder.Margin = new Thickness();
            }
        }
    }
}
