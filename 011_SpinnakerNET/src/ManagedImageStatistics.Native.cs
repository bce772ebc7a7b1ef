using System;
using Spinnaker;
using SpinnakerNET.Internal;

namespace SpinnakerNET
{
    public partial class ManagedImageStatistics
    {
        /// <summary>
        /// Empty statistics, for IManagedImage.CalculateStatistics to fill.
        /// </summary>
        public unsafe ManagedImageStatistics()
        {
            m_pImageStats = (Spinnaker.ImageStatistics*)NativeHeap.Alloc(new SimulatedStatistics());
        }

        private unsafe SimulatedStatistics Native
        {
            get
            {
                if (m_pImageStats == null)
                {
                    throw new ObjectDisposedException(ToString());
                }
                return NativeHeap.Get<SimulatedStatistics>(m_pImageStats);
            }
        }

        private SimulatedStatistics.Channel Of(StatisticsChannel channel)
        {
            return Native.Of(Translate.translate(channel));
        }

        /// <summary>
        /// Whether CalculateStatistics fills the channel; all are on at first.
        /// </summary>
        public bool GetChannelStatus(StatisticsChannel channel)
        {
            return Native.Enabled[(int)Translate.translate(channel)];
        }

        public void EnableAll()
        {
            Enable(channel => true);
        }

        public void DisableAll()
        {
            Enable(channel => false);
        }

        public void EnableGreyOnly()
        {
            Enable(channel => channel == Spinnaker.StatisticsChannel.Grey);
        }

        private void Enable(Func<Spinnaker.StatisticsChannel, bool> enabled)
        {
            for (int channel = 0; channel < Native.Enabled.Length; channel++)
            {
                Native.Enabled[channel] = enabled((Spinnaker.StatisticsChannel)channel);
            }
        }

        /// <summary>
        /// The values the channel can take, for example 0 to 255 for 8 bits.
        /// </summary>
        public void GetRange(StatisticsChannel channel, ref UInt32 rangeMin, ref UInt32 rangeMax)
        {
            rangeMin = Of(channel).RangeMin;
            rangeMax = Of(channel).RangeMax;
        }

        /// <summary>
        /// The lowest and highest values that the image's pixels have in the channel.
        /// </summary>
        public void GetPixelValueRange(StatisticsChannel channel, ref UInt32 pixelValueMin, ref UInt32 pixelValueMax)
        {
            pixelValueMin = Of(channel).PixelValueMin;
            pixelValueMax = Of(channel).PixelValueMax;
        }

        /// <summary>
        /// How many values a pixel can have in the channel: the histogram's length, which follows
        /// the bit depth.
        /// </summary>
        public void GetNumPixelValues(StatisticsChannel channel, ref UInt32 numPixelValues)
        {
            numPixelValues = Of(channel).NumPixelValues;
        }

        public void GetMean(StatisticsChannel channel, ref float mean)
        {
            mean = Of(channel).Mean;
        }

        /// <summary>
        /// Copies the channel's pixel count per value into histogram, as far as it reaches.
        /// </summary>
        public void GetHistogram(StatisticsChannel channel, int[] histogram)
        {
            int[] counts = Of(channel).Histogram;
            Array.Copy(counts, histogram, Math.Min(counts.Length, histogram.Length));
        }

        private unsafe void DisposeUnmanagedResources()
        {
            NativeHeap.Free(m_pImageStats);
            m_pImageStats = null;
        }
    }
}
