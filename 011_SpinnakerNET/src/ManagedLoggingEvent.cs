using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using SpinnakerNET.GenApi;

namespace SpinnakerNET
{
    /// <summary>
    /// Managed wrapper class for logging events. It exposes an abstract method that derived classes
    /// implement in order to receive notifications of logging events.
    /// </summary>
    public abstract partial class ManagedLoggingEvent : IDisposable
    {
        /// <summary>
        /// Pointer to the native redirector that forwards native log messages to this object; it is
        /// freed by DisposeManagedObjects.
        /// </summary>
        internal unsafe LoggingEventRedirector* m_nativeEvent;

        public unsafe ManagedLoggingEvent()
        {
            LoggingEventRedirector* nativeEvent = null;
            LoggingEventRedirector* redirector = null;

            OnLoggingEventDelegate onLoggingEventDelegate = new OnLoggingEventDelegate(CallOnLoggingEvent);
            // Raw 48-byte native allocation; the redirector is constructed in place inside this
            // block.
            nativeEvent = (LoggingEventRedirector*)Spinnaker.Module1.@new(48UL);

            bool constructed = false;
            try
            {
                if (nativeEvent != null)
                {
                    redirector = Spinnaker.Module1.ManagedLoggingEventNew(nativeEvent, onLoggingEventDelegate ,1);
                }
                else
                {
                    redirector = null;
                }
                constructed = true;
            }
            finally
            {
                // If constructing the redirector throws, the raw block is freed here so it does
                // not leak; on success ownership passes to m_nativeEvent.
                if (!constructed)
                {
                    Spinnaker.Module1.delete((void*)nativeEvent);
                }
            }

            m_nativeEvent = redirector;
        }

        /// <summary>
        /// This method gets called when a logging event occurs.
        /// </summary>
        public abstract void OnLogEvent(ManagedLoggingEventData loggingEvent);

        /// <summary>
        /// Managed cleanup runs only on an explicit Dispose call; a false argument does nothing
        /// here.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool IsDisposing)
        {
            if(IsDisposing)
            {
                this.DisposeManagedObjects();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Keeps the runtime from queueing a finalizer once explicit disposal has run.
            GC.SuppressFinalize(this);
        }
    }
}
