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
    }
}
