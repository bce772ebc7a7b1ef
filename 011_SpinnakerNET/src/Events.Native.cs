using System;
using Spinnaker;
using SpinnakerNET.Internal;

namespace SpinnakerNET
{
    public abstract partial class ManagedLoggingEvent
    {
        /// <summary>
        /// Hands the data of a native logging event to OnLogEvent.
        /// </summary>
        private unsafe void CallOnLoggingEvent(LoggingEventDataPtr* loggingEvent)
        {
            LoggingEventData data = NativeHeap.Get<LoggingEventData>(loggingEvent);
            OnLogEvent(new ManagedLoggingEventData(data.Message, data.Logger, data.Level, data.Timestamp, data.ThreadName, null, data.Domain, null));
        }

        /// <summary>
        /// Frees the native redirector, which then forwards no more events.
        /// </summary>
        private unsafe void DisposeManagedObjects()
        {
            if (m_nativeEvent != null)
            {
                Spinnaker.Module1.delete(m_nativeEvent);
                m_nativeEvent = null;
            }
        }
    }

    public abstract partial class ManagedLoggingEventHandler
    {
        private unsafe void dtor()
        {
            if (m_nativeEvent != null)
            {
                Spinnaker.Module1.delete(m_nativeEvent);
                m_nativeEvent = null;
            }
        }
    }

    public abstract partial class ManagedDeviceEventHandler
    {
        /// <summary>
        /// Frees the native end that registration gave the handler.
        /// </summary>
        private unsafe void ReleaseNativeEvent()
        {
            NativeHeap.Free(m_pNativeEvent);
            m_pNativeEvent = null;
        }

        /// <summary>
        /// Hands on a device event of the camera the handler is registered on.
        /// </summary>
        internal void CallOnDeviceEvent(string eventName)
        {
            OnDeviceEvent(eventName);
        }
    }

    /// <summary>
    /// Handler of the system's events: registered with ManagedSystem.RegisterEventHandler, it
    /// hears of each interface that arrives or is removed.
    /// </summary>
    public abstract class ManagedSystemEventHandler : ManagedEventHandler
    {
        protected virtual void OnInterfaceArrival(string interfaceID)
        {
        }

        protected virtual void OnInterfaceRemoval(string interfaceID)
        {
        }

        internal void CallOnInterfaceArrival(string interfaceID)
        {
            OnInterfaceArrival(interfaceID);
        }

        internal void CallOnInterfaceRemoval(string interfaceID)
        {
            OnInterfaceRemoval(interfaceID);
        }
    }

    /// <summary>
    /// Handler of an interface's events: registered on an interface, or on the system for every
    /// interface, it hears of each camera that arrives or is removed, by serial number.
    /// </summary>
    public abstract class ManagedInterfaceEventHandler : ManagedEventHandler
    {
        protected virtual void OnDeviceArrival(UInt64 serialNumber)
        {
        }

        protected virtual void OnDeviceRemoval(UInt64 serialNumber)
        {
        }

        internal void CallOnDeviceArrival(UInt64 serialNumber)
        {
            OnDeviceArrival(serialNumber);
        }

        internal void CallOnDeviceRemoval(UInt64 serialNumber)
        {
            OnDeviceRemoval(serialNumber);
        }
    }

    /// <summary>
    /// Handler of a camera's images: registered on a camera, it is given each frame the camera
    /// delivers while it acquires, in place of GetNextImage. The image is the handler's to
    /// dispose.
    /// </summary>
    public abstract class ManagedImageEventHandler : ManagedEventHandler
    {
        protected virtual void OnImageEvent(ManagedImage image)
        {
        }

        internal void CallOnImageEvent(ManagedImage image)
        {
            OnImageEvent(image);
        }
    }

    internal partial class ManagedLogger
    {
        /// <summary>
        /// Hands an event of the native logger, which has passed the priority, to the handlers.
        /// </summary>
        internal void Log(ManagedLoggingEventData loggingEvent)
        {
            DoCallback(loggingEvent);
        }
    }

    public abstract partial class ManagedEvent
    {
        /// <summary>
        /// Frees the native event the wrapper was attached to.
        /// </summary>
        internal unsafe void ReleaseNativeObject()
        {
            NativeHeap.Free(m_pNativeEvent);
            m_pNativeEvent = null;
        }
    }
}
