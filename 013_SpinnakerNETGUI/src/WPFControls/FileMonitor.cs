/*
 * Follows a text log file from its start and keeps watching it as it grows, turning its lines into
 * LogEntry objects that are raised through OnFileRead. StartFileMonitoring settles the path and
 * logger name, then starts a BackgroundWorker that runs DoLoopedMonitoring. That loop splits each
 * line on tabs. A line whose first field contains a bracket is a header that opens an entry. Any
 * other line is added to the pending entry's exception text. An entry is emitted when the next
 * header arrives or when the reader reaches the current end of data. Emitted entries go through
 * ReportProgress to _worker_ProgressChanged, which raises OnFileRead. SetMonitoringStatus shares a
 * flag and an event with the loop, so it needs StartFileMonitoring to have run first.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Threading;
using log4net;

namespace SpinnakerNET.GUI.WPFControls
{
    class FileMonitor
    {
        /// <summary>
        /// Records parse and construction failures; it is separate from the logger name stamped on
        /// entries.
        /// </summary>
        readonly ILog log = LogManager.GetLogger(typeof(FileMonitor));
        /// <summary>
        /// Name stamped on every emitted entry; StartFileMonitoring fills it in if it is still
        /// empty.
        /// </summary>
        string _logger = "";
        string _path = "";

        public class FileReadEventArgs : EventArgs
        {
            public LogEntry NewEntry;
        }
        public delegate void OnReadHandler(object sender, FileReadEventArgs e);
        public event OnReadHandler OnFileRead;

        /// <summary>
        /// The worker and pause fields are all recreated or reset by each StartFileMonitoring call.
        /// </summary>
        private BackgroundWorker _worker;
        private bool _keepAlive;
        /// <summary>
        /// Makes sure only one OnFileRead raise runs at a time.
        /// </summary>
        private Mutex _mutex;
        private bool _pause;
        /// <summary>
        /// Created unsignaled; the worker blocks on it while paused and the resume call releases
        /// it.
        /// </summary>
        private AutoResetEvent _pauseEvent;

        public string FilePath
        {
            get { return _path; }
            set { _path = value; }
        }

        public string FileName
        {
            // Takes the last path segment, for example "C:\logs\camera.log" gives "camera.log".
            get { return Path.GetFileName(_path); }
        }

        public string Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        #region Asynchronous Methods
        public void StartFileMonitoring(string path = "", string logger = "")
        {
            // Throws only when both the argument and the stored path are null or empty, so a
            // stored path alone is enough.
            if (string.IsNullOrEmpty(path) && string.IsNullOrEmpty(FilePath))
            {
                throw new InvalidOperationException("File path can not be empty or null");
            }

            _mutex = new Mutex();
            _pause = false;
            _pauseEvent = new AutoResetEvent(false);

            // A path stored earlier through FilePath takes precedence over the argument.
            if (_path == "")
            {
                _path = path;
            }

            if (logger != "")
            {
                _logger = logger;
            }
            else
            {
                if (_logger == "")
                {
                    // Derives the name from the text before the first dot, upper-cased:
                    // "camera.log" gives "CAMERA" and "a.b.log" gives "A".
                    _logger = FileName.Split('.')[0].ToUpper();
                }
            }

            _keepAlive = true;

            _worker = new BackgroundWorker();
            // Progress reporting must be enabled, or ReportProgress throws
            // InvalidOperationException on the worker thread.
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;
            _worker.ProgressChanged += new ProgressChangedEventHandler(_worker_ProgressChanged);
            _worker.DoWork += new DoWorkEventHandler(DoLoopedMonitoring);
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// Pausing resets the event before raising the flag, and resuming clears the flag before
        /// signalling, so a worker that is already waiting is released. The pause only takes effect
        /// while the worker is idle at end of file; lines that are already present are still read.
        /// </summary>
        public void SetMonitoringStatus(bool pause)
        {
            if (pause)
            {
                _pauseEvent.Reset();
                _pause = true;
            }
            else
            {
                _pause = false;
                _pauseEvent.Set();
            }
        }

        private void DoLoopedMonitoring(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;

            // FileShare.ReadWrite lets the file be opened while another writer keeps it open for
            // appending.
            using (FileStream fs = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    // message collects detail lines, closing holds the header fields of the
                    // pending entry, and collecting tells whether that header has not been emitted
                    // yet.
                    string message = "";
                    string line = "";
                    string[] input = null;
                    string[] closing = null;
                    bool collecting = false;
                    while (_keepAlive)
                    {
                        // Drains every line that is currently available before polling starts.
                        while (!sr.EndOfStream)
                        {
                            line = sr.ReadLine();
                            input = line.Split(new char[] { '\t' });
                            // A first field such as "[Error]" marks a header. Headers with fewer
                            // than four fields make the LogEntry constructor throw; the catch
                            // below logs that and skips the entry.
                            if (input[0].Contains("[") | input[0].Contains("]"))
                            {
                                // On the first header there is nothing collected yet to emit, so
                                // the header is only stored.
                                if (!collecting)
                                {
                                    closing = input;
                                    collecting = true;
                                }
                                else
                                {
                                    // A new header finishes the previous entry: the old header
                                    // plus its collected detail lines are emitted, then the new
                                    // header becomes pending.
                                    try
                                    {
                                        LogEntry entry = new LogEntry(closing, _logger, message);
                                        worker.ReportProgress(50, entry);
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error("Problem creating log message.", ex);
                                    }
                                    closing = input;
                                    message = "";
                                    collecting = true;
                                }
                            }
                            else
                            {
                                // A detail line that arrives before any header leaves closing
                                // null, so building the entry fails and the failure is logged.
                                message += line + "\n";
                                // Peek returning -1 means no more data is available yet, so the
                                // entry is emitted now instead of waiting for the next header.
                                if (sr.Peek() == -1)
                                {
                                    try
                                    {
                                        LogEntry entry = new LogEntry(closing, _logger, message);
                                        worker.ReportProgress(50, entry);
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error("Problem creating log message.", ex);
                                    }
                                    message = "";
                                    collecting = false;
                                }
                            }
                        }
                        // Idle polling at end of file. A header that had no detail lines is
                        // flushed here. Construction errors in this branch are swallowed without
                        // logging.
                        while (sr.EndOfStream)
                        {
                            if (collecting)
                            {
                                try
                                {
                                    LogEntry entry = new LogEntry(closing, _logger, message);
                                    worker.ReportProgress(50, entry);
                                }
                                catch { }
                                message = "";
                                collecting = false;
                            }
                            // Checks for new data every 100 ms.
                            Thread.Sleep(100);
                            if (_pause)
                            {
                                // Blocks until SetMonitoringStatus(false) signals the event.
                                _pauseEvent.WaitOne();
                            }
                        }

                        // Once new data appears, its first line is handled here with the same
                        // header and detail rules before the outer loop goes back to draining.
                        line = sr.ReadLine();
                        input = line.Split(new char[] { '\t' });
                        if (input[0].Contains("[") | input[0].Contains("]"))
                        {
                            if (!collecting)
                            {
                                closing = input;
                                collecting = true;
                            }
                            else
                            {
                                try
                                {
                                    LogEntry entry = new LogEntry(closing, _logger, message);
                                    worker.ReportProgress(50, entry);
                                }
                                catch (Exception ex)
                                {
                                    log.Error("Problem creating log message.", ex);
                                }
                                message = "";
                                closing = input;
                                collecting = true;
                            }
                        }
                        else
                        {
                            message += line + "\n";
                            if (sr.Peek() == -1)
                            {
                                try
                                {
                                    LogEntry entry = new LogEntry(closing, _logger, message);
                                    worker.ReportProgress(50, entry);
                                }
                                catch (Exception ex)
                                {
                                    log.Error("Problem creating log message.", ex);
                                }
                                message = "";
                                collecting = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs through ReportProgress. The percentage of 50 is ignored and only UserState carries
        /// the entry.
        /// </summary>
        void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _mutex.WaitOne();

            LogEntry currentEntry = (LogEntry)e.UserState;

            if (OnFileRead != null)
            {
                FileReadEventArgs args = new FileReadEventArgs();
                args.NewEntry = currentEntry;
                OnFileRead(this, args);
            }
            _mutex.ReleaseMutex();
        }
        #endregion
    }
}
