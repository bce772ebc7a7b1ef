/*
 * Runs the main camera viewer window. A selection control reports clicks on a camera, an interface
 * or the system. A background worker then initializes the chosen camera and sends numbered steps
 * back through ProgressChanged, where the UI thread builds the feature property grid, the GUI
 * factory with its dialogs, and the streaming document window. Per-camera state lives in
 * dictionaries, most keyed by the serial number read from the transport-layer device node map, and
 * whether an entry exists is how later clicks tell if a camera is already initialized, configured
 * or streaming. OnCameraUnselected releases a camera's controls, dialogs, windows and factory and
 * then de-initializes it; closing its document window, device removal, the context-menu commands
 * and application exit all lead there. The dock layout is loaded in the constructor and saved on
 * close, and log4net events logged before the log viewer exists are buffered by the window acting
 * as an appender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using System.Text;
using System.Text.RegularExpressions;
using ActiproSoftware.Windows.Controls.Docking;
using log4net;
using log4net.Core;
using Microsoft.Win32;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using SpinnakerNET.GUI.WPFControls;
using SpinnakerNET.GUI;
using SpinView.Properties;
using Visibility = System.Windows.Visibility;

namespace SpinView
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class SpinView_WPF : Window, INotifyPropertyChanged, log4net.Appender.IAppender
    {
        /// <summary>
        /// Guards only the window-load timing message in Window_Loaded; the other timing messages
        /// in this class are logged at debug level whatever this constant holds.
        /// </summary>
        private const bool k_bEnableTimePerformanceLogging = true;

        /// <summary>
        /// Bundles the clicked device with a start-streaming flag. It travels into
        /// CamInitializationWorker_DoWork as the worker argument and comes back out as the user
        /// state of step 53, so OnCameraSelected learns whether to start acquisition.
        /// </summary>
        private struct CameraInitializationHelper
        {
            /// <summary>
            /// Set to true only by OnDeviceStartStopClicked; every other caller of the worker
            /// passes false, so those cameras get a window without acquisition unless another flag
            /// starts it.
            /// </summary>
            public bool StartStreaming;
            /// <summary>
            /// Carries the camera, interface or system the selection control reported, together
            /// with its IsCamera and IsSystem flags, which DoWork uses to choose its branch.
            /// </summary>
            public CameraSelectionWindow.DeviceEventArgs Args;
        }

        /// <summary>
        /// Describes one help menu entry; it is built on the worker thread and handed to
        /// helpMenuBuilder_ProgressChanged, which creates the MenuItem on the UI thread.
        /// </summary>
        private struct MenuBuilderHelper
        {
            /// <summary>
            /// When true, a Separator is added before the item; only the programmer's guide entry
            /// sets it, which splits the three API references from the guide pages that follow.
            /// </summary>
            public bool SeparatorRequired;
            /// <summary>
            /// Full path handed to Process.Start when the item is clicked, so the shell's default
            /// handler for .chm or .html opens it.
            /// </summary>
            public string FilePath;
            public string FileName;
        }

        /// <summary>
        /// Logger named after this class; its events reach this window through DoAppend until
        /// Window_Loaded removes the window as an appender.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // default settings file/rule
        private const string K_LayoutFileName = "layout.xml";
        /// <summary>
        /// Created only in CamSelInitializationWorker_ProgressChanged after Window_Loaded starts
        /// its worker, so it is null until then; IsFirmwareUpdateInProgress treats null as no
        /// update running.
        /// </summary>
        private SpinnakerNET.GUI.WPFControls.CameraSelectionControl _camSel;
        /// <summary>
        /// Created in RegisterEvents; it stays null if construction threw, in which case
        /// UnregisterEvents returns at once and AddSystemPropertyGrid shows an empty feature
        /// window.
        /// </summary>
        private ManagedSystem _system;
        /// <summary>
        /// Camera whose features the feature window shows. DoWork sets it before reporting steps 20
        /// and 25, which read it, and document activation changes it. Interface, system or empty
        /// selections and unselecting that camera clear it. UpdateDynamicMenuItems titles tool
        /// windows with it.
        /// </summary>
        private IManagedCamera _currentlySelectedCamera;
        /// <summary>
        /// Set by DoWork's step 55 and cleared whenever a camera, the system or nothing is
        /// selected; MCamSelOnDeviceClicked compares against it to ignore repeated clicks on the
        /// same interface.
        /// </summary>
        private IManagedInterface _currentlySelectedInterface;

        /// <summary>
        /// Backing field of IsStreaming; write through the property so bound UI elements receive
        /// PropertyChanged.
        /// </summary>
        private bool _isStreaming;
        /// <summary>
        /// Raised around the programmatic Activate in step 52 so DockSite_WindowActivated does not
        /// treat that activation as a user switching cameras.
        /// </summary>
        private bool _skipDocumentWindowEvent;
        /// <summary>
        /// True while UpdateDynamicMenuItems rebuilds the tool windows, so
        /// toolWindowContainer_SelectionChanged does not store those tab changes as the user's last
        /// pick.
        /// </summary>
        private bool _skiptoolWindowContainerEvent;
        /// <summary>
        /// Toggled by Ctrl+Shift+F. While set, a new streaming window hides the side panes, menu
        /// and window border, and acquisition is started whatever the caller asked.
        /// </summary>
        private bool _streamOnlyMode;
        /// <summary>
        /// Raises OnInterfaceRemoval; registered on the system in RegisterEvents and unregistered
        /// in UnregisterEvents.
        /// </summary>
        private SystemEventListener _systemEventListener;
        /// <summary>
        /// Registered through RegisterInterfaceEventHandler so device removals on any interface
        /// reach OnDeviceRemoval.
        /// </summary>
        private InterfaceEventListener _interfaceEventListener;
        /// <summary>
        /// One GUI factory per serial number. Its presence makes DoWork report step 52 instead of
        /// 50, and makes OnDeviceSelectedForStartStop release the camera instead of initializing
        /// it.
        /// </summary>
        private Dictionary<string, GUIFactory> _guiFactoryDictionary;
        /// <summary>
        /// Feature grids keyed by serial number. DoWork skips Camera.Init and reports step 20 when
        /// an entry exists, so an entry is the mark of an initialized camera.
        /// </summary>
        private Dictionary<string, PropertyGridControl> _propertyGridDictionaryForCameraFeatures;
        /// <summary>
        /// Streaming controls keyed by serial number. An entry means a document window exists; the
        /// start/stop, double-click, firmware, driver, IP and disconnect handlers all look here
        /// first.
        /// </summary>
        private Dictionary<string, ImageDrawingControl> _imageDrawingDictionary;
        /// <summary>
        /// Maps each streaming document window to its camera; window close and activation look
        /// cameras up here, and Window_Closing releases every camera found in it.
        /// </summary>
        private Dictionary<DockingWindow, IManagedCamera> _documentWindowDictionary;
        /// <summary>
        /// Dialog controls taken from the GUI factory, keyed by serial number; each control's Tag
        /// holds the dialog title used as menu header and tool window header.
        /// </summary>
        private Dictionary<String, List<UserControl>> _dynamicDialogList;
        /// <summary>
        /// Interface grids are built once per interface by OnInterfaceSelected and reused on later
        /// clicks; they are disconnected only in CleanUpResources.
        /// </summary>
        private Dictionary<IManagedInterface, PropertyGridControl> _interfacePropertyGridList;
        /// <summary>
        /// Filled lazily by RetrieveCameraDeviceInformation and emptied per camera in
        /// OnCameraUnselected. OnDeviceRemoval searches it by serial, so only cameras with cached
        /// information are released on removal.
        /// </summary>
        private Dictionary<IManagedCamera, DeviceInformation> _cameraDeviceInformationDictionary;
        /// <summary>
        /// Cache for RetrieveInterfaceDeviceInformation; entries are never removed here.
        /// </summary>
        private Dictionary<IManagedInterface, DeviceInformation> _interfaceDeviceInformationDictionary;
        /// <summary>
        /// System grid cache filled by AddSystemPropertyGrid, so selecting the system twice reuses
        /// one grid.
        /// </summary>
        private Dictionary<IManagedSystem, PropertyGridControl> _systemPropertyGridList;
        /// <summary>
        /// Cache for RetrieveSystemInformation, read for the feature window title when the system
        /// is selected.
        /// </summary>
        private Dictionary<IManagedSystem, DeviceInformation> _systemInformationDictionary;
        /// <summary>
        /// Last dynamic tool window the user brought forward; UpdateDynamicMenuItems activates it
        /// again after a rebuild, and OnCameraUnselected forgets it.
        /// </summary>
        private ToolWindow _lastlySelectedToolWindow;
        /// <summary>
        /// Tool windows built for dynamic dialogs; each window's Tag holds the camera it was last
        /// filled for, which OnCameraUnselected compares when destroying windows.
        /// </summary>
        private List<ToolWindow> _dynamicToolwindows;

        /// <summary>
        /// Shared by every device click. BackgroundWorker.RunWorkerAsync throws
        /// InvalidOperationException while IsBusy is true, which is why OnDeviceStartStopClicked
        /// checks IsBusy before starting it.
        /// </summary>
        private BackgroundWorker _camInitializationWorker;
        /// <summary>
        /// Does no work on its own thread; it only reports progress so the selection control is
        /// created on the UI thread and then wired up when the worker completes.
        /// </summary>
        private BackgroundWorker _camSelInitializationWorker;
        /// <summary>
        /// Scans the install folder for help files off the UI thread; it has no completion handler
        /// because each file is added as it is reported.
        /// </summary>
        private BackgroundWorker _helpMenuBuilder;
 		/// <summary>
 		/// Camera node map returned by Camera.Init, kept per camera so OnCameraSelected can hand it
 		/// to the streaming control; OnCameraUnselected disposes and removes it.
 		/// </summary>
 		private Dictionary<IManagedCamera, INodeMap> _nodeMaps;

        /// <summary>
        /// Time from construction to the end of Window_Loaded, shown by btn_timing_Click.
        /// </summary>
        private TimeSpan spanWindowLoad;
        /// <summary>
        /// This and the spans below hold only the most recent measurement, so the timing box
        /// describes the camera initialized last.
        /// </summary>
        private TimeSpan spanInit;
        private TimeSpan spanFeaturePropertyGridPopulation;
        private TimeSpan spanXMLGUIPopulation;
        private TimeSpan spanImageDrawingWindowPopulation;
        /// <summary>
        /// Start of the dialog extraction in factory_GUICompletedEventCallback, used to compute
        /// spanXMLGUIPopulation.
        /// </summary>
        private DateTime dateTimeGUIFactoryStart;
        /// <summary>
        /// Taken first in the constructor so the load time covers XAML loading, layout loading and
        /// system creation.
        /// </summary>
        private DateTime windowCreation;

        /// <summary>
        /// A pending request to start acquisition in the next streaming window. It is set when
        /// start/stop is clicked while the worker is busy, or when a camera without a window is
        /// double-clicked; OnCameraSelected reads and resets it.
        /// </summary>
        private bool _startStreaming;
        /// <summary>
        /// Events buffered by DoAppend while the window is a root appender; Window_Loaded replays
        /// them into the log viewer.
        /// </summary>
        private List<ManagedLoggingEventData> _spinViewEvents;
        private LogViewer _logView;
        /// <summary>
        /// Shared PersistentSettings instance loaded in Window_Loaded; grids, the selection control
        /// and the log viewer apply it, and the rendering menu handlers save it.
        /// </summary>
        private PersistentSettings _settings;
        /// <summary>
        /// Set by the reset-settings button; the files are deleted only in Window_Closing, after
        /// the layout has been saved.
        /// </summary>
        private bool _deleteCachedSettings;
        /// <summary>
        /// Starts true in the constructor and is cleared the first time PromptFeedbackWindow shows
        /// the survey, so one run prompts at most once.
        /// </summary>
        bool showFeedbackPrompt;
        const uint numOpenedToPromptFeedback = 7; // open 7 different cameras then close to prompt feedback

        /// <summary>
        /// Collects the messages of one initialization run. DoWork clears it and adds a heading,
        /// DoWork and the step 25 and 50 handlers append to it, and RunWorkerCompleted shows it.
        /// </summary>
        private StringBuilder _errorStringBuilder;
        /// <summary>
        /// Cleared by any failed step, including those in ProgressChanged that the worker itself
        /// never sees, so RunWorkerCompleted reports them as if the run had been cancelled.
        /// </summary>
        private bool _noError;

        // variables to handle layout serialization/deserialization
        static string dockSiteLayout;
        /// <summary>
        /// True only while LoadFromString runs; SaveLayout returns before writing while it is set,
        /// so a layout is never saved half-loaded.
        /// </summary>
        bool isLoadingLayout;
        /// <summary>
        /// One serializer for both loading and saving, created in the constructor before LoadLayout
        /// uses it.
        /// </summary>
        ActiproSoftware.Windows.Controls.Docking.Serialization.DockSiteLayoutSerializer layoutSerializer;
        /// <summary>
        /// ToolWindowsOnly applies to both load and save; document windows are created per camera
        /// in OnCameraSelected, and SaveLayout closes and destroys them before writing.
        /// </summary>
        private static ActiproSoftware.Windows.Controls.Docking.Serialization.DockSiteSerializationBehavior serializationBehavior
            = ActiproSoftware.Windows.Controls.Docking.Serialization.DockSiteSerializationBehavior.ToolWindowsOnly;

        /// <summary>
        /// Creates the window with its saved layout, the system instance with its removal events,
        /// and the workers that build the camera selection, the help menu and the panes of each
        /// selected device.
        /// </summary>
        public SpinView_WPF()
        {
            // Captured before anything else so Window_Loaded can report the full start-up time.
            windowCreation = DateTime.UtcNow;

            // The dock site raises its window events while the XAML and the layout load, and
            // their handlers look windows up here.
            _guiFactoryDictionary = new Dictionary<string, GUIFactory>();
            _propertyGridDictionaryForCameraFeatures = new Dictionary<string, PropertyGridControl>();
            _imageDrawingDictionary = new Dictionary<string, ImageDrawingControl>();
            _documentWindowDictionary = new Dictionary<DockingWindow, IManagedCamera>();
            _dynamicDialogList = new Dictionary<string, List<UserControl>>();
            _interfacePropertyGridList = new Dictionary<IManagedInterface, PropertyGridControl>();
            _cameraDeviceInformationDictionary = new Dictionary<IManagedCamera, DeviceInformation>();
            _interfaceDeviceInformationDictionary = new Dictionary<IManagedInterface, DeviceInformation>();
            _systemPropertyGridList = new Dictionary<IManagedSystem, PropertyGridControl>();
            _systemInformationDictionary = new Dictionary<IManagedSystem, DeviceInformation>();
            // Created here with the other maps, before any worker can add an entry.
            _nodeMaps = new Dictionary<IManagedCamera, INodeMap>();
            _dynamicToolwindows = new List<ToolWindow>();
            _errorStringBuilder = new StringBuilder();
            _spinViewEvents = new List<ManagedLoggingEventData>();
            // Allows the first qualifying camera close of this run to offer the survey.
            showFeedbackPrompt = true;

            // The window is a log4net appender: it keeps the events logged before its log viewer
            // exists, and Window_Loaded hands them on.
            log4net.Config.BasicConfigurator.Configure(this);

            // Runs after the appender is configured, so anything logged while the XAML loads is
            // captured in _spinViewEvents.
            InitializeComponent();

            // Progress reporting is what moves work onto the UI thread: BackgroundWorker raises
            // ProgressChanged on the thread that started it, so every control is created in
            // CamInitializationWorker_ProgressChanged.
            _camInitializationWorker = new BackgroundWorker();
            _camInitializationWorker.WorkerReportsProgress = true;
            _camInitializationWorker.DoWork += CamInitializationWorker_DoWork;
            _camInitializationWorker.ProgressChanged += CamInitializationWorker_ProgressChanged;
            _camInitializationWorker.RunWorkerCompleted += CamInitializationWorker_RunWorkerCompleted;

            // Its ProgressChanged and RunWorkerCompleted handlers create and wire up the camera
            // selection control on the UI thread.
            _camSelInitializationWorker = new BackgroundWorker();
            _camSelInitializationWorker.WorkerReportsProgress = true;
            _camSelInitializationWorker.DoWork += CamSelInitializationWorker_DoWork;
            _camSelInitializationWorker.ProgressChanged += CamSelInitializationWorker_ProgressChanged;
            _camSelInitializationWorker.RunWorkerCompleted += CamSelInitializationWorker_RunWorkerCompleted;

            // Only ProgressChanged is hooked because the menu items are added one report at a
            // time.
            _helpMenuBuilder = new BackgroundWorker();
            _helpMenuBuilder.WorkerReportsProgress = true;
            _helpMenuBuilder.DoWork += helpMenuBuilder_DoWork;
            _helpMenuBuilder.ProgressChanged += helpMenuBuilder_ProgressChanged;

            // Needs to exist before LoadLayout below, which calls LoadFromString on it.
            layoutSerializer = new ActiproSoftware.Windows.Controls.Docking.Serialization.DockSiteLayoutSerializer { SerializationBehavior = serializationBehavior };

            // Creates the system instance and its removal listeners; on failure it shows a message
            // and _system stays null.
            RegisterEvents();
            // Runs after InitializeComponent because the layout is applied to the dockSite defined
            // in XAML; a missing or unreadable file leaves the XAML layout as it is.
            LoadLayout(GetLayoutPath());
        }

        /// <summary>
        /// Returns true only if every name resolves to an available IValue node in the device node
        /// map, the transport-layer device node map or the stream node map, tried in that order. An
        /// empty list returns true without checking, and any exception returns false.
        /// </summary>
        bool isAllNodesOnCamera(IManagedCamera cam, List<String> nodenames)
        {
            // Checking for nodes by "pulling" them with known names.
            // Note that this can be pretty slow, so it's worth checking only
            // a few nodenames to validate.
            bool camNotInitializedPriorToSearch = false;

            // Node availability is read from an initialized camera, so an uninitialized one is
            // initialized here and de-initialized again in the finally block.
            if (!cam.IsInitialized())
            {
                // need to init to check nodes (accurately).  So then need to deinit after
                cam.Init();
                // Remembers that this method owns the initialization, so the camera is left
                // initialized when the caller had already initialized it.
                camNotInitializedPriorToSearch = true;
            }
            try
            {
                // All three maps are fetched once up front; a node found in any of them counts as
                // present.
                INodeMap camNodemap    = cam.GetNodeMap();
                INodeMap tldevNodemap  = cam.GetTLDeviceNodeMap();
                INodeMap stlstrmNodmep = cam.GetTLStreamNodeMap();

                // Stops at the first missing name, so with names A, B, C and B missing, C is never
                // looked up.
                for (int inodes = 0; inodes < nodenames.Count; ++inodes)
                {
                    log.Debug(string.Format("Looking for nodename {0}", nodenames.ElementAt(inodes)));

                    // A node that exists but reports IsAvailable false counts as missing, so the
                    // next map is tried.
                    IValue node = camNodemap.GetNode<IValue>(nodenames.ElementAt(inodes));
                    if (node != null && node.IsAvailable)
                        continue;

                    node = tldevNodemap.GetNode<IValue>(nodenames.ElementAt(inodes));
                    if (node != null && node.IsAvailable)
                    {
                        continue;
                    }

                    // Last chance for this name; if the stream map also lacks it, the loop falls
                    // through to return false.
                    node = stlstrmNodmep.GetNode<IValue>(nodenames.ElementAt(inodes));
                    if (node != null && node.IsAvailable)
                    {
                        continue;
                    }

                    // if here, didn't find node "inodes" in above checks - and with node not found, do not load associated dialog
                    return false;
                }

                // Reached only when the loop found every name, or when the list was empty.
                return true;
            }
            catch(Exception )
            {
                // Errors while fetching maps or nodes count as missing nodes, so the caller simply
                // skips the dialog.
                return false;
            }
            finally
            {
                // The finally block also runs after both return statements above, so the camera is
                // restored however the search ended.
                try
                {
                    // if camera wasn't init'd on start of function, then don't leave it initialized
                    if (camNotInitializedPriorToSearch)
                    {
                        // Only undoes an Init made by this method; a DeInit failure is logged and
                        // never replaces the result.
                        cam.DeInit();
                    }
                }
                catch (Exception e)
                {
                    log.Warn("Could not deinit camera after node search");
                }
            }
        }


        /// <summary>
        /// Data member for exposing IsStreaming via property
        /// </summary>
        public bool IsStreaming
        {
            // Read by XAML bindings that enable or disable controls depending on whether
            // acquisition is running.
            get
            {
                return _isStreaming;
            }
            set
            {
                // Raises PropertyChanged only on a real change, so repeated writes of the same
                // value, as in DockSite_WindowClosed, cause no extra UI updates.
                if (value != _isStreaming)
                {
                    _isStreaming = value;
                    NotifyPropertyChanged("IsStreaming");
                }
            }
        }

        /// <summary>
        /// Helper function to notify UI elements of data-model changes.
        /// </summary>
        /// <param name="propertyName"></param>
        protected void NotifyPropertyChanged(String propertyName)
        {
            // With no subscribers the event field is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raised by NotifyPropertyChanged; the window implements INotifyPropertyChanged so
        /// bindings can follow IsStreaming.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// log4net calls this for every event while the window is a root appender. The event is
        /// converted into a Spinnaker logging event and buffered for the log viewer, which does not
        /// exist until Window_Loaded.
        /// </summary>
        public void DoAppend(log4net.Core.LoggingEvent loggingEvent)
        {
            StackTrace stackTrace = null;
            // A stack trace is built only when the event carries an exception; otherwise null is
            // passed on.
            if (loggingEvent.ExceptionObject != null)
            {
                stackTrace = new StackTrace(loggingEvent.ExceptionObject);
            }

            // The source is always "SpinnakerNETGUI", and the log4net level is mapped by
            // ToSpinnakerLoggingLevel.
            ManagedLoggingEventData spinEvent = new ManagedLoggingEventData(loggingEvent.MessageObject.ToString(),
                                                                            "SpinnakerNETGUI",
                                                                            ToSpinnakerLoggingLevel(loggingEvent.Level),
                                                                            loggingEvent.TimeStamp,
                                                                            loggingEvent.LoggerName,
                                                                            stackTrace,
                                                                            loggingEvent.Domain,
                                                                            loggingEvent.ExceptionObject);

            // Appended in arrival order, which is the order Window_Loaded replays them in.
            _spinViewEvents.Add(spinEvent);
        }

        /// <summary>
        /// Maps log4net levels by equality; All and any level not listed, such as custom ones,
        /// become LogLevelNotSet.
        /// </summary>
        private ManagedLoggingLevel ToSpinnakerLoggingLevel(log4net.Core.Level level)
        {
            if (level == log4net.Core.Level.Off) return ManagedLoggingLevel.LogLevelOff;
            else if (level == log4net.Core.Level.Fatal) return ManagedLoggingLevel.LogLevelFatal;
            else if (level == log4net.Core.Level.Alert) return ManagedLoggingLevel.LogLevelAlert;
            else if (level == log4net.Core.Level.Critical) return ManagedLoggingLevel.LogLevelCritical;
            else if (level == log4net.Core.Level.Error) return ManagedLoggingLevel.LogLevelError;
            else if (level == log4net.Core.Level.Warn) return ManagedLoggingLevel.LogLevelWarn;
            else if (level == log4net.Core.Level.Notice) return ManagedLoggingLevel.LogLevelNotice;
            else if (level == log4net.Core.Level.Info) return ManagedLoggingLevel.LogLevelInfo;
            else if (level == log4net.Core.Level.Debug) return ManagedLoggingLevel.LogLevelDebug;
            else if (level == log4net.Core.Level.All) return ManagedLoggingLevel.LogLevelNotSet;
            else return ManagedLoggingLevel.LogLevelNotSet;
        }

        /// <summary>
        /// Runs on the UI thread once for each file the worker found, so menu order follows the
        /// order of checks in helpMenuBuilder_DoWork.
        /// </summary>
        private void helpMenuBuilder_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // The user state is always a MenuBuilderHelper here because DoWork reports nothing
                // else.
                MenuBuilderHelper helper = (MenuBuilderHelper)e.UserState;

                // Only the programmer's guide sets this, placing a separator between the API
                // references and the guide pages.
                if (helper.SeparatorRequired)
                {
                    btn_documentation.Items.Add(new Separator());
                }

                MenuItem menuItem = new MenuItem();
                menuItem.Header = helper.FileName;
                // The lambda captures this call's copy of the struct, so each item opens its own
                // file.
                menuItem.Click += delegate (object o, RoutedEventArgs arg)
                {
                    Process.Start(helper.FilePath);
                };
                menuItem.ToolTip = helper.FileName;

                btn_documentation.Items.Add(menuItem);
            }
            catch (Exception e1)
            {
                // A failure while building one item is logged and skipped; the remaining reports
                // still add their items.
                log.Debug("Problem creating help menu item.", e1);
            };
        }

        /// <summary>
        /// Reads the install folder from the Spinnaker key under HKEY_LOCAL_MACHINE\SOFTWARE and
        /// reports each known documentation file that exists. If the key or the doc folder is
        /// missing, the documentation button is collapsed instead. It runs on a worker thread, so
        /// visibility changes go through Dispatcher.Invoke.
        /// </summary>
        private void helpMenuBuilder_DoWork(object sender, DoWorkEventArgs e)
        {
            // Needed for ReportProgress, which hands each found file to the UI thread.
            BackgroundWorker worker = sender as BackgroundWorker;

            RegistryKey localMachine = Registry.LocalMachine;
            // OpenSubKey returns null when the key is absent, which the next check turns into a
            // hidden button.
            RegistryKey sdKey = localMachine.OpenSubKey("SOFTWARE\\VALVOBEX Systems, Inc.\\Spinnaker");

            if (sdKey == null)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    // this may happen in cases where any of Spinnaker documentation isn't installed
                    this.btn_documentation.Visibility = Visibility.Collapsed;
                }));
                return;
            }

            // A missing InstallDir value casts to null, and the concatenation below then yields
            // just "\doc", which the Directory.Exists check tests like any other path.
            string installDir = (string)sdKey.GetValue("InstallDir");

            installDir += "\\doc";

            // The key can exist without documentation installed, so the folder itself is checked
            // too.
            if (!Directory.Exists(installDir))
            {
                // this may happen in cases where any of Spinnaker documentation isn't installed
                Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    this.btn_documentation.Visibility = Visibility.Collapsed;
                }));
                return;
            }

            // Add C API Help
            string cApiHelpPath = installDir + "\\C\\Spinnaker C API Documentation.chm";
            // Each file below is reported only if it exists, so a partial install shows just the
            // entries it has.
            if (File.Exists(cApiHelpPath))
            {
                MenuBuilderHelper helper = new MenuBuilderHelper();
                helper.SeparatorRequired = false;
                helper.FileName = "Spinnaker C API Documentation";
                helper.FilePath = cApiHelpPath;
                worker.ReportProgress(0, helper);
            }

            // Add C++ API Help
            string cPlusPlusApiHelpPath = installDir + "\\C++\\Spinnaker C++ API Documentation.chm";
            // Same pattern for the C++ reference, which sits in the same menu group without a
            // separator.
            if (File.Exists(cPlusPlusApiHelpPath))
            {
                MenuBuilderHelper helper = new MenuBuilderHelper();
                helper.SeparatorRequired = false;
                helper.FileName = "Spinnaker C++ API Documentation";
                helper.FilePath = cPlusPlusApiHelpPath;
                worker.ReportProgress(0, helper);
            }

            // Add Managed API Help
            string managedApiHelpPath = installDir + "\\Managed\\Spinnaker Managed API Documentation.chm";
            // Last of the three API references; the entry after it starts a new group.
            if (File.Exists(managedApiHelpPath))
            {
                MenuBuilderHelper helper = new MenuBuilderHelper();
                helper.SeparatorRequired = false;
                helper.FileName = "Spinnaker Managed API Documentation";
                helper.FilePath = managedApiHelpPath;
                worker.ReportProgress(0, helper);
            }

            // Add C++ Deep Development Guide
            string deepHelpPath = installDir + "\\C++\\html\\_programmer_guide.html";
            // The only entry with SeparatorRequired true, so a separator appears before it when it
            // exists.
            if (File.Exists(deepHelpPath))
            {
                MenuBuilderHelper helper = new MenuBuilderHelper();
                helper.SeparatorRequired = true;
                helper.FileName = "Spinnaker Programmer's Guide";
                helper.FilePath = deepHelpPath;
                worker.ReportProgress(0, helper);
            }

            // Add Comparison Guide
            string comparisonPath = installDir + "\\C++\\html\\_fly_capture2_comparison.html";
            // Lives in the same html folder as the programmer's guide.
            if (File.Exists(comparisonPath))
            {
                MenuBuilderHelper helper = new MenuBuilderHelper();
                helper.SeparatorRequired = false;
                helper.FileName = "FlyCapture2/Spinnaker Feature Comparisons";
                helper.FilePath = comparisonPath;
                worker.ReportProgress(0, helper);
            }

            // Add SpinView Getting Started Guide
            string spinViewGettingStartedPath = installDir + "\\C++\\html\\index.html";
            // Reuses the C++ html folder's index page as the getting started entry.
            if (File.Exists(spinViewGettingStartedPath))
            {
                MenuBuilderHelper helper = new MenuBuilderHelper();
                helper.SeparatorRequired = false;
                helper.FileName = "SpinView Getting Started";
                helper.FilePath = spinViewGettingStartedPath;
                worker.ReportProgress(0, helper);
            }

            // Add VALVOBEX Camera Getting Started Guide
            string gettingStartedPath = installDir + "\\VALVOBEX Camera Getting Started.html";
            // Sits directly in the doc folder, not in a language subfolder.
            if (File.Exists(gettingStartedPath))
            {
                MenuBuilderHelper helper = new MenuBuilderHelper();
                helper.SeparatorRequired = false;
                helper.FileName = "VALVOBEX Camera Getting Started";
                helper.FilePath = gettingStartedPath;
                worker.ReportProgress(0, helper);
            }
        }

        /// <summary>
        /// Common dialog for when a device is selected in GUI. This function initializes default GUI dialogs and populates the lists for GUIFactory.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CamInitializationWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The progress number is a step code, not a percentage. DoWork reports 0, then 20 or
            // 25, then 50 or 52, then 53 for a camera; 55, 58 or 60 for an interface, nothing or
            // the system. The user state is a camera, a helper, an interface or nothing, depending
            // on the step.
            switch (e.ProgressPercentage)
            {
                // initialize screen
                case (0):
                    // The wait cursor stays until RunWorkerCompleted or OnCameraSelected's finally
                    // block clears it.
                    Mouse.OverrideCursor = Cursors.Wait;

                    // Disabled while loading; UpdateDynamicMenuItems enables it again when the
                    // chosen camera has dialogs.
                    DynamicDialogMenu.IsEnabled = false;
                    this.featureWindow.Content = null;

                    // Placeholder shown until a later step puts a property grid in the feature
                    // window.
                    var splashLabel = new Label();
                    splashLabel.Content = "Please wait...";
                    this.featureWindow.Content = splashLabel;

                    break;

                // case for device already initialized
                case (20):
                    {
                        // Step 20 means a grid already exists for this serial, so it is shown
                        // without touching the camera; a missing grid leaves the content null.
                        ManagedCamera cam = (ManagedCamera)e.UserState;
                        log.Debug($"[SN:{RetrieveDeviceSerial(cam)}] Device Selected");

                        PropertyGridControl propertyGrid = null;

                        this._propertyGridDictionaryForCameraFeatures.TryGetValue(RetrieveDeviceSerial(cam), out propertyGrid);
                        this.featureWindow.Content = (propertyGrid);
                        // Both lookups go through the device information cache, filling it on
                        // first use.
                        this.featureWindow.Title = $"{RetrieveCameraDeviceInformation(_currentlySelectedCamera).DeviceModelName} {RetrieveCameraDeviceInformation(_currentlySelectedCamera).DeviceSerialNumber}";
                        this.featureWindow.Header = "Features";

                        break;
                    }

                // populate for un-initialized device
                case (25):
                    {
                        // Step 25 follows a fresh Camera.Init in DoWork and builds the feature
                        // grid on the UI thread.
                        ManagedCamera cam = (ManagedCamera)e.UserState;
                        log.Debug($"[SN:{RetrieveDeviceSerial(cam)}] Device Selected");

                        // create property grid, assemble; this can take a little time
                        var propertyGrid = new PropertyGridControl();

                        // Start of the interval stored in spanFeaturePropertyGridPopulation.
                        DateTime dateTimeBefore30 = DateTime.UtcNow;

                        // take the ManagedCamera pointer we got and call the connect function on the property grid
                        try
                        {
                            // Connect reads the camera's features into the grid, so it is the slow
                            // part of this step.
                            propertyGrid.Connect(cam);

                            // apply settings from persistent settings
                            propertyGrid.ApplySettings(this._settings);
                        }
                        catch (Exception err)
                        {
                            // continue where camera reports error even if it lacked features expected (e.g. openCV cams not providing Device Link speed features, non-blocking
                            // error should not prevent continued SpinView operation with that camera)
                            _errorStringBuilder.AppendLine("[Device propertyGrid]");
                            _errorStringBuilder.AppendLine(err.Message);
                            _errorStringBuilder.AppendLine();
                            _noError = false;
                            // Leaves the switch without storing the grid, so nothing under this
                            // serial marks the camera as having a grid. The worker keeps reporting
                            // 50 and 53 because it cannot see _noError, and RunWorkerCompleted
                            // then shows the collected message.
                            break;
                        }

                        spanFeaturePropertyGridPopulation = DateTime.UtcNow - dateTimeBefore30;
                        log.Debug($"[SN:{cam.DeviceSerialNumber}] Populating feature treeview took: {spanFeaturePropertyGridPopulation.TotalMilliseconds} ms");

                        // Replaces any grid stored under the same serial, so Add below cannot
                        // throw on a duplicate key.
                        if (this._propertyGridDictionaryForCameraFeatures.ContainsKey(RetrieveDeviceSerial(_currentlySelectedCamera)))
                        {
                            this._propertyGridDictionaryForCameraFeatures.Remove(RetrieveDeviceSerial(_currentlySelectedCamera));
                        }
                        // Keyed by the current camera's serial, which DoWork set to this same
                        // camera before reporting step 25.
                        this._propertyGridDictionaryForCameraFeatures.Add(RetrieveDeviceSerial(_currentlySelectedCamera), propertyGrid);
                        this.featureWindow.Title = $"{RetrieveCameraDeviceInformation(_currentlySelectedCamera).DeviceModelName} {RetrieveCameraDeviceInformation(_currentlySelectedCamera).DeviceSerialNumber}";
			this.featureWindow.Header = "Features";

			break;
                    }

                // populate GUI factory and save dictionary
                case (50):
                    {
                        // Step 50 runs only when no factory exists for this serial, checked in
                        // DoWork.
                        var cam = (ManagedCamera)e.UserState;

                        // create GUI and dictionaries and save instances
                        GUIFactory factory = new GUIFactory();

                        // register GUI's event hook to capture dialog creation event
                        factory.GUICreationCompletedEventCallback += factory_GUICompletedEventCallback;

                        // call the connect function on the GUI library with the created camera and the desired dialog
                        try
                        {
                            factory.ConnectGUILibrary(cam, "");
                        }
                        catch (Exception err)
                        {
                            // continue where camera reports error even if it lacked features expected (e.g. openCV cams not providing Device Link speed features, non-blocking
                            // error should not prevent continued SpinView operation with that camera)
                            _errorStringBuilder.AppendLine("[GUI Factory]");
                            _errorStringBuilder.AppendLine(err.Message);
                            _errorStringBuilder.AppendLine();
                            _noError = false;
                            // The factory is dropped, not stored, so no dialogs are built for this
                            // camera and _noError makes RunWorkerCompleted report it.
                            break;
                        }

                        // DoWork reports 50 only when the serial has no factory, so this Add
                        // normally meets a new key.
                        _guiFactoryDictionary.Add(RetrieveDeviceSerial(cam), factory);

                        break;
                    }

                // Dialog factory has been populated and stored in dictionary for GUI factory.
                // Restore all the stored tool windows if there are any otherwise assign one and initialize it.
                case (52):
                    {
                        // Step 52 means the factory and its dialogs already exist. The dialog menu
                        // and tool windows are rebuilt from the stored list, and the camera's
                        // document window is brought forward.
                        var cam = (ManagedCamera)e.UserState;
                        if (cam != null)
                        {
                            UpdateDynamicMenuItems(cam);

                            // Only a camera with a streaming window has an entry here; one that
                            // was initialized but never streamed skips the activation.
                            if (_documentWindowDictionary.ContainsValue(cam))
                            {
                                foreach (KeyValuePair<DockingWindow, IManagedCamera> pair in _documentWindowDictionary)
                                {
                                    // Stops at the first window of this camera; the skip flag
                                    // keeps DockSite_WindowActivated from repeating the selection
                                    // work during Activate.
                                    if (pair.Value != null && pair.Value == cam)
                                    {
                                        // Change current docking window's title
                                        _skipDocumentWindowEvent = true;

                                        // Restart the dynamic windows from last known state
                                        pair.Key.Activate();

                                        _skipDocumentWindowEvent = false;
                                        break;
                                    }
                                }
                            }

                        }
                        break;
                    }

                // case for creating our new streaming window
                case (53):
                    {
                        // Step 53 always comes last for a camera and carries the whole helper, so
                        // the start-streaming choice reaches OnCameraSelected.
                        var helper = (CameraInitializationHelper)e.UserState;
                        var args = helper.Args;

                        var cam = args.Camera;
                        if (cam != null)
                        {
                            // Passing true for createStreamingWindow means a camera without a
                            // control always gets a new document window; one that has a control
                            // just gets its window activated.
                            OnCameraSelected(cam, true, args.Interface, helper.StartStreaming);
                        }

                        break;
                    }

                // interface was clicked on
                case (55):
                    {
                        // Step 55: the interface becomes the selection and its grid is shown,
                        // built first through OnInterfaceSelected when it has none.
                        var interfaceObject = (ManagedInterface)e.UserState;
                        _currentlySelectedCamera = null;
                        _currentlySelectedInterface = interfaceObject;

                        PropertyGridControl propertyGrid = null;
                        // A grid built on an earlier click is reused as it stands.
                        _interfacePropertyGridList.TryGetValue(interfaceObject, out propertyGrid);
                        if (propertyGrid != null)
                        {
                            this.featureWindow.Content = (propertyGrid);
                            this.featureWindow.Title = $"{RetrieveInterfaceDeviceInformation(interfaceObject).InterfaceDisplayName}";
                            this.featureWindow.Activate();
                        }
                        else
                        {
                            // OnInterfaceSelected stores the grid but does not display it, so it
                            // is looked up again right after.
                            OnInterfaceSelected(interfaceObject);
                            PropertyGridControl prop;
                            this._interfacePropertyGridList.TryGetValue(interfaceObject, out prop);
                            if (prop != null)
                            {
                                this.featureWindow.Content = (prop);
                                this.featureWindow.Title = $"{RetrieveInterfaceDeviceInformation(interfaceObject).InterfaceDisplayName}";
                                this.featureWindow.Header = "Features";
                            }
                            else
                            {
                                // Reached when grid creation failed, which OnInterfaceSelected
                                // only logs.
                                this.featureWindow.Content = null;
                                this.featureWindow.Title = "Interface";
                            }
                            this.featureWindow.Activate();
                        }

                        // A null camera has no dialog list, so every camera tool window is closed
                        // and the dialog menu disabled.
                        UpdateDynamicMenuItems(null);
                        break;
                    }

                // case of nothing is selected
                case (58):
                    {
                        // Step 58: nothing is selected, so both selections and the feature window
                        // are cleared.
                        this.featureWindow.Content = null;
                        _currentlySelectedCamera = null;
                        _currentlySelectedInterface = null;

                        this.featureWindow.Content = null;
                        this.featureWindow.Title = "Device";
                        break;
                    }

                // case for system selection
                case (60):
                    {
                        // Step 60: the system grid replaces whatever was shown, after both
                        // selections are cleared.
                        _currentlySelectedCamera = null;
                        _currentlySelectedInterface = null;
                        this.featureWindow.Content = null;
                        this.featureWindow.Title = "System";
                        AddSystemPropertyGrid();
                        break;
                    }
            }
        }

        /// <summary>
        /// Creates and or populates the system property grid.
        /// </summary>
        private void AddSystemPropertyGrid()
        {
            // Reads _system, so a failed system creation in RegisterEvents leads to the null
            // branch below.
            ManagedSystem systemObject = _system;
            // A fresh grid is built every call; it is replaced by the cached one when the system
            // already has one, and otherwise connected and cached.
            PropertyGridControl systemGrid = new PropertyGridControl();
            var nodeMaps = new List<INodeMap>();
            // The early return below still passes through the finally block, so the cursor is
            // always reset.
            try
            {
                if (systemObject == null)
                {
                    this.featureWindow.Content = null;
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                // Check if this system tree is already created
                bool bFound = false;
                // The ContainsKey test and the TryGetValue result must both hold for the cached
                // grid to be used.
                if (_systemPropertyGridList.ContainsKey(systemObject))
                {
                    bFound = _systemPropertyGridList.TryGetValue(systemObject, out systemGrid);
                }
                if (!bFound)
                {
                    // Create and store the grid and nodemap
                    var nodMap = systemObject.GetTLNodeMap();
                    // Connect takes a list of node maps; here it holds only the system
                    // transport-layer map.
                    nodeMaps.Add(nodMap);
                    systemGrid.Connect(nodeMaps);

                    // apply settings from persistent settings
                    systemGrid.ApplySettings(_settings);

                    // Cached per system object, so a later selection shows the same grid without
                    // reconnecting.
                    _systemPropertyGridList.Add(systemObject, systemGrid);
                }
                this.featureWindow.Content = (systemGrid);
                // The title comes from the cached system information's InterfaceID.
                this.featureWindow.Title = $"{RetrieveSystemInformation(systemObject).InterfaceID}";
                this.featureWindow.Activate();
            }
            catch (Exception ex)
            {
                // Failures are only logged; the feature window keeps whatever it showed before.
                log.Error(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        ///<summary>
        ///This function updates the GUI upon entry if for example the tool window is closed and then re-opened. This will update the dynamic tool window.
        ///This function also updates the GUI when a new dialog is created by the GUI callback even being hooked in.
        ///</summary>
        /// <param name="cam"></param>
        /// <param name="factory"></param>
        internal void factory_GUICompletedEventCallback(IManagedCamera cam, GUIFactory factory)
        {
            // Runs the whole body synchronously on the UI thread: each factory dialog is a Window
            // whose first child control is moved out and kept for a tool window. The stored list
            // is rebuilt, the tool windows are refreshed, and the camera's grid is put back in the
            // feature window.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                // Removing the old list first lets the Add below succeed when the factory reports
                // more than once for the same camera.
                if (_dynamicDialogList.ContainsKey(RetrieveDeviceSerial(cam)))
                {
                    _dynamicDialogList.Remove(RetrieveDeviceSerial(cam));
                }

                dateTimeGUIFactoryStart = DateTime.UtcNow;
                // A null list leaves an empty dialog collection for the camera, which still gets
                // stored below.
                List<string> dialogList = factory.GetDialogNameList();
                List<UserControl> dynamic = new List<UserControl>();

                if (dialogList != null)
                {
                    foreach (string dialogName in dialogList)
                    {
                        // Any exception while extracting one dialog is swallowed by the empty
                        // catch, so that dialog is skipped and the rest continue.
                        try
                        {
                            Window dynDialog = factory.GetDialogByName(dialogName);
                            if (dynDialog == null)
                            {
                                continue;
                            }

                            // Dialogs that list required nodes are loaded only when
                            // isAllNodesOnCamera finds every one; an empty list skips the check.
                            List<string> nodenameslist = factory.GetDialogRequiredNodes(dialogName);

                            if (nodenameslist.Count > 0)
                            {
                                if (!isAllNodesOnCamera(cam, nodenameslist))
                                {
                                    log.Debug($"[Dialog {dialogName} not loaded due to missing one or more nodes from {string.Join("; ", nodenameslist)} ]");

                                    continue;
                                }
                            }

                            // Owning the dialog window keeps it tied to the main window while its
                            // content is borrowed.
                            dynDialog.Owner = this;

                            var tag = (string)dynDialog.Tag;

                            // Get the user controls from its window
                            var content = dynDialog.Content as DockPanel;
                            if (content == null)
                            {
                                continue;
                            }

                            // Takes the panel's first child; an empty panel throws here and the
                            // dialog is skipped by the catch.
                            var myuserControl = content.Children[0] as UserControl;
                            // A WPF element can have only one logical parent, so the control is
                            // detached from its panel and window before a ScrollViewer can host
                            // it.
                            content.Children.Clear();
                            dynDialog.Content = null;

                            if (myuserControl == null)
                            {
                                continue;
                            }
                            // The dialog title becomes the Tag, which UpdateDynamicMenuItems uses
                            // as menu header and as the tool window header to match on.
                            myuserControl.Tag = dynDialog.Title;

                            // Sized from the dock site so the control fills the tool window it is
                            // placed in.
                            myuserControl.Width = this.dockSite.Width;
                            myuserControl.Height = this.dockSite.Height;

                            if (myuserControl != null)
                            {
                                dynamic.Add(myuserControl);
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // Stored even when empty, so the camera then counts as having a dialog list with
                // no entries.
                _dynamicDialogList.Add(RetrieveDeviceSerial(cam), dynamic);

                // Restart the dynamic windows from last known state
                UpdateDynamicMenuItems(cam);

                // Brings a tool window titled "Settings" to the front when one exists; the first
                // match wins.
                foreach (ToolWindow window in _dynamicToolwindows)
                {
                    if ((string)window.Header == "Settings")
                    {
                        window.IsSelected = true;
                        break;
                    }
                }

                // A grid can be missing when step 25 failed, which is only logged here.
                PropertyGridControl propertyGridControl = null;
                this._propertyGridDictionaryForCameraFeatures.TryGetValue(RetrieveDeviceSerial(cam), out propertyGridControl);

                if (propertyGridControl != null)
                {
                    this.featureWindow.Content = (propertyGridControl);
                }
                else
                {
                    log.Debug($"[SN:{RetrieveDeviceSerial(cam)}] Failed to retrieve camera features window.");
                }

                // Interval since dateTimeGUIFactoryStart, shown later by btn_timing_Click.
                spanXMLGUIPopulation = DateTime.UtcNow - dateTimeGUIFactoryStart;
                log.Debug($"[SN:{RetrieveDeviceSerial(cam)}] Creating XML GUI took: {spanXMLGUIPopulation.TotalMilliseconds} ms");
            }));
        }

        /// <summary>
        /// Destroys the GUI properties when a camera is un-selected and disposes the GUI libraries.
        /// </summary>
        /// <param name="camera"></param>
        private void OnCameraUnselected(IManagedCamera camera)
        {
            // The unselect path can run before Window_Loaded has set _settings, for example on an
            // early device removal, so the shared instance is fetched here.
            if (this._settings == null)
            {
                this._settings = PersistentSettings.Instance;
            }

            //
            // Retrieve DeviceInformation
            //
            DeviceInformation devInfo = null;
            // Uses the cached information when present; otherwise it reads the device node map
            // directly without caching, which is enough to get the serial for the lookups below.
            _cameraDeviceInformationDictionary.TryGetValue(camera, out devInfo);
            if (devInfo == null)
            {
                devInfo = new DeviceInformation(camera.GetTLDeviceNodeMap());
            }

            // After this log, the feedback survey is offered only when exactly one document window
            // remains, meaning the last streaming window is about to close. All the removal work
            // then runs synchronously on the UI thread through Dispatcher.Invoke.
            log.Debug($"[SN:{devInfo.DeviceSerialNumber}] Un-selecting Device");

            // Check if it is time to prompt user for feedback survey on close
            if (_documentWindowDictionary.Count == 1) {
              // currently 1 window, meaning it will get closed shortly during the unselect function here
              PromptFeedbackWindow();
            }

            // Execute removal on UI thread
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                //
                // Release and remove property grid from dictionary for camera features
                //
                PropertyGridControl propertyGridControl = null;
                // The feature window is cleared only when it shows this camera's grid or no grid
                // at all, so another camera's features stay on screen.
                if (this._propertyGridDictionaryForCameraFeatures.TryGetValue(devInfo.DeviceSerialNumber,
                                                                              out propertyGridControl))
                {
                    PropertyGridControl feature = this.featureWindow.Content as PropertyGridControl;
                    if (feature == null || feature == propertyGridControl)
                    {
                        this.featureWindow.Title = "Features";
                        this.featureWindow.Content = null;
                    }

                    // Disconnect releases the grid's hold on the camera's nodes before the camera
                    // is de-initialized further down.
                    propertyGridControl.Disconnect();
                    this._propertyGridDictionaryForCameraFeatures.Remove(devInfo.DeviceSerialNumber);
                }

                //
                // Release and remove image drawing controls
                //
                ImageDrawingControl drawingControl;
                // Acquisition stops before disconnecting, and the control is disposed only after
                // leaving the dictionary, so no other handler finds a disposed control.
                if (_imageDrawingDictionary.TryGetValue(devInfo.DeviceSerialNumber, out drawingControl))
                {
                    drawingControl.Stop();
                    drawingControl.Disconnect();
                    _imageDrawingDictionary.Remove(devInfo.DeviceSerialNumber);

                    drawingControl.Dispose();
                }

                // Forgets the remembered tab, which may belong to this camera's tool windows about
                // to be destroyed.
                _lastlySelectedToolWindow = null;

                //
                // Release dynamic dialogs and remove from dictionary
                //
                List<UserControl> customControlList;
                // Each dialog control is disconnected through ICameraControl; a control of another
                // type throws on the cast, and that failure is logged per control without stopping
                // the others.
                if (this._dynamicDialogList.TryGetValue(devInfo.DeviceSerialNumber, out customControlList))
                {
                    foreach (UserControl customControl in customControlList)
                    {
                        try
                        {
                            if (customControl != null)
                            {
                                var dynamicUI = (ICameraControl)customControl;
                                if (dynamicUI != null)
                                {
                                    dynamicUI.Disconnect();
                                }
                            }
                        }
                        catch (Exception err)
                        {
                            log.Warn($"Control not found.", err);
                        }
                    }

                    // Removed before the tool windows are destroyed, so the emptiness check below
                    // sees the list without this camera.
                    this._dynamicDialogList.Remove(devInfo.DeviceSerialNumber);

                    // Remove all related windows from this dialogs
                    try
                    {
                        // Windows are collected first and removed afterwards, because removing
                        // from a List while enumerating it with foreach throws
                        // InvalidOperationException.
                        List<ToolWindow> deleteTool = new List<ToolWindow>();
                        foreach (ToolWindow window in this._dynamicToolwindows)
                        {
                            var tool = window;
                            // Matches tool windows whose Tag is this camera;
                            // UpdateDynamicMenuItems stores the camera there when it fills a
                            // window.
                            if ((ManagedCamera)tool.Tag == camera)
                            {
                                if (tool.Content != null)
                                {
                                    // Tool window content is always a ScrollViewer built by
                                    // UpdateDynamicMenuItems; emptying it frees the dialog control
                                    // from its parent.
                                    var scrollViewer = tool.Content as ScrollViewer;
                                    scrollViewer.Content = null;
                                }

                                tool.Content = (null);
                                tool.Destroy();

                                deleteTool.Add(tool);
                            }
                        }

                        foreach (var window in deleteTool)
                        {
                            var tool = window;
                            try
                            {
                                this._dynamicToolwindows.Remove(tool);
                            }
                            catch (Exception err)
                            {
                                log.Warn($"Window not found.", err);
                            }
                        }

                        // When no camera has a dialog list left, the menu is emptied and disabled.
                        if (this._dynamicDialogList.Count == 0)
                        {
                            this.DynamicDialogMenu.Items.Clear();
                            this.DynamicDialogMenu.IsEnabled = false;
                        }
                    }
                    catch (Exception err)
                    {
                        log.Warn(err);
                    }
                }

                //
                // Remove the document windows associated with the cameras
                //
                try
                {
                    // The WindowClosed handler is detached around each Close so
                    // DockSite_WindowClosed does not call back into this method for the same
                    // camera. The entry is removed after the loop because changing a Dictionary
                    // during enumeration throws.
                    DockingWindow closeWindow = null;
                    foreach (KeyValuePair<DockingWindow, IManagedCamera> pair in _documentWindowDictionary)
                    {
                        if (pair.Value == camera)
                        {
                            if (pair.Key != null)
                            {
                                this.dockSite.WindowClosed -= DockSite_WindowClosed;
                                pair.Key.Close();
                                closeWindow = pair.Key;
                                this.dockSite.WindowClosed += DockSite_WindowClosed;
                            }
                        }
                    }

                    if (closeWindow != null)
                    {
                        this._documentWindowDictionary.Remove(closeWindow);
                    }
                }
                catch (Exception err)
                {
                    log.Warn(err);
                }

                //
                // Release and remove GUI factory from dictionary
                //
                GUIFactory factory;
                // Disconnecting the GUI library releases the factory's own connection to the
                // camera before DeInit.
                if (this._guiFactoryDictionary.TryGetValue(devInfo.DeviceSerialNumber, out factory))
                {
                    factory.DisconnectGUILibrary();
                    factory = null;
                    this._guiFactoryDictionary.Remove(devInfo.DeviceSerialNumber);
                }

                // Remove device information from pool
                if (this._cameraDeviceInformationDictionary.ContainsKey(camera))
                {
                    // Dropping the cached information means OnDeviceRemoval can no longer find
                    // this camera.
                    this._cameraDeviceInformationDictionary.Remove(camera);
                }

                // Release instance of camera
                if (_currentlySelectedCamera == camera)
                {
                    // Cleared only when this camera was the selection; a different selected camera
                    // is untouched.
                    _currentlySelectedCamera = null;
                }

                // Release and remove node map
                INodeMap nodeMap;
                // Disposed through IDisposable before DeInit, then removed, so a later Init can
                // store a fresh map under the same camera.
                if (_nodeMaps.TryGetValue(camera, out nodeMap))
                {
                    ((IDisposable)nodeMap).Dispose();
                    _nodeMaps.Remove(camera);
                }

                try
                {
                    log.Debug($"[SN:{RetrieveDeviceSerial(camera)}] De-initializing Device");
                    // De-initialization comes last, after every control using the camera's nodes
                    // has been disconnected.
                    camera.DeInit();

                    // Do a manual garbage collect as the SDK has placed large memory objects on the garbage queue.
                    GC.Collect();
                }
                catch (Exception err)
                {
                    log.Warn(err);
                }

                // Logged at Notice level, which ILog has no method for, so the helper Notice is
                // used.
                Notice(log, $"[SN:{devInfo.DeviceSerialNumber}] Device De-initialized");
            }));
        }

        /// <summary>
        /// Runs on a worker thread and does the camera calls that may be slow: Init, stream mode
        /// and link checks. All UI work is handed to CamInitializationWorker_ProgressChanged
        /// through step codes; ReportProgress only queues each step to the UI thread, so the
        /// handlers run after this method has moved on.
        /// </summary>
        private void CamInitializationWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // This background thread will process each of the expensive operations and
            // create any necessary objects.
            BackgroundWorker worker = sender as BackgroundWorker;
            // The helper comes from MCamSelOnDeviceClicked, OnDeviceStartStopClicked or
            // OnDeviceSelectedForStartStop.
            CameraInitializationHelper helper = (CameraInitializationHelper)e.Argument;
            CameraSelectionWindow.DeviceEventArgs args = helper.Args;
            // Reset at the start of every run, so the message shown at completion covers only this
            // run.
            _errorStringBuilder.Clear();
            _noError = true;
            _errorStringBuilder.AppendLine("Error during device initialization:");
            _errorStringBuilder.AppendLine();

            // Check args are valid
            if ((worker == null) || (args == null))
            {
                e.Cancel = true;
                _errorStringBuilder.AppendLine("Selected device is null.");
                _errorStringBuilder.AppendLine();
                return;
            }

            try
            {
                // This call forces an update on the main thread to setup the "wait" cursor.
                worker.ReportProgress(0);

                // if device is camera
                if (args.IsCamera && args.Camera != null)
                {
                    // Set before any step is reported, because steps 20 and 25 read
                    // _currentlySelectedCamera rather than their user state for titles and keys.
                    _currentlySelectedCamera = args.Camera;
                    _currentlySelectedInterface = null;
                    // An empty string results when the camera is null or the serial node cannot be
                    // read; an empty serial never counts as an existing camera below.
                    string device_serial_number = RetrieveDeviceSerial(this._currentlySelectedCamera);

                    try
                    {
                        bool exists = false;
                        try
                        {
                             // Any exception during the check counts as a camera not yet set up,
                             // which leads to a full initialization.
                             exists = this._currentlySelectedCamera != null && device_serial_number != string.Empty && this._propertyGridDictionaryForCameraFeatures.ContainsKey(device_serial_number);
                        }
                        catch (Exception)
                        {
                            // if error accessing camera features, then assume it doesn't exist yet
                            exists = false;
                        }
                        // Step 20 skips Camera.Init entirely and only shows the stored grid.
                        if (exists)
                        {
                            // the camera already exists and initialized so now we want to update the GUI handler
                            worker.ReportProgress(20, this._currentlySelectedCamera);
                        }
                        else
                        {
                            // the camera was not initialized and created so store the cameramap and the nodemap
                            INodeMap localCamNodemap = null;

                            // initialize camera
                            DateTime dateTimeBefore = DateTime.UtcNow;
                            try
                            {
                                log.Debug($"[SN:{RetrieveDeviceSerial(args.Camera)}] Initializing Device");
                                // Init returns the camera node map, which is kept in _nodeMaps for
                                // the streaming control.
                                localCamNodemap = args.Camera.Init();
                                Notice(log, $"[SN:{RetrieveDeviceSerial(args.Camera)}] Device Initialized");
                            }
                            catch (Exception err)
                            {
                                // An Init failure stops the run before anything is stored, so the
                                // next click on this camera tries again from the start.
                                _errorStringBuilder.AppendLine("Device initialization failed: ");
                                _errorStringBuilder.AppendLine(err.Message);
                                _errorStringBuilder.AppendLine();
                                _noError = false;
                                e.Cancel = true;
                                return;
                            }

                            // set StreamBufferHandlingMode to "NewestOnly" to prevent dropping frames (requies also that buffer count be set low)
                            INodeMap nodeMap = args.Camera.GetTLStreamNodeMap();
                            IEnum StreamBufferHandlingMode = nodeMap.GetNode<IEnum>("StreamBufferHandlingMode");
                            IEnumEntry NewestOnly;
                            if (StreamBufferHandlingMode != null && StreamBufferHandlingMode.IsWritable)
                            {
                                NewestOnly = StreamBufferHandlingMode.GetEntryByName("NewestOnly");
                                // Set Value
                                StreamBufferHandlingMode.Value = NewestOnly.Value;
                                Notice(log, $"[SN:{RetrieveDeviceSerial(args.Camera)}] Device Stream Buffer Handling Mode set to \"Newest Only\"");
                            }

                            // check device type, only do device link speed checks if USB3.0/2.0 cameras.
                            IEnum deviceType = args.Camera.GetTLDeviceNodeMap().GetNode<IEnum>("DeviceType");
                            // The link speed check runs only when DeviceType exists and its
                            // integer value is 0, and only when the user has not turned off
                            // ShowLinkSpeedWarning.
                            if (deviceType != null && deviceType.Value == 0)
                            {
                                // Prompt the user if the bandwidth on a port is insufficient for transferring stream at target frame rate
                            //
                                if (_settings.CameraSelectionControlPersistentSettings.ShowLinkSpeedWarning)
                                  {
                                     // Read through the TLDevice property; a null serial skips the
                                     // check.
                                     var deviceSerialNumber = args.Camera.TLDevice.DeviceSerialNumber;

                                     if (deviceSerialNumber != null)
                                     {
                                       // A result of -1 skips the warning below, as does a link at
                                       // least as fast as the camera.
                                       long interfaceLinkSpeed = CameraSelectionControl.GetInterfaceLinkSpeedFromCamera(deviceSerialNumber);
                                       var maxCameraThroughput = args.Camera.DeviceMaxThroughput;

                                       if (maxCameraThroughput != null)
                                       {
                                         // A DeviceMaxThroughput of 380000000 is below 500000000,
                                         // so 125000000 bytes × 8 gives 1000000000 bps; a link
                                         // reporting 480000000 bps is slower and the warning shows
                                         // "1000 Mbps." against "480 Mbps.". A value of 600000000
                                         // selects 1250000000 × 8, which overflows int, hence the
                                         // 8L.
                                         int maxThroughputInBytes = (maxCameraThroughput.Value < 500000000) ? 125000000 : 1250000000;
                                         long cameraMaxThroughputInBps = maxThroughputInBytes * 8L;
                                         if (interfaceLinkSpeed != -1 && interfaceLinkSpeed < cameraMaxThroughputInBps)
                                         {
                                           // The warning window must be created on the UI thread;
                                           // Show is not modal, so the worker continues once the
                                           // window appears.
                                           Application.Current.Dispatcher.Invoke(new Action(() =>
                                           {
                                             double camTp = Math.Round((double)cameraMaxThroughputInBps / 1000000, 2);
                                             double linkSpeed = Math.Round((double)interfaceLinkSpeed / 1000000, 2);

                                             LinkSpeedWarning getInterface = new LinkSpeedWarning
                                             {
                                               CameraMaxThroughput = camTp + " Mbps.",
                                               InterfaceLinkSpeed = linkSpeed + " Mbps."
                                             };
                                             getInterface.Show();

                                           }));
                                         }
                                       }
                                     }
                                  }
                             }

                            // A null node map counts as failure even though Init did not throw; no
                            // message text is available, so only the heading is added.
                            if (localCamNodemap == null)
                            {
                                _errorStringBuilder.AppendLine("Device initialization failed: ");
                                _errorStringBuilder.AppendLine();
                                _noError = false;
                                e.Cancel = true;
                                return;
                            }

                            // Measured from before Init, so it includes the stream mode and link
                            // speed checks.
                            spanInit = DateTime.UtcNow - dateTimeBefore;
                            log.Debug($"[SN:{RetrieveDeviceSerial(args.Camera)}] Camera.Init() took: {spanInit.TotalMilliseconds} ms");

                            // Stored before step 25, so the map is ready when step 53 reaches
                            // OnCameraSelected.
                            this._nodeMaps.Add(args.Camera, localCamNodemap);

                            // Step 25 builds the feature grid for this camera on the UI thread.
                            worker.ReportProgress(25, args.Camera);

                        }
                    }
                    catch (Exception err)
                    {
                        _errorStringBuilder.AppendLine("Device initialization failed: ");
                        _errorStringBuilder.AppendLine(err.Message);
                        _errorStringBuilder.AppendLine();
                        _noError = false;
                        e.Cancel = true;
                        return;
                    }

                    try
                    {
                        // A factory under this serial means the dialogs exist, so step 52 reuses
                        // them instead of building a new factory in step 50.
                        if (!this._guiFactoryDictionary.ContainsKey(device_serial_number))
                        {
                            worker.ReportProgress(50, args.Camera);
                        }
                        else
                        {
                            worker.ReportProgress(52, args.Camera);
                        }
                    }
                    catch (Exception err)
                    {
                        _errorStringBuilder.AppendLine("GUI Factory initialization failed: ");
                        _errorStringBuilder.AppendLine(err.Message);
                        _errorStringBuilder.AppendLine();
                        _noError = false;
                        e.Cancel = true;
                        return;
                    }

                    // Always the last camera step, even after failures in the UI-side steps,
                    // because the worker cannot see _noError.
                    worker.ReportProgress(53, helper);
                }
                else
                {
                    // device is interface
                    if (!args.IsCamera && (args.Interface != null))
                    {
                        log.Debug("Interface Selected");

                        worker.ReportProgress(55, args.Interface);
                    }
                    // device is nothing
                    else if ((args.Camera == null) && (args.Interface == null) && (args.System == null))
                    {
                        worker.ReportProgress(58);
                    }
                    // device is system
                    else if (!args.IsCamera && (args.Interface == null) && args.IsSystem && (args.System != null))
                    {
                        log.Debug("System Selected");

                        worker.ReportProgress(60);
                    }
                }
            }
            catch (Exception err)
            {
                // Anything not caught in the inner blocks, such as a failing ReportProgress, ends
                // the run with this generic message.
                _errorStringBuilder.AppendLine("Device initialization failed: ");
                _errorStringBuilder.AppendLine(err.Message);
                _errorStringBuilder.AppendLine();
                _noError = false;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork. e.Error is set only for exceptions that escaped
        /// DoWork; a cancelled run or one with _noError false shows the collected message and
        /// resets the feature window and dialog menu.
        /// </summary>
        private void CamInitializationWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                log.Error(e.Error.Message);
                Mouse.OverrideCursor = null;
                MessageBox.Show(e.Error.Message, "SpinView", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                if (e.Cancelled || !_noError)
                {
                    this.featureWindow.Content = null;
                    this.featureWindow.Title = "Features";

                    Mouse.OverrideCursor = null;

                    // A null camera closes every dialog tool window, so a failed camera leaves
                    // none of its windows behind.
                    UpdateDynamicMenuItems(null);

                    _errorStringBuilder.AppendLine();
                    // Tells the user that the message box text can be copied, since the message is
                    // also logged.
                    _errorStringBuilder.AppendLine(@"[Hold ""Ctrl+C"" to copy message to clipboard]");
                    log.Error(_errorStringBuilder.ToString());
                    MessageBox.Show(_errorStringBuilder.ToString(), "SpinView", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }
            // Every other outcome ends here with the wait cursor removed.
            Mouse.OverrideCursor = null;

        }

        /// <summary>
        /// Defines actions for when the user selects a device in the camera selection window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void MCamSelOnDeviceClicked(object sender, CameraSelectionWindow.DeviceEventArgs args)
        {
            // Check if camera is already selected we early exit
            if (args.IsCamera && (args.Camera != null) && (this._currentlySelectedCamera == args.Camera))
            {
                // Clicking the camera already shown does nothing, so no second run of the worker
                // starts for it.
                return;
            }

            // Check if interface is already select, if so we early exit
            if (!args.IsCamera && (args.Interface != null) && (this._currentlySelectedInterface == args.Interface))
            {
                // Same early exit for an interface that is already selected.
                return;
            }

            // Initialize camera and interface clicks on a background worker for responsiveness
            var helper = new CameraInitializationHelper
            {
                Args = args,
                StartStreaming = false,
            };
            // Never starts streaming; a window is created, but acquisition starts only if
            // _startStreaming or stream-only mode asks for it.
            _camInitializationWorker.RunWorkerAsync(helper);
        }

        /// <summary>
        /// This function prompts the user if the selected device is in use and continues firmware updating and
        /// if the user selects the owner of this window to continue the function it closes the GUI properties.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnDeviceFirmwareStarting(object sender, CameraSelectionWindow.FirmwareUpdateEventArgs args)
        {
            // Only cameras with a streaming control are handled; a camera without one proceeds to
            // the update without being released here.
            if (args.Camera != null)
            {
                bool contains = false;
                try
                {
                    // RetrieveDeviceSerial can throw when the device node map cannot be read,
                    // which is treated as having no control.
                    contains = this._imageDrawingDictionary.ContainsKey(RetrieveDeviceSerial(args.Camera));
                }
                catch (Exception)
                {
                    contains = false;
                }

                if (contains == true)
                {
                    // Prompt the user if selected device is in use
                    if (args.Camera.IsStreaming())
                    {
                        // The question is asked only while acquisition runs; a camera that is open
                        // but stopped is released without asking.
                        System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("WARNING: Device In Use!" + System.Environment.NewLine + System.Environment.NewLine + "Would you like to close connections to device and continue firmware update?", "Device In Use", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
                        // Answering No returns without releasing the camera.
                        if (result == System.Windows.Forms.DialogResult.No)
                        {
                            // Cancel the device firmware update
                            return;
                        }
                    }

                    // Close the device if is being used
                    OnCameraUnselected(args.Camera);

                }
            }
        }

        /// <summary>
        /// This function prompts the user if the selected device is in use and continues the driver switch
        /// and if the user selects the owner of this window to continue the function it closes the GUI properties.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnDeviceDriverSwitchStarting(object sender, CameraSelectionWindow.DriverSwitchEventArgs args)
        {
            // Same rule as the firmware case: only cameras with a streaming control are released,
            // after confirmation when they are streaming.
            if (args.Camera != null)
            {
                bool contains = false;
                try
                {
                    contains = this._imageDrawingDictionary.ContainsKey(RetrieveDeviceSerial(args.Camera));
                }
                catch (Exception)
                {
                    contains = false;
                }
                if (contains == true)
                {
                    // Prompt the user if selected device is in use
                    if (args.Camera.IsStreaming())
                    {
                        System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("WARNING: Device In Use!" + System.Environment.NewLine + System.Environment.NewLine + "Would you like to close connections to device and continue driver switching?", "Device In Use", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
                        if (result == System.Windows.Forms.DialogResult.No)
                        {
                            // Cancel the device driver switch
                            return;
                        }
                    }
                    // Reached after a Yes, or when the camera is open but not streaming.
                    OnCameraUnselected(args.Camera);
                }
            }
        }

        /// <summary>
        /// This function prompts the user if the selected device is in use and continues the IPConfig
        /// and if the user selects the owner of this window to continue the function it closes the GUI properties.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnDeviceConfigureIPStarting(object sender, CameraSelectionWindow.IPConfigEventArgs args)
        {
            // Same rule again, for the IP configuration command.
            if (args.Camera != null)
            {
                bool contains = false;
                try
                {
                    contains = this._imageDrawingDictionary.ContainsKey(RetrieveDeviceSerial(args.Camera));
                }
                catch (Exception)
                {
                    contains = false;
                }
                if (contains == true)
                {
                    // Prompt the user if selected device is in use
                    if (args.Camera.IsStreaming())
                    {
                        // The WinForms MessageBox is used here as in the other two handlers, with
                        // the action named in the text.
                        System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("WARNING: Device In Use!" + System.Environment.NewLine + System.Environment.NewLine + "Would you like to close connections to device and continue IP Config?", "Device In Use", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
                        if (result == System.Windows.Forms.DialogResult.No)
                        {
                            // Cancel the device IP Config
                            return;
                        }
                    }
                    // Close the device if is being used
                    OnCameraUnselected(args.Camera);
                }
            }
        }

        /// <summary>
        /// This function de-initializes the device and removes GUI properties from the UI when GUI is opened.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnDeviceDisconnectCommandReceived(object sender, CameraSelectionWindow.DeviceEventArgs args)
        {
            // Releases the camera only when it has a streaming control; an initialized camera
            // without a window is left as it is.
            if ((args != null) && args.Camera != null)
            {
                if (args.Camera != null)
                {
                    bool contains = false;
                    try
                    {
                        contains = this._imageDrawingDictionary.ContainsKey(RetrieveDeviceSerial(args.Camera));
                    }
                    catch (Exception)
                    {
                        contains = false;
                    }
                    if (contains == true)
                    {
                        OnCameraUnselected(args.Camera);
                    }
                }
            }
        }

        /// <summary>
        /// If device drawing control is stopping stream this function will start the streaming, if it is not streaming it starts the stream.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnDeviceStartStopClicked(object sender, CameraSelectionWindow.DeviceEventArgs args)
        {
            // While the worker is busy, the click only records a pending start; OnCameraSelected
            // applies it to the window being created.
            if (_camInitializationWorker != null && _camInitializationWorker.IsBusy)
            {
                _startStreaming = true;
            }
            else if (args.IsCamera && args.Camera != null)
            {
                // Define a boolean for the dictionary contains the specific key or not
                bool dont_exists;
                try
                {
                    // A serial read failure counts as having no control, which leads to a full
                    // initialization.
                    dont_exists = !this._imageDrawingDictionary.ContainsKey(RetrieveDeviceSerial(args.Camera));
                }
                catch (Exception)
                {
                    dont_exists = true;
                }

                // The dictionary does not contain the specific key
                if (dont_exists == true)
                {
                    // A camera without a window is initialized with StartStreaming true, so its
                    // new window starts acquisition.
                    var helper = new CameraInitializationHelper
                    {
                        Args = args,
                        StartStreaming = true,
                    };
                    _camInitializationWorker.RunWorkerAsync(helper);
                }
                else // The dictionary already contains the specific key
                {
                    // An existing control toggles acquisition directly, without going through the
                    // worker.
                    ImageDrawingControl imageDrawing = null;
                    _imageDrawingDictionary.TryGetValue(RetrieveDeviceSerial(args.Camera), out imageDrawing);

                    // Start/Stop stream
                    if (imageDrawing.IsStreaming() == false)
                    {
                        imageDrawing.Start();
                    }
                    else
                    {
                        imageDrawing.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Prompts the user if the selected device is in use. If the device is in use the device properties are de-initialized
        /// and GUI properties from the UI are removed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnDeviceSelectedForStartStop(object sender, CameraSelectionWindow.DeviceEventArgs args)
        {
            // Toggles configuration. A camera that has a GUI factory is released completely; any
            // other device, including a null camera, is sent to the worker without streaming.
            bool isInUse = false;
            if (args.Camera != null)
            {
                string device_serial_number = RetrieveDeviceSerial(args.Camera);
                try
                {
                    isInUse = this._guiFactoryDictionary.ContainsKey(device_serial_number);
                }
                catch (Exception)
                {
                    isInUse = false;
                }
            }
            if (isInUse == true)
            {
                OnCameraUnselected(args.Camera);
                return;

            }
            else
            {
                // Initialize camera and interface clicks on a background worker for responsiveness
                var helper = new CameraInitializationHelper
                {
                    Args = args,
                    StartStreaming = false,
                };
                _camInitializationWorker.RunWorkerAsync(helper);
            }
        }

        #region Double Click Code
        /// <summary>
        /// A camera double-click toggles or requests streaming; an interface double-click only
        /// builds and caches its grid.
        /// </summary>
        private void m_camSel_OnDeviceDoubleClicked(object sender, CameraSelectionWindow.DeviceEventArgs args)
        {
            if (args.IsCamera && (args.Camera != null))
            {
                OnCameraDoubleClicked(args.Camera);
            }
            else if (!args.IsCamera && (args.Interface != null))
            {
                OnInterfaceSelected(args.Interface);
            }
        }

        /// <summary>
        /// Does nothing off the UI thread; the single report moves the control's creation into
        /// ProgressChanged, and its value of 10 is never read.
        /// </summary>
        private void CamSelInitializationWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            worker.ReportProgress(10);
        }

        /// <summary>
        /// Creates the camera selection control on the UI thread.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CamSelInitializationWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Uses _settings, which Window_Loaded loads before starting this worker.
            _camSel = new SpinnakerNET.GUI.WPFControls.CameraSelectionControl();
            _camSel.ApplySettings(_settings);
        }

        /// <summary>
        /// Places the camera selection control in its window and hooks up its events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CamSelInitializationWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Guards against a completion without a control, for example when its creation threw.
            if (_camSel == null)
            {
                return;
            }

            this.camSelWindow.Content = _camSel;

            // Single and double clicks are plain events; the context-menu commands are registered
            // through the control's Register methods.
            _camSel.OnDeviceDoubleClicked += new CameraSelectionWindow.DeviceDoubleClickedEventHandler(m_camSel_OnDeviceDoubleClicked);
            _camSel.OnDeviceClicked += new CameraSelectionWindow.DeviceClickedEventHandler(MCamSelOnDeviceClicked);

            _camSel.RegisterStartStopContextMenuEvent(new CameraSelectionWindow.DeviceStartStopEventHandler(OnDeviceStartStopClicked));
            _camSel.RegisterConfigureDeviceContextMenuEvent(new CameraSelectionWindow.DeviceSelectedToConfigHandler(OnDeviceSelectedForStartStop));
            _camSel.RegisterFirmwareUpdateStartingEvent(new CameraSelectionWindow.DeviceFirmwareUpdateEventHandler(OnDeviceFirmwareStarting));
            _camSel.RegisterDriverSwitchStartingEvent(new CameraSelectionWindow.DeviceDriverSwitchEventHandler(OnDeviceDriverSwitchStarting));
            _camSel.RegisterDisconnectDeviceMenuEvent(new CameraSelectionWindow.DeviceDisconnectEventHandler(OnDeviceDisconnectCommandReceived));
            _camSel.RegisterIPConfigStartingEvent(new CameraSelectionWindow.DeviceIPConfigEventHandler(OnDeviceConfigureIPStarting));
        }

        /// <summary>
        /// Remembers the last tool window selected by the user.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolWindowContainer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores rebuild-time changes, changes while no camera is selected, and events that
            // add nothing.
            if (_skiptoolWindowContainerEvent || _currentlySelectedCamera == null || e.AddedItems == null || e.AddedItems.Count == 0)
            {
                return;
            }

            // Only ToolWindow items are remembered; UpdateDynamicMenuItems activates the stored
            // window again after its next rebuild.
            if (e.AddedItems[0] is ToolWindow)
            {
                _lastlySelectedToolWindow = (ToolWindow)e.AddedItems[0];
            }
        }

        /// <summary>
        /// Creates the streaming window for the selected camera, or activates it if it already exists.
        /// </summary>
        /// <param name="cam"></param>
        private void OnCameraSelected(IManagedCamera cam,
                                     bool createStreamingWindow = true,
                                     IManagedInterface parentInterface = null,
                                     bool startAcquisition = true)
        {
            // Start of the interval logged as spanImageDrawingWindowPopulation in the finally
            // block.
            DateTime dateTimeBefore = DateTime.UtcNow;
            try
            {
                // If the control already exists, activate its window.
                if (this._imageDrawingDictionary.ContainsKey(RetrieveDeviceSerial(cam)))
                {
                    // Activates every document window of the camera; normally there is one.
                    foreach (KeyValuePair<DockingWindow, IManagedCamera> pair in _documentWindowDictionary)
                    {
                        if (pair.Value == cam)
                        {
                            pair.Key.Activate();
                        }
                    }
                    return;
                }

                // The control and window are created only when the caller asks for them.
                if (!createStreamingWindow)
                {
                    return;
                }

                //
                // Create the ImageDrawing control to attach to the new camera and connect it
                //

                ImageDrawingControl image_drawing_control;
                // In stream-only mode the side panes become closable and are closed, the top row
                // shrinks to zero and the border goes; ToggleStreamingOnlyDisplayMode brings them
                // back.
                if (_streamOnlyMode)
                {
                    image_drawing_control = new ImageDrawingControl(_streamOnlyMode);

                    // hide the main windows
                    this.camSelWindow.CanClose = true;
                    this.camSelWindow.Close();
                    this.featureWindow.CanClose = true;
                    this.featureWindow.Close();
                    this.logViewWindow.CanClose = true;
                    this.logViewWindow.Close();
                    this.SpinViewGrid.RowDefinitions[0].Height = new GridLength(0);
                    this.m_menu.Visibility = Visibility.Collapsed;
                    this.WindowStyle = WindowStyle.None;
                }
                else
                {
                    image_drawing_control = new ImageDrawingControl(false);
                }

                INodeMap localCamNodemap = null;
                // The map stored by DoWork; if none was stored, null is passed on.
                _nodeMaps.TryGetValue(cam, out localCamNodemap);

                // Keyed by serial; this entry is what the start/stop, double-click and removal
                // handlers look up.
                this._imageDrawingDictionary.Add(RetrieveDeviceSerial(cam), image_drawing_control);

                image_drawing_control.Connect(cam, localCamNodemap, false, parentInterface);
                // Any of the three flags starts acquisition; IsStreaming follows what was done.
                if (startAcquisition || _startStreaming || _streamOnlyMode)
                {
                    image_drawing_control.Start();
                    IsStreaming = true; // indicates that the app can update, whereas if we don't start acquisition, then loaded
                                        // sensors can not be updated if the app is running.
                }
                else
                {
                    IsStreaming = false;
                }
                // Cleared after every window creation, so a pending request applies to one window
                // only.
                _startStreaming = false;

                // Create the new window and dock into an available tab group.
                var newWin = new DocumentWindow(
                    this.dockSite,
                    $"window{RetrieveCameraDeviceInformation(cam).DeviceSerialNumber}",
                    $"{RetrieveCameraDeviceInformation(cam).DeviceModelName} {RetrieveCameraDeviceInformation(cam).DeviceSerialNumber}",
                    null,
                    image_drawing_control);

                // Links the window to its camera for DockSite_WindowClosed,
                // DockSite_WindowActivated and Window_Closing.
                this._documentWindowDictionary.Add(newWin, cam);
                newWin.Activate();

                // Each camera opened counts toward the feedback survey prompt
                Settings.Default.numOpenedSinceLastSurvey++;
                // Saved immediately, so the count that PromptFeedbackWindow compares with 7
                // carries over to later runs.
                Settings.Default.Save();

                // Select device window
                if (!_streamOnlyMode)
                {
                    // Brings the selection pane back to the front after the document window took
                    // focus.
                    this.camSelWindow.Activate();
                }
            }
            catch (Exception err)
            {
                // Errors are shown and logged; nothing created so far is removed.
                System.Windows.Forms.MessageBox.Show(err.Message, "SpinView", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                log.Error(err);
            }
            finally
            {
                // Clears the wait cursor set by step 0, whether or not a window was created.
                Mouse.OverrideCursor = null;
                spanImageDrawingWindowPopulation = DateTime.UtcNow - dateTimeBefore;
                log.Debug($"[SN:{RetrieveDeviceSerial(cam)}] Creating streaming window took: {spanImageDrawingWindowPopulation.TotalMilliseconds} ms");
            }
        }

        /// <summary>
        /// When a device is double clicked this function will start and stop the stream.
        /// This can be achieved by pressing the stream button however we need to be able to double click the device to stream.
        /// </summary>
        /// <param name="cam"></param>
        private void OnCameraDoubleClicked(IManagedCamera cam, bool createStreamingWindow = true, bool startAcquisition = true)
        {
            // Reads the serial through the device node map's StringReg node, cast to string, and
            // toggles acquisition when the camera already has a control.
            try
            {
                // get the device serial number from the node map
                StringReg deviceSerialNumber = cam.GetTLDeviceNodeMap().GetNode<StringReg>("DeviceSerialNumber");
                // The cast of a missing node is caught below and reported as a start/stop error.
                if (_imageDrawingDictionary.ContainsKey((string)deviceSerialNumber))
                {
                    ImageDrawingControl imageDrawing = null;
                    _imageDrawingDictionary.TryGetValue((string)deviceSerialNumber, out imageDrawing);
                    if (imageDrawing != null)
                    {
                        // Check if device. is already streaming and if it isn't, start the stream.
                        if (imageDrawing.IsStreaming())
                        {
                            imageDrawing.Stop();
                            IsStreaming = false; // indicates that the app can update, whereas if we don't start acquisition, then loaded sensors can not be updated if the app is running.
                        }
                        else
                        {
                            imageDrawing.Start();
                            IsStreaming = true; // indicates that the app can update, whereas if we don't start acquisition, then loaded sensors can not be updated if the app is running.
                        }
                        return;
                    }
                }
                else
                {
                    // With no control yet, this only marks a pending start; the next streaming
                    // window created by OnCameraSelected picks it up.
                    this._startStreaming = true;
                }
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Error Start/Stopping drawing control: {0}", err.Message), "SpinView", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                log.Error(err);
                Mouse.OverrideCursor = null;
            }
        }

        #endregion // Double Click Code

        /// <summary>
        /// This function closes connections to the GUI libraries and unsubscribes camera and interface removal events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing order matters: events are unregistered, cameras released, the layout saved,
            // then resources disposed and, when asked for, the settings folder emptied.
            try
            {
                // A firmware update in progress cancels the close; the finally block then skips
                // Shutdown because e.Cancel is set.
                if (IsFirmwareUpdateInProgress(_camSel))
                {
                    MessageBox.Show("Cannot close window while updating firmware.", "Firmware update in progress", MessageBoxButton.OK, MessageBoxImage.Warning);
                    e.Cancel = true;
                    return;
                }

                log.Info("Application exiting");

                // Removal events are unregistered before the cameras are released, so a removal
                // during shutdown does not start a second release.
                UnregisterEvents();

                // Release all cameras that still have a document window
                List<IManagedCamera> cameraList = new ManagedCameraList();
                // Copies the cameras first because OnCameraUnselected removes entries from
                // _documentWindowDictionary, and changing a Dictionary during its enumeration
                // throws.
                cameraList.AddRange(_documentWindowDictionary.Select(pair => pair.Value));
                if (cameraList.Any())
                {
                    foreach (IManagedCamera camera in cameraList)
                    {
                        try
                        {
                            // Each release is tried separately, so one failing camera does not
                            // keep the others initialized.
                            OnCameraUnselected(camera);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Saved after the cameras are released, and SaveLayout itself destroys any windows
                // that remain.
                SaveLayout(GetLayoutPath());
                CleanUpResources();

                if (_deleteCachedSettings)
                {
                    // Deletes every file in the layout folder, including the layout.xml just
                    // written, so the next start uses the XAML defaults.
                    DeleteCacheSettings();
                }
            }
            catch (Exception err)
            {
                log.Error(err);
            }
            finally
            {
                if (!e.Cancel)
                {
                    // Shutdown runs even when a step above threw, as long as the close was not
                    // cancelled.
                    Application.Current.Shutdown();
                }
            }
        }

        /// <summary>
        /// Disposes the controls and property grids and releases the system instance.
        /// </summary>
        private void CleanUpResources()
        {
            // Each grid list is disconnected in its own try, and any failure is swallowed, so the
            // system is disposed last whenever the steps before it complete.
            try
            {
                if (_camSel != null)
                {
                    _camSel.Dispose();
                }

                if (_logView != null)
                {
                    _logView.Dispose();
                }

                if (_interfacePropertyGridList != null && _interfacePropertyGridList.Count > 0)
                {
                    try
                    {
                        foreach (KeyValuePair<IManagedInterface, PropertyGridControl> pair in _interfacePropertyGridList)
                        {
                            pair.Value.Disconnect();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                if (_systemPropertyGridList != null && _systemPropertyGridList.Count > 0)
                {
                    try
                    {
                        foreach (KeyValuePair<IManagedSystem, PropertyGridControl> pair in _systemPropertyGridList)
                        {
                            pair.Value.Disconnect();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Throws NullReferenceException when system creation failed; the outer catch
                // swallows it.
                _system.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes all cached settings files stored next to the layout file.
        /// </summary>
        private void DeleteCacheSettings()
        {
            try
            {
                // Deletes only files, not subfolders, in the folder holding the layout file; the
                // first failing delete ends the loop, and the error is ignored.
                string[] settingsFiles = Directory.GetFiles(Path.GetDirectoryName(GetLayoutPath()));
                foreach (string settingsFile in settingsFiles)
                {
                    File.Delete(settingsFile);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        ///  Check if firmware update is in progress on the given control.
        /// </summary>
        /// <param name="control"></param>
        private bool IsFirmwareUpdateInProgress(CameraSelectionControl control)
        {
            // A null control means the selection pane was never created, so no update can be
            // running.
            if (control != null)
            {
                return control.IsFirmwareUpdateInProgress();
            }

            return false;
        }

        /// <summary>
        /// Executes actions when the window is created.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Initialized(object sender, EventArgs e)
        {
            //
            // Position window before any UI is displayed
            //
            MoveWindowToCenterOfScreen();
        }

        /// <summary>
        /// Starts the window's work once it is shown: the persistent settings with the saved
        /// rendering choice, the log viewer with the events logged so far, and the workers that
        /// build the camera selection and the help menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Settings load first because the rendering handlers below write them, and the log
            // viewer and selection control apply them.
            _settings = PersistentSettings.Instance;
            _settings.LoadPersistentSettings();
            if (_settings.GeneralPersistentSettings.EnableGPURendering)
            {
                // Calls the menu handler to set the render mode and check its menu item; the
                // handler also saves the settings straight back.
                m_dp_contextmenu_Hardware_Click(this, e);
            }
            else
            {
                m_dp_contextmenu_Software_Click(this, e);
            }

            // From here on the log viewer's own appender brings it the events.
            ((log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository()).Root.RemoveAppender(this);
            // From here on the log viewer receives events through its own appender; the buffered
            // ones are replayed next.
            _logView = new LogViewer();
            _logView.ApplySettings(_settings);
            this.logViewWindow.Content = _logView;
            // ToList iterates over a copy, so events added to _spinViewEvents during the replay
            // cannot break the loop.
            foreach (ManagedLoggingEventData spinEvent in _spinViewEvents.ToList())
            {
                _logView.AppendLog(spinEvent);
            }

            // Creates the selection control, which in turn starts delivering device clicks.
            _camSelInitializationWorker.RunWorkerAsync();
            _helpMenuBuilder.RunWorkerAsync();

            // Measured from windowCreation in the constructor to this point.
            spanWindowLoad = DateTime.UtcNow - windowCreation;
            if (k_bEnableTimePerformanceLogging)
            {
                log.Debug($"Window load took: {spanWindowLoad.TotalMilliseconds} ms");
            }
        }

        /// <summary>
        /// Registers event hooks from the interface and system classes
        /// </summary>
        private void RegisterEvents()
        {
            // Creating the system first; both listener registrations depend on it.
            try
            {
                _system = new ManagedSystem();
            }
            catch (Exception err)
            {
                log.Warn("There was a problem initializing the system instance.", err);
                MessageBox.Show(string.Format("There was a problem initializing the system instance. {0}", err.Message), "SpinView", MessageBoxButton.OK, MessageBoxImage.Information);
                // Without a system there is nothing to register on, so the method stops after
                // telling the user.
                return;
            }

            //
            // System Events
            //
            try
            {
                // Register system device removal event
                _systemEventListener = new SystemEventListener();
                // Interface removals reach OnInterfaceRemoval; the listener is kept so
                // UnregisterEvents can remove it.
                _systemEventListener.InterfaceRemovalHandler += OnInterfaceRemoval;
                _system.RegisterEventHandler(_systemEventListener);

                // Register interface device removal event
                _interfaceEventListener = new InterfaceEventListener();
                // Device removals are reported by interface events, registered for all interfaces
                // through the system.
                _interfaceEventListener.DeviceRemovalHandler += OnDeviceRemoval;
                _system.RegisterInterfaceEventHandler(_interfaceEventListener);
            }
            catch (Exception err)
            {
                log.Warn("There was a problem registering events to system.", err);
                MessageBox.Show(string.Format("There was a problem registering events to system. {0}", err.Message), "SpinView", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Unregisters event to system and also de-allocates all delegate event handlers
        /// </summary>
        private void UnregisterEvents()
        {
            try
            {
                // Nothing was registered when the system could not be created.
                if (_system == null)
                {
                    return;
                }

                //
                // System Events
                //

                // Unregister system device removal event
                if (_systemEventListener != null)
                {
                    // Each listener is removed only if it was created, since registration can fail
                    // half way.
                    _system.UnregisterEventHandler(_systemEventListener);
                }

                // Unregister camera device removal event
                if (_interfaceEventListener != null)
                {
                    _system.UnregisterInterfaceEventHandler(_interfaceEventListener);
                }
            }
            catch (Exception err)
            {
                log.Warn("Problem unregistering events from system.", err);
            }
        }

        /// <summary>
        /// Raises when interface is removed and de-initializes the associated nodemaps.
        /// </summary>
        /// <param name="interfaceID"></param>
        private void OnInterfaceRemoval(string interfaceID)
        {
            // Ignores the interface ID. The feature window is cleared only when the selected
            // interface reports itself invalid; the change goes through Dispatcher.Invoke onto the
            // window's thread.
            if (_currentlySelectedInterface != null && !_currentlySelectedInterface.IsValid())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate ()
                {
                    this.featureWindow.Title = "Features";
                    this.featureWindow.Content = null;
                }));
            }
        }

        /// <summary>
        /// Raises when a device is removed and stops and de-initializes the associated nodemaps.
        /// </summary>
        /// <param name="serialNumber"></param>
        private void OnDeviceRemoval(ulong serialNumber)
        {
            // Without cached device information no camera can be matched, so the event is ignored.
            if (_cameraDeviceInformationDictionary == null ||
                _cameraDeviceInformationDictionary.Count == 0)
            {
                return;
            }

            IManagedCamera camera = null;
            // Serials are compared as decimal strings, so 12345678 must match a cached
            // DeviceSerialNumber of "12345678" exactly.
            string stringSerialNumber = serialNumber.ToString();
            foreach (KeyValuePair<IManagedCamera, DeviceInformation> pair in _cameraDeviceInformationDictionary)
            {
                if (pair.Value.DeviceSerialNumber == stringSerialNumber)
                {
                    camera = pair.Key;
                    break;
                }
            }

            if (camera != null)
            {
                log.Warn($"[SN:{serialNumber}] Handling device removal event");

                // OnCameraUnselected does its UI work through Dispatcher.Invoke, so it can be
                // called from the event's thread.
                OnCameraUnselected(camera);
            }
        }

        /// <summary>
        /// Displays the propertygrid for the selected interface
        /// </summary>
        /// <param name="interfaceObject"></param>
        private void OnInterfaceSelected(IManagedInterface interfaceObject)
        {
            // Builds and caches the interface grid but never displays it; step 55 shows it
            // afterwards, while a double-click only caches it.
            try
            {
                if (interfaceObject == null)
                {
                    this.featureWindow.Content = null;
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                // Check if this interface tree is already created
                PropertyGridControl interfaceGrid = new PropertyGridControl();
                // A cached grid replaces the fresh one through TryGetValue; otherwise the fresh
                // grid is connected and stored.
                bool bFound = false;
                if (this._interfacePropertyGridList.ContainsKey(interfaceObject))
                {
                    bFound = _interfacePropertyGridList.TryGetValue(interfaceObject, out interfaceGrid);
                }
                if (!bFound)
                {
                    // Create and store the grid and nodemap
                    var localInterfaceNodemap = interfaceObject.GetTLNodeMap();
                    // Connected to the interface's transport-layer node map only.
                    interfaceGrid.Connect(localInterfaceNodemap);

                    // apply settings from persistent settings
                    interfaceGrid.ApplySettings(_settings);

                    _interfacePropertyGridList.Add(interfaceObject, interfaceGrid);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, and the cursor is reset in the finally block either way.
                log.Error(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Rebuilds the dynamic dialog menu and the tool windows holding the dialogs of the given camera.
        /// Tool windows that do not belong to the camera are closed and removed.
        /// </summary>
        /// <param name="camera"></param>
        private void UpdateDynamicMenuItems(IManagedCamera camera)
        {
            // Each dialog control of the camera is placed in a tool window whose header matches
            // the dialog title: an existing window is reused, or a new one is created. Tool
            // windows not used by this camera are then closed and removed. A null or unknown
            // camera has no dialogs, which closes them all.
            // Tab changes made here are not the user's picks (toolWindowContainer_SelectionChanged).
            _skiptoolWindowContainerEvent = true;
            // The menu is rebuilt from scratch on every call, one item per dialog control.
            DynamicDialogMenu.Items.Clear();
            List<UserControl> dialogControls = new List<UserControl>();
            ToolWindow foundWindow = null;
            List<ToolWindow> usedWindows = new List<ToolWindow>();
            bool hasDialogs = false;
            try
            {
                // A null camera gives an empty serial that has no entry, which leads to the branch
                // that closes all windows.
                hasDialogs = _dynamicDialogList.TryGetValue(RetrieveDeviceSerial(camera), out dialogControls);
            }
            catch
            {
            }

            if (hasDialogs)
            {
                // Enabled even when the stored list is empty; in that case every tool window is
                // closed as unused below.
                DynamicDialogMenu.IsEnabled = true;
                foreach (UserControl dialogControl in dialogControls)
                {
                    try
                    {
                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = (string)dialogControl.Tag;
                        menuItem.ToolTip = menuItem.Header;
                        menuItem.Click += OnDynamicdlg_Click;
                        // The header is the dialog title; OnDynamicdlg_Click finds the tool window
                        // from it.
                        DynamicDialogMenu.Items.Add(menuItem);

                        // Reuse an existing tool window with the same header
                        foreach (ToolWindow window in _dynamicToolwindows)
                        {
                            // Reset for each window, so after the loop it is non-null only when a
                            // header matched and the loop broke out.
                            foundWindow = null;
                            string header = window.Header.ToString();
                            if (header.Equals((string)dialogControl.Tag))
                            {
                                foundWindow = window;
                                if (window.Content != null)
                                {
                                    ScrollViewer scrollViewer = (ScrollViewer)window.Content;
                                    // A window already holding this control is left alone;
                                    // otherwise the control is taken from its old viewer and put
                                    // into this window's viewer.
                                    if (scrollViewer.Content != dialogControl)
                                    {
                                        window.Content = null;
                                        scrollViewer.Content = null;
                                        try
                                        {
                                            // The cast fails when the control has no ScrollViewer
                                            // parent, which the empty catch ignores.
                                            ScrollViewer previousViewer = (ScrollViewer)dialogControl.Parent;
                                            previousViewer.Content = null;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        scrollViewer.Content = dialogControl;
                                        window.Content = scrollViewer;
                                        // Titles use the selected camera, not the camera argument,
                                        // as model name and serial.
                                        window.Title = string.Format("{0} {1}", RetrieveCameraDeviceInformation(_currentlySelectedCamera).DeviceModelName, RetrieveCameraDeviceInformation(_currentlySelectedCamera).DeviceSerialNumber);
                                    }
                                    window.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                                    window.VerticalContentAlignment = VerticalAlignment.Stretch;
                                    // Tags the window with the camera so OnCameraUnselected can
                                    // find and destroy it.
                                    window.Tag = camera;
                                    usedWindows.Add(window);
                                    break;
                                }

                                // A matching window without content gets a new ScrollViewer, and
                                // its title is wrapped as " (model serial)".
                                window.Content = null;
                                ScrollViewer newViewer = new ScrollViewer();
                                newViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                                newViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                                dialogControl.Margin = new Thickness(0);
                                // Detaching from a previous viewer first avoids giving the control
                                // two parents.
                                if (dialogControl.Parent != null)
                                {
                                    try
                                    {
                                        ScrollViewer previousViewer = (ScrollViewer)dialogControl.Parent;
                                        previousViewer.Content = null;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                newViewer.Content = dialogControl;
                                window.Content = newViewer;
                                window.Title = string.Format(" ({0} {1})", RetrieveCameraDeviceInformation(_currentlySelectedCamera).DeviceModelName, RetrieveCameraDeviceInformation(_currentlySelectedCamera).DeviceSerialNumber);
                                window.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                                window.VerticalContentAlignment = VerticalAlignment.Stretch;
                                window.Tag = camera;
                                usedWindows.Add(window);
                                break;
                            }
                        }

                        // Create a new tool window if none was found
                        if (foundWindow == null)
                        {
                            // A new tool window is docked as a tab beside the feature window and
                            // moved to the front of the tab order.
                            ToolWindow toolWindow = new ToolWindow(true);
                            toolWindow.Title = string.Format("{0} {1}", RetrieveCameraDeviceInformation(_currentlySelectedCamera).DeviceModelName, RetrieveCameraDeviceInformation(_currentlySelectedCamera).DeviceSerialNumber);
                            toolWindow.Header = (string)dialogControl.Tag;
                            // The Uid is the title, and the Name is the header without whitespace,
                            // so "Image Format" becomes "ImageFormat".
                            toolWindow.Uid = toolWindow.Title;
                            toolWindow.Name = Regex.Replace(toolWindow.Header.ToString(), "\\s+", "");

                            ScrollViewer scrollViewer = new ScrollViewer();
                            scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                            dialogControl.Margin = new Thickness(0);
                            dialogControl.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                            dialogControl.HorizontalAlignment = HorizontalAlignment.Stretch;
                            scrollViewer.Content = dialogControl;
                            scrollViewer.HorizontalAlignment = HorizontalAlignment.Stretch;
                            scrollViewer.HorizontalContentAlignment = HorizontalAlignment.Stretch;

                            toolWindow.Content = scrollViewer;
                            toolWindow.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                            toolWindow.VerticalContentAlignment = VerticalAlignment.Stretch;
                            toolWindow.CanClose = true;
                            toolWindow.Tag = camera;

                            // It must belong to the dock site's ToolWindows before it can be
                            // docked next to featureWindow.
                            dockSite.ToolWindows.Add(toolWindow);
                            toolWindow.Dock(featureWindow, Direction.Content);
                            toolWindow.TabBackground = Brushes.SlateGray;
                            toolWindow.Visibility = Visibility.Visible;
                            toolWindow.MoveToFirst();

                            // Tracked so later rebuilds can reuse it and OnCameraUnselected can
                            // destroy it.
                            _dynamicToolwindows.Add(toolWindow);
                            usedWindows.Add(toolWindow);
                        }
                    }
                    catch (Exception err)
                    {
                        // Stream-only mode hides the failure from the log because the panes are
                        // not shown.
                        if (!_streamOnlyMode)
                        {
                            log.Error("Problem creating tool window.", err);
                        }
                    }
                }

                // Close tool windows that are not used by this camera
                List<ToolWindow> unusedWindows = new List<ToolWindow>();
                // Windows are matched by reference; any tool window not filled in this pass is
                // closed.
                foreach (ToolWindow window in _dynamicToolwindows)
                {
                    bool isUsed = false;
                    foreach (ToolWindow usedWindow in usedWindows)
                    {
                        if (window == usedWindow)
                        {
                            isUsed = true;
                            break;
                        }
                    }

                    if (!isUsed)
                    {
                        unusedWindows.Add(window);
                    }
                }

                // Removing happens in a second loop over a separate list, because changing
                // _dynamicToolwindows inside its own foreach would throw.
                foreach (ToolWindow window in unusedWindows)
                {
                    if (window.Content != null)
                    {
                        try
                        {
                            ScrollViewer scrollViewer = window.Content as ScrollViewer;
                            scrollViewer.Content = null;
                        }
                        catch (Exception err)
                        {
                            log.Warn("ScrollViewer content not found.", err);
                        }
                    }

                    window.Content = null;
                    window.Close();
                    _dynamicToolwindows.Remove(window);
                }

                try
                {
                    // Brings back the user's last tab if it survived the rebuild.
                    if (_lastlySelectedToolWindow != null && _dynamicToolwindows.Contains(_lastlySelectedToolWindow))
                    {
                        _lastlySelectedToolWindow.Activate();
                    }
                }
                catch (Exception err)
                {
                    log.Warn("Previous Toolwindow not found.", err);
                }
            }
            else
            {
                // With no dialogs every tracked window is dropped; open ones are emptied and
                // closed first.
                List<ToolWindow> closedWindows = new List<ToolWindow>();
                DynamicDialogMenu.IsEnabled = false;
                foreach (ToolWindow window in _dynamicToolwindows)
                {
                    if (window.IsOpen)
                    {
                        if (window.Content != null)
                        {
                            ScrollViewer scrollViewer = window.Content as ScrollViewer;
                            scrollViewer.Content = null;
                        }

                        window.Content = null;
                        window.Close();
                    }
                    closedWindows.Add(window);
                }

                foreach (ToolWindow window in closedWindows)
                {
                    _dynamicToolwindows.Remove(window);
                }
            }
            // Cleared at the end so later tab changes count as user choices again.
            _skiptoolWindowContainerEvent = false;
        }

        /// <summary>
        /// Opens or activates the tool window that belongs to the clicked dynamic dialog menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDynamicdlg_Click(object sender, RoutedEventArgs e)
        {
            // Finds the tool window by case-insensitive substring match; with several matches the
            // last one in the list wins.
            ToolWindow selectedWindow = null;
            MenuItem menuItem = e.Source as MenuItem;
            // The header was set from the dialog title in UpdateDynamicMenuItems.
            string header = menuItem.Header.ToString();

            foreach (ToolWindow window in _dynamicToolwindows)
            {
                if (window.Header.ToString().ToLower().Contains(header.ToLower()))
                {
                    selectedWindow = window;
                }
            }

            if (selectedWindow != null)
            {
                if (!selectedWindow.IsOpen)
                {
                    // A closed window reopens floating at 500 by 400; an open one is just brought
                    // forward.
                    selectedWindow.Float(new Size(500, 400));
                }
                else
                {
                    selectedWindow.Activate();
                }
            }
        }

        /// <summary>
        /// This function reinitializes the GUI properties and restarts the stream.
        /// This will also reset dock site window properties such as top, left, height and width.
        /// </summary>
        private void btn_ResetView_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog tool windows first; the loop at the end docks them back beside the
            // feature window.
            foreach (ToolWindow toolWindow in _dynamicToolwindows)
            {
                if (toolWindow.IsOpen)
                {
                    toolWindow.Close();
                }
            }

            if (_documentWindowDictionary.Count > 0)
            {
                foreach (KeyValuePair<DockingWindow, IManagedCamera> pair in _documentWindowDictionary)
                {
                    try
                    {
                        // Each document window is docked again; a window that is not a
                        // DocumentWindow throws on the cast and is skipped.
                        DocumentWindow document = (DocumentWindow)pair.Key;
                        document.Dock();
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            // Floating the three main panes before docking them returns them to their default
            // positions.
            this.camSelWindow.Float();
            this.featureWindow.Float();
            this.logViewWindow.Float();

            try
            {
                // Each pane docks in its own try, so one failure does not stop the others.
                camSelWindow.Dock();
            }
            catch (Exception err)
            {
                log.Error(err);
            }
            try
            {
                featureWindow.Dock();
            }
            catch (Exception err)
            {
                log.Error(err);
            }
            try
            {
                // The log pane is docked along the bottom edge of the dock site.
                logViewWindow.Dock(dockSite, Direction.Bottom);
            }
            catch (Exception err)
            {
                log.Error(err);
            }

            // Resize left and right slots so they are different
            splitcontainer.ResizeSlots(10, 11);

            // Docking brings every dialog window back as a tab beside the feature window, and each
            // goes to the front of the tab order.
            foreach (ToolWindow toolWindow in _dynamicToolwindows)
            {
                toolWindow.Dock(featureWindow, Direction.Content);
                toolWindow.MoveToFirst();
            }
        }

        // for serialization; the layout is stored in the same location as the persistent settings
        private string GetLayoutPath()
        {
            // On a typical Windows install this is C:\ProgramData\Spinnaker\Shared\layout.xml, the
            // same folder DeleteCacheSettings empties.
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Spinnaker\\Shared\\" + K_LayoutFileName;
        }

        /// <summary>
        /// Deserializes the settings and restores the camera association with the document windows.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool LoadLayout(string path)
        {
            // Load the current layout
            try
            {
                // Any read failure, including a missing file, leaves the layout null, and false is
                // returned.
                dockSiteLayout = File.ReadAllText(path);
            }
            catch
            {
                dockSiteLayout = null;
            }

            // Check if there is a default layout
            if (dockSiteLayout != null)
            {
                // The flag is raised before loading and lowered in the finally block, even when
                // LoadFromString throws.
                isLoadingLayout = true;
                try
                {
                    layoutSerializer.LoadFromString(dockSiteLayout, dockSite);
                }
                catch (Exception err)
                {
                    log.Warn("Problem loading layout xml.", err);
                    // The finally block still runs, clearing the loading flag before returning.
                    return false;
                }
                finally
                {
                    isLoadingLayout = false;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Stores the doc site serializer information to automatically restore the application window settings.
        /// </summary>
        /// <param name="path"></param>
        private void SaveLayout(string path)
        {
            //
            // Detach and destroy all tool windows we have created
            //
            foreach (var window in _dynamicToolwindows)
            {
                // Dialog tool windows are removed and destroyed, so these per-camera windows are
                // not written into the saved layout.
                try
                {
                    if (this.dockSite.ToolWindows.Contains(window))
                    {
                        this.dockSite.ToolWindows.Remove(window);
                        window.Destroy(true);
                    }
                }
                catch (Exception err)
                {
                    log.Error(err);
                }
            }

            // Destroy document windows since isAutoCreate=False
            List<DockingWindow> doclist = new List<DockingWindow>();
            // Collected first because closing a window can change _documentWindowDictionary while
            // it is enumerated.
            foreach (KeyValuePair<DockingWindow, IManagedCamera> pair in _documentWindowDictionary)
            {
                try
                {
                    doclist.Add(pair.Key);
                }
                catch (Exception err)
                {
                    log.Error(err);
                }
            }
            foreach (var window in doclist)
            {
                // Each document window is closed and then destroyed, leaving only the fixed
                // windows for the serializer.
                window.Close();
                window.Destroy(true);
            }

            // No save while a layout is being loaded.
            if (isLoadingLayout)
            {
                return;
            }

            // Save the layout to an XML file
            dockSiteLayout = layoutSerializer.SaveToString(dockSite);
            try
            {
                // A write failure, such as a folder that does not exist, is only logged at debug
                // level.
                File.WriteAllText(path, dockSiteLayout);
            }
            catch (Exception err)
            {
                log.Debug("Problem saving layout information to file.", err);
            }
        }

        /// <summary>
        /// Removes all GUI properties when a document window is closed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DockSite_WindowClosed(object sender, DockingWindowEventArgs e)
        {
            // Get the cameara associated with the document window closing
            IManagedCamera camera;
            // Windows without a camera, such as tool windows, are ignored.
            _documentWindowDictionary.TryGetValue(e.Window, out camera);
            if (camera == null)
            {
                return;
            }

            // Releases everything the camera owned before the window's entry is dropped.
            OnCameraUnselected(camera);

            // Remove the camera association
            if (_documentWindowDictionary.ContainsKey(e.Window))
            {
                _documentWindowDictionary.Remove(e.Window);
            }

            // Set stream button state based on if any more devices are streaming
            if (_imageDrawingDictionary.Count == 0)
            {
                IsStreaming = false; // indicates that the app can update, whereas if we don't start acquisition, then loaded sensors can not be updated if the app is running.
            }
            else
            {
                // Starts from false and becomes true if any remaining camera's IsStreaming reports
                // acquisition.
                IsStreaming = false; // indicates that the app can update, whereas if we don't start acquisition, then loaded sensors can not be updated if the app is running.

                foreach (DockingWindow window in _documentWindowDictionary.Keys)
                {
                    _documentWindowDictionary.TryGetValue(window, out camera);

                    if (camera == null)
                    {
                        continue;
                    }
                    else
                    {
                        if (camera.IsStreaming())
                        {
                            IsStreaming = true; // indicates that the app can update, whereas if we don't start acquisition, then loaded sensors can not be updated if the app is running.
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores the next set of GUI properties when document window is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DockSite_WindowActivated(object sender, DockingWindowEventArgs e)
        {
            // Nothing to do if we update the state ourselves
            if (this._skipDocumentWindowEvent)
            {
                // Set around programmatic activation in step 52.
                return;
            }

            IManagedCamera cam;
            // Only document windows linked to a camera change the selection.
            if (this._documentWindowDictionary.TryGetValue(e.Window, out cam))
            {
                // Removes the property grid reference from the window
                this._currentlySelectedInterface = null;
                // Reactivating the window of the camera already selected changes nothing.
                if (_currentlySelectedCamera == cam)
                {
                    return;
                }
                this._currentlySelectedCamera = cam;

                // Get Camera Features
                PropertyGridControl propertyGrid = null;
                // A camera without a stored grid leaves the previous features on screen, but the
                // dialog windows still switch to it below.
                this._propertyGridDictionaryForCameraFeatures.TryGetValue(RetrieveDeviceSerial(cam), out propertyGrid);
                if (propertyGrid != null)
                {
                    this.featureWindow.Content = (propertyGrid);
                    this.featureWindow.Title = $"{RetrieveCameraDeviceInformation(cam).DeviceModelName} {RetrieveCameraDeviceInformation(cam).DeviceSerialNumber}";
                    this.featureWindow.Header = "Features";
                }
                UpdateDynamicMenuItems(cam);
            }
        }

        private void UncheckAllRenderingMethods()
        {
            // Clears both rendering menu checks so the handler that calls this can check its own.
            m_dp_contextmenu_Software.IsChecked = false;
            m_dp_contextmenu_Hardware.IsChecked = false;
        }

        private DateTime RetrieveLinkerTimestamp()
        {
            // Reads the first 2048 bytes of the calling assembly's file; the stream is closed in
            // the finally block even if the read throws.
            string filePath = System.Reflection.Assembly.GetCallingAssembly().Location;
            byte[] bytes = new byte[2048];
            Stream file = null;

            try
            {
                file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                file.Read(bytes, 0, 2048);
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
            }

            // Takes the Int32 at byte offset 60 as the header position, then the Int32 eight bytes
            // past it as seconds since 1970.
            int headerPos = BitConverter.ToInt32(bytes, 60);
            int secondsSince1970 = BitConverter.ToInt32(bytes, headerPos + 8);
            DateTime linkTimestamp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            linkTimestamp = linkTimestamp.AddSeconds(secondsSince1970);
            // Converted from UTC to local time for display in the About window.
            linkTimestamp = linkTimestamp.ToLocalTime();

            return linkTimestamp;
        }

        private void btn_Support_Click(object sender, RoutedEventArgs e)
        {
            // Opens the support web page with the shell's default handler.
            Process.Start("https://www.valvobex.com/support-center/iis/machine-vision/knowledge-base/description-and-overview-of-our-technical-support-process");
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {

            // Shutting down is refused while the selection control reports a firmware update.
            if (IsFirmwareUpdateInProgress(_camSel))
            {
                MessageBox.Show("Can not close window while performing firmware update.", "Firmware update in progress", MessageBoxButton.OK, MessageBoxImage.Warning);
                e.Handled = true;
            }
            else
                Application.Current.Shutdown();
        }

        private void m_dp_contextmenu_Software_Click(object sender, RoutedEventArgs e)
        {
            // Checks only this item, forces software rendering for the whole process, and saves
            // the choice at once.
            UncheckAllRenderingMethods();
            m_dp_contextmenu_Software.IsChecked = true;
            System.Windows.Media.RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            _settings.GeneralPersistentSettings.EnableGPURendering = false;
            _settings.SavePersistentSettings();
        }

        private void m_dp_contextmenu_Hardware_Click(object sender, RoutedEventArgs e)
        {
            // The Default render mode lets WPF use hardware rendering where available; the choice
            // is saved at once.
            UncheckAllRenderingMethods();
            m_dp_contextmenu_Hardware.IsChecked = true;
            System.Windows.Media.RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.Default;
            _settings.GeneralPersistentSettings.EnableGPURendering = true;
            _settings.SavePersistentSettings();
        }

        /// <summary>
        /// Displays helpful information about the application.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_About_Click(object sender, RoutedEventArgs e)
        {
            var aboutWin = new Window();
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            FileVersionInfo spinnakerVersion = FileVersionInfo.GetVersionInfo(currentAssembly.Location);

            // Retrieve properties from the assembly
            String company_information =    "Spinnaker " + spinnakerVersion.FileVersion;
            String product_information =    (spinnakerVersion.Comments + ".");
            // The build time comes from the executable's header through RetrieveLinkerTimestamp,
            // formatted in local time.
            String build_information =      ("Built: " + this.RetrieveLinkerTimestamp().ToString("MMM dd yyyy HH:mm:ss tt"));
            String copyright_information =  spinnakerVersion.LegalCopyright;

            //
            // Function to create about window dynamically
            //
            aboutWin.Owner = this;
            var stack = new StackPanel();
            var licenseDock = new DockPanel();
            stack.Orientation = Orientation.Vertical;
            stack.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            var c = new Label();
            var prop = new Label();
            var copyright = new Label();
            var build = new Label();

            c.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            prop.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            copyright.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            build.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;

            c.Content = company_information;
            c.FontWeight = FontWeights.Bold;
            prop.Content = product_information;
            copyright.Content = copyright_information;

            build.Content = build_information;

            stack.Children.Add(c);
            stack.Children.Add(prop);
            stack.Children.Add(build);
            stack.Children.Add(copyright);

            var licenseButton = new Button();
            licenseButton.Content = "License";
            licenseButton.Width = 80;
            // Each click opens a modal license window that reuses licenseDock as its content.
            licenseButton.Click += delegate (object o, RoutedEventArgs arg)
            {
                var licenseWin = new Window();
                var txtbox = new System.Windows.Controls.TextBox();
                licenseWin.Owner = aboutWin;

                txtbox.FontSize = 11;
                txtbox.TextWrapping = System.Windows.TextWrapping.Wrap;
                txtbox.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
                txtbox.Text = "Copyright (c) 2001-2021 VALVOBEX Systems, Inc. All Rights Reserved.\n\n" +
                    "This software is the confidential and proprietary information of VALVOBEX Integrated Imaging Solutions. (\"Confidential Information\")." +
                    "You shall not disclose such Confidential Information and shall use it only in accordance with the terms of the " +
                    "\"License Agreement\" that you entered into with VALVOBEX Integrated Imaging Solutions in connection with this software.\n\n" +
                    "VALVOBEX MAKES NO REPRESENTATIONS OR WARRANTIES ABOUT THE SUITABILITY OF THE SOFTWARE, EITHER EXPRESSED OR IMPLIED, INCLUDING, " +
                    "BUT NOT LIMITED TO, THE IMPLIED WARRANTIES OF MERCHANTABILITY, FITNESS FOR A PARTICULAR PURPOSE, OR NON-INFRINGEMENT. " +
                    "VALVOBEX SHALL NOT BE LIABLE FOR ANY DAMAGES SUFFERED BY LICENSEE AS A RESULT OF USING, MODIFYING OR DISTRIBUTING THIS SOFTWARE OR ITS DERIVATIVES.";

                licenseDock.Children.Add(txtbox);

                licenseWin.Title = $"Spinnaker License";
                licenseWin.Content = licenseDock;
                licenseWin.Height = 350;
                licenseWin.Width = 280;
                licenseWin.ResizeMode = ResizeMode.NoResize;
                licenseWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                licenseDock.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                licenseDock.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;

                // Modal, so the About window waits until the license window closes.
                licenseWin.ShowDialog();

            };
            var closeButton = new Button();
            closeButton.Content = "Close";
            closeButton.Width = 80;
            closeButton.IsDefault = true;
            closeButton.Click += delegate (object o, RoutedEventArgs arg)
            {
                aboutWin.Close();
            };

            DockPanel panel = new DockPanel();
            // LastChildFill false keeps the buttons at their widths, one docked left and one
            // docked right.
            panel.LastChildFill = false;
            DockPanel.SetDock(licenseButton, Dock.Left);
            DockPanel.SetDock(closeButton, Dock.Right);
            licenseButton.Margin = new Thickness(30, 10, 10, 10);
            closeButton.Margin = new Thickness(10, 10, 30, 10);
            panel.Children.Add(licenseButton);
            panel.Children.Add(closeButton);

            stack.Children.Add(panel);

            aboutWin.Title = $"About SpinView";
            aboutWin.Content = stack;

            aboutWin.ResizeMode = ResizeMode.NoResize;
            aboutWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Sizes itself to the labels and buttons, since resizing is disabled.
            aboutWin.SizeToContent = SizeToContent.WidthAndHeight;
            aboutWin.Margin = new Thickness(7);

            // Not modal, so the main window stays usable while it is open.
            aboutWin.Show();
        }

        private void showFeedback(bool userInitiated)
        {
          // Shown modally and owned by this window; userInitiated tells the popup whether the user
          // asked for it.
          FeedbackPopupWindow popup = new FeedbackPopupWindow(userInitiated);
          popup.Owner = this;
          popup.ShowDialog();
        }

        private void btn_GiveFeedback_Click(object sender, RoutedEventArgs e)
        {
          // just show the popup
          showFeedback(true);
        }

        /// <summary>
        /// Toggles stream-only mode when Ctrl+Shift+F are all held, read from the keyboard state
        /// rather than from the event arguments.
        /// </summary>
        private void ToggleStreamingOnlyDisplayMode(object sender, KeyEventArgs e)
        {
            if ((Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && Keyboard.IsKeyDown(Key.F))
            {
                _streamOnlyMode = !_streamOnlyMode;

                if (_streamOnlyMode)
                {
                    log.Warn($"Stream only mode enabled. Controls will disappear next time a new camera is streamed. Press Ctrl+Shift+F to disable stream only mode.");
                }
                else
                {
                    log.Warn($"Stream only mode disabled. Regular behavior for tool windows will resume. Press Ctrl+Shift+F to enable stream only mode.");
                }

                // Panes are hidden at once only while something is streaming; otherwise the next
                // streaming window hides them.
                if (IsStreaming && _streamOnlyMode && _imageDrawingDictionary.Count > 0)
                {
                    this.camSelWindow.CanClose = true;
                    this.camSelWindow.Close();
                    this.featureWindow.CanClose = true;
                    this.featureWindow.Close();
                    this.logViewWindow.CanClose = true;
                    this.logViewWindow.Close();
                    this.SpinViewGrid.RowDefinitions[0].Height = new GridLength(0);
                    this.m_menu.Visibility = Visibility.Collapsed;
                    this.WindowStyle = WindowStyle.None;
                }

                // Turning the mode off restores the panes as non-closable, the 30-unit menu row
                // and the normal border.
                if (!_streamOnlyMode)
                {
                    this.logViewWindow.CanClose = false;
                    this.logViewWindow.Activate();
                    this.camSelWindow.CanClose = false;
                    this.camSelWindow.Activate();
                    this.featureWindow.CanClose = false;
                    this.featureWindow.Activate();
                    this.SpinViewGrid.RowDefinitions[0].Height = new GridLength(30);
                    this.m_menu.Visibility = Visibility.Visible;
                    this.WindowStyle = WindowStyle.SingleBorderWindow;
                }

            }
        }

        private void btn_ResetSettings_Click(object sender, RoutedEventArgs e)
        {
            // Only marks the settings for deletion; Window_Closing removes the files.
            _deleteCachedSettings = true;
            DeleteLicenseFile();
            MessageBox.Show("Default settings will be loaded when application restarts.", "Reset to default settings", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void DeleteLicenseFile()
        {
            // Check if the license file exists.
            if (!File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Spinnaker\\Shared\\License\\License.dat"))
            {
                return;
            }

            // The license files are deleted only after the user confirms.
            MessageBoxResult result = MessageBox.Show("Remove license file?", "License File", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                //
                // Remove license file
                //
                try
                {
                    // GetDirectoryName of a path ending in a backslash returns that folder itself,
                    // so every file in the License folder is deleted.
                    string[] licenseDir = Directory.GetFiles(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Spinnaker\\Shared\\License\\"));
                    foreach (string license in licenseDir)
                    {
                        File.Delete(license);
                    }
                }
                catch (Exception err)
                {
                    // The first failing delete stops the loop, and the error is logged at debug
                    // level.
                    log.Debug("Problem removing license file.", err);
                    return;
                }
            }
        }

        private void btn_timing_Click(object sender, RoutedEventArgs e)
        {
            // Shows the latest value of each timing span; several may come from different cameras
            // if initializations were interrupted.
            StringBuilder timings = new StringBuilder();

            timings.AppendLine("Timing profiling for lastly started camera");
            timings.AppendLine();

            timings.AppendLine(string.Format("Window load took: {0} ms", spanWindowLoad.TotalMilliseconds));
            timings.AppendLine(string.Format("Camera.Init() took: {0} ms", spanInit.TotalMilliseconds));
            timings.AppendLine(string.Format("Populating feature treeview took: {0} ms", spanFeaturePropertyGridPopulation.TotalMilliseconds));
            timings.AppendLine(string.Format("Creating XML GUI took: {0} ms", spanXMLGUIPopulation.TotalMilliseconds));
            timings.AppendLine(string.Format("Creating streaming window took: {0} ms", spanImageDrawingWindowPopulation.TotalMilliseconds));

            timings.AppendLine("\n======= CameraSelectionControl Timing Start ========");

            timings.AppendLine("======= CameraSelectionControl Timing End ========");

            // The caption tells the user the text can be copied with Ctrl+C.
            MessageBox.Show(timings.ToString(), "Hold \"Ctrl + C\" to copy to clipboard");
        }

        /// <summary>
        ///  Helper function to clean up device serial number extraction
        /// </summary>
        /// <param name="camera"></param>
        /// <returns></returns>
        private static String RetrieveDeviceSerial(IManagedCamera camera)
        {
            // Returns "" for a null camera or when the serial node cannot be read. Errors from
            // GetTLDeviceNodeMap are not caught here, which is why callers wrap this in try
            // blocks.
            String device_serial_number = "";

            if (camera == null)
            {
                return "";
            }

            INodeMap nodeMap;
            nodeMap = nodeMap = camera.GetTLDeviceNodeMap();

            try
            {
                // A missing node makes Value throw NullReferenceException, which the empty catch
                // turns into "".
                device_serial_number = nodeMap.GetNode<StringReg>("DeviceSerialNumber").Value;
            }
            catch
            {

            }

            return device_serial_number;
        }

        //
        // Helper function to calculate position of window to put it in the center of the screen.
        //
        private void MoveWindowToCenterOfScreen()
        {
            // Input parameters
            double screenHeight = System.Windows.SystemParameters.WorkArea.Height;
            // With a work area of 1920 by 1040 and a window of 1280 by 800, Top is 120 and Left is
            // 320.
            double screenWidth = System.Windows.SystemParameters.WorkArea.Width;

            // Calculate appropriate coordinates and position the window
            this.Top = (screenHeight - this.Height) / 2d;
            this.Left = (screenWidth - this.Width) / 2d;
        }

        //
        // Helper function that encapsulates DeviceInformation instantiation and caching
        //
        private DeviceInformation RetrieveCameraDeviceInformation(IManagedCamera camera)
        {
            // Creates the device information on first request and caches it per camera; a null
            // camera returns null.
            if (camera == null)
            {
                return null;
            }

            if (_cameraDeviceInformationDictionary == null)
            {
                _cameraDeviceInformationDictionary = new Dictionary<IManagedCamera, DeviceInformation>();
            }
            if (_cameraDeviceInformationDictionary.ContainsKey(camera))
            {
                // The LINQ query returns the same value a dictionary lookup would; ContainsKey
                // guarantees First finds one.
                return (from x in (_cameraDeviceInformationDictionary) where x.Key == camera select x.Value).First();
            }
            else
            {
                DeviceInformation device_information;
                // Built from the transport-layer device node map, so it works without Camera.Init.
                device_information = new DeviceInformation(camera.GetTLDeviceNodeMap());
                _cameraDeviceInformationDictionary.Add(camera, device_information);

                return device_information;
            }
        }

        //
        // Helper function that encapsulates DeviceInformation instantiation and caching
        //
        private DeviceInformation RetrieveInterfaceDeviceInformation(ManagedInterface interfaceObject)
        {
            // Same caching pattern for interfaces, built from the interface's transport-layer node
            // map.
            if (interfaceObject == null)
            {
                return null;
            }

            if (_interfaceDeviceInformationDictionary == null)
            {
                _interfaceDeviceInformationDictionary = new Dictionary<IManagedInterface, DeviceInformation>();
            }
            if (_interfaceDeviceInformationDictionary.ContainsKey(interfaceObject))
            {
                return (from x in _interfaceDeviceInformationDictionary where x.Key == interfaceObject select x.Value).First();
            }
            else
            {
                DeviceInformation device_information;
                device_information = new DeviceInformation(interfaceObject.GetTLNodeMap());
                _interfaceDeviceInformationDictionary.Add(interfaceObject, device_information);
                return device_information;
            }
        }

        //
        // Helper function that encapsulates DeviceInformation instantiation and caching
        //
        private DeviceInformation RetrieveSystemInformation(ManagedSystem systemObject)
        {
            // Same caching pattern for the system, built from the system's transport-layer node
            // map.
            if (systemObject == null)
            {
                return null;
            }

            if (_systemInformationDictionary == null)
            {
                _systemInformationDictionary = new Dictionary<IManagedSystem, DeviceInformation>();
            }
            if (_systemInformationDictionary.ContainsKey(systemObject))
            {
                return (from x in _systemInformationDictionary where x.Key == systemObject select x.Value).First();
            }
            else
            {
                DeviceInformation device_information;
                device_information = new DeviceInformation(systemObject.GetTLNodeMap());
                _systemInformationDictionary.Add(systemObject, device_information);
                return device_information;
            }
        }

        public static void Notice(ILog log, object message, Exception ex = null)
        {
            // ILog has no Notice method, so the underlying logger is called directly at
            // Level.Notice.
            log.Logger.Log(null, log4net.Core.Level.Notice, message, ex);
        }

        void log4net.Appender.IAppender.Close()
        {
            // If log4net closes this appender, the window itself is closed.
            Close();
        }

        //
        // Feedback logic
        //
        private void ResetCursorShowFeedbackDialogue()
        {
          // Clears any wait cursor so the popup can be used normally.
          Mouse.OverrideCursor = null; // deactivate spinner

          showFeedback(false);

          // and then reset cursor to blank
          Mouse.OverrideCursor = null;

        }

        /// <summary>
        /// Prompts the feedback survey if user meets the conditions that we have set up. When called,
        /// the state of the window will initiate a thread used for the prompt.
        /// </summary>
        private void PromptFeedbackWindow()
        {
          // The survey is offered only when it has not yet been shown this run, the user has not
          // opted out, and at least 7 cameras have been opened since the last survey.
          bool noSkip = showFeedbackPrompt;
          bool noFutureSkip = !SpinView.Properties.Settings.Default.noFutureSurveyPopup;
          bool opened_min_times = SpinView.Properties.Settings.Default.numOpenedSinceLastSurvey >= numOpenedToPromptFeedback;

          // .... and then see if FeedbackPopup shows
          bool show = noSkip && noFutureSkip && opened_min_times;

          // the feedback popup can only be shown from a thread set up as STA,
          // otherwise it is dispatched to the application thread

          if (show)
          {
            // The popup needs an STA thread; from any other thread it is queued to the application
            // dispatcher with BeginInvoke, so it appears later and this method returns at once.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            {
              Application.Current.Dispatcher.BeginInvoke((Action)(() =>
              {
                ResetCursorShowFeedbackDialogue();
              }));
            }
            else
            {
              ResetCursorShowFeedbackDialogue();
            }
            // Cleared even when the popup is only queued, so a second close in this run cannot
            // queue another one.
            showFeedbackPrompt = false; // only ask once per app - not on each closed camera
          }

        }

    }
}
