namespace SpinnakerNET
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using Spinnaker.GenApi;

    /// <summary>
    /// This class provides access to data messages send for spinnaker managed logging.
    /// <p>In order to receive events the user must add their own 
    /// callback and register the event to the <see cref="ManagedLogger"/> class:
    /// </p><example>
    /// <code lang="C#">
    /// using SpinnakerNET;
    ///
    /// //
    /// //  Write a callback that handles received device logger events.
    /// //  Overide ManagedLoggingEventHandler.OnLogEvent method.
    /// //
    /// public class MyManagedLoggingCallback : ManagedLoggingEventHandler
    /// {
    ///    public MyManagedLoggingCallback()
    ///	     : base()
    ///    {
    ///    }
    /// 
    ///    public override void OnLogEvent(ManagedLoggingEventData loggingEvent) {
    ///       Console.WriteLine ("Got Managed logging event:");
    ///       Console.WriteLine ("  Message: {0}", loggingEvent.Message);
    ///       Console.WriteLine ("  Logger: {0}", loggingEvent.Logger);
    ///       Console.WriteLine ("  Level: {0}", loggingEvent.Level);
    ///	  Console.WriteLine ("  Domain: {0}", loggingEvent.Domain);
    ///       Console.WriteLine ("  User: {0}", loggingEvent.UserName);
    ///       Console.WriteLine ("  TimeStamp: {0}", loggingEvent.Timestamp);
    ///    }
    /// }       
    /// </code></example>
    /// </summary>
    /// <remarks>
    /// <para>This class provides read-only access to logging events.</para>
    /// </remarks>
    /// <seealso cref="ManagedLogger" />
    /// <seealso cref="ManagedLoggingEventData" />
    public class ManagedLoggingEventData : IDisposable
    {
        #region Class_Construction_And_Destruction

        /// <summary>
        /// Stores the values exactly as given, with no copying or checking. Any of the reference
        /// arguments may be null.
        /// </summary>
        public ManagedLoggingEventData
        (
            string msg,
            string logger,
            ManagedLoggingLevel level,
            ValueType timestmap,
            string threadName,
            StackTrace stackTrace,
            string domain,
            Exception exceptionObject
        ) 
        {
            m_message = msg;
            m_exceptionObject = exceptionObject;
            m_domain = domain;
            m_level = level;
            m_stackTrace = stackTrace;
            m_logger = logger;
            m_threadName = threadName;
            m_timestamp = timestmap;
            // The user name is taken when the event object is constructed, not when the event
            // happened. It comes from the process's current user.
            m_userName = System.Environment.UserName;
        }

        /// <summary>
        /// Has nothing to release. It exists so that Dispose follows the same pattern as the other
        /// wrappers.
        /// </summary>
        private void dtor()
        {
        }
        #endregion

        #region IDisposable_Implementation

        /// <summary>
        /// This class has no finalizer, so the false branch never has any work to do.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose resources held inside managed code in this class body.
                dtor();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion

        #region Class_Members

        private Exception m_exceptionObject;
        private string m_domain;
        private ManagedLoggingLevel m_level;
        private System.Diagnostics.StackTrace m_stackTrace;
        private string m_logger;
        private string m_message;
        private string m_threadName;
        /// <summary>
        /// The timestamp is stored boxed as ValueType, so callers must know its concrete type
        /// before unboxing it.
        /// </summary>
        private ValueType m_timestamp;
        private string m_userName;

        #region Properties
            /// <summary>
            /// This property is a read only string containing the logger event message.
            /// </summary>
            public virtual string Message
            {
                get
                {
                    return m_message;
                }
            }

            /// <summary>
            /// This property is a read only property returning the enumeration describing the severity level of
            /// the logging event.
            /// </summary>
            public virtual ManagedLoggingLevel Level
            {
                get
                {
                    return m_level;
                }
            }

            /// <summary>
            /// This property is a read only value containing the source of the logger event.
            /// </summary>
            public virtual string Logger
            {
                get
                {
                    return m_logger;
                }
            }



            /// <summary>
            /// This property is a read only timestamp returning the time when the logger event occurred,
            /// as objects of type ValueType.
            /// </summary>
            public virtual ValueType Timestamp
            {
                get
                {
                    return m_timestamp;
                }
            }

            /// <summary>
            /// This property is a read only string containing the thread name from the thread that emitted
            /// the logger event.
            /// </summary>
            public virtual string TheadName
            {
                // The property is spelled TheadName. Callers bind to that exact name.
                get
                {
                    return m_threadName;
                }
            }

            /// <summary>
            /// This property is a read only System.Diagnostics.StackTrace object containing a complete stack
            /// trace for the logger event.  This stack trace will show the calling hierarchy of
            /// where the logger event occurred.
            /// </summary>
            public virtual StackTrace StackTrace
            {
                get
                {
                    return m_stackTrace;
                }
            }
            
            /// <summary>
            /// This property is a read only string containing the domain from the thread that emitted
            /// the logger event.
            /// </summary>
            public virtual string Domain
            {
                get
                {
                    return m_domain;
                }
            }
            
            /// <summary>
            /// This property is a read only System.Exception containing exception information managed by the logger.
            /// </summary>
            public virtual Exception ExceptionObject
            {
                get
                {
                    return m_exceptionObject;
                }
            }

            /// <summary>
            /// This property is a read only string containing the name of the user under which
            /// the logger event was created.
            /// </summary>
            public virtual string UserName
            {
                get
                {
                    return m_userName;
                }
            }
        #endregion

        #endregion

    } // end of class ManagedLoggingEventData
} // end of namespace SpinnakerNET
