using System;
using System.Threading;

namespace SpinnakerNET.GUI.WinFormControls
{
    /// <summary>
    /// Holds one named mutex, shared by everything that uses this class, from construction until
    /// disposal, so that such sections run one at a time. Throws TimeoutException when the
    /// mutex is not had within the time given (milliseconds, or a negative value to wait for ever).
    /// </summary>
    sealed class SingleGlobalInstance : IDisposable
    {
        private const string MutexName = "Global\\SpinnakerNETGUI_v100.SingleGlobalInstance";

        private readonly Mutex _mutex;
        private readonly bool _hasHandle;

        public SingleGlobalInstance(int timeOut)
        {
            _mutex = new Mutex(false, MutexName);
            try
            {
                _hasHandle = _mutex.WaitOne(timeOut < 0 ? Timeout.Infinite : timeOut, false);
            }
            catch (AbandonedMutexException)
            {
                // The previous holder ended without releasing it; it is ours now.
                _hasHandle = true;
            }
            if (!_hasHandle)
            {
                _mutex.Dispose();
                throw new TimeoutException("Timed out waiting for the single global instance.");
            }
        }

        public void Dispose()
        {
            _mutex.ReleaseMutex();
            _mutex.Dispose();
        }
    }
}
