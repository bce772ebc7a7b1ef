/*
 * Holds a native image statistics pointer and offers a single call that gathers all per-channel
 * results through the individual getters.
 */
using System;
using System.Runtime.InteropServices;

namespace SpinnakerNET
{
    /// <summary>
    /// Compiles results of image statistics calculations
    /// </summary>
    public partial class ManagedImageStatistics : IDisposable
    {
        unsafe private Spinnaker.ImageStatistics* m_pImageStats;

        /// <summary>
        /// Calls the five getters in a fixed order for the same channel. If one throws, the ref
        /// values filled before it keep their new contents and later ones stay unchanged.
        /// </summary>
        public void GetStatistics( StatisticsChannel channel, ref UInt32 rangeMin, ref UInt32 rangeMax, ref UInt32 pixelValueMin, ref UInt32 pixelValueMax, ref UInt32 numPixelValues, ref float mean, int[] histogram)
        {
            GetRange(channel, ref rangeMin, ref rangeMax);
            GetPixelValueRange(channel, ref pixelValueMin, ref pixelValueMax);
            GetNumPixelValues(channel, ref numPixelValues);
            GetMean(channel, ref mean);
            GetHistogram(channel, histogram);
        }

        unsafe internal Spinnaker.ImageStatistics* GetNativeImageStatistics ()
        {
            // Returns the stored pointer as is, with no copy.
            return m_pImageStats;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                DisposeUnmanagedResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
