using System;
using System.Linq;
using System.Security;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;


namespace SpinnakerNET
{
    /// <summary>
    /// Managed wrapper class for image events. It exposes a virtual method that derived classes
    /// can override in order to receive notifications of acquired images.
    /// </summary>
    public abstract partial class ManagedImageEvent : ManagedEvent, IDisposable
    {
        private void CleanupUnmanagedResources()
        {
            // since other native threads can be executing while this managed object is being destroyed, we keep the 
            // native object from being destroyed until it is safe to do so.
            ReleaseNativeObject();
        }

        /// <summary>
        /// Default does nothing; derived classes override it to handle each retrieved image.
        /// </summary>
        protected virtual void OnImageEvent(ManagedImage RetrievedImage)
        {
        }

        /// <summary>
        /// This attribute lets Dispose catch corrupted-state exceptions raised by native code
        /// during release.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool IsDisposing)
        {
            // Explicit disposal and the finalizer path both release the native object, through
            // different routes.
            if(IsDisposing)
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
