/*
 * Defines the exception hierarchy used by the wrapper. Every class derives from GenericException,
 * which derives from System.Exception, and each subclass only forwards its three constructor forms
 * to it. The three-argument form attaches the native file name and line number to Data, so all
 * subclasses carry that location the same way. Catching GenericException handles any of them.
 */
using System;

namespace SpinnakerNET.Base
{
    /// <summary>
    /// Base of every exception below. Catching it catches all of them, but not
    /// System.ArgumentException or System.TimeoutException, which are unrelated types.
    /// </summary>
    public class GenericException : Exception
    {
        public GenericException()
        {
        }
        public GenericException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Records the native source location in Data under the keys "Native.FileName" and
        /// "Native.LineNumber". Readers must use exactly these keys.
        /// </summary>
        public GenericException(string message, string fileName, int line)
            : base(message)
        {
            this.Data.Add("Native.FileName", fileName);
            this.Data.Add("Native.LineNumber", line);
        }
    }

    #region GenICam exceptions
    /// <summary>
    /// Inside SpinnakerNET.Base this name hides the System.ArgumentException brought in by the
    /// using directive, because types of the enclosing namespace are found first. Elsewhere, a
    /// reference needs the full name to pick one.
    /// </summary>
    public class ArgumentException: GenericException
    {
        public ArgumentException()
        {
        }
        public ArgumentException(string message)
            : base(message)
        {
        }
        public ArgumentException(string message, string fileName, int line)
            : base(message, fileName, line)
        {
        }
    }

    public class OutOfRangeException : GenericException
    {
        public OutOfRangeException()
        {
        }
        public OutOfRangeException(string message)
            : base(message)
        {
        }
        public OutOfRangeException(string message, string fileName, int line)
            : base(message, fileName, line)
        {
        }
    }
    public class PropertyException : GenericException
    {
        public PropertyException()
        {
        }
        public PropertyException(string message)
            : base(message)
        {

        }
        public PropertyException(string message, string fileName, int line)
            : base(message, fileName, line)
        {

        }
    }
    public class RuntimeException : GenericException
    {
        public RuntimeException()
        {
        }
        public RuntimeException(string message)
            : base(message)
        {

        }
        public RuntimeException(string message, string fileName, int line)
            : base(message, fileName, line)
        {

        }
    }
    public class LogicalErrorException : GenericException
    {
        public LogicalErrorException()
        {
        }
        public LogicalErrorException(string message)
            : base(message)
        {

        }
        public LogicalErrorException(string message, string fileName, int line)
            : base(message, fileName, line)
        {

        }
    }

    public class AccessException : GenericException
    { 
        public AccessException()
        {
        }
        public AccessException(string message)
            : base(message)
        {

        }
        public AccessException(string message, string fileName, int line)
            : base(message, fileName, line)
        {

        }
    }

    /// <summary>
    /// Like ArgumentException, this hides System.TimeoutException within this namespace and does
    /// not derive from it, so a catch for the System type will not catch it.
    /// </summary>
    public class TimeoutException : GenericException 
    {
        public TimeoutException()
        {
        }
        public TimeoutException(string message)
            : base(message)
        {

        }
        public TimeoutException(string message, string fileName, int line)
            : base(message, fileName, line)
        {

        }
    }
    public class DynamicCastException : GenericException
    {
        public DynamicCastException()
        {
        }
        public DynamicCastException(string message)
            : base(message)
        {

        }
        public DynamicCastException(string message, string fileName, int line)
            : base(message, fileName, line)
        {

        }
    }

    #endregion
}
