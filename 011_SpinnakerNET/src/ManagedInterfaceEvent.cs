using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace SpinnakerNET
{
    /// <summary>
    /// Managed wrapper class for interface events. It exposes virtual methods that derived classes
    /// can override in order to receive notifications of device arrival and removal.
    /// </summary>
    public abstract partial class ManagedInterfaceEvent : ManagedEvent, IDisposable
    {
        private void CleanupUnmanagedResources()
        {
            // since other native threads can be executing while this managed object is being destroyed, we keep the 
            // native object from being destroyed until it is safe to do so.
            ReleaseNativeObject();
        }

        /// <summary>
        /// This protected method gets called when an interface arrival event occurs.
        /// </summary>
        protected virtual void OnDeviceArrival(UInt64 deviceSerialNumber)
        {
        }

        /// <summary>
        /// This protected method gets called when an interface removal event occurs.
        /// </summary>
        protected virtual void OnDeviceRemoval(UInt64 deviceSerialNumber)
        {
        }

        /// <summary>
        /// Entry point used internally to raise the arrival callback; it is skipped once no native
        /// event is attached.
        /// </summary>
        internal unsafe void CallOnDeviceArrival(UInt64 serialNumber)
        {
            // A null pointer means the native side is gone, so the notification is dropped
            // silently rather than reaching a torn-down handler.
            if (m_pNativeEvent != null)
            {
                OnDeviceArrival(serialNumber);
            }
        }

        /// <summary>
        /// Entry point for removal notices, guarded like the arrival path so a detached wrapper
        /// receives no callbacks.
        /// </summary>
        internal unsafe void CallOnDeviceRemoval(UInt64 serialNumber)
        {
            if (m_pNativeEvent != null)
            {
                OnDeviceRemoval(serialNumber);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool IsDisposing)
        {
            // Explicit disposal and the finalizer path both end up releasing the native object.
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
            // Suppressing finalization keeps the native release from running a second time.
            GC.SuppressFinalize(this);
        }
    }
}
