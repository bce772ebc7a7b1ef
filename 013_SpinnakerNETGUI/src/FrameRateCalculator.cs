using System.Collections.Generic;
using System.Diagnostics;

namespace SpinnakerNET.GUI
{
    /// <summary>
    /// Produces a moving-average frame rate from the most recent frame intervals. The figure it
    /// reports is refreshed at most once per update interval after an initial warm-up period.
    /// </summary>
    class FrameRateCalculator
    {
        private int frameRateQueueCount = 0;
        private int m_maxNumberOfSamples = 10;
        /// <summary>
        /// This value is returned until the first update, so the rate is never zero before any
        /// frames arrive.
        /// </summary>
        private double m_frameRate = 0.1;
        private Stopwatch m_frameRateStopwatch = new Stopwatch();
        private double m_time_now = 0;
        private double m_time_previous = 0;
        private double m_time_difference = 0;

        private Queue<double> frameRateQueue = new Queue<double>();
        private double m_last_framerate_update = 0;
        /// <summary>
        /// The interval is in milliseconds. For the first 2000 ms every call refreshes the rate;
        /// after that, a refresh happens only when more than 2000 ms have passed since the last
        /// one.
        /// </summary>
        private double m_framerate_update_interval = 2000;

        /// <summary>
        /// Constructor
        /// </summary>
        public FrameRateCalculator()
        {
            // The stopwatch runs from construction, so both the warm-up window and the refresh
            // timing count from here.
            m_frameRateStopwatch.Start();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="maxSamples">Number of samples to use when calculating Framerate moving average</param>
        public FrameRateCalculator(int maxSamples)
        {
            m_maxNumberOfSamples = maxSamples;
            m_frameRateStopwatch.Start();
        }

        /// <summary>
        /// Updates framerate - stopwatch will calculate elapsed time since last update call
        /// </summary>
        public void UpdateFrameRate()
        {
            // A zero previous time means this is the first call, so the interval is measured from
            // now and the first sample is 0 ms. That zero stays in the average until it is pushed
            // out of the queue.
            if (m_time_previous == 0)
            {
                m_time_previous = (double)m_frameRateStopwatch.ElapsedMilliseconds;
            }
            m_time_now = (double)m_frameRateStopwatch.ElapsedMilliseconds;
            m_time_difference = m_time_now - m_time_previous;
            m_time_previous = m_time_now;
            UpdateDisplayedFrameRate(m_time_difference);

        }

        /// <summary>
        /// Update frame rate with known time elapsed
        /// </summary>
        /// <param name="millisecondsSpan">Elapsed milliseconds since last updatee</param>
        public void UpdateFrameRate(double millisecondsSpan)
        {
            UpdateDisplayedFrameRate(millisecondsSpan);
        }


        /// <summary>
        /// Return current framerate
        /// </summary>
        /// <returns></returns>
        public double GetFrameRate()
        {
            return m_frameRate;
        }

        /// <summary>
        /// Return time elapsed in milliseconds since frame rate stopwatch was started
        /// </summary>
        /// <returns></returns>
        internal double GetElapsedTimeInMilliseconds()
        {
            // Unlike the timing used for refreshes, this returns fractional milliseconds.
            return this.m_frameRateStopwatch.Elapsed.TotalMilliseconds;
        }


        private void UpdateDisplayedFrameRate(double milliseconds)
        {
            // Add current frame time into queue of frame times
            frameRateQueue.Enqueue(milliseconds);

            // Cap queue length at maximum queue saple length
            while (frameRateQueue.Count > m_maxNumberOfSamples)
            {
                // Only the newest samples are kept. With the default of 10, an eleventh interval
                // drops the oldest one.
                frameRateQueue.Dequeue();
            }
            frameRateQueueCount = frameRateQueue.Count;

            double runningTotal = 0.0;
            foreach (double entry in frameRateQueue)
            {
                runningTotal += entry;
            }

            // Decide an appropriate time to update the frame rate since it our eyes are hard to read
            // fast streams of numbers on a screen

            if (this.m_frameRateStopwatch.ElapsedMilliseconds < m_framerate_update_interval ||
                this.m_frameRateStopwatch.ElapsedMilliseconds - m_last_framerate_update > m_framerate_update_interval)
            {
                // Calculate the moving average frame rate
                this.m_frameRate = (1000.0 / (runningTotal / frameRateQueueCount));
                // Recording the refresh time here is what holds the next refresh back for a full
                // interval.
                m_last_framerate_update = this.m_frameRateStopwatch.ElapsedMilliseconds;
            }

        }
    }
}
