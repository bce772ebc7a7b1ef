using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace SpinnakerNET
{
    /// <summary>
    /// Managed wrapper class for device events. It exposes a virtual method that derived classes
    /// can override in order to receive notifications of device events.
    /// </summary>
    public abstract partial class ManagedDeviceEvent : ManagedEvent, IDisposable
    {
        private void CleanupUnmanagedResources()
        {
            // since other native threads can be executing while this managed object is being destroyed, we keep the 
            // native object from being destroyed until it is safe to do so.
            ReleaseNativeObject();
        }

        /// <summary>
        /// Returns null when no native event is attached, so callers must handle a null message.
        /// </summary>
        public unsafe string GetDeviceEventMessage()
        {
            string message = null;

            if (m_pNativeEvent != null)
            {
                // The native message is a narrow char string and is copied into a managed string.
                message = NativeMethods.ManagedString((SByte*)NativeMethods.GetDeviceEventMessage(m_pNativeEvent));
            }
            return message;
        }

        protected virtual void OnDeviceEvent(string message)
        {
        }

        /// <summary>
        /// This attribute lets Dispose catch corrupted-state exceptions raised by native code
        /// during release.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool IsDisposing)
        {
            // Both branches end up in ReleaseNativeObject; only the explicit path goes through
            // CleanupUnmanagedResources.
            if (IsDisposing)
            {
                this.CleanupUnmanagedResources();
            }
            else
            {
                //
                // if the destructor gets called, we know then that the
                // object isn't shared anymore and we can safely let it go
                //
                ReleaseNativeObject();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization keeps ReleaseNativeObject from running a second time from
            // the finalizer path.
            GC.SuppressFinalize(this);
        }
    }
}
