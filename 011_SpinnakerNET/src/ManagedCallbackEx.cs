namespace SpinnakerNET
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Spinnaker.GenApi;

    /// <summary>
    /// This class provides method(s) to receive logging events.
    /// It allows users to create their own C# managed logging callback.
    /// <p>In order to receive events the user must subclass the <see cref="ManagedLoggingEventHandler"/> class 
    /// and register the event to the <see cref="SpinnakerLogger"/> class.
    /// See also <see cref="ManagedLoggingEventData"/>.</p>
    /// <example>
    /// This example shows to use to write a callback that handles received device logger events.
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
    /// <para>The SpinnakerLogger class is used to parse information from the logger and retrieve
    /// messages.  When such a message arrives, it will be sent to its respective callback(s).
    /// </para>
    /// </remarks>
    /// <seealso cref="SpinnakerLogger" />
    /// <seealso cref="ManagedLoggingEventData" />
    public abstract partial class ManagedLoggingEventHandler : IDisposable {

        #region IDisposable_Implementation

        /// <summary>
        /// dtor is not shown on this class, so it is expected to be supplied by another part of
        /// this partial class.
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

        /// <summary>
        /// This method provides an overridable place to stick logger events in a class deriving from this one.
        /// </summary>
        /// <remarks>This method is called internally by the proper message creator class at the expense of a
        /// performance hit incurred when switching to managed code.  Note that this means that calling into native
        /// mode API routines from within this method will incur a delay because we are explicitly switching gears here.
        /// Doing this may cause deadlock or cyclic buffering in the logger if this method
        /// makes a call into a node or makes a call into event reporting.  This callback should be treated very carefully.
        /// </remarks>
        /// <param name="loggingEvent">This is the received logging event.</param>
        public abstract void OnLogEvent(ManagedLoggingEventData loggingEvent);
            
        #region Class_Members
            // Internal use
            internal unsafe Spinnaker.GenApi.LoggingEventRedirector* m_nativeEvent;
        #endregion
    } // end of class ManagedLoggingEventHandler

    // Singleton class 
    internal partial class ManagedLogger
    {

        #region Singleton 

        /// <summary>
        /// Creating the instance in a static readonly field makes the runtime build it exactly
        /// once, on first use of the type, in a thread-safe way.
        /// </summary>
        private static readonly ManagedLogger m_instance = new ManagedLogger(); 

        public static ManagedLogger Instance
        {
            get
            {
                return ManagedLogger.m_instance;
            }
        }

        // explicit private constructor
        private ManagedLogger()
        {
            m_callbackList = new List<ManagedLoggingEventHandler>();
            // The callback list starts empty and the level starts at DEBUG.
            m_level = ManagedLoggingLevel.LOG_LEVEL_DEBUG;
        }

        // private copy constructor to prevent copy construction
        private ManagedLogger(ManagedLogger other) 
        {
            throw new InvalidOperationException("singleton cannot be copy-constructed");
        }

        #endregion
        #region Class_Methods

        /// <summary>
        /// This function registers a callback for managed logger within the C# interface.
        /// It will continue to send events to this callback until a unregister is called.
        ///
        /// NOTE: This method potentially slows down the rate at which events are dispatched
        /// in the logger because we need to transition in and out of managed to native
        /// modes.  A minor performance hit will be sustained whenever an event occurs.
        /// </summary>
        /// <param name="loggingEventHandler">The callback to register will be a managed managed logger callback.</param>
        public void RegisterLoggingEventHandler(ManagedLoggingEventHandler loggingEventHandler)
        {
            // A null handler is rejected with SpinnakerException rather than
            // ArgumentNullException, so callers have to catch the library type.
            SpinnakerException exception = null;
            if (loggingEventHandler == null)
            {
                exception = new SpinnakerException("ManagedLoggingEventHandler object is NULL");
                throw exception;
            }

            // Duplicates are ignored, so each handler is called at most once per event however
            // often it is registered. Equality here is that of List.Contains, which uses Equals.
            if (!m_callbackList.Contains(loggingEventHandler))
            {
                m_callbackList.Add(loggingEventHandler);
            }
        } // end of function Spinnaker.GenApi.ManagedLogger.RegisterLoggingEventHandler

        /// <summary>
        /// This function removes all callbacks from the managed logger.
        /// </summary>
        /// <remarks>An exception is not thrown if there are no callbacks to remove.
        ///
        /// Note that calling this method will break the application's reference to the objects that the event callback
        /// called.  This will allow the garbage collector to release the memory used by the application.
        /// </remarks>
        public void UnregisterLoggingEventHandler()
        {
            // Releases every handler reference at once. Calling it on an empty list does nothing.
            m_callbackList.Clear();
        } // end of function Spinnaker.GenApi.ManagedLogger.UnregisterLoggingEventHandler

        /// <summary>
        /// This function unregisters a callback on the managed logger within the C# interface.
        /// </summary>
        ///
        /// <remarks>An exception is not thrown if the callback to remove does not exist.
        /// </remarks>
        /// <param name="loggingEventHandler">The callback to register will be a managed managed logger callback.</param>
        public void UnregisterLoggingEventHandler(ManagedLoggingEventHandler loggingEventHandler)
        {
            SpinnakerException exception = null;
            if (loggingEventHandler == null)
            {
                exception = new SpinnakerException("ManagedLoggingEventHandler object is NULL");
                throw exception;
            }

            // Remove already returns false for an unknown handler. The Contains check only repeats
            // that search.
            if (m_callbackList.Contains(loggingEventHandler))
            {
                m_callbackList.Remove(loggingEventHandler);
            }
        } // end of function Spinnaker.GenApi.ManagedLogger.UnRegisterLoggingEventHandler

        /// <summary>
        /// Sets the priority level with the managed logger.
        /// </summary>
        /// <param name="level">
        /// The enumeration representing the level of logging message to pass in order to be reported to
        /// the registered logging callback.
        /// </param>
        public void SetLoggingCallbackPriority (
            ManagedLoggingLevel level
        ) {
            // The level is stored here; the native logger compares each event with it before Log
            // hands the event to DoCallback.
            m_level = level;
        }
        /// <summary>
        /// Gets the priority level from the managed logger.
        /// </summary>
        /// <returns>An enumeration representing level of logging message to be reported.</returns>
        public ManagedLoggingLevel GetLoggingCallbackPriority ()
        {
            return m_level;
        }

        /// <summary>
        /// Calls the handlers in the order they were registered. No lock is taken, so registering
        /// or unregistering during a dispatch invalidates the enumerator and throws
        /// InvalidOperationException.
        /// </summary>
        private void DoCallback(ManagedLoggingEventData loggingEvent) 
        {
            ManagedLoggingEventHandler  callback = null;

            // If there are no callbacks registered, just drop the event and return.
            if (m_callbackList.Count == 0)
                return;

            // Loop through all of our registered callbacks.
            for(List<ManagedLoggingEventHandler>.Enumerator enumerator = m_callbackList.GetEnumerator(); enumerator.MoveNext();)
            {
                // An exception from one handler leaves this loop, so later handlers do not receive
                // that event.
                callback = enumerator.Current;
                callback.OnLogEvent(loggingEvent);
            } // end of foreach 
        } // end of method DoCallback 



            #endregion

            #region Class_Members

            // This is a list of all of the
            // ManagedLoggingEventHandler objects that have been registered.
            private List<ManagedLoggingEventHandler> m_callbackList;

            // This value represents the level of logging
            // messages to catch and pass on to callback registered	
            private ManagedLoggingLevel m_level;

        #endregion

    } // end of class ManagedLogger 
} // end of namespace SpinnakerNET
