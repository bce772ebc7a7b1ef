/*
 * Holds a native event handler pointer for managed code; the device event subclass reads the event
 * message through that pointer and releases it in Dispose, along both branches.
 */
using System;
using System.Runtime.ExceptionServices;

namespace SpinnakerNET
{
    public abstract unsafe class ManagedEventHandler
    {
        internal Spinnaker.EventHandler* m_pNativeEvent;

        public ManagedEventHandler()
        {
        }
    }

    public abstract partial class ManagedDeviceEventHandler : ManagedEventHandler, IDisposable
    {
        private void DestroyHandler()
        {
            ReleaseNativeEvent();
        }

        public unsafe string GetDeviceEventMessage()
        {
            // A null pointer gives a null message and skips the native call.
            if (m_pNativeEvent != null)
            {
                sbyte* me = Helper.GetDeviceEventMessage(m_pNativeEvent);
                return Helper.ToManagedString(me);
            }
            else
            {
                return null;
            }
        }

        protected virtual void OnDeviceEvent(string eventName)
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // DestroyHandler only calls ReleaseNativeEvent, so both branches release the
                // native event the same way.
                DestroyHandler();
            }
            else
            {
                ReleaseNativeEvent();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
