/*
 * Provides abstract managed event bases that wrap a native event pointer held in
 * ManagedEvent.m_pNativeEvent. The device, image and interface event subclasses expose virtual
 * handlers that do nothing by default. The interface event's internal Call methods forward arrival
 * and removal serial numbers to those handlers only while a native event is attached.
 * Dispose(true) runs the destructor path and suppresses finalization, while Dispose(false) runs
 * the finalizer path.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

// SpinnakerManaged
namespace SpinnakerNET
{
    public abstract class ManagedEvent
    {
        /// <summary>
        /// Null means no native event is attached; each method below that reads it checks for null
        /// first.
        /// </summary>
        internal unsafe Spinnaker.Event* m_pNativeEvent = null;

        public ManagedEvent()
        {
        }
    }

    public abstract partial class ManagedDeviceEvent : ManagedEvent, IDisposable
    {
        public unsafe string GetDeviceEventMessage()
        {
            Spinnaker.Event* nativeEvent = m_pNativeEvent;
            if (nativeEvent != null)
            {
                // Copies the null-terminated native bytes into a new managed string, so the result
                // stays valid after the native event goes away.
                string str = new string((sbyte*)Spinnaker.Module1.Instance_GetDeviceEventMessage(nativeEvent));
                return str;
            }

            // With no native event attached there is no message, so callers must handle a null
            // result.
            return null;
        }

        protected virtual void OnDeviceEvent(string deviceEventMessage)
        {

        }

        /// <summary>
        /// Lets catch handlers in this method observe corrupted-state exceptions raised during
        /// native teardown on .NET Framework.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                ManagedDeviceEventDestructor();
            }
            else
            {
                // A false bDisposing selects the finalizer cleanup instead of the destructor.
                ManagedDeviceEventFinalizer();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public abstract partial class ManagedImageEvent : ManagedEvent, IDisposable
    {
        protected virtual void OnImageEvent(ManagedImage imageEvent)
        {

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public abstract partial class ManagedInterfaceEvent : ManagedEvent, IDisposable
    {
        protected virtual void OnDeviceArrival(ulong serialNumber)
        {

        }

        protected virtual void OnDeviceRemoval(ulong serialNumber)
        {

        }

        internal unsafe void CallOnDeviceArrival(ulong serialNumber)
        {
            Spinnaker.Event* nativeEvent = m_pNativeEvent;
            if (nativeEvent != null)
            {
                OnDeviceArrival(serialNumber);
            }
        }

        internal unsafe void CallOnDeviceRemoval(ulong serialNumber)
        {
            Spinnaker.Event* nativeEvent = m_pNativeEvent;
            if (nativeEvent != null)
            {
                OnDeviceRemoval(serialNumber);
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                ManagedInterfaceEventDestructor();
            }
            else
            {
                ManagedInterfaceEventFinalizer();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
