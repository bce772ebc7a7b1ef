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
        /// not read or freed in the code shown here.
        /// </summary>
        internal unsafe LoggingEventRedirector* m_nativeEvent;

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
