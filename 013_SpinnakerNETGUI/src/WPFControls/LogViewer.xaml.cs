/*
 * Shows log events from the managed library and the GUI factory in a filterable, sortable WPF data
 * grid, with per-level counters, text search, export and persisted view settings. One
 * LogEventHandler is registered with the GUIFactory and, when its check box is set, the
 * ManagedSystem; its callback only appends events to a locked buffer, _tempEntries. A Windows
 * Forms timer ticks every _refreshInterval ms and, unless paused or busy, starts a
 * BackgroundWorker that copies qualifying entries, clears the buffer and queues a dispatcher
 * update that appends the batch to LogEntries, updates counters and trims to the capacity. The
 * collection view filter then applies source, minimum level and search text to what the grid
 * shows. Menu handlers change columns, sources, level and sort and call SaveSettings, which does
 * nothing while the constructor or ApplySettings is running.
 */
namespace SpinnakerNET.GUI.WPFControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using log4net;
    using Forms = System.Windows.Forms;

    /// <summary>
    /// Interaction logic for LogViewer.xaml
    /// </summary>
    public partial class LogViewer : UserControl, INotifyPropertyChanged, ISettings, IDisposable
    {
        #region Declare Variables

        /// <summary>
        /// Diagnostics for this control's own failures; the catch blocks that log write here and do
        /// not rethrow.
        /// </summary>
        private readonly ILog log = log4net.LogManager.GetLogger(typeof(LogViewer));
        /// <summary>
        /// Separate named logger that receives one Notice entry per buffered error-level event,
        /// built in AnalyticsLogError.
        /// </summary>
        private readonly ILog analytics = log4net.LogManager.GetLogger("Analytics");

        /// <summary>
        /// Collection of log entries displayed in the view.
        /// </summary>
        public LogEntryCollection LogEntries;
        /// <summary>
        /// Holds each handler created by InitializeCollectionData.
        /// </summary>
        private List<LogEventHandler> _logEventMonitors;
        /// <summary>
        /// Logger names whose entries may be shown; the NumberOfLoggers getter rebuilds it from the
        /// source check boxes, and the worker, AppendLog and the view filter all test entries
        /// against it.
        /// </summary>
        private List<string> _loggersToDisplay;
        /// <summary>
        /// Buffer shared between the event callback and the update worker. Both lock on this list,
        /// so an add can never land between the worker's copy and its clear.
        /// </summary>
        private List<LogEventHandler.LogEventArgs> _tempEntries;

        /// <summary>
        /// Timer for the toolbar status icon
        /// </summary>
        private System.Timers.Timer _statusIconTimer;
        /// <summary>
        /// Source of library log events; its handler registration follows the Spinnaker check box
        /// and its priority level follows the selected level. Dispose releases it.
        /// </summary>
        private ManagedSystem _system;
        /// <summary>
        /// Source of GUI log events; InitializeCollectionData registers the handler here at
        /// start-up, before any stored settings are applied.
        /// </summary>
        private GUIFactory _factory;
        /// <summary>
        /// Time of last successfully received log entry
        /// </summary>
        private DateTime _lastUpdated;
        /// <summary>
        /// Minimum logging level required to log an entry
        /// </summary>
        private ManagedLoggingLevel _level;
        /// <summary>
        /// Event handler to register and unregister log events
        /// </summary>
        private LogEventHandler _handler;
        /// <summary>
        /// Sort method applied to displayed log entries
        /// </summary>
        private MessageSortMethod _sysLogSortMethod;

        /// <summary>
        /// Persistent UI settings
        /// </summary>
        private PersistentSettings _settings;

        /// <summary>
        /// Drives the batching: each tick may start the update worker. Its interval comes from
        /// _refreshInterval, which ApplySettings can change.
        /// </summary>
        private Forms.Timer _timer;
        /// <summary>
        /// Created on the first timer tick and reused; it stays null until then, which
        /// updateMessageCapacity_Click checks before running it.
        /// </summary>
        private BackgroundWorker _updateWorker;

        #endregion Declare Variables

        #region Data Binding

        /// <summary>
        /// Per-level running totals. They grow as entries are added and are not lowered when old
        /// entries are trimmed; only ResetCounters zeros them.
        /// </summary>
        private int _numUnknownMessage = 0;
        private int _numDebugMessage = 0;
        private int _numInfoMessages = 0;
        private int _numWarnMessages = 0;
        private int _numErrorMessages = 0;
        private int _numCritMessages = 0;
        private int _numAlertMessages = 0;
        private int _numFatalMessages = 0;

        /// <summary>
        /// Each counter setter stores the value and raises PropertyChanged with the property name
        /// as a string literal, so the literal must be changed with the name if a property is
        /// renamed.
        /// </summary>
        public int NumberOfUnknownMessages
        {
            get { return _numUnknownMessage; }
            set
            {
                _numUnknownMessage = value;
                NotifyPropertyChanged("NumberOfUnknownMessages");
            }
        }
        public int NumberOfDebugMessages
        {
            get { return _numDebugMessage; }
            set
            {
                _numDebugMessage = value;
                NotifyPropertyChanged("NumberOfDebugMessages");
            }
        }
        public int NumberOfInfoMessages
        {
            get { return _numInfoMessages; }
            set
            {
                _numInfoMessages = value;
                NotifyPropertyChanged("NumberOfInfoMessages");

            }
        }
        public int NumberOfWarnMessages
        {
            get { return _numWarnMessages; }
            set
            {
                _numWarnMessages = value;
                NotifyPropertyChanged("NumberOfWarnMessages");
            }
        }
        public int NumberOfErrorMessages
        {
            get { return _numErrorMessages; }
            set
            {
                _numErrorMessages = value;
                NotifyPropertyChanged("NumberOfErrorMessages");
            }
        }
        public int NumberOfCritMessages
        {
            get { return _numCritMessages; }
            set
            {
                _numCritMessages = value;
                NotifyPropertyChanged("NumberOfCritMessages");
            }
        }

        public int NumberOfAlertMessages
        {
            get { return _numAlertMessages; }
            set
            {
                _numAlertMessages = value;
                NotifyPropertyChanged("NumberOfAlertMessages");
            }
        }

        public int NumberOfFatalMessages
        {
            get { return _numFatalMessages; }
            set
            {
                _numFatalMessages = value;
                NotifyPropertyChanged("NumberOfFatalMessages");
            }
        }

        /// <summary>
        /// Search scope flags read by DoSearchOperation; by default only the message text is
        /// searched, case-insensitively and word by word.
        /// </summary>
        private bool _searchPriority = false;
        private bool _searchLoggerName = false;
        private bool _searchComponent = false;
        private bool _searchMessage = true;
        private bool _searchDetails = false;
        private bool _searchWholeWord = false;
        private bool _matchCase = false;

        /// <summary>
        /// Drives the busy status icon: set true when a batch lands and reset by the one-second
        /// status timer. The constructor sets it false once set-up is done.
        /// </summary>
        private bool _isUpdating = true;
        /// <summary>
        /// When true, on_timer_Tick starts no batch, so events accumulate in _tempEntries until it
        /// is false again.
        /// </summary>
        private bool _paused = false;

        /// <summary>
        /// The search option properties below are read by DoSearchOperation on each filter pass;
        /// changing one has no effect on the grid until the view is refreshed.
        /// </summary>
        public bool MatchCase
        {
            get { return _matchCase; }
            set
            {
                _matchCase = value;
                NotifyPropertyChanged("MatchCase");
            }
        }
        public bool SearchWholeWord
        {
            get { return _searchWholeWord; }
            set
            {
                _searchWholeWord = value;
                NotifyPropertyChanged("SearchWholeWord");
            }
        }
        public bool SearchPriority
        {
            get { return _searchPriority; }
            set
            {
                _searchPriority = value;
                NotifyPropertyChanged("SearchPriority");
            }
        }
        public bool SearchLoggerName
        {
            get { return _searchLoggerName; }
            set
            {
                _searchLoggerName = value;
                NotifyPropertyChanged("SearchLoggerName");
            }
        }
        public bool SearchComponent
        {
            get { return _searchComponent; }
            set
            {
                _searchComponent = value;
                NotifyPropertyChanged("SearchComponent");
            }
        }
        public bool SearchMessage
        {
            get { return _searchMessage; }
            set
            {
                _searchMessage = value;
                NotifyPropertyChanged("SearchMessage");
            }
        }
        public bool SearchDetails
        {
            get { return _searchDetails; }
            set
            {
                _searchDetails = value;
                NotifyPropertyChanged("SearchDetails");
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

        public bool IsPaused
        {
            get { return _paused; }
            set
            {
                _paused = value;
                NotifyPropertyChanged("IsPaused");
            }
        }
        /// <summary>
        /// Set from LogEntries.Count by IncrementCounters, so it shows the collection size at the
        /// moment of the last counter update.
        /// </summary>
        private int _numOfMessages = 0;
        /// <summary>
        /// Number of logging sources properly connected
        /// </summary>
        public int NumberOfLoggers
        {
            // The getter has a side effect: besides counting checked source menu items, it clears
            // and rebuilds _loggersToDisplay from the two source check boxes. Callers write
            // NumberOfLoggers++ to trigger exactly this, since the setter ignores its value and
            // only raises PropertyChanged so bindings read the getter again.
            get
            {
                int value = 0;
                // Determine number logging sources enabled.
                foreach (MenuItem item in loggersSelected.Items)
                {
                    if (item.IsChecked) value++;
                }

                // Update list of logger names to display.
                if (_loggersToDisplay == null)
                    _loggersToDisplay = new List<string>();

                _loggersToDisplay.Clear();

                // The library source maps to three callback logger names, the GUI source to one;
                // with both unchecked the list is empty and the filter and worker drop every
                // entry.
                if (enableSpinnaker.IsChecked)
                {
                    _loggersToDisplay.Add("GenTLCallback");
                    _loggersToDisplay.Add("SpinnakerCallback");
                    _loggersToDisplay.Add("SpinnakerNETCallback");
                }
                if (enableSpinnakerNETGUI.IsChecked)
                {
                    _loggersToDisplay.Add("SpinnakerNETGUI");
                }

                return value;
            }
            // The incoming value is discarded; the count is always recomputed in the getter.
            set
            {
                NotifyPropertyChanged("NumberOfLoggers");
            }
        }
        public int NumberOfMessages
        {
            get { return _numOfMessages; }
            set
            {
                _numOfMessages = value;
                NotifyPropertyChanged("NumberOfMessages");
            }
        }

        /// <summary>
        /// Time of Last log entry update.
        /// </summary>
        public DateTime TimeOfLastUpdate
        {
            get { return _lastUpdated; }
            set
            {
                _lastUpdated = value;

                //DataBinding
                NotifyPropertyChanged("TimeOfLastUpdate");
            }
        }

        #endregion // Data Binding
        /// <summary>
        /// Capacity of LogEntries; the worker removes the oldest entries beyond it. Zero is
        /// accepted by the capacity dialog and empties the list on the next batch.
        /// </summary>
        private int _maximumNumberOfMessagesToDisplay = 1000;

        /// <summary>
        /// Raises PropertyChanged on whatever thread calls it; the null check skips the raise when
        /// nothing is subscribed.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        public LogViewer()
        {
            // Marks construction so that any SaveSettings call made during set-up returns early.
            _initializing = true;
            // Must run first: the named controls and the Resources dictionary used below are
            // created here.
            InitializeComponent();

            // Shared settings instance used by SaveSettings; ApplySettings replaces it with the
            // object it is given.
            _settings = PersistentSettings.Instance;

            // Initialize data monitoring and collection.
            _logEventMonitors = new List<LogEventHandler>();
            // LogEntries is the same object as the "entries" resource declared in markup, so the
            // markup and this code share one collection.
            LogEntries = (LogEntryCollection)this.Resources["entries"];
            _tempEntries = new List<LogEventHandler.LogEventArgs>();

            // Ticks at _refreshInterval, 1000 ms unless ApplySettings changes it. It must exist
            // before InitializeCollectionData, which starts it.
            _timer = new Forms.Timer();
            _timer.Tick += new EventHandler(on_timer_Tick);
            _timer.Interval = _refreshInterval;

            // Always track Unmanaged icon events
            if (_loggersToDisplay == null)
                _loggersToDisplay = new List<string>();
            // Provisional only: the NumberOfLoggers++ in InitializeCollectionData clears this list
            // and rebuilds it from the check boxes.
            _loggersToDisplay.Add("SpinnakerNETGUI");

            // Initialize toolbar animated status icon timer
            _statusIconTimer = new System.Timers.Timer();
            // Timer_Elapsed stops this timer on its first elapse, so the busy icon shows for about
            // a second after each start.
            _statusIconTimer.Interval = 1000.0; //milliseconds
            _statusIconTimer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);

            // Creates and registers the handler and starts the refresh timer, so both timers must
            // already be built.
            InitializeCollectionData();

            // Row details start hidden; ApplySettings may show them from stored settings.
            dataGrid.RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.Collapsed;

            IsUpdating = false;
            TimeOfLastUpdate = DateTime.Now;
            DetermineDebugPriorityVisibility();
            // Construction finished; from here on menu changes persist through SaveSettings.
            _initializing = false;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Idempotent through _isDisposed. Only the ManagedSystem is released, and only on the
        /// explicit path where disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed) return;

            if (disposing)
            {
                if (_system != null)
                {
                    _system.Dispose();
                    _system = null;
                }
            }
            _isDisposed = true;
        }

        /// <summary>
        /// Makes the Debug priority menu entry visible; failures are logged at Debug instead of
        /// thrown, since it runs from the constructor and from the finally block of ApplySettings.
        /// </summary>
        private void DetermineDebugPriorityVisibility()
        {
            try
            {
                priorityDebug.Visibility = System.Windows.Visibility.Visible;
            }
            catch (Exception exc)
            {
                log.Debug("Problem performing logging level changes.", exc);
            }
        }

        /// <summary>
        /// _applyingSettings blocks SaveSettings and priority_Click while ApplySettings runs;
        /// _initializing blocks SaveSettings during construction.
        /// </summary>
        private bool _applyingSettings = false;
        private bool _initializing = false;
        private bool _isDisposed = false;
        /// <summary>
        /// Milliseconds between buffer drains; persisted as RefreshInterval.
        /// </summary>
        private int _refreshInterval = 1000;

        /// <summary>
        /// Timed event to read newly received log entries from Managed Library.
        /// This prevents a deadlock which occurs when timer_Tick and OnNewEntryRead
        /// functions are read during an update.
        /// </summary>
        private void on_timer_Tick(object sender, EventArgs e)
        {
            // The worker is created lazily on the first tick and reused; the IsBusy check keeps
            // two batches from running at once, and an empty buffer skips the run entirely. While
            // paused, new entries wait in the buffer until the viewer is resumed.
            if (_updateWorker == null)
            {
                _updateWorker = new BackgroundWorker();
                _updateWorker.DoWork += UpdateWorker_DoWork;
            }

            if (_paused || _updateWorker.IsBusy || _tempEntries.Count == 0)
                return;

            // DoWork runs on a thread-pool thread, so the buffer copy and filtering happen off the
            // UI thread.
            _updateWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Sends one structured entry to the Analytics logger at Notice level: the anonymous object
        /// is the log message itself, with category, action and label taken from the arguments.
        /// </summary>
        private void AnalyticsLogError(string category, string action, string label)
        {
            var values = new
            {
                category = category,
                action = action,
                label = label
            };
            // ILog offers shortcut methods only from Debug through Fatal, so the Notice level is
            // reached through the underlying ILogger; the null caller type and null exception
            // leave both unset.
            analytics.Logger.Log(null, log4net.Core.Level.Notice, values, null);
        }

        /// <summary>
        /// Runs on a worker thread. Holding the buffer lock, it keeps entries that pass the level
        /// and source filters, reports error-level ones to analytics, queues the UI update and
        /// clears the buffer. Entries that fail the filters are discarded by the clear, so lowering
        /// the level or enabling a source later does not bring them back.
        /// </summary>
        private void UpdateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;

            // Ensure only one thread at a time can be in this block.
            lock (_tempEntries)
            {
                try
                {
                    // Copy log entries to local list while holding lock.
                    List<LogEntry> newList = new List<LogEntry>();
                    foreach (LogEventHandler.LogEventArgs entry in _tempEntries)
                    {
                        // An entry is kept when its level value is at or below _level and its
                        // logger name is an enabled source; for instance, if _level had value 4,
                        // entries of value 3 or 4 are kept and 5 is dropped.
                        if (entry.LogEvent.Level <= _level && _loggersToDisplay.Contains(entry.LogEvent.Logger))
                            newList.Add(entry.NewEntry);
                        // Analytics ignores the display filters: every buffered event at or below
                        // Error is reported, including events from a disabled source.
                        if (entry.LogEvent.Level <= ManagedLoggingLevel.Error)
                        {
                            // Send analytics entry for errors
                            AnalyticsLogError(entry.LogEvent.Logger, entry.LogEvent.TheadName, entry.LogEvent.Message);
                        }
                    }

                    // The UI collection and bound properties are changed only through the
                    // dispatcher. newList is a separate list, so clearing _tempEntries right after
                    // queuing leaves the waiting batch intact.
                    Dispatcher.BeginInvoke(
                    new Action(delegate
                    {
                        // Pause icon
                        IsUpdating = true;
                        // Timer_Elapsed clears the busy flag again about a second later.
                        _statusIconTimer.Start();

                        // Add log entry and update counts
                        LogEntries.AddRange(newList);
                        // Runs after AddRange and before trimming, so NumberOfMessages here is the
                        // size including the new batch, before excess entries are removed.
                        IncrementCounters(newList);

                        // Update time stamp
                        TimeOfLastUpdate = DateTime.Now;
                        // Remove excess log entries to keep memory low.
                        while (LogEntries.Count > _maximumNumberOfMessagesToDisplay)
                        {
                            // Oldest entries sit at the front. Example: capacity 1000, 995 held, a
                            // batch of 10 gives 1005, so the first 5 are removed.
                            LogEntries.RemoveAt(0);
                        }

                        // Set view to last log entry
                        if (enableAutoScroll.IsChecked && dataGrid.Items.Count > 0)
                        {
                            // Items is the grid's view, so this targets the last row after
                            // filtering and sorting.
                            dataGrid.ScrollIntoView(dataGrid.Items[dataGrid.Items.Count-1]);
                        }

                    }), System.Windows.Threading.DispatcherPriority.Input, null);


                    // Cleared inside the lock, so an event arriving meanwhile blocks in
                    // OnNewEntryRead and lands in the emptied buffer for the next tick.
                    _tempEntries.Clear();
                }
                catch (Exception exc)
                {
                    // An exception before the clear leaves the buffer as it was, so the same
                    // entries are processed again on the next tick.
                    Debug.WriteLine(exc.Message);
                    log.Debug("Problem processing new log message.", exc);
                }
            }
        }

        // Toolbar display result status animation
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a System.Timers thread-pool thread after 1000 ms; it clears the busy flag
            // and stops the timer, so it fires once per start.
            IsUpdating = false;
            _statusIconTimer.Stop();
        }

        /// <summary>
        /// Creates the single handler, creates _system and _factory if absent, and registers the
        /// handler with the factory only; the library source is registered later by
        /// UpdateNumOfLoggers when its check box is set. The increment rebuilds _loggersToDisplay,
        /// then the refresh timer starts. A failure at any step is logged and can leave the timer
        /// unstarted.
        /// </summary>
        private void InitializeCollectionData()
        {
            try
            {
                _handler = new LogEventHandler();
                _handler.OnNewLogReceived += OnNewEntryRead;

                if (_system == null)
                    _system = new ManagedSystem();
                if (_factory == null)
                    _factory = new GUIFactory();

                _factory.RegisterLoggingEventHandler(_handler);
                _logEventMonitors.Add(_handler);

                NumberOfLoggers++;
                _timer.Start();
            }
            catch (Exception exc)
            {
                log.Error(string.Format("Problem Creating LogEventHandler."), exc);
            }
        }


        /// <summary>
        /// Zeros every count; clearView_Click calls it right after emptying LogEntries so list and
        /// counts start again together.
        /// </summary>
        private void ResetCounters()
        {
            NumberOfMessages = 0;
            NumberOfDebugMessages = 0;
            NumberOfInfoMessages = 0;
            NumberOfWarnMessages = 0;
            NumberOfErrorMessages = 0;
            NumberOfCritMessages = 0;
            NumberOfAlertMessages = 0;
            NumberOfFatalMessages = 0;
            NumberOfUnknownMessages = 0;
        }

        /// <summary>
        /// Single-entry counterpart used by AppendLog. Levels not listed in the switch change no
        /// counter.
        /// </summary>
        private void IncrementCounters(LogEntry entry)
        {
            NumberOfMessages = LogEntries.Count;

            switch (entry.LogPriority)
            {
                case ManagedLoggingLevel.Info:
                    NumberOfInfoMessages++;
                    break;
                case ManagedLoggingLevel.Debug:
                    NumberOfDebugMessages++;
                    break;
                case ManagedLoggingLevel.Warn:
                    NumberOfWarnMessages++;
                    break;
                case ManagedLoggingLevel.Error:
                    NumberOfErrorMessages++;
                    break;
                case ManagedLoggingLevel.Critical:
                    NumberOfCritMessages++;
                    break;
                case ManagedLoggingLevel.Alert:
                    NumberOfAlertMessages++;
                    break;
                case ManagedLoggingLevel.Fatal:
                    NumberOfFatalMessages++;
                    break;
                case ManagedLoggingLevel.Unknown:
                    NumberOfUnknownMessages++;
                    break;
            }
        }

        /// <summary>
        /// Batch version: tallies in locals and adds each total once, so each counter raises
        /// PropertyChanged at most once per batch. Example: 3 Info and 1 Error entries give
        /// NumberOfInfoMessages += 3 and NumberOfErrorMessages += 1, with two notifications.
        /// </summary>
        private void IncrementCounters(List<LogEntry> entries)
        {
            NumberOfMessages = LogEntries.Count;

            Int32 info = 0;
            Int32 debug = 0;
            Int32 warn = 0;
            Int32 error = 0;
            Int32 crit = 0;
            Int32 alert = 0;
            Int32 fatal = 0;
            Int32 unknown = 0;

            foreach (LogEntry entry in entries)
            {
                switch (entry.LogPriority)
                {
                    case ManagedLoggingLevel.Info:
                        info++;
                        break;
                    case ManagedLoggingLevel.Debug:
                        debug++;
                        break;
                    case ManagedLoggingLevel.Warn:
                        warn++;
                        break;
                    case ManagedLoggingLevel.Error:
                        error++;
                        break;
                    case ManagedLoggingLevel.Critical:
                        crit++;
                        break;
                    case ManagedLoggingLevel.Alert:
                        alert++;
                        break;
                    case ManagedLoggingLevel.Fatal:
                        fatal++;
                        break;
                    case ManagedLoggingLevel.Unknown:
                        unknown++;
                        break;
                }
            }
            // Levels with no entries in this batch are skipped, so their properties raise no
            // change event.
            if (info > 0) { NumberOfInfoMessages += info; }
            if (debug > 0) { NumberOfDebugMessages += debug; }
            if (warn > 0) { NumberOfWarnMessages += warn; }
            if (error > 0) { NumberOfErrorMessages += error; }
            if (crit > 0) { NumberOfCritMessages += crit; }
            if (alert > 0) { NumberOfAlertMessages += alert; }
            if (fatal > 0) { NumberOfFatalMessages += fatal; }
            if (unknown > 0) { NumberOfUnknownMessages += unknown; }

        }

        /// <summary>
        /// Search predicate for the view filter. Empty or whitespace text accepts everything.
        /// Otherwise each enabled field (priority, logger, message, component, details) is tested
        /// in that order with a substring match, case-sensitive only when MatchCase is set; the
        /// first hit returns true and no hit returns false.
        /// </summary>
        private bool DoSearchOperation(LogEntry entry)
        {
            string keyword = searchTextBox.Text;

            // Accept all items if search is empty.
            if (keyword.Trim().Length == 0)
                return true;

            // Whole-word mode tests the full search text as one substring rather than checking
            // word boundaries: "lost frame" matches "camera lost frame 12" and also "lost frames".
            if (SearchWholeWord)
            {
                if (SearchPriority)
                {
                    if (MatchCase)
                    {
                        if (entry.LogPriority.ToString().Contains(keyword))
                            return true;
                    }
                    else
                    {
                        // The case-insensitive form lowercases both sides; e.g. "warn" matches a
                        // priority whose name is Warn.
                        if (entry.LogPriority.ToString().ToLower().Contains(keyword.ToLower()))
                            return true;
                    }
                }
                if (SearchLoggerName)
                {
                    if (MatchCase)
                    {
                        if (entry.Logger.ToString().Contains(keyword))
                            return true;
                    }
                    else
                    {
                        if (entry.Logger.ToString().ToLower().Contains(keyword.ToLower()))
                            return true;
                    }
                }
                if (SearchMessage)
                {
                    if (MatchCase)
                    {
                        if (entry.Message.ToString().Contains(keyword))
                            return true;
                    }
                    else
                    {
                        if (entry.Message.ToString().ToLower().Contains(keyword.ToLower()))
                            return true;
                    }
                }
                if (SearchComponent)
                {
                    if (MatchCase)
                    {
                        if (entry.Component.ToString().Contains(keyword))
                            return true;
                    }
                    else
                    {
                        if (entry.Component.ToString().ToLower().Contains(keyword.ToLower()))
                            return true;
                    }
                }
                if (SearchDetails)
                {
                    if (MatchCase)
                    {
                        // Details means the exception message; entries built by AppendLog hold an
                        // empty string here when there was no exception.
                        if (entry.ExceptionMessage.ToString().Contains(keyword))
                            return true;
                    }
                    else
                    {
                        if (entry.ExceptionMessage.ToString().ToLower().Contains(keyword.ToLower()))
                            return true;
                    }
                }

            }
            else
            {
                // Word mode: the text is split on single spaces and the entry matches if any word
                // hits any enabled field, so "cam error" matches entries containing either word.
                // Consecutive or trailing spaces yield empty words, and an empty word is contained
                // in every string, so such text matches every entry on an enabled field.
                string[] keywords = searchTextBox.Text.Split(' ');
                foreach (var value in keywords)
                {

                    if (SearchPriority)
                    {
                        if (MatchCase)
                        {
                            if (entry.LogPriority.ToString().Contains(value))
                                return true;
                        }
                        else
                        {
                            if (entry.LogPriority.ToString().ToLower().Contains(value.ToLower()))
                                return true;
                        }
                    }
                    if (SearchLoggerName)
                    {
                        if (MatchCase)
                        {
                            if (entry.Logger.ToString().Contains(value))
                                return true;
                        }
                        else
                        {
                            if (entry.Logger.ToString().ToLower().Contains(value.ToLower()))
                                return true;
                        }
                    }
                    if (SearchMessage)
                    {
                        if (MatchCase)
                        {
                            if (entry.Message.ToString().Contains(value))
                                return true;
                        }
                        else
                        {
                            if (entry.Message.ToString().ToLower().Contains(value.ToLower()))
                                return true;
                        }
                    }
                    if (SearchComponent)
                    {
                        if (MatchCase)
                        {
                            if (entry.Component.ToString().Contains(value))
                                return true;
                        }
                        else
                        {
                            if (entry.Component.ToString().ToLower().Contains(value.ToLower()))
                                return true;
                        }
                    }
                    if (SearchDetails)
                    {
                        if (MatchCase)
                        {
                            if (entry.ExceptionMessage.ToString().Contains(value))
                                return true;
                        }
                        else
                        {
                            if (entry.ExceptionMessage.ToString().ToLower().Contains(value.ToLower()))
                                return true;
                        }
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Filter for the collection view: an entry is shown only when its logger is an enabled
        /// source, it passes the search, and its priority value is at or below _level. Items that
        /// are not LogEntry objects keep the Accepted value they arrived with.
        /// </summary>
        private void CollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            LogEntry entry = e.Item as LogEntry;
            if (entry != null)
            {
                if (_loggersToDisplay.Contains(entry.Logger) && DoSearchOperation(entry) && entry.LogPriority <= _level)
                {
                    e.Accepted = true;
                }
                else
                {
                    e.Accepted = false;
                }
            }
        }

        /// <summary>
        /// Called when the handler reports a new event, possibly on a non-UI thread; it only
        /// buffers the event under the shared lock, leaving filtering and UI work to the
        /// timer-driven worker.
        /// </summary>
        private void OnNewEntryRead(object sender, LogEventHandler.LogEventArgs e)
        {
            // Do not allow more than one thread in at a time.
            lock (_tempEntries)
            {
                try
                {
                    _tempEntries.Add(e);
                }
                catch
                {
                    // Just in case there is a issue with the thread
                    // messing with a collection that another thread
                    // is trying to remove from.
                }
            }
        }

        // Thread runs when a managed logging event is received
        public void AppendLog(ManagedLoggingEventData loggingEvent)
        {
            // Direct path that builds and adds one entry without the buffer or the worker, so no
            // capacity trim runs for entries added here. Only the queuing of the delegate happens
            // under the lock; the filtering and adding run later on the dispatcher thread.
            lock (LogEntries)
            {
                try
                {
                    this.Dispatcher.BeginInvoke(
                    new Action(delegate
                    {
                        try
                        {
                            // Ignore events less than minimum level, or not an enabled source
                            if ((int)loggingEvent.Level > (int)_level || !_loggersToDisplay.Contains(loggingEvent.Logger))
                                return;

                            LogEntry entry = new LogEntry(
                                loggingEvent.Level,
                                (DateTime)loggingEvent.Timestamp,
                                loggingEvent.Logger,
                                loggingEvent.TheadName,
                                loggingEvent.Message,
                                loggingEvent.ExceptionObject == null ? "" : loggingEvent.ExceptionObject.Message);

                            IncrementCounters(entry);

                            // Pause icon
                            IsUpdating = true;
                            _statusIconTimer.Start();

                            // Add log entry
                            LogEntries.Add(entry);

                            // Update time stamp
                            TimeOfLastUpdate = DateTime.Now;
                        }
                        catch (Exception exc)
                        {
                            log.Error("There was a problem adding new log entry", exc);
                        }
                    }),
                    System.Windows.Threading.DispatcherPriority.Normal, null);
                }
                catch (Exception exc)
                {
                    log.Error("There was a problem adding new log entry", exc);
                }
            }
        }

        /// <summary>
        /// Builds a small modal dialog in code to edit the capacity. Update is the default button,
        /// so Enter closes with DialogResult true; Escape closes with false, and any result other
        /// than true is treated as cancel below.
        /// </summary>
        private void updateMessageCapacity_Click(object sender, RoutedEventArgs e)
        {
            Window newWindow = new Window();
            newWindow.Title = "Message Capacity";
            // Centred on the owning window when this control sits directly in one, otherwise on
            // screen.
            if (this.Parent is Window)
            {
                newWindow.Owner = this.Parent as Window;
                newWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                newWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            newWindow.ResizeMode = ResizeMode.NoResize;
            newWindow.SizeToContent = SizeToContent.WidthAndHeight;
            newWindow.WindowStyle = WindowStyle.ToolWindow;
            newWindow.KeyDown += delegate(object s, KeyEventArgs args)
            {
                if (args.Key == Key.Escape)
                {
                    newWindow.DialogResult = false; newWindow.Close();
                }
            };

            // Compose window controls
            var contentPanel = new StackPanel();
            contentPanel.Orientation = Orientation.Vertical;
            contentPanel.Margin = new Thickness(3);

            StackPanel sp = new StackPanel();
            sp.Orientation = Orientation.Horizontal;

            Label label = new Label();
            label.Content = "Message Capacity:";

            TextBox textBox = new TextBox();
            textBox.Text = _maximumNumberOfMessagesToDisplay.ToString();
            textBox.Width = 70;
            textBox.Margin = new Thickness(3);
            textBox.ToolTip = "Maximum number of messages kept for display.";

            Button okayButton = new Button();
            okayButton.Content = "Update";
            okayButton.IsDefault = true;
            okayButton.Width = 80;
            okayButton.Margin = new Thickness(3, 10, 3, 3);
            okayButton.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            okayButton.ToolTip = "Apply new capacity.";
            okayButton.Click += delegate(Object obj, RoutedEventArgs ev) { newWindow.DialogResult = true; newWindow.Close(); };

            sp.Children.Add(label);
            sp.Children.Add(textBox);

            contentPanel.Children.Add(sp);
            contentPanel.Children.Add(okayButton);

            newWindow.Content = contentPanel;

            newWindow.ShowDialog();
            if (newWindow.DialogResult != true) return;

            int value = 0;
            // Text that does not parse as a non-negative integer is ignored silently. An unchanged value
            // returns early so settings are not saved needlessly.
            if (Int32.TryParse(textBox.Text, out value) && value >= 0)
            {
                if (_maximumNumberOfMessagesToDisplay == value)
                    return;

                _maximumNumberOfMessagesToDisplay = value;
                SaveSettings();

                // Update data source
                if (_updateWorker != null && !_updateWorker.IsBusy)
                    _updateWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Double-click toggles row details; hiding also clears the selection and unchecks the menu
        /// item so both match the collapsed mode.
        /// </summary>
        private void dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (view_rowDetails.IsChecked != true)
            {
                view_rowDetails.IsChecked = true;
                dataGrid.RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.VisibleWhenSelected;
            }
            else
            {
                dataGrid.SelectedIndex = -1;
                view_rowDetails.IsChecked = false;
                dataGrid.RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.Collapsed;
            }
        }

        /// <summary>
        /// VisibleWhenSelected shows details only for selected rows.
        /// </summary>
        private void view_rowDetails_Click(object sender, RoutedEventArgs e)
        {
            if (view_rowDetails.IsChecked == true)
                dataGrid.RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.VisibleWhenSelected;
            else
                dataGrid.RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.Collapsed;

            SaveSettings();
        }

        /// <summary>
        /// Header clicks only record and persist the sort choice; the view's sort descriptions are
        /// built from it in ApplySettings. The icon column shares the Priority method.
        /// </summary>
        private void iconColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            _sysLogSortMethod = MessageSortMethod.Priority;
            SaveSettings();
        }
        private void priorityColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            _sysLogSortMethod = MessageSortMethod.Priority;
            SaveSettings();
        }
        private void timestampColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            _sysLogSortMethod = MessageSortMethod.Timestamp;
            SaveSettings();
        }
        private void loggerColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            _sysLogSortMethod = MessageSortMethod.Logger;
            SaveSettings();
        }
        private void componentColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            _sysLogSortMethod = MessageSortMethod.Component;
            SaveSettings();
        }
        private void messageColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            _sysLogSortMethod = MessageSortMethod.Message;
            SaveSettings();
        }
        private void exceptionColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            _sysLogSortMethod = MessageSortMethod.Exception;
            SaveSettings();
        }
        private void view_pause_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Makes every grid column visible, including the icon column, and checks the six column
        /// menu items to match.
        /// </summary>
        private void ShowAllColumns_Click(object sender, RoutedEventArgs e)
        {
            foreach (DataGridColumn column in dataGrid.Columns)
                column.Visibility = System.Windows.Visibility.Visible;

            priorityColumnMenuItem.IsChecked = true;
            timestampColumnMenuItem.IsChecked = true;
            loggerColumnMenuItem.IsChecked = true;
            componentColumnMenuItem.IsChecked = true;
            messageColumnMenuItem.IsChecked = true;
            detailsColumnMenuItem.IsChecked = true;

            SaveSettings();
        }

        private void addLogger_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Copies each selected entry's ToString text, one per line; an empty selection shows a
        /// warning instead of touching the clipboard.
        /// </summary>
        private void exportToClipboard_Click(object sender, RoutedEventArgs e)
        {
            StringBuilder text = new StringBuilder();

            foreach (var item in dataGrid.SelectedItems)
            {
                LogEntry entry = item as LogEntry;
                text.AppendLine(entry.ToString());
            }

            if (text.Length == 0)
            {
                System.Windows.MessageBox.Show("No rows were selected!", "Warning", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
            else Clipboard.SetText(text.ToString());
        }
        /// <summary>
        /// Writes the selected rows' text to a chosen .txt or .log file, replacing any existing
        /// file; cancelling the dialog writes nothing.
        /// </summary>
        private void exportToFile_Click(object sender, RoutedEventArgs e)
        {
            List<string> text = new List<string>();

            foreach (var item in dataGrid.SelectedItems)
            {
                LogEntry entry = item as LogEntry;
                text.Add(entry.ToString());
            }

            if (text.Count == 0)
            {
                System.Windows.MessageBox.Show("No rows were selected!", "Warning", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);

            }
            else
            {
                Forms.SaveFileDialog saveFileDialog1 = new Forms.SaveFileDialog();
                saveFileDialog1.Filter = "Log files (*.txt,*.log)|*.txt;*.log";
                saveFileDialog1.Title = "Save log file";
                Forms.DialogResult result = saveFileDialog1.ShowDialog();

                if (result != Forms.DialogResult.OK)
                    return;

                File.WriteAllLines(saveFileDialog1.FileName, text);
            }
        }

        /// <summary>
        /// Copies every row the grid currently shows, after filtering and in view order; nothing
        /// happens when the view is empty.
        /// </summary>
        private void exportAllToClipboard_Click(object sender, RoutedEventArgs e)
        {
            StringBuilder text = new StringBuilder();

            foreach (var item in dataGrid.Items)
            {
                LogEntry entry = item as LogEntry;
                text.AppendLine(entry.ToString());
            }

            if (text.Length != 0)
                Clipboard.SetText(text.ToString());
        }
        /// <summary>
        /// Same as the selected-rows export but for every row in the filtered view, and with no
        /// warning when the view is empty.
        /// </summary>
        private void exportAllToFile_Click(object sender, RoutedEventArgs e)
        {
            List<string> text = new List<string>();

            foreach (var item in dataGrid.Items)
            {
                LogEntry entry = item as LogEntry;
                text.Add(entry.ToString());
            }

            if (text.Count != 0)
            {
                Forms.SaveFileDialog saveFileDialog1 = new Forms.SaveFileDialog();
                saveFileDialog1.Filter = "Log files (*.txt,*.log)|*.txt;*.log";
                saveFileDialog1.Title = "Save log file";
                Forms.DialogResult result = saveFileDialog1.ShowDialog();

                if (result != Forms.DialogResult.OK)
                    return;

                File.WriteAllLines(saveFileDialog1.FileName, text);
            }
        }

        /// <summary>
        /// Makes the priority items behave like radio buttons: every other checkable sibling is
        /// unchecked and the clicked one checked. Its Tag becomes _level, which is pushed to both
        /// sources and saved; the view refresh then reapplies the new level to entries already
        /// held.
        /// </summary>
        private void priority_Click(object sender, RoutedEventArgs e)
        {
            if (_applyingSettings) return;

            // Uncheck other priority items.
            if (sender is MenuItem)
            {
                IEnumerable<MenuItem> myMenuItems = null;
                MenuItem item = sender as MenuItem;

                if (item.Parent is MenuItem)
                    myMenuItems = ((MenuItem)item.Parent).Items.OfType<MenuItem>();

                if (myMenuItems != null)
                {
                    foreach (MenuItem menuItem in myMenuItems)
                    {
                        if (menuItem.IsCheckable && menuItem != item)
                            menuItem.IsChecked = false;
                    }
                }
            }

            MenuItem priorityMenuItem = sender as MenuItem;

            priorityMenuItem.IsChecked = true;

            // Tag must convert to an integer; a Tag of "3" selects the level whose value is 3.
            int tagValue = Convert.ToInt32(priorityMenuItem.Tag);
            _level = (ManagedLoggingLevel)tagValue;
            _system.SetLoggingEventPriorityLevel(_level);
            _factory.SetLoggingEventPriority(_level);

            SaveSettings();

            ((CollectionViewSource)this.Resources["cvsEntries"]).View.Refresh();
        }

        /// <summary>
        /// Refresh reruns the view filter so DoSearchOperation sees the changed option.
        /// </summary>
        private void searchWholeWords_Click(object sender, RoutedEventArgs e)
        {
            ((CollectionViewSource)this.Resources["cvsEntries"]).View.Refresh();
        }

        private void searchOptions_Click(object sender, RoutedEventArgs e)
        {
            ((CollectionViewSource)this.Resources["cvsEntries"]).View.Refresh();
        }

        /// <summary>
        /// Both key and text events refresh the view; the refresh is skipped when there is no grid
        /// or no entry to filter.
        /// </summary>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (dataGrid != null && LogEntries.Count > 0)
            {
                ((CollectionViewSource)this.Resources["cvsEntries"]).View.Refresh();
            }
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (dataGrid != null && LogEntries.Count > 0)
            {
                ((CollectionViewSource)this.Resources["cvsEntries"]).View.Refresh();
            }
        }

        /// <summary>
        /// AlternationCount 2 gives every second row the Gainsboro background; 1 turns alternation
        /// off.
        /// </summary>
        private void alternativeBackground_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;

            if (menuItem == null) return;

            if (menuItem.IsChecked)
            {
                dataGrid.AlternatingRowBackground = Brushes.Gainsboro;
                dataGrid.AlternationCount = 2;
            }
            else
            {
                dataGrid.AlternatingRowBackground = null;
                dataGrid.AlternationCount = 1;
            }

            SaveSettings();
        }

        /// <summary>
        /// Hides the column whose header opened this context menu. The header is reached by walking
        /// MenuItem, ContextMenu and Popup to the popup's PlacementTarget; columns and menu items
        /// are matched by header text, so columns sharing a header text are hidden together.
        /// </summary>
        private void ShowHideMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem)
            {
                MenuItem menuItem = (MenuItem)sender;
                if (menuItem.Parent is ContextMenu)
                {
                    ContextMenu contextMenu = (menuItem.Parent as ContextMenu);
                    if (contextMenu.Parent is Popup)
                    {
                        Popup popup = (contextMenu.Parent as Popup);
                        if (popup.PlacementTarget != null && popup.PlacementTarget is DataGridColumnHeader)
                        {
                            var columnHeader = (popup.PlacementTarget as DataGridColumnHeader);
                            foreach (var column in dataGrid.Columns)
                            {
                                // Get the text in the header and compare it with the datagridcolumn header
                                if (column.Header.ToString() == columnHeader.Content.ToString())
                                {
                                    // Collapsed here, while the column menu handlers below use
                                    // Hidden.
                                    column.Visibility = System.Windows.Visibility.Collapsed;
                                }
                            }

                            // Reset menu item state since the context menu has disappeared.
                            foreach (var item in columnVisibilities.Items)
                            {
                                if (item is MenuItem)
                                {
                                    MenuItem menuColumn = (item as MenuItem);
                                    if (menuColumn != null &&
                                        menuColumn.IsCheckable &&
                                        menuColumn.Header.ToString() == columnHeader.Content.ToString())
                                    {
                                        menuColumn.IsChecked = false;
                                    }
                                }
                            }
                        }
                    }
                }
                // Saves for any menu-item sender, even when the parent chain did not lead to a
                // column header.
                SaveSettings();
            }
        }

        /// <summary>
        /// Passes null event args, which exportToClipboard_Click does not read.
        /// </summary>
        private void DataGridRowContextMenu_Click(object sender, RoutedEventArgs e)
        {
            exportToClipboard_Click(this, null);
        }

        /// <summary>
        /// Empties the held entries and zeros all counters together; events still in the buffer
        /// appear on the next tick.
        /// </summary>
        private void clearView_Click(object sender, RoutedEventArgs e)
        {
            LogEntries.Clear();
            ResetCounters();
        }

        /// <summary>
        /// Reads the check state from the field rather than the sender, which lets ApplySettings
        /// call it with null arguments. The icon and priority columns are shown and hidden
        /// together.
        /// </summary>
        private void priorityColumnMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (priorityColumnMenuItem.IsChecked)
            {
                iconColumn.Visibility = System.Windows.Visibility.Visible;
                priorityColumn.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                iconColumn.Visibility = System.Windows.Visibility.Hidden;
                priorityColumn.Visibility = System.Windows.Visibility.Hidden;
            }
            SaveSettings();
        }
        private void timestampColumnMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (timestampColumnMenuItem.IsChecked)
            {
                timestampColumn.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                timestampColumn.Visibility = System.Windows.Visibility.Hidden;
            }
            SaveSettings();
        }
        private void loggerColumnMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (loggerColumnMenuItem.IsChecked)
            {
                loggerColumn.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                loggerColumn.Visibility = System.Windows.Visibility.Hidden;
            }
            SaveSettings();
        }
        private void componentColumnMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (componentColumnMenuItem.IsChecked)
            {
                componentColumn.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                componentColumn.Visibility = System.Windows.Visibility.Hidden;
            }
            SaveSettings();
        }
        private void messageColumnMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (messageColumnMenuItem.IsChecked)
            {
                messageColumn.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                messageColumn.Visibility = System.Windows.Visibility.Hidden;
            }
            SaveSettings();
        }
        /// <summary>
        /// Toggles the details column from its menu item's check state, reading the field so it
        /// also works with null arguments.
        /// </summary>
        private void detailsColumnMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (detailsColumnMenuItem.IsChecked)
            {
                detailsColumn.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                detailsColumn.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Ensure that the number of loggers displayed at the top 
        /// is correct.  Based on the checked state of the MenuItem
        /// for each log entry type.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateNumOfLoggers(object sender, RoutedEventArgs e)
        {
            // Register handlers for requested log sources.
            if (enableSpinnaker.IsChecked)
            {
                // Registration follows the check boxes: the library source registers with _system,
                // the GUI source with _factory, and unchecking unregisters the same handler.
                _system.RegisterLoggingEventHandler(_handler);
            }
            else
            {
                _system.UnregisterLoggingEventHandler(_handler);
            }
            if (enableSpinnakerNETGUI.IsChecked)
            {
                _factory.RegisterLoggingEventHandler(_handler);
            }
            else
            {
                _factory.UnregisterLoggingEventHandler(_handler);
            }

            // Count sources
            NumberOfLoggers++;

            // Update displayed results
            ((CollectionViewSource)this.Resources["cvsEntries"]).View.Refresh();

            // By now NumberOfLoggers++ has rebuilt _loggersToDisplay and the refresh has
            // refiltered the held entries; saving is skipped while ApplySettings runs.
            SaveSettings();
        }

        private void showStatusBar_Click(object sender, RoutedEventArgs e)
        {
            // Only persists the new check state.
            SaveSettings();
        }

        /// <summary>
        /// Fetch current UI settings and copy them to persistent settings object.
        /// </summary>
        /// <param name="settings"></param>
        public void FetchSettings(PersistentSettings settings)
        {
            // A null argument falls back to the current settings object.
            if (settings == null)
            {
                settings = _settings;
            }
            settings.LogViewWindowPersistentSettings.ColumnPriorityVisible = priorityColumnMenuItem.IsChecked;
            settings.LogViewWindowPersistentSettings.ColumnTimestampVisible = timestampColumnMenuItem.IsChecked;
            settings.LogViewWindowPersistentSettings.ColumnLoggerVisible = loggerColumnMenuItem.IsChecked;
            settings.LogViewWindowPersistentSettings.ColumnComponentVisible = componentColumnMenuItem.IsChecked;
            settings.LogViewWindowPersistentSettings.ColumnMessageVisible = messageColumnMenuItem.IsChecked;
            settings.LogViewWindowPersistentSettings.ColumnDetailsVisible = detailsColumnMenuItem.IsChecked;

            settings.LogViewWindowPersistentSettings.AlternativeRowBackground = alternativeBackground.IsChecked;
            settings.LogViewWindowPersistentSettings.DisplayRowDetails = view_rowDetails.IsChecked;
            settings.LogViewWindowPersistentSettings.ShowStatusBar = showStatusBar.IsChecked;
            settings.LogViewWindowPersistentSettings.ShowLibraryLog = enableSpinnaker.IsChecked;
            settings.LogViewWindowPersistentSettings.ShowGUILog = enableSpinnakerNETGUI.IsChecked;

            // Sort method, minimum level, capacity and refresh interval come from fields rather
            // than from controls.
            settings.LogViewWindowPersistentSettings.SortMethod = _sysLogSortMethod;
            settings.LogViewWindowPersistentSettings.MinimumPriority = _level;
            settings.LogViewWindowPersistentSettings.MessageDisplayCapacity = _maximumNumberOfMessagesToDisplay;
            settings.LogViewWindowPersistentSettings.RefreshInterval = _refreshInterval;
        }

        /// <summary>
        /// Pushes stored settings into the controls and fields. _applyingSettings is raised first
        /// so the click handlers it calls do not save half-applied state, and the finally block
        /// lowers it even on failure. An exception partway is logged at Debug and leaves the
        /// remaining settings unapplied.
        /// </summary>
        public void ApplySettings(PersistentSettings settings)
        {
            try
            {
                _applyingSettings = true;

                // Replaces the settings object used by SaveSettings from here on.
                _settings = settings;

                priorityColumnMenuItem.IsChecked = settings.LogViewWindowPersistentSettings.ColumnPriorityVisible;
                timestampColumnMenuItem.IsChecked = settings.LogViewWindowPersistentSettings.ColumnTimestampVisible;
                loggerColumnMenuItem.IsChecked = settings.LogViewWindowPersistentSettings.ColumnLoggerVisible;
                componentColumnMenuItem.IsChecked = settings.LogViewWindowPersistentSettings.ColumnComponentVisible;
                messageColumnMenuItem.IsChecked = settings.LogViewWindowPersistentSettings.ColumnMessageVisible;
                detailsColumnMenuItem.IsChecked = settings.LogViewWindowPersistentSettings.ColumnDetailsVisible;

                // Handlers are called directly because setting IsChecked in code raises no Click
                // event; they read the fields, so null arguments work.
                priorityColumnMenuItem_Click(this, null);
                timestampColumnMenuItem_Click(this, null);
                loggerColumnMenuItem_Click(this, null);
                componentColumnMenuItem_Click(this, null);
                messageColumnMenuItem_Click(this, null);
                detailsColumnMenuItem_Click(this, null);

                alternativeBackground.IsChecked = settings.LogViewWindowPersistentSettings.AlternativeRowBackground;
                alternativeBackground_Click(alternativeBackground, null);

                view_rowDetails.IsChecked = settings.LogViewWindowPersistentSettings.DisplayRowDetails;
                view_rowDetails_Click(view_rowDetails, null);


                showStatusBar.IsChecked = settings.LogViewWindowPersistentSettings.ShowStatusBar;

                // Load Logger type settings
                enableSpinnaker.IsChecked = settings.LogViewWindowPersistentSettings.ShowLibraryLog;
                enableSpinnakerNETGUI.IsChecked = settings.LogViewWindowPersistentSettings.ShowGUILog;

                // Registers or unregisters the handler per source and rebuilds the displayed
                // source list.
                UpdateNumOfLoggers(this, null);

                _sysLogSortMethod = settings.LogViewWindowPersistentSettings.SortMethod;
                // Every sort other than Timestamp adds newest-first TimeStamp as a second key;
                // e.g. the Logger sort groups rows by logger name A to Z with the newest entry
                // first within each logger. Timestamp and any unlisted value sort newest first
                // only, and views that cannot sort are left as they are.
                switch (settings.LogViewWindowPersistentSettings.SortMethod)
                {
                    case MessageSortMethod.Component:
                        ICollectionView combinedComponentsView = CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
                        if (combinedComponentsView != null && combinedComponentsView.CanSort)
                        {
                            combinedComponentsView.SortDescriptions.Clear();
                            combinedComponentsView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Component", System.ComponentModel.ListSortDirection.Ascending));
                            // Re-sort
                            combinedComponentsView.SortDescriptions.Add(new System.ComponentModel.SortDescription("TimeStamp", System.ComponentModel.ListSortDirection.Descending));
                        }
                        break;
                    case MessageSortMethod.Exception:
                        ICollectionView exceptionMsgView = CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
                        if (exceptionMsgView != null && exceptionMsgView.CanSort)
                        {
                            exceptionMsgView.SortDescriptions.Clear();
                            exceptionMsgView.SortDescriptions.Add(new System.ComponentModel.SortDescription("ExceptionMessage", System.ComponentModel.ListSortDirection.Ascending));
                            // Re-sort
                            exceptionMsgView.SortDescriptions.Add(new System.ComponentModel.SortDescription("TimeStamp", System.ComponentModel.ListSortDirection.Descending));
                        }
                        break;
                    case MessageSortMethod.Logger:
                        ICollectionView combinedLoggersView = CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
                        if (combinedLoggersView != null && combinedLoggersView.CanSort)
                        {
                            combinedLoggersView.SortDescriptions.Clear();
                            combinedLoggersView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Logger", System.ComponentModel.ListSortDirection.Ascending));
                            // Re-sort
                            combinedLoggersView.SortDescriptions.Add(new System.ComponentModel.SortDescription("TimeStamp", System.ComponentModel.ListSortDirection.Descending));
                        }
                        break;
                    case MessageSortMethod.Message:
                        ICollectionView combinedMessageView = CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
                        if (combinedMessageView != null && combinedMessageView.CanSort)
                        {
                            combinedMessageView.SortDescriptions.Clear();
                            combinedMessageView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Message", System.ComponentModel.ListSortDirection.Ascending));
                            // Re-sort
                            combinedMessageView.SortDescriptions.Add(new System.ComponentModel.SortDescription("TimeStamp", System.ComponentModel.ListSortDirection.Descending));
                        }
                        break;
                    case MessageSortMethod.Priority:
                        ICollectionView combinedPriorityView = CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
                        if (combinedPriorityView != null && combinedPriorityView.CanSort)
                        {
                            combinedPriorityView.SortDescriptions.Clear();
                            combinedPriorityView.SortDescriptions.Add(new System.ComponentModel.SortDescription("LogPriority", System.ComponentModel.ListSortDirection.Ascending));
                            // Re-sort
                            combinedPriorityView.SortDescriptions.Add(new System.ComponentModel.SortDescription("TimeStamp", System.ComponentModel.ListSortDirection.Descending));
                        }
                        break;
                    case MessageSortMethod.Timestamp:
                        ICollectionView timeStampView = CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
                        if (timeStampView != null && timeStampView.CanSort)
                        {
                            timeStampView.SortDescriptions.Clear();
                            timeStampView.SortDescriptions.Add(new System.ComponentModel.SortDescription("TimeStamp", System.ComponentModel.ListSortDirection.Descending));
                        }
                        break;
                    default:
                        ICollectionView defaultSortView = CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
                        if (defaultSortView != null && defaultSortView.CanSort)
                        {
                            defaultSortView.SortDescriptions.Clear();
                            defaultSortView.SortDescriptions.Add(new System.ComponentModel.SortDescription("TimeStamp", System.ComponentModel.ListSortDirection.Descending));
                        }
                        break;
                }

                _level = settings.LogViewWindowPersistentSettings.MinimumPriority;

                // Syncs the priority menu: the checkable item whose Tag equals the stored level is
                // checked and all others are unchecked.
                IEnumerable<MenuItem> myMenuItems = prioritiesSelected.Items.OfType<MenuItem>();
                if (myMenuItems != null)
                {
                    foreach (MenuItem menuItem in myMenuItems)
                    {
                        if (menuItem.IsCheckable)
                        {
                            int checkValue = Convert.ToInt32(menuItem.Tag);

                            if (checkValue != (int)_level)
                            {
                                menuItem.IsChecked = false;
                            }
                            else
                            {
                                menuItem.IsChecked = true;
                            }
                        }
                    }
                }
                // Both sources get the stored minimum level, the same value the filters here
                // compare against.
                _system.SetLoggingEventPriorityLevel(_level);
                _factory.SetLoggingEventPriority(_level);
                _maximumNumberOfMessagesToDisplay = settings.LogViewWindowPersistentSettings.MessageDisplayCapacity;
                _refreshInterval = settings.LogViewWindowPersistentSettings.RefreshInterval;
                // The new interval takes effect on the running timer.
                if (_timer != null)
                {
                    _timer.Interval = _refreshInterval;
                }
            }
            catch (Exception exc)
            {
                log.Debug("Problem loading settings.", exc);
            }
            finally
            {
                _applyingSettings = false;
                DetermineDebugPriorityVisibility();
            }
        }
        /// <summary>
        /// Persists the current view state: reloads the stored settings, overwrites the log-view
        /// section from the controls and fields through FetchSettings, and saves. Returns early
        /// during construction and during ApplySettings, while that state is still being set.
        /// </summary>
        public void SaveSettings()
        {
            // No need to save settings when loading settings as they would have been saved already.
            if (_initializing || _applyingSettings) return;

            _settings.LoadPersistentSettings();
            FetchSettings(_settings);
            _settings.SavePersistentSettings();
        }
    }
}
