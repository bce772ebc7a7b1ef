/*
 * Declares an unsafe delegate that takes a pointer to logging event data, a public callback that
 * takes managed logging event data, and a public 48-byte struct with a single long field, marked
 * as not CLS-compliant.
 */
using System;
using System.Runtime.InteropServices;
using Spinnaker;


namespace SpinnakerNET
{
// Delegate definition for OnLoggingEvent
unsafe delegate void OnLoggingEventDelegate(LoggingEventDataPtr* loggingEvent);

public delegate void ManagedLogEventCallback(ManagedLoggingEventData logEvent);

[StructLayout(LayoutKind.Sequential, Size = 48)]
[CLSCompliant(false)]
public struct LoggingEventRedirector
{
    private long nativeData;
};
}
