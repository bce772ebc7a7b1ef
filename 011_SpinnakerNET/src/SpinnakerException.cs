namespace SpinnakerNET
{
    using System;

    /// <summary>
    /// Exception class used to report user-side errors originating from within the native API implementation.
    /// <p>This exception is only catchable when thrown by methods from the API (and not from system calls).  This
    /// class can be caught and queried for more specific error information by using the various methods outlined
    /// below.</p>
    /// 
    /// <p>Unfortunately the error trace is only guaranteed to contain accurate error information if this exception
    /// is caught within a short amount of time after it has been thrown.  To prolong the state of this error trace
    /// exception users may:  catch the SpinnakerException, cache the reference to this exception
    /// within this handler and re-throw the exception object (without changing it) for continuation on up the
    /// try-catch block.</p>
    /// </summary>
    /// <remarks>
    /// This class models the base class for thrown exceptions within the C# wrapper library. Although all the
    /// specific derived classes may be caught from within the handler, the most basic SpinnakerException class may be used
    /// to catch any exception that was raised by the library.
    /// </remarks>
    public class SpinnakerException
        : Exception
        {
            /// <summary>
            /// This constructor creates a new SpinnakerException object with a given message and wrapper class inner exception.
            /// </summary>
            /// <param name="message">A System.String object reference containing exception information.</param>
            /// <param name="inner">A System.Exception object reference containing additional exception information.</param>
            public SpinnakerException(string message, Exception inner) : base(message, inner)
            {
                // Every constructor starts with the generic error code, so an exception built in
                // managed code always reports SPINNAKER_ERR_ERROR.
                m_errorCode = Error.SPINNAKER_ERR_ERROR;
            }

            /// <summary>
            /// This constructor creates a new SpinnakerException object with a given message.
            /// </summary>
            /// <param name="message">A System.String object reference containing exception information.</param>
            public SpinnakerException(string message) : base(message)
            {
                m_errorCode = Error.SPINNAKER_ERR_ERROR;
            }

            /// <summary>
            /// This constructor creates a new SpinnakerException object with no initial message
            /// </summary>
            public SpinnakerException()
            {
                m_errorCode = Error.SPINNAKER_ERR_ERROR;
            }

            /// <summary>
            /// Carries the error code of a native error, such as SPINNAKER_ERR_TIMEOUT.
            /// </summary>
            internal SpinnakerException(string message, Error errorCode) : base(message)
            {
                m_errorCode = errorCode;
            }

            // Internal Use.
            private Error m_errorCode;

            /// <summary>
            /// Returns a string representation of the native API error traceback containing file, line number, and
            /// library build date and time information.
            /// </summary>
            public string NativeErrorTrace
            {
                // Builds the trace text on demand. It adds a fixed header before the formatted
                // native details.
                get
                {
                    string trace = null;

                    trace = "Error Trace:" + System.Environment.NewLine + "Source: " + FormatErrorInfo();

                    return trace;
                }
            }

            /// <summary>
            /// Returns the error code for additional debug purposes.
            /// </summary>
            public Error ErrorCode
            {
                get
                {
                    return m_errorCode;
                }
            }

            /// <summary>
            /// Reads five Data entries. A missing entry is formatted as an empty string, so calling
            /// this on an exception that has no native data still returns text.
            /// </summary>
            private string FormatErrorInfo()
            {
                // For example, file a.cpp, line 42, date D, time T and message M give "a.cpp(42)
                // Built: D, T - M".
                return String.Format ("{0}({1}) Built: {2}, {3} - {4}",
                    (string)Data["Native.FileName"],
                    Data["Native.LineNumber"],
                    (string)Data["Native.BuildDate"],
                    (string)Data["Native.BuildTime"],
                    (string)Data["Native.ErrorMessage"]
                );
            }

    } // end of class SpinnakerException
} // end of namespace SpinnakerNET
