/*
 * Polls a GenICam node map on a repeating WinForms timer so that polled node values get refreshed.
 * StartPolling sets the flag and starts the timer, and each tick calls Poll with the interval as
 * elapsed milliseconds, only while the flag is set. A tick is skipped when the Monitor lock on
 * this instance is already held, and any error from Poll is swallowed.
 */
using System;
using System.Timers;
using SpinnakerNET.GenApi;

namespace SpinnakerNET.GUI.WPFControls
{
    class PollingManager
    {
        /// <summary>
        /// WinForms timer, so Tick runs on the thread that pumps the message loop; the interval
        /// starts at 1000 ms.
        /// </summary>
        private System.Windows.Forms.Timer _timer;
        private bool _pollingStarted = false;
        private INodeMap _nodeMap;

        #region get / set

        public int PollingFrequencyInMs { get { return _timer.Interval; } set { _timer.Interval = value; } }
        public bool PollingStarted { get { return _pollingStarted; } set { _pollingStarted = value; } }

        #endregion

        public PollingManager(INodeMap map)
        {
            _nodeMap = map;
            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = 1000;
            _timer.Tick += new EventHandler(timer_Tick);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // TryEnter does not wait, so a tick that cannot get the lock does no work instead of
            // blocking.
            if (System.Threading.Monitor.TryEnter(this))
                try
                {
                    if (_nodeMap != null && _pollingStarted)
                    {
                        // The interval is passed as the elapsed time, so a 250 ms interval polls
                        // with 250 ms.
                        try { _nodeMap.Poll(_timer.Interval); }
                        catch (Exception) { }
                    }
                }
                catch (Exception) { }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
        }

        public void StartPolling()
        {
            _pollingStarted = true;
            _timer.Start();
        }

        public void StopPolling()
        {
            _pollingStarted = false;
            _timer.Stop();
        }

        public void SetPollingFrequency(int frequency)
        {
            _timer.Interval = frequency;
        }

        public int GetPollingFrequency()
        {
            return _timer.Interval;
        }
    }
}
