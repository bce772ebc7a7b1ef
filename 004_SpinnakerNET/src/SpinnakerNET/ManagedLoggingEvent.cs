/*
 * Bridges a managed logging callback to the native library: construction allocates a native
 * redirector wired to a delegate, and disposal releases it. Subclasses override OnLogEvent to
 * receive each log entry.
 */
using System;
using System.Runtime.InteropServices;
using System.Resources;
using Spinnaker;

namespace SpinnakerNET
{
    public abstract partial class ManagedLoggingEvent : IDisposable
    {
        /// <summary>
        /// Stays null when the native allocation returned null; otherwise it points at the
        /// redirector built in the constructor.
        /// </summary>
        internal unsafe LoggingEventRedirector* m_nativeEvent = null;

        public abstract void OnLogEvent(ManagedLoggingEventData loggingEvent);

        public unsafe ManagedLoggingEvent()
        {
            LoggingEventRedirector* nativeEvent = null;
            LoggingEventRedirector* redirector = null;

            OnLoggingEventDelegate onLoggingEventDelegate = new OnLoggingEventDelegate(CallOnLoggingEvent);
            // Raw 48-byte native block, which is handed to ManagedLoggingEventNew; that call
            // returns the redirector pointer.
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
                // If ManagedLoggingEventNew throws, the raw block is freed here before the
                // exception propagates, so a failed constructor does not leak native memory.
                if (!constructed)
                {
                    Spinnaker.Module1.delete((void*)nativeEvent);
                }
            }

            m_nativeEvent = redirector;
        }

        /// <summary>
        /// Only the explicit Dispose path frees native state; a false bDisposing does nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                ManagedLoggingEventGCSafeDelete();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
