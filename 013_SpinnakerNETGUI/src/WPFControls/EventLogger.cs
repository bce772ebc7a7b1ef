/*
 * Appends text lines to a file, flushing after each one. ShutDownLogger closes the file once, and
 * a finalizer closes it if that was never called.
 */
#region

using System.IO;

#endregion
namespace SpinnakerNET.GUI.WPFControls
{
    internal class EventLogger
    {
        StreamWriter _logger;
        bool _closed = false;
        public EventLogger(string path)
        {
            // create file to log all messages
            _logger = new StreamWriter(path, true);
        }

        // Finalizer, called when object is garbage collected. Closes the log file.
        ~EventLogger()
        {
            if (_logger != null && !_closed)
            {
                try
                {
                    _logger.Close();
                }
                catch (System.ObjectDisposedException)
                {
                }
                catch (IOException)
                {
                }
            }
        }

        public void ShutDownLogger()
        {
            // Makes shutdown idempotent: a second call returns without closing again.
            if (_closed)
                return;
            _logger.Close();
            _closed = true;
        }

        public void LogMessage(string message)
        {
            _logger.WriteLine(message);
            // Flushing per line keeps the file current; callers wrap these calls in try/catch.
            _logger.Flush();
        }
    }
}
