/*
 * Holds three float lists of maximum, minimum and mean values for one channel, all starting empty.
 */
using System.Collections.Generic;

namespace SpinnakerNET.GUI.WinFormControls
{
    class RowColChannelStats
    {
        public List<float> max = new List<float>();
        public List<float> min = new List<float>();
        public List<float> mean = new List<float>();
    }
}
