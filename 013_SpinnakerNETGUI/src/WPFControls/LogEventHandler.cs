/*
 * Converts each logging event delivered to the base handler into a LogEntry and raises
 * OnNewLogReceived with both the entry and the raw event. When no subscriber is attached, no
 * conversion happens.
 */
using System;
using log4net;
using Spin = SpinnakerNET;

namespace SpinnakerNET.GUI.WPFControls
{
    class LogEventHandler : ManagedLoggingEventHandler
    {
        readonly ILog log = LogManager.GetLogger(typeof(LogEventHandler));

        public class LogEventArgs : EventArgs
        {
            public LogEntry NewEntry;
            public ManagedLoggingEventData LogEvent;
        }
        public delegate void OnReadHandler(object sender, LogEventArgs e);
        public event OnReadHandler OnNewLogReceived;

        public override void OnLogEvent(ManagedLoggingEventData loggingEvent)
        {
            if (OnNewLogReceived != null)
            {
                // The thread name fills the Component slot. A missing exception becomes "", which
                // ExceptionMessage displays as "None".
                LogEntry entry = new LogEntry(loggingEvent.Level,
                (DateTime)loggingEvent.Timestamp,
                loggingEvent.Logger, loggingEvent.TheadName,
                loggingEvent.Message, loggingEvent.ExceptionObject == null ? "" : loggingEvent.ExceptionObject.Message);
                LogEventArgs arg = new LogEventArgs();
                arg.LogEvent = loggingEvent;
                arg.NewEntry = entry;
                OnNewLogReceived(this, arg);
            }
        }
    }
}
