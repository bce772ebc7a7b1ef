/*
 * LogEntry is a bindable record of one log message whose property setters raise PropertyChanged.
 * Its three constructors build it from typed values, from strings, or from the tab-split fields
 * FileMonitor supplies. LogEntryCollection adds a bulk add that raises a single Reset
 * notification.
 */
using System;
using log4net;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;

namespace SpinnakerNET.GUI.WPFControls
{
    public class LogEntry : INotifyPropertyChanged
    {
        /// <summary>
        /// Warnings raised here are logged under the FileMonitor type's logger name.
        /// </summary>
        readonly ILog log = LogManager.GetLogger(typeof(FileMonitor));
        private ManagedLoggingLevel _logPriority;
        private DateTime _timeStamp;
        private string _logger;
        private string _component;
        private string _message;
        private string _exceptionMessage;

        /// <summary>
        /// Setters call this after storing their value. Constructors write the fields directly, so
        /// building an entry raises no notifications.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public ManagedLoggingLevel LogPriority
        {
            get { return _logPriority; }
            set { _logPriority = value; NotifyPropertyChanged("LogPriority"); }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; NotifyPropertyChanged("TimeStamp"); }
        }

        public string Logger
        {
            get { return _logger; }
            set { _logger = value; NotifyPropertyChanged("Logger"); }
        }

        public string Component
        {
            get { return _component; }
            set { _component = value; NotifyPropertyChanged("Component"); }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; NotifyPropertyChanged("Message"); }
        }

        public string ExceptionMessage
        {
            get
            {
                // Null, empty or whitespace-only text reads as "None", but the field keeps the raw
                // value and ToString uses that.
                if (string.IsNullOrWhiteSpace(_exceptionMessage))
                {
                    return "None";
                }
                else
                {
                    return _exceptionMessage;
                }
            }

            set { _exceptionMessage = value; NotifyPropertyChanged("ExceptionMessage"); }
        }

        public LogEntry(ManagedLoggingLevel priority, DateTime timestamp,
                    string loggerName, string component,
                    string message, string exceptionMessage)
        {
            _logPriority = priority;
            _timeStamp = timestamp;
            _logger = loggerName;
            _message = message;
            _component = component;
            _exceptionMessage = exceptionMessage;
        }

        /// <summary>
        /// Brackets are stripped before parsing, so "[Error]" becomes "Error". An unknown name
        /// leaves the priority at the enum's default value. This timestamp format expects a space
        /// after the comma; a parse failure gives DateTime.MinValue.
        /// </summary>
        public LogEntry(string priority, string timestamp,
                        string loggerName, string component,
                        string message, string exceptionMessage)
        {
            try
            {
                priority = priority.Replace("[", "");
                priority = priority.Replace("]", "");
                _logPriority = (ManagedLoggingLevel)Enum.Parse(typeof(ManagedLoggingLevel), priority);
            }
            catch (Exception ex)
            {
                log.Warn("Unknown Timestamp Detected.", ex);
            }

            try
            {
                _timeStamp = DateTime.ParseExact(timestamp, "yyyy-MM-dd HH:mm:ss, fff", null);
            }
            catch (Exception ex)
            {
                _timeStamp = DateTime.MinValue;
                log.Warn("Unknown Timestamp Detected.", ex);
            }

            _logger = loggerName;
            _component = component;
            _message = message;
            _exceptionMessage = exceptionMessage;
        }

        /// <summary>
        /// Needs at least four fields (priority, timestamp, component, message); fewer throws
        /// IndexOutOfRangeException before any field is set. The third argument becomes
        /// ExceptionMessage. The timestamp must match "yyyy-MM-dd HH:mm:ss,fff" with no space, for
        /// example a time part of "13:05:09,042".
        /// </summary>
        public LogEntry(string[] input, string logger, string exceptionMessage)
        {
            string priority = input[0];
            string timestamp  = input[1];
            string component = input[2];
            string message = input[3].Trim();

            try
            {
                priority = priority.Replace("[", "");
                priority = priority.Replace("]", "");
                _logPriority = (ManagedLoggingLevel)Enum.Parse(typeof(ManagedLoggingLevel), priority);
            }
            catch( Exception ex)
            {
                log.Warn("Unknown Timestamp Detected.", ex);
            }

            try
            { 
                _timeStamp = DateTime.ParseExact(timestamp, "yyyy-MM-dd HH:mm:ss,fff", null);
            }
            catch (Exception ex)
            {
                _timeStamp = DateTime.MinValue;
                log.Warn("Unknown Timestamp Detected.", ex);
            }

            _logger = logger;
            _component = component;
            // Removes NUL characters from the message text.
            if (message.Contains("\0"))
            {
                message = message.Replace("\0", "");
            }
            _message = message;
            _exceptionMessage = exceptionMessage;
        }

        /// <summary>
        /// Joins the fields with tabs. The timestamp uses the current culture's default format, and
        /// a null exception text is concatenated as empty.
        /// </summary>
        public override string ToString()
        {
            string exc = "";
            if (_exceptionMessage == "")
            {
                exc = "";
            }
            else
            {
                exc = _exceptionMessage;
            }
            return _logPriority.ToString() + "\t" + _timeStamp.ToString() + "\t" +
                _logger + "\t" + _component + "\t" + _message + "\t" + exc;
        }
    }
    public class LogEntryCollection : ObservableCollection<LogEntry>
    {
        public void AddRange(IEnumerable<LogEntry> collection)
        {
            // Adding through Items skips the per-item notifications, and the single Reset
            // afterwards makes bound views refresh once. An empty input still raises the Reset.
            foreach (LogEntry i in collection) Items.Add(i);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
